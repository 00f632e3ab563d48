/*
 * Declares plain value types for colour skins, customised scene entries, product types, user
 * accounts and shared contact details. They hold public fields only, with no methods, constructors
 * or validation, so a default instance has zero numbers, null strings and transparent black
 * colours.
 */
using UnityEngine;

namespace FenmeLix {
	/// <summary>
	/// As a struct, assigning or passing a SkinStruct copies every field, so editing the copy
	/// leaves the original unchanged.
	/// </summary>
	public struct SkinStruct
	{

		public int ID;
		public string Name;
		public Color MainColor;
		public Color DefaultColor;
		public Color SelectedColor;
		public Color FontDeepColor;
		public Color WhiteMatchColor;
	}


	public struct ScenesCustomizeStruct
	{
		public string Name;
		public int ShowType;
		public int ScreenType;
		public string HouseName;
		public string BuildName;
		public int HouseID;
		public int BuildID;
		public string Path;
		public float PointX;
		public float PointY;
		public float PointW;
		public float PointH;
		public int Ver;
	}	

	public struct ProductTypesStruct
	{
		public string Name;
		public string ID;
		public string ParentID;
		public int IsNew;
		public int Layer;
		public int Ver;
		public int Appear;
	}


	/// <summary>
	/// ID is a long here, while the other structs use int or string IDs.
	/// </summary>
	public struct User {
		public long ID;
		
		public string strPhone;
		public string strName;//名称
		public string strMail;
		public string strPSWMD5;//密码
		public string strAdr;//收货标准地址
		public int nVer;
		public string cofigURL;
	}

    public struct UserShareInfoStruct {
        public string Name;
        public string Mobile;
        public string Email;
        public string Address;
        public string Remark;

    }
}
