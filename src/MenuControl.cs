using System.Runtime.InteropServices;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
///菜单组件
/// </summary>
public class MenuControl : MonoBehaviour
{
    /// <summary>
    /// 场景选择
    /// </summary>
    public Toggle togSceneSelect;
    /// <summary>
    /// 产品中心
    /// </summary>
    public Toggle togProductShow;
    /// <summary>
    /// 户型定制
    /// </summary>
    public Toggle togHouseCustomiz;
    /// <summary>
    /// 铜材资料
    /// </summary>
    public Toggle togTCInformation;
    /// <summary>
    /// 企业文化
    /// </summary>
    public Toggle togCompanyCulture;
    /// <summary>
    /// 设置
    /// </summary>
    public Toggle butSetting;
    /// <summary>
    /// 下载管理
    /// </summary>
    public Toggle DownloadManagement;
    /// <summary>
    /// 本地产品
    /// </summary>
    public Toggle Bdcp;
    /// <summary>
    /// MasterControl脚本
    /// </summary>
    public GameObject objMasterControl;

    public Toggle Calculator;

    /// <summary>
    /// MasterControl脚本
    /// </summary>
    private MasterControl masterControl;

    /// <summary>
    /// "__Internal" binds to native code linked into the player, as on iOS.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "openSXWebView")]
    private static extern void openSXWebView();

    private void Start()
    {
        // Each handler acts only on true, so a toggle being switched off does nothing.
        togSceneSelect.onValueChanged.AddListener(OpenSceneSelect);
        togProductShow.onValueChanged.AddListener(OpenProductShow);
        togHouseCustomiz.onValueChanged.AddListener(OpenHouseCustomiz);
        togTCInformation.onValueChanged.AddListener(OpenTCInformation);
        togCompanyCulture.onValueChanged.AddListener(OpenCompanyCulture);
        butSetting.onValueChanged.AddListener(OpenSetting);
        DownloadManagement.onValueChanged.AddListener(OpenDownloadManagement);
        Bdcp.onValueChanged.AddListener(OpenBdcp);
       Calculator.onValueChanged.AddListener(OpenCalculator);

        // This lookup must come before OpenSceneSelect below and before any toggle handler runs.
        masterControl = objMasterControl.GetComponent<MasterControl>();

        // Scene select is the first page shown once the menu starts.
        masterControl.OpenSceneSelect();
    }

    /// <summary>
    /// 打开计算器界面
    /// </summary>
    /// <param name="value"> 是否打开计算器界面</param>
    public void OpenCalculator(bool value)
    {
        Debug.Log("打开场景体验");
        if (value == true)
        {
            masterControl.OpenCalculator();
        }
    }


    /// <summary>
    /// 打开本地产品界面
    /// </summary>
    /// <param name="value"> 是否打开本地产品界面</param>
    public void OpenBdcp(bool value)
    {
        Debug.Log("打开场景体验");
        if (value == true)
        {
            masterControl.OpenBdcp();
        }
    }

    /// <summary>
    /// 打开场景选择
    /// </summary>
    /// <param name="value"> 是否打开场景选择界面</param>
    public void OpenSceneSelect(bool value)
    {
        Debug.Log("打开场景体验");
        if (value == true)
        {
            masterControl.OpenSceneSelect();
        }
    }

    /// <summary>
    /// 打开产品体验
    /// </summary>
    /// <param name="value"> 是否打开产品展示界面</param>
    public void OpenProductShow(bool value)
    {
        Debug.Log("打开产品中心");
        if (value == true)
        {
            masterControl.OpenProductShow();
        }
    }

    /// <summary>
    /// 打开户性体验
    /// </summary> 
    /// <param name="value"> 是否打开户型定制界</param>
    public void OpenHouseCustomiz(bool value)
    {
        if (value == true)
        {
            Debug.Log("打开户型定制");

            // houseint is 1 when house customization opens from the menu toggle and 0 when it
            // opens from openSXWebViewButtn.
            MasterControl.houseint = 1;
            masterControl.OpenHouseCustomiz();
        }
    }

    /// <summary>
    /// 打开企业文化
    /// </summary>
    ///  <param name="value"> 是否打开企业文化界面</param>
    public void OpenCompanyCulture(bool value)
    {
        if (value == true)
        {
            Debug.Log("打开企业文化");
            masterControl.OpenCompanyCulture();
        }
    }

    /// <summary>
    /// 打开铜材资料
    /// </summary>
    ///  <param name="value"> 是否打开铜材资料界面</param>
    public void OpenTCInformation(bool value)
    {
        if (value == true)
        {
            masterControl.OpenTCInformation();
        }
    }

    /// <summary>
    /// 打开系统设置
    /// </summary>
    ///<param name="value"> 是否打开系统设置界面</param>
    public void OpenSetting(bool value)
    {
        if (value == true)
        {
            masterControl.OpenSetting();
        }
    }

    /// <summary>
    /// 打开下载管理
    /// </summary>
    ///<param name="value"> 是否打开下载管理界面</param>
    public void OpenDownloadManagement(bool value)
    {
        if (value == true)
        {
            // This toggle opens the my-house page of the data manager.
            masterControl.OpenMyHouseManage();
        }
    }

    public void openSXWebViewButtn()
    {
        MasterControl.houseint = 0;
        masterControl.OpenHouseCustomiz();
    }

}
