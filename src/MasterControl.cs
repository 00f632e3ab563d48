/*
 * Acts as the app's central screen switcher and startup coordinator. Awake runs first: it writes a
 * default local product XML and image when they are missing, picks platform-specific read and
 * write roots for GlobalData, and copies inspector references into static fields. Those static
 * fields let other scripts reach the loading window, hint window, canvas and scene experience
 * without holding this component. Start hands control to the launch and safety components, and
 * auto-login in MainProcessControl ends in OpenHomePage, which either starts the default data
 * download or loads local data and opens scene selection. Panel openers mostly begin with
 * ResetFun, which returns the UI to a known baseline before one panel is enabled.
 */
using FenmeLix;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Most public GameObject fields are panels that the open methods below switch on and off. The
/// static fields are filled in Awake from their instance counterparts.
/// </summary>
public class MasterControl : MonoBehaviour
{
    public static int senceid;

    public static string staticSoftwareCode;
    /// <summary>
    /// 全局变量
    /// </summary>
    public static int intVersion = 6;
    /// <summary>
    /// 当前使用功能编号
    /// </summary>
    public static int intCMRFunID = 0;

    public static bool isGroupPave = false;

    /// <summary>
    /// Starts true and is set true again at the top of MainProcessControl; no code here sets it
    /// false.
    /// </summary>
    public static bool isAutoLogin = true;

    public static Vector3 baiJianObjpotOffset = new Vector3(0f, 0f, 0f);

    /// <summary>
    /// MenuControl sets this to 1 from the house customisation toggle and to 0 from its separate
    /// button, each time right before OpenHouseCustomiz runs. The value present during that call
    /// therefore reflects which menu path was used.
    /// </summary>
    public static int houseint = 0;



    /// <summary>
    /// 场景体验数据管理组件
    /// </summary>
    public DataManageControl dataManage;
    /// <summary>
    /// 主Canvas对象
    /// </summary>
    public GameObject objCanvas;
    /// <summary>
    /// 静态Canvas对象
    /// </summary>
    public static GameObject objStaticCanvas;
    /// <summary>
    /// 菜单背景面板
    /// </summary>
    public GameObject cd;
    /// <summary>
    /// 菜单部分
    /// </summary>
    public GameObject objMenu;
    /// <summary>
    /// 场景选择界面
    /// </summary>
    public GameObject objSceneSelect;
    /// <summary>
    /// 场景体验界面
    /// </summary>
    public GameObject objSceneExperience;
    /// <summary>
    /// 静态场景体验界面
    /// </summary>
    public static GameObject objStaticSceneExperience;
    /// <summary>
    /// 场景体验返回界面图片显示
    /// </summary>
    public static GameObject objSceneExperienceReturn;
    /// <summary>
    /// 户型体验界面
    /// </summary>
    public GameObject objHouseCustomize;
    /// <summary>
    /// 产品展示界面
    /// </summary>
    public GameObject objProductShow;
    /// <summary>
    /// 铜材资料界面
    /// </summary>
    public GameObject objTCInformation;
    /// <summary>
    /// 企业文化界面
    /// </summary>
    public GameObject objCompanyCulture;
    /// <summary>
    /// 计算器界面
    /// </summary>
    public GameObject objCalculator;
    /// <summary>
    /// 本地产品界面
    /// </summary>
    public GameObject objBdcp;
    /// <summary>
    /// 设置界面
    /// </summary>
    public GameObject objSetting;
    /// <summary>
    /// 提示窗口
    /// </summary>
    public GameObject objHint;
    /// <summary>
    /// 静态提示窗口
    /// </summary>
    public static GameObject ObjStaticHint;
    /// <summary>
    /// 加载窗口
    /// </summary>
    public GameObject objLoading;
    /// <summary>
    /// 静态加载窗口
    /// </summary>
    public static GameObject objStaticObjLoading;

    public static bool boolHPButton;
    /// <summary>
    /// 默认数据下载脚本
    /// </summary>
    public DefaultDataDown defaultDataDown;
    /// <summary>
    /// 数据更新下载脚本
    /// </summary>
    public UpdateDataDown updateDataDown;
    /// <summary>
    /// 静态数据更新下载脚本
    /// </summary>
    public static UpdateDataDown staticUpdateDataDown;
    /// <summary>
    /// 网页组件
    /// </summary>
    public GameObject objUniWeb;
    /// <summary>
    /// 网页打开窗脑详细
    /// </summary>
    public Text textHeadline;
    /// <summary>
    /// 静态网页打开窗脑详细
    /// </summary>
    public static Text textStaticHeadline;
    /// <summary>
    /// 静态网页组件
    /// </summary>
    public static GameObject objStaticUniWeb;
    /// <summary>
    /// 导入导出特效
    /// </summary>
    public GameObject objEffect;
    /// <summary>
    /// 静态导入导出特效
    /// </summary>
    public static GameObject objStaticEffect;
    /// <summary>
    /// 窗口背景
    /// </summary>
    public RawImage imageBackground;
    /// <summary>
    /// 登陆脚本
    /// </summary>
    public LoginControl loginControl;
    /// <summary>
    /// 系统引导界面物体
    /// </summary>
    public GameObject objHomePage;

    /// <summary>
    /// Receives the per-scene usage time that CloseSceneExperience computes.
    /// </summary>
    public Listening listening;

    public GameObject obj360Fun;

    /// <summary>
    /// Fetched in Start rather than assigned in the inspector. MainProcessControl's login callbacks
    /// call SetOpenTime and SetCheckTime on it, so they depend on Start having run.
    /// </summary>
    private SafetyControl safetyControl;

    /// <summary>
    /// Source texture for SaveImagebig. EncodeToPNG needs it to be a readable texture.
    /// </summary>
    public Texture2D cjwj;

    public LaunchControl launchControl;

    /// <summary>
    /// MainProcessControl's online login branch adds one dash-prefixed code for each permission
    /// flag equal to 1. The result is stored under the PlayerPrefs key qy.
    /// </summary>
    public string qy=string.Empty;
    /// <summary>
    /// 设置当前软件版本
    /// </summary>
    public float softwareVerNum=1f;
    /// <summary>
    /// 设置当前软件CODE
    /// </summary>
    public string softwareCode=string.Empty;


    /// <summary>
    /// 保存image 到本地
    /// </summary>
    public void SaveImagebig()
    {
        // Editors and the Windows player put the image in a Data folder beside the folder that
        // holds Assets. Mobile platforms use persistentDataPath, and any other platform writes
        // under StreamingAssets with a different file name.
        string path;
        switch (Application.platform)
        {
            case RuntimePlatform.WindowsEditor://Dynamic
                // Example: a dataPath of /proj/Assets becomes /proj/Data/products/WDCP/WDCP.jpg.
                path = Application.dataPath.ToString().Replace("/Assets", "") + "/Data/products/WDCP/WDCP.jpg";
                break;
            case RuntimePlatform.Android://Android
                path = Application.persistentDataPath + "/products/WDCP/WDCP.jpg";
                break;
            case RuntimePlatform.WindowsPlayer://WindowsPlayer
                path = Application.dataPath.ToString().Replace("/Assets", "") + "/Data/products/WDCP/WDCP.jpg";
                break;
            case RuntimePlatform.OSXEditor://OSXEditor
                path = Application.dataPath.ToString().Replace("/Assets", "") + "/Data/products/WDCP/WDCP.jpg";
                break;
            case RuntimePlatform.IPhonePlayer://iPhone
                path = Application.persistentDataPath + "/products/WDCP/WDCP.jpg";
                break;

            default: //默认使用Windows
                path = Application.dataPath + "/StreamingAssets/products/WDCP/cjwj.jpg";
                break;

        } 
        // The bytes are PNG-encoded whatever extension the chosen path carries.
        byte[] bytes = cjwj.EncodeToPNG();
        // Splits the path at its last slash: for .../products/WDCP/WDCP.jpg, strPartn is WDCP.jpg
        // and dir is .../products/WDCP.
        string strPartn = path.Substring(path.LastIndexOf("/") + 1);
        string dir = path.Replace("/" + strPartn, "");
        Debug.Log("保存"+path);
        // Both branches write the same bytes; the check only makes sure the folder exists first,
        // since WriteAllBytes does not create missing directories. CreateDirectory also creates
        // any missing parent folders, and an existing file is overwritten.
        if (Directory.Exists(dir))
        {
           
                File.WriteAllBytes(path, bytes);
        }
        else
        {
            Directory.CreateDirectory(dir);
            
                File.WriteAllBytes(path, bytes);
        }
    }

    /// <summary>
    /// 生成本地产品XML
    /// </summary>
    public void AddProduct(string strPath)
    {

        // Does nothing when the XML already exists, so an existing local product list and its
        // image are left untouched across launches.
        if (!File.Exists(strPath))
        {
            // Writing the image first also creates the WDCP folder. On every platform branch the
            // image and this XML share that folder, so Save below has a directory to write into.
            SaveImagebig();
            XmlDocument mydoc = new XmlDocument();
            XmlNode dec = mydoc.CreateXmlDeclaration("1.0", "utf-8", "");
            mydoc.AppendChild(dec);

            // Builds a skeleton catalogue: a Root with ver 1, an Information block of seven
            // label-to-field Node pairs, a Series block holding one series node, and an empty
            // Product element.
            XmlElement root = mydoc.CreateElement("Root");

            root.SetAttribute("ver", "1");
            root.SetAttribute("updateInfo", "");


            XmlElement xeInformation = mydoc.CreateElement("Information");

            XmlElement node = mydoc.CreateElement("Node");
            node.SetAttribute("InfoName", "品牌：");
            node.SetAttribute("InfoContent", "Type1");
            XmlElement node2 = mydoc.CreateElement("Node");
            node2.SetAttribute("InfoName", "名称：");
            node2.SetAttribute("InfoContent", "Name");
            XmlElement node3 = mydoc.CreateElement("Node");
            node3.SetAttribute("InfoName", "型号：");
            node3.SetAttribute("InfoContent", "ProID");
            XmlElement node4 = mydoc.CreateElement("Node");
            node4.SetAttribute("InfoName", "分类：");
            node4.SetAttribute("InfoContent", "Type2");
            XmlElement node5 = mydoc.CreateElement("Node");
            node5.SetAttribute("InfoName", "系列：");
            node5.SetAttribute("InfoContent", "Type3");
            XmlElement node6 = mydoc.CreateElement("Node");
            node6.SetAttribute("InfoName", "系列1：");
            node6.SetAttribute("InfoContent", "Type4");
            XmlElement node7 = mydoc.CreateElement("Node");
            node7.SetAttribute("InfoName", "信息：");
            node7.SetAttribute("InfoContent", "Information");

            xeInformation.AppendChild(node);
            xeInformation.AppendChild(node2);
            xeInformation.AppendChild(node3);
            xeInformation.AppendChild(node4);
            xeInformation.AppendChild(node5);
            xeInformation.AppendChild(node6);
            xeInformation.AppendChild(node7);

            root.AppendChild(xeInformation);

            XmlElement xeSeries = mydoc.CreateElement("Series");

            XmlElement nodeSeries = mydoc.CreateElement("Node");
            nodeSeries.SetAttribute("SeriesName", "本地产品");
            nodeSeries.SetAttribute("SeriesID", "WDCP_0");
            nodeSeries.SetAttribute("ParentID", "WDCP_-1");
            nodeSeries.SetAttribute("Layer", "1");
            nodeSeries.SetAttribute("Ver", "1");
            nodeSeries.SetAttribute("Appear", "3");

            nodeSeries.SetAttribute("IsNew", "0");

            xeSeries.AppendChild(nodeSeries);

            root.AppendChild(xeSeries);

            XmlElement xeProduct = mydoc.CreateElement("Product");
            root.AppendChild(xeProduct);

            // Root is appended after the declaration so the declaration stays the document's first
            // node, which XmlDocument requires.
            mydoc.AppendChild(root);

            mydoc.Save(strPath);


        }
    }

    void Awake()
    {
        // Uses the same platform split as SaveImagebig. Editors and the Windows player name the
        // file WDCP_Product.xml, while mobile and other platforms name it WDCP.xml.
        switch (Application.platform)
          {
              case RuntimePlatform.WindowsEditor://Dynamic
                  AddProduct(Application.dataPath.ToString().Replace("/Assets", "") + "/Data/products/WDCP/WDCP_Product.xml");
        break;
              case RuntimePlatform.Android://Android
                  AddProduct(Application.persistentDataPath + "/products/WDCP/WDCP.xml");
        break;
              case RuntimePlatform.WindowsPlayer://WindowsPlayer
                  AddProduct(Application.dataPath.ToString().Replace("/Assets", "") + "/Data/products/WDCP/WDCP_Product.xml");
        break;
              case RuntimePlatform.OSXEditor://OSXEditor
                  AddProduct(Application.dataPath.ToString().Replace("/Assets", "") + "/Data/products/WDCP/WDCP_Product.xml");
        break;
              case RuntimePlatform.IPhonePlayer://iPhone
                  AddProduct(Application.persistentDataPath + "/products/WDCP/WDCP.xml");
        break;

              default: //默认使用Windows
                  AddProduct(Application.dataPath + "/StreamingAssets/products/WDCP/WDCP.xml");
                  break;
      }
          // Sets insidePath, the bundled content root, and outerWritePath, the writable data root.
          // Both end in a slash so callers such as OpenHomePage can append relative file names
          // directly.
          switch (Application.platform)
          {
              case RuntimePlatform.WindowsEditor://Dynamic
                  GlobalData.insidePath = "file://" + Application.dataPath + "/StreamingAssets/";
        GlobalData.outerWritePath = Application.dataPath.Replace("/Assets", "") + "/Data/";
        break;
              case RuntimePlatform.IPhonePlayer://iPhone
                  GlobalData.insidePath = Application.streamingAssetsPath + "/"; GlobalData.outerWritePath = Application.persistentDataPath + "/"; 
			break;
              case RuntimePlatform.OSXEditor://OSXEditor
                  GlobalData.insidePath = "file://" + Application.dataPath + "/StreamingAssets/";
        GlobalData.outerWritePath = Application.dataPath.ToString().Replace("/Assets", "") + "/Data/";
        break;
              case RuntimePlatform.WindowsPlayer://WindowsPlayer
                  GlobalData.insidePath = "file://" + Application.dataPath + "/StreamingAssets/";
        GlobalData.outerWritePath = Application.dataPath.ToString().Replace("/Assets", "") + "/Data/";

        // Only the Windows player branch creates outerWritePath here.
        if (!Directory.Exists(GlobalData.outerWritePath))
        { //如果不存在就创建Data文件夹
            Directory.CreateDirectory(GlobalData.outerWritePath);
        }
        break;
              case RuntimePlatform.Android://Android
                  GlobalData.insidePath = Application.dataPath + "!/assets/";
        GlobalData.outerWritePath = Application.persistentDataPath + "/";
        break;

              default: //默认使用Windows
                  GlobalData.insidePath = Application.dataPath + "!/assets///"; GlobalData.outerWritePath = Application.persistentDataPath + "/"; 
			break;
    }

        // Publishes the inspector version and code to APIHelper; a version of 1f becomes the
        // string 1.
        APIHelper.apiSoftwareVerNum = softwareVerNum.ToString();
        APIHelper.apiSoftwareCode = softwareCode;

        // The static helpers below use these copies. OpenHint, StartLoading, LoadingFinish,
        // CallXCodeFun and similar calls throw NullReferenceException if made before this Awake
        // runs.
        objStaticObjLoading = objLoading;
        ObjStaticHint = objHint;
        objStaticCanvas = objCanvas;
        objStaticUniWeb = objUniWeb;
        textStaticHeadline = textHeadline;
        objStaticEffect = objEffect;
        objStaticSceneExperience = objSceneExperience;
        staticUpdateDataDown = updateDataDown;

        // Runs last, after both path roots and all static references are set.
        GlobalData.ReadStartXml();
    }


    public void Start()
    {
        launchControl.OpenFun();
        safetyControl = gameObject.GetComponent<SafetyControl>();
        // GetCheck receives this GameObject and the name of MainProcessControl, the auto-login
        // entry point defined below.
        safetyControl.GetCheck(this.gameObject, "MainProcessControl");
    }

    /// <summary>
    /// clean
    /// </summary>
    public void ResetFun()
    {
        // Baseline that most panel openers start from. The home page, menu, menu background and
        // hint object are active; every feature panel, the loading window, login and data
        // management are inactive.
        objHomePage.SetActive(true);
        objSceneSelect.SetActive(false);
        objHouseCustomize.SetActive(false);
        objProductShow.SetActive(false);
        objTCInformation.SetActive(false);
        objCompanyCulture.SetActive(false);
        objSetting.SetActive(false);
        objSceneExperience.SetActive(false);
        objUniWeb.SetActive(false);
        objMenu.SetActive(true);
        cd.SetActive(true);
        objLoading.SetActive(false);
        objHint.SetActive(true);
        loginControl.gameObject.SetActive(false);
        dataManage.gameObject.SetActive(false);
        obj360Fun.SetActive(false);
        objCalculator.SetActive(false);
        objBdcp.SetActive(false);
    }

    /// <summary>
    /// 类似于清空方法
    /// </summary>
    public static void CancelSelectProduct()
    {
        // Static so other scripts can clear the product selection without a MasterControl
        // reference. It relies on objStaticSceneExperience, which Awake sets.
        objStaticSceneExperience.GetComponent<SceneExperience>().CancelSelectProduct();
    }

    /// <summary> 
    /// 打开登陆界面
    /// </summary>
    public void OpenLoginWindow()
    {

        // ResetModule hides the login object along with the other modules, so it is switched back
        // on before OpenLoginFun.
        ResetModule();
        loginControl.gameObject.SetActive(true);
        loginControl.OpenLoginFun();
    }

    public static void OpenUpdateDataDown()
    {
        // Goes through the static copy made in Awake.
        staticUpdateDataDown.OpenUpdateDataDown();
    }

    /// <summary>
    /// 打开获取最新HomePage界面
    /// </summary>
    public void OpenHomePage()
    {

        // If the launch profile file is missing from the writable root, the AlreadyData flag is
        // dropped. A deleted data folder therefore forces the default download even when
        // PlayerPrefs survived.
        if (!File.Exists(GlobalData.outerWritePath + APIHelper.strProfileLaunchFile))
        {
            PlayerPrefs.DeleteKey("AlreadyData");
            Debug.Log("shan chu le AlreadyData!");
        }
        Debug.Log("PlayerPrefs.HasKey-AlreadyData" + PlayerPrefs.HasKey("AlreadyData"));

        // A missing AlreadyData flag, or a missing or older stored Version (for example 5 while
        // intVersion is 6), starts the default data download. Otherwise local data is read and
        // scene selection opens.
        if (!PlayerPrefs.HasKey("AlreadyData"))
        {
            defaultDataDown.OpenDefaultDataDown();
        }
        else if (!PlayerPrefs.HasKey("Version")||PlayerPrefs.GetInt("Version")<intVersion )
        {
            defaultDataDown.OpenDefaultDataDown();
        }
        else
        {
            // The downloaded-data index is read before the local and server XML. Background
            // downloads and the resource and software update checks start only once scene
            // selection is showing.
            DataManage.instance.ReadDownData();
            GlobalData.ReadLocalXML();
            GlobalData.ReadServerXML();
            ResetModule();
            loginControl.gameObject.SetActive(true);
            OpenSceneSelect();
            DataManage.instance.StartDown();
            // Needs a ChackUpdate component on this same GameObject.
            this.gameObject.GetComponent<ChackUpdate>().AutoChackResource();
            this.gameObject.GetComponent<ChackUpdate>().AutoChackSoftWare();
        }
    }

    /// <summary>
    /// 重置 模块
    /// </summary>
    public void ResetModule()
    {
        // Unlike ResetFun, this hides only the startup-flow modules: both download panels, the
        // home page, the web view and login. Feature panels keep their state.
        defaultDataDown.gameObject.SetActive(false);
        updateDataDown.gameObject.SetActive(false);
        objHomePage.SetActive(false);
        objUniWeb.SetActive(false);
        loginControl.gameObject.SetActive(false);
    }
    /// <summary>
    /// 自动登陆的时候会调用的方法
    /// </summary>
    public void MainProcessControl()
    {
        isAutoLogin = true;
        // GetString returns an empty string for a missing key, so a never-saved user goes straight
        // to the manual login window in the else branch.
        if (PlayerPrefs.GetString("UserName") != string.Empty)
        {
            Debug.Log(PlayerPrefs.GetString("UserName") + "自动登录");
            ResetModule();
            loginControl.gameObject.SetActive(true);
            loginControl.OpenAutoLoginFun();
            // The callback first hides the loading window. A null result takes the offline checks
            // below; a non-null dash-separated flag string takes the online branch.
            StartCoroutine(UserHelper.instance.LogInLimit(PlayerPrefs.GetString("UserName"), PlayerPrefs.GetString("UserPasswork"), (value)=>
            {
                LoadingFinish();
                if (value==null)
                {
                    // Offline use is allowed only within LimitCheckTime days of the last online
                    // check stored in apiChackTime; past that, the user must log in again.
                    // Convert.ToDateTime throws FormatException if the stored text is not a date.
                    if (Convert.ToDateTime(APIHelper.apiChackTime).AddDays(APIHelper.LimitCheckTime) < DateTime.Now)
                    {
                        OpenHint("CHACK_TIME_IS_OVERDUE", 1);
                        ResetModule();
                        loginControl.gameObject.SetActive(true);
                        loginControl.OpenLoginFun();
                    }
                    else
                    {
                    
                        // apiOpenTime must lie in the past. A later value is treated as a changed
                        // device clock, shows the TIME_IS_CHANGE hint and sends the user to manual
                        // login.
                        if (Convert.ToDateTime(APIHelper.apiOpenTime) < DateTime.Now) // 验证时间是否正确
                        {
                            if (PlayerPrefs.GetString("UserName") != string.Empty)
                            {
                                Debug.Log(PlayerPrefs.GetString("UserName"));
                                if (UserHelper.instance.UserOffLog(PlayerPrefs.GetString("UserName"), PlayerPrefs.GetString("UserPasswork")))
                                {
                                    // Warns during the last three days of the allowance. With
                                    // LimitCheckTime 7 and a check on day 0, the warning starts
                                    // after day 4, and the overdue branch above takes over after
                                    // day 7.
                                    if (Convert.ToDateTime(APIHelper.apiChackTime).AddDays(APIHelper.LimitCheckTime - 3) < DateTime.Now)
                                    {
                                        OpenHint("CHACK_TIME_IS_FEW", 1);
                                    }
                                    // A successful offline login refreshes only the open time; the
                                    // check time is refreshed only on the online branch below.
                                    safetyControl.SetOpenTime();
                                    OpenHomePage();
                                }
                                else
                                {
                                    ResetModule();
                                    loginControl.gameObject.SetActive(true);
                                    loginControl.OpenLoginFun();
                                }
                            }
                            else
                            {
                                ResetModule();
                                loginControl.gameObject.SetActive(true);
                                loginControl.OpenLoginFun();
                            }
                        }
                        else
                        {
                            OpenHint("TIME_IS_CHANGE", 1);
                            ResetModule();
                            loginControl.gameObject.SetActive(true);
                            loginControl.OpenLoginFun();
                        }

                    }
                }
                else
                {
                        // A flag of 1 at positions 0 to 7 selects that position's fixed code; for
                        // example 0-1-0-1 appends -KKTC, then -NHSD, to qy. int.Parse throws
                        // FormatException on any non-numeric part, including the empty part left
                        // by a trailing dash.
                        string[] ids = value.Split(new char[] { '-' });
                string strIds = string.Empty;
                for (int i = 0; i < ids.Length; i++)
                {
                    if (int.Parse(ids[i]) == 1)
                    {
                        if (i == 0)
                        {
                            strIds = "YJNC";
                        }
                        if (i == 1)
                        {
                            strIds = "KKTC";
                        }
                        if (i == 2)
                        {
                            strIds = "NFYC";
                        }
                        if (i == 3)
                        {
                            strIds = "NHSD";
                        }
                        if (i == 4)
                        {
                            strIds = "XGTC";
                        }
                        if (i == 5)
                        {
                            strIds = "HMGC";
                        }
                        if (i == 6)
                        {
                            strIds = "QHSD";
                        }
                        if (i == 7)
                        {
                            strIds = "JHTC";
                        }
                        qy = qy + "-" + strIds;
                    }
                }
                PlayerPrefs.SetString("qy", qy);
                Debug.Log(qy + "======jiushizheli");
                // The stored user name is saved as the current user's phone before the local user
                // record is written.
                UserHelper.instance.curUser.strPhone = PlayerPrefs.GetString("UserName");
                        UserHelper.instance.SaveLoacalUser();
                UserHelper.instance.SaveLoacalUser();

                // Online success refreshes the check time, which restarts the offline allowance
                // tested above, as well as the open time.
                safetyControl.SetCheckTime();
                safetyControl.SetOpenTime();
                        OpenHomePage();
                        
                    
                }
                
                
                
            }));
        }
        else
        {
            ResetModule();
            loginControl.gameObject.SetActive(true);
            loginControl.OpenLoginFun();
        }
    }

    /// <summary>
    /// 打开 场景管理 界面
    /// </summary>
    public void OpenSceneManage()
    {
        // ResetFun deactivates dataManage, so it is reactivated before the matching tab toggle is
        // set and its panel opened. The three openers below follow the same order.
        ResetFun();
        dataManage.gameObject.SetActive(true);
        dataManage.toggleSceneManage.isOn = true;
        dataManage.OpenSceneManage(true);
    }

    /// <summary>
    /// 打开 我的家装 界面
    /// </summary>
    public void OpenMyHouseManage()
    {
        ResetFun();
        dataManage.gameObject.SetActive(true);
        dataManage.toggleMyHouseManage.isOn = true;
        dataManage.OpenMyHouseManage(true);
    }
    /// <summary>
    /// 打开 产品管理 界面
    /// </summary>
    public void OpenProductManage()
    {
        ResetFun();
        dataManage.gameObject.SetActive(true);
        dataManage.toggleProductManage.isOn = true;
        dataManage.OpenProductManage(true);
    }
    /// <summary>
    /// 打开 企业文化 界面
    /// </summary>
    public void OpenCompanyCultureManage()
    {
        ResetFun();
        dataManage.gameObject.SetActive(true);
        dataManage.toggleCompanyCulture.isOn = true;
        dataManage.OpenCompanyCultureManage(true);
    }

    /// <summary>
    /// 方法：窗口显示 
    /// </summary>
    /// <param name="value"></param>
    public void SetCover(bool value)
    {
        // Does nothing when no background is assigned. Showing it makes its CanvasGroup
        // non-interactable and non-blocking so clicks reach the UI beneath; hiding it leaves those
        // settings unchanged.
        if (imageBackground != null)
        {
            imageBackground.gameObject.SetActive(value);
            if (value == true)
            {
                imageBackground.GetComponent<CanvasGroup>().interactable = false;
                imageBackground.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
        }
    }

    /// <summary>
    /// 打开URL
    /// </summary>
    /// <param name="path"></param>
    public static void OpenUrl(string path, string strHeadline)
    {
    }


    /// <summary>
    /// 调用IOS侧面介绍网页
    /// </summary>
    public static void CallXCodeFun()
    {
        // Only makes the main canvas invisible; its interactivity is unchanged, and ReturnScene
        // sets alpha back to 1.
        objStaticCanvas.GetComponent<CanvasGroup>().alpha = 0f;
    }

    /// <summary>
    /// 返回场景
    /// </summary>
    /// <param name="value"></param>
    public void ReturnScene(string value)
    {
        // Clears the save flag, then forces a garbage collection and unloads unreferenced assets
        // before the canvas is shown again.
        SaveShareFuntion.isSave = false;
        System.GC.Collect();
        Resources.UnloadUnusedAssets();
        objStaticCanvas.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// 摄影铺贴返回
    /// </summary>
    /// <param name="value"></param>
    public void PhotographPaveReturn(string value)
    {
        Debug.Log("qaaaaaaaaaaa" + value);
        ReturnScene(value);
        // ReturnScene always runs first. Non-empty data is then forwarded unchanged to both the
        // photograph paving panel and the local product panel.
        if (value != string.Empty)
        {
            objSceneExperience.GetComponent<SceneExperience>().objPhotographPave.GetComponent<PhotographPave>().onGetData(value);
                objBdcp.GetComponent<LocalProduct>().onGetData(value);
        }
    }

    /// <summary>
    /// 获取提示信息
    /// </summary>
    /// <param name="value">对应</param>
    /// <returns></returns>
    public static string HintInfo(string value)
    {
        Debug.Log("jinlaile");
    Debug.Log(GlobalData.listHints.Count);

        // A missing key returns a fixed fallback message instead of throwing a
        // KeyNotFoundException.
        if (GlobalData.dictionaryHints.ContainsKey(value))
    {
        return GlobalData.dictionaryHints[value];
    }
    return "未在提示信息中找到该提示！";
}
/// <summary>
/// 打开提示窗口
/// </summary>
/// <param name="value"></param>
/// <param name="ID">0 不退出提示 | 1 退出页面 警告 | 2 页面强制退出警告</param>
public static void OpenHint(string value, int ID = GeneralHint.YESONLY)
{
    string hintInfo;
    // IDs below 2 are hint keys looked up through HintInfo; ID 2 uses value as the literal
    // message. IDs 1 and 2 open the warning window, 0 opens the plain hint window, and any other
    // ID opens nothing.
    if (ID < 2)
    {
        
        hintInfo = MasterControl.HintInfo(value);
        Debug.Log(hintInfo);
    }
    else
    {
        hintInfo = value;
    }
    switch (ID)
    {
        case 0:
            ObjStaticHint.GetComponent<Hint>().OpenHintWindow(hintInfo);
            break;
        case 1:
            ObjStaticHint.GetComponent<Hint>().OpenWarnWindow(hintInfo);
            break;
        case 2:
            ObjStaticHint.GetComponent<Hint>().OpenWarnWindow(hintInfo);
            break;
    }
}

/// <summary>
/// 打开提示窗口
/// </summary>
/// <param name="value"></param>
/// <param name="obj"></param>
/// <param name="methodName"></param>
public static void OpenHint(string value, GameObject obj, string methodName)
{
    // Looks value up as a hint key and passes obj and methodName to the confirmation window.
    // QuitLogin uses it with QuitAffirmLogin, whose bool parameter carries the answer.
    ObjStaticHint.GetComponent<Hint>().OpenAffirmWindow(HintInfo(value), obj, methodName);
}

/// <summary>
/// 打开提示窗口
/// </summary>
/// <param name="value"></param>
/// <param name="obj"></param>
/// <param name="methodName"></param>
public static void OpenHintResources(string value, GameObject obj, string methodName)
{
    // Unlike the confirmation overload, the three update windows here and below show value as text
    // without a HintInfo lookup.
    ObjStaticHint.GetComponent<Hint>().OpenUpdateResourcesWindow(value, obj, methodName);
}

/// <summary>
/// 打开提示窗口
/// </summary>
/// <param name="value"></param>
/// <param name="obj"></param>
/// <param name="methodName"></param>
public static void OpenHintSoftware(string value, GameObject obj, string methodName)
{
    ObjStaticHint.GetComponent<Hint>().OpenUpdateSoftwareWindow(value, obj, methodName);
}

/// <summary>
/// 打开提示窗口
/// </summary>
/// <param name="value"></param>
/// <param name="obj"></param>
/// <param name="methodName"></param>
public static void OpenHintSoftwareForce(string value, GameObject obj, string methodName)
{
    ObjStaticHint.GetComponent<Hint>().OpenForceUpdateSoftwareWindow(value, obj, methodName);
}

/// <summary>
/// 计时器
/// </summary>
/// <param name="strERROR"></param>
/// <returns></returns>
public static IEnumerator AwaitTime(float value, string strERROR)
{
    // After value seconds the loading window is hidden whichever branch runs, so a loading window
    // left open is closed once this timer ends.
    yield return new WaitForSeconds(value);
    if (objStaticObjLoading.activeSelf)
    {
        LoadingFinish();
    }
    else
    {
        LoadingFinish();
    }
}

/// <summary>
/// 开始加载
/// </summary>
public void StartLoadingLimt()
{
    // The 2000 is in seconds, because AwaitTime passes it to WaitForSeconds.
    StartCoroutine(AwaitTime(2000, "LOAD_ERROR"));
}

/// <summary>
/// 开始加载
/// </summary>
public static void StartLoading()
{
    // Requires an active GameObject named MasterControl. GameObject.Find returns null otherwise,
    // and this line then throws.
    GameObject.Find("MasterControl").GetComponent<MasterControl>().StartLoadingLimt();
    objStaticObjLoading.SetActive(true);
}

/// <summary>
/// 开始加载 不可打断
/// </summary>
public static void StartAllLoading()
{
    // Starts no timeout, so the loading window stays until LoadingFinish is called.
    objStaticObjLoading.SetActive(true);
}

/// <summary>
/// 设置取消
/// </summary>
public void LoadingFinishLimt()
{
    StopCoroutine("MasterControl.AwaitTime");
}
/// <summary>
/// 结束加载
/// </summary>
public static void LoadingFinish()
{
    // Finds the instance by name as StartLoading does, then hides the shared loading window.
    GameObject.Find("MasterControl").GetComponent<MasterControl>().LoadingFinishLimt();
    objStaticObjLoading.SetActive(false);
}

    /// <summary>
    /// 退出数据管理
    /// </summary>
    public void QuitDataMange()
    {
        // Reopens the main panel whose menu toggle is on. Each opener begins with ResetFun, so if
        // several toggles were on the last one checked wins; if none is on, nothing reopens.
        if (objMenu.gameObject.GetComponent<MenuControl>().togSceneSelect.isOn)
        {
            OpenSceneSelect();
        }
        if (objMenu.gameObject.GetComponent<MenuControl>().togProductShow.isOn)
        {
            OpenProductShow();
        }
        if (objMenu.gameObject.GetComponent<MenuControl>().togHouseCustomiz.isOn)
        {
            OpenHouseCustomiz();
        }
        if (objMenu.gameObject.GetComponent<MenuControl>().togCompanyCulture.isOn)
        {
            OpenCompanyCulture();
        }
    }




    //以下方法是菜单里的方法，方便直接使用


    /// <summary>
    /// 打开场景选择
    /// </summary>
    public void OpenSceneSelect()
    {

        ResetFun();
        objMenu.SetActive(true);
        cd.SetActive(true);
        objSceneSelect.SetActive(true);
        objSceneSelect.GetComponent<SceneManage>().OpenFun(true);
    }

    /// <summary>
    /// 打开场景体验
    /// </summary>
    public void OpenSceneExperience()
    {

        ResetFun();
        // Scene experience runs full view, so the menu and its background, which ResetFun had just
        // shown, are hidden again.
        objMenu.SetActive(false);
        cd.SetActive(false);
        objSceneExperience.GetComponent<SceneExperience>().OpenFuntion();
    }

    /// <summary>
    /// 关闭场景体验
    /// </summary>
    public void CloseSceneExperience()
    {
        //记录使用户打开场景的时间
        listening.RecordScenceUse(GlobalData.sceneCurrentStruct.ID, (int)(Time.time - GlobalData.fListenScenceTime));
        // The usage recorded just above is Time.time minus the scene start time, truncated to
        // whole seconds, so 125.7 becomes 125.
        ResetFun();
        objSceneExperienceReturn.SetActive(true);
        // References are cleared before UnloadUnusedAssets, because that call frees only assets
        // that nothing still references.
        GlobalData.texCurrentProduct = null;
        GlobalData.texMiniCurrentProduct = null;
        imageBackground.texture = null;
        Resources.UnloadUnusedAssets();
        MaterialOperation.ReleaseDelegate();
        // Deletes the undo folder and restarts save numbering at 0, so the next scene session
        // starts from an empty undo folder.
        if (Directory.Exists(GlobalData.outerWritePath + APIHelper.strUndoSaveFolder))
        {
            CommFuns.DeleteFile(GlobalData.outerWritePath + APIHelper.strUndoSaveFolder);
        }
        APIHelper.strSaveName = 0;

        objMenu.SetActive(true);
        cd.SetActive(true);
    }

    /// <summary>
    /// 打开产品展示
    /// </summary>
    public void OpenProductShow()
    {
        ResetFun();
        objMenu.SetActive(true);
        cd.SetActive(true);
        objProductShow.GetComponent<ProductShow>().OpenFunction();
    }

    /// <summary>
    /// 打开户型定制
    /// </summary>
    public void OpenHouseCustomiz()
    {
        ResetFun();
        objMenu.SetActive(true);
        cd.SetActive(true);
        objHouseCustomize.GetComponent<HouseCustomize>().OpenFunction();
    }

    /// <summary>
    /// 打开铜材资料
    /// </summary>
    public void OpenTCInformation()
    {
        ResetFun();
        objMenu.SetActive(true);
        cd.SetActive(true);
        objTCInformation.GetComponent<TCInformation>().OpenFunction();
    }

    /// <summary>
    /// 打开企业文化
    /// </summary>
    public void OpenCompanyCulture()
    {
        ResetFun();
        objMenu.SetActive(true);
        cd.SetActive(true);
        objCompanyCulture.GetComponent<CompanyCultureControl>().OpenFunction();
    }

    /// <summary>
    /// 打开系统设置
    /// </summary>
    public void OpenSetting()
    {
            // Settings, local products and the calculator act as overlays. Each opener hides the
            // other two but skips ResetFun, so the current main panel stays as it is.
            objBdcp.SetActive(false);
            objCalculator.SetActive(false);
            objSetting.GetComponent<SettingControl>().OpenFunction();
    }
    /// <summary>
    /// 打开本地产品
    /// </summary>
    public void OpenBdcp()
    {
       
        objCalculator.SetActive(false);
        objSetting.SetActive(false);
        objBdcp.GetComponent<LocalProduct>().OpenBdcp();
    }
    /// <summary>
    /// 打开计算器
    /// </summary>
    public void OpenCalculator()
    {
        objSetting.SetActive(false);
        objBdcp.SetActive(false);
        objCalculator.GetComponent<Calculator>().Openjsq();
    }
    /// <summary>
    /// 退出系统
    /// </summary>
    public void QuitLogin()
    {
        // Routes through the confirmation overload; the answer arrives at QuitAffirmLogin on this
        // object.
        OpenHint("QUIT_AFFIRM", this.gameObject, "QuitAffirmLogin");
    }
    /// <summary>
    /// 是否退出系统
    /// </summary>
    /// <param name="value"></param>
    public void QuitAffirmLogin(bool value)
    {
        // Only a confirmed quit clears the stored current user and returns to the login window;
        // declining changes nothing.
        if (value)
        {
            CommFuns.SetCurUser(string.Empty, string.Empty);
            ResetFun();
            ResetModule();
            OpenLoginWindow();
        }
    }

   /// <summary>
   /// 屏幕恢复自动旋转
   /// </summary>
   /// <param name="value"></param>
   /// <returns></returns>
    private IEnumerator WaitTime(float value)
    {

        yield return new WaitForSeconds(value);
        Screen.orientation = ScreenOrientation.AutoRotation;
    }
}
