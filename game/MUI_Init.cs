/*
 * On Awake, loads MUI_data if it can be loaded. Otherwise it creates fresh data and, if
 * objectToCall is set, sends functionToCall to that object so it can fill the data in.
 */
using UnityEngine;

public class MUI_Init : MonoBehaviour
{
	[Tooltip("GameObject to call \nto initialize MUI_data \n(gane checkboxes)")]
	public GameObject objectToCall;
	[Tooltip("function to call \nto initialize MUI_data \n(gane checkboxes)")]
	public string functionToCall;
	
	void Awake ()
	{
		
		if (MUI_data.CanLoad ()) {
			MUI_data.Load ();
		} else {
			MUI_data.Init ();
			if (objectToCall) {
				objectToCall.SendMessage (functionToCall);
			}
		}
	}
}
