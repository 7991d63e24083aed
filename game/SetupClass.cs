using UnityEngine;

/// <summary>
/// The soldier prefab's rig: the animated character, the body renderer that takes the uniform, the
/// helmet, and the handles the shield and the gun are attached to.
/// </summary>
public class SetupClass : MonoBehaviour
{
	public GameObject character;
	public Renderer Body;
	public GameObject Helmet;
	public Transform ShieldHandle;
	public Transform GunHandle;
}
