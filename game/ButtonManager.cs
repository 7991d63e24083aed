/*
 * Instantiates button prefabs on a grid and forwards text and click targets to them by index.
 */
using System;
using UnityEngine;

[Serializable]
public class ButtonManager : MonoBehaviour
{
	private GameObject[] buttonGO;

	private Button[] button;

	public virtual void Start()
	{
	}

	public virtual void Generate(Vector3 pos, Vector2 delta, int w, int h, GameObject prefab)
	{
		buttonGO = new GameObject[h];
		button = new Button[h];
		for (int i = 0; i < h; i++)
		{
			// Index i is laid out row by row: with w = 3, i = 4 is column 1, row 1, placed at pos
			// + (delta.x, delta.y).
			int column = i % w;
			int row = i / w;
			buttonGO[i] = (GameObject)Instantiate(prefab, pos + new Vector3(delta.x * (float)column, delta.y * (float)row, 0f), Quaternion.identity);
			button[i] = (Button)buttonGO[i].GetComponent(typeof(Button));
		}
	}

	public virtual void SetText(int i, string s)
	{
		button[i].SetText(s);
	}

	public virtual void SetParentFunParam(int i, GameObject p, string fun, int param)
	{
		button[i].SetParentFunParam(p, fun, param);
	}

	public virtual Button GetButton(int i)
	{
		return button[i];
	}

	public virtual void Main()
	{
	}
}
