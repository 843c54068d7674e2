/*
 * Activity contract giving the Android router, string lookup by resource id, and its
 * FragmentActivity.
 */
using Android.Support.V4.App;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public interface IRouterActivity
	{
		MWRouterMonoDroid AppRouter { get; }

		string GetString (int id);

		FragmentActivity GetContext ();
	}
}
