/*
 * A clickable 3D button. Pressing it shrinks it by downScale, and a drag or a release restores the
 * scale. A release while enabled sends the stored message name and integer to parent, unless the
 * shared static lock is active. The label keeps a base text that Translate and SetText pass
 * through Trl.Get. Enable and Disable swap the renderer material or tint and the text color, and
 * Awake must capture the enabled material and color before either runs.
 */
using System;
using UnityEngine;

[Serializable]
public class Button : MonoBehaviour
{
	public bool silver;

	public TextMesh textMesh;

	public TextMesh textMesh2;

	public GameObject glow;

	public GameObject lockGO;

	public GameObject upgraded;

	public GameObject parent;

	public string fun;

	public int param;

	public bool enable = true;

	public Material materialDisable;

	public Color colorDisable = new Color(0f, 0f, 0f, 0.4f);

	public Color colorGreen;

	/// <summary>
	/// Shared by every Button, so one Lock blocks clicks on all of them.
	/// </summary>
	[NonSerialized]
	public static bool locked;

	/// <summary>
	/// Time after which a release clears locked, so a Lock lasts about one second even if Unlock is
	/// never called.
	/// </summary>
	[NonSerialized]
	public static float lockTime;

	public GameObject icon;

	private Vector3 offset = new Vector3(0.1f, -0.1f, 0f);

	private Vector2 downMousePos;

	private int dragTreshold = 25;

	public float downScale = 0.9f;

	private bool isDown;

	private Material materialEnable;

	private Color colorEnable = Color.black;

	private string baseText;

	public static void Lock()
	{
		Button.locked = true;
		Button.lockTime = Time.time + 1f;
	}

	public static void Unlock()
	{
		Button.locked = false;
	}

	public virtual void Awake()
	{
		// Kept so Enable can restore the material that Disable replaced.
		materialEnable = GetComponent<Renderer>().material;
		if ((bool)textMesh)
		{
			colorEnable = textMesh.color;
			baseText = textMesh.text;
		}
		if ((bool)glow)
		{
			glow.SetActive(false);
		}
		if ((bool)lockGO)
		{
			lockGO.SetActive(false);
		}
		dragTreshold = Screen.height / 20;
		dragTreshold = Mathf.Max(dragTreshold * dragTreshold, 4);
	}

	public virtual void SetColorEnable(Color c)
	{
		colorEnable = c;
	}

	public virtual void Start()
	{
	}

	public virtual void Translate()
	{
		if (!string.IsNullOrEmpty(baseText))
		{
			textMesh.text = Trl.Get(baseText);
		}
	}

	public virtual void SetText(string s)
	{
		baseText = s;
		Translate();
	}

	public virtual void SetTextNoTranslate(string s)
	{
		textMesh.text = s;
		// Stored as baseText, so a later Translate runs this raw string through Trl.Get.
		baseText = s;
		gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
		textMesh.gameObject.SendMessage("TextChanged", SendMessageOptions.DontRequireReceiver);
	}

	public virtual void SetText2(string s)
	{
		textMesh2.text = Trl.Get(s);
	}

	public virtual void OnMouseDown()
	{
		if (enable)
		{
			isDown = true;
			downMousePos = Input.mousePosition;
			// Undone by multiplying with 1/downScale on drag or release; with 0.9 the scale goes 1
			// → 0.9 → 1.
			transform.localScale = transform.localScale * downScale;
			MUI_Sound.Play(0);
		}
	}

	public virtual void OnMouseDrag()
	{
		if (! isDown)
		{
			return;
		}
		// Once the input layer reports a drag, the press is cancelled, so the later release sends
		// nothing.
		if (MUI_Input.drag)
		{
			transform.localScale = transform.localScale * (1f / downScale);
			isDown = false;
		}
	}

	public virtual void OnMouseUp()
	{
		if (!isDown)
		{
			return;
		}
		// The scale is restored even if the button was disabled while held; only the message
		// depends on enable.
		transform.localScale = transform.localScale * (1f / downScale);
		isDown = false;
		if (enable)
		{
			if (Button.lockTime < Time.time)
			{
				Button.locked = false;
			}
			if (!Button.locked && (bool)parent)
			{
				parent.SendMessage(fun, param);
			}
		}
	}

	public virtual void SetParentFunParam(GameObject p, string f, int pa)
	{
		parent = p;
		fun = f;
		param = pa;
	}

	public virtual void Enable()
	{
		if (!enable)
		{
			enable = true;
			if ((bool)lockGO)
			{
				lockGO.SetActive(false);
			}
			if ((bool)materialEnable)
			{
				GetComponent<Renderer>().material = materialEnable;
			}
			// Without a disabled material, Disable tinted the current material gray, so it is
			// reset to white here.
			if (!materialDisable)
			{
				GetComponent<Renderer>().material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));
			}
			// textMesh is written without a check, so Enable and Disable need it assigned.
			textMesh.color = colorEnable;
		}
	}

	public virtual void Disable()
	{
		if (enable)
		{
			enable = false;
			if ((bool)lockGO)
			{
				lockGO.SetActive(true);
			}
			if ((bool)materialDisable)
			{
				GetComponent<Renderer>().material = materialDisable;
			}
			else
			{
				GetComponent<Renderer>().material.SetColor("_Color", new Color(0.5f, 0.5f, 0.5f, 1f));
			}
			textMesh.color = colorDisable;
		}
	}

	public virtual void ChangeColor()
	{
		icon.GetComponent<Renderer>().material = materialDisable;
		textMesh.color = colorGreen;
	}

	public virtual void Main()
	{
	}
}
