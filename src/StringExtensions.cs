using UnityEngine;

public static class StringExtensions
{
	public static string UnescapeXML (this string s)
	{
		if (string.IsNullOrEmpty (s)) {
			return s;
		}

		string returnValue = s;

		returnValue = returnValue.Replace ("&apos;", "'");
		returnValue = returnValue.Replace ("&quot;", "\"");
		returnValue = returnValue.Replace ("&gt;", ">");
		returnValue = returnValue.Replace ("&lt;", "<");
		// &amp; is replaced last so "&amp;lt;" becomes "&lt;" rather than "<".
		returnValue = returnValue.Replace ("&amp;", "&");

		return returnValue;
	}
}
