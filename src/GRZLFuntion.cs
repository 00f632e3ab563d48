/*
 * Runs a profile panel that switches between a read-only view and an edit form for the current
 * user's name and address. OpenFuntion shows the view and copies the stored values into both the
 * labels and the inputs, so the edit form opens pre-filled. SaveInfo checks the inputs. If no
 * session ID is held, it first logs in again with the credentials saved in PlayerPrefs, and only
 * then does UpdateUserInfo submit the change. After a successful update, the in-memory user is
 * changed and saved locally.
 */
using UnityEngine;
using FenmeLix;
using UnityEngine.UI;

public class GRZLFuntion : MonoBehaviour 
{
	public GameObject objGRZLShow;
	public GameObject objGRZLEdit;
	public Button buttonEditInfo;
	public Button buttonSaveInfo;

	public Text textNameShow;
	public Text textAddrShow;
	public InputField inputNameEdit;
	public InputField inputAddrEdit;

	// Use this for initialization
	void Start () 
	{
		buttonEditInfo.onClick.AddListener (EditInfo);
		buttonSaveInfo.onClick.AddListener (SaveInfo);
	}

	public void OpenFuntion ()
	{
		this.gameObject.SetActive (true);

		objGRZLShow.SetActive (true);
		objGRZLEdit.SetActive (false);

		// SetShowInfo runs on every open, so edits that were never saved are overwritten by the
		// stored name and address.
		SetShowInfo ();
	}

	private void EditInfo()
	{
		objGRZLShow.SetActive (false);
		objGRZLEdit.SetActive (true);
	}

	private void SaveInfo()
	{
		// A result below 1 counts as no connection, and the save stops before any loading
		// indicator or request is started.
		if(CommFuns.ExamineNetwork() < 1)
		{
			Debug.Log("网络连接错误!");
			MasterControl.OpenHint ("NETWORK_ERROR",GeneralHint.YESONLY);
			return;
		}

		if(inputNameEdit.text == string.Empty)
		{
			MasterControl.OpenHint("NAME_IS_NULL",GeneralHint.YESONLY);
			return;
		}

		if(inputAddrEdit.text == string.Empty && inputAddrEdit.text.Length < 6)
		{
			MasterControl.OpenHint("ADDR_IS_NULL",GeneralHint.YESONLY);
			return;
		}
		// A name and address that are both identical to the stored ones are rejected, so no
		// request is sent for an unchanged profile.
		if(inputNameEdit.text == UserHelper.instance.curUser.strName && inputAddrEdit.text == UserHelper.instance.curUser.strAdr)
		{
			MasterControl.OpenHint("INFO_IS_NOT_CHANGE",GeneralHint.YESONLY);
			return;
		}

        // Every branch of both network callbacks below calls LoadingFinish first, which closes
        // this indicator.
        MasterControl.StartLoading();
		Debug.Log("修改提交参数  "+inputNameEdit.text+"    "+inputAddrEdit.text);

		// An empty session ID means there is no active login, so the code logs in with the stored
		// user name and password and runs UpdateUserInfo only when the login parses to 0.
		if (UserHelper.instance.sessionID == string.Empty) 
		{
			StartCoroutine (UserHelper.instance.LogInLimit (PlayerPrefs.GetString ("UserName"), PlayerPrefs.GetString ("UserPasswork"), delegate(string data) {
				MasterControl.LoadingFinish();
				if (data == null) {
                    MasterControl.OpenHint("NETWORK_ERROR",GeneralHint.YESONLY);
					return;
				} else {
					// Starting at 2 means a result that ParseLogIn does not set to 0 or 1 falls
					// into the default branch and shows a system error.
					int result = 2;
					// ParseLogIn writes into curUser by reference, so the current user is
					// refreshed from the login reply.
					UserHelper.instance.ParseLogIn (data, ref result,ref UserHelper.instance.curUser);
					switch (result) {
					case 0:
                        Debug.Log("Login in Sucess");
						UpdateUserInfo ();
                        break;
                    case 1:	// Password error
                        Debug.Log("Login in ERORR");
                        MasterControl.OpenHint("LOGIN_VERIFY", GeneralHint.YESONLY);
						break;
					default:
                        MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
						break;
					}
				}
			}));
		} 
		else 
		{
            Debug.Log ("UserHelper.instance.sessionID is set");
			UpdateUserInfo();
		}
	}
	private void UpdateUserInfo()
	{
		StartCoroutine (UserHelper.instance.UpdateUserInfoLimit (UserHelper.instance.sessionID, inputNameEdit.text, inputAddrEdit.text, delegate(string data) {
            MasterControl.LoadingFinish();
            if (data == null) {
                MasterControl.OpenHint("NETWORK_ERROR",GeneralHint.YESONLY);
				return;
			} else {
				int version = 0;
                int result = 2;
                // version is filled in by the parse and is stored as curUser.nVer only when the
                // result is 0.
                UserHelper.instance.ParseUpdateUserInfo(data, ref result, ref version);
                switch (result) {
				case 0:
                    MasterControl.OpenHint("INFO_CHANGE_SUCCESS", GeneralHint.YESONLY);
                    // The local user changes only after the server reports 0, and SaveLoacalUser
                    // then persists it; the fields are read again here as they stand when the
                    // reply arrives.
                    UserHelper.instance.curUser.strName = inputNameEdit.text;
					UserHelper.instance.curUser.strAdr = inputAddrEdit.text;
                    UserHelper.instance.curUser.nVer = version;
                    UserHelper.instance.SaveLoacalUser();
					break;
				case 1:
                    MasterControl.OpenHint("INFO_CHANGE_ERROR", GeneralHint.YESONLY);
					break;

				default:
                    MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
					break;
				}
			}
		}));
	}

	private void SetShowInfo()
	{
		Debug.Log ("UserHelper.instance.curUser.strName=" + UserHelper.instance.curUser.strName);
		// An empty stored name or address is skipped, so that label and input keep whatever text
		// they already had.
		if (UserHelper.instance.curUser.strName != string.Empty) {
			textNameShow.text = UserHelper.instance.curUser.strName;
			inputNameEdit.text = UserHelper.instance.curUser.strName;
		}
		if (UserHelper.instance.curUser.strAdr != string.Empty) {
			textAddrShow.text = UserHelper.instance.curUser.strAdr;
			inputAddrEdit.text = UserHelper.instance.curUser.strAdr;
		}
	}
}
