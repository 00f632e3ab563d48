/*
 * Keeps this camera's field of view equal to its parent camera's and renders it into a
 * screen-sized RenderTexture. That texture goes to the parent's PictureOverlay, into the slot
 * picked by this camera's name.
 */
using UnityEngine;

public class FOVChange : MonoBehaviour {
		
		private RenderTexture renderT;
		private PictureOverlay picOverlay;
		private int startScreenW;
	
		void Start () {

				SetRenderTexture ();
		}

		void SetRenderTexture(){
				
				picOverlay = transform.parent.camera.GetComponent<PictureOverlay>();
				// startScreenW starts at 0, so the first call builds the texture. After that it is
				// rebuilt only when the screen width changes; a change in height alone is ignored.
				if(startScreenW != Screen.width){

						// The camera is detached from the old texture before that texture is
						// released.
						camera.targetTexture = null;
                        if (renderT != null)
                        {
						renderT.Release();
                        }
						renderT = new RenderTexture(Screen.width, Screen.height, 24);
						camera.targetTexture = renderT;
						RenderTexture.active = renderT;
						// Cameras with any other name still render into the texture, but no
						// PictureOverlay slot is given it.
						if(gameObject.name == "YYCamera"){
								picOverlay.sTexture = renderT;
						
						}
						else if(gameObject.name == "FSCamera"){
								picOverlay.rTexture = renderT;
						}
						camera.Render();
						startScreenW = Screen.width;
				}
		}
		
		
		// Update is called once per frame
		void Update () {
				gameObject.camera.fieldOfView = transform.parent.camera.fieldOfView;
				SetRenderTexture();
                
	
		}
}
