/*
 * Switches between the sub-panels of phone rebinding. RestFun shows this panel and hides the
 * summary, old-phone and new-phone panels. Each Open method calls it first, so only one sub-panel
 * is visible at a time. The change button goes straight to old-phone verification when a session
 * exists; otherwise it first logs in again with the name and password stored in PlayerPrefs.
 */
using familysyxApp;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using FenmeLix;


public class ZHBDControl : MonoBehaviour
{

    public GameObject objShowZH;

    public ZHBDOld objOldZH;

    public ZHBDNew objNewZH;

    public Text textZHShow;

    public Button buttonChangZH;    // Use this for initialization
    void Start()
    {
        buttonChangZH.onClick.AddListener(ChangZHBind);
    }

    //重置当前面板显示状态
    void RestFun()
    {
        this.gameObject.SetActive(true);
        // Missing panels are skipped here, but each Open method below still needs its own panel
        // assigned.
        if(objShowZH!=null)
        {
            objShowZH.SetActive(false);
        }
        if(objOldZH!=null)
        {
            objOldZH.gameObject.SetActive(false);
        }
        if(objNewZH!=null)
        {
            objNewZH.gameObject.SetActive(false);
        }
    }
    //打开改绑面板
    public void OPenZHBDNewFuntion()
    {
        RestFun();
        objNewZH.OpenFuntion();
    }
    //打开旧绑匹配面板
    public void OPenZHBDOldFuntion()
    {
        RestFun();
        objOldZH.OpenFuntion();
    }

    //打开功能菜单
    public void OpenFuntion()
    {
        RestFun();
        objShowZH.SetActive(true);
        // Shows the current phone number, so callers must update curUser.strPhone before opening
        // this panel.
        textZHShow.text = UserHelper.instance.curUser.strPhone;
    }


    void ChangZHBind()
    {
        // A non-empty session ID counts as logged in, so no login request is made.
        if(UserHelper.instance.sessionID!=string.Empty)
        {
            RestFun();
            objOldZH.OpenFuntion();
        }
        else
        {
            MasterControl.StartLoading();
            StartCoroutine(UserHelper.instance.LogInLimit(
                    PlayerPrefs.GetString("UserName"),
                    PlayerPrefs.GetString("UserPasswork"),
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
                            // ParseLogIn fills curUser through its ref argument, so a successful
                            // login refreshes the user before the old-phone panel reads its phone
                            // number.
                            UserHelper.instance.ParseLogIn(data, ref theReturn, ref UserHelper.instance.curUser);
                            switch (theReturn)
                            {
                                case 0:
                                    Debug.Log("Login in Sucess");
                                    RestFun();
                                    objOldZH.OpenFuntion();
                                    break;
                                case 1:
                                    Debug.Log("Login in ERORR");
                                    MasterControl.OpenHint("LOGIN_VERIFY", GeneralHint.YESONLY);
                                    break;
                                default:
                                    MasterControl.OpenHint("SYSTEM_ERROR", GeneralHint.YESONLY);
                                    break;
                            }

                        }
                    }
                ));
        }
    }
}
