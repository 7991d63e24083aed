// The stand-in engine's input driver (not Unity's code): what a player does, set for the next frame.
using System.Linq;
using UnityEngine;

namespace StandIn
{
    public static class Driver
    {
        /// <summary>A key press: down on the next frame, up on the one after.</summary>
        public static void Key(KeyCode k)
        {
            Input.pending.Add(() =>
            {
                Input.held.Add(k); Input.down.Add(k);
                Input.typed += Typed(k);
                Input.pending.Add(() => { Input.held.Remove(k); Input.up.Add(k); });
            });
        }
        /// <summary>What the key adds to Input.inputString: its character, "\b" for Backspace, "\n" for Return.</summary>
        static string Typed(KeyCode k)
        {
            if (k >= KeyCode.A && k <= KeyCode.Z || k >= KeyCode.Alpha0 && k <= KeyCode.Alpha9 || k == KeyCode.Space) return ((char)k).ToString();
            if (k == KeyCode.Backspace) return "\b";
            if (k == KeyCode.Return || k == KeyCode.KeypadEnter) return "\n";
            return "";
        }

        public static void Hold(KeyCode k) { Input.pending.Add(() => { Input.held.Add(k); Input.down.Add(k); }); }
        public static void Release(KeyCode k) { Input.pending.Add(() => { if (Input.held.Remove(k)) Input.up.Add(k); }); }

        /// <summary>Typed text: Input.inputString on the next frame, and the IMGUI text field of the next pass.</summary>
        public static void Type(string text)
        {
            Input.pending.Add(() => Input.typed += text);
            GUI.Type(text);
        }

        public static void MouseMove(Vector2 p) { Input.pending.Add(() => Input.mousePosition = p); }
        public static void MouseDown(Vector2 p, int button = 0) { Input.pending.Add(() => { Input.mousePosition = p; Input.held.Add(KeyCode.Mouse0 + button); Input.down.Add(KeyCode.Mouse0 + button); }); }
        public static void MouseUp(Vector2 p, int button = 0) { Input.pending.Add(() => { Input.mousePosition = p; if (Input.held.Remove(KeyCode.Mouse0 + button)) Input.up.Add(KeyCode.Mouse0 + button); }); }
        public static void Wheel(float amount) { Input.pending.Add(() => Input.wheel = amount); }

        /// <summary>The touches of the next frame (they last that frame; Began/Moved become Stationary after it).</summary>
        public static void Touches(params Touch[] touches) { Input.pending.Add(() => Input.touches = touches); }

        /// <summary>Where on the screen the object's collider (or the object) is, seen by the first camera that shows it on the screen.</summary>
        public static Vector2? ScreenPointOf(GameObject go)
        {
            var col = go.GetComponent<Collider>();
            Vector3 at = col ? col.bounds.center : go.transform.position;
            foreach (var cam in Camera.allCameras.Reverse())
            {
                if ((cam.cullingMask & (1 << go.layer)) == 0) continue;
                Vector3 s = cam.WorldToScreenPoint(at);
                if (s.z <= 0f || s.x < 0f || s.y < 0f || s.x > Screen.width || s.y > Screen.height) continue;
                if (col && !(Physics.Raycast(cam.ScreenPointToRay(s), out RaycastHit hit, float.PositiveInfinity, cam.cullingMask) && hit.collider == col)) continue;
                return new Vector2(s.x, s.y);
            }
            return null;
        }

        /// <summary>Mouse down over the object on the next frame, up on the one after: a player's tap.</summary>
        public static bool Tap(GameObject go)
        {
            Vector2? p = ScreenPointOf(go);
            if (p == null) return false;
            MouseDown(p.Value);
            Input.pending.Add(() => MouseUp(p.Value));
            return true;
        }
    }
}
