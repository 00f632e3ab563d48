/*
 * Runs the second step of phone rebinding: entering and confirming the new number. Each edit of
 * the number runs InputNewPhone, which accepts only 11-character values that pass CommFuns.IsPhone
 * and then asks the server about the number; the answer sets isTruePhone and the markers. The code
 * toggle sends an SMS code only while isTruePhone holds. NewPhoneNext submits the change with a
 * six-digit code, updates the stored user and returns to ZHBDControl's summary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;
using familysyxApp;

public class ZHBDNew : MonoBehaviour
{

    /// <summary>
    /// Owner panel; it is reopened after a successful change to show the new number.
    /// </summary>
    public ZHBDControl zhbdControl;

    public InputField inputNewPhone, inputNewTestCode;

    public Button buttonNewPhoneNext;

    public Toggle toggleNewGainCode;

    /// <summary>
    /// Set true only by server answer 0 in InputNewPhone; it gates both sending a code and
    /// submitting.
    /// </summary>
    bool isTruePhone = false;

    public GameObject objTrueOldPhone, objFalseOldPhone;


    // Use this for initialization
    void Start()
    {
        inputNewPhone.onValueChange.AddListener(InputNewPhone);
        buttonNewPhoneNext.onClick.AddListener(NewPhoneNext);
        toggleNewGainCode.onValueChanged.AddListener(NewGainCode);
    }

    //开启当前功能
    public void OpenFuntion()
    {
        this.gameObject.SetActive(true);
        // Clearing a field that held a number raises InputNewPhone, which resets isTruePhone and
        // hides both markers.
        inputNewPhone.text = string.Empty;
        inputNewTestCode.text = string.Empty;
    }

    void NewGainCode(bool value)
    {
        // Without a confirmed number, the toggle is forced back off and the number is checked
        // again when ExamineNetwork returns a positive value.
        if (!isTruePhone)
        {
            toggleNewGainCode.isOn = false;
            toggleNewGainCode.interactable = true;
            if (CommFuns.ExamineNetwork() > 0)
            {
                InputNewPhone(inputNewPhone.text);
                if (!isTruePhone)
                {
                    MasterControl.OpenHint("PHONE_ERROR", GeneralHint.YESONLY);
                }
            }
            else
            {
                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
            }
        }
        else
        {
            // With a confirmed number, only switching the toggle on sends a code.
            if (value)
            { 
                // The 29-second cooldown and the disabled toggle start before the request, so they
                // apply whatever the server answers.
                StartCoroutine(AwaitTime(29));
                toggleNewGainCode.interactable = false;
                StartCoroutine(
                    UserHelper.instance.SendRegCodeLimit(
                        inputNewPhone.text,
                        (data) =>
                        {
                            MasterControl.LoadingFinish();
                            if (data == null)
                            {
                                MasterControl.OpenHint("NETWORK_ERROR", GeneralHint.YESONLY);
                            }
                            else
                            {
                                // Starts at the 返回空数据 value and keeps it if ParseSendRegCode sets
                                // nothing.
                                int theReturn = (int)(UserHelper.ReturnEnum.返回空数据);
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
                    )
                );
            }
        }

    }

    /// <summary>
    /// Waits value seconds, then switches the code toggle off and makes it clickable again.
    /// </summary>
    public IEnumerator AwaitTime(float value)
    {
        yield return new WaitForSeconds(value);
        toggleNewGainCode.isOn = false;
        toggleNewGainCode.interactable = true;
    }




    //绑定新手机号
    void NewPhoneNext()
    {
        if (!isTruePhone)
        {
            MasterControl.OpenHint("INPUT_PHONE_ERROR", GeneralHint.YESONLY);
        }
        else if (!CommFuns.IsNumber(inputNewTestCode.text) || inputNewTestCode.text.Length != 6)
        {
            MasterControl.OpenHint("CODE_LENTH_ERROR", GeneralHint.YESONLY);
        }
        else
        {
            // Reached only with a confirmed number and a six-character code that CommFuns.IsNumber
            // accepts; the request carries the session, the current number, the new number and the
            // code.
            MasterControl.StartLoading();
            StartCoroutine(
                UserHelper.instance.ChangePhoneNumberLimit(
                    UserHelper.instance.sessionID,
                    UserHelper.instance.curUser.strPhone,
                    inputNewPhone.text,
                    inputNewTestCode.text,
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
                            UserHelper.instance.ParseChangePhoneNumber(data, ref theReturn);
                            switch (theReturn)
                            {
                                case 0:
                                    MasterControl.OpenHint("PHONE_CHANGE_SUCCESS", GeneralHint.YESONLY);
                                    // The local record is renamed while curUser.strPhone still
                                    // holds the old number, which is read here as the first
                                    // argument.
                                    UserHelper.instance.AmendLoacalUser(UserHelper.instance.curUser.strPhone, inputNewPhone.text);
                                    UserHelper.instance.curUser.strPhone = inputNewPhone.text;
                                    // The current user is stored again under the new number with
                                    // the existing strPSWMD5 value.
                                    CommFuns.SetCurUser(inputNewPhone.text,
                                        UserHelper.instance.curUser.strPSWMD5);
                                    // Opened last so the summary text reads the already updated
                                    // number.
                                    zhbdControl.OpenFuntion();
                                    break;
                                case 1:
                                    MasterControl.OpenHint("PHONE_CHANGE_ERROR", GeneralHint.YESONLY);
                                    break;
                                default:
                                    Debug.Log("系统错误");
                                    MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                    break;
                            }
                        }
                    }
                )
            );
        }
    }

    void InputNewPhone(string value)
    {
        // Each edit starts unconfirmed; only server answer 0 for an 11-character number confirms
        // it.
        isTruePhone = false;
        if (value.Length == 11)
        {
            if (CommFuns.IsPhone(value))
            {
                Debug.Log(value);
                MasterControl.StartLoading();
                
                StartCoroutine(
                    UserHelper.instance.IsPhoneRegisteredLimit(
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
                                UserHelper.instance.ParseIsPhoneRegistered(data, ref theReturn);
                                switch (theReturn)
                                {
                                    case 0:
                                        isTruePhone = true;
                                        objTrueOldPhone.SetActive(true);
                                        objFalseOldPhone.SetActive(false);
                                        break;
                                    case 1:
                                        isTruePhone = false;
                                        objTrueOldPhone.SetActive(false);
                                        objFalseOldPhone.SetActive(true);
                                        break;
                                    default:
                                        MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                        break;
                                }
                            }
                        }
                    )
                );
            }
            else
            {
                // An 11-character value that fails IsPhone is wiped; the wipe re-enters this
                // method with an empty value, which hides both markers.
                if(value!=string.Empty)
                {
                    inputNewPhone.text = string.Empty;
                    MasterControl.OpenHint("PHONE_ERROR", GeneralHint.YESONLY);
                }  
            }
        }
        else
        {
            // Any other length, such as a 10-digit partial entry, hides both markers without a
            // server check.
            objTrueOldPhone.SetActive(false);
            objFalseOldPhone.SetActive(false);
        }
    }
}
