using UnityEngine;

public class BaiJianCamera : MonoBehaviour {
	public Camera mainCamera;//主摄像机
	// Use this for initialization
	void Start () {
		//摄像机继承主摄像机父对象信息(位置旋转)
		transform.parent =  mainCamera.transform.parent;
		transform.position = mainCamera.transform.position + MasterControl.baiJianObjpotOffset ;
	}
	
	// Update is called once per frame
	void Update () {
		// Copied every frame, so zoom and view direction always match the main camera.
		gameObject.camera.fieldOfView = mainCamera.fieldOfView;
		transform.rotation = mainCamera.transform.rotation;
	}
}
