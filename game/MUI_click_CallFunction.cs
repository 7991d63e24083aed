using UnityEngine;

/**
 * Script to call a function, reactions to user click
 * 
 * SENDING a message for call using objectToCall
 * 
 * @objectToCall - GameObject that is extending MonoBehavior
 *                 And has a function with name functionToCall
 */
public class MUI_click_CallFunction : MonoBehaviour
{
	//game object to call
	public GameObject objectToCall;
	//functions to call on object, example on objectToCall if you have it
	public string functionToCall;

	/// <summary>
	/// Reached by message. A missing object logs an error, and SendMessage needs a receiver, so a
	/// wrong functionToCall also logs one.
	/// </summary>
	void Click ()
	{
		if (objectToCall) {
			objectToCall.SendMessage (functionToCall);
		} else {
			Debug.LogError ("MUI:  no object to call");
		}
	}
}
