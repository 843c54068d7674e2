// Stand-in for Android.Content: the app context (services, files dir, shared preferences) backed by
// the device's data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
		public virtual Android.Content.Res.Resources Resources => new Android.Content.Res.Resources ();
		public string PackageName => Device.PackageName;
		public virtual Java.IO.File FilesDir => new Java.IO.File (Path.Combine (Device.DataDir, "files"));
		public string GetString (int resId) => Resources.GetString (resId);

		public virtual ISharedPreferences GetSharedPreferences (string name, FileCreationMode mode)
		{
			// The mode argument is ignored in this stub; Android applies it.
			return SharedPreferences.Open (name);
		}

		public virtual Java.Lang.Object GetSystemService (string name)
		{
			switch (name) {
			case ConnectivityService: return new Android.Net.ConnectivityManager ();
			case TelephonyService: return new Android.Telephony.TelephonyManager ();
			case NotificationService: return new Android.App.NotificationManager ();
			case ActivityService: return new Android.App.ActivityManager ();
			}
			return null;
		}

		public Android.Content.PM.Permission CheckSelfPermission (string permission)
		{
			return Device.Granted.Contains (permission) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied;
		}

		public virtual void StartActivity (Intent intent) { Device.StartActivity (this, intent, -1); }

		public ComponentName StartService (Intent service) { Device.StartService (this, service); return service.Component; }
	}

	public class ContextWrapper : Context
	{
		public ContextWrapper () { }
		public ContextWrapper (Context baseContext) { BaseContext = baseContext; }
		public Context BaseContext { get; }
	}

	[Flags] public enum ActivityFlags { ClearTop = 67108864, NewTask = 268435456, SingleTop = 536870912 }

	public class ComponentName : Java.Lang.Object
	{
		public ComponentName (string packageName, string className) { PackageName = packageName; ClassName = className; }
		public string PackageName { get; }
		public string ClassName { get; }
	}

	/// <summary>
	/// An intent: an activity or service class to start, or an action for something outside the
	/// app, with its extras.
	/// </summary>
	public class Intent : Java.Lang.Object, Android.OS.IParcelable
	{
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraEmail = "android.intent.extra.EMAIL";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraIntent = "android.intent.extra.INTENT";

		public Intent () { }
		public Intent (string action) { Action = action; }
		public Intent (string action, Android.Net.Uri uri) { Action = action; Data = uri; }
		public Intent (Context packageContext, Type type) { Type = type; Component = new ComponentName (Device.PackageName, type.FullName); }

		public Type Type { get; }
		public ComponentName Component { get; }
		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string MimeType { get; private set; }
		public Android.OS.Bundle Extras { get; } = new Android.OS.Bundle ();

		public Intent PutExtra (string name, string value) { Extras.Put (name, value); return this; }
		public Intent PutExtra (string name, int value) { Extras.Put (name, value); return this; }
		public Intent PutExtra (string name, bool value) { Extras.Put (name, value); return this; }
		public Intent PutExtra (string name, string[] value) { Extras.Put (name, value); return this; }
		public Intent PutExtra (string name, Android.OS.IParcelable value) { Extras.Put (name, value); return this; }
		public string GetStringExtra (string name) => Extras.GetString (name);
		public int GetIntExtra (string name, int defaultValue) => Extras.GetInt (name, defaultValue);
		public Intent SetType (string type) { MimeType = type; return this; }
		public ActivityFlags Flags { get; private set; }
		public Intent AddFlags (ActivityFlags flags) { Flags |= flags; return this; }

		public static Intent CreateChooser (Intent target, string title)
		{
			// The title is dropped in this stub, whereas Android stores it in the chooser intent
			// as its title extra.
			return new Intent (ActionChooser).PutExtra (ExtraIntent, target);
		}

		public override string ToString ()
		{
			// The format differs from Android's, which prints the intent in braces with fields
			// such as act= and cmp=.
			return Type?.Name ?? string.Join (" ", new object [] { Action, Data, MimeType }.Where (p => p != null).Concat (Extras.KeySet ().Select (k => k + "=" + Extras.Get (k))));
		}
	}

	public class IntentFilter : Java.Lang.Object
	{
		public IntentFilter (string action) { Action = action; }
		public string Action { get; }
	}

	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive (Context context, Intent intent);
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
		/// <summary>
		/// A stored value of another type makes JsonElement throw InvalidOperationException here.
		/// Android throws ClassCastException in that case.
		/// </summary>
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
				// A null string is stored as a JSON null, so Contains stays true and GetString
				// returns null. On Android, putting null removes the key.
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
			/// <summary>
			/// This stub writes to the file synchronously, just like Commit. Android's Apply
			/// updates memory at once and writes to disk in the background.
			/// </summary>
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
	public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2 }

	public class Configuration : Java.Lang.Object
	{
		public Orientation Orientation { get; internal set; }
	}

	/// <summary>
	/// The app's resource values, read from Resources/values by the ids of its Resource class.
	/// </summary>
	public class Resources : Java.Lang.Object
	{
		public class NotFoundException : Exception
		{
			public NotFoundException (string message) : base (message) { }
		}

		public string GetString (int id) => Device.Value ("String", id);
		public Android.Graphics.Color GetColor (int id) => Android.Graphics.Color.ParseColor (Device.Value ("Color", id));
		public bool GetBoolean (int id) => bool.Parse (Device.Value ("Boolean", id));
		public Configuration Configuration => new Configuration { Orientation = Device.Orientation };
		public Android.Util.DisplayMetrics DisplayMetrics => Device.Metrics;
	}

	/// <summary>
	/// Reads the app's assets from the device's assets folder; a file of the same name in the
	/// data folder's assets folder stands in for one, e.g. a configuration naming another server.
	/// </summary>
	public class AssetManager : Java.Lang.Object
	{
		public Stream Open (string fileName)
		{
			var replacement = Path.Combine (Device.DataDir, "assets", fileName);
			return File.OpenRead (File.Exists (replacement) ? replacement : Path.Combine (Device.AssetsDir, fileName));
		}
	}
}

namespace Android.Content.PM
{
	public enum Permission { Denied = -1, Granted = 0 }
	public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
	[Flags] public enum ConfigChanges { Orientation = 128, KeyboardHidden = 32, ScreenSize = 1024 }
}
