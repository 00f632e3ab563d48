/*
 * Brings locally stored data up to date in a fixed chain of stages: common scenes, company info,
 * each company's products, company culture info, culture albums, customized scenes, paves and
 * promotions, and then the home page opens. Each stage compares a current profile or list against
 * an incoming copy, whose name or field carries a leading underscore, and queues downloads through
 * AddDownTask into the single shared DataDownTask component. If anything was queued, the stage
 * subscribes its own finish handler to TackFinishEvent and starts the batch; if not, it commits at
 * once. Committing means either copying a root version number or deleting the current profile file
 * and moving the incoming one into its place, and then the next stage is called.
 * OpenUpdateDataDown must run first, because it attaches the DataDownTask that every stage and
 * Update read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;

using System.Collections.Generic;
using LitJson;
using System.Xml.Serialization;
using System.IO;

using FenmeLix;

/// <summary>
/// Stages are chained through callbacks and coroutines, not a loop, so each check method returns
/// before its downloads finish and the next stage is reached only from a finish handler or a commit
/// branch.
/// </summary>
public class UpdateDataDown : MonoBehaviour
{
	/// <summary>
	/// Hint object that LoadHomePage hides before the home page opens.
	/// </summary>
	public GameObject objHint;
	/// <summary>
	/// Instance used only at the end of the chain to open the home page; hints and loading state go
	/// through static MasterControl calls.
	/// </summary>
	public MasterControl masterControl;

    /// <summary>
    /// Shows DataDownTask.showInfo whenever that text is not empty; see Update.
    /// </summary>
    public Text info;
    /// <summary>
    /// Holds the request of the latest LoadData call, which is used only for product profiles.
    /// </summary>
    private WWW www;
    /// <summary>
    /// Bound in Update to DataDownTask.AllProgress.
    /// </summary>
    public Slider AllProgress;
    /// <summary>
    /// Progress of the current file: Update feeds it from DataDownTask's request, and LoadData
    /// resets it to zero.
    /// </summary>
    public Slider Progress;
    /// <summary>
    /// One queue shared by every stage; each stage reads listDataTask.Count after queuing to choose
    /// between starting downloads and committing at once.
    /// </summary>
    private DataDownTask dataDownTask;
    /// <summary>
    /// Index into GlobalData.listCompanyInfo of the company in the product stage;
    /// ProductUpdateFinish and the no-download branch use it to find which profile to swap and
    /// which index comes next.
    /// </summary>
    private int intNowCompanyID;
    private int intAllDownload = 7;


    public void OpenUpdateDataDown()
    {
        // Activates the object before anything else, so Unity begins calling Update for progress
        // display.
        this.gameObject.SetActive(true);

        // Reuses an existing DataDownTask, so a restart through ContinueDownload does not attach a
        // second queue component.
        if ((dataDownTask = this.gameObject.GetComponent<DataDownTask>()) == null)
        {
            dataDownTask = this.gameObject.AddComponent<DataDownTask>();
        }

        // Fills the queue with any common-scene files that need downloading; the Count check below
        // decides which way the chain goes.
        ChackCommonScenes();
        if (dataDownTask.listDataTask.Count > 0)
        {
            dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(ScenesUpdateFinish);
            dataDownTask.StartDownData();
        }
        else
        {
            // Nothing to download, so the stored common-scenes root version is raised to the
            // all-scenes root version; this makes the comparison in ChackCommonScenes fail on the
            // next run.
            CommFuns.SetProfileRootVer(APIHelper.strProfileCommonScenes, CommFuns.GetProfileRootVer(APIHelper.strProfileAllCommonScenes));
            ChackCompanyInfo();
        }
    }

    void ChackCommonScenes()
    {
        Debug.Log(CommFuns.GetProfileRootVer(APIHelper.strProfileCommonScenes) + "////????" + CommFuns.GetProfileRootVer(APIHelper.strProfileAllCommonScenes));
        // Runs only when the common-scenes root version is lower than the all-scenes root version.
        // For example, 3 against 5 scans the scenes, while 5 against 5 queues nothing.
        if (CommFuns.GetProfileRootVer(APIHelper.strProfileCommonScenes) < CommFuns.GetProfileRootVer(APIHelper.strProfileAllCommonScenes))
        {
            // Outer loop over incoming scenes. An incoming scene whose ID has no match in
            // listCommonScenes queues nothing here.
            for (int i = 0; i < GlobalData._listCommonScenes.Count; i++)
            {
                for (int j = 0; j < GlobalData.listCommonScenes.Count; j++)
                {
                    if (GlobalData.listCommonScenes[j].ID == GlobalData._listCommonScenes[i].ID)
                    {
                        // A strictly newer incoming version queues both the scene file and its
                        // picture. For example, local Ver 2 against incoming Ver 3 queues both;
                        // equal versions queue nothing.
                        if (GlobalData.listCommonScenes[j].Ver < GlobalData._listCommonScenes[i].Ver)
                        {
                            AddDownTask(APIHelper.APIScenesURL, GlobalData._listCommonScenes[i].Path);
                            AddDownTask(APIHelper.APIScenesURL, GlobalData._listCommonScenes[i].ScenePic);
                        }
                       
                        // Only the first local entry with a matching ID is compared.
                        break;
                    }
                }
            }
        }
    }

    public void ScenesUpdateFinish()
    {
        // Removes this handler so that it runs for the common-scenes batch only, and not when
        // later stages start their own batches on the same queue.
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(ScenesUpdateFinish);

        // Writes every incoming scene that has a matching local ID into the common-scenes profile,
        // whether or not its version was newer. Unlike the check, this inner loop does not break,
        // so duplicate local IDs amend more than once.
        for (int i = 0; i < GlobalData._listCommonScenes.Count; i++)
        {
            for (int j = 0; j < GlobalData.listCommonScenes.Count; j++)
            {
                if (GlobalData.listCommonScenes[j].ID == GlobalData._listCommonScenes[i].ID)
                {
                    GlobalData.AmendCommonScenes(APIHelper.strProfileCommonScenes, GlobalData._listCommonScenes[i]);
                }
            }
        }

        // Marks common scenes as current only after the files arrived, then moves on to company
        // info.
        CommFuns.SetProfileRootVer(APIHelper.strProfileCommonScenes, CommFuns.GetProfileRootVer(APIHelper.strProfileAllCommonScenes));
        ChackCompanyInfo();
    }

    void ChackCompanyInfo()
    {
        // The company stage runs only when the incoming all-companies profile file exists;
        // otherwise it goes straight to products.
        if (File.Exists(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo))
        {
            // Walks the current companies. Any company whose ID is missing from the incoming list
            // is passed to DeleteCompanyInfo. Companies that exist only in the incoming list queue
            // nothing in this loop.
            for (int i = 0; i < GlobalData.listCompanyInfo.Count; i++)
            {
                bool isFound = false;
                for (int j = 0; j < GlobalData._listCompanyInfo.Count; j++)
                {
                    if (GlobalData.listCompanyInfo[i].ID == GlobalData._listCompanyInfo[j].ID)
                    {
                        isFound = true;
                        // Only a strictly newer incoming version queues a fresh logo.
                        if (GlobalData.listCompanyInfo[i].Ver < GlobalData._listCompanyInfo[j].Ver)
                        {
                            AddDownTask(APIHelper.APIProductURL, GlobalData._listCompanyInfo[j].LogoPicPath);
                        }
                        break;
                    }
                }

                if (!isFound)
                {
                    GlobalData.DeleteCompanyInfo(GlobalData.listCompanyInfo[i]);
                }
            }

            if (dataDownTask.listDataTask.Count > 0)
            {
                dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(CompanyInfoUpdateFinish);
                dataDownTask.StartDownData();
            }
            else
            {
                // The current file is deleted first because File.Move throws when the destination
                // exists. File.Delete does nothing when the file is absent, so a first run with no
                // current file still works.
                File.Delete(GlobalData.outerWritePath + APIHelper.strProfileAllCompanyInfo);
                File.Move(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo, GlobalData.outerWritePath + APIHelper.strProfileAllCompanyInfo);
                ChackProduct();
            }
        }
        else
        {
            ChackProduct();
        }
    }

    public void CompanyInfoUpdateFinish()
    {
        // Unsubscribes before committing, so this handler fires for the company-logo batch only.
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(CompanyInfoUpdateFinish);

        for (int i = 0; i < GlobalData.listCompanyInfo.Count; i++)
        {
            for (int j = 0; j < GlobalData._listCompanyInfo.Count; j++)
            {
                if (GlobalData.listCompanyInfo[i].ID == GlobalData._listCompanyInfo[j].ID)
                {
                    // Each current company that has an incoming match is overwritten in the
                    // company-info profile with the incoming entry, whatever the version. The
                    // first match wins because of the break.
                    GlobalData.AmendCompanyInfo(APIHelper.strProfileCompanyInfo, GlobalData._listCompanyInfo[j]);
                    break;
                }
            }
        }
        // Same delete-then-move swap as in ChackCompanyInfo, performed once the logos have
        // arrived.
        File.Delete(GlobalData.outerWritePath + APIHelper.strProfileAllCompanyInfo);
        File.Move(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyInfo, GlobalData.outerWritePath + APIHelper.strProfileAllCompanyInfo);
        ChackProduct();
    }

    public void ChackProduct()
    {
        // Re-reads the company list from the committed profile, so the product loop iterates over
        // the updated companies.
        GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyInfo, ref GlobalData.listCompanyInfo);
        GlobalData.ReadAllProduct();
        // Starts the per-company product check at index 0; ChackProductDown moves forward one
        // company at a time.
        ChackProductDown(0);
    }

    void ChackProductDown(int i)
    {
        // Records the index so later callbacks can find this company after the coroutine returns.
        intNowCompanyID = i;
        // Past the last company, which includes an empty list, the chain moves on to company
        // culture.
        if (i >= GlobalData.listCompanyInfo.Count)
        {
            ChackCompanyCultureInfo();
            return;
        }
        
        // Starts at 2, so if ParseGetProfileVer leaves it unchanged, the switch takes the default
        // error branch.
        int _nState = 2;
        int _VerNum = 0;
        string _msg = string.Empty;
        
        // Asks the server for this company's product profile version; the rest of the step runs
        // inside the callback.
        StartCoroutine(UserHelper.instance.GetProfileVer(UserHelper.instance.sessionID, "0", GlobalData.listCompanyInfo[i].CompanyNum, delegate(string value)
            {
                if (value != null )
                {
                    Debug.Log("jianchazheli");
                    // The reply is expected as three '@'-separated fields: a code, a message and a
                    // version. A reply with fewer than three fields, or a non-numeric first field,
                    // throws here.
                    string[] strs = value.Split('@');
                    int input_code = int.Parse(strs[0]);

                    // Turns the reply code into the status that the XML parser expects: code 1
                    // becomes status 0 (success), and any other code becomes status 1.
                    if (input_code == 1)
                    {
                        input_code = 0;
                    }
                    else
                    {
                        input_code = 1;
                    }
                    // Rebuilds the reply as XML for ParseGetProfileVer. For example, "1@ok@5"
                    // becomes status 0, msg "ok" and ver 5, which the parser then reads into
                    // _nState, _VerNum and _msg.
                    string responseResult = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><root><status>"
                        + input_code + "</status><msg>" + strs[1] + "</msg><ver>" + strs[2] + "</ver></root>";

                    value = responseResult;

                    UserHelper.instance.ParseGetProfileVer(value, ref _nState, ref _VerNum, ref _msg);
                    switch (_nState)
                    {
                        case 0:
                            // Both the current profile path and the incoming profile path for this
                            // company must resolve inside the write folder; otherwise the company
                            // is skipped and the loop moves on.
                            if (!IsInsideWritePath(CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum))
                                || !IsInsideWritePath(CommFuns.Get_ProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum)))
                            {
                                Debug.LogError("Product profile path outside write path: " + GlobalData.listCompanyInfo[i].CompanyNum);
                                ChackProductDown(i = i + 1);
                                break;
                            }
                            // Downloads only when the server version is strictly higher than the
                            // company profile's stored root version. For example, server 7 against
                            // local 7 skips to the next company.
                            if (_VerNum > CommFuns.GetProfileRootVer(CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum)))
                            {
                                // Fetches the incoming product profile. The rest of this branch
                                // runs when LoadData calls back with the bytes.
                                StartCoroutine(LoadData(APIHelper.APIProfileURL + CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum), delegate(byte[] data2)
                                {
                                    // Saves the incoming profile under the underscore path, then
                                    // reads it into _listAllProduct and the current profile into
                                    // listAllProduct for comparison.
                                    CommFuns.SaveFile(GlobalData.outerWritePath + CommFuns.Get_ProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum), data2);

                                    GlobalData.ReadProduct(CommFuns.Get_ProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum),
                                        ref GlobalData._listAllProduct);

                                    GlobalData.ReadProduct(CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[i].CompanyNum),
                                                            ref GlobalData.listAllProduct);
                                    // Every incoming product that is new or newer queues its mini
                                    // picture, model and texture, plus each effect picture.
                                    for (int j = 0; j < GlobalData._listAllProduct.Count; j++)
                                    {
                                        if (isNeedProductUpdate(GlobalData._listAllProduct[j], GlobalData.listAllProduct))
                                        {
                                            AddDownTask(APIHelper.APIProductURL, GlobalData._listAllProduct[j].MiniPath);
                                            AddDownTask(APIHelper.APIProductURL, GlobalData._listAllProduct[j].ProductPath);
                                            AddDownTask(APIHelper.APIProductURL, GlobalData._listAllProduct[j].TexturePath);

                                            if (GlobalData._listAllProduct[j].EffectPicturePath.Length > 0)
                                            {
                                                for (int k = 0; k < GlobalData._listAllProduct[j].EffectPicturePath.Length; k++)
                                                {
                                                    AddDownTask(APIHelper.APIProductURL, GlobalData._listAllProduct[j].EffectPicturePath[k]);
                                                }
                                            }
                                        }
                                    }

                                    // If nothing was queued, the incoming profile replaces the
                                    // current one right away, the incoming product list is
                                    // cleared, and the next company is checked.
                                    if (dataDownTask.listDataTask.Count > 0)
                                    {
                                        dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(ProductUpdateFinish);
                                        dataDownTask.StartDownData();
                                    }
                                    else
                                    {
                                        File.Delete(GlobalData.outerWritePath + CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[intNowCompanyID].CompanyNum));
                                        File.Move(GlobalData.outerWritePath + CommFuns.Get_ProductProfilePath(GlobalData.listCompanyInfo[intNowCompanyID].CompanyNum), GlobalData.outerWritePath + CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[intNowCompanyID].CompanyNum));
                                        GlobalData._listAllProduct.Clear();

                                        ChackProductDown(intNowCompanyID = intNowCompanyID + 1);
                                    }
                                }));
                            }
                            else
                            {
                                // The profile is already current, so the loop goes on to the next
                                // company without downloading.
                                ChackProductDown(i = i + 1);
                            }
                            break;
                        // Status 1, or any other state, shows an error hint and ends loading; no
                        // next stage is called, so the chain stops here.
                        case 1:
                            Debug.Log("检查更新出错!");
                            MasterControl.OpenHint("CHACK_IS_ERROR", GeneralHint.YESONLY);
                            MasterControl.LoadingFinish();
                            break;
                        default:
                            MasterControl.LoadingFinish();
                            MasterControl.OpenHint("CHACK_IS_ERROR", GeneralHint.YESONLY);
                            break;
                    }
                }
                else
                {
                    // A null reply only logs an error, and the chain does not advance.
                    Debug.LogError("下载的数据为空");
                }
            }));

    }

    public void ProductUpdateFinish()
    {
        // Unsubscribes first, then commits the company picked out by intNowCompanyID and goes on
        // to the next index.
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(ProductUpdateFinish);
        File.Delete(GlobalData.outerWritePath + CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[intNowCompanyID].CompanyNum));
        File.Move(GlobalData.outerWritePath + CommFuns.Get_ProductProfilePath(GlobalData.listCompanyInfo[intNowCompanyID].CompanyNum), GlobalData.outerWritePath + CommFuns.GetProductProfilePath(GlobalData.listCompanyInfo[intNowCompanyID].CompanyNum));
        // Clears the incoming list so the next company's comparison starts from that company's
        // profile alone.
        GlobalData._listAllProduct.Clear();
        ChackProductDown(intNowCompanyID = intNowCompanyID + 1);
    }
    

    /// <summary>
    /// Reports whether an incoming product needs downloading. The first current product with the
    /// same ID decides: a strictly greater Ver means true, and an equal or lower Ver means false.
    /// For example, incoming Ver 4 against current Ver 3 gives true. An ID with no match counts as
    /// a new product and gives true.
    /// </summary>
    private bool isNeedProductUpdate(ProductShowStruct value, List<ProductShowStruct> listValue)
    {
        foreach (ProductShowStruct item in listValue)
        {
            if (value.ID == item.ID)
            {
                Debug.Log("value.Ver=" + value.Ver + "  " + item.Ver);
                if (value.Ver > item.Ver)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Queues one file, whose source is baseUrl plus relativePath and whose destination is the
    /// write folder plus the same relativePath. Paths that would resolve outside the write folder
    /// are logged and dropped.
    /// </summary>
    private void AddDownTask(string baseUrl, string relativePath)
    {
        if (!IsInsideWritePath(relativePath))
        {
            Debug.LogError("Download path outside write path: " + relativePath);
            return;
        }
        dataDownTask.AddTask(new DataDownTask.DataTackClass(baseUrl + relativePath, GlobalData.outerWritePath + relativePath, string.Empty));
    }

    /// <summary>
    /// Tests whether the write folder joined with relativePath still lies in that folder once both
    /// are made absolute with Path.GetFullPath.
    /// </summary>
    private static bool IsInsideWritePath(string relativePath)
    {
        try
        {
            // An empty or null write path is treated as the current directory. Trailing separators
            // are trimmed from both sides so that "base/" and "base" compare equal.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(GlobalData.outerWritePath) ? "." : GlobalData.outerWritePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string fullPath = Path.GetFullPath(GlobalData.outerWritePath + relativePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            // The separator is added before the prefix test so that a sibling such as "base2/x"
            // does not pass as lying inside "base". For example, "../other/x" resolves beside the
            // base and gives false. The comparison is ordinal and therefore case-sensitive.
            return fullPath == basePath
                || fullPath.StartsWith(basePath + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Any exception from path resolution, such as invalid characters, counts as outside.
            return false;
        }
    }


    void ChackCompanyCultureInfo()
    {
        // Mirrors the company-info stage for the company-culture entries: it runs only when the
        // incoming all-culture profile exists.
        if (File.Exists(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyCulture))
        {
            // Current culture entries missing from the incoming list go to DeleteCompanyInfo;
            // entries matched with a strictly newer incoming version queue their logo.
            for (int i = 0; i < GlobalData.listCompanyCulture.Count; i++)
            {
                bool isFound = false;

                for (int j = 0; j < GlobalData._listCompanyCulture.Count; j++)
                {
                    if (GlobalData.listCompanyCulture[i].ID == GlobalData._listCompanyCulture[j].ID)
                    {
                        isFound = true;
                        if (GlobalData.listCompanyCulture[i].Ver < GlobalData._listCompanyCulture[j].Ver)
                        {
                            AddDownTask(APIHelper.APIProductURL, GlobalData._listCompanyCulture[j].LogoPicPath);
                        }
                        break;
                    }
                }

                if (!isFound)
                {
                    GlobalData.DeleteCompanyInfo(GlobalData.listCompanyCulture[i]);
                }
            }

            if (dataDownTask.listDataTask.Count > 0)
            {
                dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(CompanyCultureInfoUpdateFinish);
                dataDownTask.StartDownData();
            }
            else
            {
                // After the swap, the now-current all-culture profile is read back into
                // _listCompanyCulture before moving on to the albums.
                File.Delete(GlobalData.outerWritePath + APIHelper.strProfileAllCompanyCulture);
                File.Move(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyCulture, GlobalData.outerWritePath + APIHelper.strProfileAllCompanyCulture);
                GlobalData.ReadCompanyInfo(APIHelper.strProfileAllCompanyCulture, ref GlobalData._listCompanyCulture);
                ChackCompanyCulture();
            }
        }
        else
        {
            ChackCompanyCulture();
        }
    }

    public void CompanyCultureInfoUpdateFinish()
    {
        // Unsubscribes, then does the same swap and re-read as the no-download branch of
        // ChackCompanyCultureInfo.
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(CompanyCultureInfoUpdateFinish);
        File.Delete(GlobalData.outerWritePath + APIHelper.strProfileAllCompanyCulture);
        File.Move(GlobalData.outerWritePath + APIHelper._strProfileAllCompanyCulture, GlobalData.outerWritePath + APIHelper.strProfileAllCompanyCulture);
        GlobalData.ReadCompanyInfo(APIHelper.strProfileAllCompanyCulture, ref GlobalData._listCompanyCulture);
        ChackCompanyCulture();

    }

    void ChackCompanyCulture()
    {
        // Only the first culture entry's CompanyNum is used for the album profile below. An empty
        // list skips straight to customized scenes.
        GlobalData.ReadCompanyInfo(APIHelper.strProfileCompanyCulture, ref GlobalData.listCompanyCulture);

        if (GlobalData.listCompanyCulture.Count > 0)
        {
            // Albums are compared only when an incoming album profile exists for that company.
            if (File.Exists(GlobalData.outerWritePath + APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum)))
            {
                // Reads the incoming album profile into the underscore lists and the current one
                // into the plain lists. Both hold four groups: home, type, floor and node.
                GlobalData.ReadAlbum(
                    APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum),
                    ref GlobalData._listAlbumHome, ref GlobalData._listAlbumType, ref GlobalData._listAlbumFloor,
                    ref GlobalData._listAlbumNode);

                GlobalData.ReadAlbum(
                   APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum),
                   ref GlobalData.listAlbumHome, ref GlobalData.listAlbumType, ref GlobalData.listAlbumFloor,
                   ref GlobalData.listAlbumNode);

                // A home picture is queued when its file is missing on disk, or when it is new or
                // newer by ID.
                for (int j = 0; j < GlobalData._listAlbumHome.Count; j++)
                {
                    if (!File.Exists(GlobalData.outerWritePath + GlobalData._listAlbumHome[j].Path) || (IsNeedCompanyCultureHome(GlobalData._listAlbumHome[j], GlobalData.listAlbumHome)))
                    {
                        AddDownTask(APIHelper.APICompanyCultureURL, GlobalData._listAlbumHome[j].Path);
                    }
                }

                // Type entries are matched by NodeID rather than ID.
                for (int j = 0; j < GlobalData._listAlbumType.Count; j++)
                {
                    if (!File.Exists(GlobalData.outerWritePath + GlobalData._listAlbumType[j].Path) || (IsNeedCompanyCultureType(GlobalData._listAlbumType[j], GlobalData.listAlbumType)))
                    {
                        AddDownTask(APIHelper.APICompanyCultureURL, GlobalData._listAlbumType[j].Path);
                    }
                }

                // Floor entries are matched by nFloor alone.
                for (int j = 0; j < GlobalData._listAlbumFloor.Count; j++)
                {
                    if (!File.Exists(GlobalData.outerWritePath + GlobalData._listAlbumFloor[j].Path) || (IsNeedCompanyCultureFloor(GlobalData._listAlbumFloor[j], GlobalData.listAlbumFloor)))
                    {
                        AddDownTask(APIHelper.APICompanyCultureURL, GlobalData._listAlbumFloor[j].Path);
                    }
                }

                // Node entries are matched on ID, NodeID and nFloor together, and they queue both
                // the full picture and the mini picture.
                for (int j = 0; j < GlobalData._listAlbumNode.Count; j++)
                {
                    if (!File.Exists(GlobalData.outerWritePath + GlobalData._listAlbumNode[j].Path) || (IsNeedCompanyCultureNode(GlobalData._listAlbumNode[j], GlobalData.listAlbumNode)))
                    {
                        AddDownTask(APIHelper.APICompanyCultureURL, GlobalData._listAlbumNode[j].Path);
                        AddDownTask(APIHelper.APICompanyCultureURL, GlobalData._listAlbumNode[j].MiniPath);
                    }
                }

                if (dataDownTask.listDataTask.Count > 0)
                {
                    dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(CompanyCultureUpdateFinish);
                    dataDownTask.StartDownData();
                }
                else
                {
                    // With nothing to download, the incoming album profile replaces the current
                    // one, and the current album lists are reloaded from it.
                    if (File.Exists(GlobalData.outerWritePath + APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum)))
                    {
                        File.Delete(GlobalData.outerWritePath + APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum));
                        File.Move(GlobalData.outerWritePath + APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum), GlobalData.outerWritePath + APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum));

                        GlobalData.ReadAlbum(
                            APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum),
                            ref GlobalData.listAlbumHome, ref GlobalData.listAlbumType, ref GlobalData.listAlbumFloor,
                            ref GlobalData.listAlbumNode);
                    }

                    ChackCustomizeScenes();
                }
            }
            else
            {
                ChackCustomizeScenes();
            }
        }
        else
        {
            ChackCustomizeScenes();
        }
    }

    public void CompanyCultureUpdateFinish()
    {
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(CompanyCultureUpdateFinish);

        // Checks again that the incoming file still exists before swapping, then reloads the
        // current album lists, just like the no-download branch.
        if (File.Exists(GlobalData.outerWritePath + APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum)))
        {
            File.Delete(GlobalData.outerWritePath + APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum));
            File.Move(GlobalData.outerWritePath + APIHelper._GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum), GlobalData.outerWritePath + APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum));

            GlobalData.ReadAlbum(
               APIHelper.GetCompanyCultureProfilePath(GlobalData.listCompanyCulture[0].CompanyNum),
               ref GlobalData.listAlbumHome, ref GlobalData.listAlbumType, ref GlobalData.listAlbumFloor,
               ref GlobalData.listAlbumNode);
        }
        ChackCustomizeScenes();
    }

    void ChackCustomizeScenes()
    {
        // As with common scenes, this stage runs only when the customize-scenes root version is
        // behind the all-customize-scenes root version.
        if (CommFuns.GetProfileRootVer(APIHelper.strProfileCustomizeScenes) < CommFuns.GetProfileRootVer(APIHelper.strProfileAllCustomizeScenes))
        {
            GlobalData.ReadCustomizeScenes(APIHelper.strProfileAllCustomizeScenes, ref GlobalData._listBuildCustomize,
                                               ref GlobalData._listHouseCustomize, ref GlobalData._listScenesCustomize);

            GlobalData.ReadCustomizeScenes(APIHelper.strProfileCustomizeScenes, ref GlobalData.listBuildCustomize,
                                            ref GlobalData.listHouseCustomize, ref GlobalData.listScenesCustomize);

            // Houses are matched on both ID and BuildID. Only the first match is compared, and a
            // strictly newer version queues the picture and its mini picture.
            for (int j = 0; j < GlobalData.listHouseCustomize.Count; j++)
            {
                for (int k = 0; k < GlobalData._listHouseCustomize.Count; k++)
                {
                    if ((GlobalData.listHouseCustomize[j].ID == GlobalData._listHouseCustomize[k].ID) && (GlobalData.listHouseCustomize[j].BuildID == GlobalData._listHouseCustomize[k].BuildID))
                    {
                        if (GlobalData.listHouseCustomize[j].Ver < GlobalData._listHouseCustomize[k].Ver)
                        {
                            AddDownTask(APIHelper.APIHouseURL, GlobalData._listHouseCustomize[k].PicPath);
                            AddDownTask(APIHelper.APIHouseURL, GlobalData._listHouseCustomize[k].MiniPicPath);
                        }

                        break;
                    }
                }
            }

            // Scenes are matched on BuildID, HouseID and Name. There is no break, so every
            // incoming match with a newer Ver queues its path.
            for (int j = 0; j < GlobalData.listScenesCustomize.Count; j++)
            {
                for (int k = 0; k < GlobalData._listScenesCustomize.Count; k++)
                {
                    if (GlobalData.listScenesCustomize[j].BuildID == GlobalData._listScenesCustomize[k].BuildID)
                    {
                        if (GlobalData.listScenesCustomize[j].HouseID == GlobalData._listScenesCustomize[k].HouseID)
                        {
                            if (GlobalData.listScenesCustomize[j].Name == GlobalData._listScenesCustomize[k].Name)
                            {
                                if (GlobalData.listScenesCustomize[j].Ver < GlobalData._listScenesCustomize[k].Ver)
                                {
                                    AddDownTask(APIHelper.APIHouseURL, GlobalData._listScenesCustomize[k].Path);
                                }
                            }
                        }
                    }
                }
            }

            if (dataDownTask.listDataTask.Count > 0)
            {
                dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(HouseUpdateFinish);
                dataDownTask.StartDownData();
            }
            else
            {
                // This stage commits by copying the root version rather than by moving a file.
                CommFuns.SetProfileRootVer(APIHelper.strProfileCustomizeScenes, CommFuns.GetProfileRootVer(APIHelper.strProfileAllCustomizeScenes));
                ChackPave();
            }
        }
        else
        {
            ChackPave();
        }
    }

    public void HouseUpdateFinish()
    {
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(HouseUpdateFinish);
        // Unsubscribes, then records the root version so the next run does not repeat this stage,
        // and moves on to paves.
        CommFuns.SetProfileRootVer(APIHelper.strProfileCustomizeScenes, CommFuns.GetProfileRootVer(APIHelper.strProfileAllCustomizeScenes));
        ChackPave();
    }

    void ChackPave()
    {
        // The pave stage runs only when the incoming paves profile exists.
        if (File.Exists(GlobalData.outerWritePath + APIHelper._strProfilePaves))
        {
            GlobalData.ReadPaves(APIHelper.strProfilePaves, ref GlobalData.listPaves);
            GlobalData.ReadPaves(APIHelper._strProfilePaves, ref GlobalData._listPaves);

            for (int j = 0; j < GlobalData._listPaves.Count; j++)
            {
                // Paves are matched on ID and type together. A new or newer pave queues its main,
                // mini and seam pictures.
                if (isNeedPaveUpdate(GlobalData._listPaves[j], GlobalData.listPaves))
                {
                    AddDownTask(APIHelper.APIHouseURL, GlobalData._listPaves[j].path);
                    AddDownTask(APIHelper.APIHouseURL, GlobalData._listPaves[j].miniPath);
                    AddDownTask(APIHelper.APIHouseURL, GlobalData._listPaves[j].seamPath);
                }
            }

            if (dataDownTask.listDataTask.Count > 0)
            {
                dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(PaveUpdateFinish);
                dataDownTask.StartDownData();
            }
            else
            {
                // Swaps the incoming paves profile into place and clears the incoming list.
                File.Delete(GlobalData.outerWritePath + APIHelper.strProfilePaves);
                File.Move(GlobalData.outerWritePath + APIHelper._strProfilePaves, GlobalData.outerWritePath + APIHelper.strProfilePaves);
                GlobalData._listPaves.Clear();
                ChackPromotion();
            }
        }
        else
        {
            ChackPromotion();
        }
    }

    public void PaveUpdateFinish()
    {
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(PaveUpdateFinish);
        File.Delete(GlobalData.outerWritePath + APIHelper.strProfilePaves);
        File.Move(GlobalData.outerWritePath + APIHelper._strProfilePaves, GlobalData.outerWritePath + APIHelper.strProfilePaves);
        GlobalData._listPaves.Clear();
        ChackPromotion();
    }

    void ChackPromotion()
    {
        // The promotion stage runs only when the incoming promotion profile exists. It reads house
        // promotions and TC promotions from both the current and the incoming profile.
        if (File.Exists(GlobalData.outerWritePath + APIHelper._strProfilePromotion))
        {
            GlobalData.ReadPromotionInfo(APIHelper.strProfilePromotion, ref GlobalData.listHousePromotion, ref GlobalData.listTCPromotion);
            GlobalData.ReadPromotionInfo(APIHelper._strProfilePromotion, ref GlobalData._listHousePromotion, ref GlobalData._listTCPromotion);

            for (int j = 0; j < GlobalData._listHousePromotion.Count; j++)
            {
                // A promotion picture is queued when its file is missing on disk, or when it is
                // new or newer by ID.
                if (!File.Exists(GlobalData.outerWritePath + GlobalData._listHousePromotion[j].Path) || isNeedPromotionUpdate(GlobalData._listHousePromotion[j], GlobalData.listHousePromotion))
                {
                    AddDownTask(APIHelper.APIHouseURL, GlobalData._listHousePromotion[j].Path);
                }
            }

            for (int k = 0; k < GlobalData._listTCPromotion.Count; k++)
            {
                if (!File.Exists(GlobalData.outerWritePath + GlobalData._listTCPromotion[k].Path) || isNeedPromotionUpdate(GlobalData._listTCPromotion[k], GlobalData.listTCPromotion))
                {
                    AddDownTask(APIHelper.APIHouseURL, GlobalData._listTCPromotion[k].Path);
                }
            }

            if (dataDownTask.listDataTask.Count > 0)
            {
                dataDownTask.TackFinishEvent += new DataDownTask.TackFinishHandler(PromotionUpdateFinish);
                dataDownTask.StartDownData();
            }
            else
            {
                // The swap is the final commit; AllUpdateFinish ends the chain.
                File.Delete(GlobalData.outerWritePath + APIHelper.strProfilePromotion);
                File.Move(GlobalData.outerWritePath + APIHelper._strProfilePromotion, GlobalData.outerWritePath + APIHelper.strProfilePromotion);
                AllUpdateFinish();
            }
        }
        else
        {
            AllUpdateFinish();
        }
    }

    public void PromotionUpdateFinish()
    {
        dataDownTask.TackFinishEvent -= new DataDownTask.TackFinishHandler(PromotionUpdateFinish);
        File.Delete(GlobalData.outerWritePath + APIHelper.strProfilePromotion);
        File.Move(GlobalData.outerWritePath + APIHelper._strProfilePromotion, GlobalData.outerWritePath + APIHelper.strProfilePromotion);
        AllUpdateFinish();
    }

    public void AllUpdateFinish()
    {
        // Stops every coroutine still running on this component before the closing coroutine
        // starts.
        StopAllCoroutines();
        StartCoroutine(this.LoadHomePage());
    }

    IEnumerator LoadHomePage()
    {
        objHint.gameObject.SetActive(false);
        // Hides the hint and waits two seconds, then clears the "ResourceUpdate" preference and
        // opens the home page.
        yield return new WaitForSeconds(2);
        PlayerPrefs.DeleteKey("ResourceUpdate");
        masterControl.OpenHomePage();
        // Disabling the component stops Unity from calling Update, so the sliders stop being
        // driven.
        this.enabled = false;
    }

    IEnumerator LoadData(string url, System.Action<byte[]> cb)
    {
		// Looks at the last two characters and hands null to the callback, without downloading,
		// when either one is '/'; a URL ending in a folder separator takes this path. A URL
		// shorter than two characters throws here.
		if (url.Substring(url.Length-2, 2).Contains("/"))
		{
			cb(null);
			yield break;
		}
        // Resets the per-file slider; Update overwrites it only while DataDownTask has an active
        // request.
        Progress.value = 0;
        www = new WWW(url);
        yield return www;
        Debug.Log("加载!" + url);
        if (string.IsNullOrEmpty(www.error))
        {
            // The callback runs only on success. On failure it is never called, so the product
            // chain waits on the hint's answer.
            cb(www.bytes);
        }
        else
        {
            // A failed request asks whether to restart the whole chain from the first stage
            // (ContinueDownload true) or to quit.
            MasterControl.OpenHint("NETWORK_ERROR1", gameObject, "ContinueDownload");
            Debug.Log(www.error);
        }
    }

    /// <summary>
    /// Called with the hint's answer: true restarts the whole chain from common scenes, and false
    /// quits the application.
    /// </summary>
    public void ContinueDownload(bool value)
    {
        if (value)
        {
            OpenUpdateDataDown();
        }
        else
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Relies on OpenUpdateDataDown having attached dataDownTask before the first frame in which
    /// this runs.
    /// </summary>
    void Update()
    {
        if (dataDownTask.www != null)
        {
            // While DataDownTask has a request, its per-file progress and overall progress are
            // copied into the two sliders each frame.
            this.Progress.value = this.dataDownTask.www.progress;
            this.AllProgress.value = this.dataDownTask.AllProgress;

            // Keeps the last message on screen when showInfo is empty.
            if (this.dataDownTask.showInfo != string.Empty)
            {
                this.info.text = this.dataDownTask.showInfo;
            }
        }
        else
        {
            this.Progress.value = 0;
        }
    }


    /// <summary>
    /// Same first-match rule as isNeedProductUpdate, with paves keyed on ID and type. A strictly
    /// newer Ver, or no matching key, gives true.
    /// </summary>
    private bool isNeedPaveUpdate(Paves value, List<Paves> listValue)
    {
        foreach (Paves item in listValue)
        {
            if (value.ID.Equals(item.ID) && value.type.Equals(item.type))
            {
                if (value.Ver > item.Ver)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }


    /// <summary>
    /// Same rule as the other checks, keyed on ID: a strictly newer Ver or an unknown ID gives
    /// true.
    /// </summary>
    private bool isNeedPromotionUpdate(PictureStruct value, List<PictureStruct> listValue)
    {
        foreach (PictureStruct item in listValue)
        {
            if (value.ID.Equals(item.ID))
            {
                if (value.Ver > item.Ver)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Compares nVer of the first home entry with the same ID; no match counts as new and gives
    /// true.
    /// </summary>
    private bool IsNeedCompanyCultureHome(AlbumHomeStruct value, List<AlbumHomeStruct> listValue)
    {
        foreach (AlbumHomeStruct item in listValue)
        {
            if (value.ID.Equals(item.ID))
            {
                if (value.nVer > item.nVer)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Type entries are keyed on NodeID; a strictly greater nVer, or no match, gives true.
    /// </summary>
    private bool IsNeedCompanyCultureType(AlbumTypeStruct value, List<AlbumTypeStruct> listValue)
    {
        foreach (AlbumTypeStruct item in listValue)
        {
            if (value.NodeID.Equals(item.NodeID))
            {
                if (value.nVer > item.nVer)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Floor entries are keyed on nFloor alone. For example, incoming floor 2 with nVer 3 against
    /// current floor 2 with nVer 3 gives false.
    /// </summary>
    private bool IsNeedCompanyCultureFloor(AlbumFloorStruct value, List<AlbumFloorStruct> listValue)
    {
        foreach (AlbumFloorStruct item in listValue)
        {
            if (value.nFloor.Equals(item.nFloor))
            {
                if (value.nVer > item.nVer)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }

    /// <summary>
    /// Node entries need ID, NodeID and nFloor all equal before the nVer comparison. Any entry
    /// without such a match gives true.
    /// </summary>
    private bool IsNeedCompanyCultureNode(AlbumNodeStruct value, List<AlbumNodeStruct> listValue)
    {
        foreach (AlbumNodeStruct item in listValue)
        {
            if (value.ID.Equals(item.ID) && value.NodeID.Equals(item.NodeID) && value.nFloor.Equals(item.nFloor))
            {
                if (value.nVer > item.nVer)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        return true;
    }
}
