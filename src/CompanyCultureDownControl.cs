/*
 * Builds the queue of download rows and runs them one at a time. OpenFuntion creates one row per
 * entry in GlobalData.listDownCompanyCulture under the grid and starts index 0. Each row reports
 * back through SendMessageUpwards to DownNextCompany with the next index, so only one row
 * downloads at a time. Past the end of the list, the control hides the hint and tries the same
 * index again every three seconds, which picks up rows appended by AddNewSpriteCompanyCultureDown.
 * SetSpriteCompanyCultureState passes refresh requests on to CompanyCultureManage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using FenmeLix;
using UnityEngine.UI;

//Create data:2017年3月25日
//Description:App下载公司行政文化的控制脚本

public class CompanyCultureDownControl : MonoBehaviour
{
   /// <summary>
   /// Rows in grid order; the index each row sends back refers to this list. A row that destroyed
   /// itself stays in the list and compares equal to null under Unity, so DownNextCompany skips it.
   /// </summary>
   private List<CompanyCultureDown> listSpriteDown = new List<CompanyCultureDown>();
    public GameObject objhint;
    public GameObject objGrid;
    public GameObject objSpriteDown;

    public CompanyCultureManage companyCultureManage;
    public void OpenFuntion()
    {
        Debug.Log("打开该功能!");
        StopAllCoroutines();//停止上次打开时的轮询, 只保留一条下载链
        SetNewSpriteCompanyCultureDown();
        DownNextCompany(0);
    }

    public void SetNewSpriteCompanyCultureDown()
    {
        // The list and the grid are cleared together so indices restart at 0 and match the new
        // rows.
        listSpriteDown.Clear();
        DestroyChildObj(objGrid);
        foreach (CompanyInfoStruct companyInfo in GlobalData.listDownCompanyCulture)
        {
            GameObject objNew = Instantiate(objSpriteDown) as GameObject;
            objNew.SetActive(true);
            objNew.transform.SetParent(objGrid.transform, false);

            CompanyCultureDown _CompanyCultureDown = objNew.GetComponent<CompanyCultureDown>();
            if (_CompanyCultureDown == null)
            {
                _CompanyCultureDown = objNew.AddComponent<CompanyCultureDown>();
            }
            _CompanyCultureDown.companyInfoStruct = companyInfo;
            // The prefab must have children named name, Slider, Info and Delete. FindChild returns
            // null for a missing child, and the chained GetComponent call would then throw.
            _CompanyCultureDown.name = objNew.transform.FindChild("name").GetComponent<Text>();
            _CompanyCultureDown.slider = objNew.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
            _CompanyCultureDown.textDownInfo = objNew.transform.FindChild("Info").gameObject.GetComponent<Text>();
            _CompanyCultureDown.buttonDelete = objNew.transform.FindChild("Delete").gameObject.GetComponent<Button>();
            // Puts the row at step 0 and shows the company name until its turn comes.
            _CompanyCultureDown.WaitDownload();
            listSpriteDown.Add(_CompanyCultureDown);
        }
    }

    public void SetSpriteCompanyCultureState()
    {
        companyCultureManage.SetShowCompanyState();
    }

    /// <summary>
    /// Appends a row at the end of the list, so a polling DownNextCompany reaches it at the next
    /// free index.
    /// </summary>
    public void AddNewSpriteCompanyCultureDown(CompanyInfoStruct value)
    {
        GameObject objNew = Instantiate(objSpriteDown) as GameObject;
        objNew.SetActive(true);
        objNew.transform.SetParent(objGrid.transform, false);

        CompanyCultureDown _companyCultureDown = objNew.GetComponent<CompanyCultureDown>();
        if (_companyCultureDown == null)
        {
            _companyCultureDown = objNew.AddComponent<CompanyCultureDown>();
        }
        _companyCultureDown.companyInfoStruct = value;
        _companyCultureDown.name = objNew.transform.FindChild("name").GetComponent<Text>();
        _companyCultureDown.slider = objNew.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
        _companyCultureDown.textDownInfo = objNew.transform.FindChild("Info").gameObject.GetComponent<Text>();
        _companyCultureDown.WaitDownload();
        listSpriteDown.Add(_companyCultureDown);
    }

    IEnumerator WaitTime(float time,int value)
    {
        yield return new WaitForSeconds(time);
        DownNextCompany(value);
    }

    public void DownNextCompany(int value)
    {
        // For example, with three rows, index 3 schedules another call for index 3 after three
        // seconds. This repeats until a row is appended at index 3.
        if (value >= listSpriteDown.Count)
        {
            StartCoroutine(WaitTime(3, value));
            objhint.SetActive(false);
        }
        else
        {
            objhint.SetActive(true);
            if (listSpriteDown[value] != null)
            {
                listSpriteDown[value].StartDownload(value);
            }
            else
            {
                // An empty slot is skipped at once by moving to the following index.
                DownNextCompany(value += 1);
            }
        }
    }

    /// <summary>
    /// 销毁GameObject物体里所有的子物体
    /// </summary>
    /// <param name="obj"></param>
    private void DestroyChildObj(GameObject obj)
    {
        // Children are collected first and then destroyed. Unity applies Destroy at the end of the
        // frame, so the children stay in the hierarchy until then.
        List<Transform> objs = new List<Transform>();
        foreach (Transform tmp in obj.transform)
        {
            objs.Add(tmp);
        }
        for (int i = 0; i < objs.Count; ++i)
        {
            Destroy(objs[i].gameObject);
        }
    }
}
