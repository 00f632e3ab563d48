/*
 * Relays EventSystem drag and scroll events on this object to its assigned TBDragView and
 * TBPinchZoom. A middle mouse press asks the SurfaceBackground tagged "surface" to switch cameras.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class TBDragTarget : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler, IScrollHandler
{
	public TBDragView dragViewTarget;
	public TBPinchZoom pinchZoomTarget;
	private bool isPinchBegin;
	
	public void OnBeginDrag(PointerEventData data)
	{
		if (dragViewTarget != null)
		{
			dragViewTarget.OnBeginDrag(data);
		}
	}
	
	public void OnDrag(PointerEventData data)
	{
		// Pointer IDs above 0 go to zoom and ID 0 goes to the view. Negative IDs, which Unity uses
		// for mouse buttons, reach neither.
		if (data.pointerId > 0 && pinchZoomTarget != null)
		{
			pinchZoomTarget.OnDrag(data);
		}
		else
		{
			if (data.pointerId == 0 && dragViewTarget != null)
			{
				dragViewTarget.OnDrag(data);
			}
		}
	}
	
	public void OnEndDrag(PointerEventData data)
	{
		if (dragViewTarget != null)
		{
			dragViewTarget.OnEndDrag(data);
		}
	}
	
	public void OnScroll(PointerEventData data)
	{
		if (pinchZoomTarget != null)
		{
			pinchZoomTarget.OnScroll(data);
		}
	}

	void Update ()
    {
		if (Input.GetMouseButtonDown (2))
        {
			 GameObject.FindWithTag ("surface").GetComponent<SurfaceBackground>().ChangeCamers();
        }
	}
}
