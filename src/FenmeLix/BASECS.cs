using System.Collections.Generic;
using UnityEngine;

namespace FenmeLix
{
    #region System public
    /// <summary>
    /// Numbering starts at 1, so 0 is not a defined member.
    /// </summary>
    internal enum DataType     //数值类型  3dmax模型、材质贴图、材质图片、效果图片
    {
        unity3d = 1,
        png = 2,
        jpg = 3,
        xml = 4,
    }

    public enum Platform
    {
        /// <summary>
        /// Web is set to 1; the following members count up from it, ending with WP as 6.
        /// </summary>
        Web = 1,
        WebStreamed,
        Windows,
        iOS,
        Android,
        WP,
    }

    public enum OperationClassify
    {
        MoveUV,            //贴图移动
        MoveObj,           //模型移动
        RotateUV,          //贴图旋转
        RotateObj,         //模型旋转
        CreatHP,           //创建热区
        DeleteHP,          //删除热区
        ChangeTexture,     //替换贴图
    }
    public enum Classify_Model     //模型类别
    {
        all,
        yaoxian,
        huapian,
        qiangmian,
        beijingqiang,
        dimian,
        bodaxian,
        pinghua,
        jiaohua,
    };
    public struct OperationInfoStruct
    {
        public OperationClassify operationClassify;   //操作分类
        public GameObject targetObj;                  //目标对象
        public ProductShowStruct changeProductShow;   //替换的贴图
        public bool IsGroup;
        public Vector3 V3UV;
        public Vector3 V3Obj;
    }
    #endregion
    #region HouseShow
    public struct HouseCustomizeStruct    //地板铺设
    {
        public int ID;                    //编号
        public int BuildID;               //建筑类型
        public string BuildName;          //建筑类型名
        public string Name;               //布景名
        public string StyleType;          //布景风格名
        public string PicPath;            //布景图path
        public string MiniPicPath;        //布景缩略图path
        /// <summary>
        /// 0 means old and 1 means new; code tests for == 1, so any other value also counts as not
        /// new.
        /// </summary>
        public int IsNew;                 //布景是否新增;0表示旧，1表示新
        public int Ver;                   //版本
    }
    public struct BuildCustomizeStruct
    {
        public int ID;                  //编号
        public string Name;             //名称
    }
    #endregion
    #region xml公共

    public struct PictureStruct    //小图
    {
        public int ID;                   //编号
        public string Path;              //路径
        public int Ver;                  //版本
    }
    public struct ProductShowStruct    //产品展示
    {
        public string ID;                       //产品编号
        public string Type1;                    //产品大类别
        public string Type2;                    //产品类别2
        public string Type3;                    //产品类别3
        public string Type4;                    //产品类别4
        public string Type5;                    //产品类别5
        public string Type6;                    //产品类别6
        public string ProID;                    //产品材质编号
        public string Name;                     //名称
        public string PicName;                  //图片名称
        public string Information;              //信息
        public int Reflect;                     //反射
        public int Mirror;                      //镜面
        //以下字段为新增字段
        public int ZFBool;                      //正反面
        public string TexturePath;              //材质path
        public string ProductPath;              //产品图path
        public string MiniPath;                 //产品略缩图path
        /// <summary>
        /// Only the first entry is used for the small preview; an empty array hides the effect
        /// button.
        /// </summary>
        public string[] EffectPicturePath;      //效果图path
        public byte Classify;                   //分类文件夹编号

        public int PicSizeW;					//图片宽;
        public int PicSizeH;					//图片高;
        /// <summary>
        /// Compared against ProductTypesStruct.ID to list a type's products.
        /// </summary>
        public string TypeID;                   //类型名称ID
        /// <summary>
        /// Only the value 1 shows the "new" badge.
        /// </summary>
        public int IsNew;                       //具体产品是否为新，0为否；1为是
        /// <summary>
        /// Shown as-is in the info panel.
        /// </summary>
        public string AllInformation;           //所有信息，用于简要显示
        public int Ver;                         //版本
        public int Appear;                      //产品搜索加载
    }

    public struct LaunchStruct    //INI开机界面数值类型
    {
        public int ID;                //编号
        public string Path;           //路径
        public int PosX;              //坐标x
        public int PosY;              //坐标y
        public int PosW;              //宽
        public int PosH;              //高
        public int DelayTime;         //停留时间
        public int Ver;               //版本					
        public string Url;            //URL
    }
    public struct CompanyInfoStruct    //企业资质
    {
        public int ID;                  //编号
        public string Name;             //名称
        public string CompanyNum;       //企业编号
        public string IndustryName;     //行业名称
        public int IsNew;               //产品类型是否为新，0为否；1为是
        public int Ver;                 //版本
        public int Layer;               //显示在目录树第几层
        public string LogoPicPath;      //企业LOGO图片路径
        public string Password;         //密码
    }
    public struct LanguageClasses    //语言
    {
        public int ID;                  //类型编号
        public string LanguageName;     //语言名称
    }

    public struct AlbumHomeStruct    //主视频
    {
        public string Path;      //路径
        public string ID;        //编号
        public int nVer;         //BUG版
        public string URL;       //WAP界面地址
    }
    public struct IndustryTypesStruct    //行业类型模型
    {
        public string Name;          //类型名称
        public string ID;            //编号
        public int Layer;            //层次
    }
    public struct AlbumFloorStruct
    {
        public string Path;      //路径
        public string Name;      //名子
        public int nFloor;       //序号
        public int nVer;         //BUG版
    }

    public struct Paves    //地板铺设
    {
        public int ID;                    //编号
        public int type;                  //类型编号
        public int Count;                 //共有4个
        /// <summary>
        /// Index meaning: 0 cannot be selected, 1 flat only, 2 vertical only, 3 diagonal only.
        /// </summary>
        public List<string> listLimitText;//0:不可选中;1:只可平贴;2:只可竖贴;3:只可对角铺装
        public int width;                 //宽mm
        public int height;                //高mm
        public string path;               //路径
        public string miniPath;           //小图路径
        public string seamPath;           //缝路径
        public int Ver;                   //版本
    }

    public struct AlbumTypeStruct    //功能菜单类型数值类型
    {
        public string Name;        //名称
        public int Category;       //分类方法		Model	大分类方法
        public int NodeID;         //类型编号		同Model小类型
        public int ParentID;       //父类型编号
        public string Path;        //路径
        public string URL;         //URL
        public int nVer;           //BUG版
    }

    public struct AlbumNodeStruct    //普通功能模式图片
    {
        public int NodeID;       //类型编号
        public int ID;           //编号
        public string Path;      //路径
        public int X;            //初始坐标X
        public int Y;            //初始坐标Y
        public int nFloor;       //图片层
        public string MiniPath;  //缩率图
        public int nVer;         //BUG版
    }

    public struct InformationStruct    //信息主窗口
    {
        public string InfoName;     //信息主窗口标题
        public string InfoContent;  //信息主窗口内容
    }

    public struct HintsStruct    //提示窗口
    {
        public string HintName;          //提示窗口里的标题
        public List<string> listHintContent;  //提示窗口内容
    }

    public struct LanguageNode
    {
        public int ID;      //ID
        public List<string> LanguageInfo;//0按钮、1标题、2内容
    }

    public struct CommonScenesStruct    //常用场景
    {
        public int ID;            //即TYPE
        public string Name;         //名称
        public string FunctionType;  //功能风格
        public string IndustryType;  //行业风格
        public string StyleType;     //装修风格
        /// <summary>
        /// 0 stores the image with the general thumbnails, 1 with the scene thumbnails.
        /// </summary>
        public int ShowType;         //存放在哪个目录 0为通用缩略图 1为场景缩略图
        /// <summary>
        /// 0 is random rotation, 1 is left-right rotation.
        /// </summary>
        public int ScreenType;       //旋转方式0个随机，1为左右旋转
        public string ScenePic;      //指定造景
        public string Path;          //路径
        public int IsNew;            //场景是否为新，0为否，1为是
        public int Ver;              //版本
        public string Cz;            //材质 
    }

    public struct HelpVideoStruct
    {
        public int ID;               //ID
        public string Name;          //名称
        public string Path;          //路径
        public int Ver;              //版本
    }

    #endregion
}

#region unit

public enum ENTRANCE
{
    MOVE,
    UP,
    INSIDE,
}
public enum BuildMode
{
    wall,
    quadrangle,
    none,
    other,
    straightWall = wall, // Build.cs's name for the wall tool that ButtonEvent sets
}
#endregion
