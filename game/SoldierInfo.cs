/*
 * Draws a soldier's overhead rank icon and health bar: PrepareInfo chooses the rank object and
 * sizes the bar from HP, and LateUpdate holds the pivot at a fixed world rotation while either is
 * shown.
 */
using UnityEngine;

[System.Serializable]
public class SoldierInfo : MonoBehaviour {
	
	public int HP = 50;
	public int maxHP = 100;
	public int level = 0;
	public GameObject[] rank;
	public GameObject pivot;
	public GameObject HPg;
	public GameObject HPr;

	public virtual void PrepareInfo() {
		for(int i = 0; i < rank.Length; i++)
			rank[i].SetActive(false);
		HPr.SetActive(false);
		if(HP < 1)
			return;
		// Level 0, or a level beyond the rank array, shows no icon; level 2 shows rank[1].
		if(level > 0 && level <= rank.Length)
			rank[level - 1].SetActive(true);
		if(HP != maxHP) {
		  HPr.SetActive(true);
		  float HPp = HP * 1.0f / maxHP;
		  var tmp = HPg.transform.localScale;
		  tmp.x = HPp;
		  HPg.transform.localScale = tmp;
		  tmp = HPg.transform.localPosition;
		  // Keeps the bar's left edge at -0.5: HP 50 of 100 gives scale 0.5 and x -0.25.
		  tmp.x = -0.5f + HPp / 2;
		  HPg.transform.localPosition = tmp;
		}
	}
	
	public virtual void LateUpdate() {
		if(level > 0 || HP != maxHP) {
			var eulerAngles = pivot.transform.eulerAngles;
			eulerAngles.z = 0;
			pivot.transform.eulerAngles = eulerAngles;
			
			eulerAngles = pivot.transform.eulerAngles;
			eulerAngles.y = -90;
			pivot.transform.eulerAngles = eulerAngles;
			
			eulerAngles = pivot.transform.eulerAngles;
			eulerAngles.x = 45;
			pivot.transform.eulerAngles = eulerAngles;
		}
	}
}
