/*
 * Shows popup windows for the app: a short hint that hides itself after three seconds, a warning
 * that stays until closed, and confirm dialogs for general use, resource updates and software
 * updates. Each confirm opener sets the message, shows a HintAffirm dialog and hands it the object
 * and method name to notify. The dialog later sends the user's choice there. Start hides the
 * windows so they appear only when opened.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Hint : MonoBehaviour
{

	public GameObject hintWindow;//询问窗口
	public GameObject warnWindow;//警告窗口
	public HintAffirm affirmWindow;//确认确认窗口
	public HintAffirm UpdateResources;//更行资源确定提示窗口
	public HintAffirm UpdateSoftware;//更新软件确定提示窗口
	public HintAffirm ForceUpdateSoftware;//强制更新软件确定提示窗口
	public Text hintInfo;//提示信息
	public Text warnInfo;//警告信息
	public Text affirmInfo;//确认信息
	public Text UpdateResourcesInfo;//更行资源确定信息
	public Text UpdateSoftwareInfo;//更新软件确定信息
	public Text ForceUpdateSoftwareInfo;//更新软件确定信息
	GameObject objAffirm;
	string methodName;

	void Start ()
	{
		this.gameObject.SetActive (true);
		hintWindow.SetActive (false);
		warnWindow.SetActive (false);
		affirmWindow.gameObject.SetActive (false);
		UpdateResources.gameObject.SetActive (false);
		UpdateSoftware.gameObject.SetActive (false);
	}
	
	//打开询问窗口
	public void OpenHintWindow (string value)
	{
		
		hintInfo.text = value;
		hintWindow.SetActive (true);
		// Each call starts a new AutoHide without stopping earlier ones, so a hint opened at 0 s
		// and another opened at 2 s are both hidden at 3 s, one second after the second appeared.
		StartCoroutine ("AutoHide");
	}

	IEnumerator AutoHide ()
	{

		yield return new WaitForSeconds(3f);
		CloseHintWindow ();
	}
	
	//关闭询问窗口
	public void CloseHintWindow ()
	{
		hintWindow.SetActive (false);
	}
	
	//打开警告窗口
	public void OpenWarnWindow (string value)
	{
		warnInfo.text = value;
		warnWindow.SetActive (true);
	}
	
	//关闭警告窗口
	public void CloseWarnWindow ()
	{
		warnWindow.SetActive (false);
	}
	
	//自动资源下载确认
	public void OpenUpdateResourcesWindow (string value, GameObject objAffirm, string methodName)
	{
		UpdateResourcesInfo.text = value;
		UpdateResources.gameObject.SetActive (true);
		// The dialog keeps these until the user answers; a later open call overwrites them, so
		// only the newest target gets the answer.
		UpdateResources.objAffirm = objAffirm;
		UpdateResources.affirmMethodName = methodName;
	}
	
	//打开自动软件下载
	public void OpenUpdateSoftwareWindow (string value, GameObject objAffirm, string methodName)
	{
		UpdateSoftwareInfo.text = value;
		UpdateSoftware.gameObject.SetActive (true);
		UpdateSoftware.objAffirm = objAffirm;
		UpdateSoftware.affirmMethodName = methodName;
	}
	
	//打开强制自动软件下载
	public void OpenForceUpdateSoftwareWindow (string value, GameObject objAffirm, string methodName)
	{
		ForceUpdateSoftwareInfo.text = value;
		ForceUpdateSoftware.gameObject.SetActive (true);
		ForceUpdateSoftware.objAffirm = objAffirm;
		ForceUpdateSoftware.affirmMethodName = methodName;
	}
	

	//打开一般确认窗口
	public void OpenAffirmWindow (string value, GameObject objAffirm, string methodName)
	{
		affirmInfo.text = value;
		affirmWindow.gameObject.SetActive (true);
		affirmWindow.objAffirm = objAffirm;
		affirmWindow.affirmMethodName = methodName;
	}
}
