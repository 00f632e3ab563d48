/*
 * Button that asks ancestors to run SetNewSpriteCultureShow with ParentID, which is a folder's own
 * NodeID or, for the return button, the level above.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnClickFuntion : MonoBehaviour {
		public int ParentID;
		private Button thisButton;
		void Start () {
				thisButton = gameObject.GetComponent<Button>();
				thisButton.onClick.AddListener(ReturnButton);
		}

		public void ReturnButton(){
				SendMessageUpwards("SetNewSpriteCultureShow",ParentID);
		}
}
