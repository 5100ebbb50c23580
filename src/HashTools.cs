using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashes that turn a text into a stable identifier, e.g. a deck's GUID from its name.
/// </summary>
public static class HashTools
{
	/// <summary>
	/// The 16-byte MD5 digest of the text's UTF-8 bytes.
	/// </summary>
	public static byte[] MD5(string text)
	{
		return System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));
	}
}
