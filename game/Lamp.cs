/*
 * Drives a lamp object that may remove itself at start, is destroyed when hit, and can blink its
 * light child on and off. Start does the one-time setup and turns the lamp on, while Update
 * switches between On and Off, which toggle the light and restore or dim the renderer colour.
 */
using System;
using UnityEngine;

[Serializable]
public class Lamp : MonoBehaviour {
	public bool bBlinking;  // bliknuti
	public float fBlinkTime = 1.0f;  // bliknuti
	public bool bRandomBlinking;  // bliknuti
	public GameObject pLight;  // samotny svetylek
	public GameObject pGlass;  // okenko
	public Color lightColor;

	private float fTime;
	public bool bRandomRemove;  // random mazani lamp, 50% sance odstraneni


	public virtual void Start () {
		// Range(0, 10) returns 0 to 9, so five of ten values remove the lamp.
		if( bRandomRemove && UnityEngine.Random.Range(0, 10) < 5 ) {
			GameObject.Destroy(gameObject);
		} //if

		gameObject.tag = "Hitable";
		if( bBlinking ) {
			// A random start offset staggers lamps that share the same blink time.
			fTime = Time.time + UnityEngine.Random.Range(0f, fBlinkTime);
		} //if

		if( pGlass != null ) GameObject.Destroy(pGlass);
		pGlass = null;

		On();
	}

	public virtual void On() {
		if( pLight != null ) {
			pLight.SetActive(true);
		}
		GetComponent<Renderer>().material.SetColor( "_Color", lightColor );
	}

	public virtual void Off() {
		if( pLight != null ) {
			pLight.SetActive(false);
		}
		// Dims the surface to 30 percent of its lit colour.
		GetComponent<Renderer>().material.SetColor( "_Color", lightColor * 0.3f );
	}

	public virtual void Hit( Vector4 damage ) {
		GameObject.Destroy(gameObject);
	}
	
	public virtual void Update () {
		if( bBlinking && pLight != null ) {
			if( Time.time - fTime > fBlinkTime ) {
				if( pLight.activeSelf ) {
					Off();
				} else {
					On();
				} //if
				if( bRandomBlinking ) {
					// Setting the time in the future makes the next toggle wait between fBlinkTime
					// and twice that, for example 1 to 2 seconds when fBlinkTime is 1.
					fTime = Time.time + UnityEngine.Random.Range( 0f, fBlinkTime );
				} else {
					fTime = Time.time;
				}
			} //if 
		} //if
	}
} // Lamp
