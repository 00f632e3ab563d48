/*
 * Runs the first step of phone rebinding: proving control of the current number. OpenFuntion fills
 * the number from curUser and locks the field. The code toggle sends an SMS code to that number
 * with a 29-second cooldown. OldPhoneNext verifies the entered code with the server, and answer 0
 * hands over to ZHBDControl's new-phone panel.
 */
using System.Collections;
using familysyxApp;
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class ZHBDOld : MonoBehaviour {

    public ZHBDControl zhbdControl;

    public InputField inputOldPhone, inputOldTestCode;

    public Button buttonOldPhoneNext;

    public GameObject objTrueOldPhone, objFalseOldPhone;

    bool isTrueOldPhone = false;

    public Toggle toggleOldGainCode;    // Use this for initialization
    void Start () {
        buttonOldPhoneNext.onClick.AddListener(OldPhoneNext);
        toggleOldGainCode.onValueChanged.AddListener(OldGainCode);
    }

    //开启当前功能
    public void OpenFuntion()
    {
        this.gameObject.SetActive(true);
        inputOldPhone.text = UserHelper.instance.curUser.strPhone;
        // Locked so the code is sent to and checked against the signed-in user's number, not an
        // edited one.
        inputOldPhone.interactable = false;
        inputOldTestCode.text = string.Empty;
    }

    void OldPhoneNext()
    {
        // The field is locked, so it is empty only when curUser.strPhone gave no number.
        if (inputOldPhone.text==string.Empty)
        {
            MasterControl.OpenHint("INPUT_PHONE_NULL", GeneralHint.YESONLY);
        }
        else if (!CommFuns.IsNumber(inputOldTestCode.text) || inputOldTestCode.text.Length != 6)
        {
            MasterControl.OpenHint("CODE_LENTH_ERROR", GeneralHint.YESONLY);
        }
        else
        {
            // Reached with a six-character code accepted by CommFuns.IsNumber; the request carries
            // the session, the number and the code.
            StartCoroutine(UserHelper.instance.VerifyPhoneLimit(
                UserHelper.instance.sessionID,
                inputOldPhone.text,
                inputOldTestCode.text,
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
                        UserHelper.instance.ParseVerifyPhone(data, ref theReturn);
                        // Answer 0 moves on to the new-phone panel; -1 and 1 map to two different
                        // verification hints, and any other value to a system error.
                        switch (theReturn)
                        {
                            case -1:
                                MasterControl.OpenHint("SMS_VERIFY_FAILURE", GeneralHint.YESONLY);
                                break;
                            case 0:
                                zhbdControl.OPenZHBDNewFuntion();
                                break;
                            case 1:
                                MasterControl.OpenHint("SMS_VERIFY_ERROR", GeneralHint.YESONLY);
                                break;
                            default:
                                Debug.Log("系统错误");
                                MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                break;
                        }
                    }
                }
            ));
            MasterControl.StartLoading();
        }
    }

    //获取验证码
    void OldGainCode(bool value)
    {
        // Only switching the toggle on sends a code; switching it off, as AwaitTime does, raises
        // this handler with false and is ignored.
        if(value)
        {
            // The cooldown and the disabled toggle start before the request, so they apply even if
            // sending fails.
            StartCoroutine(AwaitTime(29));
            toggleOldGainCode.interactable = false;
            MasterControl.StartLoading();
            StartCoroutine(
                UserHelper.instance.SendRegCodeLimit(inputOldPhone.text,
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
                        // theReturn keeps the 返回空数据 value if ParseSendRegCode sets nothing.
                        UserHelper.instance.ParseSendRegCode(data, ref theReturn);
                        switch (theReturn)
                        {
                            case 0:
                                MasterControl.OpenHint("SMS_SEND_SUCCESS", GeneralHint.YESONLY);
                                break;
                            case 1:
                                MasterControl.OpenHint("PHONE_ALREADY_USE", GeneralHint.YESONLY);
                                break;
                            default:
                                Debug.Log("系统错误");
                                MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                break;
                        }
                    }
                }
                ));
        }
    }

    /// <summary>
    /// Ends the cooldown after value seconds by switching the toggle off and making it clickable
    /// again.
    /// </summary>
    public IEnumerator AwaitTime(float value)
    {
        yield return new WaitForSeconds(value);
        toggleOldGainCode.isOn = false;
        toggleOldGainCode.interactable = true;
    }
}
