// Stand-in for the phone itself: the app's data folder, the network switch and the device settings
// (build and telephony values) that the Android stand-in classes read.
using System;
using System.Collections.Generic;
using System.IO;

namespace StandIn
{
	public static class Device
	{
		/// <summary>
		/// Values a device reports when its settings file names none. Telephony ids stay null.
		/// </summary>
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string> {
			{ "manufacturer", "StandIn" }, { "model", "StandIn Phone" }, { "sdk", "23" },
		};

		public static string DataDir { get; private set; }

		/// <summary>
		/// The app's Assets folder; by default the one built beside the app.
		/// </summary>
		public static string AssetsDir { get; set; } = Path.Combine (AppContext.BaseDirectory, "Assets");
		public static bool Online { get; set; } = true;
		public static Dictionary<string, string> Settings { get; } = new Dictionary<string, string> ();

		/// <summary>
		/// Reads a setting, e.g. "model", "serial", "device_id" or "sim_serial"; null when unset.
		/// </summary>
		public static string Setting (string key)
		{
			return Settings.TryGetValue (key, out var value) ? value : null;
		}

		/// <summary>
		/// Powers the device on with dataDir as the app's folder: settings come from
		/// device.properties there (key=value lines), then the app's Application class is created.
		/// </summary>
		public static Android.App.Application Boot (string dataDir, Type applicationType)
		{
			DataDir = Path.GetFullPath (dataDir);
			Directory.CreateDirectory (Path.Combine (DataDir, "files"));
			Online = true;
			Android.Content.SharedPreferences.Forget ();
			Settings.Clear ();
			foreach (var pair in defaults)
				Settings [pair.Key] = pair.Value;
			var file = Path.Combine (DataDir, "device.properties");
			if (File.Exists (file)) {
				foreach (var line in File.ReadAllLines (file)) {
					int eq = line.IndexOf ('=');
					if (eq > 0 && !line.StartsWith ("#"))
						Settings [line.Substring (0, eq).Trim ()] = line.Substring (eq + 1).Trim ();
				}
			}
			var app = (Android.App.Application)Activator.CreateInstance (applicationType ?? typeof (Android.App.Application),
				IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
			Android.App.Application.Context = app;
			app.OnCreate ();
			return app;
		}
	}
}
