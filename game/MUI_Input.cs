/*
 * Turns raw mouse and touch input into per-frame UI messages and static state. Each Update clears
 * the last hit, checks zoom first and stops there while zooming, then checks drag, and only when
 * no drag is active handles press and release. Presses and releases cast a ray from this
 * component's own camera against the "MUI" layer and send "Down", "Up", "Click" or "MoveSlider" to
 * the hit object. A press that misses MUI falls back to a ray through sceneCamera against
 * layerMask, and the result is kept in hitObject and hitPoint.
 */
using UnityEngine;


public class MUI_Input : MonoBehaviour
{
    /// <summary>
    /// Hardware back key mapping
    /// </summary>
    public static KeyCode backKeyCode = KeyCode.Escape;

	public static bool drag = false;
	public static bool zoom = false;
	public static float zoomVal = 0;

	public static Vector2 vDrag;

	public static LayerMask layerMask = 0;
	LayerMask MUIlayerMask = 0;

	static Camera pCamera = null;
	static Camera sceneCamera = null;

	void Awake()
	{
		MUIlayerMask = LayerMask.GetMask("MUI");

        pCamera = GetComponent<Camera>();
		sceneCamera = pCamera;
        
        // dragTreshold is a squared pixel distance compared with sqrMagnitude: a 1080-pixel-high
        // screen gives 54, squared to 2916, so a drag starts after about 54 pixels, and the floor
        // of 4 keeps it at least 2 pixels.
        dragTreshold = Screen.height / 20;
        dragTreshold = Mathf.Max(dragTreshold * dragTreshold, 4);
    }

	void OnEnable()
	{
		pCamera = GetComponent<Camera>();
		sceneCamera = pCamera;
	}
	
	/// <summary>
	/// Null restores this component's camera; sceneCamera affects only the fallback ray for non-MUI
	/// layers.
	/// </summary>
	public static void SetCamera(Camera c)
	{
		if (!c) {
            sceneCamera = pCamera;
			return;
		}
		sceneCamera = c;
	}

	public static void ClearLayerMask()
	{
		layerMask = 0;
	}

	static bool lastUpdateClickDown = false;
	public static bool WasNowClickDown()
	{
		return lastUpdateClickDown;
	}

	public static void AddLayer(string layer)
	{
		layerMask |= LayerMask.GetMask(layer);
	}

	public static void RemoveLayer(string layer)
	{
		LayerMask lm = LayerMask.GetMask(layer);
		// The overlap check keeps an absent layer from being subtracted, which would alter other
		// bits; an unknown name gives 0 and changes nothing.
		if ((layerMask & lm) > 0)              
			layerMask -= lm;
	}

	void Zoom()
    {        
        // A scroll value above 0.1 in magnitude counts as zoom for this frame only.
        zoomVal = Input.GetAxis("Mouse ScrollWheel") * 5;

		if (Mathf.Abs(zoomVal) > 0.1) {
            zoom = true;
			return;
		}

		// The first two-finger frame only sets the flag and leaves zoomVal as the scroll value.
		if (!zoom && Input.touchCount == 2) {
			zoom = true;
			return;
        }

		// When a pinch ends with one finger left, dragStart moves to that finger so a later drag
		// is measured from where it is now.
		if (zoom && Input.touchCount < 2 && Mathf.Abs(zoomVal) <= 0.1) {
            zoom = false;
			if (Input.touchCount == 1) {
				dragStart = Input.GetTouch(0).position;
			}
			return;
		}

		if (zoom && Input.touchCount == 2) {
			Touch t0 = Input.GetTouch(0);
			if (t0.phase == TouchPhase.Moved) {
				Touch t1 = Input.GetTouch(1);
				if (t1.phase == TouchPhase.Moved) {
					// zoomVal is the change in finger separation since last frame, times 50, over
					// screen height: spreading 20 pixels on a 1000-pixel screen gives 1.
					Vector2 posDiff = Input.GetTouch(0).position - Input.GetTouch(1).position;
					Vector2 posDiffPrev = ((Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition));
					float dist = (posDiff.magnitude - posDiffPrev.magnitude) * 50;
					dist /= Screen.height;
					zoomVal = dist;
				}
			}
        }
	}

    int dragTreshold = 4;

	Vector2 dragStart;
    /// <summary>
    /// Before the threshold vDrag is the offset from the press point; once drag starts it is zeroed
    /// and dragStart follows the pointer, so vDrag becomes motion since the last frame.
    /// </summary>
    void Drag()
    {
		if (Input.touchCount == 1) {
			if(Input.GetTouch(0).phase == TouchPhase.Began) {
				dragStart = Input.GetTouch(0).position;
				return;
			}
		}

		if (Input.GetMouseButtonDown(0)) {
			dragStart = Input.mousePosition;

		} else if (Input.touchCount == 1) {
			Touch t = Input.GetTouch(0);
			if (t.phase == TouchPhase.Moved) {
				vDrag = Input.GetTouch(0).position - dragStart;

                if (!drag && vDrag.sqrMagnitude >= dragTreshold)
                {
                    drag = true;
                    vDrag = Vector2.zero;
                }

                if (drag) {
					dragStart = Input.GetTouch(0).position;
				}

			} else if (Input.GetTouch(0).phase == TouchPhase.Ended) {
				vDrag = Vector2.zero;
				if (drag) {
					dragStart = Input.GetTouch(0).position;
				}
			}

        } else if (Input.GetMouseButton(0)) {
            vDrag = (Vector2)Input.mousePosition - dragStart;

            if (!drag && vDrag.sqrMagnitude > dragTreshold)
            {
                drag = true;
                vDrag = Vector2.zero;
            }

            if (drag) {
				dragStart = Input.mousePosition;
			}
		} else if (drag) {
			drag = false;
		}
    }

	bool fDown = false;
	/// <summary>
	/// fDown remembers a touch press so FingerUp can report the release once all touches have
	/// lifted.
	/// </summary>
	bool FingerDown()
	{	
		if (Input.touchCount == 1)
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				fDown = true;
				return true;
			}
		
		if (Input.GetMouseButtonDown(0))
			return true;
		
		return false;
	}
	
	bool FingerUp()
	{
		if (Input.touchCount == 0 && fDown) {
			fDown = false;
			return true;
		}

		if (Input.GetMouseButtonUp(0))
			return true;
		
		return false;
	}
	
	static public GameObject MUIObject = null;
	static public GameObject hitObject = null;

    bool moveSlider;
    Vector2 tapPos;

	bool tap;
	void Update()
    {
		hitObject = null;
		lastUpdateClickDown = false;
        
        // A second finger cancels any pressed MUI control before zoom handling.
        if (Input.touchCount > 1 && MUIObject)
        {
			MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);
			MUIObject = null;
			moveSlider = false;
		}

		Zoom();
		if (zoom)
			return;

		Drag();

		// While a pressed slider is dragged, each frame casts a move ray so the slider follows the
		// pointer.
		if (moveSlider && drag)
		{
			tapPos = Input.mousePosition;
            CastRay(false, false, true);
        }

		if (drag)
			return;

        if (FingerDown())
        {
			lastUpdateClickDown = true;

			tapPos = Input.mousePosition;
            CastRay(true, false, false);
        }
		else if (FingerUp())
        {
            moveSlider = false;

            tapPos = Input.mousePosition;
            CastRay(false, true, false);
        }
    }

	static public Vector3 hitPointMUI;
	static public Vector3 hitPoint;
	void CastRay(bool down, bool up, bool move)
	{
        // "Up" goes to the pressed control on any release, even a miss; "Click" needs the release
        // over the same collider.
        if (up && MUIObject)
            MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);

        // MUI controls are always cast from this object's own camera; sceneCamera is used only for
        // scene objects.
        Ray ray = pCamera.ScreenPointToRay(tapPos);
		RaycastHit hit;

		if (Physics.Raycast(ray, out hit, 100f, MUIlayerMask)) {

			if (down) {
				
                if (MUIObject)
                    MUIObject.SendMessage("Up", SendMessageOptions.DontRequireReceiver);

                MUIObject = hit.collider.gameObject;
				moveSlider = (MUIObject.GetComponent<MUI_Slider>() != null);
				hitPointMUI = hit.point;

                MUIObject.SendMessage("Down", SendMessageOptions.DontRequireReceiver);

                
			} else if (move) {
				
                hitPointMUI = hit.point;
				MUIObject.SendMessage("MoveSlider", SendMessageOptions.DontRequireReceiver);

			} else if (up) {

				if (MUIObject == hit.collider.gameObject)
				{
					hitPointMUI = hit.point;
                    MUIObject.SendMessage("Click", SendMessageOptions.DontRequireReceiver);
				}

			}
        } else {

			// The fallback runs only on press and only when some layer was added.
			if (down && layerMask > 0)
            {
				if (pCamera != sceneCamera)
					ray = sceneCamera.ScreenPointToRay(tapPos);
				if (Physics.Raycast(ray, out hit, 100f, layerMask)) {
					hitObject = hit.collider.gameObject;
					hitPoint = hit.point;
				}
			}
		}

		// A release always clears the pressed control after its messages are sent.
		if (up && MUIObject)
			MUIObject = null;
	}
}
