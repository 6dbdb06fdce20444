using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// J9Crypt is the string cipher shared with the game server: AES (CBC, PKCS7) over UTF-8 text,
/// Base64 out, with this project's fixed key and IV, so the same text always gives the same output.
/// </summary>
public static class J9Crypt
{
	private static readonly byte[] pKey_ = SHA256.HashData(Encoding.UTF8.GetBytes("J9Aqua.J9Crypt.key"));
	private static readonly byte[] pIV_ = MD5.HashData(Encoding.UTF8.GetBytes("J9Aqua.J9Crypt.iv"));

	public static string EncryptAES(string sText)
	{
		using (Aes pAes = Aes.Create())
		{
			pAes.Key = pKey_;
			return Convert.ToBase64String(pAes.EncryptCbc(Encoding.UTF8.GetBytes(sText), pIV_));
		}
	}

	public static string DecryptAES(string sBase64)
	{
		using (Aes pAes = Aes.Create())
		{
			pAes.Key = pKey_;
			return Encoding.UTF8.GetString(pAes.DecryptCbc(Convert.FromBase64String(sBase64), pIV_));
		}
	}
}
