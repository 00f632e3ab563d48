/*
 * When its Toggle turns on, sends OnClickPointSelect with its node struct to this object and its
 * ancestors; turning off sends nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using FenmeLix;

public class PointControl : MonoBehaviour {
		public AlbumNodeStruct pointID;
		private Toggle thisToggle;

		void Start () {
				thisToggle 									= GetComponent<Toggle>();
				thisToggle.onValueChanged.AddListener(SetPoint);
		}

		private void SetPoint(bool value){
				if(value){
						SendMessageUpwards("OnClickPointSelect",pointID);
				}
		}
}
