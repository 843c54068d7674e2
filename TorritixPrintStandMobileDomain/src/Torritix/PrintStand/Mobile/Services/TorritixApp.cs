using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Telephony;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The application object; keeps the app context, telephony and the router for static access.
	/// </summary>
	[Application]
	public class TorritixApp : Application
	{
		public static Context Context { get; private set; }
		public static TelephonyManager TelManager { get; private set; }
		public static IRouter AppRouter { get; set; }

		public TorritixApp (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		public override void OnCreate ()
		{
			base.OnCreate ();
			Context = ApplicationContext;
			TelManager = (TelephonyManager)GetSystemService (TelephonyService);
		}
	}
}
