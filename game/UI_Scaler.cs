/*
 * Shrinks this object once at start, in proportion to physical screen height in millimetres, when
 * that height is 90 or more.
 */
using UnityEngine;

[System.Serializable]

public class UI_Scaler : MonoBehaviour {
  // Use this for initialization
  public void Start () {
    // http://stackoverflow.com/questions/21707361/evaluate-size-of-an-object-in-inches-at-run-time

    float actualSize = Mathf.Clamp((25.4f * Screen.height) / Screen.dpi, 40, 150);
    if(actualSize >= 90) {
        // A 120 mm screen gives 90/120 = 0.75.
        float mod = 90 / actualSize;
        transform.localScale = transform.localScale * mod;
    }
  }

  public void Main () {
   }
}
