/*
 * Keeps the list of users saved on the device and wraps the account web requests. The first access
 * to the single lazily created instance loads the encrypted local user XML into a shared static
 * list. AddCurUserToUserList merges curUser into that list by phone and version, and
 * SaveLoacalUser or AmendLoacalUser then write the whole list back. Each request coroutine builds
 * a query URL, waits on a WWW, and passes the reply text to a callback, or null on error; a few
 * raise an EventDispatcher event instead. The matching Parse methods read status and other child
 * nodes from the reply through CommFuns.ParseResultXML and return false when that gives no node.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using FenmeLix;
using System.Security.Cryptography;
using System.IO;
using DG.Tweening;

/// <summary>
/// Not a MonoBehaviour, so its coroutines do nothing until a component passes them to
/// StartCoroutine.
/// </summary>
public class UserHelper  {
	public enum ReturnEnum { 返回空数据 = -100 } // status before a reply is parsed: no case of the callers' switches, so it falls to default

	private static UserHelper _userHelper = null;
	public static UserHelper instance {
		get {

			// The list is created before GetLocalUser fills it, so the file is loaded once, on
			// first access. GetLocalUser never clears the list, so calling it again would append
			// the same users a second time.
			if (_userHelper == null) {
				_userHelper = new UserHelper ();
				_userList = new List<FenmeLix.User> ();
				_userHelper.GetLocalUser ();
			}
			return _userHelper;
		}
	}

    /// <summary>
    /// 已登录用户信息
    /// </summary>
    public FenmeLix.User curUser;

    /// <summary>
    /// 用户列表
    /// </summary>
    static List<FenmeLix.User> _userList;

    /// <summary>
    /// 登录sessionID
    /// </summary>
    public string sessionID;

    struct UserLogin
    {
        /// <summary>
        /// 电话
        /// </summary>
        public string userPhone;

        /// <summary>
        /// 邮箱
        /// </summary>
        public string userEmail;

        /// <summary>
        /// md5加密密码
        /// </summary>
        public string userPSWMD5;
    }


    public XmlDocument ReadUserXML(string strPath)
    {
        XmlDocument xmlDoc = new XmlDocument();
        // With no resolver, LoadXml does not fetch external DTDs or entities that the decrypted
        // text may refer to.
        xmlDoc.XmlResolver = null;

        // A missing file returns an empty document with no Root node, which GetLocalUser treats as
        // no saved users.
        if (System.IO.File.Exists(strPath))
        {
            // The file is read with the same GlobalData.privateKey that SaveUserXML writes with,
            // so the two calls must keep using one key.
            xmlDoc.LoadXml(CommFuns.DecryptXML(strPath, GlobalData.privateKey));
        }

        return xmlDoc;
    }

	public void SaveUserXML(string strPath, XmlDocument xmlDoc){
		Debug.Log ("strPath" + strPath);
        // Writes every user in the document at once, so each save replaces the whole file.
        CommFuns.SaveXmlDocToEncrypt(xmlDoc, strPath, GlobalData.privateKey);		
	}

    /// <summary>
    /// 读取本地用户信息
    /// </summary>
    public void GetLocalUser()
    {
		Debug.Log ("读取用户列表");
		// The same path is built in SaveLoacalUser and AmendLoacalUser, so reads and writes always
		// hit one file.
		string strUser = GlobalData.outerWritePath + APIHelper.strProfileUserInfo;
		XmlDocument xmldoc = ReadUserXML(strUser);

		XmlNode rootNode = xmldoc.SelectSingleNode("Root");
		if (rootNode != null)
		{
			// GetAttribute gives an empty string for a missing ID or Ver, and long.Parse or
			// int.Parse throws on that. The catch only logs, so users read before the bad node
			// stay in the list and the rest are dropped.
			try{
				XmlNodeList userNodeList = rootNode.ChildNodes;

				Debug.Log("读取用户列表"+userNodeList.Count);

				// Each child of Root is cast to XmlElement, so a comment node under Root also ends
				// loading in the catch.
				foreach (XmlNode userNode in userNodeList)
				{
					// cofigURL is not among the attributes read here, and SaveLoacalUser does not
					// write it either.
					User user = new User();
					user.ID = long.Parse(((XmlElement)userNode).GetAttribute("ID"));
					user.strName = ((XmlElement)userNode).GetAttribute("Name");
					user.strPhone = ((XmlElement)userNode).GetAttribute("Phone");
					user.strAdr = ((XmlElement)userNode).GetAttribute("Adr");
					user.strMail = ((XmlElement)userNode).GetAttribute("Email");
					user.strPSWMD5 = ((XmlElement)userNode).GetAttribute("PSW");
					user.nVer = int.Parse(((XmlElement)userNode).GetAttribute("Ver"));

					_userList.Add(user);
				}
				Debug.Log("读取用户列表"+_userList.Count);
			}catch(Exception ex){
				Debug.Log(ex);
			}
        }
    }

    /// <summary>
    /// 将curuser更新到用户列表
    /// </summary>
    public void AddCurUserToUserList()
    {
		// The phone number is the key that matches curUser to a stored user.
		foreach (User user in _userList) {
			// For example, a stored entry with nVer 3 is replaced by a curUser with nVer 5. An
			// equal or lower version leaves the stored entry as it is.
			if (user.strPhone == curUser.strPhone) {
				if (curUser.nVer > user.nVer) {
					// Removing and re-adding moves the entry to the end, so it is saved last. The
					// return right after stops the foreach from going on over the changed list.
					_userList.Remove(user);
					_userList.Add(curUser);
				}
				
				return;
			}
		}
        // No stored phone matched, so curUser is appended as a new entry.
        _userList.Add(curUser);
    }

    /// <summary>
    /// 保存本地用户信息
    /// </summary>
    public void SaveLoacalUser()
    {
        // Merging first makes sure curUser is written even if it was never in the list.
        AddCurUserToUserList();

        string strUser = GlobalData.outerWritePath + APIHelper.strProfileUserInfo;
        XmlDocument xmlDoc = new XmlDocument();

        // The declaration must be appended before Root, so the saved text starts with it.
        XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
        xmlDoc.AppendChild(xmldecl);

        XmlNode rootNode = xmlDoc.CreateElement("Root");
        foreach (User user in _userList)
        {
            XmlElement userNode = xmlDoc.CreateElement("UserInfo");

            // These attribute names must match the ones GetLocalUser reads, or the next load fails
            // or loses the value.
            userNode.SetAttribute("ID", user.ID.ToString());
            userNode.SetAttribute("Name", user.strName);
            userNode.SetAttribute("Phone", user.strPhone);
            userNode.SetAttribute("Adr", user.strAdr);
            userNode.SetAttribute("Email", user.strMail);
            userNode.SetAttribute("PSW", user.strPSWMD5);
            userNode.SetAttribute("Ver", user.nVer.ToString());
            rootNode.AppendChild(userNode);
        }

        xmlDoc.AppendChild(rootNode);
        SaveUserXML(strUser, xmlDoc);
    }
	
    /// <summary>
    /// 保存本地用户信息
    /// </summary>
    public void AmendLoacalUser(string OldPhone,string NewPhone)
    {
        // curUser is merged the same way as in SaveLoacalUser before the list is written.
        AddCurUserToUserList();

		string strUser = GlobalData.outerWritePath + APIHelper.strProfileUserInfo;
		XmlDocument xmlDoc = new XmlDocument();
		
		XmlDeclaration xmldecl = xmlDoc.CreateXmlDeclaration("1.0", "utf-8", null);
		xmlDoc.AppendChild(xmldecl);
		
		XmlNode rootNode = xmlDoc.CreateElement("Root");

		foreach (User user in _userList)
		{
			XmlElement userNode = xmlDoc.CreateElement("UserInfo");
			
			userNode.SetAttribute("ID", user.ID.ToString());
			Debug.Log ("user.strName=" + user.strName);
			userNode.SetAttribute("Name", user.strName);
			// Only the written copy gets NewPhone. The matching entry in _userList keeps OldPhone,
			// and the file is read back only when the instance is first created.
			if (user.strPhone == OldPhone) {
				userNode.SetAttribute("Phone", NewPhone);
			} else {
				userNode.SetAttribute("Phone", user.strPhone);
			}
			userNode.SetAttribute("Adr", user.strAdr);
			userNode.SetAttribute("Email", user.strMail);
			userNode.SetAttribute("PSW", user.strPSWMD5);
			userNode.SetAttribute("Ver", user.nVer.ToString());
			rootNode.AppendChild(userNode);
		}
		
		xmlDoc.AppendChild(rootNode);
		SaveUserXML(strUser, xmlDoc);
    }

    /// <summary>
    /// 退出登录
    /// </summary>
    public bool UserOffLog(string strPhone, string strPSWMD5)
    {        
        bool bRet = false;

        bRet = true;

        return bRet;
    }


    /// <summary>
    /// 用来鉴定帐号是否已经被占用
	/// 电话号码是否已经被注册(限制发送)
    /// </summary>
    /// <param name="userAcc"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    public IEnumerator IsPhoneRegisteredLimit(string strPhone, Action<string> cb)
    {
		// The request coroutines all follow this pattern: query values are appended to
		// APIHelper.APIURL plus an endpoint constant, and most add the software code.
		string strIsPhoneRegistered = APIHelper.APIURL 
			+ APIHelper.apiISPhoneRegisteredLimit + "&strPhone=" + strPhone+ "&SoftwareCode=" + APIHelper.apiSoftwareCode ;
		
		WWW www = new WWW(strIsPhoneRegistered);
		
		// Yielding the WWW resumes the coroutine once the download has finished or failed.
		yield return www;	
		
		Debug.Log (strIsPhoneRegistered);
		// A null error means the request completed, and the callback gets the raw XML. On any
		// failure it gets null, so every callback must handle null.
		if (www.error == null) {
			cb (www.text);
		}else{
			cb(null);
		}
    }

    /// <summary>
    /// 解析是否已经注册
    /// </summary>
    /// <param name="strXML"></param>
    /// <param name="nStatus"></param>
    /// <returns></returns>
    public bool ParseIsPhoneRegistered(string strXML, ref int nStatus)
    {
        bool bRet = false;

        // ParseResultXML returns the node the fields are read from; null makes this method return
        // false and leaves nStatus unchanged.
        XmlNode resultNode = CommFuns.ParseResultXML(strXML);

        if (resultNode != null)
        {
            // If status is missing, SelectSingleNode gives null and reading InnerText throws. If
            // status is not a number, TryParse sets nStatus to 0.
            Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
            // true only means a result node was found. Callers check nStatus to see whether the
            // server accepted the request.
            bRet = true;
        }

        return bRet;
    }

    /// <summary>
    /// 请求发送注册码
    /// </summary>
    /// <param name="userPhone"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    public IEnumerator SendRegCodeLimit(string strPhone, Action<string> cb)
    {
        // The first parameter is added straight after the endpoint constant, with no separator
        // added here.
        string strSendRegCode = APIHelper.APIURL
            + APIHelper.apiSendRegCodeLimit + "strPhone=" + strPhone + "&SoftwareCode=" + APIHelper.apiSoftwareCode ;

        WWW www = new WWW(strSendRegCode);

        yield return www;

		Debug.Log ("strSendRegCode=" + strSendRegCode);
		if (www.error == null) {
			cb(www.text);
		}else{
			cb(null);
		}
    }

    /// <summary>
    /// 解析发送结果
    /// </summary>
    /// <param name="strXML"></param>
    /// <param name="nStatus"></param>
    /// <returns></returns>
    public bool ParseSendRegCode(string strXML, ref int nStatus)
    {
        // Send-code replies have the same status-only shape, so the phone-check parser is reused.
        return ParseIsPhoneRegistered(strXML, ref nStatus);
    }

    /// <summary>
    /// 提交注册
    /// </summary>
    /// <param name="userPhone"></param>
    /// <param name="userPSWMD5"></param>
    /// <param name="RegisterCode"></param>
    /// <param name="cb"></param>
    /// <returns></returns>
    public IEnumerator RegisterUserLimit(string strPhone, string RegisterCode, Action<string> cb)
    {
        // Sends phone, code and the machine code under the key parameter, rather than the software
        // code the other requests send.
        string strUserRegister = APIHelper.APIURL
            + APIHelper.apiRegisterUserLimit + "phone=" + strPhone + "&code=" + RegisterCode + "&key=" + APIHelper.apiMachineCode;

		Debug.Log ("strUserRegister=" + strUserRegister);
        WWW www = new WWW(strUserRegister);

        yield return www;

		if (www.error == null) {		 
			Debug.Log(www.text);
			cb(www.text);
		}else{
			cb(null);
		}
    }

    /// <summary>
    /// 解析注册结果
    /// </summary>
    /// <param name="strXML"></param>
    /// <param name="nStatus"></param>
    /// <returns></returns>
    public bool ParseRegisterUser(string strXML, ref int nStatus, ref int nVer)
    {
        bool bRet = false;

        XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
        if (resultNode != null)
        {
            Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
            // ver is required too, and ParseChangePassword and ParseUpdateUserInfo reuse this
            // parser, so their replies must also carry it.
            Int32.TryParse(resultNode.SelectSingleNode("ver").InnerText, out nVer);
            bRet = true;
        }

        return bRet;
    }
	/// <summary>
	/// 解析注册结果
	/// </summary>
	/// <param name="strXML"></param>
	/// <param name="nStatus"></param>
	/// <returns></returns>
	public bool ParseRegisterUserLimit(string strXML, ref int nStatus, ref int nVer, ref string msg)
	{
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			Int32.TryParse(resultNode.SelectSingleNode("ver").InnerText, out nVer);
			// msg must be present as well, or reading its InnerText throws before true is
			// returned.
			msg = resultNode.SelectSingleNode("msg").InnerText;
			bRet = true;
		}
		return bRet;
	}


    /// <summary>
    /// 解析找回密码的结果
    /// </summary>
    /// <param name="strXML"></param>
    /// <param name="nStatus"></param>
    /// <returns></returns>
    public bool ParseRetrievePassword(string strXML, ref int nStatus)
    {
        // Password retrieval replies carry only a status, so the shared status parser is enough.
        return ParseIsPhoneRegistered(strXML, ref nStatus);
    }

    /// <summary>
    /// 已登陆，请求更改密码
    /// </summary>
    /// <param name="strPSW"></param>
    /// <param name="strNewPSW"></param>
    /// <returns></returns>
    public IEnumerator ChangePasswordLimit(string strSessionID, string strPSW, string strNewPSW,Action<string> cb)
    {
        string strChangePassword = APIHelper.APIURL
            + APIHelper.apiChangePasswordLimit + "sessionID=" + strSessionID + "&strPSW=" + strPSW + "&strNewPSW=" + strNewPSW + "&SoftwareCode=" + APIHelper.apiSoftwareCode;

		// Only the base path is logged; the full query with the passwords is not.
		Debug.Log (APIHelper.APIURL + APIHelper.apiChangePasswordLimit);
        WWW www = new WWW(strChangePassword);

        yield return www;
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}

    }


    /// <summary>
    /// 解析更改密码
    /// </summary>
    /// <param name="strXML"></param>
    /// <param name="nStatus"></param>
    /// <returns></returns>
    public bool ParseChangePassword(string strXML, ref int nStatus, ref int nVer)
    {
        // Change-password replies carry status and ver, like the register reply.
        return ParseRegisterUser(strXML, ref nStatus, ref nVer);
    }

	/// <summary>
	/// 请求重置密码
	/// </summary>
	/// <param name="strUserPhone"></param>
	/// <param name="strVerificationCode"></param>
	/// <param name="strNewPSW"></param>
	/// <returns></returns>
	public IEnumerator ResetPSWLimit(string strUserPhone,string strVerificationCode, string strNewPSW,Action<string> cb){
		string strResetPSW = APIHelper.APIURL
			+ APIHelper.apiResetPSWLimit + "strPhone=" + strUserPhone + "&strVerificationCode=" + strVerificationCode 
				+ "&strPSW=" + strNewPSW+ "&SoftwareCode=" + APIHelper.apiSoftwareCode ;

		// The log stops after the phone, so the verification code and new password are not
		// printed.
		Debug.Log (APIHelper.APIURL + APIHelper.apiResetPSWLimit + "strPhone=" + strUserPhone);
		WWW www = new WWW(strResetPSW);

		yield return www;
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}

	public IEnumerator AdviceLimit(string sessionID, string content, Action<string> cb){
		string strAdvice = APIHelper.APIURL
			+ APIHelper.apiAdviceLimit + "sessionID=" + sessionID + "&content=" 
				+ System.Uri.EscapeUriString(content)+ "&SoftwareCode=" + APIHelper.apiSoftwareCode ;
		
		Debug.Log (strAdvice);
		WWW www = new WWW(strAdvice);
		
		yield return www;
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}

	public bool ParseAdvice(string strXML, ref int nStatus){

		// Advice replies are read as status only.
		return ParseIsPhoneRegistered (strXML, ref nStatus);
	}

	/// <summary>
	/// 获取应用免费热线
	/// </summary>
	/// <param name="sessionID"></param>
	/// <param name="cb"></param>
	/// <returns></returns>
	public IEnumerator ServicePhoneLimit(string sessionID,Action<string> cb){
		string strServicePhone = APIHelper.APIURL
			+ APIHelper.apiServicePhoneLimit + "sessionID=" + sessionID+ "&SoftwareCode=" + APIHelper.apiSoftwareCode ;
		
		Debug.Log (strServicePhone);
		WWW www = new WWW(strServicePhone);
		
		yield return www;
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}

	public bool ParseServicePhone(string strXML, ref int nStatus){
		
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			// The data text is stored under the PlayerPrefs key ServicePhone, so it stays across
			// runs and can be read without another request.
			PlayerPrefs.SetString("ServicePhone",resultNode.SelectSingleNode("data").InnerText);
			bRet = true;
		}
		
		return bRet;
	}

	//判断邮箱是否已经被注册限制频率
	public IEnumerator IsEmailRegisteredLimit(string sessionID, string strEmail,Action<string> cb){

		// The reply is read by ParseIsEmailRegistered, which takes the status only.
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiIsEmailRegisteredLimit + "sessionID=" + sessionID+ "&strEmail="+ strEmail+ "&SoftwareCode=" + APIHelper.apiSoftwareCode ;
		Debug.Log ("strUrl=" + strUrl);
		WWW www = new WWW(strUrl);

		yield return www;

		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}
	public bool ParseIsEmailRegistered(string strXML, ref int nStatus){

		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			bRet = true;
		}
		
		return bRet;
	}
	/// <summary>
	/// 请求发送邮箱验证码
	/// 
	/// </summary>
	/// <param name="userPhone"></param>sessionID
	/// <param name="cb"></param>
	/// <returns></returns>
	public IEnumerator SendEmailLimit(string value, string strSessionID, Action<string> cb)
	{
		// The value argument is sent as the email parameter.
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiSendEmailLimit + "email=" + value + "&strSessionID=" + strSessionID+ "&SoftwareCode=" + APIHelper.apiSoftwareCode;
		
		WWW www = new WWW(strUrl);
		
		yield return www;
		Debug.Log ("strUrl=" + strUrl);
		if (www.error == null) {
			cb(www.text);
		}else{
			cb(null);
		}
	}
	
	/// <summary>
	/// 解析发送结果
	/// </summary>
	/// <param name="strXML"></param>
	/// <param name="nStatus"></param>
	/// <returns></returns>
	public bool ParseSendEmail(string strXML, ref int nStatus)
	{
		// Send-email replies have the status-only shape.
		return ParseIsPhoneRegistered(strXML, ref nStatus);
	}	


	/// <summary>
	/// Reports through EventDispatcher under the name apiVerifyPhone instead of a callback. Success
	/// sends true and the reply text; failure sends false and the error text.
	/// </summary>
	public IEnumerator VerifyPhone(string sessionID, string strPhone, string strVerificationCode)
	{
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiVerifyPhone + "sessionID=" + sessionID + "&strPhone=" + strPhone + "&strVerificationCode=" + strVerificationCode;
		
		Debug.Log (strUrl);
		WWW www = new WWW(strUrl);
		
		yield return www;
		
		if (www.error == null) {		 
			EventDispatcher.instance.OnAPIEvent ("apiVerifyPhone", true, www.text);
		}else{
			EventDispatcher.instance.OnAPIEvent ("apiVerifyPhone", false, www.error);
		}
	}

	/// <summary>
	/// 验证电话是否可以用 限制
	/// </summary>
	/// <param name="strUserPhone"></param>
	/// <param name="strVerificationCode"></param>
	/// <param name="cb"></param>
	/// <returns></returns>
	public IEnumerator VerifyPhoneLimit(string sessionID, string strPhone, string strVerificationCode,Action<string> cb)
	{
		// The limited variant also sends the software code and returns its result through the
		// callback.
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiVerifyPhoneLimit + "sessionID=" + sessionID + "&strPhone=" + strPhone 
				+ "&strVerificationCode=" + strVerificationCode + "&SoftwareCode=" + APIHelper.apiSoftwareCode;		
		Debug.Log (strUrl);
		WWW www = new WWW(strUrl);
		
		yield return www;
		
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}
	
	/// <summary>
	/// 解析验证电话结果
	/// </summary>
	/// <param name="strXML"></param>
	/// <param name="nStatus"></param>
	/// <returns></returns>
	public bool ParseVerifyPhone(string strXML, ref int nStatus){
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			bRet = true;
		}
		
		return bRet;
	}


	/// <summary>
	/// 修改电话 已经登陆
	/// </summary>
	/// <param name="strOldPhone"></param>
	/// <param name="strPhone"></param>
	/// <param name="strVerificationCode"></param>
	/// <param name="cb"></param>
	/// <returns></returns>
	public IEnumerator ChangePhoneNumberLimit(string sessionID, string StrOldPhone, string strPhone,string strVerificationCode,Action<string> cb)
	{
		string strChangePhoneNumber = APIHelper.APIURL
			+ APIHelper.apiChangePhoneNumberLimit + "sessionID=" + sessionID + "&StrOldPhone=" + StrOldPhone 
				+ "&strPhone=" + strPhone + "&strVerificationCode=" + strVerificationCode+ "&SoftwareCode=" + APIHelper.apiSoftwareCode;
		
		Debug.Log ("strChangePhoneNumber=" + strChangePhoneNumber);
		WWW www = new WWW(strChangePhoneNumber);
		
		yield return www;
		
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}

	/// <summary>
	/// 解析修改电话结果
	/// </summary>
	/// <param name="strXML"></param>
	/// <param name="nStatus"></param>
	/// <returns></returns>
	public bool ParseChangePhoneNumber(string strXML, ref int nStatus)
	{
		// Phone-change replies carry only a status, parsed the same way as verify-phone replies.
		return ParseVerifyPhone(strXML, ref nStatus);
	}
	

	public IEnumerator UpdateUserInfoLimit(string sessionID, string strNewName, 
	                                       string strAddr,Action<string> cb)
	{
		// The name and address are escaped because they may hold spaces or non-ASCII text. The
		// other values are appended as they are.
		string strUpdateUserInfo = APIHelper.APIURL
			+ APIHelper.apiUpdateUserInfoLimit + "sessionID=" + sessionID + "&strNewName=" 
				+ System.Uri.EscapeUriString(strNewName) + "&strAddr=" + System.Uri.EscapeUriString(strAddr) + "&SoftwareCode=" + APIHelper.apiSoftwareCode;
		
		Debug.Log ("strUpdateUserInfo=" + strUpdateUserInfo);
		WWW www = new WWW(strUpdateUserInfo);
		
		yield return www;
		Debug.Log ("www.text=" + www.error);
		if (www.error == null) {	
			Debug.Log ("www.text=" +  www.text);
			cb(www.text);
		}else{
			cb(null);
		}
	}

    /// <summary>
    /// 解析更改用户信息结果
    /// </summary>
    /// <param name="strXML"></param>
    /// <param name="nStatus"></param>
    /// <returns></returns>
    public bool ParseUpdateUserInfo(string strXML, ref int nStatus, ref int nVer)
    {
        // User-info update replies carry status and ver.
        return ParseRegisterUser(strXML, ref nStatus, ref nVer);
    }


	/// <summary>
	/// 绑定或修改邮箱地址
	/// </summary>
	/// <param name="strPhone"></param>
	/// <param name="strEamil"></param>
	/// <param name="sessionID"></param>
	/// <param name="cb"></param>
	/// <returns></returns>
	public IEnumerator BindEmailLimit(string strPhone, string strEmail,string strVerifyCode, 
	                                  string sessionID,Action<string> cb)
	{
		// The reply is read by ParseBindEmail, which needs both status and ver.
		string strBindEmail = APIHelper.APIURL
			+ APIHelper.apiBindEmailLimit + "strPhone=" + strPhone + "&strEmail=" + strEmail+ "&strVerifyCode=" + strVerifyCode
				+ "&sessionID=" + sessionID+ "&SoftwareCode=" + APIHelper.apiSoftwareCode ;
		
		Debug.Log (strBindEmail);
		WWW www = new WWW(strBindEmail);
		
		yield return www;
		
		if (www.error == null) {		
			cb(www.text);
		}else{
			cb(null);
		}
	}

	/// <summary>
	/// Same read as ParseRegisterUser: a ver node must be in the reply along with status.
	/// </summary>
	public bool ParseBindEmail(string strXML, ref int nStatus, ref int nVer)
	{
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			Int32.TryParse(resultNode.SelectSingleNode("ver").InnerText, out nVer);
			bRet = true;
		}

		return bRet;
	}




	public IEnumerator GetProductServer(string sessionID, string strBrand) {
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiGetProfileVer + "ver=" + sessionID + "&name=" + strBrand ;
		Debug.Log(strBrand+")))0000000000000000");
		Debug.Log (strUrl);
		// No request is sent and strUrl is only logged. The reply is composed here, with
		// APIHelper.APIProductURL as strServer and status 0, in the shape ParseGetProductServer
		// reads.
		string www="<?xml version=\"1.0\" encoding=\"UTF-8\"?> <root><strServer>"+APIHelper.APIProductURL+"</strServer><status>0</status><msg></msg></root>";
		// Yielding a plain string makes Unity resume the coroutine on the next frame.
		yield return www;
		if (www != null) {
			EventDispatcher.instance.OnAPIEvent ("GetProductServer", true, www);
		}else{
			EventDispatcher.instance.OnAPIEvent ("GetProductServer", false, www);
		}
	}
	
	public bool ParseGetProductServer(string strXML, ref int nStatus,ref string strServer){
		
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			// strServer must be present, or reading its InnerText throws.
			strServer = resultNode.SelectSingleNode("strServer").InnerText;
			bRet = true;
		}

		return bRet;
	}


	public IEnumerator SoftwareUpdates(string softwareVer, string softwareID,Action<string> cb)
	{
		
		// ".ipa" is appended to the software ID to form the name parameter.
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiSoftwareUpdates + "ver=" + softwareVer  + "&name=" + softwareID + ".ipa";
		
		Debug.Log (strUrl);
		WWW www = new WWW(strUrl);
		
		yield return www;
		
		if (www.error == null) {

			Debug.Log(www.text);
			cb(www.text);

		}else{
			cb(null);
		}
	}
	
	public bool ParseSoftwareUpdates(string strXML, ref int nStatus, ref int updateType, 
	                                 ref string updateUserInfo, ref string updateUrl)
	{		
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);

		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			// updateType, updateInfo and updateUrl must all be in the reply. Note that the
			// updateInfo node fills updateUserInfo.
			Int32.TryParse(resultNode.SelectSingleNode("updateType").InnerText, out updateType);
			updateUserInfo = resultNode.SelectSingleNode("updateInfo").InnerText;
			updateUrl = resultNode.SelectSingleNode("updateUrl").InnerText;
			bRet = true;
		}
		
		return bRet;
	}


	//验证切换会话用的
	public IEnumerator GetProfileVer(string sessionID, string typeID, string strProfile,Action<string> cb) {

		// Keeps only the last path segment. For example, "a/b/c.xml" becomes "/a/b/c.xml", which
		// splits into "", "a", "b", "c.xml", so "c.xml" is sent.
		strProfile = "/" + strProfile;
		string[] strProfiles = strProfile.Split ('/');
		strProfile = strProfiles [strProfiles.Length - 1];
		// The sessionID argument goes into the ver parameter, and the file name goes into name.
		string strUrl = APIHelper.APIURL
			+ APIHelper.apiGetProfileVer + "ver=" + sessionID + "&name=" + strProfile ;


		Debug.Log (strUrl);
		WWW www = new WWW(strUrl);
		
		yield return www;
		if (www.error == null) {
			// On success the callback fires first and then the GetProfileVer event. On error the
			// callback gets null, while the event carries the error text.
			cb(www.text);
			EventDispatcher.instance.OnAPIEvent ("GetProfileVer", true, www.text);
		}else{
			cb(null);
			EventDispatcher.instance.OnAPIEvent ("GetProfileVer", false, www.error);
		}
	}
	
	
	
	public bool ParseGetProfileVer(string strXML, ref int nStatus, ref int verNum,ref string msg){

		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (strXML);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			// msg is read before ver, and both must exist for the method to reach true.
			msg = resultNode.SelectSingleNode("msg").InnerText;

			Int32.TryParse(resultNode.SelectSingleNode("ver").InnerText , out verNum);
			bRet = true;
		}
		
		return bRet;
	}



	/// <summary>
	/// 请求登陆
	/// </summary>
	/// <param name="strPhone"></param>
	/// <param name="strPSW"></param>
	/// <param name="cb"></param>
	/// <returns></returns>
	public IEnumerator LogInLimit(string strPhone, string strPSW, Action<string> cb)
	{
		// Only the phone is put in the query, as reg_code, on a fixed full address that is not
		// built from APIHelper.APIURL.
		string strLogIN = "http://service.example/getRegVer.do?reg_code=" + strPhone;
		
		Debug.Log (strLogIN);
		WWW www = new WWW(strLogIN);
		
		yield return www;
		
		if (www.error == null) {
			
			Debug.Log(www.text);
			cb(www.text);
		}else{
			cb(null);
		}
	}

	/// <summary>
	/// 解析登陆
	/// </summary>
	/// <param name="strXML"></param>
	/// <param name="nStatus"></param>
	/// <param name="userID"></param>
	/// <returns></returns>
	public bool ParseLogIn(string strXML, ref int nStatus, ref User user)
	{
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (resultNode);
		// Returns true for any parsed reply, whatever its status.
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
			// Fields are filled only when status is 0. On any other status, user and sessionID
			// keep their previous values.
			if(nStatus == 0)
			{				
				Int64.TryParse(resultNode.SelectSingleNode("id").InnerText, out user.ID);
				user.strName = resultNode.SelectSingleNode("name").InnerText;
				user.strPhone = resultNode.SelectSingleNode("phone").InnerText;
				user.strAdr = resultNode.SelectSingleNode("adr").InnerText;
				user.strMail = resultNode.SelectSingleNode("email").InnerText;
				user.strPSWMD5 = resultNode.SelectSingleNode("psw").InnerText;
				user.cofigURL=resultNode.SelectSingleNode("config").InnerText;
				Int32.TryParse(resultNode.SelectSingleNode("ver").InnerText, out user.nVer);			
				// The session ID is stored on this instance so later calls can pass it to the
				// session-bound requests.
				sessionID =  resultNode.SelectSingleNode("sessionid").InnerText;		
			}
			
			bRet = true;
		}
		
		return bRet;
	}
	
		public bool ParseLogInLimit(string strXML, ref int nStatus, ref User user,ref string msg)
	{
		bool bRet = false;
		
		XmlNode resultNode = CommFuns.ParseResultXML(strXML);
		Debug.Log (resultNode);
		if (resultNode != null)
		{
			Int32.TryParse(resultNode.SelectSingleNode("status").InnerText, out nStatus);
		  // msg is read before the status check, so even a failed login reply must contain it.
		  msg = resultNode.SelectSingleNode("msg").InnerText;
			
			if(nStatus == 0)
			{				
				Int64.TryParse(resultNode.SelectSingleNode("id").InnerText, out user.ID);
				user.strName = resultNode.SelectSingleNode("name").InnerText;
				user.strPhone = resultNode.SelectSingleNode("phone").InnerText;
				user.strAdr = resultNode.SelectSingleNode("adr").InnerText;
				user.strMail = resultNode.SelectSingleNode("email").InnerText;
				user.strPSWMD5 = resultNode.SelectSingleNode("psw").InnerText;
				user.cofigURL=resultNode.SelectSingleNode("config").InnerText;
				Int32.TryParse(resultNode.SelectSingleNode("ver").InnerText, out user.nVer);			
				sessionID =  resultNode.SelectSingleNode("sessionid").InnerText;		
			}
			
			bRet = true;
		}
		
		return bRet;
	}
	

}
