// Stand-in for the engine's Texture2D: keeps its size; LoadImage reads the size from PNG or JPEG data.
namespace UnityEngine
{
	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain, bool linear = false) { this.width = width; this.height = height; }

		public bool LoadImage(byte[] data)
		{
			if (data.Length > 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16, 4);
				height = BigEndian(data, 20, 4);
				return true;
			}
			// JPEG: walk the segments to the start-of-frame marker (C0..CF but C4, C8, CC).
			for (int i = 2; data.Length > 1 && data[0] == 0xFF && data[1] == 0xD8 && i + 9 < data.Length; )
			{
				if (data[i] != 0xFF) return false;
				byte m = data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					height = BigEndian(data, i + 5, 2);
					width = BigEndian(data, i + 7, 2);
					return true;
				}
				i += 2 + BigEndian(data, i + 2, 2);
			}
			return false;
		}

		static int BigEndian(byte[] b, int at, int count)
		{
			int v = 0;
			for (int i = 0; i < count; i++) v = (v << 8) | b[at + i];
			return v;
		}
	}
}
