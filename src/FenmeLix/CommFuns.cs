/*
 * Static helpers used across the app: regular-expression checks for user input, and XML profile
 * files under GlobalData.outerWritePath. It also writes and reads DES-encrypted XML files through
 * Crypt, parses server replies, returns a network-state code, and saves and deletes files.
 * SaveXmlDocToEncrypt and DecryptXML are a pair that must share the key and the Encoding.Default
 * byte conversion. GetProfileRootVer, SetProfileRootVer, SaveFile, DeleteFile and ParseResultXML
 * catch exceptions and return 0, false or null. SaveXmlDocToEncrypt, DecryptXML and ReadXML let
 * exceptions propagate.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.IO;
using UnityEngine;
using VeldaTec.Common;
using UnityEngine.UI;
using System.Text.RegularExpressions;

namespace FenmeLix
{
    public static class CommFuns
    {
        /// ://手机号码匹配规则
        private static Regex RegPhone = new Regex("^[1][3-8]+\\d{9}$");
        ///  数字的正则表达式
        private static Regex RegNumber = new Regex("^[0-9]+$");
        /// 带正负符号的整数
        private static Regex RegNumberSign = new Regex("^[+-]?[0-9]+$");
        /// 小数
        private static Regex RegDecimal = new Regex("^[0-9]+[.]?[0-9]+$");
        /// 带正负号小数
        private static Regex RegDecimalSign = new Regex("^[+-]?[0-9]+[.]?[0-9]+$");
        /// 邮件匹配规则
        private static Regex RegEmail = new Regex("^[\\w-]+(\\.[\\w-]+)*@([\\w-]+\\.)+(com|net|org|edu|mil|tv|biz|info)$");
        /// 是否含有‘中文’
        private static Regex RegCHZN = new Regex("[一-龥]");
        /// 座机
        private static Regex RegFixationPhone = new Regex("^(\\(\\d{3,4}\\)|\\d{3,4}-)?\\d{7,8}$");
        /// 密码
        private static Regex RegPasswork = new Regex("^[\\@A-Za-z0-9\\!\\#\\$\\%\\^\\&\\*\\.\\~]{6,22}$");
        /// 验证码
        private static Regex RegRegisterCode = new Regex("^[A-Za-z0-9]{6}$");

        public static void SaveXmlDocToEncrypt(XmlDocument XMlDoc, string strPath, byte[] desKey)
        {
            Debug.Log("XMlDoc.InnerXml" + XMlDoc.InnerXml);
            // The Base64 ciphertext from EncryptDES is converted with Encoding.Default and
            // overwrites any existing file. If encryption fails, EncryptDES returns the plain XML,
            // and that is what gets written.
            byte[] data = System.Text.Encoding.Default.GetBytes(Crypt.EncryptDES(XMlDoc.InnerXml, desKey));
            FileStream FileSteam = new FileStream(strPath, FileMode.Create, FileAccess.Write);
            FileSteam.Write(data, 0, data.Length);
            FileSteam.Close();
        }
        public static void SetCurUser(string name, string passwork)
        {
            Debug.Log(name);
            // Overwrites any user name and password stored earlier under these keys.
            PlayerPrefs.SetString("UserName", name);
            PlayerPrefs.SetString("UserPasswork", passwork);
        }
        public static string DecryptXML(string strPath, byte[] desKey)
        {
            // The whole file is read, converted back with Encoding.Default as SaveXmlDocToEncrypt
            // wrote it, and decrypted. A missing file throws from the FileStream constructor.
            FileStream FileSteam = new FileStream(strPath, FileMode.Open, FileAccess.Read);
            byte[] data = new byte[FileSteam.Length];
            FileSteam.Read(data, 0, (int)FileSteam.Length);
            FileSteam.Close();
            Debug.Log(Crypt.DecryptDES(System.Text.Encoding.Default.GetString(data), desKey));
            return Crypt.DecryptDES(System.Text.Encoding.Default.GetString(data), desKey);
        }

        /// :解析返回的数据
        //strResultXML 为返回的xml字符串
        public static XmlNode ParseResultXML(string strResultXML)
        {
            // Example: "&lt;root&gt;&lt;status&gt;1&lt;/status&gt;&lt;/root&gt;" is HTML-decoded
            // to <root><status>1</status></root>, and its root node is returned. A top-level
            // element with any other name gives null.
            XmlDocument XMlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities.
            XMlDoc.XmlResolver = null;
            Debug.Log(System.Web.HttpUtility.HtmlDecode(strResultXML));
            try
            {
                // A reply that is not well-formed XML leaves the document empty. The "root" lookup
                // then finds nothing and null is returned.
                XMlDoc.LoadXml(System.Web.HttpUtility.HtmlDecode(strResultXML));
            }
            catch
            {
            }

            if (XMlDoc != null)
            {
                try
                {
                    XmlNode node = XMlDoc.SelectSingleNode("root");
                    if (node != null)
                    {
                        int IntStatus = -1;
                        // A root with no status child throws NullReferenceException here, and the
                        // catch turns it into null. Callers read the status from the returned
                        // node.
                        int.TryParse(node.SelectSingleNode("status").InnerText, out IntStatus);
                        return node;
                    }
                    return null;
                }
                catch (Exception e)
                {
                    Debug.Log(e);
                    return null;
                }
            }
            return null;
        }
        /// 1.判断网络情况
        public static int ExamineNetwork()
        {
            // Maps reachability to 0 for none, 1 for mobile data and 2 for a local network;
            // anything else falls through to 0.
            switch (Application.internetReachability)
            {
                case NetworkReachability.NotReachable:
                    Debug.Log("NetworkReachability.NotReachable");
                    return 0;
                case NetworkReachability.ReachableViaCarrierDataNetwork:
                    Debug.Log("NetworkReachability.ReachableViaCarrierDataNetwork");
                    return 1;
                case NetworkReachability.ReachableViaLocalAreaNetwork:
                    Debug.Log("NetworkReachability.ReachableViaLocalAreaNetwork");
                    return 2;
            }
            return 0;
        }
        public static string PathDeleteFile(string path)
        {
            if (path.Contains("file:"))
                return path.Replace("file:", string.Empty);
            else
                return path;
        }
        public static string FilePlaceDirectory(string path)
        {
            // Example: "a/b/c.xml" gives the file name "c.xml" and the directory "a/b". A path
            // without '/' comes back unchanged, because "/"+path cannot occur inside it.
            string fileName = path.Substring(path.LastIndexOf("/") + 1);
            string directoryName = path.Replace(("/" + fileName), string.Empty);
            return directoryName;
        }
        public static string GetProductProfilePath(string value)
        {
            // Example: value "X" gives "products/X/X_Product.xml", while Get_ProductProfilePath
            // gives "products/X/_X_Product.xml".
            return "products/" + value + "/" + value + "_Product.xml";
        }
        public static string Get_ProductProfilePath(string value)
        {
            return "products/" + value + "/" + "_" + value + "_Product.xml";
        }
        /// 读取Profile配置文件版本号
        public static int GetProfileRootVer(string path)
        {
            try
            {
                // The path is relative to GlobalData.outerWritePath. A missing file, no version
                // attribute, a non-numeric value or a document without a Root element all return
                // 0. "Ver" is checked before "ver".
                string fullFileName = GlobalData.outerWritePath + path;
                Debug.Log(fullFileName);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                if (!File.Exists(fullFileName))
                {
                    return 0;
                }
                doc.Load(fullFileName);

                XmlNode root = doc.SelectSingleNode("Root");
                int ver = 0;
                if (((XmlElement)root).HasAttribute("Ver"))
                {
                    ver = int.Parse(((XmlElement)root).GetAttribute("Ver"));
                }
                else if (((XmlElement)root).HasAttribute("ver"))
                {
                    ver = int.Parse(((XmlElement)root).GetAttribute("ver"));
                }
                return ver;
            }
            catch (Exception ex)
            {
                Debug.LogError(ex);
                return 0;
            }
        }
        /// 设置Profile配置文件版本号
        public static bool SetProfileRootVer(string path, int ver)
        {
            try
            {
                string fullFileName = GlobalData.outerWritePath + path;
                Debug.Log(fullFileName);
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                if (!File.Exists(fullFileName))
                {
                    return false;
                }
                doc.Load(fullFileName);
                XmlNode root = doc.SelectSingleNode("Root");
                ((XmlElement)root).SetAttribute(((XmlElement)root).HasAttribute("Ver") ? "Ver" : "ver", ver.ToString());
                doc.Save(fullFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /// 验证密码
        public static bool IsPasswork(string inputData)
        {

            Match m = RegPasswork.Match(inputData);
            return m.Success;
        }
        ///验证是否为验证码
        public static bool IsRegisterCode(string inputData)
        {
            Match m = RegRegisterCode.Match(inputData);
            return m.Success;
        }
        /// 验证手机号码输入是否正确
        public static bool IsPhone(string inputData)
        {
            Match m = RegPhone.Match(inputData);
            return m.Success;
        }
        /// 验证是否是邮件输入是否正确
        /// 传入的参数--邮件地址
        public static bool IsEmail(string inputData)
        {
            Match m = RegEmail.Match(inputData);
            return m.Success;
        }
        /// 判断一个字符串是否为非负整数。就是正整数和0
        public static bool IsNumber(string inputData)
        {
            Match m = RegNumber.Match(inputData);
            return m.Success;
        }

        /// 定义正则表达式验证一个字符串是否含有‘中文’
        public static bool IsHasCHZN(string inputData)
        {
            Match m = RegCHZN.Match(inputData);
            return m.Success;
        }
        public static string GetLoadPath(string path)
        {
            switch (Application.platform)
            {
                case RuntimePlatform.Android:
                    return "file://" + GlobalData.outerWritePath + path;
                case RuntimePlatform.IPhonePlayer:
                    return "file://" + GlobalData.outerWritePath + path;
                case RuntimePlatform.OSXEditor:
                    return "file://" + GlobalData.outerWritePath + path;
                case RuntimePlatform.WindowsPlayer:
                    return "file://" + GlobalData.outerWritePath + path;
                case RuntimePlatform.WindowsEditor:
                    return "file://" + GlobalData.outerWritePath + path;
                default:
                    return "file://" + GlobalData.outerWritePath + path;
            }
        }

        /// 验证座机
        public static bool IsFixationPhone(string inputData)
        {
            Match m = RegFixationPhone.Match(inputData);
            return m.Success;
        }
        public static XmlDocument ReadXML(string strPath)
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;

            // A missing file is created with only a declaration and an empty Root element, then
            // saved and reloaded, so the caller gets a document with Root. The save throws if the
            // folder does not exist.
            if (File.Exists(strPath))
            {
                doc.Load(strPath);
            }
            else
            {
                // 文件不存在，创建XML声明
                XmlNode node = doc.CreateXmlDeclaration("1.0", "utf-8", "");
                doc.AppendChild(node);
                node = doc.CreateElement("Root");
                doc.AppendChild(node);
                doc.Save(strPath);
                doc.Load(strPath);
            }
            return doc;
        }
        public static bool SaveFile(string path, byte[] valueData)
        {
            try
            {
                // Splits the path the same way FilePlaceDirectory does. CreateDirectory also
                // builds any missing parent folders, and WriteAllBytes replaces an existing file.
                string fileName = path.Substring(path.LastIndexOf("/") + 1);
                string directoryName = path.Replace(("/" + fileName), string.Empty);
                Debug.Log("保存" + path);
                if (Directory.Exists(directoryName))
                {
                    File.WriteAllBytes(path, valueData);
                }
                else
                {
                    Directory.CreateDirectory(directoryName);
                    File.WriteAllBytes(path, valueData);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }
        /// 删除文件或文件夹
        public static bool DeleteFile(string path)
        {
            Debug.Log("Delete in " + path);
            try
            {
                string fileName = path.Substring(path.LastIndexOf("/") + 1);
                string directoryName = path.Replace(("/" + fileName), string.Empty);
                // A last segment containing a dot, such as "a/b/c.xml", is deleted as a file.
                // Otherwise the whole path, such as "a/b/c" or "a/b/", is deleted recursively as a
                // directory.
                if (fileName.Contains("."))
                {
                    if (fileName == string.Empty)
                    {
                        Directory.Delete(directoryName, true);
                    }
                    else
                    {
                        File.Delete(path);
                    }
                }
                else
                {
                    Directory.Delete(path, true);
                }
                return true;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
        }
    }
}
