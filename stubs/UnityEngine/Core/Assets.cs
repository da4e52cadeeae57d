// Engine stand-in: the assets (Texture, Texture2D, Font, TextAsset) and the attributes the scripts carry.
using System;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12, BGRA32 = 14 }
	public enum TextureWrapMode { Repeat, Clamp, Mirror, MirrorOnce }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public TextureWrapMode wrapMode { get; set; }
	}

	/// <summary>A texture that keeps its pixels; PNG through the StbImage packages.</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.width = Math.Max(1, width); this.height = Math.Max(1, height); this.format = format;
			pixels = new Color[this.width * this.height];
		}
		internal override Object CloneObject() { var t = (Texture2D)base.CloneObject(); t.pixels = (Color[])pixels.Clone(); return t; }

		/// <summary>
		/// Out-of-range coordinates are always clamped to the edge here, whatever wrapMode says;
		/// Unity clamps or repeats them according to the wrap mode.
		/// </summary>
		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public void SetPixel(int x, int y, Color color) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color; }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			var block = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++) for (int i = 0; i < blockWidth; i++) block[j * blockWidth + i] = GetPixel(x + i, y + j);
			return block;
		}
		/// <summary>
		/// The mip level is ignored and the full image comes back, since this stub keeps no
		/// mipmaps; Unity returns the pixels of the requested level.
		/// </summary>
		public Color[] GetPixels(int miplevel) { return (Color[])pixels.Clone(); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public Color GetPixelBilinear(float u, float v)
		{
			float fx = u * width - 0.5f, fy = v * height - 0.5f;
			int x0 = (int)Math.Floor(fx), y0 = (int)Math.Floor(fy);
			float tx = fx - x0, ty = fy - y0;
			Color a = Color.Lerp(GetPixel(x0, y0), GetPixel(x0 + 1, y0), tx);
			Color b = Color.Lerp(GetPixel(x0, y0 + 1), GetPixel(x0 + 1, y0 + 1), tx);
			return Color.Lerp(a, b, ty);
		}
		/// <summary>
		/// Does nothing here because pixels are read straight from the array; in Unity, Apply
		/// uploads the changed pixels to the GPU.
		/// </summary>
		public void Apply() { }
		/// <summary>Reads from the screen; the text screen has no pixels, so the block reads as black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int j = 0; j < (int)source.height; j++) for (int i = 0; i < (int)source.width; i++) SetPixel(destX + i, destY + j, Color.black);
		}

		/// <summary>
		/// The PNG always carries four channels, alpha included; Unity writes no alpha channel for
		/// RGB24 textures.
		/// </summary>
		public byte[] EncodeToPNG()
		{
			var rgba = new byte[width * height * 4];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					Color c = pixels[(height - 1 - y) * width + x];
					int o = (y * width + x) * 4;
					rgba[o] = To8(c.r); rgba[o + 1] = To8(c.g); rgba[o + 2] = To8(c.b); rgba[o + 3] = To8(c.a);
				}
			using (var stream = new MemoryStream())
			{
				new StbImageWriteSharp.ImageWriter().WritePng(rgba, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
				return stream.ToArray();
			}
		}
		static byte To8(float v) { return (byte)Math.Round(Mathf.Clamp01(v) * 255f); }

		/// <summary>
		/// The format property is left as it was; Unity switches a texture loaded from PNG to
		/// ARGB32 and from JPG to RGB24.
		/// </summary>
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length == 0) return false;
			StbImageSharp.ImageResult image;
			try { image = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
			catch (Exception) { return false; }
			width = image.Width; height = image.Height;
			pixels = new Color[width * height];
			for (int y = 0; y < height; y++)
				for (int x = 0; x < width; x++)
				{
					int o = (y * width + x) * 4;
					pixels[(height - 1 - y) * width + x] = new Color(image.Data[o] / 255f, image.Data[o + 1] / 255f, image.Data[o + 2] / 255f, image.Data[o + 3] / 255f);
				}
			return true;
		}
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class TextAsset : Object
	{
		readonly byte[] data;
		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		public byte[] bytes { get { return data; } }
		public override string ToString() { return text; }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)] public sealed class SpaceAttribute : Attribute { public SpaceAttribute() { } public SpaceAttribute(float height) { } }
}
