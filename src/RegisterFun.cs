/*
 * Drives a phone registration panel. OnEnable clears the inputs and markers each time the panel is
 * shown. InputPhone checks the number's length and format, asks UserHelper about it, and sets
 * isTruePhone and the tick or cross marker from the reply. ObtainVerificationCode requests an SMS
 * code only once isTruePhone is set, and locks its toggle for 29 seconds through AwaitTime.
 * AffirmCodeFun, attached to the confirm button in Start, submits the phone and upper-cased
 * registration code and, on success, switches to login; each server call shows a loading indicator
 * that its callback clears.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using Beebyte.Obfuscator;
/// <summary>
/// 注册  功能
/// </summary>
public class RegisterFun : MonoBehaviour
{
    /// <summary>
    /// 注册码
    /// </summary>
    public InputField inputRegisterCode;
    /// <summary>
    /// 输入框手机号码
    /// </summary>
    public InputField inputFieldPhone;
    /// <summary>
    /// 输入框验证码
    /// </summary>
    public InputField inputFieldVerificationCode;
    /// <summary>
    /// 输入框密码
    /// </summary>
    public InputField inputFieldPassword;
    /// <summary>
    /// 输入框确认密码
    /// </summary>
    public InputField inputFieldPasswordAffirm;
    /// <summary>
    /// toggle类型获取验证码
    /// </summary>
    public Toggle toggleObtainVerificationCode;
    /// <summary>
    /// toggle 阅读用户条款知情
    /// </summary>
    public Toggle toggleAgreeProtocols;
    /// <summary>
    /// 确认获取验证码
    /// </summary>
    public Button buttonAffirmCode;
    /// <summary>
    /// 成功的时候对号
    /// </summary>
    public GameObject objTruePhone;
    /// <summary>
    /// 失败的时候叉叉
    /// </summary>
    public GameObject objFalsePhone;

    /// <summary>
    /// Used only after a successful registration, to open the login view.
    /// </summary>
    public LoginControl loginControl;

    /// <summary>
    /// 电话号是否正确
    /// </summary>
    bool isTruePhone;
    // Use this for initialization
    void Start()
    {
        // Start runs once per component, so the listener is added a single time even though
        // OnEnable runs on every activation.
        buttonAffirmCode.onClick.AddListener(AffirmCodeFun);
    }

    void OnEnable()
    {
        toggleObtainVerificationCode.isOn = false;
        toggleObtainVerificationCode.interactable = true;
        // The agreement toggle starts ticked, so AffirmCodeFun's agreement check passes unless the
        // user unticks it.
        toggleAgreeProtocols.isOn = true;
        inputFieldPhone.text = string.Empty;
        inputFieldVerificationCode.text = string.Empty;
        inputFieldPassword.text = string.Empty;
        inputFieldPasswordAffirm.text = string.Empty;
        objTruePhone.SetActive(false);
        objFalsePhone.SetActive(false);
    }

    void OnDisable()
    {

    }

    /// <summary>
    /// 获取验证码的toggle
    /// </summary>
    public void ObtainVerificationCode(bool value)
    {
        // Without a confirmed phone the toggle is forced back off. If ExamineNetwork returns a
        // positive value, the phone check is rerun so that a later toggle can succeed; otherwise a
        // network hint is shown.
        if (!isTruePhone)
        {
            Debug.Log("99");
            MasterControl.OpenHint("PHONE_ERROR", 1);
            toggleObtainVerificationCode.isOn = false;
            toggleObtainVerificationCode.interactable = true;
            if (FenmeLix.CommFuns.ExamineNetwork() > 0)
            {
                Debug.Log(inputFieldPhone.text + "///**");
                InputPhone(inputFieldPhone.text);
            }
            else
            {
                Debug.Log("11111111");
                MasterControl.OpenHint("NETWORK_ERROR", 1);
            }
        }
        else
        {
            // Only a true value sends a request, so calls with false do nothing here.
            if (value == true)
            {
                // The 29 second countdown starts before the request and re-enables the toggle when
                // it ends, whatever the server answers.
                StartCoroutine(AwaitTime(29));
                toggleObtainVerificationCode.interactable = false;
                MasterControl.StartLoading();
                StartCoroutine(UserHelper.instance.SendRegCodeLimit(inputFieldPhone.text, delegate (string data)
                {
                    MasterControl.LoadingFinish();
                    if (data == null)
                    {
                        Debug.Log("22222222222");
                        MasterControl.OpenHint("NETWORK_ERROR", 1);
                    }

                    else
                    {
                        // State is preset to 2, so if the parser leaves it unchanged the reply
                        // falls into the default system-error case.
                        int state = 2;
                        UserHelper.instance.ParseSendRegCode(data, ref state);

                        // State 0 means the SMS was sent and state 1 means it was refused; any
                        // other value shows SYSTEM_ERROR.
                        switch (state)
                        {
                            case 0:
                                MasterControl.OpenHint("SMS_SEND_SUCCESS", 1); break;
                            case 1:
                                MasterControl.OpenHint("SMS_SEND_ERROR1", 1);
                                break;
                            default:
                                Debug.Log("系统错误");
                                MasterControl.OpenHint("SYSTEM_ERROR", 1); break;
                        }
                    }
                }));

            }
        }

    }

    /// <summary>
    /// 确认收到验证码
    /// </summary>
    public void AffirmCodeFun()
    {
        Debug.Log("jinlaileoo");
        // Only the length is checked here. For example, a 10-digit entry stops with a hint before
        // any request is made.
        if (inputFieldPhone.text.Length != 11)
        {
            Debug.Log("2222");
            MasterControl.OpenHint("手机号码错误", 2);
            return;
        }

        // Registration also requires the agreement toggle to be on.
        if (!toggleAgreeProtocols.isOn)
        {
            MasterControl.OpenHint("确认点击用户协议", 2);
            return;
        }

        MasterControl.StartLoading();
        // The registration code is upper-cased before sending, so "ab12" is sent as "AB12".
        StartCoroutine(UserHelper.instance.RegisterUserLimit(inputFieldPhone.text, inputRegisterCode.text.ToUpper(), delegate (string value)
        {
            MasterControl.LoadingFinish();
            if (value == null)
            {
                MasterControl.OpenHint("注册失败，请确认网络", 2);
            }
            else
            {
                // The reply must be integer text for int.Parse. 0 means a wrong code, 1 an already
                // used code and 2 success; any other number shows a system error.
                int state = int.Parse(value);
                switch (state)
                {
                    case 0:
                        MasterControl.OpenHint("注册码错误", 2);
                        break;
                    case 1:
                        MasterControl.OpenHint("注册码已使用", 2);
                        break;
                    case 2:
                        Debug.Log("注册成功");
                        MasterControl.OpenHint("注册成功", 2);
                        // On success the machine-code flag is set and SetIdentifier is called on
                        // the SafetyControl of the object named MasterControl, before the login
                        // view opens.
                        FenmeLix.APIHelper.isHaveMachineCode = true;
                        GameObject.Find("MasterControl").GetComponent<SafetyControl>().SetIdentifier();
                        loginControl.OpenLoginFun();
                        break;
                    default:
                        Debug.Log("系统错误");
                        MasterControl.OpenHint("系统错误", 2);
                        break;
                }
            }
        }));
    }

    /// <summary>
    /// 倒计时
    /// </summary>
    public IEnumerator AwaitTime(float value)
    {
        // WaitForSeconds counts scaled game time, so a changed time scale stretches or shortens
        // the lock.
        yield return new WaitForSeconds(value);
        toggleObtainVerificationCode.isOn = false;
        toggleObtainVerificationCode.interactable = true;
    }

    /// <summary>
    /// 输入手机号码
    /// </summary>
    public void InputPhone(string value)
    {
        Debug.Log(value);
        Debug.Log("1111");
        // Any length other than 11 clears both markers and isTruePhone. For example, deleting one
        // digit invalidates an earlier confirmation.
        if (value.Length == 11)
        {
            if (FenmeLix.CommFuns.IsPhone(value))
            {
                Debug.Log(value);
                MasterControl.StartLoading();
                StartCoroutine(UserHelper.instance.IsPhoneRegisteredLimit(value, delegate (string data)
                {
                    MasterControl.LoadingFinish();
                    if (data == null)
                    {
                        MasterControl.OpenHint("NETWORK_ERROR", 1);
                    }
                    else
                    {
                        // The preset 2 again routes an unchanged state to the system-error case.
                        int state = 2;
                        UserHelper.instance.ParseIsPhoneRegistered(data, ref state);
                        Debug.Log(state);
                        switch (state)
                        {
                            // State 0 accepts the number and shows the tick. State 1 shows the
                            // cross but leaves isTruePhone unchanged.
                            case 0:
                                isTruePhone = true;
                                objTruePhone.SetActive(true);
                                objFalsePhone.SetActive(false);
                                break;
                            case 1:
                                objTruePhone.SetActive(false);
                                objFalsePhone.SetActive(true);
                                break;
                            default:
                                Debug.Log("系统错误");
                                MasterControl.OpenHint("SYSTEM_ERROR", 1);
                                break;
                        }
                    }
                }));
            }
            else if (value != string.Empty)
            {
                // An 11-character entry that fails the format check is cleared and PHONE_ERROR is
                // shown.
                inputFieldPhone.text = string.Empty;
                Debug.Log("88");
                MasterControl.OpenHint("PHONE_ERROR", 1);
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
