/*
 * Button that frees unused assets and asks its assigned ChangeRoom to open node intNodeID; without
 * a ChangeRoom, the click does nothing more.
 */
using UnityEngine;
using UnityEngine.UI;

public class Play360Scene : MonoBehaviour {
		public ChangeRoom changeRoom;
		public int intNodeID;
		private Button thisButton;
		void Start () {
				thisButton = gameObject.GetComponent<Button>();
				thisButton.onClick.AddListener(OnClick);
		}
		
		private void OnClick(){
				Resources.UnloadUnusedAssets();
				if(changeRoom != null){
						changeRoom.OpenFuntion(intNodeID);
				}
		}
}
