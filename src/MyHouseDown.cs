/*
 * Downloads one pending house's files as a row in a download list. SetDownList gathers the scenes
 * that match the house's BuildID and ID. StartDownPic and StartDownloadData then chain coroutine
 * downloads of the mini picture, the full picture and each scene, saving each under
 * GlobalData.outerWritePath and skipping files already on disk. Each callback starts the next
 * download, so the shared www field points at the latest request, which Update turns into progress
 * bars and tip text. At the end, or after a third failure, the row sends DownNextHouse upward with
 * its index plus one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FenmeLix;
using System.IO;

public class MyHouseDown : MonoBehaviour
{
    public Slider slider;
    public Slider Progress;
    public Text name;
    public Text textDownInfo;
    public Button buttonDelete;
    public HouseCustomizeStruct houseInfoStruct;

    public List<ScenesCustomizeStruct> listDownHouseScenes = new List<ScenesCustomizeStruct>();

    WWW www;
    int intNewDown;
    /// <summary>
    /// Total items to fetch: the two pictures plus one per scene; SetDownList resets it, and it is
    /// the divisor for the slider percentage.
    /// </summary>
    int intAllDownload = 2;
    /// <summary>
    /// Row stage: 0 waiting, 1 set by StartDownload, 2 once the scene list is built (the only stage
    /// in which Update shows a percentage), 3 finished.
    /// </summary>
    int intDownProgress;
    /// <summary>
    /// This row's index in the parent's list, sent upward so the parent can start the next row.
    /// </summary>
    int thisvalue;
    //下载失败的次数, 第三次失败后放弃该户型
    int intLoadError;
    //record the houseinfo while it was downloading
    string downing_TotalCount;
    /// <summary>
    /// The 1-based position of the item now loading, shown with downing_TotalCount as current/total
    /// in the tip text.
    /// </summary>
    string current_Count;
    void Start()
    {
        buttonDelete.onClick.AddListener(DeleteDownload);
    }

    public void WaitDownload()
    {
        intDownProgress = 0;
        slider.value = 0;
        slider.interactable = false;
        name.text = houseInfoStruct.BuildName + "-" + houseInfoStruct.Name;
    }

    public void StartDownload(int value)
    {
        thisvalue = value;
        intDownProgress = 1;
        SetDownList();
        StartDownPic();
    }

    public void SetDownList()
    {
        listDownHouseScenes.Clear();
        for (int i = 0; i < GlobalData._listScenesCustomize.Count; i++)
        {
            if (houseInfoStruct.BuildID == GlobalData._listScenesCustomize[i].BuildID)
            {
                if (houseInfoStruct.ID == GlobalData._listScenesCustomize[i].HouseID)
                {
                    listDownHouseScenes.Add(GlobalData._listScenesCustomize[i]);
                }
            }
        }
        // Example: a house with 4 scenes gives 6 items, so after the two pictures the slider reads
        // 2/6, about 33%.
        intAllDownload = 2 + listDownHouseScenes.Count;
        intNewDown = 0;
        intDownProgress = 2;
    }

    void StartDownPic()
    {
        //判断该文件是否已经存在
        if (System.IO.File.Exists(GlobalData.outerWritePath + houseInfoStruct.PicPath))
        {
            //这里主要是为了判定是否判断已经把小图和大图都下载完了
            intNewDown = 2;
            // The mini picture is not checked here; an existing full picture alone counts both
            // pictures as done.
            StartDownloadData(0);
        }
        else
        {
            downing_TotalCount = (listDownHouseScenes.Count + 2).ToString();
            current_Count = "1";
            // The full-picture request starts only inside the mini-picture callback, so the two
            // requests run one after the other.
            StartCoroutine(LoadData(APIHelper.APIHouseURL + houseInfoStruct.MiniPicPath
                    , (data) =>
                    {
                        if (data != null)
                        {
                            intNewDown = 1;
                            CommFuns.SaveFile(GlobalData.outerWritePath + houseInfoStruct.MiniPicPath, data);
                        }

                        downing_TotalCount = (listDownHouseScenes.Count + 2).ToString();
                        current_Count = "2";
                        StartCoroutine(LoadData(APIHelper.APIHouseURL + houseInfoStruct.PicPath
                                                , (data1) =>
                                                {
                                                    // A null full picture is skipped like the mini
                                                    // one, so the chain still goes on to the scenes.
                                                    if (data1 != null)
                                                    {
                                                        CommFuns.SaveFile(GlobalData.outerWritePath + houseInfoStruct.PicPath, data1);
                                                    }
                                                    intNewDown = 2;
                                                    StartDownloadData(0);
                                                }));
                    }));
        }
    }

    void StartDownloadData(int value)
    {
        // Past the last scene, or the house has no scenes: the house is complete.
        if (value >= listDownHouseScenes.Count)
        {
            DownloadFinish();
            return;
        }

        if (System.IO.File.Exists(GlobalData.outerWritePath + listDownHouseScenes[value].Path))
        {
            // A file already on disk counts as done without a request, and this recursion runs
            // synchronously until it reaches a missing file or the end.
            intNewDown++;
            StartDownloadData(value += 1);
        }
        else
        {
            downing_TotalCount = (listDownHouseScenes.Count + 2).ToString();
            // Scenes come after the two pictures, so index 0 shows as item 3; with 4 scenes, index
            // 1 reads 4/6.
            current_Count = (value + 3).ToString();
            StartCoroutine(LoadData(APIHelper.APIHouseURL + listDownHouseScenes[value].Path,
                                    (data) =>
                                    {
                                        if (data != null)
                                        {
                                            // Reads the captured value before the increment below,
                                            // so the data is saved under the scene that was
                                            // requested.
                                            CommFuns.SaveFile(GlobalData.outerWritePath + listDownHouseScenes[value].Path, data);
                                        }
                                        intNewDown++;
                                        StartDownloadData(value += 1);
                                    }));
        }
    }

    public void DeleteDownload()
    {
        // Only a row that has started and not finished deletes its partial files and hands the
        // queue to the next row; a waiting or finished row just leaves the pending list.
        if (intDownProgress >= 1 &&
            intDownProgress < 3)
        {
            GlobalData.DeleteHouseFile(houseInfoStruct);
            SendMessageUpwards("DownNextHouse", thisvalue += 1);
        }

        // Removes the house from the pending-download profile; the row is destroyed only if that
        // removal reports success.
        if (GlobalData.DeleteHouse(houseInfoStruct, APIHelper.strProfileCustomizeDownFile))
        {
            SendMessageUpwards("SetSpriteHouseState");
            Destroy(this.gameObject);
        }
    }

    public void DownloadFinish()
    {
        print("xiazaiwancheng!!!!!!!!!!!!___________________");

        // Forces the counters to full, so the percentage reads 100 even when some items came back
        // null and were skipped.
        intNewDown = intAllDownload;
        intDownProgress = 3;
        slider.value = 100;

        // Moves the house from the pending-download profile to the downloaded-scenes profile.
        GlobalData.AddHouse(houseInfoStruct, APIHelper.strProfileCustomizeScenes);
        GlobalData.DeleteHouse(houseInfoStruct, APIHelper.strProfileCustomizeDownFile);
        SendMessageUpwards("DownNextHouse", thisvalue += 1);
        SendMessageUpwards("SetSpriteHouseState");

        //wait
        StartCoroutine(WaitDestroy(3));
    }

    /// <summary>
    /// Keeps the finished row visible for the given number of seconds before removing it; the
    /// parent then finds a null entry at this index.
    /// </summary>
    IEnumerator WaitDestroy(float value)
    {
        yield return new WaitForSeconds(value);
        Destroy(this.gameObject);
    }

    private IEnumerator LoadData(string url, System.Action<byte[]> cb)
    {
        // When the last two characters of the URL contain a slash, the stored path is empty or
        // ends in a folder. No request is made, and the callback gets null, which callers treat as
        // a skipped item.
        if (url.Substring(url.Length - 2, 2).Contains("/"))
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
            cb(www.bytes);
        }
        else if (++intLoadError < 3)
        {
            // A failure restarts the whole house through StartDownload. Saved scene files and a
            // saved full picture are skipped by the exists checks, and the error count carries
            // over across restarts.
            StartDownload(thisvalue);
        }
        else
        {
            // At the third failure the house goes back to waiting, still listed for a later
            // download, and the queue moves on to the next house.
            intDownProgress = 0;
            SendMessageUpwards("DownNextHouse", thisvalue + 1);
        }
    }

    void Update()
    {
        if (www != null)
        {
            // www stays set after a request ends, so the bars keep the last request's progress
            // until the next request starts.
            Progress.value = www.progress * 100;
            if (FindObjectOfType<MyHouseManage>() != null)
            {
                print(1);
                if (FindObjectOfType<MyHouseManage>().objSpriteParent != null)
                {
                    print(2);
                    // The house's sprite under MyHouseManage is found by the name BuildID_ID. Its
                    // Downing image fill drops from 1 to 0 as the request progresses.
                    if (FindObjectOfType<MyHouseManage>().objSpriteParent.transform.FindChild(houseInfoStruct.BuildID + "_" + houseInfoStruct.ID) != null)
                    {
                        print(3);
                        if (FindObjectOfType<MyHouseManage>().objSpriteParent.transform.FindChild(houseInfoStruct.BuildID + "_" + houseInfoStruct.ID).transform.FindChild("Downing") != null)
                        {
                            print(4);
                            FindObjectOfType<MyHouseManage>().objSpriteParent.transform.FindChild(houseInfoStruct.BuildID + "_" + houseInfoStruct.ID).transform.FindChild("Downing").transform.FindChild("Tips").GetComponent<Text>().text = "正在下载户型资源(" + current_Count + "/" + downing_TotalCount + ")";
                            FindObjectOfType<MyHouseManage>().objSpriteParent.transform.FindChild(houseInfoStruct.BuildID + "_" + houseInfoStruct.ID).transform.FindChild("Downing").GetComponent<Image>().fillAmount = 1 - www.progress;
                        }
                    }
                }
            }
        }
        else
        {
            Progress.value = 0;
        }

        if (www != null &&
            slider.value < 100 &&
            intDownProgress == 2)
        {
            // Item-level percentage: 3 of 6 items gives 50. The update stops once the slider
            // reaches 100.
            slider.value = intNewDown * 1.0f / intAllDownload * 100;
            textDownInfo.text = slider.value + "%";
        }
    }
}
