using UnityEngine;

namespace Beldero.Utils
{
	/// <summary>
	/// Example: 254 dpi gives 100 pixels per cm. An unknown dpi of 0 gives 0.
	/// </summary>
	public static class PlatformUtils
	{
		// screen pixels per centimetre
		public static float PixelsPerCm { get { return Screen.dpi / 2.54f; } }
	}
}
