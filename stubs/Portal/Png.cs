// The Portal's pictures: a plain PNG encoder (no picture library is at hand) and the captcha
// image, whose digits are drawn from a small 3x5 font.
using System;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace StandIn.Portal
{
	static class Png
	{
		static readonly uint[] crcTable = MakeCrcTable();

		/// <summary>
		/// An RGB picture of w x h, each pixel from pixel(x, y).
		/// </summary>
		public static byte[] Encode(int w, int h, Func<int, int, (byte r, byte g, byte b)> pixel)
		{
			var raw = new MemoryStream();
			for (int y = 0; y < h; y++)
			{
				raw.WriteByte(0);
				for (int x = 0; x < w; x++)
				{
					var (r, g, b) = pixel(x, y);
					raw.WriteByte(r);
					raw.WriteByte(g);
					raw.WriteByte(b);
				}
			}
			var packed = new MemoryStream();
			using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true))
			{
				raw.Position = 0;
				raw.CopyTo(z);
			}

			var png = new MemoryStream();
			png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A });
			var header = new byte[13];
			WriteBigEndian(header, 0, (uint)w);
			WriteBigEndian(header, 4, (uint)h);
			header[8] = 8;
			header[9] = 2;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", packed.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static readonly string[] digits =
		{
			"111101101101111", "010110010010111", "111001111100111", "111001111001111", "101101111001001",
			"111100111001111", "111100111101111", "111001010010010", "111101111101111", "111101111001111",
		};

		/// <summary>
		/// The captcha's digits, drawn large on a light background with a few noise lines.
		/// </summary>
		public static byte[] Captcha(string code, int seed)
		{
			const int scale = 6, margin = 8;
			int w = margin * 2 + code.Length * 4 * scale, h = margin * 2 + 5 * scale;
			var random = new Random(seed);
			var lines = new (int y0, int y1)[3];
			for (int i = 0; i < lines.Length; i++)
				lines[i] = (random.Next(h), random.Next(h));
			return Encode(w, h, (x, y) =>
			{
				foreach (var (y0, y1) in lines)
				{
					if (Math.Abs(y0 + (y1 - y0) * x / w - y) == 0)
						return (150, 150, 150);
				}
				int cx = x - margin, cy = y - margin;
				if (cx >= 0 && cy >= 0 && cy < 5 * scale && cx / (4 * scale) < code.Length)
				{
					int column = cx % (4 * scale) / scale, row = cy / scale;
					if (column < 3 && digits[code[cx / (4 * scale)] - '0'][row * 3 + column] == '1')
						return (40, 40, 120);
				}
				return (235, 235, 225);
			});
		}

		static void Chunk(Stream s, string type, byte[] data)
		{
			var length = new byte[4];
			WriteBigEndian(length, 0, (uint)data.Length);
			s.Write(length);
			var typeAndData = new byte[4 + data.Length];
			Encoding.ASCII.GetBytes(type).CopyTo(typeAndData, 0);
			data.CopyTo(typeAndData, 4);
			s.Write(typeAndData);
			var crc = new byte[4];
			WriteBigEndian(crc, 0, Crc(typeAndData));
			s.Write(crc);
		}

		static void WriteBigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint Crc(byte[] data)
		{
			uint c = 0xFFFFFFFF;
			foreach (var b in data)
				c = crcTable[(c ^ b) & 0xFF] ^ (c >> 8);
			return c ^ 0xFFFFFFFF;
		}

		static uint[] MakeCrcTable()
		{
			var table = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
					c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
				table[n] = c;
			}
			return table;
		}
	}
}
