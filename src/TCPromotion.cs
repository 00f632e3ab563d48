// Own class the first commit uses and lacks (TCInformation.OpenFunction calls OpenFuntion); the
// TC counterpart of HousePromotion.
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using FenmeLix;

namespace familysyxApp
{
	/// <summary>
	/// Lists the TC promotion pictures in a scroll grid, one copy of the template per entry in
	/// GlobalData.listTCPromotion, and loads the pictures one after another.
	/// </summary>
	public class TCPromotion : MonoBehaviour
	{
		public GameObject objGrid;
		public GameObject objTemplate;
		public ScrollRect scrollRect;

		List<GameObject> listobjTCPromotion = new List<GameObject>();

		public void OpenFuntion()
		{
			this.gameObject.SetActive(true);
			scrollRect.verticalNormalizedPosition = 1;
			UpdateSpriteNewTemplate();
		}

		/// <summary>
		/// Child i of the grid is entry i of the list, named with its ID.
		/// </summary>
		public void UpdateSpriteNewTemplate()
		{
			DestroyChildObj(objGrid);
			listobjTCPromotion.Clear();
			for (int i = 0; i < GlobalData.listTCPromotion.Count; i++)
			{
				GameObject tempObj = (GameObject)Instantiate(objTemplate);
				tempObj.transform.SetParent(objGrid.transform, false);
				tempObj.transform.SetAsLastSibling();
				tempObj.name = GlobalData.listTCPromotion[i].ID.ToString();
				listobjTCPromotion.Add(tempObj);
			}
			StopCoroutine("LoadTex");
			StartCoroutine("LoadTex");
		}

		/// <summary>
		/// Loads each picture from outerWritePath into its copy's Image; a picture that fails to
		/// load leaves its copy as it is and the next one is loaded.
		/// </summary>
		IEnumerator LoadTex()
		{
			for (int i = 0; i < listobjTCPromotion.Count; i++)
			{
				Resources.UnloadUnusedAssets();
				Texture2D tex = new Texture2D(2, 2, TextureFormat.PVRTC_RGB2, false);
				tex.filterMode = FilterMode.Trilinear;
				tex.mipMapBias = -0.5f;
				tex.anisoLevel = 9;
				WWW productWWW = new WWW("file://" + GlobalData.outerWritePath + GlobalData.listTCPromotion[i].Path);
				yield return productWWW;
				if (productWWW.error == null)
				{
					productWWW.LoadImageIntoTexture(tex);
					listobjTCPromotion[i].GetComponent<Image>().sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
				}
				productWWW.Dispose();
			}
			yield return Resources.UnloadUnusedAssets();
		}

		void OnDisable()
		{
			DestroyChildObj(objGrid);
		}

		void DestroyChildObj(GameObject obj)
		{
			List<Transform> listTransformChild = new List<Transform>();
			foreach (Transform tran in obj.transform)
			{
				listTransformChild.Add(tran);
			}
			for (int i = 0; i < listTransformChild.Count; i++)
			{
				Destroy(listTransformChild[i].gameObject);
			}
		}
	}
}
