/*
 * Encrypts bytes to a Base64 string and decrypts such a string back to bytes with Rijndael in CBC
 * mode, using 256-bit blocks and keys and PKCS7 padding. Both methods set up the cipher the same
 * way, so output from EnCrypt decrypts only when the same key and iv strings are passed.
 */
using UnityEngine;
using System.IO;
using System.Text;
using System.Security.Cryptography;


public class SGAES
{
	public SGAES ()
	{
	}
	
	public static string EnCrypt(string key, string iv, byte[] text)
	{
		RijndaelManaged rijndaelCipher = new RijndaelManaged();
		rijndaelCipher.BlockSize = 256;
		rijndaelCipher.KeySize = 256;
		rijndaelCipher.Padding = PaddingMode.PKCS7;
		rijndaelCipher.Mode = CipherMode.CBC;
		// Key and iv are used as their UTF-8 bytes, so each must encode to exactly 32 bytes to
		// match the 256-bit sizes.
		rijndaelCipher.Key = Encoding.UTF8.GetBytes(key); 
		rijndaelCipher.IV = Encoding.UTF8.GetBytes(iv); 
		
		//Encrypt
		ICryptoTransform transform = rijndaelCipher.CreateEncryptor();
		MemoryStream encryptoStream = new MemoryStream();
		
		CryptoStream cryptStream = new CryptoStream(encryptoStream, transform, CryptoStreamMode.Write);
		cryptStream.Write(text,0,text.Length );
		cryptStream.FlushFinalBlock();
		
		byte[] cryptBytes = encryptoStream.ToArray();
		return System.Convert.ToBase64String (cryptBytes);
	}
	
	public static byte[] Decrypt(string key, string iv, string cryptText)
	{
		RijndaelManaged rijndaelCipher = new RijndaelManaged();
		rijndaelCipher.BlockSize = 256;
		rijndaelCipher.KeySize = 256;
		rijndaelCipher.Padding = PaddingMode.PKCS7;
		rijndaelCipher.Mode = CipherMode.CBC;
		rijndaelCipher.Key = Encoding.UTF8.GetBytes(key); 
		rijndaelCipher.IV = Encoding.UTF8.GetBytes(iv); 
		
		ICryptoTransform transform = rijndaelCipher.CreateDecryptor();
		
		byte[] cryptBytes = System.Convert.FromBase64String(cryptText);
		// Sized to the ciphertext, which is at least as long as the plaintext, then cut to the bytes
		// that Read filled.
		byte[] bytes = new byte[cryptBytes.Length];
		
		MemoryStream encryptedStream = new MemoryStream(cryptBytes);
		CryptoStream decryptStream = new CryptoStream(encryptedStream, transform, CryptoStreamMode.Read);
		
		int length = 0;
		int read;
		// Read can return fewer bytes than asked for, so it loops until Read returns 0 and keeps a
		// running total.
		while ((read = decryptStream.Read(bytes, length, bytes.Length - length)) > 0) {
			length += read;
		}
		System.Array.Resize(ref bytes, length);
		return bytes;
	}
	
}
