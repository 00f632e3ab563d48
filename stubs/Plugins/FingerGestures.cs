// Stand-in for the FingerGestures plug-in: the static finger events, raised for finger 0 from the
// engine's mouse input by a component on a "FingerGestures" object made at the first subscription.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

	static FingerGestures instance;
	static FingerDownEventHandler fingerDown;
	static FingerDragMoveEventHandler fingerDragMove;
	static FingerDragEndEventHandler fingerDragEnd;

	bool down;
	bool dragging;
	Vector2 lastPos;

	public static event FingerDownEventHandler OnFingerDown
	{
		add { Init(); fingerDown += value; }
		remove { fingerDown -= value; }
	}

	public static event FingerDragMoveEventHandler OnFingerDragMove
	{
		add { Init(); fingerDragMove += value; }
		remove { fingerDragMove -= value; }
	}

	public static event FingerDragEndEventHandler OnFingerDragEnd
	{
		add { Init(); fingerDragEnd += value; }
		remove { fingerDragEnd -= value; }
	}

	static void Init()
	{
		if (instance != null)
			return;
		GameObject go = new GameObject("FingerGestures");
		DontDestroyOnLoad(go);
		instance = go.AddComponent<FingerGestures>();
	}

	void Update()
	{
		Vector2 pos = Input.mousePosition;
		if (Input.GetMouseButtonDown(0))
		{
			down = true;
			dragging = false;
			lastPos = pos;
			if (fingerDown != null)
				fingerDown(0, pos);
		}
		else if (down && pos != lastPos)
		{
			dragging = true;
			Vector2 delta = pos - lastPos;
			lastPos = pos;
			if (fingerDragMove != null)
				fingerDragMove(0, pos, delta);
		}
		if (down && (Input.GetMouseButtonUp(0) || !Input.GetMouseButton(0)))
		{
			down = false;
			if (dragging && fingerDragEnd != null)
				fingerDragEnd(0, pos);
			dragging = false;
		}
	}
}
