/*
 * Switches a data-management panel among four sub-panels chosen by toggles, keeping at most one of
 * them visible, and closes the whole panel back to MasterControl.
 */
using UnityEngine; 
using UnityEngine.UI;

public class DataManageControl : MonoBehaviour {
	public Button buttonClose;
	public Toggle toggleSceneManage;
	public Toggle toggleMyHouseManage;
	public Toggle toggleProductManage;
	public Toggle toggleCompanyCulture;
	//场景管理
	public SceneManage sceneManage;
	//我的房子管理
	public MyHouseManage myHouseManage;
	//产品管理
	public ProductManage productManage;
	//企业文化管理
	public CompanyCultureManage companyCultureManage;

	void Start () {
		// Listeners are added in Start, so the button and all four toggles must be assigned in the
		// inspector before the object first runs.
		buttonClose.onClick.AddListener (CloseDataManage);

		toggleSceneManage.onValueChanged.AddListener (OpenSceneManage);
		toggleMyHouseManage.onValueChanged.AddListener (OpenMyHouseManage);
		toggleProductManage.onValueChanged.AddListener (OpenProductManage);
		toggleCompanyCulture.onValueChanged.AddListener (OpenCompanyCultureManage);
	}
		


	//关闭数据管理界面
	public void CloseDataManage(){
		// Sub-panels are hidden first so that none is still active when the panel is reopened.
		RestManage ();
		gameObject.SetActive (false);
		// Needs an active scene object named MasterControl that carries this component, because
		// GameObject.Find only returns active objects.
		GameObject.Find ("MasterControl").GetComponent<MasterControl> ().QuitDataMange ();
	}

	//打开场景管理
	public void OpenSceneManage(bool value){
		// A toggle also reports false when it is switched off, and only the true call acts here.
		// It hides every sub-panel before showing this one.
		if (value) {
			RestManage ();
			sceneManage.gameObject.SetActive (true);
			sceneManage.OpenFun (false);
		}
	}


	//打开企业文化管理
	public void OpenCompanyCultureManage(bool value){
		if (value) {
			RestManage ();
			companyCultureManage.gameObject.SetActive (true);
			companyCultureManage.OpenFun (false);
		}
	}

	//打开我的房子管理
	public void OpenMyHouseManage(bool value){
		if (value) {
			RestManage ();
			myHouseManage.gameObject.SetActive (true);
			myHouseManage.OpenFun (false);
		}
	}
	//打开产品管理
	public void OpenProductManage(bool value){
		if (value) {
			RestManage ();
			productManage.gameObject.SetActive (true);
			productManage.OpenFun (false);
		}
	}

	//清空内容
	public void RestManage(){
		sceneManage.gameObject.SetActive (false);
		myHouseManage.gameObject.SetActive (false);
		productManage.gameObject.SetActive (false);
		companyCultureManage.gameObject.SetActive (false);
	}
		
}
