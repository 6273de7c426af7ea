// Stand-in for Unity's engine (UnityEngine): Texture, Texture2D, Sprite and their enums, with PNG/JPEG size reading and a real PNG encoder.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat
	{
		RGB24 = 3,
		RGBA32 = 4,
		ARGB32 = 5,
	}

	public enum TextureWrapMode
	{
		Repeat = 0,
		Clamp = 1,
	}

	public enum SpriteMeshType
	{
		FullRect = 0,
		Tight = 1,
	}

	public class Texture : Object
	{
		internal int widthValue;
		internal int heightValue;

		public int width => widthValue;
		public int height => heightValue;
		public TextureWrapMode wrapMode { get; set; }
	}

	// Sizes are real; pixels are kept only once something reads or writes them (there is no renderer).
	public sealed class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height)
		{
			widthValue = width;
			heightValue = height;
		}

		/// <summary>
		/// The format and mipmap arguments are dropped here, whereas Unity keeps the format.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height)
		{
		}

		Color[] Pixels => pixels ?? (pixels = new Color[Math.Max(0, widthValue * heightValue)]);

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < widthValue && y < heightValue)
				Pixels[y * widthValue + x] = color;
		}

		/// <summary>
		/// Always clamps out-of-range coordinates, whereas Unity clamps or repeats them according
		/// to wrapMode.
		/// </summary>
		public Color GetPixel(int x, int y)
		{
			x = Mathf.Clamp(x, 0, widthValue - 1);
			y = Mathf.Clamp(y, 0, heightValue - 1);
			return widthValue * heightValue == 0 ? new Color(0f, 0f, 0f, 0f) : Pixels[y * widthValue + x];
		}

		public Color32[] GetPixels32()
		{
			var result = new Color32[widthValue * heightValue];
			for (int i = 0; i < result.Length; i++)
				result[i] = Color32.From(Pixels[i]);
			return result;
		}

		public void Apply()
		{
		}

		/// <summary>
		/// Does nothing here, so the texture stays readable even with makeNoLongerReadable set,
		/// which makes later pixel reads fail in Unity.
		/// </summary>
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable)
		{
		}

		// Reads the screen, which nothing draws on: the area reads as opaque black.
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, Color.black);
		}

		// Takes the size from a PNG or JPEG; the pixels are not decoded (they read as clear).
		public bool LoadImage(byte[] data)
		{
			if (!ImageFile.TryGetSize(data, out int w, out int h))
				return false;
			widthValue = w;
			heightValue = h;
			pixels = null;
			return true;
		}

		/// <summary>
		/// Always writes an alpha channel here, whereas Unity leaves it out for RGB24 textures.
		/// </summary>
		public byte[] EncodeToPNG() => ImageFile.EncodePng(widthValue, heightValue, GetPixels32());
	}

	public sealed class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public float pixelsPerUnit { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { texture = texture, rect = rect, pivot = pivot, pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
		}

		/// <summary>
		/// The extrude, mesh type and border arguments are ignored here.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
		{
			return Create(texture, rect, pivot, pixelsPerUnit);
		}
	}

	internal static class ImageFile
	{
		internal static bool TryGetSize(byte[] data, out int width, out int height)
		{
			width = height = 0;
			if (data == null)
				return false;
			// PNG: signature, then the IHDR chunk with big-endian width and height.
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
			{
				width = BigEndian(data, 16);
				height = BigEndian(data, 20);
				return true;
			}
			// JPEG: walk the markers to a start-of-frame one.
			if (data.Length >= 4 && data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length)
				{
					if (data[i] != 0xFF)
						return false;
					byte marker = data[i + 1];
					int length = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						return true;
					}
					i += 2 + length;
				}
			}
			return false;
		}

		static int BigEndian(byte[] d, int i) => (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3];

		// An 8-bit RGBA PNG; Unity's row 0 is the bottom one, a PNG's is the top one.
		internal static byte[] EncodePng(int width, int height, Color32[] pixels)
		{
			var raw = new MemoryStream();
			using (var z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				var row = new byte[1 + width * 4];
				for (int y = height - 1; y >= 0; y--)
				{
					for (int x = 0; x < width; x++)
					{
						Color32 c = pixels[y * width + x];
						row[1 + x * 4] = c.r;
						row[2 + x * 4] = c.g;
						row[3 + x * 4] = c.b;
						row[4 + x * 4] = c.a;
					}
					z.Write(row, 0, row.Length);
				}
			}
			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
			var header = new byte[13];
			WriteBigEndian(header, 0, width);
			WriteBigEndian(header, 4, height);
			header[8] = 8;   // bit depth
			header[9] = 6;   // RGBA
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", raw.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteChunk(Stream s, string type, byte[] data)
		{
			var buffer = new byte[12 + data.Length];
			WriteBigEndian(buffer, 0, data.Length);
			for (int i = 0; i < 4; i++)
				buffer[4 + i] = (byte)type[i];
			Array.Copy(data, 0, buffer, 8, data.Length);
			WriteBigEndian(buffer, 8 + data.Length, (int)Crc32(buffer, 4, 4 + data.Length));
			s.Write(buffer, 0, buffer.Length);
		}

		static void WriteBigEndian(byte[] d, int i, int v)
		{
			d[i] = (byte)(v >> 24);
			d[i + 1] = (byte)(v >> 16);
			d[i + 2] = (byte)(v >> 8);
			d[i + 3] = (byte)v;
		}

		static uint Crc32(byte[] data, int offset, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = offset; i < offset + count; i++)
			{
				crc ^= data[i];
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}
