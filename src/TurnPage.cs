/*
 * Button that frees unused assets and passes the album XML path, path type and node ID to the
 * native gotoPageCurve function. "__Internal" binds to code linked into the player itself, as in
 * iOS builds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Runtime.InteropServices;

public class TurnPage : MonoBehaviour {
		public string strXmlPath;
		public int intPathType;
		public int intShowID;
		private Button thisButton;
		[DllImport("__Internal", EntryPoint = "gotoPageCurve")]
		public static extern void gotoPageCurve(string xmlPath,int PathType, int showID);
		void Start () {
				thisButton = gameObject.GetComponent<Button>();
				thisButton.onClick.AddListener(OnClick);
		}
		
		private void OnClick(){
				Resources.UnloadUnusedAssets();
				Debug.Log("按钮点击!");
				gotoPageCurve(strXmlPath,intPathType,intShowID);
		}
}
