/*
 * Encrypts a UTF-8 string with AES in CBC mode with PKCS7 padding and returns Base64 text, and
 * reverses that. Both methods must share the key and the all-zero IV for a round trip to work.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class AES256Cipher
{
	public static string AES_encrypt(string Input, string key = "KEY_PLACEHOLDER_0000000000000000")
	{
		RijndaelManaged oRijndael = new RijndaelManaged();
		oRijndael.KeySize = 256;
		oRijndael.BlockSize = 128;
		oRijndael.Mode = CipherMode.CBC;
		oRijndael.Padding = PaddingMode.PKCS7;

		// The key string is used as raw UTF-8 bytes, so it must encode to 16, 24 or 32 bytes or
		// the Key setter throws; 32 bytes matches the 256-bit KeySize set above.
		oRijndael.Key = System.Text.Encoding.UTF8.GetBytes(key);
		oRijndael.IV = new byte[16];

		ICryptoTransform encryptor = oRijndael.CreateEncryptor(oRijndael.Key, oRijndael.IV);
		byte[] xBuff = null;
		using (MemoryStream msEncrypt = new MemoryStream())
		{
			using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write))
			{
				byte[] xXml = System.Text.Encoding.UTF8.GetBytes(Input);
				csEncrypt.Write(xXml, 0, xXml.Length);
			}
			// ToArray runs after the CryptoStream is disposed, because disposal writes the final
			// padded block; reading it earlier would miss that block.
			xBuff = msEncrypt.ToArray();

		}

		String Output = Convert.ToBase64String(xBuff);
		return Output;
	}


	public static string AES_decrypt(string Input, string key = "KEY_PLACEHOLDER_0000000000000000")
	{
    RijndaelManaged oRijndael = new RijndaelManaged();
    oRijndael.KeySize = 256;
    oRijndael.BlockSize = 128;
    oRijndael.Mode = CipherMode.CBC;
    oRijndael.Padding = PaddingMode.PKCS7;

    oRijndael.Key = System.Text.Encoding.UTF8.GetBytes(key);
    oRijndael.IV = new byte[16];

    ICryptoTransform decryptor = oRijndael.CreateDecryptor();
		byte[] xBuff = null;
		using (MemoryStream msDecrypt = new MemoryStream())
		{
			using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Write))
			{
				// Input that is not Base64 throws FormatException here; a wrong key or damaged
				// ciphertext usually fails with CryptographicException when the stream is disposed
				// and the padding is checked.
				byte[] xXml = Convert.FromBase64String(Input);
				csDecrypt.Write(xXml, 0, xXml.Length);
			}
			xBuff = msDecrypt.ToArray();
		}

    String Output = System.Text.Encoding.UTF8.GetString(xBuff);
    return Output;
	}
}
