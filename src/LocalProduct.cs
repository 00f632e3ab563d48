/*
 * Lets the user register a local product: the name and other details come from input fields, and a
 * picture reaches image1 either from the fixed file ph1.jpg through onGetData and GetData or from
 * a URL through GetTexture. Submit requires a name and a picture, takes one seconds-based
 * timestamp, and builds absolute paths for writing plus relative paths for the XML. It writes the
 * full-size image, shrinks the same texture to 256 pixels wide and writes that, then appends a
 * product Node to WDCP_Product.xml through AddProduct, which first creates the file when it is
 * absent. After a successful save the fields and image1 are cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using System;
using UnityEngine.UI;
using System.Runtime.InteropServices;
using FenmeLix;

public class LocalProduct : MonoBehaviour {
    public InputField cpName;
    public InputField wide;
    public InputField high;
    public InputField information;
    public InputField Zhuanfeng;
    public InputField brightness;
    /// <summary>
    /// Picture to be saved. SaveImagemini resizes this very texture, and AddProduct sets it back to
    /// null after saving.
    /// </summary>
    public Texture2D image1;
    public GameObject Texture2Diamge;
    /// <summary>
    /// path and path1 are the absolute files for the big and mini image. path2 and path3 hold the
    /// same products/WDCP/... tail behind a leading slash instead of GlobalData.outerWritePath, and
    /// are what AddProduct stores in the XML. Submit sets all four and id before any save call
    /// reads them.
    /// </summary>
    public string path;
    public string path1;
    public string path2;
    public string path3;
    public string id;

    /// <summary>
    /// Binds to a native function linked into the player itself, which is what the "__Internal"
    /// library name means for Unity plugins.
    /// </summary>
    [DllImport("__Internal", EntryPoint = "SelectPhotoImg")]
    static extern void SelectPhotoImg(string storyboard);
    static int photoImgName = 1;
    // Use this for initialization
    void Start () {
		
	}
	void Update () {
    }
    /// <summary>
    /// Shows this panel; Close hides it again.
    /// </summary>
    public void OpenBdcp()
    {
        this.gameObject.SetActive(true);
    }
	/// <summary>
	/// Checks run in order: an empty name shows BDCP_WMM, then a missing picture shows BDCP_HWTJTP.
	/// Nothing is written in either case.
	/// </summary>
	public void Submit(){
        if(!cpName.text.Equals(string.Empty))
            {if (image1 != null)
            {
                System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0));
                System.DateTime nowTime = System.DateTime.Now;
                long currentTimeStamp = (long)System.Math.Round((nowTime - startTime).TotalMilliseconds, MidpointRounding.AwayFromZero);
                Debug.Log("时间戳为:==================:" + ConvertDateTimeInt(nowTime).ToString());
                // Every name uses ConvertDateTimeInt(nowTime), so the image files and the id share
                // one number; 1234567 gives big/1234567.jpg, mini/1234567.jpg and WDCP_1234567.
                // Two submits within the same second produce the same names and write to the same
                // files.
                path = GlobalData.outerWritePath + "products/WDCP/big/" + ConvertDateTimeInt(nowTime).ToString() + ".jpg";
                path1 = GlobalData.outerWritePath + "products/WDCP/mini/" + ConvertDateTimeInt(nowTime).ToString() + ".jpg";
                path2 = "/products/WDCP/big/" + ConvertDateTimeInt(nowTime).ToString() + ".jpg";
                path3 = "/products/WDCP/mini/" + ConvertDateTimeInt(nowTime).ToString() + ".jpg";
                // The big image has to be written first: SaveImagemini shrinks image1 itself, so
                // swapping these calls would store the shrunken picture as the big one too.
                SaveImagebig();
                SaveImagemini();
                id = "WDCP_" + ConvertDateTimeInt(nowTime).ToString();
                // AddProduct reads id, path2, path3 and the input fields, so it has to follow the
                // assignments above.
                AddProduct(GlobalData.outerWritePath + "products/WDCP/WDCP_Product.xml");
            }
            else
            {
                MasterControl.OpenHint("BDCP_HWTJTP", GeneralHint.YESONLY);
            }
        }
        else {
            MasterControl.OpenHint("BDCP_WMM", GeneralHint.YESONLY);
        }
    }
    /// <summary>
    /// Encodes image1 as PNG and writes it to path, creating the folder when missing. The folder is
    /// path minus its last "/segment", so ".../big/123.jpg" gives ".../big".
    /// </summary>
    public void SaveImagebig()
    {
        byte[] imgBytes = image1.EncodeToPNG();
        string textructPathName = path.Substring(path.LastIndexOf("/") + 1);
        string wwwLocalPath = path.Replace("/" + textructPathName, string.Empty);
        Debug.Log("保存" + path);
        if (Directory.Exists(wwwLocalPath))
        {
            File.WriteAllBytes(path, imgBytes);
            imgBytes = null;
        }
        else
        {
            Directory.CreateDirectory(wwwLocalPath);
            File.WriteAllBytes(path, imgBytes);
            imgBytes = null;
        }
    }
    /// <summary>
    /// Shrinks image1 to 256 pixels wide with proportional height and writes it to path1, creating
    /// the folder when missing. texture2 is the same object as image1, not a copy, so the resize
    /// changes image1 as well.
    /// </summary>
    public void SaveImagemini()
    {
        Texture2D texture2 = image1;
        // scale = width / 256: a 1024x768 picture gives scale 4 and a 256x192 result, while a
        // picture narrower than 256 gives a scale below 1 and is enlarged to 256 wide.
        float scale = texture2.width / 256f;
        // The bytes are read back from texture2 afterwards, so this call is relied on to resize
        // that texture in place.
        TextureScale.Bilinear(texture2, (int)(texture2.width / scale), (int)(texture2.height / scale));

        byte[] imgBytes1 = texture2.EncodeToPNG();
        string textructPathName1 = path1.Substring(path1.LastIndexOf("/") + 1);
        string wwwLocalPath1 = path1.Replace("/" + textructPathName1, string.Empty);

        Debug.Log("保存" + path1);
        if (Directory.Exists(wwwLocalPath1))
        {
            File.WriteAllBytes(path1, imgBytes1);
            texture2 = null;
            imgBytes1 = null;
            Destroy(texture2);
        }
        else
        {
            Directory.CreateDirectory(wwwLocalPath1);
            File.WriteAllBytes(path1, imgBytes1);
            File.WriteAllBytes(path1, imgBytes1);
            texture2 = null;
            imgBytes1 = null;
            Destroy(texture2);
        }
    }
    public void Close()
    {
        this.gameObject.SetActive(false);
    }
    /// <summary>
    /// Works in two passes. When strPath does not exist it builds a skeleton document, saves it and
    /// calls itself once more; that second call finds the file, appends the product, shows the
    /// success hint and clears the form.
    /// </summary>
    public void AddProduct(string strPath)
    {
       
        if (File.Exists(strPath) == false)
        {
            
            XmlDocument xmlDoc = new XmlDocument();
            XmlNode node = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", "");
            xmlDoc.AppendChild(node);

            // The skeleton has a Root, an Information list mapping display labels to product
            // attribute names, a Series holding the single series WDCP_0, and an empty Product
            // element that receives the products.
            XmlElement root = xmlDoc.CreateElement("Root");
            root.SetAttribute("ver", "1");
            root.SetAttribute("updateInfo", "");
            // This local information hides the information InputField only inside this block; the
            // else branch below uses the field.
            XmlElement information = xmlDoc.CreateElement("Information");
            XmlElement Node = xmlDoc.CreateElement("Node");
            Node.SetAttribute("InfoName", "品牌：");
            Node.SetAttribute("InfoContent", "Type1");
            XmlElement Node1 = xmlDoc.CreateElement("Node");
            Node1.SetAttribute("InfoName", "名称：");
            Node1.SetAttribute("InfoContent", "Name");
            XmlElement Node2 = xmlDoc.CreateElement("Node");
            Node2.SetAttribute("InfoName", "型号：");
            Node2.SetAttribute("InfoContent", "ProID");
            XmlElement Node3 = xmlDoc.CreateElement("Node");
            Node3.SetAttribute("InfoName", "分类：");
            Node3.SetAttribute("InfoContent", "Type2");
            XmlElement Node4 = xmlDoc.CreateElement("Node");
            Node4.SetAttribute("InfoName", "系列：");
            Node4.SetAttribute("InfoContent", "Type3");
            XmlElement Node5 = xmlDoc.CreateElement("Node");
            Node5.SetAttribute("InfoName", "系列1：");
            Node5.SetAttribute("InfoContent", "Type4");
            XmlElement Node6 = xmlDoc.CreateElement("Node");
            Node6.SetAttribute("InfoName", "信息：");
            Node6.SetAttribute("InfoContent", "Information");


            information.AppendChild(Node);
            information.AppendChild(Node1);
            information.AppendChild(Node2);
            information.AppendChild(Node3);
            information.AppendChild(Node4);
            information.AppendChild(Node5);
            information.AppendChild(Node6);
            root.AppendChild(information);

            XmlElement series = xmlDoc.CreateElement("Series");
            XmlElement Node7 = xmlDoc.CreateElement("Node");
            Node7.SetAttribute("SeriesName", "本地产品");
            // WDCP_0 is also the TypeID written for every new product below.
            Node7.SetAttribute("SeriesID", "WDCP_0");
            Node7.SetAttribute("ParentID", "WDCP_-1");
            Node7.SetAttribute("Layer", "1");
            Node7.SetAttribute("Ver", "1");
            Node7.SetAttribute("Appear", "3");
            Node7.SetAttribute("IsNew", "0");

            series.AppendChild(Node7);
            root.AppendChild(series);

            XmlElement products = xmlDoc.CreateElement("Product");
            root.AppendChild(products);
            xmlDoc.AppendChild(root);
            xmlDoc.Save(strPath);
            // The recursion stops after one level because the file now exists.
            AddProduct(strPath);
        }
        else
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(strPath);
            // Root is expected here; the skeleton above always creates it.
            XmlNode xn = xmlDoc.SelectSingleNode("Root");
            XmlNodeList xnl = xn.SelectNodes("Product");
            if (xnl != null)
            {
                // One Node goes under each Product element; the skeleton has exactly one, so each
                // submit adds one product.
                foreach (XmlNode products in xnl)
                {
                    XmlElement nodexml = xmlDoc.CreateElement("Node");
                    //根据本地产品产生的时间戳id来命名图片
                    nodexml.SetAttribute("ID", id);
                    nodexml.SetAttribute("Type1", "本地产品");
                    nodexml.SetAttribute("Type2", string.Empty);
                    nodexml.SetAttribute("Type3", string.Empty);
                    nodexml.SetAttribute("Type4", string.Empty);
                    nodexml.SetAttribute("Type5", string.Empty);
                    nodexml.SetAttribute("Type6", string.Empty);
                    // The product name fills both ProID and PicName, while Name stays empty.
                    nodexml.SetAttribute("ProID", cpName.text);
                    nodexml.SetAttribute("Name", string.Empty);
                    nodexml.SetAttribute("PicName", cpName.text);
                    nodexml.SetAttribute("Information", information.text);
                    nodexml.SetAttribute("Reflect", "50");
                    nodexml.SetAttribute("Mirror", "0");
                    nodexml.SetAttribute("ZFBool", Zhuanfeng.text);
                    nodexml.SetAttribute("PicSizeW", wide.text);
                    nodexml.SetAttribute("PicSizeH", high.text);
                    nodexml.SetAttribute("IsNew", "0");
                    nodexml.SetAttribute("Ver", "1");
                    nodexml.SetAttribute("Appear", "3");
                    nodexml.SetAttribute("Classify", "11111111");
                    nodexml.SetAttribute("TypeID", "WDCP_0");
                    // TexturePath and ProductPath both point to the big image; MiniPath points to
                    // the 256-wide copy.
                    nodexml.SetAttribute("TexturePath", path2);
                    nodexml.SetAttribute("ProductPath", path2);
                    nodexml.SetAttribute("MiniPath", path3);
                    nodexml.SetAttribute("EffectPicturePath", string.Empty);
                    products.AppendChild(nodexml);
                }
            }
            else
            {
            }
            // Saves, confirms with BDCP_SCCG, then empties the form and drops image1, so the next
            // Submit needs a new picture.
            xmlDoc.Save(strPath);
            MasterControl.OpenHint("BDCP_SCCG", GeneralHint.YESONLY);
            cpName.text = string.Empty;

            wide.text = string.Empty;
            high.text = string.Empty;
            information.text = string.Empty;
            Zhuanfeng.text = string.Empty;
            brightness.text = string.Empty;
            image1 = null;
        }
    }
    public void AddImage()
    {
    }
    /// <summary>
    /// Loads a picture from url, shows it in the RawImage and keeps it as image1. On any error it
    /// shows the url with a hint and leaves image1 as it was.
    /// </summary>
    IEnumerator GetTexture(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone && www.error == null)
        {
            Texture2Diamge.GetComponent<RawImage>().texture = www.texture;
            image1 = www.texture;
            MasterControl.OpenHint(url, 2);
        }
        else
        {
            
            MasterControl.OpenHint(url + "你没有选择图片11！", 2);
        }
    }

    #region Public Functions
    /// <summary>
    /// Returns whole seconds from local midnight of 1970-01-01 to time, cast to int. This number
    /// names the image files and forms the product id.
    /// </summary>
    private int ConvertDateTimeInt(System.DateTime time)
    {
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
        return (int)(time - startTime).TotalSeconds;
    }

    /// <summary>
    /// Enables the component and sets Classify to Convert.ToByte("11111111", 2), which is 255. The
    /// content of _sStrData only decides, by being non-empty, whether GetData runs.
    /// </summary>
    public void onGetData(string _sStrData)
    {
        Debug.Log("CS1");
        enabled = true;
        GlobalData.curentProductStruct.Classify = Convert.ToByte("11111111", 2); ;
        if (_sStrData != string.Empty)
        {
            Debug.Log("CS2");
            StartCoroutine(GetData(_sStrData));
        }
    }
    #endregion
    /// <summary>
    /// Loads GlobalData.outerWritePath + "ph1.jpg" into a new texture. On success it shows the
    /// texture and stores it as image1 for Submit; on error it only logs.
    /// </summary>
    private IEnumerator GetData(string _sStrData)
    {

        Resources.UnloadUnusedAssets();
        // 2x2 is only the starting size, since LoadImageIntoTexture resizes the texture to the
        // loaded image. Mipmaps, trilinear filtering, a negative mip bias and anisotropy 9 choose
        // sharper detail when it is drawn smaller.
        Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, true);
        tex.filterMode = FilterMode.Trilinear;
        tex.mipMapBias = -0.5f;
        tex.anisoLevel = 9;

        string path = "file://" + GlobalData.outerWritePath + "ph1.jpg";
        WWW wwwTexture = new WWW(path);
        yield return wwwTexture;
        if (wwwTexture.error == null)
        {
            Debug.Log("CS4");
            wwwTexture.LoadImageIntoTexture(tex);
            Texture2Diamge.GetComponent<RawImage>().texture = tex;
            image1 = tex;
        }
        else
        {
            Debug.Log(path + "&&&&&&&&&&&&&&&&&&&&" +
                wwwTexture.error);
        }
        wwwTexture.Dispose();
        tex = null;
        Destroy(tex);
        // The coroutine ends only once the unused-asset unload has finished.
        yield return Resources.UnloadUnusedAssets();
    }
}
