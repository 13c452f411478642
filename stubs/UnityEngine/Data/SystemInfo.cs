// Stand-in for UnityEngine's SystemInfo (engine not available here).
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		// Stable per data folder: a hash of persistentDataPath.
		public static string deviceUniqueIdentifier
		{
			get { return Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Path.GetFullPath(Application.persistentDataPath)))).ToLowerInvariant(); }
		}
	}
}
