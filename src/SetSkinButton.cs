/*
 * Button that applies the skin with its SkinID and stores that ID in PlayerPrefs under the key
 * SkinID.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetSkinButton : MonoBehaviour 
{
	//皮肤按钮ID
	public int SkinID;

	void Start () 
	{
		this.GetComponent<Button> ().onClick.AddListener (SetSkinID);
	}
	//按下就改变皮肤ID
	public void SetSkinID()
	{
		SetSkin.SetSkinFuntion (SkinID);
		PlayerPrefs.SetInt("SkinID", SkinID);
	}
}
