// Stand-in for the phone's screen and the user's hands: the commands the device takes (tap, pick an
// item, type, menu, back, home, rotate, answer a permission request, push a message, open a
// notification) and a text picture of the screen in front.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace StandIn
{
	public static partial class Device
	{
		/// <summary>
		/// The top screen's views: its action bar's, its content's, its menu's action views.
		/// </summary>
		static IEnumerable<View> Roots (Activity top)
		{
			if (top.ActionBar.IsShowing && top.ActionBar.CustomView != null)
				yield return top.ActionBar.CustomView;
			if (top.Content != null)
				yield return top.Content;
			foreach (var item in top.OptionsMenu?.Items ?? new List<Menu.Item> ())
				if (item.ActionView != null)
					yield return item.ActionView;
		}

		static IEnumerable<View> All (View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			if (view is ViewGroup group)
				foreach (var child in group.Children.ToList ().SelectMany (All))
					yield return child;
		}

		static string NameOf (View view)
		{
			return (view.Id == 0 ? null : ResourceName ("Id", view.Id)) ?? view.GetType ().Name;
		}

		/// <summary>
		/// A visible view of the top screen by its id name, or by class name where it has none.
		/// </summary>
		static View Find (string name)
		{
			View found = null;
			Run (() => found = Top == null ? null : Roots (Top).SelectMany (All).FirstOrDefault (v => NameOf (v) == name));
			return found ?? throw new ArgumentException ("No view " + name + " on the screen");
		}

		/// <summary>
		/// Taps a view, at (x, y) in it; on a dialog, button1 is its positive and button2 its
		/// negative button.
		/// </summary>
		public static void Tap (string name, float x = 0, float y = 0)
		{
			var dialog = Dialogs.LastOrDefault ();
			if (dialog != null && Regex.IsMatch (name, "^button[12]$")) {
				Run (() => dialog.Press (name [6] - '0'));
				return;
			}
			var view = Find (name);
			if (!view.Enabled)
				throw new ArgumentException (name + " is disabled");
			Run (() => view.Tap (x, y));
		}

		public static void Item (string name, int position)
		{
			var view = Find (name) as IItemsView ?? throw new ArgumentException (name + " has no items");
			if (position < 0 || position >= ((ViewGroup)view).ChildCount)
				throw new ArgumentException (name + " has no item " + position);
			Run (() => view.ClickItem (position));
		}

		/// <summary>
		/// Types into a text or search view (a search is submitted), or moves a seek or rating bar
		/// to the number typed.
		/// </summary>
		public static void Type (string name, string text)
		{
			var view = Find (name);
			Run (() => {
				switch (view) {
				case Android.Support.V7.Widget.SearchView search: search.SetQuery (text, true); break;
				case SeekBar seek: seek.Move (int.Parse (text), true); break;
				case RatingBar rating: rating.Rate (float.Parse (text, System.Globalization.CultureInfo.InvariantCulture), true); break;
				case TextView textView: textView.Text = text; break;
				default: throw new ArgumentException ("Cannot type into " + name);
				}
			});
		}

		/// <summary>
		/// Picks an item of the top screen's options menu; "home" is the action bar's up button.
		/// </summary>
		public static void Menu (string name)
		{
			var top = Top ?? throw new ArgumentException ("No screen");
			IMenuItem item = name == "home" ? new Menu.Item { ItemId = Android.Resource.Id.Home }
				: top.OptionsMenu?.Items.FirstOrDefault (i => i.IsVisible && ResourceName ("Id", i.ItemId) == name);
			if (item == null)
				throw new ArgumentException ("No menu item " + name);
			Run (() => top.OnOptionsItemSelected (item));
		}

		/// <summary>
		/// Back cancels a dialog or a permission request first; else the top screen handles it.
		/// </summary>
		public static void Back ()
		{
			Run (() => {
				var dialog = Dialogs.LastOrDefault ();
				if (dialog != null) {
					if (dialog.Cancelable)
						dialog.Dismiss ();
				} else if (permissionRequest != null)
					Answer (false);
				else
					Top?.OnKeyUp (Keycode.Back, new KeyEvent (KeyEventActions.Up, Keycode.Back));
			});
		}

		/// <summary>
		/// The app goes to the background; opening a notification brings it back.
		/// </summary>
		public static void Home ()
		{
			Run (() => {
				InForeground = false;
				if (Top != null && Pause (Top))
					Top.OnStop ();
			});
		}

		/// <summary>
		/// Turns the device. An activity locked to portrait stays; one that handles orientation
		/// changes is told; any other is made anew from its saved state.
		/// </summary>
		public static void Rotate ()
		{
			Run (() => {
				var top = Top;
				var attribute = top?.GetType ().GetCustomAttribute<ActivityAttribute> ();
				if (top == null || (top.RequestedOrientation == Android.Content.PM.ScreenOrientation.Portrait)) {
					lock (news) news.Add ("The screen stays in portrait");
					return;
				}
				Orientation = Orientation == Orientation.Portrait ? Orientation.Landscape : Orientation.Portrait;
				if ((attribute.ConfigurationChanges & Android.Content.PM.ConfigChanges.Orientation) != 0) {
					top.OnConfigurationChanged (top.Resources.Configuration);
					return;
				}
				var state = new Bundle ();
				top.OnSaveInstanceState (state);
				Pause (top);
				top.OnStop ();
				top.OnDestroy ();
				Stack.Remove (top);
				Create (top.Intent, top.Caller, top.RequestCode, state);
			});
		}

		/// <summary>
		/// The permissions the app is asking for; null when it asks nothing.
		/// </summary>
		public static string[] RequestedPermissions => permissionRequest?.Permissions;

		/// <summary>
		/// Answers the pending permission request for all it asks.
		/// </summary>
		public static void Answer (bool allow)
		{
			var request = permissionRequest ?? throw new ArgumentException ("No permission request");
			permissionRequest = null;
			if (allow) {
				Granted.UnionWith (request.Permissions);
				File.WriteAllLines (GrantedFile, Granted);
			}
			var results = request.Permissions.Select (p => Granted.Contains (p) ? Android.Content.PM.Permission.Granted : Android.Content.PM.Permission.Denied).ToArray ();
			Run (() => request.Activity.OnRequestPermissionsResult (request.Code, request.Permissions, results));
		}

		/// <summary>
		/// Delivers a GCM message to the app's listener service, on a worker thread.
		/// </summary>
		public static Task Push (IDictionary<string, string> data)
		{
			var bundle = new Bundle ();
			foreach (var pair in data)
				bundle.PutString (pair.Key, pair.Value);
			var type = App.GetTypes ().First (t => t.GetCustomAttributes<IntentFilterAttribute> ().Any (f => f.Actions.Contains ("com.google.android.c2dm.intent.RECEIVE")));
			return Task.Run (() => {
				var service = (Android.Gms.Gcm.GcmListenerService)Activator.CreateInstance (type);
				service.OnCreate ();
				service.OnMessageReceived ("gcm", bundle);
			}).ContinueWith (t => { if (t.IsFaulted) Crash (t.Exception.InnerException); });
		}

		/// <summary>
		/// Opens a notification: its intent starts, and the app comes to the front.
		/// </summary>
		public static void OpenNotification (int id)
		{
			Notification notification;
			lock (news) {
				if (!Notifications.TryGetValue (id, out notification))
					throw new ArgumentException ("No notification " + id);
				if ((notification.Flags & NotificationFlags.AutoCancel) != 0)
					Notifications.Remove (id);
			}
			InForeground = true;
			StartActivity (Application.Context, notification.ContentIntent.Intent, -1);
		}

		/// <summary>
		/// The screen in front as text: the activity, its visible views with their text or state,
		/// menu, dialogs, permission request, notifications and what happened since the last time.
		/// </summary>
		public static string Describe ()
		{
			var text = new StringBuilder ();
			Run (() => {
				var top = Top;
				if (top == null)
					text.AppendLine ("(the app is closed)");
				else if (!InForeground)
					text.AppendLine ("(home screen: the app is in the background)");
				else {
					text.AppendLine ("== " + top.GetType ().Name + " ==");
					foreach (var root in Roots (top))
						Describe (root, 1, text);
					var menu = top.OptionsMenu?.Items.Where (i => i.IsVisible).Select (i => ResourceName ("Id", i.ItemId)).ToList ();
					if (menu?.Count > 0)
						text.AppendLine ("menu: " + string.Join (", ", menu));
				}
				foreach (var dialog in Dialogs)
					text.AppendLine ("dialog: " + string.Join (" ", new [] { dialog.Title, dialog.Message }.Where (t => !string.IsNullOrEmpty (t)).Select (t => "\"" + t + "\""))
						+ string.Concat (dialog.Buttons.Select (b => " [button" + b.Key + ": " + b.Value.Text + "]")));
				if (permissionRequest != null)
					text.AppendLine ("permission request: " + string.Join (", ", permissionRequest.Value.Permissions.Distinct ()) + " (allow or deny)");
				lock (news)
					foreach (var n in Notifications)
						text.AppendLine ("notification " + n.Key + ": \"" + n.Value.Title + "\" \"" + n.Value.Text.Replace ("\n", "\\n") + "\"");
			});
			foreach (var line in News ())
				text.AppendLine (line);
			return text.ToString ();
		}

		static void Describe (View view, int depth, StringBuilder text)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var state = State (view);
			bool shown = view.Id != 0 || state != null || view.GetType ().Assembly != typeof (View).Assembly;
			if (shown)
				text.Append (' ', depth * 2).Append (NameOf (view)).AppendLine (state == null ? "" : " " + state);
			if (view is ViewGroup group && !(view is WebView))
				foreach (var child in group.Children.ToList ())
					Describe (child, shown ? depth + 1 : depth, text);
		}

		static string State (View view)
		{
			string state = null;
			var custom = view.GetType ().GetMethod ("ToString", System.Type.EmptyTypes).DeclaringType;
			if (custom.Assembly != typeof (View).Assembly && custom != typeof (object))
				state = view.ToString ();
			else if (view is Android.Support.V7.Widget.SearchView search)
				state = search.Query == "" ? null : "\"" + search.Query + "\"";
			else if (view is ToggleButton toggle)
				state = "\"" + toggle.Text + "\" " + (toggle.Checked ? "on" : "off");
			else if (view is TextView textView)
				state = string.IsNullOrEmpty (textView.Text) ? null : "\"" + textView.Text.Replace ("\n", "\\n") + "\"";
			else if (view is SeekBar seek)
				state = "at " + seek.Progress + " of " + seek.Max;
			else if (view is RatingBar rating)
				state = "rating " + rating.Rating;
			else if (view is ProgressBar progress)
				state = progress.Progress + "%";
			else if (view is ImageView image)
				state = image.Drawable?.ToString () ?? "no image";
			else if (view is AdapterView list)
				state = list.ChildCount + " items";
			else if (view is WebView web)
				state = (web.Data == null ? web.Url : Regex.Replace (Regex.Replace (web.Data, "<(style|script)[^>]*>.*?</\\1>", ""), "<[^>]+>", " ").Trim ()) + (web.Scripts.Count > 0 ? " (styled)" : "");
			else if (view is VideoView video)
				state = (video.IsPlaying ? "playing " : "") + video.VideoPath;
			return view.Enabled ? state : (state + " (disabled)").Trim ();
		}
	}
}
