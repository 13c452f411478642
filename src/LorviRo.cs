using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The stable hash that names save files and their keys.
/// </summary>
public static class LorviRo
{
	public static string GetHash(string s)
	{
		byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(s));
		StringBuilder builder = new StringBuilder(hash.Length * 2);
		for (int i = 0; i < hash.Length; i++)
		{
			builder.Append(hash[i].ToString("x2"));
		}
		return builder.ToString();
	}
}
