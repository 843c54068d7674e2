using System;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Presentation.Activities;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// A screen with the app's action bar: a home button, a title and the options menu, whose
	/// items carry navigation items for the router.
	/// </summary>
	public abstract class BaseActionBarActivity : ActivityBase, IRouterActivity
	{
		PushMessageReceiver pushReceiver;

		public new MWRouterMonoDroid AppRouter => TorritixApp.AppRouter as MWRouterMonoDroid;

		protected abstract int ContentViewId { get; }

		/// <summary>
		/// The action bar's layout; it has the home button, title and navigation bar views.
		/// </summary>
		public int ActionBarLayout { get; set; } = Resource.Layout.ActionBar;
		public IActionBarMenu ActionBarMenu { get; set; }
		public PaintCodeButton ActionBarHomeButton { get; private set; }
		public TextView ActionBarTitle { get; private set; }
		public View NavBarControl { get; private set; }
		public Action<object, SearchView.QueryTextSubmitEventArgs> OnSearchTextChange { get; set; }
		public Action<object, SearchView.CloseEventArgs> OnCloseSearchMenu { get; set; }

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView ();
			var bar = LayoutInflater.Inflate (ActionBarLayout, null);
			SupportActionBar.SetDisplayShowCustomEnabled (true);
			SupportActionBar.CustomView = bar;
			ActionBarHomeButton = bar.FindViewById<PaintCodeButton> (Resource.Id.action_bar_home);
			ActionBarTitle = bar.FindViewById<TextView> (Resource.Id.action_bar_title);
			ActionBarTitle.Text = Factory.Configuration.GetConfig ().ApplicationTitle;
			NavBarControl = bar.FindViewById (Resource.Id.action_bar_nav);
			ActionBarHomeButton.Click += (s, e) => OnHomeClick ();
			ActionBarMenu = ActionBarMenu ?? new ActionBarMenu (this);
			pushReceiver = new PushMessageReceiver (this);
		}

		/// <summary>
		/// The screen in front takes the push messages that arrive while the app is open.
		/// </summary>
		protected override void OnResume ()
		{
			base.OnResume ();
			LocalBroadcastManager.GetInstance (this).RegisterReceiver (pushReceiver, new IntentFilter (ConstKeys.GCM_ACTIVITY_MESSAGE_FILTER));
		}

		protected override void OnPause ()
		{
			LocalBroadcastManager.GetInstance (this).UnregisterReceiver (pushReceiver);
			base.OnPause ();
		}

		protected virtual void SetContentView ()
		{
			SetContentView (ContentViewId);
		}

		public void HideHomeButton ()
		{
			ActionBarHomeButton.Visibility = ViewStates.Gone;
		}

		/// <summary>
		/// The home button goes back through the router.
		/// </summary>
		public virtual void OnHomeClick ()
		{
			AppRouter.Pop (this);
		}

		public void GoTo (MWNavItem navItem)
		{
			AppRouter.GoTo (navItem, true, this);
		}

		public FragmentActivity GetContext () => this;

		public override bool OnCreateOptionsMenu (IMenu menu)
		{
			ActionBarMenu.Initialize (menu, AppRouter);
			ActionBarMenu.SetSearchAction ((s, e) => OnSearchTextChange?.Invoke (s, e));
			ActionBarMenu.SetCloseSearchAction ((s, e) => OnCloseSearchMenu?.Invoke (s, e));
			return true;
		}

		/// <summary>
		/// Share starts the share intent; Home passes its navigation item to
		/// OnBeforeInvokeMenuItem, then the router goes home.
		/// </summary>
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			if (item.ItemId == Resource.Id.menu_share) {
				(ActionBarMenu as ActionBarMenu)?.Share ();
				return true;
			}
			if (item.ItemId == Resource.Id.menu_home) {
				var selected = ActionBarMenu.OptionMenuVM.Items [0];
				OnBeforeInvokeMenuItem (this, new OptionsMenuBeforeInvokeEventArgs (selected));
				AppRouter.GoHome ();
				return true;
			}
			return base.OnOptionsItemSelected (item);
		}

		/// <summary>
		/// Runs before the router takes a menu item; a screen may give the item its view model.
		/// </summary>
		public virtual void OnBeforeInvokeMenuItem (object sender, OptionsMenuBeforeInvokeEventArgs e)
		{
		}

		/// <summary>
		/// An issue-published message opens that issue of the grid; a publisher message shows its
		/// text.
		/// </summary>
		public void HandlePushMessage (PushNotificationMessage message)
		{
			if (message.MessageType == PushNotificationMessageType.PublisherMessage) {
				AlertMessage.Create (this, Factory.Configuration.GetConfig ().ApplicationTitle, message.MessageContent).Start ();
				return;
			}
			var issue = int.TryParse (message.MessageContent, out var id) ? Factory.Issues.ById (id) : null;
			if (message.MessageType == PushNotificationMessageType.IssuePublished && issue != null)
				GoTo (ViewModelFactory.CreateViewIssueNavItem (new IssueViewModel (issue, Factory, false), true));
		}

		/// <summary>
		/// Hands messages that arrive while the app is in front to HandlePushMessage.
		/// </summary>
		class PushMessageReceiver : BroadcastReceiver
		{
			readonly BaseActionBarActivity activity;

			public PushMessageReceiver (BaseActionBarActivity activity)
			{
				this.activity = activity;
			}

			public override void OnReceive (Context context, Intent intent)
			{
				var type = intent.GetStringExtra (ConstKeys.MESSAGE_TYPE_KEY);
				activity.HandlePushMessage (new PushNotificationMessage {
					MessageType = type,
					MessageContent = intent.GetStringExtra (type == PushNotificationMessageType.PublisherMessage ? ConstKeys.MESSAGE_TEXT_KEY : ConstKeys.MESSAGE_VALUE_KEY),
					ReceiveTime = DateTime.Now,
				});
			}
		}
	}

	public class OptionsMenuBeforeInvokeEventArgs : EventArgs
	{
		public OptionsMenuBeforeInvokeEventArgs (OptionsMenuItemViewModel selectedItem)
		{
			SelectedItem = selectedItem;
		}

		public OptionsMenuItemViewModel SelectedItem { get; }
	}
}
