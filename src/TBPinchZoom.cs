// Own class the first commit uses and lacks (TBDragTarget passes the second finger's drags and the
// mouse wheel of the panorama to the active camera's TBPinchZoom; SurfaceBackground picks it).
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Zooms the camera it is on by changing its field of view within minFieldOfView..maxFieldOfView:
/// spreading two fingers or turning the wheel forward zooms in.
/// </summary>
public class TBPinchZoom : MonoBehaviour
{
	public float minFieldOfView = 20f;
	public float maxFieldOfView = 80f;
	public float pinchSensitivity = 0.1f;// degrees per pixel of change in the finger distance
	public float scrollSensitivity = 5f;// degrees per wheel step

	/// <summary>
	/// A drag of the second finger: the change of the distance between it and the other finger
	/// since the last frame.
	/// </summary>
	public void OnDrag(PointerEventData data)
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			Touch other = Input.GetTouch(i);
			if (other.fingerId != data.pointerId)
			{
				float before = Vector2.Distance(other.position - other.deltaPosition, data.position - data.delta);
				float now = Vector2.Distance(other.position, data.position);
				Zoom((now - before) * pinchSensitivity);
				return;
			}
		}
	}

	public void OnScroll(PointerEventData data)
	{
		Zoom(data.scrollDelta.y * scrollSensitivity);
	}

	private void Zoom(float degrees)
	{
		Camera cam = GetComponent<Camera>();
		cam.fieldOfView = Mathf.Clamp(cam.fieldOfView - degrees, minFieldOfView, maxFieldOfView);
	}
}
