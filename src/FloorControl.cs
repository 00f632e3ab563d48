/*
 * When its Toggle turns on, sends OnClickFloorSelect with its floor struct to this object and its
 * ancestors; turning off sends nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class FloorControl : MonoBehaviour {
		public AlbumFloorStruct nFloor;
		private Toggle thisToggle;
		
		void Start () {
				thisToggle 									= GetComponent<Toggle>();
				thisToggle.onValueChanged.AddListener(SetFloor);
		}
		
		private void SetFloor(bool value){
				if(value){
						SendMessageUpwards("OnClickFloorSelect",nFloor);
				}
		}
}
