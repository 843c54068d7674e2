/*
 * Wraps an activity's action-bar menu. Initialize inflates the menu resource, which subclasses
 * such as the reader's menu swap, then finds the search view and routes its submit and close
 * events to whichever handlers the setters last stored. SetShareContent builds a send intent that
 * Share later opens in a chooser.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// The action bar's menu: search, share and the options menu items.
	/// </summary>
	public class ActionBarMenu : IActionBarMenu
	{
		protected readonly BaseActionBarActivity activity;
		SearchView searchView;
		Intent shareIntent;
		Action<object, SearchView.QueryTextSubmitEventArgs> searchAction;
		Action<object, SearchView.CloseEventArgs> closeSearchAction;

		public ActionBarMenu (BaseActionBarActivity activity)
		{
			this.activity = activity;
		}

		public OptionsMenuViewModel OptionMenuVM { get; } = new OptionsMenuViewModel ();

		protected virtual int MenuResource => Resource.Menu.ActionBarMenu;

		public virtual void Initialize (IMenu menu, IRouter router)
		{
			activity.MenuInflater.Inflate (MenuResource, menu);
			searchView = menu.FindItem (Resource.Id.menu_search)?.ActionView as SearchView;
			if (searchView != null) {
				// The lambdas read the handler fields when the event fires, so handlers set before
				// or after Initialize both take effect.
				searchView.QueryTextSubmit += (s, e) => searchAction?.Invoke (s, e);
				searchView.Close += (s, e) => closeSearchAction?.Invoke (s, e);
			}
		}

		/// <summary>
		/// Shares the text, with the picture at the path when there is one.
		/// </summary>
		public void SetShareContent (string shareText, string shareImageFilePath = null)
		{
			shareIntent = new Intent (Intent.ActionSend).SetType (shareImageFilePath == null ? "text/plain" : "image/*").PutExtra (Intent.ExtraText, shareText);
			if (shareImageFilePath != null)
				shareIntent.PutExtra (Intent.ExtraStream, Android.Net.Uri.FromFile (new Java.IO.File (shareImageFilePath)));
		}

		public void Share ()
		{
			// Until SetShareContent has been called there is no intent, and Share does nothing.
			if (shareIntent != null)
				activity.StartActivity (Intent.CreateChooser (shareIntent, string.Empty));
		}

		public void SetSearchAction (Action<object, SearchView.QueryTextSubmitEventArgs> action)
		{
			searchAction = action;
		}

		public void SetCloseSearchAction (Action<object, SearchView.CloseEventArgs> action)
		{
			closeSearchAction = action;
		}

		public void SetSearchText (string search)
		{
			// Before Initialize, or when the menu has no search item, searchView is null and this
			// does nothing.
			searchView?.SetQuery (search, false);
		}
	}

	/// <summary>
	/// The reader's menu: the bookmark toggle besides search and share.
	/// </summary>
	public class PdfViewActionBarMenu : ActionBarMenu
	{
		public PdfViewActionBarMenu (BaseActionBarActivity activity) : base (activity)
		{
		}

		/// <summary>
		/// Only the inflated menu differs; search and share are wired the same way.
		/// </summary>
		protected override int MenuResource => Resource.Menu.PdfViewMenu;
	}
}
