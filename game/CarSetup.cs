/*
 * Gives body a random material from mat, then removes this component.
 */
using UnityEngine;

[System.Serializable]
public class CarSetup : MonoBehaviour
{
	public Material[] mat;
	public MeshRenderer body;
	
	public virtual void Start()
	{
		// mat must be non-empty.
		body.material = mat[Random.Range(0, mat.Length)];
		Object.Destroy(this);
	}
}
