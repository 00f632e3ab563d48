/*
 * Holds the application's shared tables as static lists and fills them from XML profile files
 * under outerWritePath, with insidePath as a fallback for hints, help videos and skins.
 * ReadStartXml loads hints and launch entries. ReadLocalXML first writes the software-info file
 * and then loads the local scene, company, product, pave, share, promotion, culture, album and
 * help-video tables. ReadServerXML loads the underscore-prefixed tables from the server copies.
 * Most readers clear their target list, rebuild it from the elements under Root with TryParse, and
 * log exceptions thrown after Load; the Add, Amend and Delete methods load a profile, change its
 * DOM and save it again. outerWritePath must be set before any call, listLanguageClasses before
 * ReadHints or ReadPaves, and listCompanyInfo before ReadAllProduct.
 */
using System;
using UnityEngine;
using System.IO;
using System.Xml;

using System.Collections.Generic;

namespace FenmeLix
{
    /// <summary>
    /// All state here is static, so every caller shares one copy of each list for the whole
    /// process. A reader clears its list in place before refilling it, so a reference taken earlier
    /// sees that list emptied and then refilled rather than replaced.
    /// </summary>
    public static class GlobalData
    {
        #region 全局数组
        /// <summary>
        /// Filled by ReadHints, mapping each HintName to its default HintContent attribute. When
        /// two nodes share a HintName only the first is stored here, while listHints keeps an entry
        /// for both.
        /// </summary>
        public static Dictionary<string, string> dictionaryHints = new Dictionary<string, string>();//提示框字典

        /// <summary>
        /// Each entry's listHintContent holds the HintContent attribute at index 0. After it comes
        /// one string for each language from listLanguageClasses index 1 upward whose attribute
        /// exists on the node, so an index lines up with listLanguageClasses only when no earlier
        /// language attribute is absent.
        /// </summary>
        public static List<HintsStruct> listHints = new List<HintsStruct>(); //提示框
        /// <summary>
        /// Filled by ReadCommonScenes from the local profile. AddCommonScenes inserts at index 0 to
        /// match the new first XML child, and DeleteCommonScenes removes the deleted entry.
        /// </summary>
        public static List<CommonScenesStruct> listCommonScenes = new List<CommonScenesStruct>();//常用空间
        /// <summary>
        /// ReadCustomizeScenes fills this list and the next two in one pass over the nested
        /// profile. It copies the building's ID and Name into each house and scene entry so the
        /// flat lists can be joined back by ID.
        /// </summary>
        public static List<BuildCustomizeStruct> listBuildCustomize = new List<BuildCustomizeStruct>();//楼盘样板房
        public static List<HouseCustomizeStruct> listHouseCustomize = new List<HouseCustomizeStruct>();//户型样板房
        public static List<ScenesCustomizeStruct> listScenesCustomize = new List<ScenesCustomizeStruct>();//样板房空间
        public static List<IndustryTypesStruct> listIndustryTypes = new List<IndustryTypesStruct>();//行业分类
        public static List<CompanyInfoStruct> listCompanyInfo = new List<CompanyInfoStruct>();//公司列表
        /// <summary>
        /// Gets every Series entry from each company product file that ReadProduct(string) reads,
        /// whatever its Appear bits are.
        /// </summary>
        public static List<ProductTypesStruct> listAllTypes = new List<ProductTypesStruct>();//所有产品分类
        /// <summary>
        /// Series entries whose Appear value has bit 1 set; a series with Appear 3 lands in this
        /// list, in listProductTypes and in listAllTypes.
        /// </summary>
        public static List<ProductTypesStruct> listTypes = new List<ProductTypesStruct>();//构件库产品分类
        /// <summary>
        /// Series entries whose Appear value has bit 2 set.
        /// </summary>
        public static List<ProductTypesStruct> listProductTypes = new List<ProductTypesStruct>();//产品库产品分类
        /// <summary>
        /// Every product node read by ReadProduct(string), after its TexturePath and ProductPath
        /// have been cleared for any Appear bit that is not set.
        /// </summary>
        public static List<ProductShowStruct> listAllProduct = new List<ProductShowStruct>();//所有产品
        /// <summary>
        /// Products with Appear bit 1 set; their TexturePath is kept.
        /// </summary>
        public static List<ProductShowStruct> listProduct = new List<ProductShowStruct>();//构件库产品
        /// <summary>
        /// Products with Appear bit 2 set; their ProductPath is kept.
        /// </summary>
        public static List<ProductShowStruct> listProductShow = new List<ProductShowStruct>();//产品库产品
        /// <summary>
        /// Rebuilt from the Information section at the start of every ReadProduct call, so after
        /// ReadAllProduct it holds only the rows of the last company file read.
        /// </summary>
        public static List<InformationStruct> listInformation = new List<InformationStruct>();//产品对应信息字段
        //排除分类列表
        public static List<ProductTypesStruct> _listTypes = new List<ProductTypesStruct>();//构件库产品分类
        public static List<ProductTypesStruct> _listProductTypes = new List<ProductTypesStruct>();//产品库产品分类
        public static List<ProductShowStruct> _listAllProduct = new List<ProductShowStruct>();//所有产品
        public static List<ProductShowStruct> _listProduct = new List<ProductShowStruct>();//构件库产品
        public static List<ProductShowStruct> _listProductShow = new List<ProductShowStruct>();//产品库产品
        public static List<InformationStruct> _listInformation = new List<InformationStruct>();//产品对应信息字段

        /// <summary>
        /// Filled by ReadPaves from the local pave profile during ReadLocalXML.
        /// </summary>
        public static List<Paves> listPaves = new List<Paves>();
        public static List<Paves> _listPaves = new List<Paves>();

        public static ProductShowStruct curentProductStruct;//当前类
        public static CommonScenesStruct sceneCurrentStruct = new CommonScenesStruct();//当前产品

        public static Texture2D texMiniCurrentProduct;//当前icon
        public static Texture2D texCurrentProduct;//当前产品图标
        public static GameObject objNewScene = null;
        public static Vector3 vector3ObjBaiJian = new Vector3();
        public static GameObject objHPGameObject;
        public static GameObject objBaiJian;

        public static byte[] privateKey = { 0, 0, 0, 0, 0, 0, 0, 0 };//xml解密秘钥

        /// <summary>
        /// Fallback root for ReadHints, ReadHelpVideo and ReadSkinInfo when the file is not found
        /// under outerWritePath.
        /// </summary>
        public static string insidePath;//内部路径
        /// <summary>
        /// Root for every profile path in this class. Relative names are joined to it by plain
        /// string concatenation, so it has to carry its own trailing separator, and it must be set
        /// before any read or write.
        /// </summary>
        public static string outerWritePath;//外部路径

        /// <summary>
        /// Filled by ReadUserShareInfo from the last child of Root, and refreshed by
        /// SetUserShareInfo after every successful save.
        /// </summary>
        public static UserShareInfoStruct userShareInfo;//用户信息

        public static float fListenScenceTime = 0.0f;//监听广告机加载时间
        #endregion

        #region iPad专用
        /// <summary>
        /// The underscore-prefixed lists in this block are filled by ReadServerXML from the server
        /// copies; the unprefixed ones hold the local data.
        /// </summary>
        public static List<IndustryTypesStruct> _listIndustryTypes = new List<IndustryTypesStruct>();//屏行业分类
        public static List<CommonScenesStruct> _listCommonScenes = new List<CommonScenesStruct>();//屏常用空间
        public static List<BuildCustomizeStruct> _listBuildCustomize = new List<BuildCustomizeStruct>();//屏楼盘样板房
        public static List<HouseCustomizeStruct> _listHouseCustomize = new List<HouseCustomizeStruct>();//屏户型样板房
        /// <summary>
        /// AddHouse and DeleteHouseFile look up scenes here and not in listScenesCustomize, so
        /// ReadServerXML must have run before they can find any.
        /// </summary>
        public static List<ScenesCustomizeStruct> _listScenesCustomize = new List<ScenesCustomizeStruct>();//屏样板房空间
        public static List<CompanyInfoStruct> _listCompanyInfo = new List<CompanyInfoStruct>();//屏公司列表
        public static List<BuildCustomizeStruct> listDownBuild = new List<BuildCustomizeStruct>();//楼盘样板房
        public static List<HouseCustomizeStruct> listDownHouse = new List<HouseCustomizeStruct>();//户型样板房
        public static List<ScenesCustomizeStruct> listDownCustomizeScene = new List<ScenesCustomizeStruct>();//样板房空间
        public static List<CommonScenesStruct> listDownCommonScene = new List<CommonScenesStruct>();//常用空间
        public static List<CompanyInfoStruct> listDownCompanyInfo = new List<CompanyInfoStruct>();//公司
        public static List<ProductShowStruct> listDownProductShow = new List<ProductShowStruct>();//下载产品

        /// <summary>
        /// ReadPromotionInfo fills this list from the House section and listTCPromotion from the TC
        /// section of the same file.
        /// </summary>
        public static List<PictureStruct> listHousePromotion = new List<PictureStruct>();//楼盘促销
        public static List<PictureStruct> listTCPromotion = new List<PictureStruct>();//特沉促销
        public static List<PictureStruct> _listHousePromotion = new List<PictureStruct>();//楼盘促销
        public static List<PictureStruct> _listTCPromotion = new List<PictureStruct>();//特沉促销

        public static List<CompanyInfoStruct> listDownCompanyCulture = new List<CompanyInfoStruct>();//公司文化
        /// <summary>
        /// Filled from the local culture profile. ReadLocalXML uses the CompanyNum of its first
        /// entry to choose which album file to read.
        /// </summary>
        public static List<CompanyInfoStruct> listCompanyCulture = new List<CompanyInfoStruct>();//线下公司文化
        /// <summary>
        /// Filled by ReadServerXML from the server culture profile.
        /// </summary>
        public static List<CompanyInfoStruct> _listCompanyCulture = new List<CompanyInfoStruct>();//线上公司文化

        /// <summary>
        /// ReadAlbum fills this list and the matching type, floor and node lists from one album
        /// file. It clears all four first, so on success they always come from the same file.
        /// </summary>
        public static List<AlbumHomeStruct> listAlbumHome = new List<AlbumHomeStruct>();//线下公司广告机
        public static List<AlbumHomeStruct> _listAlbumHome = new List<AlbumHomeStruct>();//线上公司广告机

        public static List<AlbumTypeStruct> listAlbumType = new List<AlbumTypeStruct>();//线下公司广告机分类
        public static List<AlbumTypeStruct> _listAlbumType = new List<AlbumTypeStruct>();//线上公司广告机分类
        /// <summary>
        /// ReadAlbum overwrites both fields from the firstFloor and firstID attributes of the
        /// nFloor element. TryParse writes 0 when an attribute is absent or not a number, so -1
        /// remains only until an album read reaches that element.
        /// </summary>
        public static int firstFloor = -1;
        public static int firstID = -1;

        /// <summary>
        /// Only floor entries with a non-empty Path are kept here.
        /// </summary>
        public static List<AlbumFloorStruct> listAlbumFloor = new List<AlbumFloorStruct>();//线下公司楼层访问优先级
        public static List<AlbumFloorStruct> _listAlbumFloor = new List<AlbumFloorStruct>();//线上公司楼层访问优先级

        /// <summary>
        /// Each entry carries in NodeID the ID of the Node element it was found under, so the
        /// entries of one group can be picked out by that value.
        /// </summary>
        public static List<AlbumNodeStruct> listAlbumNode = new List<AlbumNodeStruct>();//线下公司展示节点
        public static List<AlbumNodeStruct> _listAlbumNode = new List<AlbumNodeStruct>();//线上公司展示节点

        /// <summary>
        /// Filled by ReadStartXml from the launch profile, read under outerWritePath only.
        /// </summary>
        public static List<LaunchStruct> listLaunch = new List<LaunchStruct>(); //启动动画
        public static List<LaunchStruct> _listLaunch = new List<LaunchStruct>(); //启动动画

        /// <summary>
        /// Filled by ReadSkinInfo. Neither ReadStartXml nor ReadLocalXML calls it, so a caller has
        /// to invoke it directly.
        /// </summary>
        public static List<SkinStruct> listSkin = new List<SkinStruct>(); //换肤

        /// <summary>
        /// Rebuilt by ReadHelpVideo as the last step of ReadLocalXML.
        /// </summary>
        public static List<HelpVideoStruct> listHelpVideo = new List<HelpVideoStruct>(); //帮助视频
        #endregion

        #region 读取xml
        /// <summary>
        /// Loads only the hint and launch tables. ReadHints falls back to insidePath and
        /// ReadLaunchInfo reads outerWritePath alone, so listLaunch can come back empty while the
        /// hints still load.
        /// </summary>
        public static void ReadStartXml()
        {
            ReadHints(APIHelper.strProfileHints);
            ReadLaunchInfo(APIHelper.strProfileLaunchFile, ref listLaunch);
        }

        /// <summary>
        /// Index 0 is treated as the default language. ReadHints and ReadPaves look for attributes
        /// named after each LanguageName from index 1 on, so this list must be filled before those
        /// reads.
        /// </summary>
        public static List<LanguageClasses> listLanguageClasses = new List<LanguageClasses>();
        public static List<LanguageNode> listLanguageNodes = new List<LanguageNode>();
        /// <summary>
        /// Overwrites the software-info profile with a single SoftwareInfo element that carries the
        /// software code and the current user's phone. It reads UserHelper.instance.curUser without
        /// a guard, so curUser must be set. Nothing here catches its exceptions, so a failure also
        /// stops ReadLocalXML before any table is read.
        /// </summary>
        public static void SetSoftwareInfo()
        {
            string strFileName;

            strFileName = outerWritePath + APIHelper.strProfileSoftwareInfo;

            //创建一个xml文档
            XmlDocument xmlDoc = new XmlDocument();
            //创建类型声明节点  
            XmlDeclaration dec = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
            // The declaration is appended before Root because XML allows it only as the first node
            // of a document.
            xmlDoc.AppendChild(dec);
            //创建根节点  
            XmlNode root = xmlDoc.CreateElement("Root");

            XmlElement xmlVersion = xmlDoc.CreateElement("SoftwareInfo");
            xmlVersion.SetAttribute("SoftwareCode", APIHelper.apiSoftwareCode);
            xmlVersion.SetAttribute("UserPhone", UserHelper.instance.curUser.strPhone);
            root.AppendChild(xmlVersion);

            // Root is attached only after its child is built; Save then writes the whole tree and
            // replaces any earlier file at that path.
            xmlDoc.AppendChild(root);

            //保存创建好的XML文档  
            xmlDoc.Save(strFileName);
        }

        /// <summary>
        /// 读取本地XML文件函数
        /// </summary>
        public static void ReadLocalXML()
        {
            // SetSoftwareInfo runs first and is not guarded, so if it throws none of the tables
            // below are read.
            SetSoftwareInfo();
            // Most readers called here load their file outside their try block, so a missing or
            // malformed profile throws out of ReadLocalXML and leaves every later table unread.
            ReadCommonScenes(APIHelper.strProfileCommonScenes, ref listCommonScenes);
            ReadCustomizeScenes(APIHelper.strProfileCustomizeScenes, ref listBuildCustomize, ref listHouseCustomize, ref listScenesCustomize);
            ReadIndustryTypes(APIHelper.strProfileIndustryTypes, ref listIndustryTypes);
            // The company list must be loaded before ReadAllProduct, which builds one product file
            // path for each entry of listCompanyInfo.
            ReadCompanyInfo(APIHelper.strProfileCompanyInfo, ref listCompanyInfo);
            ReadAllProduct();
            ReadPaves(APIHelper.strProfilePaves, ref listPaves);
            // Unlike the other readers, this call creates an empty share profile when none exists;
            // SetUserShareInfo depends on that file being present.
            ReadUserShareInfo(APIHelper.strProfileUserShareInfo, ref userShareInfo);//获取用户信息
            ReadPromotionInfo(APIHelper.strProfilePromotion, ref listHousePromotion, ref listTCPromotion);//读取用户促销信息
            // The culture profile has the same layout as the company profile, so ReadCompanyInfo
            // is reused and these entries also get Layer 1 and an empty Password when that
            // attribute is absent.
            ReadCompanyInfo(APIHelper.strProfileCompanyCulture, ref listCompanyCulture);//读取用户文化
            // Only the first culture entry's album is read. With no culture entries the album
            // lists are not touched and keep whatever they held before.
            if (listCompanyCulture.Count > 0)
            {
                ReadAlbum(APIHelper.GetCompanyCultureProfilePath(listCompanyCulture[0].CompanyNum), ref listAlbumHome, ref listAlbumType, ref listAlbumFloor, ref listAlbumNode);//获取用户广告机信息
            }
            // Help videos fall back to insidePath and return quietly when neither file exists, so
            // this last step does not throw on an absent file.
            ReadHelpVideo(APIHelper.strHelpVideo);
        }

        /// <summary>
        /// 从服务器另存下来的XML 恢复 内存表
        /// </summary>
        public static void ReadServerXML()
        {
            // For the company table, the underscore-named copy under outerWritePath wins when it
            // exists; otherwise the other profile name is read, which ReadCompanyInfo also
            // resolves under outerWritePath.
            if (File.Exists(outerWritePath + APIHelper._strProfileAllCompanyInfo))
            {
                ReadCompanyInfo(APIHelper._strProfileAllCompanyInfo, ref _listCompanyInfo);
            }
            else
            {
                ReadCompanyInfo(APIHelper.strProfileAllCompanyInfo, ref _listCompanyInfo);
            }

            if (File.Exists(outerWritePath + APIHelper._strProfileAllCompanyInfo))
            {
                ReadCompanyInfo(APIHelper._strProfileAllCompanyInfo, ref _listCompanyInfo);
            }
            else
            {
                ReadCompanyInfo(APIHelper.strProfileAllCompanyInfo, ref _listCompanyInfo);
            }

            // Culture uses the same preference between its two file names.
            if (File.Exists(outerWritePath + APIHelper._strProfileAllCompanyCulture))
            {
                ReadCompanyInfo(APIHelper._strProfileAllCompanyCulture, ref _listCompanyCulture);
            }
            else
            {
                ReadCompanyInfo(APIHelper.strProfileAllCompanyCulture, ref _listCompanyCulture);
            }
            // The scene, customize and industry tables have no alternative file and load from a
            // single name each.
            ReadCommonScenes(APIHelper.strProfileAllCommonScenes, ref _listCommonScenes);

            ReadCustomizeScenes(APIHelper.strProfileAllCustomizeScenes, ref _listBuildCustomize, ref _listHouseCustomize, ref _listScenesCustomize);
            ReadIndustryTypes(APIHelper.strProfileAllIndustryTypes, ref _listIndustryTypes);
            // ReadAllProduct walks listCompanyInfo, not _listCompanyInfo, so the product lists
            // rebuilt here follow the local company table.
            ReadAllProduct();
        }

        /// <summary>
        /// 读取用户分享转发XML文件
        /// </summary>
        /// <param name="path"></param>
        /// <param name="value"></param>
        public static void ReadUserShareInfo(string path, ref UserShareInfoStruct value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // Setting XmlResolver to null keeps Load from fetching external resources, such as a
            // DTD the file refers to; every reader and writer in this class does the same.
            xmlDoc.XmlResolver = null;

            // An existing file is parsed into value. An absent file is replaced by a template
            // holding one Node with empty attributes, and value is left unchanged.
            if (File.Exists(outerWritePath + path))
            {
                xmlDoc.Load(outerWritePath + path);
                if (xmlDoc == null)
                    return;

                try
                {
                    // A file without a Root element makes the next line throw
                    // NullReferenceException, which the catch logs.
                    XmlNode root = xmlDoc.SelectSingleNode("Root");
                    XmlNodeList xmlNodeList = root.ChildNodes;

                    if (xmlNodeList.Count > 0)
                    {
                        // Each child overwrites all five fields, so with several children the last
                        // one wins. A child that is not an element throws at the cast and stops
                        // the reading.
                        foreach (XmlNode Node in xmlNodeList)
                        {
                            value.Name = ((XmlElement)Node).GetAttribute("Name");
                            value.Mobile = ((XmlElement)Node).GetAttribute("Mobile");
                            value.Email = ((XmlElement)Node).GetAttribute("Email");
                            value.Address = ((XmlElement)Node).GetAttribute("Address");
                            value.Remark = ((XmlElement)Node).GetAttribute("Remark");
                        }
                    }
                }
                catch (Exception exception)
                {
                    Debug.LogError(exception);
                }
            }
            else
            {
                // Load is not called in this branch, so the new document starts empty and the
                // declaration can be its first node.
                XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
                xmlDoc.AppendChild(node);

                XmlNode root = xmlDoc.CreateElement("Root");
                xmlDoc.AppendChild(root);
                //写入一个小节点
                XmlElement title = xmlDoc.CreateElement("Node");
                title.SetAttribute("Name", string.Empty);
                title.SetAttribute("Mobile", string.Empty);
                title.SetAttribute("Email", string.Empty);
                title.SetAttribute("Address", string.Empty);
                title.SetAttribute("Remark", string.Empty);
                root.AppendChild(title);//保存创建好的XML文档  
                // Save runs outside any try, so a write failure propagates to the caller.
                xmlDoc.Save(outerWritePath + path);
            }
        }

        /// <summary>
        /// Precondition: the share profile must already exist, as ReadUserShareInfo creates it.
        /// Load is outside the try, so an absent file throws instead of returning false.
        /// </summary>
        public static bool SetUserShareInfo(UserShareInfoStruct value)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string Path = outerWritePath + APIHelper.strProfileUserShareInfo;
            xmlDoc.Load(Path);

            if (xmlDoc == null)
                return false;

            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = root.ChildNodes;

                // Every existing child is rewritten with the same values; only an empty Root gets
                // a new Node appended.
                if (xmlNodeList.Count > 0)
                {
                    foreach (XmlNode Node in xmlNodeList)
                    {
                        XmlElement element = (XmlElement)Node;
                        element.SetAttribute("Name", value.Name);
                        element.SetAttribute("Mobile", value.Mobile);
                        element.SetAttribute("Email", value.Email);
                        element.SetAttribute("Address", value.Address);
                        element.SetAttribute("Remark", value.Remark);
                    }
                }
                else
                {
                    XmlElement title = xmlDoc.CreateElement("Node");
                    title.SetAttribute("Name", value.Name);
                    title.SetAttribute("Mobile", value.Mobile);
                    title.SetAttribute("Email", value.Email);
                    title.SetAttribute("Address", value.Address);
                    title.SetAttribute("Remark", value.Remark);
                    root.AppendChild(title);
                }

                xmlDoc.Save(Path);
                // ReadUserShareInfo adds outerWritePath itself, so the prefix is stripped first:
                // with outerWritePath P, the path P + name becomes name. The re-read then
                // refreshes the static userShareInfo from the saved file, whatever variable the
                // caller passed in.
                ReadUserShareInfo(Path.Replace(outerWritePath, string.Empty), ref userShareInfo);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// 读取Help XML文件函数
        /// </summary>
        /// <param name="value"></param>
        public static void ReadHelpVideo(string Value)
        {
            // Clearing first means an absent file leaves the list empty, and a parse error leaves
            // only the entries read before it.
            listHelpVideo.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string path;
            // The copy under outerWritePath wins over the one under insidePath; if neither exists
            // the method returns with an empty list.
            if (File.Exists(outerWritePath + Value))
            {
                path = outerWritePath + Value;
            }
            else
            {
                path = insidePath + Value;
            }

            if (!File.Exists(path))
                return;


            xmlDoc.Load(path);
            if (xmlDoc == null)
                return;

            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                if (root == null)
                    return;

                XmlNodeList xmlNodeList = root.ChildNodes;

                foreach (XmlNode Node in xmlNodeList)
                {
                    HelpVideoStruct structTemp = new HelpVideoStruct();
                    // int.Parse throws on an absent or non-numeric ID or Ver. The catch then ends
                    // the whole loop and keeps only the earlier entries.
                    structTemp.ID = int.Parse(((XmlElement)Node).GetAttribute("ID"));
                    structTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                    structTemp.Ver = int.Parse(((XmlElement)Node).GetAttribute("Ver"));
                    // A version of 0 is logged, but the entry is still added.
                    if (structTemp.Ver == 0)
                    {
                        Debug.LogError(structTemp.Ver);
                    }
                    listHelpVideo.Add(structTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// 读取Hints XML文件函数
        /// </summary>
        /// <param name="value"></param>
        public static void ReadHints(string Value)
        {
            // Both hint tables are cleared together so that they always describe the same file.
            listHints.Clear();
            dictionaryHints.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;

            string path;
            if (File.Exists(outerWritePath + Value))
            {
                path = outerWritePath + Value;
            }
            else
            {
                path = insidePath + Value;
            }
            Debug.Log(path);
            // There is no existence check here. If the file is absent under both roots, Load
            // throws out of this method and out of ReadStartXml.
            xmlDoc.Load(path);
            if (xmlDoc == null)
                return;

            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = root.ChildNodes;

                foreach (XmlNode Node in xmlNodeList)
                {
                    // For a duplicate HintName the dictionary keeps the first content, while
                    // listHints below still gets an entry for every node.
                    if (!dictionaryHints.ContainsKey(((XmlElement)Node).GetAttribute("HintName")))
                    {
                        dictionaryHints.Add(((XmlElement)Node).GetAttribute("HintName"), ((XmlElement)Node).GetAttribute("HintContent"));
                    }

                    HintsStruct structTemp = new HintsStruct();
                    structTemp.HintName = ((XmlElement)Node).GetAttribute("HintName");
                    structTemp.listHintContent = new List<string>();
                    structTemp.listHintContent.Add(((XmlElement)Node).GetAttribute("HintContent"));
                    // The loop starts at 1 because index 0 of listHintContent already holds the
                    // default HintContent. Languages whose attribute is absent are skipped rather
                    // than left as gaps.
                    for (int nTemp = 1; nTemp < listLanguageClasses.Count; nTemp++)
                    {
                        if (((XmlElement)Node).HasAttribute(listLanguageClasses[nTemp].LanguageName))
                        {
                            structTemp.listHintContent.Add(((XmlElement)Node).GetAttribute(listLanguageClasses[nTemp].LanguageName));
                        }
                    }
                    listHints.Add(structTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// 读取橱柜换肤方案
        /// </summary>
        /// <param name="Value"></param>
        public static void ReadSkinInfo(string Value)
        {
            // The list is cleared before the existence check, so an absent file leaves listSkin
            // empty.
            listSkin.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string path;
            if (File.Exists(outerWritePath + Value))
            {
                path = outerWritePath + Value;
            }
            else
            {
                path = insidePath + Value;
            }

            if (!File.Exists(path))
                return;
            Debug.Log(path);
            xmlDoc.Load(path);
            if (xmlDoc == null)
                return;
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                if (root == null)
                    return;

                XmlNodeList xmlNodeList = root.ChildNodes;

                bool bReturn;

                foreach (XmlNode Node in xmlNodeList)
                {
                    SkinStruct skinTemp = new SkinStruct();
                    // The TryParse result is not checked, so an absent or non-numeric ID becomes 0
                    // and the skin is still added.
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out skinTemp.ID);
                    skinTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    listSkin.Add(skinTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// Reads launch entries from outerWritePath only, with no fallback to insidePath. An absent
        /// file returns right after the clear, so the caller gets an empty list and no error.
        /// </summary>
        public static void ReadLaunchInfo(string value, ref List<LaunchStruct> listTempLaunch)
        {
            listTempLaunch.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string path;
            path = outerWritePath + value;
            if (!File.Exists(path))
                return;
            xmlDoc.Load(path);
            if (xmlDoc == null)
                return;
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                if (root == null)
                    return;
                XmlNodeList xmlNodeList = root.ChildNodes;

                bool bReturn;

                foreach (XmlNode Node in xmlNodeList)
                {
                    LaunchStruct structTemp = new LaunchStruct();
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out structTemp.ID);
                    structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                    structTemp.Url = ((XmlElement)Node).GetAttribute("Url");
                    // Position and size are read only for entries that have a Url; without one all
                    // four are forced to 0. Each TryParse also writes 0 on a bad value, so a Url
                    // entry with PosW set to x gets a width of 0.
                    if (structTemp.Url != string.Empty)
                    {
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PosX"), out structTemp.PosX);
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PosY"), out structTemp.PosY);
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PosW"), out structTemp.PosW);
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PosH"), out structTemp.PosH);
                    }
                    else
                    {
                        structTemp.PosX = 0;
                        structTemp.PosY = 0;
                        structTemp.PosW = 0;
                        structTemp.PosH = 0;
                    }
                    // DelayTime is optional and defaults to 0 when the attribute is absent.
                    if (((XmlElement)Node).HasAttribute("DelayTime"))
                    {
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("DelayTime"), out structTemp.DelayTime);
                    }
                    else
                    {
                        structTemp.DelayTime = 0;
                    }
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.Ver);
                    if (structTemp.Ver == 0)
                    {
                        Debug.LogError(structTemp.Ver);
                    }
                    listTempLaunch.Add(structTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
        /// <summary>
        /// 读取促销信息
        /// </summary>
        /// <param name="value"></param>
        /// <param name="listHousePicture"></param>
        /// <param name="listTCPicture"></param>
        public static void ReadPromotionInfo(string value, ref List<PictureStruct> listHousePicture, ref List<PictureStruct> listTCPicture)
        {
            // Both lists are cleared before Load, which sits outside the try, so an absent file
            // throws to the caller and leaves both lists empty.
            listHousePicture.Clear();
            listTCPicture.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string path;
            path = outerWritePath + value;
            xmlDoc.Load(path);
            if (xmlDoc == null)
                return;
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                // House is read before TC. If the House element is absent, the
                // NullReferenceException is caught before anything is read, and TC stays empty
                // too.
                XmlNode NodeHouse = root.SelectSingleNode("House");
                XmlNodeList xmlNodesHouse = NodeHouse.ChildNodes;
                bool bReturn;
                foreach (XmlNode Node in xmlNodesHouse)
                {
                    PictureStruct structTemp = new PictureStruct();
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out structTemp.ID);
                    structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.Ver);
                    if (structTemp.Ver == 0)
                    {
                        Debug.LogError(structTemp.Ver);
                    }
                    listHousePicture.Add(structTemp);
                }
                // An absent TC element throws here after House is complete, so the House list is
                // kept.
                XmlNode NodeTC = root.SelectSingleNode("TC");
                XmlNodeList xmlNodesTC = NodeTC.ChildNodes;
                foreach (XmlNode Node in xmlNodesTC)
                {
                    PictureStruct structTemp = new PictureStruct();
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out structTemp.ID);
                    structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.Ver);
                    if (structTemp.Ver == 0)
                    {
                        Debug.LogError(structTemp.Ver);
                    }
                    listTCPicture.Add(structTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
        /// <summary>
        /// 读取地面材质XML文件函数
        /// </summary>
        /// <param name="value"></param>
        public static void ReadPaves(string path, ref List<Paves> TempList)
        {
            TempList.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // There is no existence check, so an absent pave profile throws from Load, outside the
            // try.
            xmlDoc.Load(outerWritePath + path);
            if (xmlDoc == null)
                return;

            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = root.ChildNodes;

                foreach (XmlNode Node in xmlNodeList)
                {
                    Paves pavesTemp = new Paves();
                    bool bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out pavesTemp.ID);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Type"), out pavesTemp.type);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Count"), out pavesTemp.Count);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Width"), out pavesTemp.width);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Height"), out pavesTemp.height);
                    // bReturn is overwritten by every TryParse, so only the Ver parse decides
                    // whether an error is logged. A bad ID or Width stays silent and becomes 0.
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out pavesTemp.Ver);
                    if (!bReturn)
                    {
                        Debug.LogError(bReturn);
                    }
                    pavesTemp.path = ((XmlElement)Node).GetAttribute("Path");
                    pavesTemp.miniPath = ((XmlElement)Node).GetAttribute("MiniPath");
                    pavesTemp.seamPath = ((XmlElement)Node).GetAttribute("SeamPath");

                    // listLimitText is created only when LimitText exists; otherwise it is not
                    // assigned here. The extra entries follow the same language rule as hints,
                    // starting from index 1 of listLanguageClasses.
                    if (((XmlElement)Node).HasAttribute("LimitText"))
                    {
                        pavesTemp.listLimitText = new List<string>();
                        pavesTemp.listLimitText.Add(((XmlElement)Node).GetAttribute("LimitText"));
                        for (int nTemp = 1; nTemp < listLanguageClasses.Count; nTemp++)
                        {
                            if (((XmlElement)Node).HasAttribute(listLanguageClasses[nTemp].LanguageName))
                            {
                                pavesTemp.listLimitText.Add(((XmlElement)Node).GetAttribute(listLanguageClasses[nTemp].LanguageName));
                            }
                        }
                    }

                    TempList.Add(pavesTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// 读取常用案例XML文件函数
        /// </summary>
        /// <param name="value"></param>
        public static void ReadCommonScenes(string path, ref List<CommonScenesStruct> tempList)
        {
            tempList.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Load comes before the try, so an absent profile throws. Inside the try, every child
            // of Root becomes one entry whatever its element name is.
            xmlDoc.Load(outerWritePath + path);
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = root.ChildNodes;

                foreach (XmlNode Node in xmlNodeList)
                {
                    CommonScenesStruct scenesTemp = new CommonScenesStruct();
                    // Numeric fields use TryParse, so ID, ShowType, ScreenType, IsNew and Ver
                    // become 0 when absent or malformed; string fields come back empty when
                    // absent.
                    bool bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out scenesTemp.ID);
                    scenesTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    scenesTemp.FunctionType = ((XmlElement)Node).GetAttribute("FunctionType");
                    scenesTemp.IndustryType = ((XmlElement)Node).GetAttribute("IndustryType");
                    scenesTemp.StyleType = ((XmlElement)Node).GetAttribute("StyleType");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ShowType"), out scenesTemp.ShowType);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ScreenType"), out scenesTemp.ScreenType);

                    scenesTemp.ScenePic = ((XmlElement)Node).GetAttribute("ScenePic");
                    scenesTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("IsNew"), out scenesTemp.IsNew);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out scenesTemp.Ver);
                    scenesTemp.Cz = ((XmlElement)Node).GetAttribute("Cz");
                    if (scenesTemp.Ver == 0)
                    {
                        Debug.LogError(scenesTemp.Ver);
                    }
                    tempList.Add(scenesTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
        /// <summary>
        /// 读取楼盘展示相册XML
        /// </summary>
        /// <param name="path"></param>
        /// <param name="tempListHome"></param>
        /// <param name="tempListType"></param>
        /// <param name="tempListFloor"></param>
        /// <param name="tempListNode"></param>
        public static bool ReadAlbum(string path, ref List<AlbumHomeStruct> tempListHome, ref List<AlbumTypeStruct> tempListType, ref List<AlbumFloorStruct> tempListFloor, ref List<AlbumNodeStruct> tempListNode)
        {
            // All four lists are cleared before anything is read. Sections are read in the order
            // Home, Type, nFloor, Node, so an exception leaves the earlier lists filled and the
            // later ones empty.
            tempListHome.Clear();
            tempListFloor.Clear();
            tempListType.Clear();
            tempListNode.Clear();
            bool bReturn;
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Load is outside the try, so an absent album file throws to the caller with all four
            // lists already cleared.
            xmlDoc.Load(outerWritePath + path);
            if (xmlDoc == null)
            {
                Debug.LogError("Album.xml is not have!");
            }
            try
            {
                // Each section element is required. An absent one throws NullReferenceException,
                // which the catch logs before returning false.
                XmlNode root = xmlDoc.SelectSingleNode("Root");

                //广告机界面节点    Home information
                {
                    XmlNode node = root.SelectSingleNode("Home");
                    XmlNodeList xmlNodeList = node.ChildNodes;
                    foreach (XmlNode Node in xmlNodeList)
                    {
                        AlbumHomeStruct structTemp = new AlbumHomeStruct();
                        // Home entries keep ID as a string, unlike the integer IDs of the other
                        // album sections.
                        structTemp.ID = ((XmlElement)Node).GetAttribute("ID");
                        structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                        structTemp.URL = ((XmlElement)Node).GetAttribute("URL");
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.nVer);
                        if (structTemp.nVer == 0)
                        {
                            Debug.LogError(structTemp.nVer);
                        }
                        tempListHome.Add(structTemp);
                    }
                }
                //广告机系列节点    Series information
                {
                    XmlNode node = root.SelectSingleNode("Type");
                    XmlNodeList xmlNodeList = node.ChildNodes;
                    foreach (XmlNode Node in xmlNodeList)
                    {
                        AlbumTypeStruct structTemp = new AlbumTypeStruct();
                        structTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                        structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Category"), out structTemp.Category);
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("NodeID"), out structTemp.NodeID);
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ParentID"), out structTemp.ParentID);
                        structTemp.URL = ((XmlElement)Node).GetAttribute("URL");
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.nVer);
                        if (structTemp.nVer == 0)
                        {
                            Debug.LogError(structTemp.nVer);
                        }
                        tempListType.Add(structTemp);
                    }
                }

                //展示楼层节点    Floor information
                {
                    // The nFloor element carries the default floor and ID as its own attributes
                    // and the floor entries as its children.
                    XmlNode node = root.SelectSingleNode("nFloor");
                    bReturn = int.TryParse(((XmlElement)node).GetAttribute("firstFloor"), out firstFloor);
                    bReturn = int.TryParse(((XmlElement)node).GetAttribute("firstID"), out firstID);

                    XmlNodeList xmlNodeList = node.ChildNodes;
                    foreach (XmlNode Node in xmlNodeList)
                    {
                        AlbumFloorStruct structTemp = new AlbumFloorStruct();
                        structTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                        structTemp.Path = ((XmlElement)Node).GetAttribute("Path");
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("nFloor"), out structTemp.nFloor);
                        bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.nVer);
                        if (structTemp.nVer == 0)
                        {
                            Debug.LogError(structTemp.nVer);
                        }
                        // Floors without a Path are dropped, so listAlbumFloor can be shorter than
                        // the number of children.
                        if (structTemp.Path != string.Empty)
                        {
                            tempListFloor.Add(structTemp);
                        }
                    }
                }

                //展示节点   Nodes
                {
                    int nNodeID;
                    // SelectNodes returns every Node child of Root, so there can be several
                    // groups. Each child of a group is stamped with that group's ID; a group with
                    // ID 4 and three children adds three entries whose NodeID is 4.
                    XmlNodeList xmlNodeList1 = root.SelectNodes("Node");
                    foreach (XmlNode Node1 in xmlNodeList1)
                    {
                        bReturn = int.TryParse(((XmlElement)Node1).GetAttribute("ID"), out nNodeID);
                        XmlNodeList xmlNodeList2 = Node1.ChildNodes;
                        foreach (XmlNode Node2 in xmlNodeList2)
                        {
                            AlbumNodeStruct structTemp = new AlbumNodeStruct();
                            structTemp.NodeID = nNodeID;
                            bReturn = int.TryParse(((XmlElement)Node2).GetAttribute("ID"), out structTemp.ID);
                            structTemp.Path = ((XmlElement)Node2).GetAttribute("Path");
                            bReturn = int.TryParse(((XmlElement)Node2).GetAttribute("X"), out structTemp.X);
                            bReturn = int.TryParse(((XmlElement)Node2).GetAttribute("Y"), out structTemp.Y);
                            bReturn = int.TryParse(((XmlElement)Node2).GetAttribute("nFloor"), out structTemp.nFloor);
                            structTemp.MiniPath = ((XmlElement)Node2).GetAttribute("MiniPath");
                            bReturn = int.TryParse(((XmlElement)Node2).GetAttribute("Ver"), out structTemp.nVer);
                            if (structTemp.nVer == 0)
                            {
                                Debug.LogError(structTemp.nVer);
                            }

                            tempListNode.Add(structTemp);
                        }
                    }
                }

                // true means all four sections were read in full; false means the lists hold only
                // what was read before the exception.
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Deletes the scene's bundle file, its XML entry and its list entry.
        /// </summary>
        public static bool DeleteCommonScenes(CommonScenesStruct value)
        {
            try
            {
                // The scene file is removed before the XML entry. A failed delete only shows a
                // hint and the entry is still removed.
                if (File.Exists(outerWritePath + value.Path))
                {
                    if (!CommFuns.DeleteFile(outerWritePath + value.Path))
                    {
                        MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);//删除文件出错                       
                    }
                }


                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + APIHelper.strProfileCommonScenes;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Root").ChildNodes;
                // IDs are compared as strings, so an attribute written as 07 does not match ID 7.
                // Only the first matching element is removed, and with no match the file is saved
                // unchanged.
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.ID.ToString())
                    {
                        xmlNode.RemoveChild(xmlElement);
                        break;
                    }
                }
                xmlDoc.Save(path);
                // List.Remove drops the first entry equal to value and does nothing when there is
                // none, so true is returned either way once the save succeeds.
                listCommonScenes.Remove(value);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Nothing checks for an existing entry with the same ID, so calling this twice writes two
        /// elements and inserts two list entries.
        /// </summary>
        public static bool AddCommonScenes(CommonScenesStruct value)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + APIHelper.strProfileCommonScenes;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlElement xmlElement = xmlDoc.CreateElement("Node");
                xmlElement.SetAttribute("ID", value.ID.ToString());
                // Calling ToString on a null Name or other null reference field throws
                // NullReferenceException; the catch turns it into a false return before the file
                // is saved.
                xmlElement.SetAttribute("Name", value.Name.ToString());
                xmlElement.SetAttribute("FunctionType", value.FunctionType.ToString());
                xmlElement.SetAttribute("IndustryType", value.IndustryType.ToString());
                xmlElement.SetAttribute("StyleType", value.StyleType.ToString());
                xmlElement.SetAttribute("ScreenType", value.ScreenType.ToString());
                xmlElement.SetAttribute("ShowType", value.ShowType.ToString());
                xmlElement.SetAttribute("ScenePic", value.ScenePic.ToString());
                xmlElement.SetAttribute("Path", value.Path.ToString());
                xmlElement.SetAttribute("IsNew", value.IsNew.ToString());
                xmlElement.SetAttribute("Ver", value.Ver.ToString());
                xmlElement.SetAttribute("Cz", value.Cz.ToString());
                // InsertAfter with a null reference node inserts at the start of Root, so the new
                // scene becomes the first child, matching the Insert at index 0 on the list below.
                xmlNode.InsertAfter(xmlElement, null);
                xmlDoc.Save(path);
                // The list is updated only after Save succeeds, so a failed save leaves both the
                // file and the list unchanged.
                listCommonScenes.Insert(0, value);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Rewrites every attribute except ID on the first element whose ID matches, in the profile
        /// chosen by strPath. No list is updated, so the caller must reload or change the in-memory
        /// entry itself; an ID with no match still saves the file and returns true.
        /// </summary>
        public static bool AmendCommonScenes(string strPath, CommonScenesStruct value)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + strPath;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Root").ChildNodes;
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.ID.ToString())
                    {
                        xmlElement.SetAttribute("Name", value.Name.ToString());
                        xmlElement.SetAttribute("FunctionType", value.FunctionType.ToString());
                        xmlElement.SetAttribute("IndustryType", value.IndustryType.ToString());
                        xmlElement.SetAttribute("StyleType", value.StyleType.ToString());
                        xmlElement.SetAttribute("ScreenType", value.ScreenType.ToString());
                        xmlElement.SetAttribute("ShowType", value.ShowType.ToString());
                        xmlElement.SetAttribute("ScenePic", value.ScenePic.ToString());
                        xmlElement.SetAttribute("Path", value.Path.ToString());
                        xmlElement.SetAttribute("IsNew", value.IsNew.ToString());
                        xmlElement.SetAttribute("Ver", value.Ver.ToString());
                        xmlElement.SetAttribute("Cz", value.Cz.ToString());
                        break;
                    }
                }
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Appends the company at the end of Root in the file named by pathValue. No list is
        /// updated and duplicate IDs are not checked.
        /// </summary>
        public static bool AddCompanyInfo(CompanyInfoStruct value, string pathValue)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + pathValue;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlElement xmlElement = xmlDoc.CreateElement("Node");
                xmlElement.SetAttribute("ID", value.ID.ToString());
                xmlElement.SetAttribute("Name", value.Name.ToString());
                xmlElement.SetAttribute("CompanyNum", value.CompanyNum);
                xmlElement.SetAttribute("IndustryName", value.IndustryName);
                xmlElement.SetAttribute("IsNew", value.IsNew.ToString());
                xmlElement.SetAttribute("Ver", value.Ver.ToString());
                xmlElement.SetAttribute("LogoPicPath", value.LogoPicPath.ToString());
                xmlElement.SetAttribute("Password", value.Password.ToString());
                xmlNode.AppendChild(xmlElement);
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Passes the company's folder under products/ to CommFuns.DeleteFile, then removes the
        /// first element of the local company profile with a matching ID. A failed folder delete
        /// only shows a hint, and listCompanyInfo is left for the caller to reload.
        /// </summary>
        public static bool DeleteCompanyInfo(CompanyInfoStruct value)
        {
            try
            {
                if (Directory.Exists(outerWritePath + "products/" + value.CompanyNum))
                {
                    if (!CommFuns.DeleteFile(outerWritePath + "products/" + value.CompanyNum))
                    {
                        MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);//删除文件出错  
                    }
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                // The profile path is fixed to the local company file, unlike AddCompanyInfo,
                // which takes it as a parameter.
                String path = outerWritePath + APIHelper.strProfileCompanyInfo;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Root").ChildNodes;
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.ID.ToString())
                    {
                        xmlNode.RemoveChild(xmlElement);
                        break;
                    }
                }
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Same steps as DeleteCompanyInfo, applied to the CompanyCulture folder and the local
        /// culture profile.
        /// </summary>
        public static bool DeleteCompanyCulture(CompanyInfoStruct value)
        {
            try
            {
                if (Directory.Exists(outerWritePath + "CompanyCulture/" + value.CompanyNum))
                {
                    if (!CommFuns.DeleteFile(outerWritePath + "CompanyCulture/" + value.CompanyNum))
                    {
                        MasterControl.OpenHint("DELETE_File_REEOR", GeneralHint.YESONLY);//删除文件出错  
                    }
                }
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + APIHelper.strProfileCompanyCulture;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Root").ChildNodes;
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.ID.ToString())
                    {
                        xmlNode.RemoveChild(xmlElement);
                        break;
                    }
                }
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }
        /// <summary>
        /// Rewrites the attributes of the first element whose ID matches, in the file named by
        /// strPath. ID is written back with the same value it was matched on, and the in-memory
        /// lists are left unchanged.
        /// </summary>
        public static bool AmendCompanyInfo(string strPath, CompanyInfoStruct value)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + strPath;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlDoc.SelectSingleNode("Root").ChildNodes;
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.ID.ToString())
                    {
                        xmlElement.SetAttribute("Name", value.Name.ToString());
                        xmlElement.SetAttribute("ID", value.ID.ToString());
                        xmlElement.SetAttribute("Name", value.Name.ToString());
                        xmlElement.SetAttribute("CompanyNum", value.CompanyNum);
                        xmlElement.SetAttribute("IndustryName", value.IndustryName);
                        xmlElement.SetAttribute("IsNew", value.IsNew.ToString());
                        xmlElement.SetAttribute("Ver", value.Ver.ToString());
                        xmlElement.SetAttribute("LogoPicPath", value.LogoPicPath.ToString());
                        xmlElement.SetAttribute("Password", value.Password.ToString());
                        break;
                    }
                }
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }
        /// <summary>
        /// 读取样板间XML
        /// </summary>
        /// <param name="path"></param>
        /// <param name="TemplistBuildCustomize"></param>
        /// <param name="TemplistHouseCustomize"></param>
        /// <param name="TemplistScenesCustomize"></param>
        public static void ReadCustomizeScenes(string path, ref List<BuildCustomizeStruct> TemplistBuildCustomize, ref List<HouseCustomizeStruct> TemplistHouseCustomize, ref List<ScenesCustomizeStruct> TemplistScenesCustomize)
        {
            // The three lists are cleared together and rebuilt in one depth-first pass, so each
            // house follows its building and each scene follows its house in list order.
            TemplistBuildCustomize.Clear();
            TemplistHouseCustomize.Clear();
            TemplistScenesCustomize.Clear();

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Load is outside the try, so an absent file throws to the caller with the three lists
            // already empty.
            xmlDoc.Load(outerWritePath + path);
            if (xmlDoc == null)
            {
                Debug.LogError("CustomizeScenes.xml is not have!");
            }
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList BuildNodeList = root.ChildNodes;

                // Nesting depth, not element name, decides the level: children of Root are
                // buildings, their children are houses, and the houses' children are scenes.
                foreach (XmlNode BuildNode in BuildNodeList)
                {

                    //楼栋信息初始化赋值
                    BuildCustomizeStruct buildCustomizeTemp = new BuildCustomizeStruct();
                    bool bReturn = int.TryParse(((XmlElement)BuildNode).GetAttribute("ID"), out buildCustomizeTemp.ID);
                    buildCustomizeTemp.Name = ((XmlElement)BuildNode).GetAttribute("Name");
                    // The building is added before its houses are read, so a failure inside a
                    // house still leaves the building in the list.
                    TemplistBuildCustomize.Add(buildCustomizeTemp);

                    XmlNodeList HouseTypeNodeList = BuildNode.ChildNodes;

                    foreach (XmlNode HouseTypeNode in HouseTypeNodeList)
                    {
                        HouseCustomizeStruct houseCustomizeTemp = new HouseCustomizeStruct();

                        bReturn = int.TryParse(((XmlElement)HouseTypeNode).GetAttribute("ID"), out houseCustomizeTemp.ID);
                        // Houses copy the parent building's ID and Name; the scenes below also
                        // copy the house's ID and Name.
                        houseCustomizeTemp.BuildID = buildCustomizeTemp.ID;
                        houseCustomizeTemp.BuildName = buildCustomizeTemp.Name;
                        houseCustomizeTemp.Name = ((XmlElement)HouseTypeNode).GetAttribute("Name");
                        houseCustomizeTemp.StyleType = ((XmlElement)HouseTypeNode).GetAttribute("StyleType");
                        houseCustomizeTemp.PicPath = ((XmlElement)HouseTypeNode).GetAttribute("PicPath");
                        houseCustomizeTemp.MiniPicPath = ((XmlElement)HouseTypeNode).GetAttribute("MiniPicPath");
                        bReturn = int.TryParse(((XmlElement)HouseTypeNode).GetAttribute("IsNew"), out houseCustomizeTemp.IsNew);
                        bReturn = int.TryParse(((XmlElement)HouseTypeNode).GetAttribute("Ver"), out houseCustomizeTemp.Ver);
                        if (houseCustomizeTemp.Ver == 0)
                        {
                            Debug.LogError(houseCustomizeTemp.Ver);
                        }
                        TemplistHouseCustomize.Add(houseCustomizeTemp);

                        XmlNodeList ScenesCustomizeNodeList = HouseTypeNode.ChildNodes;
                        foreach (XmlNode ScenesCustomizeNode in ScenesCustomizeNodeList)
                        {
                            ScenesCustomizeStruct scenesCustomizeTemp = new ScenesCustomizeStruct();

                            scenesCustomizeTemp.Name = ((XmlElement)ScenesCustomizeNode).GetAttribute("Name");
                            bReturn = int.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("ShowType"), out scenesCustomizeTemp.ShowType);
                            bReturn = int.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("ScreenType"), out scenesCustomizeTemp.ScreenType);
                            scenesCustomizeTemp.Path = ((XmlElement)ScenesCustomizeNode).GetAttribute("Path");
                            scenesCustomizeTemp.BuildID = buildCustomizeTemp.ID;
                            scenesCustomizeTemp.BuildName = buildCustomizeTemp.Name;
                            scenesCustomizeTemp.HouseID = houseCustomizeTemp.ID;
                            scenesCustomizeTemp.HouseName = houseCustomizeTemp.Name;
                            // Scene placement values are floats; an absent or malformed one
                            // becomes 0.
                            bReturn = float.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("PointX"), out scenesCustomizeTemp.PointX);
                            bReturn = float.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("PointY"), out scenesCustomizeTemp.PointY);
                            bReturn = float.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("PointW"), out scenesCustomizeTemp.PointW);
                            bReturn = float.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("PointH"), out scenesCustomizeTemp.PointH);
                            bReturn = int.TryParse(((XmlElement)ScenesCustomizeNode).GetAttribute("Ver"), out scenesCustomizeTemp.Ver);
                            if (scenesCustomizeTemp.Ver == 0)
                            {
                                Debug.LogError(scenesCustomizeTemp.Ver);
                            }
                            TemplistScenesCustomize.Add(scenesCustomizeTemp);
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// Deletes the house picture and, only when that picture existed, every scene file listed
        /// for the same BuildID and HouseID in _listScenesCustomize. The return values of
        /// CommFuns.DeleteFile are not checked, so true only means nothing threw.
        /// </summary>
        public static bool DeleteHouseFile(HouseCustomizeStruct value)
        {
            try
            {
                if (File.Exists(outerWritePath + value.PicPath))
                {
                    CommFuns.DeleteFile(outerWritePath + value.PicPath);
                    //延时造成，等到文件系统删除掉户型图片后才加载红点
                    foreach (ScenesCustomizeStruct scenesTemp in _listScenesCustomize)
                    {
                        if (scenesTemp.BuildID == value.BuildID && scenesTemp.HouseID == value.ID)
                        {
                            if (File.Exists(outerWritePath + scenesTemp.Path))
                            {
                                CommFuns.DeleteFile(outerWritePath + scenesTemp.Path);
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }
        /// <summary>
        /// Removes the House element with value.ID from the Building whose ID equals value.BuildID,
        /// then drops that Building if it has no children left.
        /// </summary>
        public static bool DeleteHouse(HouseCustomizeStruct value, string pathValue)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + pathValue;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlNode.ChildNodes;
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.BuildID.ToString())
                    {

                        XmlNodeList xmlNodeLists = xmlElement.ChildNodes;
                        for (int i = 0; i < xmlNodeLists.Count; i++)
                        {
                            XmlElement xmlElements = (XmlElement)xmlNodeLists.Item(i);
                            if (xmlElements.GetAttribute("ID") == value.ID.ToString())
                            {

                                xmlElement.RemoveChild(xmlElements);
                                // ChildNodes is live, so the count already reflects the removal:
                                // removing the only house gives 0, and the building is removed
                                // too.
                                if (xmlElement.ChildNodes.Count < 1)
                                {
                                    xmlNode.RemoveChild(xmlElement);
                                }

                                break;
                            }
                        }
                    }
                }
                // Save runs even when nothing matched, and true is returned in that case as well.
                xmlDoc.Save(path);

                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// Writes one House element with its Scene children into the file named by pathValue,
        /// choosing among three cases. An empty Root gets a new Building; a Building whose ID
        /// equals BuildID gets the house appended; otherwise a new Building is appended at the end.
        /// With buildings 1 and 2 on file, BuildID 2 takes the second case and BuildID 5 the third.
        /// </summary>
        public static bool AddHouse(HouseCustomizeStruct value, string pathValue)
        {
            try
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                String path = outerWritePath + pathValue;
                xmlDoc.Load(path);
                XmlNode xmlNode = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = xmlNode.ChildNodes;
                if (xmlNodeList.Count < 1)
                {
                    XmlElement xmlElement = xmlDoc.CreateElement("Building");
                    xmlElement.SetAttribute("ID", value.BuildID.ToString());
                    xmlElement.SetAttribute("Name", value.BuildName.ToString());
                    xmlNode.AppendChild(xmlElement);

                    XmlElement xmlElements = xmlDoc.CreateElement("House");
                    xmlElements.SetAttribute("ID", value.ID.ToString());
                    xmlElements.SetAttribute("Name", value.Name.ToString());
                    xmlElements.SetAttribute("StyleType", value.StyleType.ToString());
                    xmlElements.SetAttribute("PicPath", value.PicPath.ToString());
                    xmlElements.SetAttribute("MiniPicPath", value.MiniPicPath.ToString());
                    xmlElements.SetAttribute("IsNew", value.IsNew.ToString());
                    xmlElements.SetAttribute("Ver", value.Ver.ToString());
                    xmlElement.AppendChild(xmlElements);
                    // Scene children come from the server-side _listScenesCustomize, filtered by
                    // BuildID and HouseID, so ReadServerXML must have loaded it. With no match the
                    // house is written without scenes.
                    foreach (ScenesCustomizeStruct scenesTemp in _listScenesCustomize)
                    {
                        if (scenesTemp.BuildID == value.BuildID && scenesTemp.HouseID == value.ID)
                        {
                            XmlElement xmlElementTemp = xmlDoc.CreateElement("Scene");
                            xmlElementTemp.SetAttribute("Name", scenesTemp.Name.ToString());
                            xmlElementTemp.SetAttribute("ShowType", scenesTemp.ShowType.ToString());
                            xmlElementTemp.SetAttribute("ScreenType", scenesTemp.ScreenType.ToString());
                            xmlElementTemp.SetAttribute("Path", scenesTemp.Path.ToString());
                            xmlElementTemp.SetAttribute("PointX", scenesTemp.PointX.ToString());
                            xmlElementTemp.SetAttribute("PointY", scenesTemp.PointY.ToString());
                            xmlElementTemp.SetAttribute("PointW", scenesTemp.PointW.ToString());
                            xmlElementTemp.SetAttribute("PointH", scenesTemp.PointH.ToString());
                            xmlElementTemp.SetAttribute("Ver", scenesTemp.Ver.ToString());
                            xmlElements.AppendChild(xmlElementTemp);
                        }
                    }
                    xmlDoc.Save(path);
                    return true;
                }

                // Only the first Building with a matching ID receives the house, and the method
                // returns right after saving.
                for (int Count = 0; Count < xmlNodeList.Count; Count++)
                {
                    XmlElement xmlElement = (XmlElement)xmlNodeList.Item(Count);
                    if (xmlElement.GetAttribute("ID") == value.BuildID.ToString())
                    {
                        XmlElement xmlElements = xmlDoc.CreateElement("House");

                        xmlElements.SetAttribute("ID", value.ID.ToString());
                        xmlElements.SetAttribute("Name", value.Name.ToString());
                        xmlElements.SetAttribute("StyleType", value.StyleType.ToString());
                        xmlElements.SetAttribute("PicPath", value.PicPath.ToString());
                        xmlElements.SetAttribute("MiniPicPath", value.MiniPicPath.ToString());
                        xmlElements.SetAttribute("IsNew", value.IsNew.ToString());
                        xmlElements.SetAttribute("Ver", value.Ver.ToString());
                        xmlElement.AppendChild(xmlElements);
                        foreach (ScenesCustomizeStruct scenesTemp in _listScenesCustomize)
                        {
                            if (scenesTemp.BuildID == value.BuildID && scenesTemp.HouseID == value.ID)
                            {
                                XmlElement xmlElementTemp = xmlDoc.CreateElement("Scene");
                                xmlElementTemp.SetAttribute("Name", scenesTemp.Name.ToString());
                                xmlElementTemp.SetAttribute("ShowType", scenesTemp.ShowType.ToString());
                                xmlElementTemp.SetAttribute("ScreenType", scenesTemp.ScreenType.ToString());
                                xmlElementTemp.SetAttribute("Path", scenesTemp.Path.ToString());
                                xmlElementTemp.SetAttribute("PointX", scenesTemp.PointX.ToString());
                                xmlElementTemp.SetAttribute("PointY", scenesTemp.PointY.ToString());
                                xmlElementTemp.SetAttribute("PointW", scenesTemp.PointW.ToString());
                                xmlElementTemp.SetAttribute("PointH", scenesTemp.PointH.ToString());
                                xmlElementTemp.SetAttribute("Ver", scenesTemp.Ver.ToString());
                                xmlElements.AppendChild(xmlElementTemp);
                            }
                        }
                        xmlDoc.Save(path);
                        return true;
                    }
                }

                // No Building matched, so a new one is appended after the existing ones, with the
                // same house and scene layout as in the other two cases.
                XmlElement xmlElements1 = xmlDoc.CreateElement("Building");
                xmlElements1.SetAttribute("ID", value.BuildID.ToString());
                xmlElements1.SetAttribute("Name", value.BuildName.ToString());
                xmlNode.AppendChild(xmlElements1);
                XmlElement xmlElements2 = xmlDoc.CreateElement("House");
                xmlElements2.SetAttribute("ID", value.ID.ToString());
                xmlElements2.SetAttribute("Name", value.Name.ToString());
                xmlElements2.SetAttribute("StyleType", value.StyleType.ToString());
                xmlElements2.SetAttribute("PicPath", value.PicPath.ToString());
                xmlElements2.SetAttribute("MiniPicPath", value.MiniPicPath.ToString());
                xmlElements2.SetAttribute("IsNew", value.IsNew.ToString());
                xmlElements2.SetAttribute("Ver", value.Ver.ToString());
                xmlElements1.AppendChild(xmlElements2);
                foreach (ScenesCustomizeStruct scenesTemp in _listScenesCustomize)
                {
                    if (scenesTemp.BuildID == value.BuildID && scenesTemp.HouseID == value.ID)
                    {
                        XmlElement xmlElementTemp = xmlDoc.CreateElement("Scene");
                        xmlElementTemp.SetAttribute("Name", scenesTemp.Name.ToString());
                        xmlElementTemp.SetAttribute("ShowType", scenesTemp.ShowType.ToString());
                        xmlElementTemp.SetAttribute("ScreenType", scenesTemp.ScreenType.ToString());
                        xmlElementTemp.SetAttribute("Path", scenesTemp.Path.ToString());
                        xmlElementTemp.SetAttribute("PointX", scenesTemp.PointX.ToString());
                        xmlElementTemp.SetAttribute("PointY", scenesTemp.PointY.ToString());
                        xmlElementTemp.SetAttribute("PointW", scenesTemp.PointW.ToString());
                        xmlElementTemp.SetAttribute("PointH", scenesTemp.PointH.ToString());
                        xmlElementTemp.SetAttribute("Ver", scenesTemp.Ver.ToString());
                        xmlElements2.AppendChild(xmlElementTemp);
                    }
                }
                xmlDoc.Save(path);
                return true;
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
                return false;
            }
        }

        /// <summary>
        /// 读取行业分类XML文件函数
        /// </summary>
        /// <param name="value"></param>
        public static void ReadIndustryTypes(string path, ref List<IndustryTypesStruct> tempList)
        {
            tempList.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // Load comes before the try, so an absent file throws. Industry IDs are kept as
            // strings, and each entry gets Layer 0 as the top level of the tree.
            xmlDoc.Load(outerWritePath + path);
            if (xmlDoc == null)
            {
                Debug.LogError("IndustryTypes.xml is not have!");
            }
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = root.ChildNodes;

                foreach (XmlNode Node in xmlNodeList)
                {
                    IndustryTypesStruct industryTemp = new IndustryTypesStruct();
                    industryTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    industryTemp.ID = ((XmlElement)Node).GetAttribute("ID");
                    //生成组织树形结构用的（表示第几层）
                    industryTemp.Layer = 0;
                    tempList.Add(industryTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }

        /// <summary>
        /// 读取公司信息XML文件函数
        /// </summary>
        /// <param name="value"></param>
        public static void ReadCompanyInfo(string path, ref List<CompanyInfoStruct> tempList)
        {
            // Used for both company and culture profiles. The target list is cleared first and
            // Load sits outside the try, so an absent file throws with the list already empty.
            tempList.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(outerWritePath + path);
            if (xmlDoc == null)
            {
                Debug.LogError("LocalCompanyInfo.xml is not have!");
            }
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNodeList xmlNodeList = root.ChildNodes;

                foreach (XmlNode Node in xmlNodeList)
                {
                    CompanyInfoStruct companyTemp = new CompanyInfoStruct();
                    bool bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ID"), out companyTemp.ID);
                    companyTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    companyTemp.CompanyNum = ((XmlElement)Node).GetAttribute("CompanyNum");
                    companyTemp.IndustryName = ((XmlElement)Node).GetAttribute("IndustryName");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("IsNew"), out companyTemp.IsNew);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out companyTemp.Ver);
                    if (companyTemp.Ver == 0)
                    {
                        Debug.LogError(companyTemp.Ver);
                    }
                    //生成组织树形结构用的（表示第几层）
                    companyTemp.Layer = 1;
                    // The Layer set just above is 1, one level below the Layer 0 industry entries
                    // that ReadIndustryTypes builds for the same tree.
                    companyTemp.LogoPicPath = ((XmlElement)Node).GetAttribute("LogoPicPath");
                    // Password is optional; when the attribute is absent the field is set
                    // explicitly to an empty string rather than left at its default.
                    if (((XmlElement)Node).HasAttribute("Password"))
                        companyTemp.Password = ((XmlElement)Node).GetAttribute("Password");
                    else
                        companyTemp.Password = string.Empty;
                    tempList.Add(companyTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
        #region 读取xml
        /// <summary>
        /// Clears the six product and series lists once, then lets each company's
        /// ReadProduct(string) append to them, so the lists end up holding every company in
        /// listCompanyInfo order.
        /// </summary>
        public static void ReadAllProduct()
        {
            listAllTypes.Clear(); //产品分类列表
            listTypes.Clear(); //排除产品分类列表
            listProductTypes.Clear(); //排除产品分类列表
            listAllProduct.Clear();
            listProduct.Clear();
            listProductShow.Clear();

            foreach (CompanyInfoStruct companyTemp in listCompanyInfo)
            {
                // The path uses CompanyNum twice: a company numbered A1 reads
                // products/A1/A1_Product.xml under outerWritePath. An absent file throws from
                // Load, outside ReadProduct's try, and stops the loop for the remaining companies.
                ReadProduct("products/" + companyTemp.CompanyNum + "/" + companyTemp.CompanyNum + "_Product.xml");////读取XML文件列表
            }
        }

        /// <summary>
        /// Reads one product file into tempList only, clearing it and listInformation first. Unlike
        /// the other overload it skips the Series section and does not sort products into the
        /// shared lists by Appear.
        /// </summary>
        public static void ReadProduct(string value, ref List<ProductShowStruct> tempList)
        {
            listInformation.Clear();
            tempList.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(outerWritePath + value);
            if (xmlDoc == null)
            {
                Debug.LogError(value + " is not have!");
            }
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                // The Information section is required; without it the catch logs the exception and
                // tempList stays empty.
                XmlNode node = root.SelectSingleNode("Information");

                XmlNodeList xmlNodeList = node.ChildNodes;
                foreach (XmlNode Node in xmlNodeList)
                {
                    InformationStruct informationTemp = new InformationStruct();
                    informationTemp.InfoName = ((XmlElement)Node).GetAttribute("InfoName");
                    informationTemp.InfoContent = ((XmlElement)Node).GetAttribute("InfoContent");
                    listInformation.Add(informationTemp);
                }

                node = root.SelectSingleNode("Product");

                xmlNodeList = node.ChildNodes;
                foreach (XmlNode Node in xmlNodeList)
                {
                    ProductShowStruct structTemp = new ProductShowStruct();
                    structTemp.ID = ((XmlElement)Node).GetAttribute("ID");

                    structTemp.Type1 = ((XmlElement)Node).GetAttribute("Type1");
                    structTemp.Type2 = ((XmlElement)Node).GetAttribute("Type2");
                    structTemp.Type3 = ((XmlElement)Node).GetAttribute("Type3");
                    structTemp.Type4 = ((XmlElement)Node).GetAttribute("Type4");
                    structTemp.Type5 = ((XmlElement)Node).GetAttribute("Type5");
                    structTemp.Type6 = ((XmlElement)Node).GetAttribute("Type6");
                    structTemp.ProID = ((XmlElement)Node).GetAttribute("ProID");

                    structTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    structTemp.PicName = ((XmlElement)Node).GetAttribute("PicName");
                    structTemp.Information = ((XmlElement)Node).GetAttribute("Information");
                    bool bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Reflect"), out structTemp.Reflect);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Mirror"), out structTemp.Mirror);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ZFBool"), out structTemp.ZFBool);
                    structTemp.TexturePath = ((XmlElement)Node).GetAttribute("TexturePath");
                    structTemp.ProductPath = ((XmlElement)Node).GetAttribute("ProductPath");
                    structTemp.MiniPath = ((XmlElement)Node).GetAttribute("MiniPath");
                    // Only this overload reads Ver; a 0 is logged and the product is still kept.
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.Ver);
                    if (structTemp.Ver == 0)
                    {
                        Debug.LogError(structTemp.Ver);
                    }
                    #region 产品变换占位方案之效果图XML读取
                    // EffectPicturePath holds a count, not a path. An empty attribute gives an
                    // empty array, and a non-numeric one parses to 0 and also gives an empty
                    // array.
                    string strEffectPicturePath = string.Empty;
                    int nEffectPictureCount = 0;
                    strEffectPicturePath = ((XmlElement)Node).GetAttribute("EffectPicturePath");
                    if (strEffectPicturePath == string.Empty)
                    {
                        structTemp.EffectPicturePath = new string[0];
                    }
                    else
                    {
                        bReturn = int.TryParse(strEffectPicturePath, out nEffectPictureCount);
                        structTemp.EffectPicturePath = new string[nEffectPictureCount];
                        for (int nTemp = 0; nTemp < nEffectPictureCount; nTemp++)
                        {
                            // Each path is derived from ProductPath before the Appear bits can
                            // clear it: floorShow becomes effect, everything from the first dot on
                            // is cut off, and an index is appended. ProductPath a/floorShow/p5.ab
                            // with a count of 2 gives a/effect/p5/0.jpg and a/effect/p5/1.jpg; a
                            // dot earlier in the path cuts there instead.
                            structTemp.EffectPicturePath[nTemp] = structTemp.ProductPath.Replace("floorShow", "effect").Split('.')[0] + "/" + nTemp + ".jpg";
                        }
                    }
                    #endregion

                    // Classify is parsed as a base-2 string, so 101 gives 5. A digit other than 0
                    // or 1 throws FormatException, and more than eight significant digits throw
                    // OverflowException; either one ends the loop through the catch.
                    structTemp.Classify = System.Convert.ToByte(((XmlElement)Node).GetAttribute("Classify"), 2);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PicSizeW"), out structTemp.PicSizeW);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PicSizeH"), out structTemp.PicSizeH);
                    structTemp.TypeID = ((XmlElement)Node).GetAttribute("TypeID");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("IsNew"), out structTemp.IsNew);

                    structTemp.AllInformation = null;
                    // AllInformation joins InfoName with the product's attribute named by
                    // InfoContent for each Information row whose attribute is non-empty. The
                    // newline depends on the row index, not on whether text was added already:
                    // with rows Size and Color and only Color present as Red, the result is a
                    // newline followed by ColorRed. With no row present it stays null.
                    for (int nTemp = 0; nTemp < listInformation.Count; nTemp++)
                    {
                        if (((XmlElement)Node).GetAttribute(listInformation[nTemp].InfoContent) != string.Empty)
                        {
                            if (nTemp > 0)
                            {
                                structTemp.AllInformation += "\n";
                            }
                            structTemp.AllInformation += listInformation[nTemp].InfoName + ((XmlElement)Node).GetAttribute(listInformation[nTemp].InfoContent);

                        }
                    }

                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Appear"), out structTemp.Appear);
                    // Appear is a bitmask: without bit 1 TexturePath is cleared, and without bit 2
                    // ProductPath is cleared. Appear 2 keeps only ProductPath, and an absent
                    // Appear parses to 0 and clears both.
                    if ((1 & structTemp.Appear) == 0)
                    {
                        structTemp.TexturePath = string.Empty;
                    }

                    if ((2 & structTemp.Appear) == 0)
                    {
                        structTemp.ProductPath = string.Empty;
                    }

                    tempList.Add(structTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
        /// <summary>
        /// Appends one company file's series and products to the shared lists without clearing
        /// them, which is why ReadAllProduct clears them first; only listInformation is reset here,
        /// once per file.
        /// </summary>
        public static void ReadProduct(string value)
        {
            listInformation.Clear();
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(outerWritePath + value);
            if (xmlDoc == null)
            {
                Debug.LogError(value + " is not have!");
            }
            try
            {
                XmlNode root = xmlDoc.SelectSingleNode("Root");
                XmlNode node = root.SelectSingleNode("Information");

                XmlNodeList xmlNodeList = node.ChildNodes;
                foreach (XmlNode Node in xmlNodeList)
                {
                    InformationStruct informationTemp = new InformationStruct();
                    informationTemp.InfoName = ((XmlElement)Node).GetAttribute("InfoName");
                    informationTemp.InfoContent = ((XmlElement)Node).GetAttribute("InfoContent");
                    listInformation.Add(informationTemp);
                }

                // Series is read between Information and Product. If it is absent, the catch stops
                // this file before any of its products are added, while earlier companies' entries
                // stay in the lists.
                node = root.SelectSingleNode("Series");
                xmlNodeList = node.ChildNodes;
                foreach (XmlNode Node in xmlNodeList)
                {
                    ProductTypesStruct structTemp = new ProductTypesStruct();

                    structTemp.Name = ((XmlElement)Node).GetAttribute("SeriesName");
                    structTemp.ID = ((XmlElement)Node).GetAttribute("SeriesID");
                    structTemp.ParentID = ((XmlElement)Node).GetAttribute("ParentID");
                    bool bReturn = int.TryParse(((XmlElement)Node).GetAttribute("IsNew"), out structTemp.IsNew);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Ver"), out structTemp.Ver);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Appear"), out structTemp.Appear);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Layer"), out structTemp.Layer);
                    // Series are routed by Appear: bit 1 adds the entry to listTypes, bit 2 to
                    // listProductTypes, and every series goes to listAllTypes, so a series with
                    // Appear 0 appears only there.
                    if ((1 & structTemp.Appear) != 0)
                    {
                        //添加构建库分类

                        listTypes.Add(structTemp);
                    }

                    if ((2 & structTemp.Appear) != 0)
                    {
                        //添加产品库分类
                        listProductTypes.Add(structTemp);
                    }

                    listAllTypes.Add(structTemp);
                }
                node = root.SelectSingleNode("Product");
                xmlNodeList = node.ChildNodes;
                foreach (XmlNode Node in xmlNodeList)
                {
                    ProductShowStruct structTemp = new ProductShowStruct();
                    structTemp.ID = ((XmlElement)Node).GetAttribute("ID");

                    structTemp.Type1 = ((XmlElement)Node).GetAttribute("Type1");
                    structTemp.Type2 = ((XmlElement)Node).GetAttribute("Type2");
                    structTemp.Type3 = ((XmlElement)Node).GetAttribute("Type3");
                    structTemp.Type4 = ((XmlElement)Node).GetAttribute("Type4");
                    structTemp.Type5 = ((XmlElement)Node).GetAttribute("Type5");
                    structTemp.Type6 = ((XmlElement)Node).GetAttribute("Type6");
                    structTemp.ProID = ((XmlElement)Node).GetAttribute("ProID");

                    structTemp.Name = ((XmlElement)Node).GetAttribute("Name");
                    structTemp.PicName = ((XmlElement)Node).GetAttribute("PicName");
                    structTemp.Information = ((XmlElement)Node).GetAttribute("Information");                   
                    bool bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Reflect"), out structTemp.Reflect);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Mirror"), out structTemp.Mirror);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("ZFBool"), out structTemp.ZFBool);
                    structTemp.TexturePath = ((XmlElement)Node).GetAttribute("TexturePath");
                    structTemp.ProductPath = ((XmlElement)Node).GetAttribute("ProductPath");
                    // This loop does not read the Ver attribute, so Ver keeps its default for
                    // products loaded through this overload.
                    structTemp.MiniPath = ((XmlElement)Node).GetAttribute("MiniPath");

                    #region 产品变换占位方案之效果图XML读取
                    // Effect picture paths follow the same count-based rule as in the other
                    // overload, using ProductPath before any Appear bit can clear it.
                    string strEffectPicturePath = string.Empty;
                    int nEffectPictureCount = 0;
                    strEffectPicturePath = ((XmlElement)Node).GetAttribute("EffectPicturePath");
                    if (strEffectPicturePath == string.Empty)
                    {
                        structTemp.EffectPicturePath = new string[0];
                    }
                    else
                    {
                        bReturn = int.TryParse(strEffectPicturePath, out nEffectPictureCount);
                        structTemp.EffectPicturePath = new string[nEffectPictureCount];
                        for (int nTemp = 0; nTemp < nEffectPictureCount; nTemp++)
                        {
                            structTemp.EffectPicturePath[nTemp] = structTemp.ProductPath.Replace("floorShow", "effect").Split('.')[0] + "/" + nTemp + ".jpg";
                        }
                    }
                    #endregion

                    // Same base-2 parse as in the other overload; a failure here ends the loop for
                    // this file and keeps the products already added.
                    structTemp.Classify = System.Convert.ToByte(((XmlElement)Node).GetAttribute("Classify"), 2);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PicSizeW"), out structTemp.PicSizeW);
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("PicSizeH"), out structTemp.PicSizeH);
                    structTemp.TypeID = ((XmlElement)Node).GetAttribute("TypeID");
                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("IsNew"), out structTemp.IsNew);

                    structTemp.AllInformation = null;
                    for (int nTemp = 0; nTemp < listInformation.Count; nTemp++)
                    {
                        if (((XmlElement)Node).GetAttribute(listInformation[nTemp].InfoContent) != string.Empty)
                        {
                            if (nTemp > 0)
                            {
                                structTemp.AllInformation += "\n";
                            }
                            structTemp.AllInformation += listInformation[nTemp].InfoName + ((XmlElement)Node).GetAttribute(listInformation[nTemp].InfoContent);

                        }
                    }

                    bReturn = int.TryParse(((XmlElement)Node).GetAttribute("Appear"), out structTemp.Appear);
                    // Each product is routed by Appear. Bit 1 adds it to listProduct, otherwise
                    // TexturePath is cleared; bit 2 adds it to listProductShow, otherwise
                    // ProductPath is cleared; every product then joins listAllProduct. Appear 3
                    // puts it in all three lists, and Appear 0 puts it only in listAllProduct with
                    // both paths empty.
                    if ((1 & structTemp.Appear) != 0)
                    {
                        listProduct.Add(structTemp);
                    }
                    else
                    {
                        structTemp.TexturePath = string.Empty;
                    }

                    if ((2 & structTemp.Appear) != 0)
                    {
                        listProductShow.Add(structTemp);
                    }
                    else
                    {
                        structTemp.ProductPath = string.Empty;
                    }

                    listAllProduct.Add(structTemp);
                }
            }
            catch (Exception exception)
            {
                Debug.LogError(exception);
            }
        }
        #endregion
        #endregion
    }
}
