/*
 * Sits on a button and, when it is clicked, opens the path of the first help video with the
 * platform's URL handler.
 */
using UnityEngine;
using UnityEngine.UI;

public class HelpVideoFuntion : MonoBehaviour 
{
	private Button thisButton;
	// Use this for initialization
	void Start () 
	{
		thisButton = this.gameObject.GetComponent<Button> ();
		thisButton.onClick.AddListener (OnClick);
	}
	//播放帮助视频
	private void OnClick()
	{
        Resources.UnloadUnusedAssets();
        // If the help video list is empty, the click does nothing after unloading unused assets.
        if (FenmeLix.GlobalData.listHelpVideo.Count > 0)
        {
            Application.OpenURL(FenmeLix.GlobalData.listHelpVideo[0].Path);
        }
	}

}
