/*
 * Rotates the camera from touch drags reported by FingerGestures events. It keeps a running pitch
 * in ey, clamped to minimumY..maximumY, and takes the yaw from the current local y angle plus the
 * scaled drag. Drag moves apply the rotation at once. A drag end aims rotateEnd one further step
 * ahead and sets bNeedLerp, so Update eases toward it. Turn does the same for a Vector2 passed
 * from elsewhere, and a finger down raycasts the touch point and sends OnMouseDown to the object
 * it hits.
 */
using UnityEngine;

public class CameraRotate : MonoBehaviour {
	
	public ENTRANCE entry;
	public float angle = 90;


	/// <summary>
	 /// 限制horizontal 
	 /// </summary>
	public float minimumX = -360f;
	public float maximumX = 360f;
	/// <summary>
	/// 限制vertical
	/// </summary>
	public float minimumY = -89.9f;
	/// <summary>
	/// Every rotation path clamps ey to these limits, so the pitch stays just short of straight up
	/// or straight down.
	/// </summary>
	public float maximumY = 89.9f;
	
	/// <summary>
	/// Finger_DragEnd sets this and Update clears it once the rotation is close to rotateEnd; while
	/// it is set, Turn only moves the target and leaves the transform alone.
	/// </summary>
	public bool bNeedLerp = false;
	
	public Quaternion rotateEnd_X;
	public Quaternion rotateEnd_Y;
	public Quaternion rotateEnd;
	public Vector3 start;
	public Vector3 target;
	/// <summary>
	/// ex is the target yaw, rebuilt from the current local y angle on each call; ey is the pitch,
	/// added to across calls rather than read back from the transform.
	/// </summary>
	public float sx;
	public float ex;
	public float sy;
	public float ey;
	
	/// <summary>
	/// The last drag delta, negated, kept so Finger_DragEnd can carry the motion on: delta (20, 0)
	/// gives mainDelta (-20, 0), which turns the yaw -2° during the drag and aims another -4°
	/// further on release.
	/// </summary>
	Vector2 mainDelta;

    public void Awake()
    {


    }

	// Use this for initialization
	void Start () {
	    if(GetComponent<Skybox>()==null)
	    {
	        gameObject.AddComponent<Skybox>();
	    }
		rotateEnd_Y = new Quaternion (0, 0, 0, 1);

	}
	
	// Update is called once per frame
	void Update () {
		
		if (bNeedLerp) {
			// t = deltaTime*2 closes a fixed share of the remaining angle each frame, about 3% at
			// 60 fps, so the easing slows down as it nears the target.
			transform.rotation = Quaternion.Slerp(transform.rotation,rotateEnd,Time.deltaTime*2);
			// The easing stops once the x, y and z parts are each within 0.005 of the target.
			if(Mathf.Abs(transform.rotation.x - rotateEnd.x) < 0.005f)
			{
				if(Mathf.Abs(transform.rotation.y - rotateEnd.y) < 0.005f)
				{
					if(Mathf.Abs(transform.rotation.z - rotateEnd.z) < 0.005f)
					{
						bNeedLerp = false;
					}
				}
			}
		}
	}
	
	void OnEnable () 
	{
		FingerGestures.OnFingerDown += Finger_Down;
		FingerGestures.OnFingerDragEnd += Finger_DragEnd;
		FingerGestures.OnFingerDragMove += Finger_Drag;
		
	}

	void OnDisable()
	{

		FingerGestures.OnFingerDown -= Finger_Down;
		FingerGestures.OnFingerDragEnd -= Finger_DragEnd;
		FingerGestures.OnFingerDragMove -= Finger_Drag;
	}
	
	void Finger_Down(int fingerIndex, Vector2 fingerPos)
	{

		RaycastHit hit = new RaycastHit ();
		Ray ray = camera.ScreenPointToRay (fingerPos);
		if (Physics.Raycast (ray, out hit)) {
			hit.transform.gameObject.SendMessage ("OnMouseDown");
		}
	}

	public void Turn(object any)
	{
		// any must be a boxed Vector2; any other type throws InvalidCastException here.
		Vector2 values = (Vector2) any;
		
		Debug.Log ("111111111111111111111111");
		
		// INSIDE divides the input by 10 and any other entry by 5: values (50, 20) turn inside by
		// 5° yaw and 2° pitch, outside by 10° and 4°.
		if (entry == ENTRANCE.INSIDE) {
			sx = transform.localEulerAngles.x;
			ex = transform.localEulerAngles.y + values.x/10f;
			
			sy = transform.localEulerAngles.y;
			ey =  ey +values.y/10f;
			ey = Mathf.Clamp(ey,minimumY,maximumY);
			
		} else {
			sx = transform.localEulerAngles.x;
			ex = transform.localEulerAngles.y + values.x/5f;
			
			sy = transform.localEulerAngles.y;
			ey =  ey +values.y/5f;
			ey = Mathf.Clamp(ey,minimumY,maximumY);
		}//outSide to get much acceale

		// The pitch is negated because a positive x rotation in Unity tilts the view down, so a
		// positive ey looks up.
		rotateEnd = Quaternion.Euler (-ey,ex,0);
		
		if(!bNeedLerp) 
		{
			transform.localEulerAngles = new Vector3 (-ey, ex, 0);
		}

	}
	
	void Finger_DragEnd(int nfinger, Vector2 pos)
	{

		bNeedLerp = true;
		
		sx = transform.localEulerAngles.x;
		ex = transform.localEulerAngles.y + mainDelta.x/5f;
		
		sy = transform.localEulerAngles.y;
		ey =  ey +mainDelta.y/5f;
		ey = Mathf.Clamp(ey,minimumY,maximumY);
		
		rotateEnd = Quaternion.Euler (-ey,ex,0);

		
	}
	
	void Finger_Drag(int nfinger, Vector2 fingerPos, Vector2 delta)
	{

		Debug.Log(transform.localEulerAngles +"::" +transform.rotation );

		mainDelta = -delta;
		
		sx = transform.localEulerAngles.x;
		ex = transform.localEulerAngles.y + mainDelta.x/10f;
		
		sy = transform.localEulerAngles.y;
		ey =  ey +mainDelta.y/10f;
		ey = Mathf.Clamp(ey,minimumY,maximumY);
		
		rotateEnd = Quaternion.Euler (-ey,ex,0);

		// The drag pose is set directly; if an easing is still running, Update keeps pulling
		// toward rotateEnd, which now equals this pose.
		transform.localEulerAngles = new Vector3 (-ey, ex, 0);
		Debug.Log(transform.localEulerAngles +"::" +transform.rotation );
	}
}
