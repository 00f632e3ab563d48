using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Button that holds a video path; a click plays the downloaded video full screen.
/// </summary>
public class PlayVideo : MonoBehaviour {
		public string videoPath;
		private Button thisButton;
		void Start () {
				thisButton = gameObject.GetComponent<Button>();
				thisButton.onClick.AddListener(OnClick);
		}
		
		private void OnClick(){
				Resources.UnloadUnusedAssets();
				Debug.Log("播放视频!" + videoPath);
				Handheld.PlayFullScreenMovie("file://" + FenmeLix.GlobalData.outerWritePath + videoPath);
		}
}
