/*
 * A banner stays dark for startDelay, then lights up, becomes ready and flickers at random. Off,
 * run as a coroutine, consumes a ready banner: it goes dark, rolls a reward, floats a "+N$" text
 * in front of it and becomes ready again after nextDelay.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ActiveBanner : MonoBehaviour
{
    public float brightMul = 1.0f;
    public Color bright = new Color(1.0f, 1.0f, 1.0f);
    public Color dark = new Color(0.4f, 0.4f, 0.4f);
    
    public float startDelay = 2.0f;
    public float nextDelay = 2.0f;
    
    public int rewardMin = 100;
    public int rewardMax = 300;
    
    private bool ready = false;
    private int reward;
    
    private Renderer r;

    public void Awake() 
    {
        r = GetComponent<Renderer>();

        Destroy(gameObject);
    }

    public IEnumerator Start() 
    {
        bright *= brightMul;
        
        gameObject.tag = "Banner";
        
        r.material.color = dark;
        
        yield return new WaitForSeconds(startDelay);
        
        r.material.color = bright;
        
        ready = true;
        
        StartCoroutine(Blink());
    }
    
    public IEnumerator Blink() 
    {
        while(true) 
        {
            if(ready) 
            {
                r.material.color = dark;
                yield return new WaitForSeconds(Random.Range(0.05f, 0.2f));

                // Off may have run during the flicker wait, so the bright colour comes back only
                // if the banner is still ready.
                if(ready)
                    r.material.color = bright;
            }

            // This is the integer overload of Random.Range, so the pause is a whole 1 to 8
            // seconds.
            yield return new WaitForSeconds(Random.Range(1, 9));
        }
    }
    
    public bool IsReady() 
    {
        return ready;
    }
    
    public int GetReward() 
    {
        return reward;
    }
    
    public IEnumerator Off() 
    {
        if(ready == false)
            yield break;
        
        ready = false;
        
        r.material.color = dark;
        
        reward = Random.Range(rewardMin, rewardMax);
        // Rounds down to a multiple of rewardMin, which must not be zero. With the defaults, a
        // roll of 250 becomes 2 * 100 = 200, so rewards are 100 or 200.
        reward = (reward/rewardMin) * rewardMin;
        
        GameObject text = (GameObject)Instantiate( Resources.Load("FlyAwayText"), transform.position - transform.forward * 0.4f - Vector3.up, Quaternion.identity);
        text.SendMessage("SetText", "+" + reward + "$");
        
        yield return new WaitForSeconds(nextDelay);
        
        r.material.color = bright;
        
        ready = true;
    }
}
