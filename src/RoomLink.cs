/*
 * Clickable marker in the 3D view that pulses its brightness and, on click, asks the ChangeRoom
 * found on the object tagged Canvas360 to move to floor nFloor, viewpoint nViewPoint.
 */
using UnityEngine;

public class RoomLink : MonoBehaviour {
		public int nFloor;
		public int nViewPoint;
		private ChangeRoom changeRoom;
		private float ColorChange;
		private bool bload;

		void Start () {
				// OnMouseDown needs a collider, so a BoxCollider is added if none exists.
				if (!GetComponent<BoxCollider>())
				{
						gameObject.AddComponent<BoxCollider>();
				}
				if(GameObject.FindGameObjectWithTag("Canvas360")){
						Transform trans = GameObject.FindGameObjectWithTag("Canvas360").transform;
						changeRoom = trans.GetComponent<ChangeRoom>();
				}else{
						Debug.Log("Find error");
				}
		}
		
		void Update () {
				// PingPong gives 0 to 0.2, so brightness runs 0.8 to 1.0 and back every 0.8 s.
				ColorChange 								= Mathf.PingPong(Time.time * 0.5f , 0.2f) + 0.8f;
				gameObject.renderer.material.color 			= new Color(ColorChange,ColorChange,ColorChange,1);
		}

		void OnMouseDown(){
				// bload is set after the first send, so each marker sends at most one request.
				if(changeRoom && !bload){
						changeRoom.OnClickArrowSelect(nFloor, nViewPoint);
						bload = true;
				}
		}
}
