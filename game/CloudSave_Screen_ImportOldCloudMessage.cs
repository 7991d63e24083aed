/*
 * Yes/no prompt screen that shows or hides its own GameObject and passes each answer to
 * CloudSave_Controller.
 */
using UnityEngine;

public class CloudSave_Screen_ImportOldCloudMessage : CloudSave_Screen {
	
	public override void ActivateScreen() {
		gameObject.SetActive(true);
	}

	public override void DeactivateScreen() {
		gameObject.SetActive(false);
	}

	public void OnClickYes() {
		CloudSave_Controller.Instance.On_ImportOldCloudMessage_Yes();
	}

	public void OnClickNo() {
		CloudSave_Controller.Instance.On_ImportOldCloudMessage_No();
	}
}
