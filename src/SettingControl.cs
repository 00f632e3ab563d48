/*
 * Main settings menu that routes its buttons to sub-windows. OpenFunction resets the menu: it
 * shows objSetting, hides the sub-windows it holds, and shows a hint when all five shared-info
 * fields are empty. Most handlers hide the menu and call the target window's open method. Other
 * panels, such as the feedback form, call OpenFunction to come back here.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingControl : MonoBehaviour 
{
	//界面一：Button
	public Button buttonGRZX;
	public Button buttonBZZX;
	public Button buttonSYXX;
	public Button buttonFX;
	public Button buttonXXFK;
	public Button buttonRJGX;
	public Button buttonZYGX;
	public Button buttonQLHC;
	public Button buttonGYRJ;
	public Button buttonSkin;

	//Object
	public GameObject objSetting;
	public GameObject objGRZXWindow;
	public GameObject objBZZXWindow;
	public GameObject objSYXXWindow;
	public GameObject objFXWindow;
	public GameObject objXXFKWindow;
	public GameObject objJCGXWindow;
	public GameObject objQLHCWindow;
	public GameObject objGYRJWindow;

	/// <summary>
	/// Shown by OpenFunction only when every shared-info field is an empty string.
	/// </summary>
	public GameObject SYXXHint;

	public GameObject objSkinWindow;

	// Use this for initialization
	void Start () 
	{
		buttonGRZX.onClick.AddListener (OnClickGRZX);
		buttonBZZX.onClick.AddListener (OnClickBZZX);
		buttonSYXX.onClick.AddListener (OnClickSYXX);
		buttonFX.onClick.AddListener (OnClickFX);
		buttonXXFK.onClick.AddListener (OnClickXXFK);
		buttonRJGX.onClick.AddListener (OnClickRJGX);
		buttonZYGX.onClick.AddListener (OnClickZYGX);
		buttonGYRJ.onClick.AddListener (OnClickGYRJ);
		buttonQLHC.onClick.AddListener (OnClickQLHC);
	}

	public void OpenFunction()
	{
		this.gameObject.SetActive (true);

		if(objSetting != null)
		objSetting.SetActive (true);
		if(objGRZXWindow!=null)
		objGRZXWindow.SetActive(false);
		if(objBZZXWindow != null)
		objBZZXWindow.SetActive (false);
		if(objSYXXWindow != null)
		objSYXXWindow.SetActive (false);
		if(objFXWindow != null)
		objFXWindow.SetActive (false);
		if(objXXFKWindow != null)
		objXXFKWindow.SetActive (false);
		if(objJCGXWindow != null)
		objJCGXWindow.SetActive (false);
		if(objGYRJWindow != null)
		objGYRJWindow.SetActive (false);
		if(objSkinWindow!=null)
		objSkinWindow.SetActive (false);
        // A field that is null rather than empty counts as filled here, so the hint is hidden.
        if (FenmeLix.GlobalData.userShareInfo.Name == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Mobile == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Email == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Address == string.Empty &&
            FenmeLix.GlobalData.userShareInfo.Remark == string.Empty)
       {
           SYXXHint.SetActive(true);
       }
       else
       {
            SYXXHint.SetActive(false);
        }
	}
	//跳转个人设置界面
	public void OnClickGRZX()
	{
		objSetting.SetActive (false);
		// The window must carry a GRZXFuntion component, whose OpenFuntion activates it.
		objGRZXWindow.GetComponent<GRZXFuntion> ().OpenFuntion ();
	}
	//跳转帮助中心界面
	public void OnClickBZZX()
	{
		objSetting.SetActive (false);
		// The help window is switched on directly, without an open method of its own.
		objBZZXWindow.SetActive (true);
	}
	//跳转填写个人名片界面
	public void OnClickSYXX()
	{
		objSetting.SetActive (false);
		objSYXXWindow.GetComponent<SYXXFuntion> ().OpenFuntion ();
	}
	//跳转个人微信分享界面
	public void OnClickFX()
	{
		//如果平台是Android申请分享弹出框
		if (Application.platform==RuntimePlatform.Android) 
		{
			objFXWindow.GetComponent<SaveShareFuntion>().OpenShareFun();
		} 
    }
	//跳转信息反馈界面
	public void OnClickXXFK()
	{
		objSetting.SetActive (false);
		objXXFKWindow.GetComponent<XXFKFuntion> ().OpenFuntion ();
	}
	//跳转清理缓存界面
	public void OnClickQLHC()
	{
		// Cache clearing runs in place without hiding the menu, and QLHCFuntion shows its own
		// completion hint.
		objQLHCWindow.GetComponent<QLHCFuntion> ().OpenFuntion ();
	}
	public void OnClickRJGX()
	{
		
	}
	public void OnClickZYGX()
	{

	}
	//跳转关于软件界面
	public void OnClickGYRJ()
	{
		objSetting.SetActive (false);
		objGYRJWindow.GetComponent<GYRJFuntion> ().OpenFuntion ();
	}
}
