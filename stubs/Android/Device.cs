// Stand-in for the phone itself: the app's data folder, the network switch and the device settings
// (build and telephony values); one UI thread with its message queue; the activity stack and the
// lifecycle it drives; dialogs, toasts, notifications and permission requests.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace StandIn
{
	public static partial class Device
	{
		/// <summary>
		/// Values a device reports when its settings file names none. Telephony ids stay null.
		/// </summary>
		static readonly Dictionary<string, string> defaults = new Dictionary<string, string> {
			{ "manufacturer", "StandIn" }, { "model", "StandIn Phone" }, { "sdk", "23" },
		};

		public static string DataDir { get; private set; }

		/// <summary>
		/// The app's Assets and Resources folders; by default those built beside the app.
		/// </summary>
		public static string AssetsDir { get; set; } = Path.Combine (AppContext.BaseDirectory, "Assets");
		public static string ResourcesDir { get; set; } = Path.Combine (AppContext.BaseDirectory, "Resources");

		public static bool Online { get; set; } = true;
		public static Dictionary<string, string> Settings { get; } = new Dictionary<string, string> ();
		public static Assembly App { get; private set; }
		public static string PackageName { get; private set; }
		public static string GcmToken { get; private set; }
		public static bool InForeground { get; private set; }
		/// <summary>
		/// Counts boots: the work of an activity of an earlier boot is dropped, as its process is gone.
		/// </summary>
		internal static int Process;
		public static Orientation Orientation { get; private set; }
		public static readonly HashSet<string> Granted = new HashSet<string> ();
		public static readonly List<Activity> Stack = new List<Activity> ();
		public static readonly List<Dialog> Dialogs = new List<Dialog> ();
		public static readonly SortedDictionary<int, Notification> Notifications = new SortedDictionary<int, Notification> ();
		public static readonly List<Exception> Crashes = new List<Exception> ();
		static readonly List<string> news = new List<string> ();
		static (Activity Activity, string[] Permissions, int Code)? permissionRequest;

		/// <summary>
		/// The screen in front: the top activity not finishing.
		/// </summary>
		public static Activity Top => Stack.LastOrDefault (a => !a.IsFinishing);

		public static DisplayMetrics Metrics => new DisplayMetrics {
			WidthPixels = Orientation == Orientation.Portrait ? 1080 : 1920,
			HeightPixels = Orientation == Orientation.Portrait ? 1920 : 1080,
			Density = 3, DensityDpi = DisplayMetricsDensity.Xxhigh,
		};

		/// <summary>
		/// Reads a setting, e.g. "model", "serial", "device_id" or "sim_serial"; null when unset.
		/// </summary>
		public static string Setting (string key)
		{
			return Settings.TryGetValue (key, out var value) ? value : null;
		}

		/// <summary>
		/// The permissions granted to the app, kept over boots.
		/// </summary>
		static string GrantedFile => Path.Combine (DataDir, "granted_permissions");

		/// <summary>
		/// Powers the device on with dataDir as the app's folder: settings come from
		/// device.properties there (key=value lines), then the app's Application class is created.
		/// Whatever ran before is closed first.
		/// </summary>
		public static Application Boot (string dataDir, Assembly app)
		{
			Process++;
			Run (() => {
				foreach (var activity in Enumerable.Reverse (Stack.ToList ())) {
					if (Pause (activity))
						activity.OnStop ();
					activity.OnDestroy ();
				}
			});
			Settle (50);
			lock (news) {
				Stack.Clear (); Dialogs.Clear (); Notifications.Clear (); Crashes.Clear (); news.Clear (); Granted.Clear ();
			}
			permissionRequest = null;
			InForeground = false;
			Orientation = Orientation.Portrait;
			DataDir = Path.GetFullPath (dataDir);
			Directory.CreateDirectory (Path.Combine (DataDir, "files"));
			if (File.Exists (GrantedFile))
				Granted.UnionWith (File.ReadAllLines (GrantedFile));
			Online = true;
			GcmToken = "gcm-" + Guid.NewGuid ().ToString ("N");
			Android.Content.SharedPreferences.Forget ();
			resourceIds.Clear ();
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
			App = app;
			var manifest = Path.Combine (Path.GetDirectoryName (ResourcesDir), "Properties", "AndroidManifest.xml");
			PackageName = File.Exists (manifest) ? XDocument.Load (manifest).Root.Attribute ("package").Value : app.GetName ().Name;
			var types = new [] { app }.Concat (app.GetReferencedAssemblies ().Select (Assembly.Load)).SelectMany (a => a.GetTypes ());
			var applicationType = types.FirstOrDefault (t => t.GetCustomAttribute<ApplicationAttribute> () != null) ?? typeof (Application);
			Application application = null;
			Run (() => {
				application = (Application)Activator.CreateInstance (applicationType, IntPtr.Zero, Android.Runtime.JniHandleOwnership.DoNotTransfer);
				Application.Context = application;
				application.OnCreate ();
			});
			return application;
		}

		#region UI thread

		/// <summary>
		/// The UI thread: runs posted work in order, with itself as the synchronization context.
		/// </summary>
		sealed class Looper : SynchronizationContext
		{
			readonly BlockingCollection<Action> queue = new BlockingCollection<Action> ();
			public readonly Thread Thread;
			public int Pending;
			public DateTime Idle = DateTime.UtcNow;

			public Looper ()
			{
				Thread = new Thread (Loop) { IsBackground = true, Name = "main" };
				Thread.Start ();
			}

			public override void Post (SendOrPostCallback d, object state) { Enqueue (() => d (state)); }
			public override void Send (SendOrPostCallback d, object state) { Run (() => d (state)); }
			public override SynchronizationContext CreateCopy () => this;

			public void Enqueue (Action action)
			{
				Interlocked.Increment (ref Pending);
				queue.Add (action);
			}

			void Loop ()
			{
				SetSynchronizationContext (this);
				foreach (var action in queue.GetConsumingEnumerable ()) {
					try {
						action ();
					} catch (Exception e) {
						Crash (e);
					}
					Idle = DateTime.UtcNow;
					Interlocked.Decrement (ref Pending);
				}
			}
		}

		static readonly Looper ui = new Looper ();

		public static bool OnUiThread => Thread.CurrentThread == ui.Thread;

		public static void Post (Action action) { ui.Enqueue (action); }

		internal static void RunOnUiThread (Action action)
		{
			if (OnUiThread)
				action ();
			else
				Post (action);
		}

		/// <summary>
		/// Runs the action on the UI thread and waits for it; what it throws is a crash.
		/// </summary>
		public static void Run (Action action)
		{
			if (OnUiThread) {
				action ();
				return;
			}
			var done = new ManualResetEventSlim ();
			Post (() => {
				try {
					action ();
				} finally {
					done.Set ();
				}
			});
			done.Wait ();
		}

		/// <summary>
		/// Waits until the UI thread has had nothing to do for quietMs.
		/// </summary>
		public static void Settle (int quietMs = 300)
		{
			var end = DateTime.UtcNow.AddSeconds (20);
			while (DateTime.UtcNow < end && (ui.Pending > 0 || (DateTime.UtcNow - ui.Idle).TotalMilliseconds < quietMs))
				Thread.Sleep (10);
		}

		/// <summary>
		/// Waits until the condition, checked on the UI thread, holds; false after the timeout.
		/// </summary>
		public static bool WaitFor (Func<bool> condition, int timeoutMs = 10000)
		{
			var end = DateTime.UtcNow.AddMilliseconds (timeoutMs);
			while (DateTime.UtcNow < end) {
				bool holds = false;
				Run (() => holds = condition ());
				if (holds)
					return true;
				Thread.Sleep (20);
			}
			return false;
		}

		internal static void Crash (Exception e)
		{
			lock (news) {
				Crashes.Add (e);
				news.Add ("The app stopped: " + e);
			}
		}

		internal static void Toast (string text) { lock (news) news.Add ("Toast: " + text); }
		internal static void Log (string level, string tag, string message) { }

		/// <summary>
		/// What happened since the last call: toasts, crashes, things started outside the app.
		/// </summary>
		public static List<string> News ()
		{
			lock (news) {
				var list = news.ToList ();
				news.Clear ();
				return list;
			}
		}

		#endregion

		#region Activities

		public static void Launch ()
		{
			var main = App.GetTypes ().First (t => t.GetCustomAttribute<ActivityAttribute> ()?.MainLauncher == true);
			StartActivity (Application.Context, new Intent (Application.Context, main), -1);
		}

		/// <summary>
		/// Starts the intent's activity once the caller's work is done; an intent without one goes
		/// to an app outside. With ClearTop an open activity of the class and those above it finish
		/// and the activity is made anew; with SingleTop too, the open one stays in front.
		/// </summary>
		internal static void StartActivity (Context from, Intent intent, int requestCode)
		{
			if (intent.Type == null) {
				lock (news) news.Add ("Started outside the app: " + intent);
				return;
			}
			Post (() => {
				if ((from as Activity)?.Process < Process)
					return;
				var open = (intent.Flags & ActivityFlags.ClearTop) != 0 ? Stack.LastOrDefault (a => !a.IsFinishing && a.GetType () == intent.Type) : null;
				bool keep = open != null && (intent.Flags & ActivityFlags.SingleTop) != 0;
				var closing = Stack.Skip (open == null ? Stack.Count : Stack.IndexOf (open) + (keep ? 1 : 0)).Reverse ().ToList ();
				if (!keep)
					Create (intent, from as Activity, requestCode, null);
				closing.ForEach (Finish);
			});
		}

		static void Create (Intent intent, Activity caller, int requestCode, Bundle state)
		{
			var previous = Top;
			bool paused = previous != null && Pause (previous);
			var activity = (Activity)Activator.CreateInstance (intent.Type);
			activity.Intent = intent;
			activity.Caller = caller;
			activity.RequestCode = requestCode;
			Stack.Add (activity);
			InForeground = true;
			activity.OnCreate (state);
			if (!activity.IsFinishing) {
				activity.OnStart ();
				activity.OnResume ();
				activity.Resumed = true;
				CreateOptionsMenu (activity);
			}
			if (paused)
				previous.OnStop ();
		}

		static bool Pause (Activity activity)
		{
			if (!activity.Resumed)
				return false;
			activity.OnPause ();
			activity.Resumed = false;
			return true;
		}

		static void Resume (Activity activity)
		{
			if (activity.Resumed)
				return;
			activity.OnRestart ();
			activity.OnStart ();
			activity.OnResume ();
			activity.Resumed = true;
		}

		internal static void CreateOptionsMenu (Activity activity)
		{
			if (activity.IsFinishing)
				return;
			var menu = new Menu ();
			activity.OnCreateOptionsMenu (menu);
			activity.OptionsMenu = menu;
		}

		/// <summary>
		/// Closes the activity once the caller's work is done, hands its result to the activity that
		/// started it for one, and resumes the one in front.
		/// </summary>
		internal static void Finish (Activity activity)
		{
			if (activity.IsFinishing)
				return;
			activity.IsFinishing = true;
			Post (() => {
				if (!Stack.Contains (activity))
					return;
				if (Pause (activity))
					activity.OnStop ();
				activity.OnDestroy ();
				Stack.Remove (activity);
				Dialogs.RemoveAll (d => d.Context == activity);
				if (activity.RequestCode >= 0 && activity.Caller != null && Stack.Contains (activity.Caller))
					activity.Caller.OnActivityResult (activity.RequestCode, activity.ResultCode, activity.ResultData);
				if (Top != null && InForeground)
					Resume (Top);
			});
		}

		internal static void StartService (Context context, Intent intent)
		{
			Post (() => {
				var service = (Service)Activator.CreateInstance (intent.Type);
				service.OnCreate ();
				service.OnStartCommand (intent, 0, 1);
			});
		}

		internal static void ShowDialog (Dialog dialog)
		{
			if (!Dialogs.Contains (dialog))
				Dialogs.Add (dialog);
		}

		internal static void Notify (int id, Notification notification)
		{
			lock (news) Notifications [id] = notification;
		}

		internal static void RequestPermissions (Activity activity, string[] permissions, int code)
		{
			permissionRequest = (activity, permissions, code);
		}

		internal static bool IsOnScreen (View view)
		{
			var top = Top;
			return top != null && (view == top.Content || view == (top.ActionBar.IsShowing ? top.ActionBar.CustomView : null));
		}

		#endregion

		#region Resources

		static readonly Dictionary<string, Dictionary<string, int>> resourceIds = new Dictionary<string, Dictionary<string, int>> ();
		static Dictionary<string, string> values;

		static Dictionary<string, int> Ids (string kind)
		{
			lock (resourceIds) {
				if (!resourceIds.TryGetValue (kind, out var ids)) {
					var type = App?.GetTypes ().FirstOrDefault (t => t.Name == kind && t.DeclaringType?.Name == "Resource");
					resourceIds [kind] = ids = type == null ? new Dictionary<string, int> ()
						: type.GetFields ().ToDictionary (f => f.Name, f => (int)f.GetValue (null));
				}
				return ids;
			}
		}

		/// <summary>
		/// An id of the app's Resource class, e.g. ("Id", "issuesGridView").
		/// </summary>
		public static int ResourceId (string kind, string name) => Ids (kind).TryGetValue (name, out var id) ? id : throw new KeyNotFoundException (kind + " " + name);

		public static string ResourceName (string kind, int id) => Ids (kind).FirstOrDefault (p => p.Value == id).Key;

		internal static XDocument ReadResource (string folder, int id)
		{
			var kind = folder == "layout" ? "Layout" : "Menu";
			return XDocument.Load (Path.Combine (ResourcesDir, folder, ResourceName (kind, id) + ".xml"));
		}

		/// <summary>
		/// A value of Resources/values: kind String, Color or Boolean.
		/// </summary>
		internal static string Value (string kind, int id)
		{
			if (values == null) {
				var tags = new Dictionary<string, string> { { "string", "String" }, { "color", "Color" }, { "bool", "Boolean" } };
				values = Directory.GetFiles (Path.Combine (ResourcesDir, "values"), "*.xml")
					.SelectMany (f => XDocument.Load (f).Root.Elements ())
					.Where (e => tags.ContainsKey (e.Name.LocalName))
					.ToDictionary (e => tags [e.Name.LocalName] + "/" + e.Attribute ("name").Value, e => e.Value.Replace ("\\'", "'").Replace ("\\n", "\n"));
			}
			var name = ResourceName (kind, id) ?? throw new Resources.NotFoundException ("Resource ID #0x" + id.ToString ("x"));
			return values [kind + "/" + name];
		}

		/// <summary>
		/// A text of a layout or menu: "@string/name" from the values, else the text itself.
		/// </summary>
		internal static string Text (string text)
		{
			return text != null && text.StartsWith ("@string/") ? Value ("String", ResourceId ("String", text.Substring (8))) : text;
		}

		#endregion
	}
}
