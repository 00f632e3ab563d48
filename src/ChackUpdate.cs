/*
 * Checks a server for a newer app build and for newer versions of a series of profile files, saves
 * changed files into the writable data folder, and reports the results through hint windows and
 * two badge objects. Public entry points come in manual and automatic pairs. They set the shared
 * flags isAuto and isWindowShow, which decide whether results and errors are shown. The resource
 * check is a chain of asynchronous steps, each started from the callback of the one before, so
 * their order is fixed and ends with a walk over each company's product profile. Steps that report
 * a change set isHaveResourceUpdate and add a line to strResourceUpdateInfo, and the final step
 * turns these into the summary window.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using FenmeLix;

/// <summary>
/// The hint windows are given gameObject together with the names UpdateSoftWare and UpdateResource,
/// the two public methods below that take the user's bool answer.
/// </summary>
public class ChackUpdate : MonoBehaviour {

    /// <summary>
    /// Badge for pending resource updates. Start turns it on when the ResourceUpdate preference key
    /// exists, and ChackResourceUpdateFinish turns it on whenever a check finds changes.
    /// </summary>
    public GameObject objUpdateResourceHint;
    /// <summary>
    /// Badge for a newer app build. Start turns it on when the SoftwareUpdate key exists, and
    /// ChackSoftWareUpdate turns it on for update types 1 and 2.
    /// </summary>
    public GameObject objUpdateSoftwareHint;

    /// <summary>
    /// Set by any step that reports a change. ChackResourceUpdateFinish reads it to choose between
    /// the summary window and the "newest" hint. Both resource entry points clear it first, so
    /// results from an earlier run are not carried over.
    /// </summary>
    private bool isHaveResourceUpdate = false; //是否有资源需要更新
    /// <summary>
    /// Set true by ChackHint and ChackHelpVideo and cleared only in ChackResourceUpdateFinish, so a
    /// chain that stops on an error leaves it true.
    /// </summary>
    private bool isStartResourceUpdate = false;     //开始资源更新
    private bool isHaveSoftwareUpdate;           //是否有软件需要升级
    /// <summary>
    /// Summary text built up during one resource check, one entry per reported item, and shown by
    /// OpenHintResources at the end.
    /// </summary>
    private string strResourceUpdateInfo = string.Empty;
    /// <summary>
    /// Release notes and download address, filled through ref by ParseSoftwareUpdates.
    /// UpdateSoftWare opens whatever URL the most recent software check stored.
    /// </summary>
    private string strSoftwareUpdateInfo = string.Empty;
    private string strUrlSoftwareUpdate = string.Empty;
    /// <summary>
    /// Whether result windows may open. Start sets it from whether the AutoUpdateHint key exists.
    /// The manual entry points force it true, and the automatic ones leave it as it is.
    /// </summary>
    private bool isWindowShow;
    /// <summary>
    /// True for automatic checks, which stay silent about errors and "already newest" results. The
    /// manual entry points set it false and AutoChackResource sets it true. AutoChackSoftWare does
    /// not touch it, so after a manual check a later automatic software check keeps the manual
    /// behaviour.
    /// </summary>
    private bool isAuto = true;

    // chack profile path
    private class ChackUpdateProfileClass
    {
        /// <summary>
        /// Profile name sent to GetProfileVer. ChackProduct fills it with a company number.
        /// </summary>
        public string path;
        /// <summary>
        /// Type code sent to GetProfileVer as a string. ChackProduct always uses 0.
        /// </summary>
        public int type;

        public ChackUpdateProfileClass(string pathValue, int typeValue)
        {
            path = pathValue;
            type = typeValue;
        }

    }
    /// <summary>
    /// Work list walked by index in ChackResourceUpdate. ChackProduct clears and refills it at the
    /// start of that stage, so repeated checks do not pile up entries.
    /// </summary>
    private List<ChackUpdateProfileClass> allListChackProfile = new List<ChackUpdateProfileClass>();

    /// <summary>
    /// Restores state kept between launches. The AutoUpdateHint, ResourceUpdate and SoftwareUpdate
    /// keys are only tested for presence; their stored values are never read.
    /// </summary>
    void Start()
    {
        if (PlayerPrefs.HasKey("AutoUpdateHint"))
        {
            isWindowShow = true;
        }
        else
        {
            Debug.Log("-------------isWindowShow is false");
            isWindowShow = false;
        }

        if (PlayerPrefs.HasKey("ResourceUpdate"))
        {
            objUpdateResourceHint.SetActive(true);
        }
        if (PlayerPrefs.HasKey("SoftwareUpdate"))
        {
            objUpdateSoftwareHint.SetActive(true);
        }
        // Disabling the component only stops Unity's per-frame Update calls. Coroutines started
        // with StartCoroutine keep running, so the check chains work whatever this flag is.
        enabled = false;
        strResourceUpdateInfo = string.Empty;
    }

    // 下载更新软件
    public void ChackSoftWare()
    {
        // Manual software check. It forces windows on and isAuto off so that "newest" and error
        // hints appear, then starts the request.
        enabled = true;
        isWindowShow = true;
        isAuto = false;
        isHaveSoftwareUpdate = false;
        ChackSoftWareUpdate();
    }

    // 自动更新软件接口
    public void AutoChackSoftWare()
    {
        // Automatic software check. It runs only when a session ID is present and otherwise
        // returns without any message. It also empties strResourceUpdateInfo before starting.
        enabled = true;
        isHaveSoftwareUpdate = false;
        if(UserHelper.instance.sessionID != string.Empty)
        {
            strResourceUpdateInfo = string.Empty;
            ChackSoftWareUpdate();
        }
       
    }
    private void ChackSoftWareUpdate()
    {
        // Both start at -2. If ParseSoftwareUpdates leaves the state unset, it falls to the
        // default branch, which shows the "newest" hint only for manual checks.
        int _nState = -2;
        int _updateType = -2;
        // The request sends the app version number and code. The callback receives the reply, or
        // null, and runs after this method has already returned.
        StartCoroutine(UserHelper.instance.SoftwareUpdates(APIHelper.apiSoftwareVerNum, APIHelper.apiSoftwareCode, (value) =>
        {
            // The loading screen is closed first, whatever the reply turns out to be.
            MasterControl.LoadingFinish();
            if (value != null)
            {
                // The notes and URL go into fields rather than locals so UpdateSoftWare can still
                // use the URL when the user confirms later.
                UserHelper.instance.ParseSoftwareUpdates(value, ref _nState, ref _updateType, ref strSoftwareUpdateInfo, ref strUrlSoftwareUpdate);

                switch (_nState)
                {
                    case 0:
                        // Type 0 shows SOFTWARE_IS_NEWEST even in automatic mode. Type 1 opens the
                        // optional window and type 2 the forced one; both light the badge, but a
                        // window appears only when isWindowShow is true. Any other type reports
                        // SERVER_RETURN_ERROR.
                        switch (_updateType)
                        {
                            case 0:
                                MasterControl.OpenHint("SOFTWARE_IS_NEWEST");
                                break;
                            case 1:
                                objUpdateSoftwareHint.SetActive(true);
                                if (isWindowShow)
                                {
                                    MasterControl.OpenHintSoftware(strSoftwareUpdateInfo, gameObject, "UpdateSoftWare");
                                }
                                break;
                            case 2:
                                objUpdateSoftwareHint.SetActive(true);
                                if (isWindowShow)
                                {
                                    MasterControl.OpenHintSoftwareForce(strSoftwareUpdateInfo, gameObject, "UpdateSoftWare");
                                }
                                break;
                            default:
                                MasterControl.OpenHint("SERVER_RETURN_ERROR");
                                break;
                        }
                        break;
                    // Any non-zero state ends silently for automatic checks and shows the "newest"
                    // hint for manual ones.
                    case 1:    // 无更新数据
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("SOFTWARE_IS_NEWEST");
                        }
                        break;
                    default:
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("SOFTWARE_IS_NEWEST");
                        }
                        break;
                }
            }
            else
            {
                // With no reply at all, only manual checks show CHACK_IS_ERROR.
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }
    // 点击检查软件是否需要更新
    public void UpdateSoftWare(bool value)
    {
        // Receives the answer from the software window. On true, the SoftwareUpdate key is deleted
        // so Start will not light the badge on the next launch, and the stored URL is opened with
        // Application.OpenURL. False does nothing.
        if (value)
        {
            PlayerPrefs.DeleteKey("SoftwareUpdate");
            Application.OpenURL(strUrlSoftwareUpdate);
        }
        else
        {
            return;
        }
    }

    //资源

    public void ChackResource()
    {
        // Manual resource check: windows on, isAuto off, update flag cleared, and the loading
        // screen started. Every way the chain can end calls LoadingFinish to close that screen
        // again.
        enabled = true;
        isWindowShow = true;
        isAuto = false;
        isHaveResourceUpdate = false;
        MasterControl.StartAllLoading();
        // With a session ID the chain starts at once. Otherwise it logs in again with the user
        // name and password kept in PlayerPrefs, and starts the chain only when ParseLogIn reports
        // state 0.
        if (UserHelper.instance.sessionID != string.Empty)
        {
            strResourceUpdateInfo = string.Empty;
            ChackHint();
        }
        else
        {
            Debug.Log("更新检查1");
            StartCoroutine(UserHelper.instance.LogInLimit(PlayerPrefs.GetString("UserName"), PlayerPrefs.GetString("UserPasswork"), (data) =>
            {
                if (data != null)
                {
                    // Starts at 2, so a reply that ParseLogIn does not set a state for ends in
                    // SYSTEM_ERROR.
                    int _nState = 2;
                    // ParseLogIn writes the parsed user straight into UserHelper.instance.curUser
                    // through ref.
                    UserHelper.instance.ParseLogIn(data, ref _nState, ref UserHelper.instance.curUser);
                    switch (_nState)
                    {
                        case 0:
                            Debug.Log("Login in Sucess");
                            ChackHint();
                            break;
                        case 1:
                            MasterControl.LoadingFinish();
                            MasterControl.OpenHint("LOGIN_VERIFY");
                            break;
                        default:
                            MasterControl.LoadingFinish();
                            MasterControl.OpenHint("SYSTEM_ERROR");
                            break;
                    }
                }
                else
                {
                    // At this point, before the chain starts, a missing reply shows NETWORK_ERROR
                    // instead of the CHACK_IS_ERROR used by later steps.
                    MasterControl.LoadingFinish();
                    MasterControl.OpenHint("NETWORK_ERROR");
                }

            }));
        }
    }

    // 自动更新资源接口
    public void AutoChackResource()
    {
        // Automatic resource check. isAuto hides "newest" and error hints. isWindowShow keeps its
        // value, so the summary window opens only if Start found the AutoUpdateHint key or an
        // earlier manual check set it. Without a session nothing runs and no loading screen is
        // involved.
        enabled = true;
        isHaveResourceUpdate = false;
        isAuto = true;
        if (UserHelper.instance.sessionID != string.Empty)
        {
            strResourceUpdateInfo = string.Empty;
            ChackHint();
        }

    }

    // 检查提示信息
    private void ChackHint()
    {
        // First step of the resource chain. Each step follows the same pattern: ask GetProfileVer
        // for the server version of one profile, rebuild the reply as XML for ParseGetProfileVer,
        // compare it with the local root version, download only if the server is newer, then call
        // the next step on the success path.
        isStartResourceUpdate = true;
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileHints, (value) =>
        {
            if (value != null)
            {
                Debug.Log(value);
                // The reply is split on '@' into status, message and version. Fewer than three
                // parts throws IndexOutOfRangeException, and a non-numeric status throws
                // FormatException from Int32.Parse, both inside this callback.
                string[] s = value.Split(new char[] { '@' });
                // The status is inverted to the parser's convention: 1 becomes 0, the success case
                // below, and anything else becomes 1. For example, the reply "1@text@7" becomes
                // status 0, message "text" and version 7.
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                // The same ParseGetProfileVer reads this small XML document. If parsing does not
                // set _nState, it keeps its start value of 2 and lands in the default branch.
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        // The comparison is strict, so an equal or older server version skips the
                        // download and moves straight to the next step. A newer hints file is
                        // applied at once and adds nothing to the summary.
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileHints))
                        {
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileHints, (data) =>
                            {
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strProfileHints, data);
                                // The file is reloaded right after saving, so GlobalData holds the
                                // new hints before the next step runs.
                                GlobalData.ReadHints(APIHelper.strProfileHints);

                                ChackHelpVideo();
                            }));
                        }
                        else
                        {
                            ChackHelpVideo();
                        }
                        break;
                    // Both failure branches close the loading screen and show CHACK_IS_ERROR only
                    // for manual checks. They do not call the next step, so the chain ends here
                    // and ChackResourceUpdateFinish never runs.
                    case 1: //err
                        MasterControl.LoadingFinish();
                        Debug.Log("检查更新出错!" + APIHelper.strProfileHints);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }

    // 检查教学视频信息
    private void ChackHelpVideo()
    {
        // Checks the help video profile the same way. A newer file is saved and reloaded with
        // ReadHelpVideo, then the chain moves on to the common scenes whether or not anything was
        // downloaded.
        isStartResourceUpdate = true;
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strHelpVideo, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strHelpVideo))
                        {
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strHelpVideo, (data) =>
                            {
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strHelpVideo, data);
                                GlobalData.ReadHelpVideo(APIHelper.strHelpVideo);

                                ChackCommonScenes();
                            }));
                        }
                        else
                        {
                            ChackCommonScenes();
                        }
                        break;
                    case 1: //err
                        MasterControl.LoadingFinish();
                        Debug.Log("检查更新出错!" + APIHelper.strHelpVideo);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                // A null reply closes the loading screen and, for a manual check, shows the error,
                // as in the other steps.
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }


    // 检查下载区域及
    private void ChackCommonScenes()
    {
        // Fetches the full list of common scenes when the server's version is newer. The list is
        // not parsed here; ChackUpdateCommonScenes reads it next, on both the download and the
        // skip path.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileAllCommonScenes, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileAllCommonScenes))
                        {
                            // 下载区域文件信息
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileAllCommonScenes, (data) =>
                            {
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strProfileAllCommonScenes, data);

                                ChackUpdateCommonScenes();
                            }));
                        }
                        else
                        {
                            ChackUpdateCommonScenes();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileHints);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }
    // 更新检查区域信息
    private void ChackUpdateCommonScenes()
    {
        // Counts local scenes that are behind the server. Both lists are re-read from disk: the
        // downloaded profile into _listCommonScenes and the local profile into listCommonScenes.
        int changedSceneCount = 0;
        GlobalData.ReadCommonScenes(APIHelper.strProfileAllCommonScenes, ref GlobalData._listCommonScenes);
        GlobalData.ReadCommonScenes(APIHelper.strProfileCommonScenes, ref GlobalData.listCommonScenes);
        foreach (CommonScenesStruct localScene in GlobalData.listCommonScenes)
        {
            foreach (CommonScenesStruct serverScene in GlobalData._listCommonScenes)
            {
                // Scenes are matched by ID, and the inner loop stops at the first match. Local
                // scenes missing from the server list, and server-only scenes, are not counted.
                // Example: local A v1 and B v2 against server A v3, B v2 and C v1 gives a count of
                // 1.
                if (localScene.ID == serverScene.ID)
                {
                    if (localScene.Ver < serverScene.Ver)
                    {
                        changedSceneCount++;
                    }
                    break;
                }
            }
        }

        if (changedSceneCount > 0)
        {
            isHaveResourceUpdate = true;
            // Only the count is reported; this step downloads no scene data.
            strResourceUpdateInfo += "- 本地有" + changedSceneCount + "个场景资源需要更新!";
        }
        // 判断是否需要更新应用启动画面
        ChackAdUpdata();
    }

    //检查启动页面
    private void ChackAdUpdata()
    {
        // The current launch profile is loaded first, so the old image path in listLaunch is known
        // before anything is replaced.
        GlobalData.ReadLaunchInfo(APIHelper.strProfileLaunchFile, ref GlobalData.listLaunch);
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        // The launch profile is replaced in two stages: the new profile and image are saved first,
        // then the new profile takes over the main file name.
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileLaunchFile, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileLaunchFile))
                        {
                            // 下载启动页面文件信息
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileLaunchFile, (data) =>
                            {
                                //保存XML文件
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._strProfileLaunchFile, data);
                                // The new profile is saved under the underscore name and parsed
                                // into _listLaunch. The current profile and listLaunch stay in
                                // place until the new image arrives.
                                GlobalData.ReadLaunchInfo(APIHelper._strProfileLaunchFile, ref GlobalData._listLaunch);
                                // IsPathInsideWriteFolder rejects empty, rooted, colon-containing
                                // or ".." paths, so an entry can only name a file under
                                // outerWritePath. If there is no usable entry, the new profile
                                // stays under the temporary name. Either way, the chain moves on
                                // to ChackCompanyInfo without waiting for the image.
                                if (GlobalData._listLaunch.Count > 0 && IsPathInsideWriteFolder(GlobalData._listLaunch[0].Path))
                                {
                                    // 下载图片
                                    StartCoroutine(LoadData(APIHelper.APIProfileURL + GlobalData._listLaunch[0].Path, (data1) =>
                                    {
                                        // Runs only after the new image has downloaded. The old
                                        // image is deleted first if its path passes the same
                                        // check.
                                        if (GlobalData.listLaunch.Count > 0 && IsPathInsideWriteFolder(GlobalData.listLaunch[0].Path))
                                        {
                                            CommFuns.DeleteFile(GlobalData.outerWritePath + GlobalData.listLaunch[0].Path);
                                        }
                                        CommFuns.SaveFile(GlobalData.outerWritePath + GlobalData._listLaunch[0].Path, data1);
                                        // File.Move throws IOException when the target already
                                        // exists, so the current profile is deleted first. The
                                        // move then makes the downloaded profile the one read on
                                        // the next run.
                                        CommFuns.DeleteFile(GlobalData.outerWritePath + APIHelper.strProfileLaunchFile);
                                        File.Move(GlobalData.outerWritePath + APIHelper._strProfileLaunchFile, GlobalData.outerWritePath + APIHelper.strProfileLaunchFile);
                                    }));
                                }
                                // 检查企业信息
                                ChackCompanyInfo();
                            }));
                        }
                        else
                        {
                            // When the profile is not newer but the current launch image is
                            // missing from disk, the image is fetched again in the background. The
                            // chain continues without waiting for it.
                            if (GlobalData.listLaunch.Count > 0 && IsPathInsideWriteFolder(GlobalData.listLaunch[0].Path))
                            {
                                if(!File.Exists(GlobalData.outerWritePath+GlobalData.listLaunch[0].Path))
                                {
                                    StartCoroutine(LoadData(APIHelper.APIProfileURL + GlobalData.listLaunch[0].Path, (data2) =>
                                    {
                                        CommFuns.SaveFile(GlobalData.outerWritePath + GlobalData.listLaunch[0].Path, data2);
                                    }));
                                }
                            }
                            // 检查企业信息
                            ChackCompanyInfo();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileLaunchFile);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                // A missing reply does not stop the chain here: it skips the launch image and goes
                // on to the company info.
                ChackCompanyInfo();
            }
        }));
    }


    //企业信息
    // 检查企业信息
    private void ChackCompanyInfo()
    {
        // Checks the company info profile. A newer file is saved under the underscore name, parsed
        // into _listCompanyInfo, and reported using the message from the version reply.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileAllCompanyInfo, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileAllCompanyInfo))
                        {
                            // 下载企业信息文件
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyInfo, (data) =>
                            {
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo, data);
                                GlobalData.ReadCompanyInfo(APIHelper._strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
                                isHaveResourceUpdate = true;
                                // Each reported item adds " - ", the server's message and a
                                // newline.
                                strResourceUpdateInfo = strResourceUpdateInfo + " - " + _msg+"\n";
                                // ChackCompanyInfo1 then sends the same request again and compares
                                // with the same local root version.
                                ChackCompanyInfo1();
                            }));
                        }
                        else
                        {
                            ChackCompanyInfo1();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileAllCompanyInfo);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }
    //企业信息配置
    private void ChackCompanyInfo1()
    {
        // Repeats the company info check with the same request, file names and lists, then moves
        // on to the company culture.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileAllCompanyInfo, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileAllCompanyInfo))
                        {
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyInfo, (data) =>
                            {
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo, data);
                                GlobalData.ReadCompanyInfo(APIHelper._strProfileAllCompanyInfo, ref GlobalData._listCompanyInfo);
                                isHaveResourceUpdate = true;
                                strResourceUpdateInfo = strResourceUpdateInfo + " - " + _msg + "\n";
                                ChackCompanyCulture();
                            }));
                        }
                        else
                        {
                            ChackCompanyCulture();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileAllCompanyInfo);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }



    //企业文化
    private void ChackCompanyCulture()
    {
        // Starts at 10, so a reply that ParseGetProfileVer does not set a state for falls to the
        // default branch.
        int _nState = 10;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileAllCompanyCulture, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success    企业文化在server有更改
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileAllCompanyCulture))
                        {
                            // 下载企业文化的信息
                            Debug.Log("加载企业文化配置文件=" + APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyCulture);
                            // The newer culture list is saved under the underscore name and parsed
                            // into _listCompanyCulture. Unlike company info, nothing is added to
                            // the summary.
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileAllCompanyCulture, (data) =>
                            {
                                // 添加文件信息
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyCulture, data);
                                // 跟新改版本资源以后的文件配置信息
                                GlobalData.ReadCompanyInfo(APIHelper._strProfileAllCompanyCulture, ref GlobalData._listCompanyCulture);
                                ChackCustomizeScenes();
                            }));
                        }
                        else
                        {
                            ChackCustomizeScenes();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileCompanyCulture);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }

    // 检查房型等信息
    private void ChackCustomizeScenes()
    {
        // Fetches the full customize profile when the server's version is newer, then
        // ChackUpdateCustomizeScenes compares it with the local one.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileAllCustomizeScenes, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileAllCustomizeScenes))
                        {
                            // 下载定制文件信息
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileAllCustomizeScenes, (data) =>
                            {
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strProfileAllCustomizeScenes, data);

                                ChackUpdateCustomizeScenes();
                            }));
                        }
                        else
                        {
                            ChackUpdateCustomizeScenes();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileHints);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }
    // 更新检查定制信息
    private void ChackUpdateCustomizeScenes()
    {
        // Reads the build, house and scene lists from the downloaded profile into the underscore
        // lists and from the local profile into the plain lists. Only the house lists are
        // compared.
        int changedHouseCount = 0;
        GlobalData.ReadCustomizeScenes(APIHelper.strProfileAllCustomizeScenes, ref GlobalData._listBuildCustomize, ref GlobalData._listHouseCustomize, ref GlobalData._listScenesCustomize);
        GlobalData.ReadCustomizeScenes(APIHelper.strProfileCustomizeScenes, ref GlobalData.listBuildCustomize, ref GlobalData.listHouseCustomize, ref GlobalData.listScenesCustomize);
        foreach (HouseCustomizeStruct localHouse in GlobalData.listHouseCustomize)
        {
            foreach (HouseCustomizeStruct serverHouse in GlobalData._listHouseCustomize)
            {
                // Houses must match on both ID and BuildID, so two entries with the same ID under
                // different builds are compared separately. The first match ends the inner loop,
                // and unmatched local houses are not counted.
                if (localHouse.ID == serverHouse.ID && localHouse.BuildID == serverHouse.BuildID)
                {
                    if (localHouse.Ver < serverHouse.Ver)
                    {
                        changedHouseCount++;
                    }
                    break;
                }
            }
        }

        if (changedHouseCount > 0)
        {
            isHaveResourceUpdate = true;
            strResourceUpdateInfo += "- 本地有" + changedHouseCount + "个户型资源需要更新!\n";
        }
        // 判断是否需要更新行业类别
        ChackIndustryTypes();
    }

    //检查行业类别
    private void ChackIndustryTypes()
    {
        // Industry types are applied at once: the same downloaded bytes are written under both the
        // All and the local profile names, and both lists are reloaded. Nothing is left pending,
        // so nothing is reported.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfileAllIndustryTypes, (value) =>
        {
            if (value != null)
            {
                Debug.Log(value);
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfileAllIndustryTypes))
                        {
                            // 下载行业类别的文件信息
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfileAllIndustryTypes, (data) =>
                            {
                                // 添加行业类别文件信息
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strProfileAllIndustryTypes, data);
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.strProfileIndustryTypes, data);
                                // 跟新改版本资源以后的行业类别配置信息
                                GlobalData.ReadIndustryTypes(APIHelper.strProfileAllIndustryTypes, ref GlobalData._listIndustryTypes);
                                GlobalData.ReadIndustryTypes(APIHelper.strProfileIndustryTypes, ref GlobalData.listIndustryTypes);

                                ChackPaves();
                            }));
                        }
                        else
                        {
                            ChackPaves();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileAllIndustryTypes);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }

    // 检查铺贴模式
    private void ChackPaves()
    {
        // A newer paving profile is saved under the underscore name and reported. Its summary
        // entry starts with "2 - " instead of " - ".
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfilePaves, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfilePaves))
                        {
                            // 下载铺贴模式的文件信息
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfilePaves, (data) =>
                            {
                                // 保存铺贴模式文件信息
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._strProfilePaves, data);
                                isHaveResourceUpdate = true;
                                strResourceUpdateInfo = strResourceUpdateInfo + "2 - " + _msg + "\n";
                                ChackPromotion();
                            }));
                        }
                        else {
                            ChackPromotion();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileAllIndustryTypes);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }


    // 检查促销信息
    private void ChackPromotion()
    {
        // A newer promotion profile is saved under the underscore name and reported with " - " and
        // the server's message, then the chain goes on to the culture of the first company.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.strProfilePromotion, (value) =>
        {
            if (value != null)
            {
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.strProfilePromotion))
                        {
                            // 下载促销的文件信息
                            StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.strProfilePromotion, (data) =>
                            {
                                // 保存促销文件信息
                                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._strProfilePromotion, data);
                                isHaveResourceUpdate = true;
                                strResourceUpdateInfo = strResourceUpdateInfo + " - " + _msg + "\n";
                                ChackCulture();
                            }));
                        }
                        else
                        {
                            ChackCulture();
                        }
                        break;
                    case 1: //err
                        Debug.Log("检查更新出错!" + APIHelper.strProfileAllIndustryTypes);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }

    //检查文化
    private void ChackCulture()
    {
        // Uses the first entry of the local culture list. Its CompanyNum gives the profile path
        // through GetCompanyCultureProfilePath. If the list is empty, the step is skipped and the
        // chain goes straight to the products.
        GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyCulture, ref GlobalData.listCompanyCulture);
        if (GlobalData.listCompanyCulture.Count > 0)
        {
            // Starts at 3, so a reply that ParseGetProfileVer does not set a state for falls to
            // the default branch.
            int _nState = 3;
            int _VerNum = 0;
            string _msg = string.Empty;
            StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "1", APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum), (value) =>
            {
                if (value != null)
                {
                    string[] s = value.Split(new char[] { '@' });
                    int a = System.Int32.Parse(s[0]);
                    if (1 == a)
                    {
                        a = 0;
                    }
                    else
                    {
                        a = 1;
                    }
                    value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                    UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                    switch (_nState)
                    {
                        case 0: //success
                            // The path is rebuilt from the first entry each time it is needed. The
                            // download is saved under the path from _GetCompanyCultureProfilePath
                            // and reported in the summary.
                            if (_VerNum > CommFuns.GetProfileRootVer(APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum)))
                            {
                                // 下载企业文化的文件信息
                                StartCoroutine(LoadData(APIHelper.APIProfileURL + APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum), (data) =>
                                {
                                    // 保存企业文化文件信息
                                    CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum), data);
                                    isHaveResourceUpdate = true;
                                    strResourceUpdateInfo = strResourceUpdateInfo + " - " + _msg + "\n";
                                    ChackProduct();
                                }));
                            }
                            else
                            {
                                ChackProduct();
                            }
                            break;
                        case 1: //err
                            Debug.Log("检查更新出错!" + APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum));
                            if (!isAuto)
                            {
                                MasterControl.OpenHint("CHACK_IS_ERROR");
                            }
                            MasterControl.LoadingFinish();
                            break;
                        default: // null
                            MasterControl.LoadingFinish();
                            if (!isAuto)
                            {
                                MasterControl.OpenHint("CHACK_IS_ERROR");
                            }
                            break;
                    }
                }
                else
                {
                    MasterControl.LoadingFinish();
                    if (!isAuto)
                    {
                        MasterControl.OpenHint("CHACK_IS_ERROR");
                    }
                }
            }));
        }
        else
        {
            //文化不存在
            ChackProduct();
        }
    }

    // 检查产品信息
    private void ChackProduct()
    {
        // Turns each company in the local company info into an entry to check, with CompanyNum as
        // the path and type 0.
        GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyInfo, ref GlobalData.listCompanyInfo);
        allListChackProfile.Clear();
        for (int i = 0; i < GlobalData.listCompanyInfo.Count; i++)
        {
            allListChackProfile.Add(new ChackUpdateProfileClass(GlobalData.listCompanyInfo[i].CompanyNum, 0));
        }
        // 配置控制流程函数
        ChackResourceUpdate(0);
    }

    // 资源更新流程函数
    private void ChackResourceUpdate(int i)
    {
        // Recursion driven by the index: each successful reply calls this method again with i + 1,
        // and the call past the last entry ends the check. With three companies it runs for 0, 1
        // and 2, then calls ChackResourceUpdateFinish at 3. With none, it finishes at once.
        if (i >= allListChackProfile.Count)
        {
            ChackResourceUpdateFinish();
            return;
        }
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        // The type field goes out as a string, "0" for every company.
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, allListChackProfile[i].type.ToString(), allListChackProfile[i].path, (value) =>
        {
            if (value != null)
            {
                Debug.Log(value + "===00000000000000000");
                string[] s = value.Split(new char[] { '@' });
                int a = System.Int32.Parse(s[0]);
                if (1 == a)
                {
                    a = 0;
                }
                else
                {
                    a = 1;
                }
                value = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + "<root>" + "<status>" + a + "</status>" + "<msg>" + s[1] + "</msg>" + "<ver>" + s[2] + "</ver>" + "</root>";
                UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                switch (_nState)
                {
                    case 0: //success
                        // This step only compares. The server version is checked against the local
                        // product profile named by GetProductProfilePath, and a newer one is
                        // reported, but nothing is downloaded here.
                        if (_VerNum > CommFuns.GetProfileRootVer(CommFuns.GetProductProfilePath(allListChackProfile[i].path)))
                        {
                            Debug.Log("111111------------=" + _msg + "   " + _VerNum + "  " + i);
                            isHaveResourceUpdate = true;
                            strResourceUpdateInfo = strResourceUpdateInfo + " - " + _msg + "\n";
                        }
                        // The next request starts from inside this callback, so the companies are
                        // checked one at a time, in list order.
                        ChackResourceUpdate(++i);
                        break;
                    // A failure stops the walk, skipping the remaining companies and the summary.
                    case 1: //err
                        Debug.Log("检查更新出错!" + allListChackProfile[i].path);
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        MasterControl.LoadingFinish();
                        break;
                    default: // null
                        MasterControl.LoadingFinish();
                        if (!isAuto)
                        {
                            MasterControl.OpenHint("CHACK_IS_ERROR");
                        }
                        break;
                }
            }
            else
            {
                MasterControl.LoadingFinish();
                if (!isAuto)
                {
                    MasterControl.OpenHint("CHACK_IS_ERROR");
                }
            }
        }));
    }
    // 资源更新流程函数 结束函数
    private void ChackResourceUpdateFinish()
    {
        // Reached only when every step succeeded. With no change, RESOURCE_IS_NEWEST appears only
        // for a manual check that allows windows. With a change, the badge is always lit and the
        // summary window opens when isWindowShow is true.
        isStartResourceUpdate = false;
        // 弹出更新提示框
        if (!isHaveResourceUpdate)
        {
            // 提示没有资源需要更新
            if (isWindowShow && !isAuto)
            {
                MasterControl.OpenHint("RESOURCE_IS_NEWEST");
            }
        }
        else
        {
            objUpdateResourceHint.SetActive(true);
            if (isWindowShow)
            {
                MasterControl.OpenHintResources(strResourceUpdateInfo, gameObject, "UpdateResource");
            }
        }
        // Closes the loading screen opened by ChackResource; automatic runs call it too.
        MasterControl.LoadingFinish();
    }

    // 点击是否更新资源或者监测资源
    public void UpdateResource(bool value)
    {
        // Handles the answer from the summary window. True opens the update download screen, and
        // the component ends up disabled either way.
        enabled = false;
        if (value)
        {
            MasterControl.OpenUpdateDataDown();
            enabled = false;
        }
        else
        {
            enabled = false;
        }
    }

    private static bool IsPathInsideWriteFolder(string relativePath)
    {
        // Checks a relative path taken from a profile before it is joined to outerWritePath.
        // "img/a.png" passes, while "img/../a.png", "C:x", rooted paths and empty strings fail.
        if (string.IsNullOrEmpty(relativePath) || Path.IsPathRooted(relativePath) || relativePath.IndexOf(':') >= 0)
        {
            return false;
        }
        // Splitting on both separators finds ".." in paths written with either slash. A part such
        // as "..." or "a..b" is still accepted.
        foreach (string part in relativePath.Split(new char[] { '/', '\\' }))
        {
            if (part == "..")
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Downloads url and passes the bytes to cb; on an error cb is never called, so the chain
    /// waiting on it stops there, closing the loading screen as the steps' error branches do.
    /// </summary>
    private IEnumerator LoadData(string url, Action<byte[]> cb)
    {
    	// A URL whose last or second-to-last character is '/' skips the request and passes null to
    	// cb at once, so an empty profile path appended to a base ending in '/' takes this route.
    	// A URL shorter than two characters makes Substring throw ArgumentOutOfRangeException.
    	if(url.Substring(url.Length-2,2).Contains("/"))
    	{
            cb(null);
            yield break;
        }
    	// WWW is Unity's request class, and yielding it suspends the coroutine until the download
    	// finishes or fails.
    	WWW www = new WWW (url);
        yield return www;
        Debug.Log("加载!" + url);
        // An empty or null error string counts as success, and the downloaded bytes are handed to
        // cb.
        if (string.IsNullOrEmpty(www.error))
        {
            cb(www.bytes);
        }
        else
        {
            Debug.Log(www.error);
            MasterControl.LoadingFinish();
            if (!isAuto)
            {
                MasterControl.OpenHint("CHACK_IS_ERROR");
            }
        }
        // The request is disposed after cb returns, on both the success and the failure path.
        www.Dispose();
        www = null;
    }

    /// <summary>
    /// Empty, so the enabled flag set by the entry points has no effect on anything this class does
    /// each frame.
    /// </summary>
    void Update()
    {
    }
}
