// Stand-in for Android.App: the application, activities (their lifecycle is driven by the device),
// services, dialogs, notifications and the running-task list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using StandIn;

namespace Android.App
{
	[AttributeUsage (AttributeTargets.Class)]
	public class ApplicationAttribute : Attribute { }

	[AttributeUsage (AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public bool MainLauncher { get; set; }
		public string Icon { get; set; }
		public string Theme { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; } = ScreenOrientation.Unspecified;
		public ConfigChanges ConfigurationChanges { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class)]
	public class ServiceAttribute : Attribute
	{
		public bool Exported { get; set; }
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class IntentFilterAttribute : Attribute
	{
		public IntentFilterAttribute (string[] actions) { Actions = actions; }
		public string[] Actions { get; }
	}

	public enum Result { Canceled = 0, Ok = -1 }

	public class Application : ContextWrapper
	{
		public Application () { }
		public Application (IntPtr javaReference, JniHandleOwnership transfer) { }

		/// <summary>The running application, set by the device when it starts the app.</summary>
		public static Context Context { get; internal set; }

		public virtual void OnCreate () { }
	}

	public class ActionBar : Java.Lang.Object
	{
		public bool IsShowing { get; private set; } = true;
		public View CustomView { get; set; }
		public void Hide () { IsShowing = false; }
		public void Show () { IsShowing = true; }
		/// <summary>
		/// These setters have empty bodies in this stub, unlike Android, where they change what the
		/// action bar displays.
		/// </summary>
		public void SetDisplayShowHomeEnabled (bool showHome) { }
		public void SetDisplayHomeAsUpEnabled (bool showHomeAsUp) { }
		public void SetDisplayShowTitleEnabled (bool showTitle) { }
		public void SetDisplayShowCustomEnabled (bool showCustom) { }
	}

	/// <summary>
	/// A screen. The device calls its lifecycle on the UI thread as the user moves through the app.
	/// </summary>
	public class Activity : ContextWrapper
	{
		internal View Content;
		internal Menu OptionsMenu;
		internal int RequestCode = -1;
		internal Activity Caller;
		internal Result ResultCode = Result.Canceled;
		internal Intent ResultData;
		internal bool Resumed;
		internal int Process = Device.Process;

		public Intent Intent { get; set; }
		public Window Window { get; } = new Window ();
		public virtual ActionBar ActionBar { get; } = new ActionBar ();
		ScreenOrientation? requestedOrientation;

		/// <summary>
		/// The orientation the activity asks for; by default its attribute's.
		/// </summary>
		public ScreenOrientation RequestedOrientation {
			get { return requestedOrientation ?? GetType ().GetCustomAttribute<ActivityAttribute> ()?.ScreenOrientation ?? ScreenOrientation.Unspecified; }
			set { requestedOrientation = value; }
		}
		public bool IsFinishing { get; internal set; }
		public MenuInflater MenuInflater => new MenuInflater (this);
		public LayoutInflater LayoutInflater => new LayoutInflater (this);

		protected internal virtual void OnCreate (Bundle savedInstanceState) { }
		protected internal virtual void OnStart () { }
		protected internal virtual void OnRestart () { }
		protected internal virtual void OnResume () { }
		protected internal virtual void OnPause () { }
		protected internal virtual void OnStop () { }
		protected internal virtual void OnDestroy () { }
		protected internal virtual void OnSaveInstanceState (Bundle outState) { }
		protected internal virtual void OnActivityResult (int requestCode, Result resultCode, Intent data) { }
		public virtual void OnRequestPermissionsResult (int requestCode, string[] permissions, Permission[] grantResults) { }
		public virtual void OnConfigurationChanged (Configuration newConfig) { }
		public virtual void OnLowMemory () { }
		public virtual bool OnCreateOptionsMenu (IMenu menu) => true;
		public virtual bool OnOptionsItemSelected (IMenuItem item) => false;
		public virtual void OnBackPressed () { Finish (); }

		public virtual bool OnKeyUp (Keycode keyCode, KeyEvent e)
		{
			if (keyCode != Keycode.Back)
				return false;
			OnBackPressed ();
			return true;
		}

		public void InvalidateOptionsMenu () { Device.Post (() => Device.CreateOptionsMenu (this)); }
		public virtual void SetContentView (int layoutResID) { SetContentView (LayoutInflater.Inflate (layoutResID, null)); }
		public virtual void SetContentView (View view) { Content = view; }
		public virtual View FindViewById (int id) => Content?.FindViewById (id);
		public T FindViewById<T> (int id) where T : View => (T)FindViewById (id);
		/// <summary>
		/// This stub drops the action when the activity's Process no longer equals Device.Process;
		/// Android runs it regardless.
		/// </summary>
		public void RunOnUiThread (Action action) { Device.RunOnUiThread (() => { if (Process == Device.Process) action (); }); }
		public void Finish () { Device.Finish (this); }

		/// <summary>
		/// Finishes this activity and all below it: the app closes.
		/// </summary>
		public void FinishAffinity () { Device.Stack.ToList ().ForEach (Device.Finish); }
		public void StartActivityForResult (Intent intent, int requestCode) { Device.StartActivity (this, intent, requestCode); }

		public void SetResult (Result resultCode, Intent data = null)
		{
			ResultCode = resultCode;
			ResultData = data;
		}
	}

	public interface IBinder { }

	public enum StartCommandResult { NotSticky = 2 }

	public abstract class Service : ContextWrapper
	{
		public virtual void OnCreate () { }
		public virtual StartCommandResult OnStartCommand (Intent intent, int flags, int startId) => StartCommandResult.NotSticky;
		public abstract IBinder OnBind (Intent intent);
	}

	/// <summary>
	/// Handles each intent it is started with on a worker thread.
	/// </summary>
	public abstract class IntentService : Service
	{
		protected IntentService (string name) { }
		protected IntentService () { }
		protected internal abstract void OnHandleIntent (Intent intent);
		public override IBinder OnBind (Intent intent) => null;

		public override StartCommandResult OnStartCommand (Intent intent, int flags, int startId)
		{
			// Each intent runs in its own Task.Run in this stub, so several can run at once.
			// Android's IntentService handles intents one at a time, in order, on a single worker
			// thread.
			Task.Run (() => OnHandleIntent (intent)).ContinueWith (t => Device.Crash (t.Exception.InnerException), TaskContinuationOptions.OnlyOnFaulted);
			return StartCommandResult.NotSticky;
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
		public DialogClickEventArgs (int which) { Which = which; }
		public int Which { get; }
	}

	/// <summary>
	/// A dialog: title, message and buttons (button1 positive, button2 negative), shown over the
	/// top screen.
	/// </summary>
	public class Dialog : Java.Lang.Object
	{
		internal readonly SortedDictionary<int, (string Text, EventHandler<DialogClickEventArgs> Click)> Buttons = new SortedDictionary<int, (string, EventHandler<DialogClickEventArgs>)> ();

		public Dialog (Context context) { Context = context; }
		public Context Context { get; }
		public string Title { get; set; }
		public string Message { get; set; }
		public bool Cancelable { get; set; } = true;
		public bool IsShowing => Device.Dialogs.Contains (this);
		public event EventHandler DismissEvent;
		public void SetCancelable (bool flag) { Cancelable = flag; }
		public void Show () { Device.ShowDialog (this); }

		public void Dismiss ()
		{
			if (Device.Dialogs.Remove (this))
				DismissEvent?.Invoke (this, EventArgs.Empty);
		}

		internal void Press (int button)
		{
			var click = Buttons [button].Click;
			Dismiss ();
			click?.Invoke (this, new DialogClickEventArgs (-button));
		}
	}

	public class AlertDialog : Dialog
	{
		AlertDialog (Context context) : base (context) { }

		public class Builder : Java.Lang.Object
		{
			readonly AlertDialog dialog;
			public Builder (Context context) { dialog = new AlertDialog (context); }
			public Builder SetTitle (string title) { dialog.Title = title; return this; }
			public Builder SetMessage (string message) { dialog.Message = message; return this; }
			public Builder SetCancelable (bool cancelable) { dialog.Cancelable = cancelable; return this; }
			public Builder SetPositiveButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons [1] = (text, handler); return this; }
			public Builder SetNegativeButton (string text, EventHandler<DialogClickEventArgs> handler) { dialog.Buttons [2] = (text, handler); return this; }
			public AlertDialog Create () => dialog;
			public AlertDialog Show () { dialog.Show (); return dialog; }
		}
	}

	[Flags] public enum NotificationFlags { AutoCancel = 16 }
	[Flags] public enum PendingIntentFlags { UpdateCurrent = 134217728, CancelCurrent = 268435456 }

	public class Notification : Java.Lang.Object
	{
		public Notification (int icon, string tickerText) { Icon = icon; TickerText = tickerText; }
		public int Icon { get; }
		public string TickerText { get; }
		public NotificationFlags Flags { get; set; }
		public string Title { get; private set; }
		public string Text { get; private set; }
		public PendingIntent ContentIntent { get; private set; }

		public void SetLatestEventInfo (Context context, string contentTitle, string contentText, PendingIntent contentIntent)
		{
			Title = contentTitle;
			Text = contentText;
			ContentIntent = contentIntent;
		}
	}

	public class NotificationManager : Java.Lang.Object
	{
		public void Notify (int id, Notification notification) { Device.Notify (id, notification); }
	}

	public class PendingIntent : Java.Lang.Object
	{
		PendingIntent (Intent intent) { Intent = intent; }
		public Intent Intent { get; }
		/// <summary>
		/// This stub ignores requestCode and flags and returns a new object every call. Android
		/// matches and reuses or updates an existing pending intent according to them.
		/// </summary>
		public static PendingIntent GetActivity (Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent (intent);
	}

	public class ActivityManager : Java.Lang.Object
	{
		/// <summary>
		/// The one task on the device: the app's while it is in the foreground, else the launcher.
		/// </summary>
		public IList<RunningTaskInfo> GetRunningTasks (int maxNum)
		{
			// maxNum is ignored in this stub, and the list always holds one entry.
			var top = Device.InForeground ? Device.Top : null;
			return new List<RunningTaskInfo> { new RunningTaskInfo {
				TopActivity = top == null ? new ComponentName ("com.android.launcher", "Launcher") : new ComponentName (Device.PackageName, top.GetType ().FullName)
			} };
		}

		public class RunningTaskInfo : Java.Lang.Object
		{
			public ComponentName TopActivity { get; internal set; }
		}
	}
}

namespace Android.Preferences
{
	public class PreferenceActivity : Android.App.Activity
	{
	}
}
