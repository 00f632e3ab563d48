/*
 * Relays UI clicks on an item to its ancestors. Each public method, wired to a Button or Toggle
 * event, sends a named message upward that carries one of the item's fields. Methods that read the
 * Toggle forward only while it is on. CompanySelectManage and SceneSelectManage instead send a
 * cancel message when it is off, and ShowBigProduct clears the current selection directly. Only
 * the fields used by the methods an item is wired to need values.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class OnClickSetInfo : MonoBehaviour {
    public ProductTypesStruct productShowTypeNode;
    public int intProductShowNum;
    public ProductTypesStruct productTypeNode;
    public int intProductNum;
    public CompanyInfoStruct companyInfoNode;
    public CommonScenesStruct sceneInfoNode;
    public HouseCustomizeStruct houseInfoNode;
    public string buildName;
    public ScenesCustomizeStruct sceneCustomizeInfoNode;
    public string[] strFunStyArr = new string[3];
	// Use this for initialization
	void Start () {
	

	}

    public void UpdateInfoProductShowToggle()
    {
        // SendMessageUpwards calls the method on every component of this object and its parents
        // that defines it; with no receiver, Unity logs an error.
        SendMessageUpwards("ToggleClick", productShowTypeNode);
    }

    public void UpdateInfoProductShowButton()
    {
        // Needs a Toggle on this object; while the toggle is off nothing is sent.
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("ToggleClick", productShowTypeNode);
        }
    }

    public void UpdateInfoProductToggle()
    {
        SendMessageUpwards("ProductToggleClick", productTypeNode);
    }

    public void UpdateInfoProductButton()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("ProductToggleClick", productTypeNode);
        }
    }
    
    public void ShowBigProductShow()
    {
        // Sends the stored index, not a data node.
        SendMessageUpwards("ThumbClick", intProductShowNum);
    }

    public void ShowBigProduct()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("ProductThumbClick", intProductNum);
        }
        else
        {
			// Turning the toggle off resets the shared product selection directly rather than
			// sending a message.
			MasterControl.intCMRFunID = 0;
            GlobalData.texCurrentProduct = null;
        }
    }

    public void SelectSceneButton()
    {
        SendMessageUpwards("OpenSceneExperience", sceneInfoNode);
    }

    public void HouseCustomizeButton()
    {
        SendMessageUpwards("HouseOnClick", houseInfoNode);
    }

    public void SceneCustomizeButton()
    {
        SendMessageUpwards("SceneCustomizeOnClick", sceneCustomizeInfoNode);
    }

    public void FilterSceneInfo()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            // The three-element array travels as one message argument.
            SendMessageUpwards("FilterOnClick", strFunStyArr);
        }
    }

    public void FilterBuildInfo()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("FilterBuildOnClick", buildName);
        }
    }

    public void CompanySelectManage()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("CompanySelectOnClick", companyInfoNode);
        }
        else
        {
            // Turning off sends a separate cancel message carrying the same node.
            SendMessageUpwards("CompanyCancelOnClick", companyInfoNode);
        }
    }

    public void CompanyDownManage()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("CompanyDownOnClick", companyInfoNode);
        }
    }

    public void HouseSelectManage()
    {

        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("HouseSelectOnClick", houseInfoNode);
        }
        else
        {
            // Both branches send HouseSelectOnClick, so on and off are not distinguished here.
            SendMessageUpwards("HouseSelectOnClick", houseInfoNode);
        }
    }

    public void HouseDownManage()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("HouseDownOnClick", houseInfoNode);
        }
    }

    public void SceneSelectManage()
    {
        if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("SceneSelectOnClick", sceneInfoNode);
        }
        else
        {
            SendMessageUpwards("SceneCancelOnClick", sceneInfoNode);
        }
    }

    public void SceneDownManage()
    {
        // With no network (ExamineNetwork returns 0), a hint is shown and nothing is sent,
        // whatever the toggle state.
        if (CommFuns.ExamineNetwork() == 0)
        {
            MasterControl.OpenHint("NETWORK_ERROR1", GeneralHint.YESONLY);
        }
        else if (transform.GetComponent<Toggle>().isOn)
        {
            SendMessageUpwards("SceneDownOnClick", sceneInfoNode);
        }
    }

    public void SceneDeleteManage()
    {
        SendMessageUpwards("DeleteSceneOnClick", sceneInfoNode);
    }

    public void HouseDeleteManage()
    {
        SendMessageUpwards("DeleteHouseOnClick", houseInfoNode);
    }

    public void MyHouseBigPicOnClick()
    {
        transform.parent.gameObject.SetActive(false);
        // FindObjectOfType returns the first active EnhanceProManager; if there is none, this
        // assignment throws.
        FindObjectOfType<EnhanceProManager>().manualUpdate = true;
    }

}
