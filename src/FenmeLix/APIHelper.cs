using UnityEngine;
/*
 *FileName : APIHelper.cs
 *Description	: 集中管理API
 */

namespace FenmeLix
{
	/// <summary>
	/// Holds the server base addresses, endpoint names and configuration file paths as public
	/// static fields. None is readonly, so any part of the app can change them at run time, and
	/// every later request will then use the new value.
	/// </summary>
	public class APIHelper
	{
		/// <summary>
		/// Stays null until a version number is assigned, so readers must handle null.
		/// </summary>
		public static string apiSoftwareVerNum = null;
		/// <summary>
		/// Starts false, so code that reads it before the machine code is obtained sees no machine
		/// code.
		/// </summary>
		public static bool isHaveMachineCode = false;
		public static string apiOpenTime;
		public static string apiChackTime;
		public static string apiSoftwareCode;
		public static string apiMachineCode;
		public static string apiRegisterCode;
		/// <summary>
		/// Integer name used when saving and loading effect images.
		/// </summary>
		public static int strSaveName; //主要用于效果图存取
		/// <summary>
		/// Ends with a slash so that an endpoint name such as apiLogin can be appended directly to
		/// form the request address.
		/// </summary>
		public static string APIURL = "http://203.0.113.10:8080/oaserver/";
        /// <summary>
        /// The resource base addresses are separate fields even though they hold the same value, so
        /// each kind of resource can be pointed elsewhere on its own.
        /// </summary>
        public static string APIHouseURL = "http://203.0.113.10:8080/oaserver/upload/res/";
        public static string APIScenesURL = "http://203.0.113.10:8080/oaserver/upload/res/";
        public static string APIProductURL = "http://203.0.113.10:8080/oaserver/upload/res/";
        public static string APIProfileURL = "http://203.0.113.10:8080/oaserver/upload/res/";
        public static string APICompanyCultureURL = "http://203.0.113.10:8080/oaserver/upload/res/";


		/// <summary>
		/// Each endpoint name ends with "?" so that query parameters such as usercall can be
		/// appended directly after base address plus name.
		/// </summary>
		public static string apiLogin = "login.do?";//登录 参数：usercall：电话
		public static string apiLoginLimit = "zd_type.do?";//登录前检查是否被限制使用 参数：usercall：电话
		public static string apiSoftwareUpdates = "ver.do?";//检查版本更新参数：ceid：设备编码、cever：接口版本 ?ceid=D41D8CD98F00B204E9800998ECF8427E&cever=1.0.0

		public static string apiISPhoneRegistered      = "IsPhoneRegistered?";//检验手机号是否已经被注册过了 参数：userphone：电话
		public static string apiISPhoneRegisteredLimit = "IsPhoneRegisteredLimit?";//注册前检验手机号是否被限制使用 参数：userphone：电话

		public static string apiRegisterUser           = "zhuce.do?";//注册新用户 参数：userphone：电话 userpassword:密码 
		public static string apiRegisterUserLimit      = "zhuce.do?";//注册新用户前检查是否被限制使用 参数：userphone：电话 userpassword:密码 

		public static string apiRetrievePassword       = "RetrievePassword?";//找回密码 参数：userphone：电话、usercode:验证码
		public static string apiRetrievePasswordLimit  = "RetrievePasswordLimit?";//找回密码接口被限制使用 参数：userphone：电话、usercode:验证码

		public static string apiChangePassword         = "ChangePassword?";//修改密码 参数：userphone：电话 userpassword:密码 usercode:验证码
		public static string apiChangePasswordLimit    = "ChangePasswordLimit?";//修改密码前检查是否被限制使用 参数：userphone：电话 userpassword:密码 usercode:验证码

		public static string apiResetPSW               = "ResetPSW?";//忘记密码 参数：userphone：电话 userpassword:密码 
		public static string apiResetPSWLimit          = "ResetPSWLimit?";//忘记密码前检查是否被限制使用 参数：userphone：电话 userpassword:密码

		public static string apiSendRegCode            = "SendRegCode?";//获取注册验证码 参数：userphone:电话
		public static string apiSendRegCodeLimit       = "SendRegCodeLimit?";//获取注册验证码前检查是否被限制使用 参数：userphone:电话

		public static string apiSendUserChangeCode     = "ChangePassword?";//账户密码修改 申请验证码 参数：userphone：电话
		public static string apiSendUserChangeCodeLimit= "ChangePasswordLimit?";//账户密码修改 申请验证码前检查是否被限制使用 参数：userphone：电话

		public static string apiVerifyUserChangeCode   = "VerifyUserChangeCode?";//账户密码修改 验证验证码 参数:userphone、usercode:验证码
		public static string apiVerifyUserChangeCodeLimit ="VerifyUserChangeCodeLimit?";//账户密码修改 验证验证码前检查是否被限制使用 参数:userphone、usercode:验证码
		public static string apiVerifyPhone            = "VerifyUserChangeCode?";//账户密码修改 验证验证码 参数:userphone、usercode:验证码
		public static string apiVerifyPhoneLimit       ="VerifyUserChangeCodeLimit?";//账户密码修改 验证验证码前检查是否被限制使用 参数:userphone、usercode:验证码

		public static string apiChangePhoneNumber      = "ChangePhoneNumber?";//账户手机修改 参数：userphone:电话 cephone:设备电话 oldphone:原来的手机 usercode:验证码
		public static string apiChangePhoneNumberLimit = "ChangePhoneNumberLimit?";//账户手机修改 检查是否被限制使用  参数：userphone:电话 cephone:设备电话 oldphone:原来的手机 usercode:验证码

		public static string apiUpdateUserInfo         = "UpdateUserInfo?";//修改用户个性信息 参数:userphone电话 usersex性别 用户性别: 男 female(女)  userbirthday出身日期例：2003-06-18 useraddress：地址
		public static string apiUpdateUserInfoLimit    = "UpdateUserInfoLimit?";//修改用户个性信息 检查是否被限制使用 参数:userphone电话 usersex性别 用户性别: 男 female(女)  userbirthday出身日期例：2003-06-18 useraddress：地址

		public static string apiSendEmail              = "SendEmail?";//修改邮箱 参数：useremail:邮箱地址 userphone:电话
		public static string apiSendEmailLimit         = "SendEmailLimit?";//修改邮箱 检查是否被限制使用 参数：useremail:邮箱地址 userphone:电话

		public static string apiBindEmail              = "BindEmail?";//绑定邮箱 参数：useremail:邮箱地址 userphone:电话
		public static string apiBindEmailLimit         = "BindEmailLimit?";//绑定邮箱 检查是否被限制使用 参数：useremail:邮箱地址 userphone:电话

		public static string apiVerifyEmail            = "VerifyEmail?";//验证邮箱 参数：useremail:邮箱地址 usercode:验证码
		public static string apiVerifyEmailLimit       = "VerifyEmailLimit?";//验证邮箱 检查是否被限制使用 参数：useremail:邮箱地址 usercode:验证码

		public static string apiGetDefaultConfig       = "GetDefaultConfig?";//用来取得默认配置 参数：usercall：电话

		public static string apiGetUserCofig           = "GetUserCofig?";//获得系统客户端配置 参数：usercall：电话 ceid:设备编码

		public static string apiGetBrandList           = "GetBrandList?";//用来取品牌和客厅信息 参数：usercall：电话 cetypeno：设备类类型编码 cebrandno：设备品牌编码 ceid:设备编码

		public static string apiGetCommRoom            = "GetCommRoom?";//公共客厅异步加载 参数：usercall：电话 sceno：场景编码（10S公共场景） cetypeno：设备类类型编码 cebrandno：设备品牌编码  firstno：起始资源数  countno：总共数量  ceid:设备编码

		public static string apiGetCustomizeScenes     = "GetCustomizeScenes?";//异步定制场景 参数：usercall：电话 cetypeno：设备类类型编码 cebrandno：设备品牌编码 sceno：场景编码 firstno：起始资源数  countno：总共数量  ceid:设备编码

		public static string apiSetUserSceneData       = "SetUserSceneData?";//保存自有效果方案 

		public static string apiSetUserBrandData       = "apiSetUserBrandData?";//保存自有客厅方案 

		public static string apiSerUseLog              = "SerUseLog?";//定制客户端使用日志 使用日志：例如：127.11.22.222//2013-10-02 09:53//启动PC端//…//-_-~

		public static string apiUpDateLocation         = "UpDateLocation?";//定位信息 usercall：电话 mapX：经度 mapY：纬度

		public static string apiGetAD                  = "GetAD?";//获取广告信息 参数：ceid：设备编码、cever：接口版本 ?ceid=D41D8CD98F00B204E9800998ECF8427E&cever=1.0.0

		public static string apiUpUserCofig            = "UpUserCofig?";//用户配置数据上传 参数：ceid：设备编码、cever：接口版本 ?ceid=D41D8CD98F00B204E9800998ECF8427E&cever=1.0.0&xml文档

		public static string apiGetSceSever            = "GetSceSever?";//获得效果图分享地址 参数：ceid：设备编码、cever：接口版本 ?ceid=D41D8CD98F00B204E9800998ECF8427E&cever=1.0.0&xml文档

		public static string apiGetProductServer       = "GetProductServer?";//获得货品服务器地址 参数：ceid：设备编码、cever：接口版本 ?ceid=D41D8CD98F00B204E9800998ECF8427E&cever=1.0.0&xml文档

		public static string apiSharePics              = "SharePics?";//图片分享 参数：ceid：设备编码、cever：接口版本 ?ceid=D41D8CD98F00B204E9800998ECF8427E&cever=1.0.0&xml文档

		public static string apiAdvice                 = "advice?";//设计师建议接口

		public static string apiAdviceLimit            = "adviceLimit?";//设计师建议接口是否限制使用

		public static string apiServicePhoneLimit      = "servicephoneLimit?";//免费设计师服务电话接口是否限制使用

		public static string apiIsEmailRegistered      = "IsEmailRegistered?";//检验邮箱是否注册过
		public static string apiIsEmailRegisteredLimit = "IsEmailRegisteredLimit?";//注册前检验邮箱是否被限制使用

		public static string apiGetProfileVer          = "genxin.do?";//配置文件版本检查 参数：每个登录客户端都会有标志type,可以根据接口type区别获取不同的版本信息。
		/// <summary>
		/// Builds the album path from one value. For "A" this gives "CompanyCulture/A/AAlbum.xml".
		/// A null value concatenates as empty, giving "CompanyCulture//Album.xml".
		/// </summary>
		public static string GetCompanyCultureProfilePath(string Value)	{ return "CompanyCulture/" + Value + "/" + Value + "Album.xml"; }
		/// <summary>
		/// Same as the method above, but with an underscore before the file name. For "A" this
		/// gives "CompanyCulture/A/_AAlbum.xml".
		/// </summary>
		public static string _GetCompanyCultureProfilePath(string Value){ return "CompanyCulture/" + Value + "/_" + Value + "Album.xml"; }

		//下载配置文件文件名
		public static string strProfileAllCommonScenes		 = "CZTC/AllCommonScenesSXZSXTAD.xml"; //所有公共场景服务器端配置文件名
		/// <summary>
		/// The profile paths are relative, and they are combined with a base address or folder
		/// wherever they are used. Names starting with an underscore form a second file next to the
		/// plain one, not a replacement for it.
		/// </summary>
		public static string strProfileAllCustomizeScenes 	     = "CZTC/AllCustomizeScenesSXZSXTAD.xml";//所有功能场景服务器端配置文件名
		public static string strProfileDefaultCommonScenes 	 = "CZTC/DefaultCommonScenesSXZSXTAD.xml";//用户默认公共场景服务器端配置文件名
		public static string strProfileDefaultCustomizeScenes    = "CZTC/DefaultCustomizeScenesSXZSXTAD.xml";//用户默认功能场景服务器端配置文件名
		public static string strProfileDefaultCompanyCulture 	 = "CZTC/DefaultCompanyCultureSXZSXT.xml";//用户默认公司文化服务器端配置文件名
		public static string strProfileDefaultCompanyInfo 	     = "CZTC/DefaultCompanyInfoXJTC.xml";//用户默认公司信息服务器端配置文件名
		public static string strProfileAllCompanyCulture		 = "CZTC/AllCompanyCultureSXZSXT.xml";//公司文化数据总命名
		public static string strProfileDefaultIndustryTypes 	 = "CZTC/DefaultIndustryTypesSXZSXT.xml";//默认行业类型
		public static string strProfileAllIndustryTypes 		 = "CZTC/AllIndustryTypesSXZSXT.xml";//行业类型
		public static string strProfileAllCompanyInfo 			 = "CZTC/AllCompanyInfoXJTC.xml";//公司信息全
		public static string strProfileHints				     = "Hints.xml";//提示文件名

		/// <summary>
		/// Underscore variant of strProfileAllCompanyInfo, pointing to a different file in the same
		/// CZTC folder.
		/// </summary>
		public static string _strProfileAllCompanyInfo			 = "CZTC/_AllCompanyInfo.xml";//公司信息全
		public static string strProfileCommonScenes 			 = "CZTC/CommonScenes.xml";//公共场景
		public static string strProfileCompanyInfo 			     = "CZTC/CompanyInfo.xml";//公司信息
		public static string strProfileCustomizeScenes 		     = "CZTC/CustomizeScenes.xml"; //功能场景
		public static string strProfileIndustryTypes 			 = "CZTC/IndustryTypes.xml";//客户端提供无数量限制的带行业分类的公共场景，用户可以自助编辑场景，可对双屏系统对联轮番播放
		public static string strProfilePaves 					 = "Paves.xml";//定制页
		/// <summary>
		/// Underscore pair of strProfilePaves. The two names differ only by the leading underscore,
		/// so keep both if either is renamed.
		/// </summary>
		public static string _strProfilePaves 					 = "_Paves.xml";//定制页
		public static string strProfilePromotion 				 = "Promotion.xml";//宣传页
		/// <summary>
		/// Underscore pair of strProfilePromotion, kept in the same folder as the plain file.
		/// </summary>
		public static string _strProfilePromotion				 = "_Promotion.xml";//宣传
		public static string strProfileUserShareInfo		     = "UserShareInfo.xml";
		public static string strProfileUeserLog			     = "UeserLog.xml";
		public static string strProfileUserInfo			     = "UserInfo.xml";
		public static string strProfileSoftwareInfo		     = "SoftwareInfo.xml";

		/// <summary>
		/// The download list files have no folder prefix, so they resolve against whatever base
		/// path the caller uses.
		/// </summary>
		public static string strProfileCustomizeDownFile        = "CustomizeDownFile.xml";
		public static string strProfileSceneDownFile            = "SceneDownFile.xml";
		public static string strProfileCompanyInfoDownFile      = "CompanyInfoDownFile.xml";
		public static string strProfileCompanyCultureDownFile   = "CompanyCultureDownFile.xml";

		public static string strProfileCompanyCulture           = "CZTC/CompanyCulture.xml";
		public static string _strProfileAllCompanyCulture	 	 = "CZTC/_AllCompanyCulture.xml";//公司文化数据全
		//Launch文件
		public static string strProfileLaunchFile               = "Launch/SXZSXT/SXZSXTLaunch.xml";
		/// <summary>
		/// Lives in the same Launch/SXZSXT folder as strProfileLaunchFile, so moving one folder
		/// means updating both.
		/// </summary>
		public static string _strProfileLaunchFile              = "Launch/SXZSXT/_Launch.xml";

		//帮助文件
		public static string strHelpVideo                       = "Help/Video.xml";

		/// <summary>
		/// Value used by the limit checks. Its unit comes from the code that reads it.
		/// </summary>
		public static int LimitCheckTime = 30;

		//Undo文件夹
		public static string strUndoSaveFolder = "Undo/";
	}

}
