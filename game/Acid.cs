/*
 * Every half second, while the object lives, has the shared MonsterScript apply acid at this
 * position with 2.5.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Acid : MonoBehaviour
{
    public void Start() 
    {
        StartCoroutine(Idle());
    }

    
    public IEnumerator Idle() 
    {
        while(true) 
        {
            yield return new WaitForSeconds(0.5f);
    
            MonsterScript.instance.AcidMonster(transform.position, 2.5f);
        }
    }
}
