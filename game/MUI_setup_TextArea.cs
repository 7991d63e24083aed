using UnityEngine;

/// <summary>
/// Lays a TextMesh's text out in lines no wider than W (in the text's own units, like the field
/// widths of MUI_InputText). BreakNow breaks the current text again after it was changed.
/// </summary>
public class MUI_setup_TextArea : MonoBehaviour
{
	public float W = 10;

	void Start()
	{
		BreakNow();
	}

	void BreakNow()
	{
		TextMesh textMesh = GetComponent<TextMesh>();
		Renderer textRenderer = GetComponent<Renderer>();
		float width = W;
		for (Transform tr = transform.parent; tr; tr = tr.parent)
		{
			width *= tr.localScale.x;
		}
		string[] paragraphs = textMesh.text.Replace("\r", "").Split('\n');
		string result = "";
		foreach (string paragraph in paragraphs)
		{
			string line = "";
			foreach (string word in paragraph.Split(' '))
			{
				string candidate = line.Length == 0 ? word : line + " " + word;
				textMesh.text = candidate;
				if (line.Length > 0 && textRenderer.bounds.size.x > width)
				{
					result += line + "\n";
					line = word;
				}
				else
				{
					line = candidate;
				}
			}
			result += line + "\n";
		}
		textMesh.text = result.Substring(0, result.Length - 1);
	}
}
