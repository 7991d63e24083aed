/*
 * Drives the TeamManager on the same object from two-finger touches. It calls StartZoom when a
 * second finger lands, EndZoom when fewer than two remain, and Zoom while both fingers move.
 */
using System;
using UnityEngine;

[Serializable]
public class PinchZoom : MonoBehaviour
{
	private TeamManager team;
	private bool zoom = false;
	public virtual void  Start()
	{
		team = (TeamManager)GetComponent(typeof(TeamManager));
	}

	public virtual void  Update()
	{
		if (!zoom && Input.touchCount == 2)
		{
			zoom = true;
			team.StartZoom();
		}
		else if (zoom && Input.touchCount < 2)
		{
			zoom = false;
			team.EndZoom();
		}
		else if (zoom && Input.touchCount == 2)
		{
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				if (Input.GetTouch(1).phase == TouchPhase.Moved)
				{
					Vector2 firstDistance = Input.GetTouch(0).position - Input.GetTouch(1).position;
					Vector2 lastDistance = (Input.GetTouch(0).position - Input.GetTouch(0).deltaPosition) - (Input.GetTouch(1).position - Input.GetTouch(1).deltaPosition);
					// Takes this frame's finger gap minus last frame's, times 50 over screen
					// height. Fingers moving 100 px apart on a 1000 px screen give Zoom(-5).
					float diff = (firstDistance.magnitude - lastDistance.magnitude) * 50 / Screen.height;
					team.Zoom(- diff);
				}
			}
		}
	}

}
