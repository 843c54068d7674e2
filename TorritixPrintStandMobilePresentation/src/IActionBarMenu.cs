/*
 * Contract for an action bar menu helper. Initialize binds it to an Android menu and a router. It
 * exposes its options menu view model. Callers can set share text with an optional image path,
 * attach handlers for search submit and close, and prefill the search text.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;
using Java.Interop;
using Android.Support.V4.View;

namespace Torritix.PrintStand.Mobile.Presentation
{

	public interface IActionBarMenu
	{
		OptionsMenuViewModel OptionMenuVM { get; }

		void Initialize (IMenu menu, IRouter router);

		void SetShareContent (string shareText, string shareImageFilePath = null);

		void SetSearchAction (Action<Object, Android.Support.V7.Widget.SearchView.QueryTextSubmitEventArgs> action);

		void SetCloseSearchAction (Action<Object, Android.Support.V7.Widget.SearchView.CloseEventArgs> action);

		void SetSearchText (string search);
	}
}
