// Stand-in for Android.OS.Build, Android.Net connectivity, Android.Telephony and Android.Graphics.Color:
// values come from the device's settings and its online switch.
using System;
using System.Globalization;
using StandIn;

namespace Android.OS
{
	public static class Build
	{
		public static string Manufacturer => Device.Setting ("manufacturer");
		public static string Model => Device.Setting ("model");
		public static string Serial => Device.Setting ("serial");

		public static class VERSION
		{
			public static string Sdk => Device.Setting ("sdk");
		}
	}
}

namespace Android.Net
{
	public class NetworkInfo : Java.Lang.Object
	{
		public string TypeName { get; internal set; }
		public bool IsConnected { get; internal set; }
	}

	/// <summary>
	/// The device has a Wi-Fi and a mobile network; Wi-Fi is connected while the device is online.
	/// </summary>
	public class ConnectivityManager : Java.Lang.Object
	{
		public NetworkInfo[] GetAllNetworkInfo ()
		{
			return new [] {
				new NetworkInfo { TypeName = "WIFI", IsConnected = Device.Online },
				new NetworkInfo { TypeName = "MOBILE", IsConnected = false },
			};
		}
	}
}

namespace Android.Telephony
{
	public class TelephonyManager : Java.Lang.Object
	{
		public string DeviceId => Device.Setting ("device_id");
		public string SimSerialNumber => Device.Setting ("sim_serial");
	}
}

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

		public int ToArgb () => (A << 24) | (R << 16) | (G << 8) | B;

		/// <summary>
		/// Parses #RRGGBB or #AARRGGBB, as Android does; anything else throws.
		/// </summary>
		public static Color ParseColor (string colorString)
		{
			var hex = colorString?.StartsWith ("#") == true ? colorString.Substring (1) : null;
			if (hex == null || (hex.Length != 6 && hex.Length != 8))
				throw new ArgumentException ("Unknown color: " + colorString);
			uint value = uint.Parse (hex, NumberStyles.HexNumber);
			return new Color ((int)(hex.Length == 6 ? value | 0xFF000000 : value));
		}

		public override string ToString () => string.Format ("#{0:X8}", ToArgb ());
	}
}
