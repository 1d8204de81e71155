using System.Security.Cryptography;
using System.Text;

public class MD5Util
{
	// Lowercase hex MD5 of the string's UTF-8 bytes; the hi-score server checks posts with it
	public static string encrypt(string strToEncrypt)
	{
		// 16 hash bytes become 32 hex characters; "x2" pads each byte, so 10 becomes "0a".
		byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));

		StringBuilder hashString = new StringBuilder();
		for (int i = 0; i < hashBytes.Length; i++)
		{
			hashString.Append(hashBytes[i].ToString("x2"));
		}
		return hashString.ToString();
	}
}
