/*
 * Switches between a product search panel and a second window. Opening shows the panel, asks the
 * search script to download products and hides the other window. Closing calls the master control,
 * clears the input, destroys the results under the search script's company parent and swaps the
 * windows back. Start must run first, because it caches the components these calls use.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class OpenProductManagerWindowScript : MonoBehaviour {

    public GameObject productSerachWindowObject;
    public GameObject objSearchWindow;
    public GameObject searchInput;
    public GameObject objMasterControl;
    private SearchProductManageScript searchSp;
    private MasterControl masterControlScripts;
    private Text text;
    private InputField input;
    // Use this for initialization
    void Start () {
        searchSp = productSerachWindowObject.GetComponent<SearchProductManageScript>();
        masterControlScripts = objMasterControl.GetComponent<MasterControl>();
        text = searchInput.transform.FindChild("Text").GetComponent<Text>();
        input = searchInput.GetComponent<InputField>();
    }
    
    // Update is called once per frame
    void Update () {
	
    }


    public void OpenWindow(){

        // The panel's active flag alone decides which branch runs.
        if (!productSerachWindowObject.active) {
            productSerachWindowObject.SetActive(true);
            searchSp.DownloadProduct(true);
            objSearchWindow.SetActive(false);
        } else {
            masterControlScripts.OpenProductShow();
            input.text = string.Empty;
            DestroyChildObj(searchSp.objSpriteCompanyParent);
            productSerachWindowObject.SetActive(false);
            objSearchWindow.SetActive(true);
        }
        
    }


    //查询数据
    public void StartSearch(){
        // Reads the child Text shown by the field, not the InputField's own text property.
        string text = this.text.text;

        if (text == string.Empty)
        {
            return;
        } 
        searchSp.SearchProduct(text);

    } 


   
     private void DestroyChildObj(GameObject obj){

        // Children are copied to a list first, so the loop does not walk the transform while
        // destroying its children.
        List<Transform> childObj = new List<Transform>();
        foreach (Transform child in obj.transform)
        {
            childObj.Add(child);
        }  

        for (int i = 0; i < childObj.Count; i++)
        { 
            GameObject.Destroy(childObj[i].gameObject);
        }
    }
}
