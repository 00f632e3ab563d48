/*
 * Hub panel for personal settings that opens one of four sub-panels: personal data, account
 * binding, email binding and password change. RestFun hides the hub window and every sub-panel,
 * and each button then opens just its own panel. OpenFuntion returns to the hub, and SetState
 * refreshes the email text and two hint markers from the current user.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class GRZXFuntion : MonoBehaviour 
{
	
	
	public Button buttonGRZL;
	public Button buttonZHBD;
	public Button buttonYXBD;
	public Button buttonXGMM;
	
	//界面
	public GameObject objGRZXWin;
	
	public ZHBDControl zhbdControl;
	public PassworkAmendPasswork passworkAmendPasswork;
	public GRZLFuntion grzlFuntion;
	public YXBDControl yxbdControl;

	public Text textEmail;
	public GameObject objEMailHint;
	public GameObject objGZZLHint;

	// Use this for initialization
	void Start () 
	{
		buttonGRZL.onClick.AddListener (OnClickGRZL);
		buttonZHBD.onClick.AddListener (OnClickZHBD);
		buttonYXBD.onClick.AddListener (OnClickYXBD);
		buttonXGMM.onClick.AddListener (OnClickXGMM);
	}

	/// <summary>
	/// Each reference is checked for null, so an unassigned panel is skipped.
	/// </summary>
	private void RestFun()
	{
		if(objGRZXWin != null)
			objGRZXWin.SetActive(false);

		if(passworkAmendPasswork != null)
			passworkAmendPasswork.gameObject.SetActive(false);

		if(grzlFuntion != null)
			grzlFuntion.gameObject.SetActive(false);

		if(yxbdControl != null)
			yxbdControl.gameObject.SetActive(false);

		if(zhbdControl != null)
			zhbdControl.gameObject.SetActive(false);
	}

	public void OpenFuntion()
	{
        this.gameObject.SetActive(true);

		// RestFun also hides objGRZXWin, so the hub window has to be switched on again after this
		// call.
		RestFun ();

		objGRZXWin.SetActive (true);

		SetState ();
	}

	public void SetState()
	{
		// A stored email is shown and its prompt is hidden; with no email, only the prompt shows.
		if(UserHelper.instance.curUser.strMail != string.Empty)
		{
			textEmail.text = UserHelper.instance.curUser.strMail;
			textEmail.gameObject.SetActive(true);
			objEMailHint.SetActive(false);
		}
		else
		{
			objEMailHint.SetActive(true);
			textEmail.gameObject.SetActive(false);
		}

		if(UserHelper.instance.curUser.strName == string.Empty)
		{
			// The profile hint stays visible while the user has no stored name.
			objGZZLHint.SetActive(true);
		}
		else
		{
			objGZZLHint.SetActive(false);
		}
	}
	//个人资料
	private void OnClickGRZL()
	{
		// Each handler clears every panel first, so only the panel whose OpenFuntion runs next is
		// left visible.
		RestFun ();
		grzlFuntion.OpenFuntion ();
	}
	//账号绑定
	private void OnClickZHBD()
	{
		RestFun ();
		zhbdControl.OpenFuntion ();
	}
	//邮箱绑定
	private void OnClickYXBD()
	{
		RestFun ();
		yxbdControl.OpenFuntion ();
	}
	//修改密码
	private void OnClickXGMM()
	{
		RestFun ();
		passworkAmendPasswork.OpenFuntion ();
	}
	// Update is called once per frame
	void Update () 
	{
	
	}
}
