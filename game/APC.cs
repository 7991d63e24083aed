/*
 * Runs an upgradable turret that, once activated, picks a monster every delay seconds, turns its
 * gun toward it over several frames and then sends it a Hit. Start applies saved upgrades, takes
 * MonsterScript and TeamManager from the scene's Team object, and either sets up the price label
 * or hides it. ActivateAPC swaps the label for the soldier. The state field, shared by Update and
 * Shoot, stops a new target search while a Shoot is still aiming.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class APC : MonoBehaviour
{
    public float range = 22;
    public int damage = 500;
    public float delay = 0.5f;
    public int speed = 70;

    public Transform gun;
    public Transform barrel;
 
    public bool isActivated = false;

    public GameObject soldier;
    public GameObject priceText;
    public GameObject prt;
    
    private MonsterScript monsterScript;
    private Vector3 target = new Vector3(5.0f, 0.0f, 5.0f);
    
    private GameObject pTarget;
    private int state = 0; // 0 - ready for fire, 1 - fire
    
    private float time = 1.0f;
    
    public void Start() 
    {
        if(SaveWrapper.HasKey("Upgrade143"))
            damage = 650;
            
        // Checked after Upgrade143, so holding both keys gives 850.
        if(SaveWrapper.HasKey("Upgrade144"))
            damage = 850;    
                    
        // With the default speed of 70 this gives 91 degrees per second.
        if(SaveWrapper.HasKey("Upgrade145"))
            speed = (int)(speed * 1.3f);                
           
               
        GameObject t = GameObject.Find("Team"); 
        monsterScript = (MonsterScript)t.GetComponent(typeof(MonsterScript));
        
        TeamManager teamMan = (TeamManager)t.GetComponent(typeof(TeamManager));
        if(teamMan.CanOperateAPC())
        {
            ((SetupText)priceText.GetComponent(typeof(SetupText))).SetTeam(teamMan);
            ((SetupText)priceText.GetComponent(typeof(SetupText))).SetPrice(teamMan.APCPrice());
            priceText.transform.eulerAngles = new Vector3(90,0,90);
        }
        else
            priceText.SetActive(false);
        
        
        soldier.SetActive(false);
        
        // isActivated may already be true from the Inspector, in which case the turret starts
        // armed.
        if(isActivated)
            ActivateAPC();
    }
    
    public void ActivateAPC() 
    {
        isActivated = true;
        
        priceText.SetActive(false);
        soldier.SetActive(true);
    }
    
    public IEnumerator Shoot(GameObject pTarget) 
    {
        state = 1;
        bool rotate = true;
        
        while(rotate) 
        {
            if(pTarget == null) 
            {
                state = 0;
            
                yield break;
            }

            target = pTarget.transform.position;
            target.y = barrel.position.y;
            
            Vector3 dir = target - barrel.position;
            
            // The target is within one unit on the flattened plane, so it is hit without further
            // aiming.
            if(dir.sqrMagnitude < 1)
                break;

            dir = dir.normalized;
            
            // dir and barrel.right are unit length, so dot runs from -1 to 1 and sets both the
            // turn direction and its rate, which slows as the gun lines up.
            float dot = Vector3.Dot(dir, barrel.right);
            // Behind the barrel it turns at full speed, so a target straight behind is not fired at.
            if(Vector3.Dot(dir, barrel.forward) < 0)
                dot = Mathf.Sign(dot);
            
            Vector3 gunAngles = gun.eulerAngles;
            gunAngles.y += dot * speed * Time.deltaTime;
            gun.eulerAngles = gunAngles;

            // Fires once within about 15 degrees of straight ahead (|dot| < 0.25).
            if(Mathf.Abs(dot) < 0.25f)
                break;

            yield return null;
        }

        if(pTarget == null) 
        {
            state = 0;
            
            yield break;
        }

        // The Vector4 carries the turret's x and z position, with the damage in w.
        pTarget.SendMessage("Hit", new Vector4(transform.position.x, 0, transform.position.z, damage));
        
        AudioSource audio = GetComponent<AudioSource>();    
        audio.volume = MUI_data.GetFloat(1);
        if(MUI_data.Get(1))
            audio.Play();

        if( prt )
        {
            GameObject g = (GameObject)Instantiate( prt, barrel.position, barrel.rotation );
            if( g ) g.transform.parent = barrel;
        }

        state = 0;
        // Overrides the time Update set when it started Shoot, so the next search waits delay
        // seconds after this shot.
        time = Time.time + delay; 
    }
    
    public void Update() 
    {
        if(!isActivated)
            return;  
        
        // state 1 means a Shoot is still aiming, and time limits searches to one per delay.
        if(state == 0 && time < Time.time)
        {
            pTarget = monsterScript.GetMonsterInCone(gun.position, barrel.forward, 0.7f, range);

            // Falls back to the nearest monster within 80 percent of range, which is 17.6 units
            // with the default 22.
            if( ! pTarget )
                pTarget = monsterScript.GetNearestMonster(gun.position, range * 0.8f);

            if(pTarget != null)
                StartCoroutine(Shoot(pTarget));

            time = Time.time + delay;
        }
    }
}
