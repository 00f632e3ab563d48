/*
 * Runs the download of one company's culture album for one row of the download list. StartDownload
 * fetches the album profile from the culture API address and saves it under the local write path.
 * It then reads the profile into the shared GlobalData album lists, queues each listed file that
 * is not yet on disk into a DataDownTask, and starts that task. Update copies the task's progress
 * into the two sliders and the text every frame. When the task raises its finish event,
 * DownloadFinish records the company, asks the parent for the next row and destroys this row three
 * seconds later. intDownProgress holds the step (0 waiting, 1 profile, 2 files, 3 done), and the
 * parent is reached only through SendMessageUpwards.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections;
using FenmeLix;
using System.IO;

//Create data:2017年3月1日
//Description:公司文化画册下载的脚本

public class CompanyCultureDown : MonoBehaviour
{
    /// <summary>
    /// Overall progress from 0 to 100. Update writes AllProgress times 100 into it, and
    /// DownloadFinish sets it to 100.
    /// </summary>
    public  Slider slider;
    /// <summary>
    /// Progress of the request in flight, from 0 to 100. LoadData resets it to 0 before the profile
    /// request.
    /// </summary>
    public  Slider Progress;
    /// <summary>
    /// This field hides the inherited object name. The control script assigns the row's label here,
    /// and WaitDownload writes the company name into it.
    /// </summary>
    public  Text name;
    public  Text textDownInfo;
    public Button buttonDelete;
    /// <summary>
    /// Company this row downloads. The control script sets it before WaitDownload, and its
    /// CompanyNum selects the profile path.
    /// </summary>
    public  CompanyInfoStruct companyInfoStruct;

    //下载进度
    private WWW www;
    //进行到第几步下载
    private int intDownProgress = 0;
    //进行到第几个公司下载
    private int thisvalue;
    //服务器Url
    private string ServerUrl;

    DataDownTask dataDownTask;
    /// <summary>
    /// Replaced by the number of queued files in SetDataNumber.
    /// </summary>
    private int intAllDownload = 2;
    //下载失败的次数, 第三次失败后放弃该画册
    private int intLoadError = 0;

    void Start()
    {
        // Reuses a DataDownTask already on the object, otherwise adds one. The finish handler is
        // subscribed here only when the task is new; OnEnable subscribes it on later enables.
        dataDownTask = gameObject.GetComponent<DataDownTask>();
        if (dataDownTask == null)
        {
            dataDownTask = gameObject.AddComponent<DataDownTask>();
            dataDownTask.TackFinishEvent += DownloadFinish;
        }

        // The row's delete button either cancels an active download or removes the pending entry.
        buttonDelete.onClick.AddListener(DeleteDownload);
    }

    //等待下载
    public void WaitDownload()
    {
        intDownProgress = 0;
        slider.value = 0;
        // The row shows progress only, so the slider cannot be dragged.
        slider.interactable = false;
        name.text = companyInfoStruct.Name;
    }

    void GetProductServer(string funName, bool bSucess, string resultTxt)
    {
        // Starts as an error code, so a parse that leaves it unchanged takes the default branch.
        int iReturn = (int)APIFunc.APIReturnCode.ApiReturn_OtherError;
        // Handles only GetProductServer replies that arrive while this row is in step 1. A failed
        // call returns without retrying.
        if (funName == "GetProductServer" && intDownProgress == 1)
        {
            if (!bSucess)
            {
                return;
            }

            // Fills ServerUrl by ref. Only a success code with a non-empty address requests the
            // profile again; ApiReturn_Again and other codes do nothing.
            UserHelper.instance.ParseGetProductServer(resultTxt, ref iReturn, ref ServerUrl);
            //参看引用下载
            switch (iReturn)
            {
                case (int)APIFunc.APIReturnCode.ApiReturn_Suess://成功
                    if (ServerUrl != string.Empty)
                    {
                        DownCompanyCultureProfile();
                    }
                    break;
                case (int)APIFunc.APIReturnCode.ApiReturn_Again:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// 第一次下载内容画册
    /// </summary>
    private void DownCompanyCultureProfile()
    {
        // The profile URL is the culture API base plus the company's profile path. The same
        // relative path is reused as the local save target, so the local copy mirrors the server
        // layout.
        var file = APIHelper.APICompanyCultureURL + APIHelper.GetCompanyCultureProfilePath(companyInfoStruct.CompanyNum);
        StartCoroutine(LoadData(file,delegate(byte[] wwwData) //Url地址下载成功,下载后覆盖文件
            {
                // The profile is saved before parsing because ReadAlbum loads it by its relative
                // path under the write folder.
                CommFuns.SaveFile(GlobalData.outerWritePath + APIHelper.GetCompanyCultureProfilePath(companyInfoStruct.CompanyNum), wwwData);
                // ReadAlbum fills the four shared album lists by ref. Only a true result builds
                // the file queue; otherwise the row stays at step 1.
                if (GlobalData.ReadAlbum(APIHelper.GetCompanyCultureProfilePath(companyInfoStruct.CompanyNum), ref GlobalData.listAlbumHome, ref GlobalData.listAlbumType, ref GlobalData.listAlbumFloor, ref GlobalData.listAlbumNode))
                {
                    SetDataNumber();
                }
            }));
    }

    /// <summary>
    /// 设置下载数量
    /// </summary>
    private void SetDataNumber()
    {
        // The queue must be filled before its size is taken and before StartDownData runs.
        SetDataDownTask();//设置下载文件

        // For example, five missing images give a count of 5.
        intAllDownload = dataDownTask.listDataTask.Count;
        intDownProgress = 2;
        dataDownTask.StartDownData();
    }

    /// <summary>
    /// 根据XML设置下载数据
    /// </summary>
    private void SetDataDownTask()
    {
        // An entry is queued only if its path resolves inside the write folder and the file is not
        // already there, so a resumed album fetches only missing files. The source URL is
        // ServerUrl plus the same relative path.
        for (int i = 0; i < GlobalData.listAlbumHome.Count; i++)
        {
            if (IsInsideWritePath(GlobalData.listAlbumHome[i].Path) && !File.Exists(GlobalData.outerWritePath + GlobalData.listAlbumHome[i].Path))
            {
                dataDownTask.AddTask(new DataDownTask.DataTackClass(ServerUrl + GlobalData.listAlbumHome[i].Path, GlobalData.outerWritePath + GlobalData.listAlbumHome[i].Path,string.Empty));
            }
        }

        for (int i = 0; i < GlobalData.listAlbumType.Count; i++)
        {
            if (IsInsideWritePath(GlobalData.listAlbumType[i].Path) && !File.Exists(GlobalData.outerWritePath + GlobalData.listAlbumType[i].Path))
            {
                dataDownTask.AddTask(new DataDownTask.DataTackClass(ServerUrl + GlobalData.listAlbumType[i].Path, GlobalData.outerWritePath + GlobalData.listAlbumType[i].Path, string.Empty));
            }
        }

        for (int i = 0; i < GlobalData.listAlbumFloor.Count; i++)
        {
            if (IsInsideWritePath(GlobalData.listAlbumFloor[i].Path) && !File.Exists(GlobalData.outerWritePath + GlobalData.listAlbumFloor[i].Path))
            {
                dataDownTask.AddTask(new DataDownTask.DataTackClass(ServerUrl + GlobalData.listAlbumFloor[i].Path, GlobalData.outerWritePath + GlobalData.listAlbumFloor[i].Path, string.Empty));
            }
        }

        for (int i = 0; i < GlobalData.listAlbumNode.Count; i++)
        {
            if (IsInsideWritePath(GlobalData.listAlbumNode[i].Path) && !File.Exists(GlobalData.outerWritePath + GlobalData.listAlbumNode[i].Path))
            {
                dataDownTask.AddTask(new DataDownTask.DataTackClass(ServerUrl + GlobalData.listAlbumNode[i].Path, GlobalData.outerWritePath + GlobalData.listAlbumNode[i].Path, string.Empty));
            }

            // Each node also carries MiniPath, a second image that is checked and queued the same
            // way.
            if (IsInsideWritePath(GlobalData.listAlbumNode[i].MiniPath) && !File.Exists(GlobalData.outerWritePath + GlobalData.listAlbumNode[i].MiniPath))
            {
                dataDownTask.AddTask(new DataDownTask.DataTackClass(ServerUrl + GlobalData.listAlbumNode[i].MiniPath, GlobalData.outerWritePath + GlobalData.listAlbumNode[i].MiniPath, string.Empty));
            }
        }
    }

    /// <summary>
    /// 判断画册中的路径是否位于本地写入目录内
    /// </summary>
    private static bool IsInsideWritePath(string relativePath)
    {
        try
        {
            // Both the folder and the joined path are made absolute, so ".." segments collapse
            // before the comparison. For example, base /data/ with path ../x resolves to /x, which
            // does not start with /data/ and is rejected.
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(GlobalData.outerWritePath) ? "." : GlobalData.outerWritePath);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) && !basePath.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // The trailing separator stops a sibling such as /data2/x from passing a prefix
                // test against /data.
                basePath += Path.DirectorySeparatorChar;
            }
            string targetPath = Path.GetFullPath(string.IsNullOrEmpty(GlobalData.outerWritePath) ? Path.Combine(".", relativePath) : GlobalData.outerWritePath + relativePath);
            // The ordinal comparison is exact and case-sensitive.
            return targetPath.StartsWith(basePath, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // A path the runtime cannot resolve, for example one with invalid characters, counts
            // as outside.
            return false;
        }
    }

    /// <summary>
    /// 下载公司内容
    /// </summary>
    /// <param name="value"></param>
    //开始下载
    public void StartDownload(int value)
    {
        // This row's index in the parent's list. It is sent back plus one so the parent starts the
        // following row.
        thisvalue = value;
        //把下载步骤改为1
        intDownProgress = 1;
        DownCompanyCultureProfile();
        // StartCoroutine runs LoadData only up to its first yield, so ServerUrl is set before the
        // profile callback builds source URLs from it.
        ServerUrl = APIHelper.APICompanyCultureURL;
    }


    /// <summary>
    /// 取消下载
    /// </summary>
    public void DeleteDownload()
    {
        // Steps 1 and 2 mean this row is downloading, so its partial files are removed and the
        // parent moves on. thisvalue is incremented in place.
        if (intDownProgress >= 1 && intDownProgress < 3)
        {
            //删除创建的文件夹
            GlobalData.DeleteCompanyCulture(companyInfoStruct);
            SendMessageUpwards("DownNextCompany", thisvalue += 1);
        }

        // The pending entry is removed. Only on success does the parent refresh the item states
        // and this row destroy itself.
        if (DataManage.DeleteCompanyCultureData(companyInfoStruct))
        {
            //重新读取本地
            SendMessageUpwards("SetSpriteCompanyCultureState");
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// 下载结束
    /// </summary>
    public void DownloadFinish()
    {
        // Step 3 makes DeleteDownload skip the cancel branch during the three-second wait.
        intDownProgress = 3;
        slider.value = 100;
        //创建一个公司数据
        GlobalData.AddCompanyInfo(companyInfoStruct,APIHelper.strProfileCompanyCulture);
        DataManage.DeleteCompanyCultureData(companyInfoStruct);
        SendMessageUpwards("DownNextCompany", thisvalue += 1);
        SendMessageUpwards("SetSpriteCompanyCultureState");
        // The delay keeps the full bar visible before the row disappears.
        StartCoroutine(WaitDestroy(3));
    }

    /// <summary>
    /// 等待销毁自己
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    IEnumerator WaitDestroy(float value)
    {
        yield return new WaitForSeconds(value);
        Destroy(gameObject);
    }

    /// <summary>
    ///加载XML数据
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    IEnumerator LoadData(string url, Action<byte[]> cb)
    {
        // A URL whose last two characters include a slash names no file, so the callback receives
        // null and nothing is fetched.
        if (url.Substring(url.Length - 2, 2).Contains("/") || url == string.Empty || url == null)
        {
            cb(null);
            yield break;
        }

        Progress.value = 0;
        www = new WWW(url);
        yield return www;
        Debug.Log("加载!" + url);

        if (string.IsNullOrEmpty(www.error))
        {
            cb(www.bytes);//url路径
        }
        //重载方法
        else if (++intLoadError < 3)
        {
            StartDownload(thisvalue);
        }
        //第三次失败后回到等待状态, 下载下一个
        else
        {
            // Back at step 0, DeleteDownload no longer treats the row as active, and the parent
            // moves to the next index.
            intDownProgress = 0;
            SendMessageUpwards("DownNextCompany", thisvalue + 1);
        }
    }

    void Update()
    {
        if (dataDownTask.www != null)
        {
            // WWW progress runs from 0 to 1 and is scaled to percent.
            Progress.value = dataDownTask.www.progress * 100;
            slider.value = (dataDownTask.AllProgress * 100);
            // Shows the raw float, for example "37.5%".
            textDownInfo.text = slider.value + "%";
        }
        else
        {
            Progress.value = 0;
        }
    }

    void OnEnable()
    {
        // Subscribed on every enable and removed on disable, so a disabled row receives no API
        // replies.
        EventDispatcher.instance.APIEvent += GetProductServer;
        //再次启用时重新订阅OnDisable取消的完成事件(首次由Start订阅)
        if (dataDownTask != null)
        {
            dataDownTask.TackFinishEvent += DownloadFinish;
        }
    }

    void OnDisable()
    {
        EventDispatcher.instance.APIEvent -= GetProductServer;
        // Pairs with OnEnable so the finish handler is attached once per enabled period.
        dataDownTask.TackFinishEvent -= DownloadFinish;
    }
}
