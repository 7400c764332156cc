namespace Beldero.Utils
{
	// A palette of evenly spaced levels per channel (r, g, b, a), as a texture format stores them.
	public class Color32Palette
	{
		public static readonly Color32Palette RGBA4444 = new Color32Palette( 4, 4, 4, 4 );

		readonly int[] levels;

		public Color32Palette( int bits_r, int bits_g, int bits_b, int bits_a )
		{
			levels = new int[] { (1<<bits_r)-1, (1<<bits_g)-1, (1<<bits_b)-1, (1<<bits_a)-1 };
		}

		// nearest level of the channel (0 r, 1 g, 2 b, 3 a) to the value, clamped to 0..255
		public int Nearest( int value, int channel )
		{
			if(value <= 0) return 0;
			if(value >= 255) return 255;
			int n = levels[channel];
			int level = (value * n + 127) / 255;
			return level * 255 / n;
		}
	}
}
