// Stand-in for the FingerGestures plug-in: the static finger events the scripts subscribe to. The player
// has no finger input, so none is raised.
using UnityEngine;

public class FingerGestures : MonoBehaviour
{
	public delegate void FingerDownEventHandler(int fingerIndex, Vector2 fingerPos);
	public delegate void FingerDragMoveEventHandler(int fingerIndex, Vector2 fingerPos, Vector2 delta);
	public delegate void FingerDragEndEventHandler(int fingerIndex, Vector2 fingerPos);

	public static event FingerDownEventHandler OnFingerDown { add { } remove { } }
	public static event FingerDragMoveEventHandler OnFingerDragMove { add { } remove { } }
	public static event FingerDragEndEventHandler OnFingerDragEnd { add { } remove { } }
}
