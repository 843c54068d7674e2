// Stand-in for Android.Content: the app context (services, files dir, shared preferences) backed by
// the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using StandIn;

namespace Android.Content
{
	public enum FileCreationMode { Private = 0, WorldReadable = 1, WorldWriteable = 2, Append = 32768 }

	public abstract class Context : Java.Lang.Object
	{
		public const string ConnectivityService = "connectivity";
		public const string TelephonyService = "phone";
		public const string NotificationService = "notification";
		public const string ActivityService = "activity";

		public virtual Context ApplicationContext => Android.App.Application.Context;

		public virtual Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager ();

		public virtual Java.IO.File FilesDir => new Java.IO.File (Path.Combine (Device.DataDir, "files"));

		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			return SharedPreferences.Open (name);
		}

		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case ConnectivityService: return new Android.Net.ConnectivityManager ();
			case TelephonyService: return new Android.Telephony.TelephonyManager ();
			}
			return null;
		}
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper () { }
		public ContextWrapper (Context baseContext) { BaseContext = baseContext; }
		public Context BaseContext { get; }
	}

	public interface ISharedPreferences
	{
		bool Contains (string key);
		bool GetBoolean (string key, bool defValue);
		string GetString (string key, string defValue);
		int GetInt (string key, int defValue);
		long GetLong (string key, long defValue);
		ISharedPreferencesEditor Edit ();
	}

	public interface ISharedPreferencesEditor
	{
		ISharedPreferencesEditor PutBoolean (string key, bool value);
		ISharedPreferencesEditor PutString (string key, string value);
		ISharedPreferencesEditor PutInt (string key, int value);
		ISharedPreferencesEditor PutLong (string key, long value);
		ISharedPreferencesEditor Remove (string key);
		ISharedPreferencesEditor Clear ();
		bool Commit ();
		void Apply ();
	}

	/// <summary>
	/// One preferences file, kept as JSON in shared_prefs under the data folder so values survive a
	/// restart. Edits stay pending in the editor until Commit or Apply.
	/// </summary>
	class SharedPreferences : ISharedPreferences
	{
		readonly string file;
		readonly Dictionary<string, JsonElement> values;

		SharedPreferences (string file)
		{
			this.file = file;
			values = File.Exists (file)
				? JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (file))
				: new Dictionary<string, JsonElement> ();
		}

		static readonly Dictionary<string, SharedPreferences> open = new Dictionary<string, SharedPreferences> ();

		/// <summary>
		/// One instance a file, as on Android; the device forgets them when it boots again.
		/// </summary>
		internal static ISharedPreferences Open (string name)
		{
			var file = Path.Combine (Device.DataDir, "shared_prefs", name + ".json");
			lock (open) {
				if (!open.TryGetValue (file, out var prefs))
					open [file] = prefs = new SharedPreferences (file);
				return prefs;
			}
		}

		internal static void Forget ()
		{
			lock (open)
				open.Clear ();
		}

		public bool Contains (string key) => values.ContainsKey (key);
		public bool GetBoolean (string key, bool defValue) => values.TryGetValue (key, out var v) ? v.GetBoolean () : defValue;
		public string GetString (string key, string defValue) => values.TryGetValue (key, out var v) ? v.GetString () : defValue;
		public int GetInt (string key, int defValue) => values.TryGetValue (key, out var v) ? v.GetInt32 () : defValue;
		public long GetLong (string key, long defValue) => values.TryGetValue (key, out var v) ? v.GetInt64 () : defValue;
		public ISharedPreferencesEditor Edit () => new Editor (this);

		class Editor : ISharedPreferencesEditor
		{
			readonly SharedPreferences owner;
			readonly Dictionary<string, JsonElement> changes = new Dictionary<string, JsonElement> ();
			readonly HashSet<string> removed = new HashSet<string> ();
			bool clear;

			public Editor (SharedPreferences owner) { this.owner = owner; }

			ISharedPreferencesEditor Put (string key, object value)
			{
				changes [key] = JsonSerializer.SerializeToElement (value);
				removed.Remove (key);
				return this;
			}

			public ISharedPreferencesEditor PutBoolean (string key, bool value) => Put (key, value);
			public ISharedPreferencesEditor PutString (string key, string value) => Put (key, value);
			public ISharedPreferencesEditor PutInt (string key, int value) => Put (key, value);
			public ISharedPreferencesEditor PutLong (string key, long value) => Put (key, value);
			public ISharedPreferencesEditor Remove (string key) { removed.Add (key); changes.Remove (key); return this; }
			public ISharedPreferencesEditor Clear () { clear = true; return this; }
			public void Apply () { Commit (); }

			public bool Commit ()
			{
				lock (owner.values) {
					if (clear)
						owner.values.Clear ();
					foreach (var key in removed)
						owner.values.Remove (key);
					foreach (var pair in changes)
						owner.values [pair.Key] = pair.Value;
					Directory.CreateDirectory (Path.GetDirectoryName (owner.file));
					File.WriteAllText (owner.file, JsonSerializer.Serialize (owner.values));
				}
				clear = false;
				changes.Clear ();
				removed.Clear ();
				return true;
			}
		}
	}
}

namespace Android.Content.Res
{
	/// <summary>
	/// Reads the app's assets from the device's assets folder.
	/// </summary>
	public class AssetManager : Java.Lang.Object
	{
		public Stream Open (string fileName)
		{
			return File.OpenRead (Path.Combine (Device.AssetsDir, fileName));
		}
	}
}
