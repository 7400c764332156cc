// Stand-in for Unity's Texture2D (engine stand-in): real pixels (row 0 at the bottom) with raw data in RGBA32, ARGB32 and RGBA4444.
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        static Texture2D _whiteTexture;

        Color32[] _pixels;

        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
        {
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
            format = textureFormat;
            _pixels = new Color32[width * height];
        }

        public TextureFormat format { get; private set; }

        public static Texture2D whiteTexture
        {
            get
            {
                if (_whiteTexture == null)
                {
                    _whiteTexture = new Texture2D(4, 4, TextureFormat.RGBA32, false);
                    _whiteTexture.name = "UnityWhite";
                    var white = new Color32[16];
                    for (int i = 0; i < white.Length; i++) white[i] = new Color32(255, 255, 255, 255);
                    _whiteTexture.SetPixels32(white);
                }
                return _whiteTexture;
            }
        }

        public void SetPixels32(Color32[] colors)
        {
            // Extra colors are ignored here; Unity rejects an array whose length is not width *
            // height.
            for (int i = 0; i < _pixels.Length; i++) _pixels[i] = Stored(colors[i]);
        }

        public Color32[] GetPixels32()
        {
            return (Color32[])_pixels.Clone();
        }

        // Uploads to the GPU in Unity; the pixels here are already where they are read from.
        public void Apply(bool updateMipmaps = true, bool makeNoLongerReadable = false)
        {
        }

        // Reads the active render target; nothing is ever drawn, so the rectangle reads back cleared.
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            int w = (int)source.width, h = (int)source.height;
            for (int y = destY; y < destY + h; y++)
            {
                for (int x = destX; x < destX + w; x++)
                {
                    _pixels[y * width + x] = new Color32(0, 0, 0, 0);
                }
            }
        }

        // The top level's bytes, row 0 first (mip levels are not kept).
        public void LoadRawTextureData(byte[] data)
        {
            int bpp = format == TextureFormat.RGBA4444 ? 2 : 4;
            for (int i = 0; i < _pixels.Length; i++)
            {
                int o = i * bpp;
                // Any format but RGBA32 and ARGB32 is read as RGBA4444 here; Unity reads each by
                // its own layout.
                switch (format)
                {
                    case TextureFormat.RGBA32:
                        _pixels[i] = new Color32(data[o], data[o + 1], data[o + 2], data[o + 3]);
                        break;
                    case TextureFormat.ARGB32:
                        _pixels[i] = new Color32(data[o + 1], data[o + 2], data[o + 3], data[o]);
                        break;
                    default: // RGBA4444: a little-endian 16-bit word, R in the high nibble
                        int v = data[o] | (data[o + 1] << 8);
                        _pixels[i] = new Color32(
                            (byte)(((v >> 12) & 15) * 17),
                            (byte)(((v >> 8) & 15) * 17),
                            (byte)(((v >> 4) & 15) * 17),
                            (byte)((v & 15) * 17));
                        break;
                }
            }
        }

        static int To4(byte v)
        {
            return (v * 15 + 127) / 255;
        }

        // A pixel as the texture's format holds it.
        Color32 Stored(Color32 c)
        {
            if (format != TextureFormat.RGBA4444) return c;
            return new Color32((byte)(To4(c.r) * 17), (byte)(To4(c.g) * 17), (byte)(To4(c.b) * 17), (byte)(To4(c.a) * 17));
        }
    }
}
