using System.Linq;
using Android.App;
using Android.Support.V4.App;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Presentation;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The router on Android: each screen it goes to is an activity that ScreenFactory starts.
	/// </summary>
	public class MWRouterMonoDroid : MWRouter
	{
		bool renew;

		public static MWRouterMonoDroid Create ()
		{
			return new MWRouterMonoDroid ();
		}

		/// <summary>
		/// A screen that takes another view model than the one it shows is started anew.
		/// </summary>
		public override MWNavItem[] GoTo (MWNavItem navItem, bool animated = true, object context = null)
		{
			renew = screenStack.FirstOrDefault (p => p == navItem)?.ViewModel != navItem.ViewModel;
			try {
				return base.GoTo (navItem, animated, context);
			} finally {
				renew = false;
			}
		}

		/// <summary>
		/// Brings the item's screen to the front; back from the root closes the app. A screen that
		/// set a handle takes the next navigation itself.
		/// </summary>
		public override void SendHandle (NavigationType navType, MWNavItem item, object context = null)
		{
			if (HandleRoute != null) {
				var handle = HandleRoute;
				SetHandle (null);
				handle (navType, item);
				return;
			}
			var activity = context as Activity ?? (context as IRouterActivity)?.GetContext ();
			if (item == null)
				activity?.FinishAffinity ();
			else
				ScreenFactory.Create (item, activity ?? TorritixApp.Context).Start (renew);
		}

		public void ShowNetworkConnectionIsNeeded (FragmentActivity activity)
		{
			AlertMessage.Create (activity, string.Empty, ServiceFactory.Instance.Strings.NO_INTERNET_CONNECTION).Start ();
		}
	}
}
