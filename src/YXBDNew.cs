/*
 * Drives an email binding form. Every edit of the email field runs InputEmail, which checks the
 * format locally and then asks the server whether the address may be used; the answer sets
 * isTrueEmail and the two marker objects. The code toggle sends a verification mail only while
 * isTrueEmail holds, and OnFinish submits the address with a six-digit code. After a mail is sent
 * successfully, its address stays in PlayerPrefs under VerifyMail until binding succeeds, so
 * reopening the form restores it.
 */
using familysyxApp;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenmeLix;

public class YXBDNew : MonoBehaviour {


    public InputField inputEmail, inputEmailCode;

    /// <summary>
    /// Set only by a server answer in InputEmail or by a restored address in OpenFuntion; it gates
    /// both sending a mail and finishing.
    /// </summary>
    bool isTrueEmail = false;

    public GameObject objTrueEmail, objFalseEmail;

    public Toggle toggleNewGainCode;

    public Button buttonFinish;    // Use this for initialization
    void Start () {
        // onValueChange fires on every text change, including assignments made from code such as
        // the one in OpenFuntion.
        inputEmail.onValueChange.AddListener(InputEmail);
        toggleNewGainCode.onValueChanged.AddListener(NewGainCode);
        buttonFinish.onClick.AddListener(OnFinish);

    }


    //开启当前功能
    public void OpenFuntion()
    {
        this.gameObject.SetActive(true);
        // Assigning a different text below raises InputEmail, which clears isTrueEmail and starts
        // a new check, so the flag is set after the assignment; the later server answer can still
        // overwrite it.
        if(PlayerPrefs.HasKey("VerifyMail"))
        {
            inputEmail.text = PlayerPrefs.GetString("VerifyMail");
            isTrueEmail = true;
        }
    }


    //完成
    void OnFinish()
    {
        if(!isTrueEmail)
        {
            MasterControl.OpenHint("INPUT_EMAIL_ERROR", GeneralHint.YESONLY);
        }
        else if(!CommFuns.IsNumber(inputEmailCode.text)|| inputEmailCode.text.Length!=6)
        {
            MasterControl.OpenHint("CODE_LENTH_ERROR", GeneralHint.YESONLY);
        }
        else
        {
            // Reached only with an accepted address and a code of exactly six characters that
            // CommFuns.IsNumber accepts.
            MasterControl.StartLoading();
            StartCoroutine(
                UserHelper.instance.BindEmailLimit(
                    UserHelper.instance.curUser.strPhone,
                    inputEmail.text,
                    inputEmailCode.text,
                    UserHelper.instance.sessionID,
                    (data) =>
                    {
                        MasterControl.LoadingFinish();
                        if (data == null)
                        {
                            MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                        }
                        else
                        {
                            // Starts at the 返回空数据 value, which stays if the parser sets nothing;
                            // ParseBindEmail also updates curUser.nVer through its second ref
                            // argument.
                            int theReturn = (int)(UserHelper.ReturnEnum.返回空数据);
                            MasterControl.LoadingFinish();
                            UserHelper.instance.ParseBindEmail(data, ref theReturn, ref UserHelper.instance.curUser.nVer);
                            switch (theReturn)
                            {
                                case 0:
                                    Debug.Log("绑定成功!");
                                    // Binding succeeded, so the remembered address is dropped and
                                    // the next opening starts with an empty field.
                                    PlayerPrefs.DeleteKey("VerifyMail");
                                    MasterControl.OpenHint("EMAIL_BIND_SUCCESS", GeneralHint.YESONLY);
                                    break;
                                case 1:
                                    Debug.Log("绑定失败!验证码不正确");
                                    MasterControl.OpenHint("SMS_VERIFY_ERROR", GeneralHint.YESONLY);
                                    break;
                                case 2:
                                    Debug.Log("邮箱已经被绑定，不能再绑定该邮箱！");
                                    MasterControl.OpenHint("EMAIL_BIND_ERROE", GeneralHint.YESONLY);
                                    break;
                                default:
                                    MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                    break;
                            }
                        }
                    }));
        }
  
    }

    void NewGainCode(bool value)
    {
        // The toggle is switched back off at once so it behaves like a button; value still holds
        // the state it was clicked to.
        toggleNewGainCode.isOn = false;
        toggleNewGainCode.interactable = true;
        if (!isTrueEmail)
        {
            // Without an accepted address, the check is rerun on the current text when
            // ExamineNetwork returns a positive value; otherwise a network hint is shown.
            if(CommFuns.ExamineNetwork()>0)
            {
                InputEmail(inputEmail.text);
                // InputEmail clears isTrueEmail before starting its server check, so the flag read
                // here reflects that reset.
                if (!isTrueEmail)
                {
                    MasterControl.OpenHint("EMAIL_ERROR", GeneralHint.YESONLY);
                }
            }
            else
            {
                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
            }
           
        }
        else
        {
            if (value)
            {
                MasterControl.StartLoading();
                StartCoroutine(
                    UserHelper.instance.SendEmailLimit(
                        inputEmail.text, 
                        UserHelper.instance.sessionID,
                        (data) =>
                        {
                            MasterControl.LoadingFinish();
                            if (data == null)
                            {
                                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                            }
                            else
                            {
                                int theReturn = (int)(UserHelper.ReturnEnum.返回空数据);
                                MasterControl.LoadingFinish();
                                UserHelper.instance.ParseSendEmail(data, ref theReturn);
                                switch (theReturn)
                                {
                                    case 0:
                                        // Sending succeeded: the toggle stays disabled until
                                        // AwaitTime ends 59 seconds later, and the address is
                                        // remembered for the next opening.
                                        StartCoroutine(AwaitTime(59));
                                        toggleNewGainCode.interactable = false;
                                        Debug.Log("发送邮件成功!");
                                        PlayerPrefs.SetString("VerifyMail",inputEmail.text);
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
    }

    /// <summary>
    /// Ends a send cooldown: after value seconds the toggle is switched off and made clickable
    /// again.
    /// </summary>
    public IEnumerator AwaitTime(float value)
    {
        yield return new WaitForSeconds(value);
        toggleNewGainCode.isOn = false;
        toggleNewGainCode.interactable = true;
    }

    void InputEmail(string value)
    {
        // Each edit first clears the flag and hides both markers, so the form counts as invalid
        // until a server answer arrives.
        isTrueEmail = false;
        objTrueEmail.SetActive(false);
        objFalseEmail.SetActive(false);
        if (CommFuns.IsEmail(value))
        {
            MasterControl.StartLoading();
            StartCoroutine(
                UserHelper.instance.IsEmailRegisteredLimit(UserHelper.instance.sessionID,
                value, 
                (data) =>
                {
                    MasterControl.LoadingFinish();
                    if (data == null)
                    {
                        MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                    }
                    else
                    {
                        int theReturn = (int)(UserHelper.ReturnEnum.返回空数据);
                        MasterControl.LoadingFinish();
                        UserHelper.instance.ParseIsEmailRegistered(data, ref theReturn);
                        switch (theReturn)
                        {
                            // Answer 0 accepts the address and shows the valid marker; answer 1
                            // rejects it and shows the invalid marker.
                            case 0:
                                Debug.Log("Login in Sucess");
                                isTrueEmail = true;
                                objTrueEmail.SetActive(true);
                                objFalseEmail.SetActive(false);
                                break;
                            case 1:
                                isTrueEmail = false;
                                objTrueEmail.SetActive(false);
                                objFalseEmail.SetActive(true);
                                break;
                            default:
                                MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                break;
                        }
                    }
                }));
        }
    }
}
