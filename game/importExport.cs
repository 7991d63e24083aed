/*
 * Compares local progress with the cloud save and lets the player copy one over the other. Start
 * clears the screen, waits two seconds and signs in. After sign-in, the code builds the local save
 * string and shows its summary. It then downloads the cloud save, checking every frame until it
 * arrives, and shows which transfer buttons apply. The stateLocal and stateCloud fields hold these
 * two strings for the comparison, for Apply and for Export.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
#pragma warning disable 0675
[System.Serializable]
public class ImportExport : MonoBehaviour {
	public GameObject buttonImport;
	public GameObject buttonExport;
	public TextMesh text;
	public TextMesh textLabel;
	public TextMesh textLabelTop;
	public TextMesh textLocal;
	public TextMesh textCloud;
	private string stateLocal = string.Empty;
	private string stateCloud = string.Empty;
	private int SAVE_SLOT;
	private bool loading;
	public ImportExport () {
	}
	public virtual IEnumerator Start () {
		buttonExport.SetActive (false);
		buttonImport.SetActive (false);
		textLocal.text = string.Empty;
		textCloud.text = string.Empty;
		buttonImport.SetActive (false);
		buttonExport.SetActive (false);
		textLabel.text = string.Empty;
		textLabelTop.text = string.Empty;
		textLocal.text = string.Empty;
		textCloud.text = string.Empty;
		text.text = Trl.Get ("tSigningIn");
		yield return new WaitForSeconds (1f);
		yield return new WaitForSeconds (1f);
		WaitForSignIn ();
	}
	public virtual string PrintLabel () {
		string info = string.Empty;
		info += Trl.Get ("tCash");
		info += "\n" + Trl.Get ("tUpgrades");
		info += "\n" + Trl.Get ("tMissions");
		info += "\n" + Trl.Get ("tStars");
		info += "\n" + Trl.Get ("tScore");
		return info;
	}
	public virtual string PrintData (string text) {
		string info = string.Empty;
		// CountSaveData fills a six-slot array, but only the first five values are printed. Their
		// rows line up with the PrintLabel rows: cash, upgrades, missions, stars and score.
		int[] data = new int[5 + 1];
		SaveLoad.CountSaveData (text, data);
		info += "$" + data[0];
		info += "\n" + data[1];
		info += "\n" + data[2];
		info += "\n" + data[3];
		info += "\n$" + data[4];
		return info;
	}
	/// <summary>
	/// Returns true only if each of the first five counts in A is at least the matching count in B.
	/// Equal data returns true. For example, A={10,2,3,1,50} and B={5,2,4,0,60} give false at index
	/// 2, because 3&lt;4.
	/// </summary>
	public virtual bool DataAGreaterOrEqualThanB (string A, string B) {
		int i = 0;
		int[] dataA = new int[5 + 1];
		int[] dataB = new int[5 + 1];
		SaveLoad.CountSaveData (A, dataA);
		SaveLoad.CountSaveData (B, dataB);
		for (i = 0; i < 5; i++)
		if (dataA[i] < dataB[i]) return false;
		return true;
	}
	public virtual void WaitForSignIn () {
		MyGPGS.Instance.SignIn ();
		StartCoroutine (WhenSignedIn ());
	}
	IEnumerator WhenSignedIn () {
		while (!MyGPGS.Instance.IsSignedIn ()) yield return null;
		OnSignIn ();
	}
	public virtual void OnSignIn () {
		text.text = Trl.Get ("tSignedIn");
		textLabel.text = PrintLabel ();
		textLabelTop.text = Trl.Get ("tLocalData") + "        " + Trl.Get ("tCloudData");
		stateLocal = SaveLoad.CreateSaveString ();
		int[] dataB = new int[5 + 1];
		SaveLoad.CountSaveData (stateLocal, dataB);
		textLocal.text = PrintData (stateLocal);
		// These placeholders stay until WhenDownloaded replaces them with the real cloud summary.
		textCloud.text = "?\n?\n?\n?";
		Import ();
	}
	public virtual void Import () {
		MyGPGS.Instance.LoadFromCloud (SAVE_SLOT, true);
		StartCoroutine (WhenDownloaded ());
	}
	IEnumerator WhenDownloaded () {
		while (!MyGPGS.Instance.IsDownloaded ()) yield return null;
		stateCloud = MyGPGS.Instance.GetData (SAVE_SLOT);
		textCloud.text = PrintData (stateCloud);
		SetupInportExportButtons ();
	}
	public virtual void SetupInportExportButtons () {
		buttonExport.SetActive (false);
		buttonImport.SetActive (false);
		// Export is offered when local data is equal or ahead in every count, and Import when the
		// cloud is ahead. When each side leads in some count, both buttons appear so the player
		// decides.
		if (DataAGreaterOrEqualThanB (stateLocal, stateCloud)) buttonExport.SetActive (true);
		else if (DataAGreaterOrEqualThanB (stateCloud, stateLocal)) buttonImport.SetActive (true);
		else {
			buttonExport.SetActive (true);
			buttonImport.SetActive (true);
		}
	}
	public virtual void Apply () {
		text.text = Trl.Get ("tGameImported");
		// Overwrites the local game with the downloaded string and shows that string as the new
		// local summary.
		SaveLoad.ApplyLoadString (stateCloud);
		textLocal.text = PrintData (stateCloud);
		buttonExport.SetActive (false);
		buttonImport.SetActive (false);
	}	
	public virtual void Export () {
		buttonExport.SetActive (false);
		buttonImport.SetActive (false);
		text.text = Trl.Get ("tGameExported");
		MyGPGS.Instance.SaveToCloud (SAVE_SLOT, stateLocal);
		// Sets stateCloud to the uploaded data so the cloud panel matches it without another
		// download.
		stateCloud = stateLocal;
		textCloud.text = PrintData (stateLocal);
		buttonExport.SetActive (false);
		buttonImport.SetActive (false);
	}
	public virtual IEnumerator Back () {
		if (loading) yield break;
		loading = true;
		gameObject.SendMessage ("FadeOut", 0.35f);
		yield return new WaitForSeconds (0.3f);
		SceneManager.LoadScene ("mainMenu");
	}
	public virtual void Main () {
	}
}
