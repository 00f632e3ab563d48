/*
 * Builds one ProductDown row per pending company under objGrid and downloads them one at a time.
 * DownNextCompany(index) starts the row at that index. Each row sends its index plus one back
 * through "DownNextCompany" when it finishes, is deleted while active, or fails its profile fetch,
 * which chains the rows. Past the last row, the hint is hidden and the same index is retried every
 * three seconds, so a row appended later by AddNewSpriteProductDown is still started.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using FenmeLix;
using VeldaTec.Common;

public class ProductDownControl : MonoBehaviour {

	public GameObject objhint;
	public GameObject objGrid;
	public GameObject objSpriteDown;
	public SearchProductManageScript productManage;
	
	/// <summary>
	/// Rows in creation order, starting with GlobalData.listDownCompanyInfo; the index a row sends
	/// back refers to this list.
	/// </summary>
	private List<ProductDown> listSpriteDown = new List<ProductDown>();

	public void OpenFuniton()
	{
		// Stops the polling of an earlier opening, so only one index chain runs.
		StopAllCoroutines();
		SetNewSpriteProductDown();
		DownNextCompany (0);
	}

	public void SetNewSpriteProductDown(){
		listSpriteDown.Clear();
		DestroyChildObj(objGrid);
		for(int i=0;i<GlobalData.listDownCompanyInfo.Count;i++)
		{
			GameObject objProgress = GameObject.Instantiate(objSpriteDown) as GameObject;
			objProgress.SetActive(true);
			objProgress.transform.SetParent(objGrid.transform,false);
			ProductDown productDown=null;
			if ((productDown = objProgress.GetComponent<ProductDown>()) == null) 
			{
				productDown = objProgress.AddComponent<ProductDown>();
			}
			productDown.companyInfoStruct = GlobalData.listDownCompanyInfo[i];
			// The row prefab must have children named name, Slider, Info and Delete.
			productDown.name = objProgress.transform.FindChild("name").GetComponent<Text>();
			productDown.slider = objProgress.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
			productDown.textDownInfo = objProgress.transform.FindChild("Info").gameObject.GetComponent<Text>();
			productDown.buttonDelete = objProgress.transform.FindChild("Delete").gameObject.GetComponent<Button>();

			// Needs name and slider assigned first.
			productDown.WaitDownload();

			listSpriteDown.Add(productDown);
		}
	}

	public void SetSpriteProductState()
	{
		productManage.SetShowCompanyState ();
	}

	public void AddNewSpriteProductDown(CompanyInfoStruct value){
		
		GameObject objProgress = GameObject.Instantiate(objSpriteDown) as GameObject;
		objProgress.SetActive(true);
		objProgress.transform.SetParent(objGrid.transform,false);
		ProductDown productDown=null;
		if ((productDown = objProgress.GetComponent<ProductDown>()) == null) 
		{
			productDown = objProgress.AddComponent<ProductDown>();
		}
		productDown.companyInfoStruct = value;
		productDown.name = objProgress.transform.FindChild("name").GetComponent<Text>();
		productDown.slider = objProgress.transform.FindChild("Slider").gameObject.GetComponent<Slider>();
		productDown.textDownInfo = objProgress.transform.FindChild("Info").gameObject.GetComponent<Text>();
		productDown.WaitDownload();
		// Appending keeps existing indices valid, so the waiting retry reaches the new row.
		listSpriteDown.Add(productDown);
	}
	IEnumerator WaitTime(float time,int value){
		yield return new WaitForSeconds(time);
		DownNextCompany(value);
	}

	public void DownNextCompany(int value)
	{
		if (value >= listSpriteDown.Count) 
		{
			StartCoroutine(WaitTime(3.0f,value));
			objhint.SetActive(false);
		} 
		else {
			objhint.SetActive(true);
			// A destroyed row compares equal to null in Unity and is skipped by moving on to the
			// next index.
			if(listSpriteDown[value]!=null)
			{
			listSpriteDown[value].StartDownload(value);
			}else
			{
				DownNextCompany(value=value+1);
			}
		}
	}

	private void DestroyChildObj(GameObject obj){
		// Children are collected first, then each is destroyed; removal takes effect at frame end.
		List<Transform> tempTransforms = new List<Transform>();
		foreach(Transform child in obj.transform)
		{
			tempTransforms.Add(child);
		}
		for(int i=0;i<tempTransforms.Count;i++){
			Destroy(tempTransforms[i].gameObject);
		}
	}
}
