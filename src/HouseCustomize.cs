/*
 * Switches between the my-house panel and the customized-house promotion panel; opening either one
 * first hides both.
 */
using UnityEngine;
using UnityEngine.UI;

public class HouseCustomize : MonoBehaviour
{
	public Toggle togCustomizeHouse;
	public Toggle togMyHouse;
	public HousePromotion objCustomizeHouse;
	public GameObject objMyHouse;

	// Use this for initialization
	void Start ()
	{
			
	}

	public void OpenFunction ()
	{
		Debug.Log ("打开我的户型111111111---" + MasterControl.houseint);
		this.gameObject.SetActive (true);
		OpenMyHouse (true);
		
		// When houseint is 0, the promotion panel is opened after my-house, and its reset hides
		// my-house again, so only the promotion panel stays visible.
		if (MasterControl.houseint == 0) {
			OpenCustomizeHouse (true);
		}
	}
	
	//初始化功能
	public void ResetFun ()
	{
		objCustomizeHouse.gameObject.SetActive (false);
		objMyHouse.SetActive (false);
	}
	
	//打开定制户型
	public void OpenCustomizeHouse (bool value)
	{
		if (value) {
			ResetFun ();
		}
		objCustomizeHouse.OpenFuntion (value);
	}
	
	//打开我的户型
	public void OpenMyHouse (bool value)
	{
		Debug.Log ("打开我的户型" + value);
		if (value) {
			ResetFun ();
		}
		print (objMyHouse);
		print (objMyHouse.GetComponent<MyHouseManage> ());
		objMyHouse.SetActive (value);
		// The manager is searched on the panel and its children, then told whether to open or
		// close.
		objMyHouse.GetComponentInChildren<MyHouseManage> ().OpenFun (value);
	}
}
