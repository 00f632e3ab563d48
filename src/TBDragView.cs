// Own class the first commit uses and lacks (TBDragTarget passes the one-finger drags of the
// panorama to the active camera's TBDragView; SurfaceBackground picks it).
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns the camera it is on by a drag, so the picture follows the finger: one screen height of
/// drag turns the view by the camera's field of view. The pitch stays within minPitch..maxPitch.
/// </summary>
public class TBDragView : MonoBehaviour
{
	public float minPitch = -80f;
	public float maxPitch = 80f;
	private float yaw;
	private float pitch;

	public void OnBeginDrag(PointerEventData data)
	{
		Vector3 angles = transform.localEulerAngles;
		pitch = angles.x > 180f ? angles.x - 360f : angles.x;
		yaw = angles.y;
	}

	public void OnDrag(PointerEventData data)
	{
		float degreesPerPixel = GetComponent<Camera>().fieldOfView / Screen.height;
		yaw -= data.delta.x * degreesPerPixel;
		pitch = Mathf.Clamp(pitch + data.delta.y * degreesPerPixel, minPitch, maxPitch);
		transform.localRotation = Quaternion.Euler(pitch, yaw, 0f);
	}

	public void OnEndDrag(PointerEventData data)
	{
	}
}
