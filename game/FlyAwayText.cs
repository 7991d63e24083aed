/*
 * Floating pickup text is set to a fixed rotation and plays its sound when sound is enabled. It
 * rises 3 units per second and is destroyed after 2 seconds, about 6 units up.
 */
using UnityEngine;

[System.Serializable]
public class FlyAwayText : MonoBehaviour
{
    public void Start () 
    {
        transform.eulerAngles = new Vector3(45, 270, 0);
        Destroy(gameObject, 2.0f);
    
        if(MUI_data.Get((int)MUI_param.Sound))
        {
            AudioSource audio = GetComponent<AudioSource>();
            audio.volume = MUI_data.GetFloat((int)MUI_param.MasterSoundLevel);
            audio.Play();
        }
    }
    
    public void SetText(string t)
    {
        ((TextMesh)GetComponent(typeof(TextMesh))).text = t;
    }
    
    public void Update() 
    {
        Vector3 position = transform.position;
        position.y += 3 * Time.deltaTime;
        transform.position = position;
    }
}
