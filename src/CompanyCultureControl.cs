/*
 * Drives the company culture panel by showing one of two roots, depending on whether any company
 * culture entry exists, and filling a title, a grid of album-type columns and a rotating
 * advertisement strip from GlobalData lists. Album types form a tree linked by NodeID and
 * ParentID, and SetNewSpriteCultureShow rebuilds the grid for one parent. Entries that have
 * children get an OnClickFuntion, which sends SetNewSpriteCultureShow up to ancestors with the
 * chosen ID; other entries get a handler picked by Category. The strip makes one toggle per home
 * album entry. SetShowAdvertise loads the chosen image, cross-fades to it and starts a five-second
 * timer that turns on the next toggle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using FenmeLix;

public class CompanyCultureControl : MonoBehaviour {
		public ChangeRoom 			changeRoom;
		public GameObject			objHaveCulture;	//有公司文化可看
		public GameObject			objNotHaveCulture;	//没有公司文化可看

		public Text 				texTitle;
		public GameObject 			objGridColumn;
		public GameObject 			objCultureColumnSprite;
		public GameObject 			objReturnColumnSprite;
		public Image 				image0;			//广告图
		/// <summary>
		/// Overlay that holds the previous advertisement sprite and fades out over image0 while a
		/// new image arrives.
		/// </summary>
		public Image 				image1;

		public GameObject 	 		objGridAdvertise;
		public GameObject 			objAdvertiseTog;
		/// <summary>
		/// Index in listTogAdvertise and GlobalData.listAlbumHome of the advertisement now shown;
		/// WaitSetShow moves it forward.
		/// </summary>
		private int 				newAdvertise;

		/// <summary>
		/// Toggles in grid order, so entry i matches GlobalData.listAlbumHome[i].
		/// </summary>
		private List<Toggle>		listTogAdvertise = new List<Toggle>();

		/// <summary>
		/// Children of the parent now shown in the column grid, refilled by FilterColumn on every
		/// rebuild.
		/// </summary>
		public List<AlbumTypeStruct> listNewType = new List<AlbumTypeStruct>();

		/// <summary>
		/// The title and the album XML path read listCompanyCulture[0], so the panel is only filled
		/// when that list has an entry.
		/// </summary>
		public void OpenFunction(){
				gameObject.SetActive(true);
				if(GlobalData.listCompanyCulture.Count > 0){
						objNotHaveCulture.SetActive(false);
						objHaveCulture.gameObject.SetActive(true);
						SetAllModule();
				}else{
						objHaveCulture.gameObject.SetActive(false);
						objNotHaveCulture.SetActive(true);
				}
		}

		/// <summary>
		/// Dropping both sprite references lets UnloadUnusedAssets free the loaded textures;
		/// OnDisable calls this, so hiding the panel releases them.
		/// </summary>
		public void CloseFunction(){
				image0.sprite 	= null;
				image1.sprite 	= null;
				Resources.UnloadUnusedAssets();
		}

		private void OnDisable(){
				CloseFunction();
		}

		public void SetAllModule(){
				SetTitle();
				// -1 selects the entries whose ParentID is -1 as the top level and leaves out the
				// return button.
				SetNewSpriteCultureShow(-1);
				SetAdvertise();
		}

		public void SetAdvertise(){
				// Old toggles are cleared and destroyed first so that reopening the panel does not
				// stack a second set.
				listTogAdvertise.Clear();
				DestroyChildObj(objGridAdvertise);
				for(int i = 0;i < GlobalData.listAlbumHome.Count;i++){
						GameObject tog = Instantiate(objAdvertiseTog) as GameObject;
						tog.SetActive(true);
						tog.transform.SetParent(objGridAdvertise.transform,false);
						tog.transform.SetAsLastSibling();

						ChangeAdvertise changeScript;
						if(tog.GetComponent<ChangeAdvertise>() == null){
								changeScript 									= tog.AddComponent<ChangeAdvertise>();
						}else{
								changeScript 									= tog.GetComponent<ChangeAdvertise>();
						}
						changeScript.intNewAdvertise							= i;
						changeScript.companyCultureControl						= GetComponent<CompanyCultureControl>();

						Toggle tog_Select										= tog.GetComponent<Toggle>();
						// Joining the grid's ToggleGroup keeps a single advertisement toggle on at
						// a time.
						tog_Select.group = objGridAdvertise.GetComponent<ToggleGroup>();
						listTogAdvertise.Add(tog_Select);
				}

				// With no home album entries there is no toggle, no image load and no timer.
				if(listTogAdvertise.Count > 0){
						listTogAdvertise[0].isOn = true;
						SetShowAdvertise(0);
				}
		}

		public void SetShowAdvertise(int value){
				newAdvertise 		= value;
				// The current sprite is copied onto the overlay at full alpha, so the new image
				// can appear underneath and show through as the overlay fades.
				image1.sprite 		= image0.sprite;
				image1.GetComponent<CanvasGroup>().alpha = 1f;
				// Both coroutines were started by name, which is what lets StopCoroutine by name
				// stop them; this keeps an earlier load from replacing the new image and an
				// earlier timer from advancing too soon.
				StopCoroutine("LoadBigTex");
				StopCoroutine("WaitSetShow");
				StartCoroutine("LoadBigTex",GlobalData.listAlbumHome[value].Path);
				OpenUrl openUrlScript;
				if((openUrlScript = image1.GetComponent<OpenUrl>()) == null){
						openUrlScript = image1.gameObject.AddComponent<OpenUrl>();
				}

				// An empty URL leaves Path empty, and OpenUrl then only logs on click.
				if(GlobalData.listAlbumHome[value].URL != string.Empty){
						openUrlScript.Path = GlobalData.listAlbumHome[value].URL;
				}else{
						openUrlScript.Path = string.Empty;
				}
				StartCoroutine("WaitSetShow",5f);
		}

		/// <summary>
		/// Only turns a toggle on and never calls SetShowAdvertise itself; with 3 toggles, index 2
		/// wraps to 0, and index 0 moves to 1 through the prefix increment.
		/// </summary>
		private IEnumerator WaitSetShow(float value){
				yield return new WaitForSeconds(value);
				if(newAdvertise + 1 < listTogAdvertise.Count){
						listTogAdvertise[++newAdvertise].isOn = true;
				}else{
						listTogAdvertise[0].isOn = true;
				}
		}

		private IEnumerator LoadBigTex(string path){
				Resources.UnloadUnusedAssets();
				if(Application.platform == RuntimePlatform.OSXEditor){
						path = "file://" + GlobalData.outerWritePath + path;
				}else if(Application.platform == RuntimePlatform.IPhonePlayer){
						path = "file://" + GlobalData.outerWritePath + path;
				}

				// 2×2 starting texture; LoadImageIntoTexture replaces its size and contents with
				// the downloaded image.
				Texture2D tex 							= new Texture2D(2 , 2 , TextureFormat.PVRTC_RGB2 , false);
				tex.filterMode 							= FilterMode.Trilinear;
				tex.mipMapBias 							= -0.5f;
				tex.anisoLevel 							= 9;
				WWW productWWW 							= new WWW(path);
				yield return productWWW;
				// If the download fails, image0 keeps its old sprite and the overlay stays at
				// alpha 1, so the previous image remains.
				if(productWWW.error == null){
						productWWW.LoadImageIntoTexture(tex);
						image0.GetComponent<Image>().sprite = Sprite.Create(tex , new Rect(0,0,tex.width,tex.height) ,new Vector2(0.5f , 0.5f));
						// iTween sends values from 1 down to 0 over 0.8 s to UpdateValue on this
						// object, fading the overlay out.
						iTween.ValueTo(gameObject,iTween.Hash("from",1,"to",0,"onupdate","UpdateValue","time",0.8f));
				}
				productWWW.Dispose();
				tex 									= null;
				yield return Resources.UnloadUnusedAssets();
		}

		public void UpdateValue(float value){
				image1.GetComponent<CanvasGroup>().alpha = value;
		}

		public void SetTitle(){
				// Only the first company culture entry supplies the title.
				texTitle.text = GlobalData.listCompanyCulture[0].Name;
		}

		/// <summary>
		/// Returns the ParentID of the type whose NodeID equals value, or -1 if none matches. For
		/// types 5 (parent -1) and 8 (parent 5), viewing the children of 5 gives 5 here and then
		/// -1, so the return button goes back to the top level.
		/// </summary>
		public int ReturnNodeIDForParentID(int value){
				for(int i = 0;i < GlobalData.listAlbumType.Count;i++){
						if(GlobalData.listAlbumType[i].NodeID == value){
								return GlobalData.listAlbumType[i].ParentID;
						}
				}
				return -1;
		}

		public void SetNewSpriteCultureShow(int value){
				DestroyChildObj(objGridColumn);
				FilterColumn(value);
				// A parent with no children leaves the grid empty, with no return button either.
				if(listNewType.Count > 0){
						if(value != -1){
								GameObject obj_Return = Instantiate(objReturnColumnSprite) as GameObject;
								obj_Return.SetActive(true);
								obj_Return.transform.SetParent(objGridColumn.transform,false);
								obj_Return.transform.SetAsLastSibling();
								OnClickFuntion funtion;
								if(obj_Return.GetComponent<OnClickFuntion>() == null){
										funtion 		= obj_Return.AddComponent<OnClickFuntion>();
								}else{
										funtion 		= obj_Return.GetComponent<OnClickFuntion>();
								}
								funtion.ParentID = ReturnNodeIDForParentID(listNewType[0].ParentID);
						}
						for(int i = 0;i < listNewType.Count;i++){
								GameObject obj 										= Instantiate(objCultureColumnSprite) as GameObject;
								obj.SetActive(true);
								obj.transform.SetParent(objGridColumn.transform,false);
								obj.transform.SetAsLastSibling();
								obj.name 											= listNewType[i].Name.ToString();
								// Entries with children act as folders. The rest are handled by
								// Category: 1 page-turn album, 2 video, 3 360° scene, 4 URL; other
								// values, or a category 4 entry with an empty URL, get no click
								// handler.
								if(HaveChildType(listNewType[i].NodeID)){
										OnClickFuntion 	childFuntion;
										if(obj.GetComponent<OnClickFuntion>() == null){
												childFuntion 						= obj.AddComponent<OnClickFuntion>();
										}else{
												childFuntion 						= obj.GetComponent<OnClickFuntion>();
										}
										childFuntion.ParentID = listNewType[i].NodeID;
								}else{
										switch(listNewType[i].Category){
												case 1:
														TurnPage turnPage;
														if(obj.GetComponent<TurnPage>() == null){
																turnPage			= obj.AddComponent<TurnPage>();
														}else{
																turnPage			= obj.GetComponent<TurnPage>();
														}
														// The album XML path is built from the CompanyNum of
														// the first company culture entry.
														turnPage.strXmlPath			= "CompanyCulture/" + GlobalData.listCompanyCulture[0].CompanyNum + "/" + GlobalData.listCompanyCulture[0].CompanyNum + "Album.xml";
														turnPage.intPathType		= 1;
														turnPage.intShowID			= listNewType[i].NodeID;
												break;
												case 2:
														PlayVideo playVideo;
														if(obj.GetComponent<PlayVideo>() == null){
																playVideo 			= obj.AddComponent<PlayVideo>();
														}else{
																playVideo			= obj.GetComponent<PlayVideo>();
														}
														// The loop does not stop at a match, so the last
														// node with the same NodeID supplies the video path.
														for(int j = 0;j < GlobalData.listAlbumNode.Count;j++){
																if(GlobalData.listAlbumNode[j].NodeID == listNewType[i].NodeID){
																		playVideo.videoPath	= GlobalData.listAlbumNode[j].Path;
																}
														}
												break;
												case 3:
														Play360Scene play360;
														if(obj.GetComponent<Play360Scene>() == null){
																play360 			= obj.AddComponent<Play360Scene>();
														}else{
																play360				= obj.GetComponent<Play360Scene>();
														}
														// Gives the button the ChangeRoom that opens the
														// 360° view on click.
														play360.changeRoom			= changeRoom;
														play360.intNodeID			= listNewType[i].NodeID;
														break;
												case 4:
														if(listNewType[i].URL != string.Empty){
																OpenUrl openUrlScript;
																if(obj.GetComponent<OpenUrl>() == null){
																		openUrlScript	= obj.AddComponent<OpenUrl>();
																}else{
																		openUrlScript	= obj.GetComponent<OpenUrl>();
																}
																openUrlScript.Path 		= listNewType[i].URL;
														}
												break;
										}
								}

								//加载图片
								obj.transform.FindChild("Image").gameObject.AddComponent<MeshRenderer>();
								ImageLoadVisible setTex;
								if((setTex = GetComponent<ImageLoadVisible>()) == null){
										setTex							= obj.transform.FindChild("Image").gameObject.AddComponent<ImageLoadVisible>();
								}
								setTex.path 							= listNewType[i].Path;
								// The column template needs children named "Image" and "name";
								// otherwise FindChild returns null and these lines throw.
								obj.transform.FindChild("name").gameObject.GetComponent<Text>().text = listNewType[i].Name;
						}
				}
		}

		/// <summary>
		/// Keeps the order of GlobalData.listAlbumType; an ID with no children leaves the list
		/// empty.
		/// </summary>
		public void FilterColumn(int value){
				listNewType.Clear();
				for(int i = 0;i < GlobalData.listAlbumType.Count;i++){
						if(GlobalData.listAlbumType[i].ParentID == value){
								listNewType.Add(GlobalData.listAlbumType[i]);
						}
				}
		}

		private bool HaveChildType(int value){
				for(int i = 0;i < GlobalData.listAlbumType.Count;i++){
						if(GlobalData.listAlbumType[i].ParentID == value){
								return true;
						}
				}
				return false;
		}

		/// <summary>
		/// Children are collected before destroying, so the hierarchy is not changed while it is
		/// being walked; Destroy takes effect at the end of the frame.
		/// </summary>
		private void DestroyChildObj(GameObject obj){
				List<Transform> listTransform = new List<Transform>();
				foreach(Transform child in obj.transform){
						listTransform.Add(child);
				}
				for(int i = 0;i < listTransform.Count;i++){
						Destroy(listTransform[i].gameObject);
				}
		}
}
