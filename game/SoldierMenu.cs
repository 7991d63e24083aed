/*
 * Keeps the soldier action menu in step with item counts: each setter hides its button when n is
 * zero or less, otherwise writes n into the matching label and shows the button, while Start hands
 * the TeamManager found on the Team object to the label at index 3.
 */
using UnityEngine;

[System.Serializable]
public class SoldierMenu : MonoBehaviour {
	
	public GameObject[] button;
	public TextMesh[] text;
	
	public virtual void Start() {
		GameObject gm = GameObject.Find("Team");
		TeamManager team = gm.GetComponent(typeof(TeamManager)) as TeamManager;
		(text[3].GetComponent(typeof(SetupText)) as SetupText).SetTeam(team);
	}
	
	public virtual void SetGrenade(int n) {
		if(n < 1)
			button[1].SetActive(false);
		else {
			text[1].text = string.Empty + n;
		    button[1].SetActive(true);
		}
	}
	
	public virtual void SetMolotov(int n) {
		if(n < 1)
			button[5].SetActive(false);
		else {
			text[5].text = string.Empty + n;
		    button[5].SetActive(true);
		}
	}
	
	/// <summary>
	/// Index 6 is used here, so both arrays need at least seven entries.
	/// </summary>
	public virtual void SetDynamite(int n) {
		if(n < 1)
			button[6].SetActive(false);
		else {
			text[6].text = string.Empty + n;
		    button[6].SetActive(true);
		}
	}	
	
	/// <summary>
	/// Accuracy passes n to that label's SetupText as a price instead of printing it.
	/// </summary>
	public virtual void SetAccuracy(int n) {
		if(n < 1)
			button[3].SetActive(false);
		else {
			button[3].SetActive(true);
			(text[3].GetComponent(typeof(SetupText)) as SetupText).SetPrice(n);
		}
	}
	
	public virtual void SetFreezeGrenade(int n) {
		if(n < 1)
			button[4].SetActive(false);
		else {
			text[4].text = string.Empty + n;
		    button[4].SetActive(true);
		}
	}
	
	public virtual void SetAcidGrenade(int n) {
		if(n < 1)
			button[2].SetActive(false);
		else {
			text[2].text = string.Empty + n;
		    button[2].SetActive(true);
		}
	}
}
