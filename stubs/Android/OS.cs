// Stand-in for Android.OS.Build, Android.Net connectivity, Android.Telephony and Android.Graphics.Color:
// values come from the device's settings and its online switch.
using System;
using System.Collections.Generic;
using System.Globalization;
using StandIn;

namespace Android.OS
{
	public interface IParcelable { }

	/// <summary>
	/// Keyed values of any kind, as extras and saved state carry them.
	/// </summary>
	public class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object> ();
		internal void Put (string key, object value) { values [key] = value; }
		public void PutInt (string key, int value) { Put (key, value); }
		public void PutBoolean (string key, bool value) { Put (key, value); }
		public void PutString (string key, string value) { Put (key, value); }
		public int GetInt (string key, int defaultValue = 0) => values.TryGetValue (key, out var v) && v is int i ? i : defaultValue;
		public bool GetBoolean (string key, bool defaultValue = false) => values.TryGetValue (key, out var v) && v is bool b ? b : defaultValue;
		public string GetString (string key) => values.TryGetValue (key, out var v) ? v as string : null;
		public Java.Lang.Object Get (string key) => values.TryGetValue (key, out var v) ? Java.Lang.Object.From (v) : null;
		public ICollection<string> KeySet () => values.Keys;
	}

	/// <summary>
	/// Posts work to the UI thread.
	/// </summary>
	public class Handler : Java.Lang.Object
	{
		public bool PostDelayed (Action action, long delayMillis)
		{
			System.Threading.Tasks.Task.Delay ((int)delayMillis).ContinueWith (t => Device.Post (action));
			// Always true; Android's postDelayed returns false when the handler's looper is
			// quitting.
			return true;
		}
	}

	public static class Environment
	{
		/// <summary>
		/// Always "mounted"; Android reports the actual state of external storage, which can also
		/// be removed or unmounted.
		/// </summary>
		public static string ExternalStorageState => "mounted";
	}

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
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly string text;
		Uri (string text) { this.text = text; }
		public static Uri Parse (string uriString) => new Uri (uriString);
		public static Uri FromFile (Java.IO.File file) => new Uri ("file://" + file.AbsolutePath);
		/// <summary>
		/// Joins the parts as given; Android's Uri.fromParts encodes the scheme-specific part and
		/// the fragment.
		/// </summary>
		public static Uri FromParts (string scheme, string ssp, string fragment) => new Uri (scheme + ":" + ssp + (fragment == null ? "" : "#" + fragment));
		public override string ToString () => text;
	}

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

