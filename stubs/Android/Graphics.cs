// Stand-in for Android.Graphics: colours, bitmaps (a decoded file keeps its size; nothing is drawn),
// drawables and typefaces loaded from the app's assets.
using System;
using System.Globalization;
using System.IO;

namespace Android.Graphics
{
	public struct Color
	{
		public byte A, R, G, B;

		public Color (int r, int g, int b, int a = 255)
		{
			R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
		}

		public Color (int argb) : this ((argb >> 16) & 0xFF, (argb >> 8) & 0xFF, argb & 0xFF, (argb >> 24) & 0xFF) { }

		public static Color Transparent => new Color (0);
		public static Color Black => new Color (0, 0, 0);
		public static Color White => new Color (255, 255, 255);
		public static Color Gray => new Color (0x88, 0x88, 0x88);
		public static Color Aqua => new Color (0, 255, 255);
		public static Color Orange => new Color (255, 165, 0);

		public int ToArgb () => (A << 24) | (R << 16) | (G << 8) | B;

		/// <summary>
		/// Parses #RRGGBB or #AARRGGBB, as Android does; anything else throws.
		/// </summary>
		public static Color ParseColor (string colorString)
		{
			var hex = colorString?.StartsWith ("#") == true ? colorString.Substring (1) : null;
			// Colour names such as "red", which Android also accepts, throw here.
			if (hex == null || (hex.Length != 6 && hex.Length != 8))
				throw new ArgumentException ("Unknown color: " + colorString);
			uint value = uint.Parse (hex, NumberStyles.HexNumber);
			return new Color ((int)(hex.Length == 6 ? value | 0xFF000000 : value));
		}

		public override string ToString () => string.Format ("#{0:X8}", ToArgb ());
	}

	public class PointF : Java.Lang.Object
	{
		public PointF (float x, float y) { X = x; Y = y; }
		public float X { get; }
		public float Y { get; }
	}

	public class Bitmap : Java.Lang.Object
	{
		internal Bitmap (int width, int height) { Width = width; Height = height; }
		public int Width { get; }
		public int Height { get; }
		/// <summary>
		/// Does nothing here, whereas Android frees the bitmap's pixel memory and marks it
		/// recycled.
		/// </summary>
		public void Recycle () { }
		public override string ToString () => Width + "x" + Height;
	}

	/// <summary>
	/// Decodes PNG files by their header: the size is kept, the pixels are not.
	/// </summary>
	public static class BitmapFactory
	{
		public static Bitmap DecodeFile (string pathName) => File.Exists (pathName) ? DecodeByteArray (File.ReadAllBytes (pathName), 0, (int)new FileInfo (pathName).Length) : null;

		public static Bitmap DecodeByteArray (byte[] data, int offset, int length)
		{
			// Only PNG data is recognised; JPEG, GIF or WebP data, which Android decodes, gives
			// null here.
			if (length < 24 || data [offset + 1] != 'P' || data [offset + 2] != 'N' || data [offset + 3] != 'G')
				return null;
			Func<int, int> at = i => (data [offset + i] << 24) | (data [offset + i + 1] << 16) | (data [offset + i + 2] << 8) | data [offset + i + 3];
			return new Bitmap (at (16), at (20));
		}
	}

	public class Typeface : Java.Lang.Object
	{
		Typeface (string asset) { Asset = asset; }
		public string Asset { get; }

		/// <summary>
		/// Throws where the asset is missing, as Android does.
		/// </summary>
		public static Typeface CreateFromAsset (Android.Content.Res.AssetManager mgr, string path)
		{
			mgr.Open (path).Dispose ();
			return new Typeface (path);
		}
	}
}

namespace Android.Graphics.Drawables
{
	public abstract class Drawable : Java.Lang.Object
	{
		public int Alpha { get; set; } = 255;
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable (Color color) { Color = color; }
		public Color Color { get; }
	}

	public class BitmapDrawable : Drawable
	{
		public BitmapDrawable (Bitmap bitmap) { Bitmap = bitmap; }
		public Bitmap Bitmap { get; }
		public override string ToString () => "image " + Bitmap;
	}
}
