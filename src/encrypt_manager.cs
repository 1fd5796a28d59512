/*
 * Writes base64 of a 32-byte HMAC-SHA256 tag, then a random 16-byte IV, then the AES-CBC
 * ciphertext; decrypt reads that layout back, checking the tag over IV plus ciphertext before any
 * decryption.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;

/// <summary>
/// Encrypts the text of Storable.txt: AES with the app's key, a random IV and an HMAC, in base64.
/// A damaged text makes decrypt throw.
/// </summary>
public class encrypt_manager {

	private static encrypt_manager instance = null;
	/// <summary>
	/// Two 32-byte keys, each the SHA-256 of a fixed string, so AES-256 and the MAC use different
	/// keys.
	/// </summary>
	private static readonly byte[] key = SHA256.HashData(Encoding.UTF8.GetBytes("com.elravex.touristic/storable"));
	private static readonly byte[] mac_key = SHA256.HashData(Encoding.UTF8.GetBytes("com.elravex.touristic/storable-mac"));

	public static encrypt_manager get_instance()
	{
		if(instance == null){
			instance = new encrypt_manager();
		}
		return instance;
	}

	public string encrypt(string text)
	{
		using(Aes aes = Aes.Create()){
			aes.Key = key;
			aes.GenerateIV();
			byte[] cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(text), aes.IV);
			byte[] body = new byte[aes.IV.Length + cipher.Length];
			aes.IV.CopyTo(body, 0);
			cipher.CopyTo(body, aes.IV.Length);
			byte[] mac = HMACSHA256.HashData(mac_key, body);
			byte[] result = new byte[mac.Length + body.Length];
			mac.CopyTo(result, 0);
			body.CopyTo(result, mac.Length);
			return Convert.ToBase64String(result);
		}
	}

	public string decrypt(string text)
	{
		byte[] data = Convert.FromBase64String(text.Trim());
		// 32 tag bytes, 16 IV bytes and at least one 16-byte block, since CBC padding turns even
		// empty text into one block.
		if(data.Length < 32 + 16 + 16){
			throw new CryptographicException("storable too short");
		}
		byte[] body = new byte[data.Length - 32];
		Array.Copy(data, 32, body, 0, body.Length);
		byte[] mac = HMACSHA256.HashData(mac_key, body);
		// The tag is checked before DecryptCbc runs, so a changed byte throws here and never
		// reaches the decryption.
		if(!CryptographicOperations.FixedTimeEquals(mac, new ReadOnlySpan<byte>(data, 0, 32))){
			throw new CryptographicException("storable damaged");
		}
		using(Aes aes = Aes.Create()){
			aes.Key = key;
			byte[] iv = new byte[16];
			Array.Copy(body, 0, iv, 0, 16);
			byte[] plain = aes.DecryptCbc(new ReadOnlySpan<byte>(body, 16, body.Length - 16), iv);
			return Encoding.UTF8.GetString(plain);
		}
	}
}
