/*
 * Email binding panel that either shows the bound address or hands over to yxbdNew to enter a new
 * one. OpenFuntion shows the address whenever curUser has one. With no address, it opens yxbdNew
 * directly if a session ID exists, and otherwise logs in first through ThisLoginFun. RestFun
 * activates this object and hides both child views before either is shown. Return comes back here
 * when an address is bound, and otherwise goes to the grzxFuntion hub.
 */
using UnityEngine;
using FenmeLix;
using UnityEngine.UI;

public class YXBDControl : MonoBehaviour 
{
	public GRZXFuntion grzxFuntion;
	//界面
	public GameObject objShowEmail;
	
	public YXBDNew yxbdNew;
	
	public Text textEmailShow;
	public Button buttonChangEmail;
	// Use this for initialization
	void Start () 
	{
		buttonChangEmail.onClick.AddListener (ChangEmail);
	}
	
	private void RestFun()
	{
        //激活当前界面，防止其他界面直接进入时当前界面被关闭
        this.gameObject.SetActive(true);

        if (objShowEmail !=null)
			objShowEmail.SetActive(false);

		if(yxbdNew != null)
			yxbdNew.gameObject.SetActive(false);
	}
	
	public void Return()
	{
		if (UserHelper.instance.curUser.strMail != string.Empty) {
			OpenFuntion ();
		} else {
			grzxFuntion.OpenFuntion ();
		}
	}

	private void ChangEmail()
	{
		// Changing the email needs a session; without one, ThisLoginFun logs in and opens yxbdNew
		// only when the login parses to 0.
		if (UserHelper.instance.sessionID != string.Empty) {
			RestFun ();
			yxbdNew.OpenFuntion ();
		} else {
			ThisLoginFun ();
		}
	}
	
	private void ThisLoginFun()
	{
		MasterControl.StartLoading ();
		StartCoroutine (UserHelper.instance.LogInLimit (PlayerPrefs.GetString ("UserName"), PlayerPrefs.GetString ("UserPasswork"), delegate(string data) {
            MasterControl.LoadingFinish();
            if (data == null) 
			{
                MasterControl.OpenHint("NETWORK_ERROR",GeneralHint.YESONLY);
				return;
			} else {
				int result = 2;
                MasterControl.LoadingFinish();
                // ParseLogIn refreshes curUser before case 1 checks strMail, so that check uses
                // the data from the login reply.
                UserHelper.instance.ParseLogIn(data, ref result, ref UserHelper.instance.curUser);
                switch (result) {
				case 0:
                    Debug.Log("Login in Sucess");
					RestFun ();
					yxbdNew.OpenFuntion();
					break;
				case 1:	// Password error
					// With a bound address the current view stays as it is; without one, the user
					// falls back to the hub. The verification hint shows in both cases.
					if (UserHelper.instance.curUser.strMail != string.Empty) 
					{
					} 
					else 
					{
						grzxFuntion.OpenFuntion ();
                        Debug.Log("Login in ERORR");
					}
					
					MasterControl.OpenHint("LOGIN_VERIFY",GeneralHint.YESONLY);
					break;
				default:
					MasterControl.OpenHint("SYSTEM_ERROR",GeneralHint.YESONLY);
					break;
				}
			}
		}));
	}

	public void OpenFuntion()
	{
		if (UserHelper.instance.sessionID != string.Empty) 
		{
			// When an address is bound, both session branches show it in the same way; the session
			// only matters when no address is bound.
			if (UserHelper.instance.curUser.strMail != string.Empty) 
			{
				RestFun ();
				textEmailShow.text = UserHelper.instance.curUser.strMail;
				objShowEmail.SetActive(true);
			} 
			else 
			{
				RestFun ();
				yxbdNew.OpenFuntion();
			}
		} 
		else 
		{
			if (UserHelper.instance.curUser.strMail != string.Empty) 
			{
				RestFun ();
				textEmailShow.text = UserHelper.instance.curUser.strMail;
				objShowEmail.SetActive(true);
			}
			else
			{
				ThisLoginFun();
			}
		}
	}
}
