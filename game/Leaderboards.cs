/*
 * Signs the player in and then opens the leaderboards. Start shows a signing-in message, waits two
 * seconds, and then starts sign-in. A coroutine checks every frame until MyGPGS reports success,
 * then calls OnSignIn. Back fades the scene out and returns to the main menu.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
#pragma warning disable 0675
[System.Serializable]
public class Leaderboards : MonoBehaviour {
	public TextMesh text;
	private bool loading;
	public Leaderboards () {
	}
	public virtual IEnumerator Start () {
		text.text = Trl.Get ("tSigningIn");
		yield return new WaitForSeconds (1f);
		yield return new WaitForSeconds (1f);
		WaitForSignIn ();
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
		MyGPGS.Instance.ShowLeaderboards ();
	}
	public virtual IEnumerator Back () {
		// The loading flag makes repeated Back calls during the fade do nothing.
		if (loading) yield break;
		loading = true;
		gameObject.SendMessage ("FadeOut", 0.35f);
		yield return new WaitForSeconds (0.3f);
		SceneManager.LoadScene ("mainMenu");
	}
	public virtual void Main () {
	}
}
