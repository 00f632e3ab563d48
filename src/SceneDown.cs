/*
 * Downloads one scene item as two files, the scene package and then its picture, from the scenes
 * API, and saves each under the local write path while showing progress on its own row. The
 * controller calls WaitDownload to reset the row, then StartDownload with the row's queue index.
 * Each finished, abandoned or deleted item sends DownNextScene upwards with the next index, so the
 * following row starts. intDownProgress holds the state the delete button acts on: 0 waiting, 1
 * downloading, 2 finished. Update reads the shared www request every frame to drive both sliders
 * and the scene tile's overlay.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.IO;
using System;
using System.Collections.Generic;
using FenmeLix;

// //<summary>
// //图片下载相关 
// //2015年10月30日
// //</summary>
public class SceneDown : MonoBehaviour
{
    /// <summary>
    /// 下载Sprite的下载进度条
    /// </summary>
    public Slider slider;
    public Slider Progress;


    public Text name;
    /// <summary>
    /// 当前下载Sprite的下载状况 未知依赖于Slider
    /// </summary>
    public Text textDownInfo;

    /// <summary>
    /// 当前下载Sprite的下载删除按钮
    /// </summary>
    public Button buttonDelete;

    /// <summary>
    /// 当前Sprite的数据实例
    /// </summary>
    public CommonScenesStruct commonScenesStruct;

    /// <summary>
    /// 当前下载Sprite的下载信息directory, info;
    /// </summary>
    private WWW www;
    /// <summary>
    /// Number of files per item, which splits the row slider into two halves.
    /// </summary>
    private int intAllDownload = 2;
    /// <summary>
    /// Becomes 1 once the package is saved, so the row slider adds the first half on top of the
    /// picture's progress.
    /// </summary>
    private int intNewDown = 0;
    int intDownProgress = 0;
    /// <summary>
    /// Queue index given to StartDownload, reused by retries, deletion and giving up to name the
    /// next index.
    /// </summary>
    int thisvalue = 0;
    //下载失败的次数, 第三次失败后放弃该场景
    int intLoadError = 0;
    /// <summary>
    /// 开启监听
    /// </summary>
    void Start()
    {
        buttonDelete.onClick.AddListener(DeleteDownload);
    }
    /// <summary>
    /// 初始化Sprite下载条
    /// </summary>
    public void WaitDownload()
    {
        intDownProgress = 0;
        slider.value = 0;
        slider.interactable = false;
        name.text = commonScenesStruct.Name;
    }

    /// <summary>
    /// 实例下载
    /// </summary>
    /// <param name="value"></param>
    public void StartDownload(int value)
    {
        thisvalue = value;
        intDownProgress = 1;
        // Both paths are checked before any request. An item whose package or picture would land
        // outside the write path is skipped and stays in the downloading state, and the queue
        // moves on.
        if (!IsUnderWritePath(commonScenesStruct.Path) || !IsUnderWritePath(commonScenesStruct.ScenePic))
        {
            Debug.LogWarning("场景文件路径无效: " + commonScenesStruct.Path + " " + commonScenesStruct.ScenePic);
            SendMessageUpwards("DownNextScene", value + 1);
            return;
        }
        // The picture request starts only inside the package's callback, so the two files download
        // one after the other through the same www field. The picture's callback ends the item
        // with DownloadFinish.
        StartCoroutine(LoadData(APIHelper.APIScenesURL + commonScenesStruct.Path, (wwwData =>
        {
            Debug.Log("加载完毕!" + APIHelper.APIScenesURL + commonScenesStruct.Path);
            //保存到本地
            CommFuns.SaveFile(GlobalData.outerWritePath + commonScenesStruct.Path, wwwData.bytes);
            StartCoroutine(LoadData(APIHelper.APIScenesURL + commonScenesStruct.ScenePic, (wwwData1 =>
            {
                //保存到本地
                CommFuns.SaveFile(GlobalData.outerWritePath + commonScenesStruct.ScenePic, wwwData1.bytes);
                //下载完成
                DownloadFinish(value);
            })));
            // Set after the picture request has started, so from then on Update shows the row
            // between 50 and 100.
            intNewDown = 1;
        })));
    }

    /// <summary>
    /// 判断本地保存路径是否位于本地存储目录内
    /// </summary>
    /// <param name="relativePath"></param>
    /// <returns></returns>
    private static bool IsUnderWritePath(string relativePath)
    {
        if (string.IsNullOrEmpty(relativePath))
        {
            return false;
        }
        try
        {
            string basePath = GlobalData.outerWritePath;
            // Example: with write path "/data/" and relative path "scenes/a.pak", root is "/data"
            // and target is "/data/scenes/a.pak", which starts with "/data/" and passes.
            // "../a.pak" resolves to "/a.pak" and fails. Appending the separator keeps a sibling
            // such as "/data2/x" from passing.
            string root = Path.GetFullPath(string.IsNullOrEmpty(basePath) ? "." : basePath)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
            string target = Path.GetFullPath(basePath + relativePath);
            return target.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // GetFullPath throws on malformed paths, and such paths count as outside.
            return false;
        }
    }

    /// <summary>
    /// 删除下载
    /// </summary>
    public void DeleteDownload()
    {
        // A waiting row removes the scene from the common list and refreshes scene state without
        // touching the queue.
        if (intDownProgress == 0)
        {
            GlobalData.DeleteCommonScenes(commonScenesStruct);
            SendMessageUpwards("SetSpriteSceneState");
        }

        // A downloading row does the same and also moves the queue on to the index after its own.
        if (intDownProgress == 1)
        {
            GlobalData.DeleteCommonScenes(commonScenesStruct);
            SendMessageUpwards("SetSpriteSceneState");
            SendMessageUpwards("DownNextScene", thisvalue += 1);
        }

        // Runs in every state, including finished. The row is destroyed only when deleting the
        // stored scene data succeeds.
        if (DataManage.DeleteSceneData(commonScenesStruct))
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// 下载完成
    /// </summary>
    /// <param name="value"></param>
    public void DownloadFinish(int value)
    {
        intDownProgress = 2; 
        // The item leaves the pending data and joins the common scenes before the controller is
        // told to move on and refresh.
        DataManage.DeleteSceneData(commonScenesStruct);
        GlobalData.AddCommonScenes(commonScenesStruct);
        SendMessageUpwards("DownNextScene", value += 1);
        SendMessageUpwards("SetSpriteSceneState");

        // The row stays visible for three seconds at its final value before it is destroyed.
        StartCoroutine(WaitDestroy(3));
    }

    /// <summary>
    /// 等后删除
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    IEnumerator WaitDestroy(float value)
    {
        yield return new WaitForSeconds(value);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// 加载指定URL
    /// </summary>
    /// <param name="url"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    IEnumerator LoadData(string url, Action<WWW> cb)
    {
        // Overwrites the shared field, so Update always shows the request in flight, the package
        // first and then the picture.
        www = new WWW(url);
        yield return www;
        Debug.Log("加载!" + url + www.error);
        Progress.value = 0;
        // Errors are counted over both files and every retry of this item and are not reset on
        // success. The third one takes the last branch.
        if (string.IsNullOrEmpty(www.error))
        {
            cb(www);
        }
        else if (++intLoadError < 3)
        {
            // A failed request restarts the whole item from the package, even if the failure was
            // on the picture.
            StartDownload(thisvalue);
        }
        else
        {
            // At the third failure the item goes back to waiting, still listed for a later
            // download, and the queue moves on to the next index.
            intDownProgress = 0;
            SendMessageUpwards("DownNextScene", thisvalue + 1);
        }
    }

    /// <summary>
    /// 实例
    /// </summary>
    void Update()
    {
        if (www != null)
        {
            // Shows the current file's progress as 0 to 100.
            Progress.value = www.progress * 100;
            // The overlay is the "Downing" child of the scene's tile, a child of SceneManage's
            // objSpriteSceneParent named by the scene ID. Each level is checked before use, so a
            // missing tile or overlay is left alone.
            if (FindObjectOfType<SceneManage>() != null && FindObjectOfType<SceneManage>().objSpriteSceneParent != null && FindObjectOfType<SceneManage>().objSpriteSceneParent.transform.FindChild(commonScenesStruct.ID.ToString()) != null)
            {
                if (FindObjectOfType<SceneManage>().objSpriteSceneParent.transform.FindChild(commonScenesStruct.ID.ToString()).transform.FindChild("Downing") != null)
                {
                    // Once the fill has shrunk to 0.02 or less, the overlay is made fully
                    // transparent.
                    if (FindObjectOfType<SceneManage>().objSpriteSceneParent.transform.FindChild(commonScenesStruct.ID.ToString()).transform.FindChild("Downing").GetComponent<Image>().fillAmount <= 0.02f)
                    {
                        FindObjectOfType<SceneManage>().objSpriteSceneParent.transform.FindChild(commonScenesStruct.ID.ToString()).transform.FindChild("Downing").GetComponent<Image>().color = new Color(1f, 1f, 1f, 0f);
                    }
                    // The fill runs from 1 down to 0 as the current request completes.
                    FindObjectOfType<SceneManage>().objSpriteSceneParent.transform.FindChild(commonScenesStruct.ID.ToString()).transform.FindChild("Downing").GetComponent<Image>().fillAmount = 1 - www.progress;
                }
            }
        }
        else
        {
            Progress.value = 0;
        }
        if (www != null && slider.value < 100)
        {
            // Example: with the package saved (intNewDown 1) and the picture half loaded, (0.5 / 2
            // + 1 / 2) * 100 = 75. The check for values under 100 stops updates once the row
            // reaches 100.
            slider.value = (www.progress / intAllDownload + (float)intNewDown * 1 / intAllDownload) * 100;
            textDownInfo.text = slider.value + "%";
        }
    }
}
