using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using FenmeLix;
using UnityEngine.UI;

public class ChangeRoom : MonoBehaviour {
	public GameObject objUI;
	public GameObject objMainCamera;
	public GameObject objMainCanvas;
	public Image guidanceImage;
	public ToggleGroup gridPoint;
	public ToggleGroup gridFloor;
	public GameObject objSpritePoint;
	public GameObject objSpriteFloor;
	AlbumFloorStruct nowAlbumFloor;
	AlbumNodeStruct nowAlbumNode;
	GameObject objNowGallery;
	/// <summary>
	/// Markers and floor buttons made by this panel, children of gridPoint and gridFloor, rebuilt
	/// on each refresh.
	/// </summary>
	List<GameObject> ListObjSpritePoint=new List<GameObject>();
	List<GameObject> listObjSpriteFloor=new List<GameObject>();
	List<AlbumNodeStruct> listNowAllNode=new List<AlbumNodeStruct>();
	List<AlbumFloorStruct> listNowAllFloor = new List<AlbumFloorStruct>();
	/// <summary>
	/// When true the map panel grows to its new size with a 0.5 s tween; when false it snaps to
	/// that size.
	/// </summary>
	public bool isShowWin=true;
	public Button closeButton;
	public CompanyCultureControl companyCultureControl;
	public RectTransform hideRectTransform;
	// Use this for initialization
	void Start () {
				closeButton.onClick.AddListener (CloseFuntion);
				
		}
		
		public void SetShowWin(bool value)
		{
				isShowWin = value;
		}
		
		public void CloseFuntion()
		{
				objMainCamera.SetActive (true);
				objMainCanvas.SetActive (true);
				companyCultureControl.OpenFunction ();
				if (objNowGallery != null) {
						Destroy (objNowGallery);
						GC.Collect ();
				}
		
				DestroyChildObj (gridPoint.gameObject);
				DestroyChildObj (gridFloor.gameObject);
				guidanceImage.sprite = null;
				this.gameObject.SetActive (false);
		}
		
		public void OpenFuntion (int value)
		{
				this.gameObject.SetActive (true);
				objUI.gameObject.SetActive (false);
				// Order matters: listNowAllNode must be filled before SetFirstShowFloorAndID reads
				// it, and nowAlbumFloor must be set before SetSpriteFloor marks the selected
				// button.
				SetListForFloor (value);
				SetFirstShowFloorAndID ();
				Debug.Log ("nowAlbumFloor=" + nowAlbumFloor.Path);
				SetSpriteFloor ();
				RoomLink (nowAlbumNode.nFloor, nowAlbumNode.ID);
				StartCoroutine ("LoadGuidanceTex", nowAlbumFloor.Path);
		}
		
		public void OnClickFloorSelect (AlbumFloorStruct value)
		{
				nowAlbumFloor = value;
				// Choosing a floor reloads only the map and its points; the loaded room stays
				// until a point is chosen.
				StartCoroutine ("LoadGuidanceTex", nowAlbumFloor.Path);
		}
		
		public void OnClickPointSelect (AlbumNodeStruct value)
		{
				nowAlbumNode = value;
				RoomLink (nowAlbumNode.nFloor, nowAlbumNode.ID);
		}
		
		public void OnClickArrowSelect (int nfloor, int pointID)
		{
				// Neither loop stops at a match, so the last match wins; if nothing matches, the
				// previous selection is kept.
				foreach (AlbumNodeStruct element in listNowAllNode) {
						if (element.nFloor == nfloor) {
								if (element.ID == pointID) {
										nowAlbumNode = element;
								}
						}
				}
		
				foreach (AlbumFloorStruct element in GlobalData.listAlbumFloor) {
						if (element.nFloor == nfloor) {
								nowAlbumFloor = element;
						}
				}
		
				SetSpriteFloor ();
				StartCoroutine ("LoadGuidanceTex", nowAlbumFloor.Path);
				RoomLink (nowAlbumNode.nFloor, nowAlbumNode.ID);
		
		}
		
		private void SetSpritePoint (int value)
		{
				DestroyChildObj (gridPoint.gameObject);
				ListObjSpritePoint.Clear ();
				foreach (AlbumNodeStruct element in listNowAllNode) {
						if (element.nFloor == value) {
								GameObject temp = Instantiate (objSpritePoint) as GameObject;
								temp.SetActive (true);
								temp.transform.SetParent (gridPoint.gameObject.transform, false);
								temp.transform.SetAsLastSibling ();
								(temp.transform as RectTransform).anchoredPosition = new Vector3 (element.X, -element.Y);
								Toggle toggle = temp.transform.GetComponent<Toggle> ();
								toggle.group = gridPoint.GetComponent<ToggleGroup> ();
								PointControl pointControl;
								if (temp.GetComponent<PointControl> () == null) {
										pointControl = temp.AddComponent<PointControl> ();
								} else {
										pointControl = temp.GetComponent<PointControl> ();
								}
			
								pointControl.pointID = element;
								// Only the marker whose ID and floor both match the current point
								// starts on, inside the shared ToggleGroup.
								if (nowAlbumNode.ID == element.ID && nowAlbumNode.nFloor == element.nFloor) {
										toggle.isOn = true;
								} else {
										toggle.isOn = false;
								}
								ListObjSpritePoint.Add (temp);
						}
				}
		}
		
		private void SetSpriteFloor ()
		{
				DestroyChildObj (gridFloor.gameObject);
				listObjSpriteFloor.Clear ();
				for (int i = 0; i < listNowAllFloor.Count; i++) {
						GameObject temp = Instantiate (objSpriteFloor) as GameObject;
						temp.SetActive (true);
						temp.transform.SetParent (gridFloor.transform, false);
						temp.transform.SetAsLastSibling ();
						temp.transform.FindChild ("name").GetComponent<Text> ().text = listNowAllFloor [i].Name;
						Toggle toggle = temp.transform.GetComponent<Toggle> ();
						toggle.group = gridFloor.GetComponent<ToggleGroup> ();
						FloorControl floorControl;
						if (temp.GetComponent<FloorControl> () == null) {
								floorControl = temp.AddComponent<FloorControl> ();
						} else {
								floorControl = temp.GetComponent<FloorControl> ();
						}
			
						floorControl.nFloor = listNowAllFloor [i];
						if (nowAlbumFloor.nFloor == listNowAllFloor [i].nFloor) {
								toggle.isOn = true;
						} else {
								toggle.isOn = false;
						}
						listObjSpriteFloor.Add (temp);
				}
		}
		
		public void SetListForFloor (int value)
		{
				listNowAllNode.Clear ();
				// This is the global list itself, not a copy, and it holds every floor, including
				// floors with no points for this NodeID.
				listNowAllFloor = GlobalData.listAlbumFloor;
				for (int i = 0; i < GlobalData.listAlbumNode.Count; i++) {
						if (GlobalData.listAlbumNode [i].NodeID == value) {
								listNowAllNode.Add (GlobalData.listAlbumNode [i]);
						}
				}
		}
		
		public void SetFirstShowFloorAndID ()
		{
				// -1 means no preset start. With a preset that matches nothing, the previous
				// selection is kept; without a preset, listNowAllNode[0] throws
				// ArgumentOutOfRangeException when no node matched.
				if (GlobalData.firstFloor != -1) {
						Debug.Log ("listNowAllNode=" + listNowAllNode.Count);
						foreach (AlbumNodeStruct element in listNowAllNode) {
								if (element.nFloor == GlobalData.firstFloor) {
										if (element.ID == GlobalData.firstID) {
												nowAlbumNode = element;
										}
								}
						}
		
						foreach (AlbumFloorStruct element in GlobalData.listAlbumFloor) {
								if (element.nFloor == GlobalData.firstFloor) {
										nowAlbumFloor = element;
								}
						}
				} else {
						nowAlbumNode = listNowAllNode [0];
						Debug.Log ("nowAlbumNode=" + nowAlbumNode.Path);
						foreach (AlbumFloorStruct element in GlobalData.listAlbumFloor) {
								if (element.nFloor == nowAlbumNode.nFloor) {
										nowAlbumFloor = element;
										// This branch takes the first matching floor; the preset
										// branch takes the last.
										break;
								}
						}
				}
		}
		
		public void SwitchRoom (int floorID, int roomID)
		{
				// A LoadRoom is started for each entry that matches both IDs, so duplicate entries
				// start more than one load.
				foreach (AlbumNodeStruct element in listNowAllNode) {
						if (element.ID == roomID) {
								if (element.nFloor == floorID) {
										StartCoroutine ("LoadRoom", element.Path);
								}
						}
				}
		}
		
		IEnumerator LoadGuidanceTex (string path)
		{
				Resources.UnloadUnusedAssets ();
				if (Application.platform == RuntimePlatform.OSXEditor) {
						path = "file://" + GlobalData.outerWritePath + path;
			
				} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
						path = "file://" + GlobalData.outerWritePath + path;
			
				} else {
						path = "file://" + GlobalData.outerWritePath + path;
				}
				
				Debug.Log ("path=" + path);
				
				// The 2×2 size is only a start; LoadImageIntoTexture resizes the texture to the
				// downloaded image.
				Texture2D tex = new Texture2D (2, 2, TextureFormat.PVRTC_RGB2, false);
				
				tex.filterMode = FilterMode.Trilinear;
				
				tex.mipMapBias = -0.5f;
				
				tex.anisoLevel = 9;

				WWW productWWW = new WWW (path);
			
				yield return productWWW;

				if (productWWW.error == null) {
						productWWW.LoadImageIntoTexture (tex);

						// The map panel is sized to half the image's pixels: a 1024×768 map gives
						// a 512×384 panel, and hideRectTransform moves to x = 512.
						hideRectTransform.anchoredPosition = new Vector2(tex.width / 2, 0);
						
						this.guidanceImage.GetComponent<Image> ().sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2 (0.5f, 0.5f));
						if (isShowWin) {
								// iTween calls UpdateValue on this GameObject with each
								// interpolated size.
								iTween.ValueTo (gameObject, iTween.Hash ("from", (this.guidanceImage.transform.parent.transform as RectTransform).sizeDelta, "to", new Vector2 (tex.width / 2, tex.height / 2), "onupdate", "UpdateValue", "time", 0.5f));
						} else {
								(this.guidanceImage.transform.parent.transform as RectTransform).sizeDelta = new Vector2 (tex.width / 2, tex.height / 2);
								(this.guidanceImage.transform.parent.transform as RectTransform).anchoredPosition = hideRectTransform.anchoredPosition;
						}
				}
				// This runs even when the download failed, so the point markers are rebuilt on
				// every call.
				SetSpritePoint (nowAlbumFloor.nFloor);
				productWWW.Dispose ();
				tex = null;
				yield return Resources.UnloadUnusedAssets ();
				
		}
		
		public void UpdateValue(Vector2 value)
		{
			(this.guidanceImage.transform.parent.transform as RectTransform).sizeDelta = value;
		}
		
		IEnumerator LoadRoom (string path)
		{
				Debug.Log ("dao zhe li le !!!!!!!");
				
				Resources.UnloadUnusedAssets ();
				
				// Waits one frame before building the URL and starting the download.
				yield return 0;
				
				if (Application.platform == RuntimePlatform.OSXEditor) {
						path = "file://" + GlobalData.outerWritePath + path;
			
				} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
						path = "file://" + GlobalData.outerWritePath + path;
			
				} else {
						path = "file://" + GlobalData.outerWritePath + path;
				}
				GC.WaitForPendingFinalizers ();
				WWW www =new  WWW(path);
				
				yield return www;

				// A failed download leaves assetBundle null; then only the error is logged and the
				// UI below still switches, with no room loaded.
				if(www.assetBundle!=null && www.assetBundle.mainAsset!=null)
				{
					www.assetBundle.LoadAsync("scene",typeof(GameObject));
				}else
				{
					Debug.Log(www.error);
				}
				
				if (objNowGallery != null) {
						Destroy (objNowGallery);

						GC.Collect ();
			
				}
				
				// The assignment inside the condition stores the new room instance. Unload(false)
				// frees the bundle but keeps objects already created from it.
				if (www.assetBundle != null && www.assetBundle.mainAsset != null && (objNowGallery = Instantiate (www.assetBundle.mainAsset) as GameObject) != null) {
						www.assetBundle.Unload (false);
				}
				
				// The view switches to the room UI whether or not a room was loaded.
				objUI.gameObject.SetActive (true);
				objMainCamera.SetActive (false);
				objMainCanvas.SetActive (false);
				www.Dispose ();
				yield return Resources.UnloadUnusedAssets ();
		}
		
		/// <summary>
		/// The room is looked up by nViewPoint on nowAlbumFloor's floor; the nFloor argument does
		/// not change which floor is used.
		/// </summary>
		public void RoomLink (int nFloor, int nViewPoint)
		{
				if (nowAlbumFloor.nFloor != nFloor) {
			
				}
		
				SwitchRoom (nowAlbumFloor.nFloor, nViewPoint);
		}
		
		void DestroyChildObj (GameObject obj)
		{
				// Children are gathered into a list before being destroyed. Destroy only takes
				// effect at the end of the frame, so the old children stay next to the new ones
				// until then.
				List<Transform> tempTrans = new List<Transform> ();
				foreach (Transform item in obj.transform) {
						tempTrans.Add (item);
				}
				for (int i = 0; i < tempTrans.Count; i++) {
						Destroy (tempTrans [i].gameObject);
				}
		}
	
}
