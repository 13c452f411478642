// Stand-in for UnityEngine's Screen (engine not available here): a fixed landscape phone screen.
using System;

namespace UnityEngine
{
	public static class Screen
	{
		static int s_Width = 1920;
		static int s_Height = 1080;

		public static int width { get { return s_Width; } }
		public static int height { get { return s_Height; } }
		public static float dpi { get { return 320f; } }
	}
}
