/*
 * Changes the password of a known user from old to new password. OpenFuntion shows the panel at
 * once when a session id exists, and otherwise logs in again first with the UserName and
 * UserPasswork stored in PlayerPrefs. AffirmCodeFun validates the three fields and sends MD5
 * hashes with the session id. On success a hint reports the user's choice to AmendPassworkReturn,
 * which either stores the new hash and opens GRZXFuntion or returns to the login window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VeldaTec.MiniDB;
using VeldaTec.Common;
using FenmeLix;

public class PassworkAmendPasswork : MonoBehaviour {

    public LoginControl loginControl;
    public GRZXFuntion grzxFuntion;

    public InputField inputFieldPhone;
    public InputField inputOldPassword;
    public InputField inputFieldNewPassword;
    public InputField inputFieldNewPasswordAffirm;

    public Button buttonAffirmCode;

    void Start()
    {
        buttonAffirmCode.onClick.AddListener(AffirmCodeFun);
    }

    /// <summary>
    /// Every showing starts with empty fields, so AmendPassworkReturn has to read the new password
    /// before the panel is enabled again.
    /// </summary>
    void OnEnable()
    {
        inputFieldPhone.text = string.Empty;
        inputOldPassword.text = string.Empty;
        inputFieldNewPassword.text = string.Empty;
        inputFieldNewPasswordAffirm.text = string.Empty;
    }

    void OnDisable()
    { }

    /// <summary>
    /// With a session the phone field shows the current user's phone and is locked, so the change
    /// applies to that account.
    /// </summary>
    public void OpenFuntion()
    {
        if (UserHelper.instance.sessionID != string.Empty)
        {
            this.gameObject.SetActive(true);
            inputFieldPhone.text = UserHelper.instance.curUser.strPhone;
            inputFieldPhone.interactable = false;
        }
        else
        {         
            MasterControl.StartLoading();
            // Without a session id, the credentials saved in PlayerPrefs are used to log in again
            // before the panel may open.
            StartCoroutine(UserHelper.instance.LogInLimit(PlayerPrefs.GetString("UserName"), PlayerPrefs.GetString("UserPasswork"), (string data) => {
                MasterControl.LoadingFinish();
                if (data == null)
                {
                    MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                }
                else
                {
                    // res starts at 2, so if ParseLogIn leaves it unchanged the default branch
                    // shows SYSTEM_ERROR. 0 opens the panel, and 1 opens GRZXFuntion with
                    // LOGIN_VERIFY instead.
                    int res = 2;
                    UserHelper.instance.ParseLogIn(data, ref res, ref UserHelper.instance.curUser);
                    switch (res)
                    {
                        case 0:
                            Debug.Log("Login in Sucess");
                            this.gameObject.SetActive(true);
                            inputFieldPhone.text = UserHelper.instance.curUser.strPhone;
                            inputFieldPhone.interactable = false;
                            break;
                        case 1:
                            grzxFuntion.OpenFuntion();
                            MasterControl.OpenHint("LOGIN_VERIFY", GeneralHint.YESONLY);
                            break;
                        default:
                            MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                            break;
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Checks run in order and stop at the first failure: old password format, new password format,
    /// then the confirmation must equal the new password exactly.
    /// </summary>
    public void AffirmCodeFun()
    {
        if (!CommFuns.IsPasswork(inputOldPassword.text))
        {
            MasterControl.OpenHint("PASSWORK_OLD_ERROR", GeneralHint.YESONLY);
            return;
        }

        if (!CommFuns.IsPasswork(inputFieldNewPassword.text))
        {
            MasterControl.OpenHint("PASSWORK_ERROR", GeneralHint.YESONLY);
            return;
        }

        if (inputFieldNewPassword.text != inputFieldNewPasswordAffirm.text)
        {
            MasterControl.OpenHint("PASSWORK_ERROR1", GeneralHint.YESONLY);
            return;
        }

        MasterControl.StartLoading();

        // Both passwords are sent only as MD5 hashes, with the session id naming the account.
        StartCoroutine(UserHelper.instance.ChangePasswordLimit(UserHelper.instance.sessionID, Crypt.MD5Hash(inputOldPassword.text), Crypt.MD5Hash(inputFieldNewPassword.text), (string data) => {
            MasterControl.LoadingFinish();
            if (data == null)
            {
                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
            }
            else
            {
                // res starts at 2, so an answer ParseChangePassword leaves unclassified falls into
                // the expired-session case. curUser.nVer is passed by ref so the parser can update
                // it.
                int res = 2;
                UserHelper.instance.ParseChangePassword(data, ref res, ref UserHelper.instance.curUser.nVer);
                switch (res)
                {
                    case 0:
                        Debug.Log("密码修改成功");
                        // Instead of only closing, this hint is given this object and the method
                        // name AmendPassworkReturn, which receives the user's choice.
                        MasterControl.OpenHint("PASSWORK_AMEND_SUCESS1", this.gameObject, "AmendPassworkReturn");
                        break;
                    case 1:
                        Debug.Log("原始密码错误");
                        MasterControl.OpenHint("REGISTER_ERROR", GeneralHint.YESONLY);
                        break;
                    case 2:
                        Debug.Log("会话ID错误或者过期");
                        MasterControl.OpenHint("REGISTER_ERROR", GeneralHint.YESONLY);
                        break;
                    default:
                        Debug.Log("其他错误");
                        MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                        break;
                }
            }
        }));
    }

    /// <summary>
    /// Only waits; nothing runs after the delay.
    /// </summary>
    public IEnumerator AwaitTime(float value)
    {
        yield return new WaitForSeconds(value);
    }

    /// <summary>
    /// true makes the new password's MD5 the saved and current credential and opens GRZXFuntion;
    /// false goes back to the login window. It reads inputFieldNewPassword, which still holds the
    /// text typed before the hint.
    /// </summary>
    public void AmendPassworkReturn(bool value)
    {
        if (value)
        {
            Debug.Log("直接登陆!");
            UserHelper.instance.curUser.strPSWMD5 = Crypt.MD5Hash(inputFieldNewPassword.text);
            UserHelper.instance.SaveLoacalUser();
            CommFuns.SetCurUser(UserHelper.instance.curUser.strPhone, UserHelper.instance.curUser.strPSWMD5);
            grzxFuntion.OpenFuntion();
        }
        else
        {
            Debug.Log("返回登陆页面!");
            loginControl.OpenLoginFun();
        }
    }
}
