/*
 * Drives a horizontal slider whose knob's local x stores a 0–1 value in MUI_data; pointer input
 * moves the knob, then it is redrawn from the stored value.
 */
using UnityEngine;

public class MUI_Slider : MonoBehaviour {
	
	public Transform square;
	public int val;
	public float margin = 0.2f;
	
	void Start() {
		square.parent = transform;

		UpdateSquarePos();
	}
	
	void UpdateSquarePos() {
		Vector3 point = square.localPosition;

        // With margin 0.2, value 0 puts the knob at -0.4 and value 1 at 0.4.
        point.x = -0.5f + margin / 2 + MUI_data.GetFloat(val) * (1 - margin);

        point.y = 0;
		point.z = -0.01f;
		
		square.localPosition = point;
	}
	
	void Down() {
		Process();
	}
	
	void Click() {
		Process();
	}
	
	void MoveSlider() {
		Process();
	}

	void Process() {
        square.position = MUI_Input.hitPointMUI;
        Vector3 localPos = square.localPosition;
        localPos.x = Mathf.Clamp(localPos.x, -0.5f + margin / 2, 0.5f - margin / 2);
        // Inverse of UpdateSquarePos: x 0.4 gives 1.
        MUI_data.SetFloat(val, (localPos.x + 0.5f - margin / 2) / (1 - margin));

        UpdateSquarePos();
	}
}
