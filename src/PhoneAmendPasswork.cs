/*
 * Resets a forgotten password with an SMS code. Typing in the phone field runs InputPhone, which
 * at 11 characters asks the server whether the number is registered and sets isTruePhone and the
 * two indicator objects. The toggle requests a code only once isTruePhone is set, and then stays
 * locked for 29 seconds. AffirmCodeFun checks the code length and passwords, sends the new
 * password as an MD5 hash with the code, and on success saves the user and returns to the login
 * window.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VeldaTec.MiniDB;
using VeldaTec.Common;
using FenmeLix;

public class PhoneAmendPasswork : MonoBehaviour {

    public LoginControl loginControl;

    public InputField inputFieldPhone;
    public InputField inputFieldVerificationCode;
    public InputField inputFieldPassword;
    public InputField inputFieldPasswordAffirm;

    public Toggle toggleObtainVerificationCode;
    public Button buttonAffirmCode;

    public GameObject objTruePhone;
    public GameObject objFalsePhone;

    /// <summary>
    /// Set true only after the server reports the typed phone as registered; any other length sets
    /// it back to false.
    /// </summary>
    bool isTruePhone = false;

    void Start()
    {
        inputFieldPhone.onValueChange.AddListener(InputPhone);
        toggleObtainVerificationCode.onValueChanged.AddListener(ObtainVerificationCode);
        buttonAffirmCode.onClick.AddListener(AffirmCodeFun);
    }

    /// <summary>
    /// Each showing starts with an unticked, usable toggle, empty fields and both indicators
    /// hidden.
    /// </summary>
    void OnEnable()
    {
        toggleObtainVerificationCode.isOn = false;
        toggleObtainVerificationCode.interactable = true;
        inputFieldPhone.text = string.Empty;
        inputFieldVerificationCode.text = string.Empty;
        inputFieldPassword.text = string.Empty;
        inputFieldPasswordAffirm.text = string.Empty;
        objTruePhone.SetActive(false);
        objFalsePhone.SetActive(false);
    }

    void OnDisable()
    { }

    /// <summary>
    /// While the phone is not confirmed, the toggle is forced back off, and with a network
    /// available the check of the typed number is started again; without one NETWORK_ERROR shows.
    /// No code is requested in this case.
    /// </summary>
    public void ObtainVerificationCode(bool value)
    {
        if (!isTruePhone)
        {
            toggleObtainVerificationCode.isOn = false;
            toggleObtainVerificationCode.interactable = true;
            //信号测试
            if (CommFuns.ExamineNetwork() > 0)
            {
                InputPhone(inputFieldPhone.text);
                if (!isTruePhone)
                {
                    MasterControl.OpenHint("PHONE_ERROR", GeneralHint.YESONLY);
                }
            }
            else
            {
                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
            }
            return;
        }

        if (value)
        {

            // The wait starts before the request and runs whatever its answer. After 29 seconds
            // AwaitTime turns the toggle off and usable again; turning it off calls this method
            // with false, which does nothing while isTruePhone holds.
            StartCoroutine(AwaitTime(29f));
            toggleObtainVerificationCode.interactable =false ;
            MasterControl.StartLoading();
            StartCoroutine(UserHelper.instance.SendRegCodeLimit(inputFieldPhone.text,
                (string data) => {
                    MasterControl.LoadingFinish();
                    if (data == null)
                    {
                        MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                    }
                    else
                    {
                        int res = 2;
                        // res starts at 2, so an unclassified answer shows SYSTEM_ERROR; 0 means
                        // the SMS was sent and 1 shows SMS_SEND_ERROR1.
                        UserHelper.instance.ParseSendRegCode(data, ref res);
                        switch (res)
                        {
                            case 0:
                                MasterControl.OpenHint("SMS_SEND_SUCCESS", GeneralHint.YESONLY);
                                break;
                            case 1:
                                MasterControl.OpenHint("SMS_SEND_ERROR1", GeneralHint.YESONLY);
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
    /// Ignored without a hint until the phone is confirmed. After that the code needs at least 6
    /// characters, the password must pass IsPasswork, and the confirmation must match exactly.
    /// </summary>
    public void AffirmCodeFun()
    {
        if (!isTruePhone)
        {
            return;
        }
        if (inputFieldVerificationCode.text.Length < 6)
        {
            MasterControl.OpenHint("CODE_LENTH_ERROR", GeneralHint.YESONLY);
            return;
        }

        if (!CommFuns.IsPasswork(inputFieldPassword.text))
        {
            MasterControl.OpenHint("PASSWORK_ERROR", GeneralHint.YESONLY);
            return;
        }

        if (inputFieldPassword.text != inputFieldPasswordAffirm.text)
        {
            MasterControl.OpenHint("PASSWORK_ERROR1", GeneralHint.YESONLY);
            return;
        }

        MasterControl.StartLoading();

        // The phone and code are sent as typed, the new password only as an MD5 hash.
        StartCoroutine(UserHelper.instance.ResetPSWLimit(inputFieldPhone.text, inputFieldVerificationCode.text, Crypt.MD5Hash(inputFieldPassword.text), (string data) => {
            MasterControl.LoadingFinish();
            if (data == null)
            {
                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
            }
            else
            {
                int res = 2;
                // The reset answer is parsed with the same parser as a password change.
                UserHelper.instance.ParseChangePassword(data, ref res, ref UserHelper.instance.curUser.nVer);
                switch (res)
                {
                    case 0:
                        MasterControl.OpenHint("PASSWORK_AMEND_SUCESS", GeneralHint.YESONLY);
                        // On success the phone and the new hash become both the saved local user
                        // and the current user before the login window opens.
                        UserHelper.instance.curUser.strPhone = inputFieldPhone.text;
                        UserHelper.instance.curUser.strPSWMD5 = Crypt.MD5Hash(inputFieldPassword.text);
                        UserHelper.instance.SaveLoacalUser();
                        CommFuns.SetCurUser(UserHelper.instance.curUser.strPhone, UserHelper.instance.curUser.strPSWMD5);
                        loginControl.OpenLoginFun();
                        break;
                    case 1:
                        MasterControl.OpenHint("REGISTER_ERROR", GeneralHint.YESONLY);
                        break;
                    default:
                        MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                        break;
                }
            }
        }));
    }

    /// <summary>
    /// Unlocks the code toggle after the given delay.
    /// </summary>
    public IEnumerator AwaitTime(float value)
    {
        yield return new WaitForSeconds(value);
        toggleObtainVerificationCode.isOn = false;
        toggleObtainVerificationCode.interactable = true;
    }

    /// <summary>
    /// Only an 11-character value is checked: IsPhone first, then the server, where res 1 means
    /// registered (objTruePhone, isTruePhone true) and 0 means not registered (objFalsePhone). Any
    /// other length hides both indicators and clears isTruePhone.
    /// </summary>
    public void InputPhone(string value)
    {
        if (value.Length == 11)
        {
            if (CommFuns.IsPhone(value))
            {
                Debug.Log(value);

                MasterControl.StartLoading();

                // Each 11-character edit starts its own request, and each answer overwrites the
                // indicators when it arrives.
                StartCoroutine(UserHelper.instance.IsPhoneRegisteredLimit(value, (string data) => {
                    MasterControl.LoadingFinish();
                    if (data == null)
                    {
                        MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                    }
                    else
                    {
                        int res = 2;
                        UserHelper.instance.ParseIsPhoneRegistered(data, ref res);
                        Debug.Log(res);
                        switch (res)
                        {
                            case 0:
                                isTruePhone = false;
                                objTruePhone.SetActive(false);
                                objFalsePhone.SetActive(true);
                                break;
                            case 1:
                                isTruePhone = true;
                                objTruePhone.SetActive(true);
                                objFalsePhone.SetActive(false);
                                break;
                            default:
                                MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                break;
                        }
                    }
                }));
            }
            else if (value != string.Empty)
            {
                // Clearing the field raises onValueChange again with an empty value, which runs
                // the else branch below and resets the indicators.
                inputFieldPhone.text = string.Empty;
                MasterControl.OpenHint("PHONE_ERROR", GeneralHint.YESONLY);
            }
        }
        else
        {
            objTruePhone.SetActive(false);
            objFalsePhone.SetActive(false);
            isTruePhone = false;
        }
    }
}
