/*
 * Exchanges a machine code and two time stamps with native iOS code through GainInfo and SetInfo,
 * and keeps them in APIHelper. GetCheck records a callback object and method name, then asks the
 * native side to reply to this object's GetCheckInfo. GetCheckInfo parses the reply and finally
 * sends the recorded message, so GetCheck must run first.
 */
using UnityEngine;
using System.Runtime.InteropServices;
using FenmeLix;
using System;

public class SafetyControl : MonoBehaviour {

	private const int MachineCodeLength = 128;

	public static GameObject ObjMethod;	//IOS回调函数对象
	public static string strMethodName;	//IOS回调函数方法
	// Use this for initialization
	void Start () {
	
	}

	[DllImport("__Internal")]
	public static extern void GainInfo(string strObjName, string strMethodName);
	[DllImport("__Internal")]
	private static extern void SetInfo(string strIdentifier, string strOpenTime, string strCheckTime);

	public void GetCheckInfo(string value)
	{
		// Expects at least three '&'-separated fields: code, open time and check time. An empty
		// time field leaves the current APIHelper value in place.
		string[] strCheckInfo = value.Split('&');
		// Only a code of exactly 128 characters is accepted; otherwise a fresh random code is
		// generated and isHaveMachineCode is set false.
		if(strCheckInfo[0]!=string.Empty&&strCheckInfo[0].Length==MachineCodeLength){
			APIHelper.isHaveMachineCode = true;
			APIHelper.apiMachineCode = strCheckInfo[0];
		}else{
			APIHelper.isHaveMachineCode = false;
			APIHelper.apiMachineCode = CreatestrIdentifier(MachineCodeLength);
		}
		
		if(strCheckInfo[1]!=string.Empty){
			APIHelper.apiOpenTime = strCheckInfo[1];
		}
		if(strCheckInfo[2]!=string.Empty){
			APIHelper.apiChackTime = strCheckInfo[2];
		}
		ObjMethod.SendMessage(strMethodName);
    }

	public void GetCheck(GameObject obj,string strName)
	{
		ObjMethod = obj;
		strMethodName = strName;
		GainInfo(gameObject.name,"GetCheckInfo");
		Debug.Log("strIdentifier=" + APIHelper.apiMachineCode+" strOpenTime=" + APIHelper.apiOpenTime + " strCheckTime=" + APIHelper.apiChackTime);
	}

	public void SetIdentifier()
	{
		SetInfo(APIHelper.apiMachineCode, string.Empty, string.Empty);
	}

	public void SetOpenTime()
	{
		// Each setter fills one field and passes the other two as empty strings.
		SetInfo(string.Empty, DateTime.Now.ToString(), string.Empty);
	}

	public void SetCheckTime()
	{
		SetInfo(string.Empty, string.Empty, DateTime.Now.ToString());
	}

	public string CreatestrIdentifier(int num)
	{
		string partten = ",";
		char[] parttens = partten.ToCharArray();
		string numStr = "1,2,3,4,5,6,7,8,9,0,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z";
		string[] Numss = numStr.Split(parttens, numStr.Length);
		Debug.Log("///++++" + parttens);
		string strRandom = string.Empty;
		// Rejection sampling: there are 36 symbols, so limit = 256 − 256 % 36 = 252. Bytes 252–255
		// are redrawn, and each symbol maps from exactly 7 byte values.
		int limit = 256 - 256 % Numss.Length;
		byte[] buffer = new byte[1];
		using (System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
		{
			for (int i = 0; i < num; i++)
			{
				do
				{
					rng.GetBytes(buffer);
				} while (buffer[0] >= limit);
				strRandom += Numss[buffer[0] % Numss.Length];
			}
		}
		Debug.Log("strRandom=  " + strRandom);
		return strRandom;
	}
}
