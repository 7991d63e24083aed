/*
 * Pulses the object's scale by multiplying its starting scale by a curve sampled over a repeating
 * period of time seconds.
 */
using UnityEngine;

public class MUI_effect_Pulse : MonoBehaviour
{
	public AnimationCurve scale;
	public float time = 3;
	float currentTime;
	Vector3 localScale;
	bool pulse = true;
	bool initialized;
	
	void Start ()
	{
		localScale = this.transform.localScale;
		initialized = true;
	}
	
	void StopPulse ()
	{
		pulse = false;
		// Before Start runs, localScale is still the zero vector, so restoring it would shrink the
		// object to nothing.
		if (initialized) {
			transform.localScale = localScale;
		}
	}

	void StartPulse ()
	{
		this.pulse = true;
		this.currentTime = 0.0f;
	}
	
	void Update ()
	{
		if (pulse) {
			transform.localScale = localScale * scale.Evaluate (currentTime / time);
			currentTime += Time.deltaTime;
			if (currentTime > time) {
				// Subtracting the period keeps the overshoot: with time 3, reaching 3.1 continues
				// at 0.1.
				currentTime -= time;
			}
		}
	}
}
