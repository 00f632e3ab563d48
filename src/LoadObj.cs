using UnityEngine;

/// <summary>
/// Spins its object in steps, which looks like a loading indicator.
/// </summary>
public class LoadObj : MonoBehaviour {

	public float Fps = 0.2f;


	// Use this for initialization
	void Start () {
		// 将方法循环调用
		InvokeRepeating("LaunchProjectile", 0, Fps);
	}

	void LaunchProjectile()
	{
		// 物体旋转测试
		this.transform.Rotate(new Vector3 (0, 0, -30));
	}
}
