/*
 * Orbits the camera around target. A mouse or one-finger drag changes yaw and pitch, two fingers
 * moving the same way pan the target, and two fingers moving in opposite directions zoom. x and y
 * are the wanted angles. FixedUpdate eases fx and fy toward them by 20% each step, and
 * UpdateRotaAndPos places the camera distance units behind target along that rotation. Pitch is
 * clamped to yMinLimit..yMaxLimit and the zoom goal to distanceMin..distanceMax.
 */
using UnityEngine;

public class PinchImprove : MonoBehaviour
{
	public Transform target;
	public float distance=8.0f;
	public float distanceMin = 3.0f;
	public float distanceMax = 15.0f;
	public float xSpeed=70.0f;
	public float ySpeed=50.0f;
	public float yMinLimit;
	public float yMaxLimit=90f;
	private float x=0.0f;
	private float y=0.0f;
	private float fx=0.0f;
	private float fy=0.0f;
	/// <summary>
	/// Zoom goal. distance eases 25% toward it each frame while exactly two touches are down.
	/// </summary>
	private float fDistance=0.0f;
	public float zoomSpeed=0.5f;
	public Vector3 targetLookAt;
	
	//物体移动速度
	public float moveSpeed=10f;
	bool onTwoFingerDrag;
	void Start ()
	{
		Vector3 angles=this.transform.eulerAngles;
		x=angles.y;
		y=angles.x;
		fx=x;
		fy=y;
		UpdateRotaAndPos();
		fDistance=distance;
	} 
	
	void Update ()
	 {

		if (Input.touchCount >= 2 ) 
		{
			Touch touch0 = Input.GetTouch(0);
			Touch touch1 = Input.GetTouch(1);
			// The dot product uses raw pixel deltas, not unit vectors, so the threshold also
			// depends on how fast the fingers move.
			if(Vector3.Dot(touch0.deltaPosition,touch1.deltaPosition)>0.866f)
			{
				float h = touch0.deltaPosition.x;
				float v = touch0.deltaPosition.y;
				h*= Time.deltaTime;
				v *= Time.deltaTime;
				// Moves the target against the finger along the camera's up and right axes, scaled
				// by deltaTime. The camera follows because UpdateRotaAndPos reads target.position.
				target.transform.Translate(-transform.up * v, Space.World);
				target.transform.Translate(-transform.right * h, Space.World);
				//锚点位置
				Vector3 anchor=target.transform.position;
				// Keeps the pivot's height between 0 and 10.
				anchor.y=Mathf.Clamp(anchor.y,0,10);
				target.transform.position=anchor;
			}
		}
			
			//多指缩放
			if (Input.touchCount == 2)
			{
					Touch touch0 = Input.GetTouch (0);
					Touch touch1 = Input.GetTouch (1);
					
					//缩放处理
					if (Vector3.Dot (touch0.deltaPosition, touch1.deltaPosition) < 0) { 
							Vector2 t0 = touch0.position - touch0.deltaPosition; 
							Vector2 t1 = touch1.position - touch1.deltaPosition;
							float oldDistance = (t0 - t1).magnitude; 
							float newDistance = (touch0.position - touch1.position).magnitude; 
							float offset = oldDistance - newDistance;
							fDistance = Mathf.Clamp (distance + offset * zoomSpeed, distanceMin, distanceMax);
					}
					// Runs every frame with two touches, even without a pinch, so distance keeps
					// settling toward fDistance.
					distance = Mathf.Lerp (distance, fDistance, 0.25f);
			}
		}

		void FixedUpdate () 
		{
			//单指多指滑动
			if (Input.GetMouseButton (0) && Input.touchCount < 2 && target) 
			{
					float mouseX = Input.GetAxis ("Mouse X");
					float mouseY = Input.GetAxis ("Mouse Y"); 
					if (Input.touchCount > 0) 
					{
							mouseX = Input.touches [0].deltaPosition.x;
							mouseY = Input.touches [0].deltaPosition.y;
					}
					// Yaw gets an extra 0.3 factor, so horizontal drags turn the camera more
					// slowly than vertical drags tilt it.
					x += mouseX * xSpeed * Time.deltaTime * 0.3f; 
					y -= mouseY * ySpeed * Time.deltaTime;
					y = ClampAngle (y, yMinLimit, yMaxLimit); 
			}
			//每次拖拽的过渡弹性
			fx = Mathf.Lerp (fx, x, 0.2f); 
			fy = Mathf.Lerp (fy, y, 0.2f); 
			 UpdateRotaAndPos();
		}
		
		void UpdateRotaAndPos()
		{
			if (target) {
				//旋转坐标
				Quaternion rotation = Quaternion.Euler (fy, fx, 0);
					//距离坐标
					Vector3 postion = new Vector3 (0, 0, -(distance));
					//锚点转换坐标
					Vector3 newPostion = (rotation * postion)+target.position;
					transform.rotation = rotation;
					transform.position = newPostion;
			}
		}

		/// <summary>
		/// Wraps by at most one turn and then clamps. For example, 370 becomes 10, and with min 0
		/// and max 90 the result stays 10.
		/// </summary>
		public static float ClampAngle (float angle, float min, float max)
		{
				if (angle < -360)
						angle += 360;
				if (angle > 360)
						angle -= 360;
				return Mathf.Clamp (angle, min, max); 
		}
} 
