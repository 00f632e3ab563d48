/*
 * Builds one MyHouseDown row under objGrid for each house in GlobalData.listDownHouse and drives
 * the rows as a queue by index. DownNextHouse starts the row at an index. Each row reports back
 * with DownNextHouse at its index plus one when it finishes, fails three times or is deleted, and
 * SetSpriteHouseState refreshes houseManage's view. Past the end of the list, it checks again
 * every three seconds, so rows appended later are picked up.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;
using System.Collections.Generic;
using FenmeLix;

public class MyHouseDownControl : MonoBehaviour
{
    public GameObject objhint;
    public GameObject objGrid;
    public GameObject objSpriteDown;
    public MyHouseManage houseManage;

    /// <summary>
    /// Row order here is the queue order; entries for destroyed rows stay in the list and compare
    /// equal to null.
    /// </summary>
    List<MyHouseDown> listSpriteDown = new List<MyHouseDown>();

    void Start()
    {

    }

    public void OpenFuntion()
    {
        Debug.Log("开始下载户型!!!!!!!!!!!!!!!!!!!!");
        // Stops the polling of an earlier opening, so only one index chain runs; then rebuilds
        // every row from the pending list before starting at index 0.
        StopAllCoroutines();
        SetNewSpriteHouseDown();
        DownNextHouse(0);
    }

    public void SetNewSpriteHouseDown()
    {
        listSpriteDown.Clear();
        // Destroy is deferred to the end of the frame, so the old rows still exist briefly beside
        // the new ones.
        DestroyChildObj(objGrid);

        foreach (var info in GlobalData.listDownHouse)
        {
            GameObject obj = Instantiate(objSpriteDown) as GameObject;
            obj.SetActive(true);
            obj.transform.SetParent(objGrid.transform, false);
            MyHouseDown manage = obj.GetComponent<MyHouseDown>();
            if (manage == null)
            {
                manage = obj.AddComponent<MyHouseDown>();
            }
            manage.houseInfoStruct = info;
            // Each row's UI is wired by the child names in the template: name, Slider, Info and
            // Delete.
            manage.name = obj.transform.FindChild("name").GetComponent<Text>();
            manage.slider = obj.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
            manage.textDownInfo = obj.transform.FindChild("Info").gameObject.GetComponent<Text>();
            manage.buttonDelete = obj.transform.FindChild("Delete").gameObject.GetComponent<Button>();
            manage.WaitDownload();
            listSpriteDown.Add(manage);
        }
    }

    public void SetSpriteHouseState()
    {
        houseManage.SetShowHouseState();
    }

    /// <summary>
    /// Appends a row for a newly added house at the end of the queue without starting it; the
    /// polling in DownNextHouse starts it once the index reaches it.
    /// </summary>
    public void AddNewSpriteHouseDown(HouseCustomizeStruct value)
    {
        GameObject obj = Instantiate(objSpriteDown) as GameObject;
        obj.SetActive(true);
        obj.transform.SetParent(objGrid.transform, false);
        MyHouseDown manage = obj.GetComponent<MyHouseDown>();
        if (manage == null)
        {
            manage = obj.AddComponent<MyHouseDown>();
        }
        manage.houseInfoStruct = value;
        manage.name = obj.transform.FindChild("name").GetComponent<Text>();
        manage.slider = obj.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
        manage.textDownInfo = obj.transform.FindChild("Info").gameObject.GetComponent<Text>();
        manage.WaitDownload();
        listSpriteDown.Add(manage);
    }

    IEnumerator WaitTime(float time, int value)
    {
        yield return new WaitForSeconds(time);
        DownNextHouse(value);
    }

    public void DownNextHouse(int value)
    {
        if (value >= listSpriteDown.Count)
        {
            // Keeps the same index, so a row appended in the meantime is started on the next
            // check.
            StartCoroutine(WaitTime(3, value));

            objhint.SetActive(false);
        }
        else
        {
            objhint.SetActive(true);
            // In Unity a destroyed row compares equal to null, so finished or deleted rows are
            // skipped.
            if (listSpriteDown[value] != null)
            {
                listSpriteDown[value].StartDownload(value);
            }
            else
            {
                DownNextHouse(value += 1);
            }
        }
    }

    void DestroyChildObj(GameObject obj)
    {
        List<Transform> listTransform = new List<Transform>();

        // Children are collected first and destroyed afterwards, so the transform is not changed
        // while it is being iterated.
        foreach (Transform child in obj.transform)
        {
            listTransform.Add(child);
        }

        for (int i = 0; i < listTransform.Count; i++)
        {
            Destroy(listTransform[i].gameObject);
        }
    }
}
