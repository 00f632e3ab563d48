/*
 * Handles the login form. ConfirmLogin checks the phone format, calls the server through
 * UserHelper.LogInLimit and acts in its callback. An empty answer falls back to an offline check
 * when a machine code exists. A non-empty answer is decoded into region codes saved under
 * PlayerPrefs "qy", then the user is saved and made current and the home page opens.
 */
using UnityEngine;
using UnityEngine.UI;
using VeldaTec.MiniDB;
using VeldaTec.Common;
using FenmeLix;


using System;

public class LoginFun : MonoBehaviour

{
    public InputField inputFieldUsername;
    public InputField inputFieldUserPasswork;
    public Button buttonConfirm;
    /// <summary>
    /// Collects "-CODE" pieces decoded from the login answer; it is saved to PlayerPrefs under
    /// "qy".
    /// </summary>
    public string qy = string.Empty;

    void Start()
	{
        buttonConfirm.onClick.AddListener(ConfirmLogin);
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {

    }

    public void ConfirmLogin()
    {
        // Marks this login as manual before anything else, even when validation then fails.
        MasterControl.isAutoLogin = false;
        if (!CommFuns.IsPhone(inputFieldUsername.text))
        {
            MasterControl.OpenHint("PHONE_ERROR", 1);
            return;
        }

        // The callback calls LoadingFinish first, on every answer, so this loading state always
        // ends.
        MasterControl.StartLoading();

        StartCoroutine(UserHelper.instance.LogInLimit(inputFieldUsername.text, inputFieldUserPasswork.text, 
            (string value) => {
                MasterControl.LoadingFinish();
                // A null or empty answer is treated as no server response.
                if (value == null || value.Equals(string.Empty))
                {
                    if (APIHelper.isHaveMachineCode)
                    {
                        Debug.Log(PlayerPrefs.GetString("UserName"));
                        // Offline path: UserOffLog checks the typed credentials. On success the
                        // user is set with the MD5 of the password and the home page opens;
                        // otherwise the password field is cleared and LOGIN_NETWORK_ERROR shows.
                        if (UserHelper.instance.UserOffLog(inputFieldUsername.text, inputFieldUserPasswork.text))
                        {
                            CommFuns.SetCurUser(inputFieldUsername.text, Crypt.MD5Hash(inputFieldUserPasswork.text));
                            GameObject.Find("MasterControl").GetComponent<MasterControl>().OpenHomePage();
                        }
                        else
                        {
                            Debug.Log("LOGIN_ERROR");
                            inputFieldUserPasswork.text = string.Empty;
                            MasterControl.OpenHint("LOGIN_NETWORK_ERROR", 1);
                        }
                    }
                    else
                    {
                        MasterControl.OpenHint("PLEASE_REGISTER1", 1);
                    }
                }
                else
                {

                    // The answer is a "-" separated list of numbers, one per position, and each
                    // position equal to 1 adds the code for its index (0 is YJNC, 7 is JHTC). For
                    // example "1-0-1" gives "-YJNC-NFYC". A part that is not an integer makes
                    // int.Parse throw inside the callback.
                    string[] shuzusz = value.Split('-');
                    string nameqy = string.Empty;
                    for (int i = 0; i < shuzusz.Length; i++)
                    {
                        if (int.Parse(shuzusz[i]) == 1)
                        {
                            if (i == 0)
                            {
                                nameqy = "YJNC";
                            }
                            if (i == 1)
                            {
                                nameqy = "KKTC";
                            }
                            if (i == 2)
                            {
                                nameqy = "NFYC";
                            }
                            if (i == 3)
                            {
                                nameqy = "NHSD";
                            }
                            if (i == 4)
                            {
                                nameqy = "XGTC";
                            }
                            if (i == 5)
                            {
                                nameqy = "HMGC";
                            }
                            if (i == 6)
                            {
                                nameqy = "QHSD";
                            }
                            if (i == 7)
                            {
                                nameqy = "JHTC";
                            }
                            qy = qy + "-" + nameqy;
                        }
                    }
                    PlayerPrefs.SetString("qy", qy);
                    Debug.Log(qy + "======jiushizheli");
                    UserHelper.instance.curUser.strPhone = inputFieldUsername.text;
                    UserHelper.instance.SaveLoacalUser();
                    //登陆正确，跳转到主界面
                    Debug.Log(inputFieldUsername.text);
                    // The password is stored only as its MD5 hash.
                    CommFuns.SetCurUser(inputFieldUsername.text, Crypt.MD5Hash(inputFieldUserPasswork.text));
                    GameObject.Find("MasterControl").GetComponent<MasterControl>().OpenHomePage();
                    GameObject.Find("MasterControl").GetComponent<SafetyControl>().SetCheckTime();
                }

            }));
    }
}
