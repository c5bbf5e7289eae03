/*
 * Encrypts and decrypts strings with AES using a fixed key and IV, both derived by SHA-256 from
 * SECRET, and carries the ciphertext as Base64. SHA1 turns a text into lowercase hex.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// 保存データの暗号化 (AES) とキーのハッシュ (SHA1)
/// </summary>
public static class Encryptor
{
	private const string SECRET = "jp.ne.talratro.games.hsg";

	/// <summary>
	/// 32 bytes gives an AES-256 key; the IV takes 16, the AES block size.
	/// </summary>
	private static readonly byte[] KEY = Hash(SECRET + "/key", 32);
	private static readonly byte[] IV = Hash(SECRET + "/iv", 16);

	private static byte[] Hash(string text, int length)
	{
		byte[] hash = System.Security.Cryptography.SHA256.HashData(Encoding.UTF8.GetBytes(text));
		// SHA-256 yields 32 bytes, so the key keeps the whole digest and the IV keeps its first 16
		// bytes.
		Array.Resize(ref hash, length);
		return hash;
	}

	public static string SHA1(string text)
	{
		byte[] hash = System.Security.Cryptography.SHA1.HashData(Encoding.UTF8.GetBytes(text));
		// This gives 40 lowercase hex characters.
		return Convert.ToHexString(hash).ToLowerInvariant();
	}

	public static string EncryptStringToBase64(string plainText)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] data = Encoding.UTF8.GetBytes(plainText);
			byte[] encrypted = aes.CreateEncryptor(KEY, IV).TransformFinalBlock(data, 0, data.Length);
			return Convert.ToBase64String(encrypted);
		}
	}

	/// <summary>
	/// Takes Base64 ciphertext and returns the plaintext. Input that is not valid Base64 throws
	/// FormatException.
	/// </summary>
	public static string DecryptStringToBase64(string cipherText)
	{
		using (Aes aes = Aes.Create())
		{
			byte[] data = Convert.FromBase64String(cipherText);
			byte[] decrypted = aes.CreateDecryptor(KEY, IV).TransformFinalBlock(data, 0, data.Length);
			return Encoding.UTF8.GetString(decrypted);
		}
	}
}
