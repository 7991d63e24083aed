/*
 * Manages a selection marker whose tint reflects an upgrade level from 0 to 3 and which can be
 * switched to a protected hex look; both marker materials are loaded once and shared through
 * static fields.
 */
using UnityEngine;

[System.Serializable]
public class Spot : MonoBehaviour {
	
	public static bool alive;
	
	public int upgrade = 0;
	public int protect = 0;
	
	private float scale = 2.0f;
	private Renderer r = null;
	
	public int moved = 0;

	public static Material materialHex = null;
	public static Material materialCircle = null;
	
	public virtual void Awake() {
		r = GetComponent<Renderer>();
		// A marker placed larger than 2 starts at upgrade 1; its scale is then reset to 2.
		if(this.transform.localScale.x > 2.0f || upgrade == 1)
			SetUpgrade(1);
		this.transform.localScale = new Vector3(scale, scale, scale);
		if(materialHex == null)
			materialHex = Resources.Load("Materials/select_hex") as Material;
		if(materialCircle == null)
			materialCircle = Resources.Load("Materials/select") as Material;
	}
	
	public virtual void Move(Vector3 pos) {
		this.transform.position = pos;
		moved = 1;
	}
	
	public virtual bool CanProtect() {
		return protect <= 0;
	}
	
	public virtual bool CanUpgrade() {
		// Allows upgrading only while below level 3.
		return upgrade <= 2;
	}
	
	public virtual void Upgrade() {
		if(CanUpgrade())
			SetUpgrade(upgrade + 1);
	}
	
	public virtual void Protect() {
		protect = 1;
		var eulerAngles = this.transform.eulerAngles;
		eulerAngles.y = 90;
		this.transform.eulerAngles = eulerAngles;
		r.material = materialHex;
		// Reapplies the tint because the material was just replaced.
		SetUpgrade(upgrade);
	}
	
	public virtual void SetUpgrade(int i) {
		upgrade = i;
		// Levels outside 0 to 3 leave the current tint unchanged.
		switch(upgrade) {
		case 0:
			r.material.SetColor("_TintColor", new Color(0.0f, 0.3372549f, 0.03137255f, 0.31764707f));
		    break;
		case 1:
			r.material.SetColor("_TintColor", new Color(1f, 1f, 0.0f, 0.3529412f));
		    break;
		case 2:
			r.material.SetColor("_TintColor", new Color(1f, 0.25882354f, 0.0f, 0.3529412f));
		    break;
		case 3:
			r.material.SetColor("_TintColor", new Color(1f, 0.1f, 0.1f, 0.5f));
		    break;
		}
	}

	public virtual void SetColor () {

	}
}
