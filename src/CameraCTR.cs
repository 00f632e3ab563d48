using UnityEngine;

public class CameraCTR : MonoBehaviour {
	public GameObject cameraPos;//指向专属的（偏移）位置对象
	public float intMaxFocal;//最大焦距

	// Use this for initialization
	void Start () {
		transform.position = cameraPos.transform.position;//获取子类（专属）位置
		transform.localRotation = cameraPos.transform.localRotation;//获取子类（专属）欧拉角度
		
		// A 360 turn on X changes nothing; the net effect is 180 about Y.
		transform.Rotate(360, 180, 0);//???不知怎么的默认旋转，不检查这里，会发生倒立,相当于 XYZ一起旋转	
	}
	

	

}
