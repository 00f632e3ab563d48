/*
 * Lets the user pick, move and spin the parent object of the one carrying this script.
 * OnUpAsButton keeps a single selection in GlobalData.objBaiJian: clicking an unselected object
 * selects it, clicking the selected one clears it, and any previous selection loses its highlight
 * through SelectState. MoveFuntion and RotateFuntion take pointer event data and act on the parent
 * transform cached in Start, so Start must run before either is called.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using FenmeLix;

public class DecorateControl : MonoBehaviour {
		
		/// <summary>
		/// The parent transform. Moves and rotations act on the parent, not on the object this
		/// script sits on.
		/// </summary>
		private Transform ThisTransform;


		// Use this for initialization
		void Start () {				
				ThisTransform = transform.parent.transform;
							 
		}
		
		
		
		public void OnMouseDown(){
				
		}

		public void OnMouseUp(){				
		
		}
		
		public void OnUpAsButton(){
				
				// When MasterControl.intCMRFunID is 4, the click is ignored and the selection is
				// left as it was.
				if (MasterControl.intCMRFunID == 4)
                {
                    return;
                }
            if (GlobalData.objBaiJian == null)
            {
                GlobalData.objBaiJian = gameObject.gameObject.transform.parent.gameObject;
                SelectState(true);
            }
            else
            {
                // A second click on the object that is already selected deselects it.
                if (GlobalData.objBaiJian == transform.parent.gameObject)
                {
                    SelectState(false);
                    GlobalData.objBaiJian = null;
                }
                else
                {
                    // The old selection must have a child named "MX" with a DecorateControl, or
                    // this lookup throws before the new object is selected.
                    GlobalData.objBaiJian.transform.FindChild("MX").GetComponent<DecorateControl>().SelectState(false);
                    GlobalData.objBaiJian = gameObject.gameObject.transform.parent.gameObject;
                    SelectState(true);
                }
            }
		}

		public void MoveFuntion(PointerEventData data)
		{
				Debug.Log("ThisTransform.forward="+ThisTransform.forward);
				// With the parent facing down, it follows only hits on surfaces whose normal
				// points up.
				if(ThisTransform.forward.y < -0.99f)
				{
						
						if(data.worldNormal.y > 0.99f)
						{
								Debug.Log(data.worldNormal + "   "+ThisTransform.forward);
								ThisTransform.localPosition = data.worldPosition + MasterControl.baiJianObjpotOffset;
						}
				}
				// The mirror case: with the parent facing up, it follows only surfaces whose
				// normal points down.
				if(ThisTransform.forward.y > 0.99f)
				{
						
						if(data.worldNormal.y < -0.99f)
						{
								Debug.Log(data.worldNormal + "   "+ThisTransform.forward);
								ThisTransform.localPosition = data.worldPosition + MasterControl.baiJianObjpotOffset;
						}
				}
				Debug.Log("ThisTransform.Dot="+Vector3.Dot(ThisTransform.forward,new Vector3(0,1,0)));
				// With the parent roughly level (its forward within about 6 degrees of
				// horizontal), it follows only vertical surfaces.
				if(Mathf.Abs(Vector3.Dot(ThisTransform.forward,new Vector3(0,1,0))) < 0.1f)
				{
						
						if(Mathf.Abs(data.worldNormal.y) < 0.01f)
						{
								Debug.Log (data.worldNormal+" hisTransform.rotation=  "+ThisTransform.rotation);
                                ThisTransform.localPosition = data.worldPosition + MasterControl.baiJianObjpotOffset;

								Debug.Log("Debug.Log(ThisTransform.rotation)="+ThisTransform.rotation);
								// The yaw is set from the wall normal: (-1,0,0) gives 90, (1,0,0)
								// gives 270, (0,0,1) gives 180 and (0,0,-1) gives 0. On a diagonal
								// wall the object moves but keeps its yaw.
								if(data.worldNormal.x < -0.9f)
                                {
										ThisTransform.eulerAngles = new Vector3(ThisTransform.eulerAngles.x,90,ThisTransform.eulerAngles.z);
								}
								else if(data.worldNormal.x > 0.9f)
								{
										ThisTransform.eulerAngles = new Vector3(ThisTransform.eulerAngles.x,270,ThisTransform.eulerAngles.z);
								}
								else if(data.worldNormal.z > 0.9f)
								{
										ThisTransform.eulerAngles = new Vector3(ThisTransform.eulerAngles.x,180,ThisTransform.eulerAngles.z);
								}
								else if(data.worldNormal.z < -0.9f)
								{
										ThisTransform.eulerAngles = new Vector3(ThisTransform.eulerAngles.x,0,ThisTransform.eulerAngles.z);
								}
                                Debug.Log(ThisTransform.rotation);

								
						}
				}
				
		}
		
		public void RotateFuntion(PointerEventData data){
								
				// The horizontal drag delta is added to the local Z angle, so a drag of 5 along x
				// turns it 5 degrees.
				ThisTransform.localRotation = Quaternion.Euler(ThisTransform.localRotation.eulerAngles + new Vector3(0,0,data.delta.x));
			
				Debug.Log ("ThisTransform.localRotation=" + ThisTransform.localRotation);
				
		}

        public void SelectState(bool value)
        {
            // When on, it switches this object's material to the outline shader. When off, it
            // switches back to the cutout diffuse shader.
            if (value == true)
            {
                gameObject.renderer.material.shader = Shader.Find("Custom/OutLine");
            }
            else
            {
                gameObject.renderer.material.shader = Shader.Find("Transparent/Cutout/Diffuse");
            }
        }

}
