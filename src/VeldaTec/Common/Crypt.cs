/*
 * Turns strings into Base64 DES ciphertext and back, using a caller-supplied key with the fixed
 * Keys bytes as the IV. It also builds 32-character hex MD5 digests and compares them. EncryptDES,
 * DecryptDES and MD5Hash catch their own failures and return their input unchanged, so a failed
 * call still returns an ordinary string.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using UnityEngine;
namespace VeldaTec.Common
{
    /// 加密
    /// 解密
    public class Crypt
    {
        /// <summary>
        /// Used as the IV by both EncryptDES and DecryptDES, so text encrypted here only decrypts
        /// with these same bytes.
        /// </summary>
        private static byte[] Keys = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        /// DES加密字符串
        /// 待加密的字符串
        /// 加密成功返回加密后的字符串，失败返回源串
        public static string EncryptDES(string encryptString, byte[] rgbKey)
        {
            try
            {
                // DES needs an 8-byte key; any other length throws and falls into the catch.
                // DESCryptoServiceProvider defaults to CBC mode with PKCS7 padding, so 5 UTF-8
                // bytes become one 8-byte block, which is 12 Base64 characters.
                byte[] rgbIV = Keys;
                byte[] inputByteArray = Encoding.UTF8.GetBytes(encryptString);
                DESCryptoServiceProvider dCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, dCSP.CreateEncryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                // Writes the final padded block; without this call the last block would be missing
                // from mStream.
                cStream.FlushFinalBlock();
                return Convert.ToBase64String(mStream.ToArray());
            }
            catch
            {
                return encryptString;
            }
        }
        /// DES解密字符串
        /// 待解密的字符串
        /// 解密成功返回解密后的字符串，失败返源串
        public static string DecryptDES(string decryptString, byte[] rgbKey)
        {
            try
            {
                byte[] rgbIV = Keys;
                // Input that is not Base64, or a wrong key that breaks the padding, throws, and
                // the input is returned as is.
                byte[] inputByteArray = Convert.FromBase64String(decryptString);
                DESCryptoServiceProvider DCSP = new DESCryptoServiceProvider();
                MemoryStream mStream = new MemoryStream();
                CryptoStream cStream = new CryptoStream(mStream, DCSP.CreateDecryptor(rgbKey, rgbIV), CryptoStreamMode.Write);
                cStream.Write(inputByteArray, 0, inputByteArray.Length);
                cStream.FlushFinalBlock();
                return Encoding.UTF8.GetString(mStream.ToArray());
            }
            catch
            {
                return decryptString;
            }
        }
        /// MD5加密处理
        /// 等待加密的字符串
        /// MD5加密后的32位串
        public static string MD5Hash(string decryptString)
        {
            try
            {
                //获取要加密的字段，并转化为Byte[]数组
                UTF8Encoding utf8 = new UTF8Encoding();
                byte[] byteText = utf8.GetBytes(decryptString);
                //建立加密服务
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                byte[] md5Data = md5.ComputeHash(byteText);
                string strReturn = "";
                for (int i = 0; i < md5Data.Length; i++)
                {
                    // Each byte becomes two lowercase hex digits. PadLeft keeps byte 0x0a as "0a"
                    // instead of "a", giving 32 characters for the 16-byte digest.
                    strReturn += Convert.ToString(md5Data[i], 16).PadLeft(2, '0');
                }
                return strReturn.PadLeft(32, '0');
            }
            catch (Exception exception)
            {
                Debug.Log(exception);
                return decryptString;
            }
        }
        /// 验证加密后的MD5字符串: 用原始的字符串和处理后的字符串比较
        /// 原始的字符串
        /// MD5加密后的32位串
        /// 比较结果
        public static bool VerifyMd5Hash(string input, string hash)
        {
            string hashOfInput = MD5Hash(input);
            // Ignoring case lets an uppercase hex hash match MD5Hash's lowercase output.
            StringComparer comparer = StringComparer.OrdinalIgnoreCase;
            if (0 == comparer.Compare(hashOfInput, hash))
            {
                return true;
            }
            else
            {
                return false;
            }
        }



    }
}
