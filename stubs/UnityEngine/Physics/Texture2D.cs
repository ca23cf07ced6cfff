// Stand-in for Unity's engine (UnityEngine.Texture2D): a texture holding real pixels in Unity's default
// RGBA32 format (each channel stored as a byte, so a colour read back is the stored one rounded to
// n/255). Pixel (0, 0) is the bottom-left; coordinates outside the texture wrap around (Unity's default
// wrap mode, Repeat). Apply uploads nothing.
using System;

namespace UnityEngine
{
	public class Texture2D : Texture
	{
		readonly int m_Width;
		readonly int m_Height;
		Color32[] m_Pixels;

		/// <summary>A new texture of width x height pixels, all (0, 0, 0, 0) until set.</summary>
		public Texture2D(int width, int height)
		{
			if (width <= 0 || height <= 0)
				throw new ArgumentException("Texture2D: width and height must be positive");
			m_Width = width;
			m_Height = height;
			m_Pixels = new Color32[width * height];
		}

		public override int width
		{
			get { return m_Width; }
		}

		public override int height
		{
			get { return m_Height; }
		}

		int Index(int x, int y)
		{
			x %= m_Width;
			if (x < 0)
				x += m_Width;
			y %= m_Height;
			if (y < 0)
				y += m_Height;
			return y * m_Width + x;
		}

		static byte ToByte(float f)
		{
			return (byte)Math.Round(Mathf.Clamp01(f) * 255f);
		}

		static Color32 Quantize(Color c)
		{
			return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
		}

		public Color GetPixel(int x, int y)
		{
			return m_Pixels[Index(x, y)];
		}

		public void SetPixel(int x, int y, Color color)
		{
			m_Pixels[Index(x, y)] = Quantize(color);
		}

		/// <summary>All pixels, row by row from the bottom row.</summary>
		public Color[] GetPixels()
		{
			Color[] result = new Color[m_Pixels.Length];
			for (int i = 0; i < result.Length; i++)
				result[i] = m_Pixels[i];
			return result;
		}

		/// <summary>Sets all pixels, row by row from the bottom row (array of width * height colours).</summary>
		public void SetPixels(Color[] colors)
		{
			if (colors == null || colors.Length != m_Pixels.Length)
				throw new ArgumentException("Texture2D.SetPixels: array size must be width * height");
			for (int i = 0; i < colors.Length; i++)
				m_Pixels[i] = Quantize(colors[i]);
		}

		public void Apply()
		{
		}
	}
}
