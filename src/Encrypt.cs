/*
 * String and byte overloads all lead to one encrypt routine and one decrypt routine. Each builds a
 * Rijndael cipher with a 256-bit key and block, ECB mode and PKCS7 padding, and takes the key and
 * IV as the UTF-8 bytes of the given strings. String results are Base64 of the cipher bytes, and
 * decrypted text is read back as UTF-8, so a value round-trips only with the same key and IV
 * strings. A stream variant returns a lazy reader. A repeating-key XOR routine decodes the files
 * that the loader thread selects by extension.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

public class Encrypt
{
	public static string EncryptRJ256(string prm_key, string prm_iv, string text_to_encrypt)
	{
		return EncryptRJ256(prm_key,prm_iv,System.Text.Encoding.UTF8.GetBytes(text_to_encrypt));
	}
	public static string EncryptRJ256(string prm_key, string prm_iv, byte[] byte_to_encrypt)
	{
		return System.Convert.ToBase64String(EncryptRJ256ToByte(prm_key, prm_iv, byte_to_encrypt));
	}
	
	public static byte[] EncryptRJ256ToByte(string prm_key,string prm_iv ,string text_to_encrypt)
	{
		return EncryptRJ256ToByte(prm_key, prm_iv, System.Text.Encoding.UTF8.GetBytes(text_to_encrypt));
	}
	
	public static byte[] EncryptRJ256ToByte(string prm_key, string prm_iv, byte[] byte_to_encrypt)
	{
		RijndaelManaged RijndaelCipher = new RijndaelManaged();
		
		RijndaelCipher.Padding = PaddingMode.PKCS7;
		RijndaelCipher.Mode = CipherMode.ECB;
		// The key string must encode to 16, 24 or 32 UTF-8 bytes, the Rijndael key sizes
		// CreateEncryptor accepts. Multi-byte characters count by their encoded length.
		RijndaelCipher.KeySize = 256;
		RijndaelCipher.BlockSize = 256;
		// > 注意 System.Text.Encoding.UTF8：スプレッドシート上作るためUTF-8指定

		byte[] Key = new byte[0];
		byte[] IV = new byte[0];
		
		Key = System.Text.Encoding.UTF8.GetBytes(prm_key);
		IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

		ICryptoTransform Encryptor = RijndaelCipher.CreateEncryptor(Key, IV);
		MemoryStream memoryStream = new MemoryStream();
		CryptoStream cryptoStream = new CryptoStream(memoryStream, Encryptor, CryptoStreamMode.Write);
		byte[] byte_to;
		byte[] encryptedData;
		//書き込み処理に入る
		byte_to = byte_to_encrypt;
		cryptoStream.Write(byte_to, 0, byte_to.Length);
		// FlushFinalBlock writes the PKCS7-padded last block, so the output is rounded up to a
		// multiple of 32 bytes. For example, 40 input bytes become 64, and 64 input bytes become
		// 96 because a full padding block is added.
		cryptoStream.FlushFinalBlock();
		encryptedData = memoryStream.ToArray();
		return encryptedData;
		
	}
	
	
	public static string DecryptRJ256(string prm_key,string prm_iv, string prm_text_to_decrypt)
	{
		
		return DecryptRJ256(prm_key, prm_iv, Convert.FromBase64String(prm_text_to_decrypt));
	}
	
	public static string DecryptRJ256(string prm_key, string prm_iv, byte[] prm_byte_to_decrypt)
	{
		return System.Text.Encoding.UTF8.GetString(DecryptRJ256ToByte(prm_key, prm_iv, prm_byte_to_decrypt));
	}
	
	
	public static byte[] DecryptRJ256ToByte(string prm_key,string prm_iv, string prm_text_to_decrypt)
	{
		return DecryptRJ256ToByte(prm_key, prm_iv, Convert.FromBase64String(prm_text_to_decrypt));
	}
	public static byte[] DecryptRJ256ToByte(string prm_key, string prm_iv, byte[] prm_byte_to_decrypt)
	{

		RijndaelManaged RijndaelCipher = new RijndaelManaged();

		RijndaelCipher.Padding = PaddingMode.PKCS7;
		RijndaelCipher.Mode = CipherMode.ECB;
		RijndaelCipher.KeySize = 256;
		RijndaelCipher.BlockSize = 256;
		// > 注意 System.Text.Encoding.UTF8：スプレッドシート上作るためUTF-8指定

		byte[] Key = new byte[0];
		byte[] IV = new byte[0];

		Key = System.Text.Encoding.UTF8.GetBytes(prm_key);
		IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

		ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(Key, IV);
		byte[] byte_to = prm_byte_to_decrypt;

		// Removing padding only shortens data, so a buffer the size of the ciphertext always fits.
		// The loop reads until the stream ends, and Resize trims to the real count: 64 cipher
		// bytes holding 40 plaintext bytes end with total 40.
		byte[] decryptedData = new byte[byte_to.Length];

		MemoryStream memoryStream = new MemoryStream(byte_to);
		CryptoStream cryptoStreamDecryptor = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

		int total = 0;
		int read;
		while (total < decryptedData.Length && (read = cryptoStreamDecryptor.Read(decryptedData, total, decryptedData.Length - total)) > 0)
		{
			total += read;
		}
		Array.Resize(ref decryptedData, total);

		return decryptedData;

	}
	
	public static StreamReader DecryptRJ256Stream(string prm_key, string prm_iv, string prm_text_to_decrypt)
	{
		string text_to_decrypt = prm_text_to_decrypt;
		
		RijndaelManaged RijndaelCipher = new RijndaelManaged();

		RijndaelCipher.Padding = PaddingMode.PKCS7;
		RijndaelCipher.Mode = CipherMode.ECB;
		RijndaelCipher.KeySize = 256;
		RijndaelCipher.BlockSize = 256;
		// > 注意 System.Text.Encoding.UTF8：スプレッドシート上作るためUTF-8指定

		byte[] Key = new byte[0];
		byte[] IV = new byte[0];
		
		Key = System.Text.Encoding.UTF8.GetBytes(prm_key);
		IV = System.Text.Encoding.UTF8.GetBytes(prm_iv);

		ICryptoTransform Decryptor = RijndaelCipher.CreateDecryptor(Key, IV);
		byte[] byte_to = System.Convert.FromBase64String(text_to_decrypt);

		MemoryStream memoryStream = new MemoryStream(byte_to);
		CryptoStream cryptoStreamDecryptor = new CryptoStream(memoryStream, Decryptor, CryptoStreamMode.Read);

		// Decryption happens as the caller reads, using StreamReader's default UTF-8 decoding. The
		// caller owns the returned reader and must close it.
		StreamReader crypStreamReader = new StreamReader(cryptoStreamDecryptor);

		return crypStreamReader;
	}



	/// Byte型 スコアローダー デコード処理
	public static byte[] DecryptType2(byte[] byte_to_encrypt)
	{
		// XORs the array in place with the key bytes and returns that same array. XOR undoes
		// itself, so one routine both encodes and decodes. After each full pass of the key, i
		// jumps 128 plus the loop step. With a 16-byte key, bytes 0–15 are changed, 16–143 are
		// left as is, and XOR resumes at 144.
		byte[] bytesKey = System.Text.Encoding.UTF8.GetBytes(GameDefine.ENC_KEY2);

		int pcnt = 0;
		int skip = 128;
		for( int i = 0; i < byte_to_encrypt.Length; i++)
		{
			byte_to_encrypt[i] = (byte)(byte_to_encrypt[i] ^ bytesKey[pcnt]);
			if( pcnt >= bytesKey.Length -1){
				pcnt = 0;
				i += skip;
			}
			else{
				pcnt++;
			}
		}

		return byte_to_encrypt;
	}



}
