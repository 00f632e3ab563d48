/*
 * Feedback form. OpenFuntion clears the text and shows the form; when no session ID is held, it
 * first logs in with the stored credentials. SendInfo rejects empty text and sends the rest
 * through AdviceLimit. A result of 0 or an unexpected result returns to the settings menu, while a
 * result of 1 keeps the form open so the user can try again.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class XXFKFuntion : MonoBehaviour {
	
	public SettingControl settingControl;
	public InputField inputText;
	public Button buttonSend;
	// Use this for initialization
	void Start () {
		buttonSend.onClick.AddListener (SendInfo);
	}
	//发送反馈信息
	private void SendInfo()
	{
		// Only exactly empty text is rejected; text made only of spaces is sent.
		if (inputText.text == string.Empty) {
			MasterControl.OpenHint("INPUT_INFO_NULL_ERROR",GeneralHint.YESONLY);
			return;
		}
		MasterControl.StartLoading();
		// The callback closes the loading indicator started just above before it looks at the
		// reply.
		StartCoroutine (UserHelper.instance.AdviceLimit (UserHelper.instance.sessionID, inputText.text, delegate(string data) {
			MasterControl.LoadingFinish();
			if (data == null) {
				MasterControl.OpenHint("NETWORK_ERROR",GeneralHint.YESONLY);
				return;
			} else {
				int result = 2;
				UserHelper.instance.ParseAdvice (data, ref result);
				switch (result) {
				case 0:
					Debug.Log ("Login in Sucess");
					settingControl.OpenFunction ();
					MasterControl.OpenHint("ADVICE_SUCESS",GeneralHint.YESONLY);
					break;
				case 1:
					MasterControl.OpenHint("ADVICE_ERROR",GeneralHint.YESONLY);
					break;
				
				default:
					settingControl.OpenFunction ();
					MasterControl.OpenHint("SYSTEM_ERROR",GeneralHint.YESONLY);
					break;
				}
			}
		}));
	}
	//界面开启方法
	public void OpenFuntion()
	{
		// The text is cleared before any login, so the form always opens empty.
		inputText.text = string.Empty;
		if (UserHelper.instance.sessionID == string.Empty) 
		{
			StartCoroutine (UserHelper.instance.LogInLimit (PlayerPrefs.GetString ("UserName"), PlayerPrefs.GetString ("UserPasswork"), delegate(string data) {
				MasterControl.LoadingFinish ();
				if (data == null) {
					MasterControl.OpenHint ("NETWORK_ERROR", GeneralHint.YESONLY);
					return;
				} else {
					int result = 2;					
					UserHelper.instance.ParseLogIn (data, ref result, ref UserHelper.instance.curUser);
					switch (result) {
					case 0:
						Debug.Log ("Login in Sucess");
						// The form becomes visible only after a successful login; a default result
						// shows the error and leaves the form hidden.
						this.gameObject.SetActive (true);
						break;
					case 1:	// Password error
						// Wrong stored credentials send the user back to the settings menu.
						settingControl.OpenFunction ();
						MasterControl.OpenHint ("LOGIN_VERIFY", GeneralHint.YESONLY);
						break;
					default:
						MasterControl.OpenHint ("SYSTEM_ERROR", GeneralHint.YESONLY);
						break;
					}
				}
			}));
		} 
		else
		{
            this.gameObject.SetActive(true);
        }
        
    }
}
