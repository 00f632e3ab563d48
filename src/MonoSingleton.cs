// Own base class the first commit uses and lacks (GameMain, SnapshotSimple; ButtonEvent and
// ScrollRectManager call MonoSingleton<T>.Instance).
using UnityEngine;

/// <summary>
/// A component with one instance per game: Instance is the one in the scene, or a new one on a new
/// GameObject named after the type when the scene has none. A destroyed instance is looked up
/// again.
/// </summary>
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
				if (instance == null)
				{
					instance = new GameObject(typeof(T).Name).AddComponent<T>();
				}
			}
			return instance;
		}
	}
}
