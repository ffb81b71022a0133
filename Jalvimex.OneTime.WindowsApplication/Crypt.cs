using System;
using System.Security.Cryptography;
using System.Text;

namespace Jalvimex.OneTime.WindowsApplication
{
	/// <summary>
	/// Encrypts text with AES; key and IV are derived from a pass phrase, so the same text and
	/// phrase always give the same result.
	/// </summary>
	public class Crypt
	{
		/// <summary>
		/// Returns the encrypted text as Base64.
		/// </summary>
		/// <param name="text">text to encrypt</param>
		/// <param name="key">pass phrase the key is derived from</param>
		public static string Encrypt(string text, string key)
		{
			using (Rfc2898DeriveBytes derived = new Rfc2898DeriveBytes(key, Encoding.UTF8.GetBytes("Jalvimex.OneTime"), 1000))
			using (Aes aes = Aes.Create())
			{
				aes.Key = derived.GetBytes(32);
				aes.IV = derived.GetBytes(16);
				byte[] plain = Encoding.UTF8.GetBytes(text);
				using (ICryptoTransform encryptor = aes.CreateEncryptor())
					return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
			}
		}
	}
}
