/*
 * Clickable toggle that swaps its renderer's material between the material it starts with, used as
 * "on", and materialOff. Each click flips the state and sends the new value by SendMessage to a
 * configured object and method.
 */
using UnityEngine;

public class CloudSave_Checkbox : MonoBehaviour {
	
	public bool isCheckedVal;
	public GameObject objectToCall;
	public string functionToCall;
	public Material materialOff;
	private Material materialOn;
	
	public bool isChecked {
		get { return isCheckedVal; }
		set { 
			isCheckedVal = value;
			changeMaterial();
		}
	}
	
	// Use this for initialization
	void Start () {
		materialOn = GetComponent<Renderer>().material;
		changeMaterial();
	}

	void changeMaterial()
    {
		// Until Start caches materialOn, setting isChecked only stores the value, and Start then
		// applies it.
		if (materialOn == null) {
			return;
		}
		if(isCheckedVal){
			GetComponent<Renderer>().material = materialOn;	
		}else{
			GetComponent<Renderer>().material = materialOff;
		}
	}	

	void Click(){
		isChecked = !isChecked;
		// DontRequireReceiver avoids an error when the target has no such method. The argument is
		// the state after the flip.
		if(objectToCall)objectToCall.SendMessage(functionToCall, isChecked, SendMessageOptions.DontRequireReceiver);
	}	
}
