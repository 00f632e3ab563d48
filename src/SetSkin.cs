/*
 * Holds five materials and recolours them to the skin with a given ID from listSkin.
 * SetSkinFuntion is static and looks up the GameObject named MasterControl to get its SetSkin
 * component, so that object must exist and carry this component. Changing a material's colour
 * affects every renderer that uses that material.
 */
using UnityEngine;

public class SetSkin : MonoBehaviour 
{
	public Material materialMain;//主颜色
	public Material materialDefault;//默认颜色
	public Material materialSelected;//选中颜色
	public Material materialFontDeep;//字体正常

	public Material materialWhiteMatch;//白色点缀

	//皮肤修改
	public static void SetSkinFuntion(int Value)
	{
		SetSkin skin = GameObject.Find ("MasterControl").GetComponent<SetSkin> ();
        // The first skin whose ID matches is applied; an unknown ID leaves all colours unchanged.
        for (int i = 0; i < FenmeLix.GlobalData.listSkin.Count; i++)
        {
            if (Value == FenmeLix.GlobalData.listSkin[i].ID)
			{
                skin.materialMain.SetColor("_Color", FenmeLix.GlobalData.listSkin[i].MainColor);

                skin.materialDefault.SetColor("_Color", FenmeLix.GlobalData.listSkin[i].DefaultColor);

                skin.materialSelected.SetColor("_Color", FenmeLix.GlobalData.listSkin[i].SelectedColor);

                skin.materialFontDeep.SetColor("_Color", FenmeLix.GlobalData.listSkin[i].FontDeepColor);

                skin.materialWhiteMatch.SetColor("_Color", FenmeLix.GlobalData.listSkin[i].WhiteMatchColor);
				break;
			}
		}

	}
}
