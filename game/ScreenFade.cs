using UnityEngine;

/// <summary>
/// A screen fade on the camera: FadeOut(t) darkens the screen to black in t seconds, FadeIn(t) starts
/// from black and clears it in t seconds. Sent as messages by DialogWindow, Leaderboards and
/// importExport.
/// </summary>
[System.Serializable]
public class ScreenFade : MonoBehaviour
{
	public float alpha;

	private float target;

	private float speed;

	private Texture2D black;

	public virtual void FadeOut(float t)
	{
		Fade(1f, t);
	}

	public virtual void FadeIn(float t)
	{
		alpha = 1f;
		Fade(0f, t);
	}

	private void Fade(float to, float t)
	{
		target = to;
		speed = t > 0f ? 1f / t : float.PositiveInfinity;
	}

	public virtual void Update()
	{
		float step = speed * Time.deltaTime;
		alpha = alpha < target ? Mathf.Min(alpha + step, target) : Mathf.Max(alpha - step, target);
	}

	public virtual void OnGUI()
	{
		if (alpha <= 0f)
		{
			return;
		}
		if (!black)
		{
			black = new Texture2D(1, 1);
			black.SetPixel(0, 0, Color.black);
			black.Apply();
			black.name = "ScreenFade";
		}
		Color old = GUI.color;
		GUI.color = new Color(1f, 1f, 1f, alpha);
		GUI.DrawTexture(new Rect(0f, 0f, Screen.width, Screen.height), black);
		GUI.color = old;
	}
}
