/*
 * Builds one SceneDown row per pending scene under a grid and runs them as a queue, one download
 * at a time. OpenFuntion rebuilds the rows and starts index 0. Each row calls DownNextScene with
 * the next index when it finishes, gives up or is deleted, reaching this component through
 * SendMessageUpwards. Rows stay in listSpriteDown after they are destroyed, so indexes remain
 * stable and destroyed rows are skipped. Past the last row the queue polls every 0.1 seconds, so
 * rows appended later by AddNewSpriteSceneDown start on their own.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using FenmeLix;
using System.Collections.Generic;

// //<summary>
// //图片下载管理管理 
// //2015年10月30日
// //</summary>
public class SceneDownControl : MonoBehaviour
{
    /// <summary>
    /// 执行中的提示
    /// </summary>
    public GameObject objhint;

    /// <summary>
    /// 作为下载Sprite的父对象
    /// </summary>
    public GameObject objGrid;

    /// <summary>
    /// 生成的下载Sprite的预设
    /// </summary>
    public GameObject objSpriteDown;

    /// <summary>
    ///  场景管理的实例
    /// </summary>
    public SceneManage sceneManage;

    /// <summary>
    /// 场景选择的实例
    /// </summary>
    public SceneSelectControl sceneSelectControl;

    /// <summary>
    /// Queue order follows GlobalData.listDownCommonScene at the last rebuild, plus any rows
    /// appended since.
    /// </summary>
    private List<SceneDown> listSpriteDown = new List<SceneDown>();//存储下载的实例

    /// <summary>
    /// 下载列表打开的回调方法
    /// </summary>
    public void OpenFuntion()
    {
        StopAllCoroutines();//停止上次打开时的轮询, 只保留一条下载链
        SetNewSpriteSceneDown();//实例化下载Sprite
        DownNextScene(0);//开启下载，0表示列表里第一个下载对象
    }


    #region Sprite
    /// <summary>
    /// 实例化下载Sprite
    /// </summary>
    public void SetNewSpriteSceneDown()
    {
        listSpriteDown.Clear();//清空列表
        // Old row objects are only destroyed at the end of the frame, while the new rows are built
        // right away.
        DestroyChildObj(objGrid);
        foreach (CommonScenesStruct value in GlobalData.listDownCommonScene)
        {
            GameObject newgameObj = Instantiate(objSpriteDown) as GameObject;//实例化
            newgameObj.SetActive(true);
            newgameObj.transform.SetParent(objGrid.transform, false);
            SceneDown spriteobj = newgameObj.GetComponent<SceneDown>();
            if (spriteobj == null)
            {
                spriteobj = newgameObj.AddComponent<SceneDown>();
            }
            // The prefab must have children named "name", "Slider", "Info" and "Delete", or the
            // lookups below throw.
            spriteobj.commonScenesStruct = value;
            spriteobj.name = newgameObj.transform.FindChild("name").GetComponent<Text>();
            spriteobj.slider = newgameObj.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
            spriteobj.textDownInfo = newgameObj.transform.FindChild("Info").gameObject.GetComponent<Text>();
            spriteobj.buttonDelete = newgameObj.transform.FindChild("Delete").gameObject.GetComponent<Button>();
            // Each row starts in the waiting state, so its delete button works before its turn
            // comes.
            spriteobj.WaitDownload();
            listSpriteDown.Add(spriteobj);
        }
        SetSpriteSceneState();
    }

    /// <summary>
    /// 更新场景状态
    /// </summary>
    public void SetSpriteSceneState()
    {
        sceneManage.SetShowSceneState();
    }

    /// <summary>
    /// 在已下载的基础上生成下载Sprite
    /// </summary>
    /// <param name="value"></param>
    public void AddNewSpriteSceneDown(CommonScenesStruct value)
    {
        GameObject newgameObj = Instantiate(objSpriteDown) as GameObject;//实例化

        newgameObj.SetActive(true);
        newgameObj.transform.SetParent(objGrid.transform, false);
        SceneDown spriteobj = newgameObj.GetComponent<SceneDown>();

        if (spriteobj == null)
        {
            spriteobj = newgameObj.AddComponent<SceneDown>();
        }

        spriteobj.commonScenesStruct = value;
        spriteobj.name = newgameObj.transform.FindChild("name").GetComponent<Text>();
        spriteobj.slider = newgameObj.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
        spriteobj.textDownInfo = newgameObj.transform.FindChild("Info").gameObject.GetComponent<Text>();
        spriteobj.WaitDownload();
        // Appending at the end lets a queue that is polling past the last index pick up this row.
        listSpriteDown.Add(spriteobj);
    }

    /// <summary>
    /// 等待一段时间再执行操作
    /// </summary>
    /// <param name="time">等待时间</param>
    /// <param name="value">键值0为初始值，在下载过程中键值自动增加到图片数量，相当于在列表里运动</param>
    /// <returns></returns>
    IEnumerator WaitTime(float time, int value)
    {
        yield return new WaitForSeconds(time);
        DownNextScene(value);
    }

    /// <summary>
    /// 检查是否还有其他图片在队列里下载
    /// 
    /// </summary>
    /// <param name="value"></param>
    public void DownNextScene(int value)
    {
        // Past the end, the hint is hidden and the same index is checked again after 0.1 seconds.
        // This repeats until a row is appended or OpenFuntion stops the coroutines.
        if (value >= listSpriteDown.Count)
        {
            StartCoroutine(WaitTime(0.1f, value));
            objhint.SetActive(false);
        }
        else
        {
            objhint.SetActive(true);
            // Unity's null check is true for destroyed rows, so finished or deleted rows are
            // skipped by moving straight to the next index.
            if (listSpriteDown[value] != null)
            {
                listSpriteDown[value].StartDownload(value);
            }
            else
            {
                DownNextScene(value += 1);
            }
        }
    }
    #endregion
    private void DestroyChildObj(GameObject obj)
    {
        List<Transform> listChild = new List<Transform>();
        // Children are collected first and destroyed afterwards, so the destroy loop does not run
        // over the transform being iterated.
        foreach (Transform _trans in obj.transform)
        {
            listChild.Add(_trans);
        }
        for (int i = 0; i < listChild.Count; i++)
        {
            Destroy(listChild[i].gameObject);
        }
    }
}
