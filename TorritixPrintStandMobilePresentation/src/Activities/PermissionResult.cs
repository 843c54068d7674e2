/*
 * Named numeric codes for permission results: Storage is 1 and PhoneState is 2.
 */
using Torritix.PrintStand.Mobile.Services.Utils;
using Android.Support.V4.Content;
using Android.Support.V4.App;
using Android.Content.PM;
using Android.Content;

namespace Torritix.PrintStand.Mobile.Presentation.Activities
{
	public enum PermissionResult
	{
		Storage = 1,
		PhoneState = 2
	}
}
