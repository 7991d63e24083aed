using UnityEngine;

/**
 * Script to call a function, reactions to user click
 * 
 * SENDING a message for call using objectToCall
 * 
 * @objectToCall - GameObject that is extending MonoBehavior
 *                 And has a function with name functionToCall
 *             
 * example:
 * 
 *    MUI_object_StartGame.cs -  StartGame extends MonoBehavior
 * 
 *      SetLevel (int lev) -  it can be used by other script as well
 *   
 *    button has script MUI_click_CallFunction_Int
 *      /objectToCall - game object with attached MUI_object_StartGame.cs script
 *      /functionToCall - SetLevel (method that is defined in MUI_object_StartGame )
 *      /param          - number of level
 */
public class MUI_click_CallFunction_Int : MonoBehaviour
{
	//game object to call
	public GameObject objectToCall;
	//functions to call on object, example on objectToCall if you have it
	public string functionToCall;
	//extra parameter
	public int param;

	void Click ()
	{
		if (objectToCall) {
			// param is the single argument, so the target method must take one int.
			objectToCall.SendMessage (functionToCall, param);
		} else {
			// A missing object logs an error instead of failing quietly.
			Debug.LogError ("MUI:  no object to call");
		}
	}

	//send by message system mostly TouchControlls
	void MUI_SetGameObject (GameObject go)
	{
		// These setters let other scripts retarget the button at run time by message; changes
		// apply on the next Click.
		objectToCall = go;
	}

	//send by message system mostly TouchControlls
	void MUI_SetFunction (string fun)
	{
		functionToCall = fun;
	}
	//send by message system mostly TouchControlls
	void MUI_SetParam (int p)
	{
		param = p;
	}
}
