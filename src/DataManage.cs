/*
 * Keeps four XML download-list files under GlobalData.outerWritePath in step with matching lists
 * in GlobalData: common scenes, company products, company culture, and customized houses. The
 * instance getter creates the lists and calls ReadDownData, which fills each list from its file
 * and writes an empty Root-only file if one is absent. The Add methods skip values already listed,
 * then append a Node element, save the file, add to the list and tell the matching download
 * control to show the entry. The Delete methods remove the first Node with a matching ID, save,
 * and drop the value from the list. Start copies the inspector controls into static fields that
 * the static methods and StartDown read, so it must run before them.
 */
using UnityEngine;
using System.Xml;
using FenmeLix;
using System.Collections.Generic;
using System;
using DG.Tweening;

/// <summary>
/// 数据管理单线程
/// </summary>
public class DataManage : MonoBehaviour
{
    /// <summary>
    /// Filled on first use of instance, which also builds the GlobalData lists and loads every
    /// download file.
    /// </summary>
    private static DataManage _instance;
    public GameObject objDownWin;
    public SceneDownControl sceneDownControl;
    public static SceneDownControl staticSceneDownControl;
    public ProductDownControl productDownControl;
    public static ProductDownControl staticProductDownControl;
    public MyHouseDownControl myHouseDownControl;
    public static MyHouseDownControl staticMyHouseDownControl;
    public CompanyCultureDownControl CompanyCultureDownControl;
    public static CompanyCultureDownControl staticCompanyCultureDownControl;
    private WWW www;

    /// <summary>
    /// The first access creates the instance, resets all six GlobalData download lists and reads
    /// the four XML files. Later accesses return the same object without reading again.
    /// </summary>
    public static DataManage instance {
        get {
            // Compared by reference: an instance made with new has no native object, so Unity's
            // == null would stay true and every access would build it again.
            if (object.ReferenceEquals(_instance, null)) {
                _instance = new DataManage();
                // The lists are created before ReadDownData because each reader starts by calling
                // Clear on them. A reader called before this getter has run finds a null list, and
                // its catch only logs the error.
                GlobalData.listDownCommonScene = new List<CommonScenesStruct>();
                GlobalData.listDownCompanyInfo = new List<CompanyInfoStruct>();
                GlobalData.listDownHouse = new List<HouseCustomizeStruct>();
                GlobalData.listDownBuild = new List<BuildCustomizeStruct>();
                GlobalData.listDownCustomizeScene = new List<ScenesCustomizeStruct>();
                GlobalData.listDownCompanyCulture = new List<CompanyInfoStruct>();
                _instance.ReadDownData();
            }
            return _instance;
        }
    }



    // Use this for initialization
    void Start(){
        // The culture control is not activated here, but it is still stored in a static field
        // below.
        objDownWin.SetActive(true);
        sceneDownControl.gameObject.SetActive(true);
        productDownControl.gameObject.SetActive(true);
        myHouseDownControl.gameObject.SetActive(true);
        // Static copies let the static Add and Delete methods and StartDown reach these controls.
        // Until Start has run they are null, so those calls fail.
        staticSceneDownControl = sceneDownControl;
        staticProductDownControl = productDownControl;
        staticMyHouseDownControl = myHouseDownControl;
        staticCompanyCultureDownControl = CompanyCultureDownControl;

    }

    /// <summary>
    /// Reads the four files in a fixed order. Each reader catches its own exceptions, so one bad
    /// file does not stop the others from loading.
    /// </summary>
    public void ReadDownData() {
        Debug.Log("读取下载配置文件列表");
        ReadSceneData();
        ReadCompanyData();
        ReadHouseData();
        ReadCompanyCultureData();
        Debug.Log("户型下载数量=" + GlobalData.listDownHouse.Count);
    }

    /// <summary>
    /// Calls each static control in turn. The method names differ in spelling (OpenFuniton on the
    /// product control) and are used exactly as declared.
    /// </summary>
    public void StartDown(){
        staticSceneDownControl.OpenFuntion();
        staticProductDownControl.OpenFuniton();
        staticMyHouseDownControl.OpenFuntion();
        staticCompanyCultureDownControl.OpenFuntion();
    }


    /// <summary>
    /// 读取场景数据下载配置文件
    /// </summary>
    public static void ReadSceneData(){
        // On any failure the error is logged and the list keeps only the nodes parsed before the
        // failure.
        try{
            // Clearing first means a second read replaces the list contents instead of appending
            // duplicates.
            GlobalData.listDownCommonScene.Clear();
            string filePath = GlobalData.outerWritePath + APIHelper.strProfileSceneDownFile;
            Debug.Log(filePath);
            XmlDocument document = new XmlDocument ();
            // With a null resolver, Load does not fetch external DTDs or entities that a file
            // refers to.
            document.XmlResolver = null;
            // A missing file is created with only a declaration and an empty Root, and the list is
            // left empty. This way the later Load calls in the Add and Delete methods find a file.
            if (!System.IO.File.Exists (filePath)) {
				XmlNode Declaration = document.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
				document.AppendChild(Declaration);
				XmlNode node=document.CreateElement("Root");
                document.AppendChild (node);
				document.Save (filePath);
				return;
			}
            document.Load(filePath);

            // Each child of Root is taken as one scene element whatever its name. A non-element
            // child, such as a comment, fails the XmlElement cast.
            XmlNode _root = document.SelectSingleNode("Root");
            XmlNodeList nodesList = _root.ChildNodes;
            if (nodesList.Count > 0){
                Debug.Log("读取正在下载的场景列表" + nodesList.Count);
                foreach (XmlNode node in nodesList){
                    CommonScenesStruct temp;
					temp = new CommonScenesStruct();
                    // int.Parse of a missing attribute reads an empty string and throws
                    // FormatException. That ends the whole read at this node.
                    temp.ID = int.Parse(((XmlElement)node).GetAttribute("ID"));
                    temp.Name = ((XmlElement)node).GetAttribute("Name");
                    temp.FunctionType = ((XmlElement)node).GetAttribute("FunctionType");
                    temp.IndustryType = ((XmlElement)node).GetAttribute("IndustryType");
                    temp.StyleType = ((XmlElement)node).GetAttribute("StyleType");
                    temp.ScreenType = int.Parse(((XmlElement)node).GetAttribute("ScreenType"));
                    temp.ShowType = int.Parse(((XmlElement)node).GetAttribute("ShowType"));
                    temp.ScenePic = ((XmlElement)node).GetAttribute("ScenePic");
                    temp.Path = ((XmlElement)node).GetAttribute("Path");
                    temp.IsNew = int.Parse(((XmlElement)node).GetAttribute("IsNew"));
                    temp.Ver = int.Parse(((XmlElement)node).GetAttribute("Ver"));
                    temp.Cz = ((XmlElement)node).GetAttribute("Cz");
					GlobalData.listDownCommonScene.Add(temp);
				}
            }
        }catch(Exception ex){
			// Logged only; the caller cannot tell a failed read from a file that has no entries.
			Debug.LogError(ex);
        }
    }


    /// <summary>
    /// 添加新的场景
    /// </summary>
    /// <param name="value">Value.</param>
    public static bool AddSceneDownData(CommonScenesStruct value){
        Debug.Log("333333333333333=" + value.ID + "  " + GlobalData.listDownCommonScene.Count);
        try{
            // Contains uses the type's own equality, so only a value equal to one already listed
            // is refused. A different value with the same ID is still added.
            if (GlobalData.listDownCommonScene.Contains(value))
                return false;
            string filePath = GlobalData.outerWritePath + APIHelper.strProfileSceneDownFile;
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            // Load throws if the file is absent; the catch then returns false and nothing is
            // added.
            document.Load(filePath);
            XmlNode root = document.SelectSingleNode("Root");
            XmlElement node = document.CreateElement("Node");
            Debug.Log("path=" + filePath);
            node.SetAttribute("ID", value.ID.ToString());
            node.SetAttribute("Name", value.Name.ToString());
            node.SetAttribute("FunctionType", value.FunctionType);
            node.SetAttribute("IndustryType", value.IndustryType);
            node.SetAttribute("IndustryType", value.IndustryType);
            node.SetAttribute("StyleType", value.StyleType.ToString());
            node.SetAttribute("ScreenType", value.ScreenType.ToString());
            node.SetAttribute("ShowType", value.ShowType.ToString());
            node.SetAttribute("ScenePic", value.ScenePic.ToString());
            node.SetAttribute("ScenePic", value.ScenePic.ToString());
            node.SetAttribute("Path", value.Path.ToString());
            node.SetAttribute("IsNew", value.IsNew.ToString());
            node.SetAttribute("Ver", value.Ver.ToString());
            node.SetAttribute("Cz", value.Cz.ToString());
            //添加节点
            root.AppendChild(node);
            // The file is saved before the list and the UI change. If Load, building the node or
            // Save throws, neither the list nor the control is touched.
            document.Save(filePath);
            GlobalData.listDownCommonScene.Add(value);
            //添加节点成功后刷新界面把该缩略图显示出来
            staticSceneDownControl.AddNewSpriteSceneDown(value);
            return true;
        }catch(Exception e){
            Debug.LogError (e);
			return false;
        }
    }


	/// <summary>
	/// 删除场景节点
	/// </summary>
	/// <param name="value">Value.</param>
	public static bool DeleteSceneData(CommonScenesStruct value){
		try{
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            string filePath = GlobalData.outerWritePath + APIHelper.strProfileSceneDownFile;
            document.Load(filePath);
			XmlNode root = document.SelectSingleNode("Root");
			// ChildNodes is a live list, so removing a child shifts the items that follow it.
			XmlNodeList nodesList = document.SelectSingleNode("Root").ChildNodes;
            Debug.Log("path=" + filePath);
			for (int i = 0; i < nodesList.Count; i++){
				XmlElement excelNode = (XmlElement)nodesList.Item(i);
                // IDs are compared as text. A value with ID 42 matches an attribute of exactly
                // "42", but not "042" or " 42".
                if (excelNode.GetAttribute("ID") == value.ID.ToString()){
					root.RemoveChild(excelNode);
					// Stopping at the first match removes only one node per call and avoids
					// stepping through the live list after it has changed.
					break;
				}
			}
			// The file is saved and true is returned even when no node matched.
			document.Save(filePath);
			// The list entry is removed by full equality, not by ID, so a value that differs in
			// other fields stays in the list even though its node was removed from the file.
			if (GlobalData.listDownCommonScene.Contains(value))
				GlobalData.listDownCommonScene.Remove (value);
			return true;
		}catch(Exception e){
			Debug.LogError (e);
			return false;
		}
	}


   /// <summary>
   /// 读取下载配置文件
   /// </summary>
   public static void ReadCompanyCultureData(){
        try{
			// Culture entries use the same element layout and type as company products but come
			// from their own file and list.
			GlobalData.listDownCompanyCulture.Clear();
            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCompanyCultureDownFile;
            XmlDocument document = new XmlDocument ();
            document.XmlResolver = null;
            if (!System.IO.File.Exists (filePath)) {
				XmlNode Declaration = document.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
				document.AppendChild(Declaration);
				XmlNode node=document.CreateElement("Root");
                document.AppendChild (node);
				document.Save (filePath);
				return;
			}
            document.Load(filePath);

            XmlNode _root = document.SelectSingleNode("Root");
            XmlNodeList nodesList = _root.ChildNodes;
            if (nodesList.Count > 0){
                Debug.Log("读取正在下载的企业产品列表" + nodesList.Count);
                foreach (XmlNode node in nodesList){
                    CompanyInfoStruct temp;
			        temp = new CompanyInfoStruct();
                    // Like the scene reader, a missing or non-numeric ID, IsNew or Ver throws and
                    // stops the read at this node.
                    temp.ID = int.Parse(((XmlElement)node).GetAttribute("ID"));
                    temp.Name = ((XmlElement)node).GetAttribute("Name");
                    temp.CompanyNum = ((XmlElement)node).GetAttribute("CompanyNum");
                    temp.IndustryName = ((XmlElement)node).GetAttribute("IndustryName");
                    temp.IsNew = int.Parse(((XmlElement)node).GetAttribute("IsNew"));
                    temp.Ver = int.Parse(((XmlElement)node).GetAttribute("Ver"));
                    temp.LogoPicPath = ((XmlElement)node).GetAttribute("LogoPicPath");
                    temp.Password = ((XmlElement)node).GetAttribute("Password");
                    GlobalData.listDownCompanyCulture.Add(temp);
                }
            }
        }catch(Exception ex){
		    Debug.LogError(ex);
        }
    }


    /// <summary>
    /// 读取下载配置文件
    /// </summary>
    public static void ReadCompanyData(){
        try{
			// Same steps as the culture reader, but it fills listDownCompanyInfo from the
			// company-info file.
			GlobalData.listDownCompanyInfo.Clear();
            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCompanyInfoDownFile;
            XmlDocument document = new XmlDocument ();
            document.XmlResolver = null;
            if (!System.IO.File.Exists (filePath)) {
				XmlNode Declaration = document.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
				document.AppendChild(Declaration);
				XmlNode node=document.CreateElement("Root");
                document.AppendChild (node);
				document.Save (filePath);
				return;
			}
            document.Load(filePath);

            XmlNode _root = document.SelectSingleNode("Root");
            XmlNodeList nodesList = _root.ChildNodes;
            if (nodesList.Count > 0){
                Debug.Log("读取正在下载的企业产品列表" + nodesList.Count);
                foreach (XmlNode node in nodesList){
                    CompanyInfoStruct temp;
			        temp = new CompanyInfoStruct();
                    temp.ID = int.Parse(((XmlElement)node).GetAttribute("ID"));
                    temp.Name = ((XmlElement)node).GetAttribute("Name");
                    temp.CompanyNum = ((XmlElement)node).GetAttribute("CompanyNum");
                    temp.IndustryName = ((XmlElement)node).GetAttribute("IndustryName");
                    temp.IsNew = int.Parse(((XmlElement)node).GetAttribute("IsNew"));
                    temp.Ver = int.Parse(((XmlElement)node).GetAttribute("Ver"));
                    temp.LogoPicPath = ((XmlElement)node).GetAttribute("LogoPicPath");
                    temp.Password = ((XmlElement)node).GetAttribute("Password");
                    GlobalData.listDownCompanyInfo.Add(temp);
                }
            }
        }catch(Exception ex){
		    Debug.LogError(ex);
        }
    }

    /// <summary>
    /// 添加新的企业产品
    /// </summary>
    /// <param name="value">Value.</param>
    public static bool AddCompanyData(CompanyInfoStruct value) {
        Debug.Log("开始添加下载配置文件中得节点!");
        try {
            // Returns false for a duplicate, a load or save failure, or a null string field, since
            // ToString on a null member throws.
            if (GlobalData.listDownCompanyInfo.Contains(value))
                return false;
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCompanyInfoDownFile;
            document.Load(filePath);
            XmlNode root = document.SelectSingleNode("Root");
            XmlElement node = document.CreateElement("Node");
            Debug.Log("path=" + filePath);
            node.SetAttribute("ID", value.ID.ToString());
            node.SetAttribute("Name", value.Name.ToString());
            node.SetAttribute("CompanyNum", value.CompanyNum);
            node.SetAttribute("IndustryName", value.IndustryName);
            node.SetAttribute("IsNew", value.IsNew.ToString());
            node.SetAttribute("Ver", value.Ver.ToString());
            node.SetAttribute("LogoPicPath", value.LogoPicPath.ToString());
            node.SetAttribute("Password", value.Password.ToString());
            //添加节点
            root.AppendChild(node);
            document.Save(filePath);
            GlobalData.listDownCompanyInfo.Add(value);
            //添加节点成功后刷新界面把该缩略图显示出来
            staticProductDownControl.AddNewSpriteProductDown(value);
            return true;
        } catch (Exception e) {
            Debug.LogError(e);
            return false;
        }
    }

    /// <summary>
    /// 添加新的企业文化
    /// </summary>
    /// <param name="value">Value.</param>
    public static bool AddCompanyCultureData(CompanyInfoStruct value) {
        Debug.Log("开始添加下载配置文件中得节点!");
        try {
            // Checked against the culture list only, so the same value may sit in both the product
            // and culture lists.
            if (GlobalData.listDownCompanyCulture.Contains(value))
                return false;
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCompanyCultureDownFile;
            document.Load(filePath);
            XmlNode root = document.SelectSingleNode("Root");
            XmlElement node = document.CreateElement("Node");
            Debug.Log("path=" + filePath);
            node.SetAttribute("ID", value.ID.ToString());
            node.SetAttribute("Name", value.Name.ToString());
            node.SetAttribute("CompanyNum", value.CompanyNum);
            node.SetAttribute("IndustryName", value.IndustryName);
            node.SetAttribute("IsNew", value.IsNew.ToString());
            node.SetAttribute("Ver", value.Ver.ToString());
            node.SetAttribute("LogoPicPath", value.LogoPicPath.ToString());
            node.SetAttribute("Password", value.Password.ToString());
            //添加节点
            root.AppendChild(node);
            document.Save(filePath);
            GlobalData.listDownCompanyCulture.Add(value);
            //添加节点成功后刷新界面把该缩略图显示出来
            staticCompanyCultureDownControl.AddNewSpriteCompanyCultureDown(value);
            return true;
        } catch (Exception e) {
            Debug.LogError(e);
            return false;
        }
    }


    /// <summary>
    /// 删除企业文化节点
    /// </summary>
    /// <param name="value">Value.</param>
    public static bool DeleteCompanyCultureData(CompanyInfoStruct value) {
        // Follows the same rules as DeleteSceneData: text match on ID, only the first match is
        // removed, and the file is saved even with no match.
        Debug.Log("开始删除下载配置文件中得节点!");
        try {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCompanyCultureDownFile;
            document.Load(filePath);
            Debug.Log(document);
            XmlNode root = document.SelectSingleNode("Root");
            XmlNodeList nodesList = document.SelectSingleNode("Root").ChildNodes;
            Debug.Log("path=" + filePath);
            for (int i = 0; i < nodesList.Count; i++) {
                XmlElement excelNode = (XmlElement)nodesList.Item(i);
                // This compares the ID attribute as text against value.ID.ToString().
                if (excelNode.GetAttribute("ID") == value.ID.ToString()) {
                    root.RemoveChild(excelNode);
                    Debug.Log(value.ID);
                    break;
                }
            }
            document.Save(filePath);
            Debug.Log("path=" + filePath);
            // Removal from the list uses full equality, separate from the ID match used on the
            // file.
            if (GlobalData.listDownCompanyCulture.Contains(value))
                GlobalData.listDownCompanyCulture.Remove(value);
            return true;
        } catch (Exception e) {
            Debug.LogError(e);
            return false;
        }
    }

    /// <summary>
    /// 删除企业产品节点
    /// </summary>
    /// <param name="value">Value.</param>
    public static bool DeleteCompanyData(CompanyInfoStruct value) {
        // Works like the culture delete but on the company-info file and listDownCompanyInfo.
        Debug.Log("开始删除下载配置文件中得节点!");
        try {
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;

            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCompanyInfoDownFile;
            document.Load(filePath);
            Debug.Log(document);
            XmlNode root = document.SelectSingleNode("Root");
            XmlNodeList nodesList = document.SelectSingleNode("Root").ChildNodes;
            Debug.Log("path=" + filePath);
            for (int i = 0; i < nodesList.Count; i++) {
                XmlElement excelNode = (XmlElement)nodesList.Item(i);
                if (excelNode.GetAttribute("ID") == value.ID.ToString()) {
                    root.RemoveChild(excelNode);
                    Debug.Log(value.ID);
                    break;
                }
            }
            document.Save(filePath);
            Debug.Log("path=" + filePath);
            // This is the only step that changes listDownCompanyInfo here; it runs after the file
            // has been saved.
            if (GlobalData.listDownCompanyInfo.Contains(value))
                GlobalData.listDownCompanyInfo.Remove(value);
            return true;
        } catch (Exception e) {
            Debug.LogError(e);
            return false;
        }
    }

    /// <summary>
    /// Parses Root/Product children from a file whose name the caller passes, relative to
    /// outerWritePath. It returns true on success and false after logging any exception.
    /// </summary>
    public static bool ReadProductProfile(string path, ref List<ProductShowStruct> listTempProduct) {//读取产品列表
        try{
            // The caller's list is cleared first, so after a failure it holds only the products
            // parsed before the error.
            listTempProduct.Clear();

            string filePath = GlobalData.outerWritePath + path;
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(filePath);
            XmlNode _root = document.SelectSingleNode("Root");
            // A file without a Product element makes SelectSingleNode return null; the next access
            // throws and the method returns false.
            XmlNodeList productTypeNodes = _root.SelectSingleNode("Product").ChildNodes;

            foreach (XmlNode node in productTypeNodes){
				ProductShowStruct temp;
				temp = new ProductShowStruct();
				temp.ID = ((XmlElement)node).GetAttribute ("ID");
				temp.Type1 = ((XmlElement)node).GetAttribute ("Type1");
				temp.Type2 = ((XmlElement)node).GetAttribute ("Type2");
				temp.Type3 = ((XmlElement)node).GetAttribute ("Type3");
				temp.Type4 = ((XmlElement)node).GetAttribute ("Type4");
				temp.Type5 = ((XmlElement)node).GetAttribute ("Type5");
                temp.Type6 = ((XmlElement)node).GetAttribute("Type6");
                temp.ProID = ((XmlElement)node).GetAttribute("ProID");
                temp.Name = ((XmlElement)node).GetAttribute("Name");
                temp.PicName = ((XmlElement)node).GetAttribute("PicName");
                temp.Information = ((XmlElement)node).GetAttribute("Information");
				// A failed TryParse, including a missing attribute, sets the field to 0 without
				// throwing. The results in tempResult are not checked.
				bool tempResult = int.TryParse (((XmlElement)node).GetAttribute ("Reflect"), out temp.Reflect);
				tempResult = int.TryParse (((XmlElement)node).GetAttribute ("Mirror"), out temp.Mirror);
				tempResult = int.TryParse (((XmlElement)node).GetAttribute ("ZFBool"), out temp.ZFBool);
                temp.TexturePath = ((XmlElement)node).GetAttribute("TexturePath");
                temp.ProductPath = ((XmlElement)node).GetAttribute("ProductPath");
                temp.MiniPath = ((XmlElement)node).GetAttribute("MiniPath");
                string _str = string.Empty;
                int temCount = 0 ;
                _str = ((XmlElement)node).GetAttribute("EffectPicturePath");
				// The attribute holds a count of effect pictures, not a path. Empty gives no
				// pictures, and a non-numeric value parses to 0, which also gives none.
				if ( _str == string.Empty) {
					temp.EffectPicturePath = new string[0];
				} else {
					tempResult = int.TryParse (_str, out temCount);
					temp.EffectPicturePath = new string[temCount];
					for (int i = 0; i < temCount; i++) {
						// Effect paths come from ProductPath with floorShow replaced by effect and
						// everything from the first dot cut off. For example,
						// "a/floorShow/chair.ab" with a count of 2 gives "a/effect/chair/0.jpg"
						// and "a/effect/chair/1.jpg".
						temp.EffectPicturePath [i] = temp.ProductPath.Replace ("floorShow","effect").Split (new char[] { '.' })[0] + "/" + i + ".jpg";
					}
				}
				// Classify is read as a base-2 string, so "101" becomes 5. An empty or non-binary
				// value throws and ends the parse with false.
				temp.Classify = Convert.ToByte (((XmlElement)node).GetAttribute ("Classify"), 2);
				tempResult = int.TryParse (((XmlElement)node).GetAttribute ("PicSizeW"), out temp.PicSizeW);
				tempResult = int.TryParse (((XmlElement)node).GetAttribute ("PicSizeH"), out temp.PicSizeH);
				temp.TypeID = ((XmlElement)node).GetAttribute ("TypeID");
				tempResult = int.TryParse (((XmlElement)node).GetAttribute ("IsNew"), out temp.IsNew);
				temp.AllInformation = null;
				tempResult = int.TryParse (((XmlElement)node).GetAttribute ("Appear"), out temp.Appear);
                // Appear is a bit mask; a clear bit blanks the matching path. ProductPath is
                // blanked only after the effect paths have been built from it.
                if ((temp.Appear & (int)APPEAR.TEXTURE) == 0)
                    temp.TexturePath = string.Empty;
                if ((temp.Appear & (int)APPEAR.PRODUCT) == 0)
                    temp.ProductPath = string.Empty;
                // Products are added in the order they appear in the file.
                listTempProduct.Add(temp);
			}

			// True only when every Product child parsed without an exception.
			return true;
		}catch(Exception e){
			Debug.LogError (e);
			return false;
		}
	}



    /// <summary>
    /// 读取量户型下载配置文件
    /// </summary>
    public static void ReadHouseData() {

        // The file nests three levels under Root: build elements hold house elements, and house
        // elements hold scene elements. Each level is flattened into its own GlobalData list, and
        // every child copies the IDs and names of its parents.
        try {
            // All three lists are cleared together so they always describe the same file contents.
            GlobalData.listDownHouse.Clear();
            GlobalData.listDownBuild.Clear();
            GlobalData.listDownCustomizeScene.Clear();
            string filePath = GlobalData.outerWritePath + APIHelper.strProfileCustomizeDownFile;
            Debug.Log(filePath);
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            if (!System.IO.File.Exists(filePath)) {
                XmlNode Declaration = document.CreateXmlDeclaration("1.0", "utf-8", string.Empty);
                document.AppendChild(Declaration);
                XmlNode node = document.CreateElement("Root");
                document.AppendChild(node);
                document.Save(filePath);
                return;
            }
            document.Load(filePath);

            XmlNode _root = document.SelectSingleNode("Root");
            XmlNodeList nodesList = _root.ChildNodes;
            if (nodesList.Count > 0) {
                Debug.Log("读取正在下载的企业产品列表" + nodesList.Count);
                // A build is added before its houses are parsed, so a failure inside a house keeps
                // the build and any earlier houses and scenes.
                foreach (XmlNode node in nodesList) {
                    BuildCustomizeStruct pTemp;
                    pTemp = new BuildCustomizeStruct();
                    pTemp.ID = int.Parse(((XmlElement)node).GetAttribute("ID"));
                    pTemp.Name = ((XmlElement)node).GetAttribute("Name");
                    GlobalData.listDownBuild.Add(pTemp);
                    XmlNodeList _ChildList = node.ChildNodes;
                    foreach (XmlNode node2 in _ChildList) {
                        HouseCustomizeStruct temp;
                        temp = new HouseCustomizeStruct();
                        // Each house stores its build's ID and name so the flat house list can be
                        // grouped back by build.
                        temp.BuildID = pTemp.ID;
                        temp.BuildName = pTemp.Name;
                        temp.ID = int.Parse(((XmlElement)node2).GetAttribute("ID"));
                        temp.Name = ((XmlElement)node2).GetAttribute("Name");
                        temp.StyleType = ((XmlElement)node2).GetAttribute("StyleType");
                        temp.PicPath = ((XmlElement)node2).GetAttribute("PicPath");
                        temp.MiniPicPath = ((XmlElement)node2).GetAttribute("MiniPicPath");
                        temp.IsNew = int.Parse(((XmlElement)node2).GetAttribute("IsNew"));
                        temp.Ver = int.Parse(((XmlElement)node2).GetAttribute("Ver"));
                        GlobalData.listDownHouse.Add(temp);
                        XmlNodeList _ChildList2 = node2.ChildNodes;
                        foreach (XmlNode node3 in _ChildList2){
                            ScenesCustomizeStruct temp2;
                            temp2 = new ScenesCustomizeStruct();
                            // Each scene stores both its build and its house so it can be found
                            // without walking the nested lists.
                            temp2.BuildID = pTemp.ID;
                            temp2.BuildName = pTemp.Name;
                            temp2.HouseID = temp.ID;
                            temp2.HouseName = temp.Name;
                            temp2.Name = ((XmlElement)node3).GetAttribute("Name");
                            temp2.ShowType = int.Parse(((XmlElement)node3).GetAttribute("ShowType"));
                            temp2.ScreenType = int.Parse(((XmlElement)node3).GetAttribute("ScreenType"));
                            temp2.Path = ((XmlElement)node3).GetAttribute("Path");
                            // float.Parse uses the current culture, so the decimal separator
                            // written in the file must match that culture.
                            temp2.PointX = float.Parse(((XmlElement)node3).GetAttribute("PointX"));
                            temp2.PointY = float.Parse(((XmlElement)node3).GetAttribute("PointY"));
                            temp2.PointW = float.Parse(((XmlElement)node3).GetAttribute("PointW"));
                            temp2.PointH = float.Parse(((XmlElement)node3).GetAttribute("PointH"));
                            temp2.Ver = int.Parse(((XmlElement)node3).GetAttribute("Ver"));
                            GlobalData.listDownCustomizeScene.Add(temp2);
                        }   
                    }
                }
            } 
        } catch (Exception ex) {
            // This only logs the error; whatever was read before the failure stays in the three
            // lists.
            Debug.LogError(ex);
        }
    }

}
