/*
 * Shows the effect pictures of one product in a grid. OpenFun keeps the given product data,
 * activates this object, calls RestSet on the grid's UGUISpringPanel and rebuilds the grid. The
 * grid gets one effectSprite copy per entry in EffectPicturePath, and each copy receives its path
 * through an ImageLoadVisible on its Pic child. CloseFun destroys those copies and hides the
 * object again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using FenmeLix;

public class EffectShow : MonoBehaviour
{

	ProductShowStruct productShowStruct;
	public GameObject effectSprite;
	public GameObject effectSpriteGrid;
    public GameObject objBigShow;

	// Use this for initialization
	void Start ()
	{
	}

	public void OpenFun (ProductShowStruct Value)
	{
		productShowStruct = Value;
		gameObject.SetActive (true);
        effectSpriteGrid.GetComponent<UGUISpringPanel>().RestSet();
		SetEffectTemplate ();
	}

	public void SetEffectTemplate ()
	{
		DestroyChildObj (effectSpriteGrid);
		// Old items are destroyed first, so each call leaves exactly one item per path. An empty
		// path array leaves the grid empty.
		for (int i = 0; i < productShowStruct.EffectPicturePath.Length; i++) {
            GameObject aSprite = Instantiate (effectSprite) as GameObject;
			aSprite.transform.SetParent (effectSpriteGrid.transform, false);
            aSprite.transform.SetAsLastSibling();

            UGUICenterOnClick ugScript;
            if ((ugScript = aSprite.GetComponent<UGUICenterOnClick>()) == null)
            {
                ugScript = aSprite.AddComponent<UGUICenterOnClick>();
            }

            ImageLoadVisible imageLoadVisible;
            // Existing UGUICenterOnClick and ImageLoadVisible components on a reused prefab are
            // kept, and they are added only when absent. Each copy needs a child named Pic, or
            // Find returns null and the call throws.
            if ((imageLoadVisible = aSprite.transform.Find("Pic").GetComponent<ImageLoadVisible>()) == null)
            {
                imageLoadVisible = aSprite.transform.Find("Pic").gameObject.AddComponent<ImageLoadVisible>();
            }
            imageLoadVisible.path = productShowStruct.EffectPicturePath[i];
		}

	}

	public void CloseFun ()
	{
		DestroyChildObj (effectSpriteGrid);
		gameObject.SetActive (false);
	}

	/// <summary>
	/// 依次删除objsprite的子物体
	/// </summary>
	/// <param name="obj">Object.</param>
	private void DestroyChildObj (GameObject obj)
	{

		// Children are gathered first and then destroyed. Destroy takes effect at the end of the
		// frame, so they still count as children until then.
		List<Transform> tempTrans = new List<Transform> ();
		foreach (Transform aTrans in obj.transform) {
			tempTrans.Add (aTrans);
		}
		for (int i = 0; i < tempTrans.Count; i++) {
			Destroy (tempTrans [i].gameObject);
		}
	}


}
