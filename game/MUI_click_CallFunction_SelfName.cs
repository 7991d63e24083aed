using UnityEngine;

/**
 * Script to call a function, reactions to user click
 * 
 * SENDING a message for call using objectToCall
 * 
 * @objectToCall - GameObject that is extending MonoBehavior
 *                 And has a function with name functionToCall
 */
public class MUI_click_CallFunction_SelfName : MonoBehaviour
{
	//game object to call
	public GameObject objectToCall;
	//functions to call on object, example on objectToCall if you have it
	public string functionToCall;

	void Click ()
	{
		if (objectToCall) {
			// Passes this object's name, so the target takes a string and one handler can tell
			// many buttons apart. A missing object is silently ignored.
			objectToCall.SendMessage (functionToCall, this.gameObject.name);
		}
	}
}
