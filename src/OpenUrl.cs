/*
 * Button that frees unused assets and opens Path with Application.OpenURL; an empty Path only
 * logs.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrl : MonoBehaviour {
		public string Path;
		private Button thisButton;
		void Start () {
				thisButton = gameObject.GetComponent<Button>();
				thisButton.onClick.AddListener(OnClick);
		}
		
		private void OnClick(){
				Resources.UnloadUnusedAssets();
				Debug.Log("播放视频!" + Path);
				if(Path != string.Empty){
						Application.OpenURL(Path);
				}
		}
}
