// Stand-in for the Android support libraries: AppCompat activities and action bar, fragments and
// their manager, dialog fragments, permission helpers, the local broadcast manager and SearchView.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using StandIn;

namespace Android.Support.V4.App
{
	using View = Android.Views.View;

	public class Fragment : Java.Lang.Object
	{
		public FragmentActivity Activity { get; internal set; }
		public View View { get; internal set; }
		public int Id { get; internal set; }
		public string Tag { get; internal set; }
		public bool IsHidden { get; internal set; }
		public bool IsVisible => Activity != null && !IsHidden && View != null && View.IsShown;
		public Context Context => Activity;
		public Android.Content.Res.Resources Resources => Activity.Resources;
		public virtual void OnCreate (Bundle savedInstanceState) { }
		public virtual View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
		public virtual void OnHiddenChanged (bool hidden) { }
		public virtual void OnDestroy () { }
	}

	public class FragmentActivity : Android.App.Activity
	{
		FragmentManager fragments;
		public FragmentManager SupportFragmentManager => fragments ?? (fragments = new FragmentManager (this));
	}

	/// <summary>
	/// The fragments of an activity; a transaction's changes are made when it commits.
	/// </summary>
	public class FragmentManager : Java.Lang.Object
	{
		readonly FragmentActivity activity;
		internal readonly List<Fragment> Fragments = new List<Fragment> ();

		internal FragmentManager (FragmentActivity activity) { this.activity = activity; }

		public FragmentTransaction BeginTransaction () => new FragmentTransaction (this);
		public Fragment FindFragmentById (int id) => Fragments.LastOrDefault (f => f.Id == id);

		internal View Attach (Fragment fragment, int id, string tag, ViewGroup container)
		{
			fragment.Activity = activity;
			fragment.Id = id;
			fragment.Tag = tag;
			Fragments.Add (fragment);
			// Only OnCreate and OnCreateView run, each with a null bundle; Android also calls
			// OnAttach, OnActivityCreated, OnStart and OnResume.
			fragment.OnCreate (null);
			fragment.View = fragment.OnCreateView (new LayoutInflater (activity), container, null);
			if (fragment.View != null && fragment.View.Id == 0)
				fragment.View.Id = id;
			if (fragment.View != null)
				container?.AddView (fragment.View);
			return fragment.View;
		}

		internal void Detach (Fragment fragment)
		{
			if (!Fragments.Remove (fragment))
				return;
			(fragment.View?.Parent as ViewGroup)?.RemoveView (fragment.View);
			fragment.OnDestroy ();
		}

		internal void SetHidden (Fragment fragment, bool hidden)
		{
			fragment.IsHidden = hidden;
			if (fragment.View != null)
				fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			fragment.OnHiddenChanged (hidden);
		}

		internal void Add (int containerViewId, Fragment fragment, string tag)
		{
			Attach (fragment, containerViewId, tag, activity.FindViewById (containerViewId) as ViewGroup);
		}

		internal void DestroyAll ()
		{
			foreach (var fragment in Fragments.ToList ())
				Detach (fragment);
		}
	}

	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		readonly List<System.Action> steps = new List<System.Action> ();

		internal FragmentTransaction (FragmentManager manager) { this.manager = manager; }

		public FragmentTransaction Add (int containerViewId, Fragment fragment, string tag) { steps.Add (() => manager.Add (containerViewId, fragment, tag)); return this; }
		public FragmentTransaction Hide (Fragment fragment) { steps.Add (() => manager.SetHidden (fragment, true)); return this; }
		public FragmentTransaction Show (Fragment fragment) { steps.Add (() => manager.SetHidden (fragment, false)); return this; }

		public FragmentTransaction Replace (int containerViewId, Fragment fragment, string tag)
		{
			steps.Add (() => {
				foreach (var old in manager.Fragments.Where (f => f.Id == containerViewId).ToList ())
					manager.Detach (old);
				manager.Add (containerViewId, fragment, tag);
			});
			return this;
		}

		public int Commit ()
		{
			// Steps run at once, inside Commit; the support library's commit only schedules them
			// to run later on the main thread.
			steps.ForEach (step => step ());
			steps.Clear ();
			// Always 0; the support library returns the back stack entry id, or a negative number
			// when addToBackStack was not called.
			return 0;
		}

		public int CommitAllowingStateLoss () => Commit ();
	}

	/// <summary>
	/// A fragment shown as a dialog; the fragment goes when the dialog is dismissed.
	/// </summary>
	public class DialogFragment : Fragment
	{
		public Dialog Dialog { get; private set; }
		public virtual Dialog OnCreateDialog (Bundle savedInstanceState) => new Dialog (Activity);

		public void Show (FragmentManager manager, string tag)
		{
			// The fragment is attached at once with id 0 and no container; Android's
			// DialogFragment.show adds it through a committed transaction.
			manager.Attach (this, 0, tag, null);
			Dialog = OnCreateDialog (null);
			Dialog.DismissEvent += (s, e) => manager.Detach (this);
			Dialog.Show ();
		}

		public void Dismiss () { Dialog?.Dismiss (); }
	}

	public static class ActivityCompat
	{
		public static void RequestPermissions (Android.App.Activity activity, string[] permissions, int requestCode)
		{
			Device.RequestPermissions (activity, permissions, requestCode);
		}
	}
}

namespace Android.Support.V4.Content
{
	public static class ContextCompat
	{
		public static Permission CheckSelfPermission (Context context, string permission) => context.CheckSelfPermission (permission);
	}

	/// <summary>
	/// Delivers broadcasts within the app to the receivers registered for their action, on the UI
	/// thread.
	/// </summary>
	public class LocalBroadcastManager : Java.Lang.Object
	{
		static readonly LocalBroadcastManager instance = new LocalBroadcastManager ();
		readonly List<(BroadcastReceiver Receiver, IntentFilter Filter)> receivers = new List<(BroadcastReceiver, IntentFilter)> ();

		public static LocalBroadcastManager GetInstance (Context context) => instance;

		public void RegisterReceiver (BroadcastReceiver receiver, IntentFilter filter) { lock (receivers) receivers.Add ((receiver, filter)); }
		public void UnregisterReceiver (BroadcastReceiver receiver) { lock (receivers) receivers.RemoveAll (r => r.Receiver == receiver); }

		public bool SendBroadcast (Intent intent)
		{
			List<BroadcastReceiver> matching;
			lock (receivers)
				matching = receivers.Where (r => r.Filter.Action == intent.Action).Select (r => r.Receiver).ToList ();
			foreach (var receiver in matching)
				Device.Post (() => receiver.OnReceive (Android.App.Application.Context, intent));
			return matching.Count > 0;
		}
	}
}

namespace Android.Support.V4.View
{
	/// <summary>
	/// The app uses nothing of this namespace but its name.
	/// </summary>
	public static class ViewCompat
	{
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>
	/// The app uses nothing of this namespace but its name.
	/// </summary>
	public static class ViewDragHelper
	{
	}
}

namespace Android.Support.V7.App
{
	public class ActionBar : Android.App.ActionBar { }

	public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
	{
		public ActionBar SupportActionBar { get; } = new ActionBar ();
		public override Android.App.ActionBar ActionBar => SupportActionBar;

		/// <summary>
		/// Looks in the content, then in the action bar's custom view.
		/// </summary>
		public override Android.Views.View FindViewById (int id) => base.FindViewById (id) ?? SupportActionBar.CustomView?.FindViewById (id);
	}
}

namespace Android.Support.V7.Widget
{
	[Register ("android.support.v7.widget.SearchView")]
	public class SearchView : LinearLayout
	{
		public SearchView (Context context) : base (context) { }
		public SearchView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public string Query { get; private set; } = "";
		public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;
		public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;
		public event EventHandler<CloseEventArgs> Close;

		public void SetQuery (string query, bool submit)
		{
			Query = query ?? "";
			QueryTextChange?.Invoke (this, new QueryTextChangeEventArgs (true, Query));
			// Submits even an empty or blank query; Android's SearchView submits only a query with
			// non-blank text.
			if (submit)
				QueryTextSubmit?.Invoke (this, new QueryTextSubmitEventArgs (true, Query));
		}

		/// <summary>
		/// Clears the query and closes the search.
		/// </summary>
		internal void Collapse ()
		{
			SetQuery ("", false);
			Close?.Invoke (this, new CloseEventArgs (true));
		}

		public class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs (bool handled, string newText) { Handled = handled; NewText = newText; }
			public bool Handled { get; set; }
			public string NewText { get; }
		}

		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs (bool handled, string query) { Handled = handled; Query = query; }
			public bool Handled { get; set; }
			public string Query { get; }
		}

		public class CloseEventArgs : EventArgs
		{
			public CloseEventArgs (bool handled) { Handled = handled; }
			public bool Handled { get; set; }
		}
	}
}
