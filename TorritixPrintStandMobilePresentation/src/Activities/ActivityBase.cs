/*
 * Base activities for the app's screens. AppCompat screens get a service factory with a default,
 * the shared router, toasts and a confirm dialog. Preference screens get an up button in the
 * action bar. In both kinds, Back asks the shared router to pop the current activity instead of
 * using the default back handling.
 */
using System;
using Android.Support.V7.App;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.Content;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Presentation.Utils;
using Android.Content.PM;

namespace Torritix.PrintStand.Mobile.Presentation.Activities
{
	public class ActivityBase : AppCompatActivity
	{
		IServiceFactory factory;
		/// <summary>
		/// On first read this returns ServiceFactory.Instance, unless a subclass has already
		/// assigned a factory.
		/// </summary>
		public IServiceFactory Factory
		{
			get
			{
				if(factory == null)
				{
					factory = ServiceFactory.Instance;
				}
				return factory;
			}
			protected set
			{
				factory = value;
			}
		}
		public IRouter AppRouter
		{
			get
			{
				return TorritixApp.AppRouter;
			}
		}

		public override void OnBackPressed ()
		{
			AppRouter.Pop (this);
		}

		/// <summary>
		/// On devices whose tablet bool resource is false, orientation is left to the system;
		/// otherwise the orientation declared for the activity stays in force.
		/// </summary>
		protected virtual void SetRequestedOrientation ()
		{
			if (!Resources.GetBoolean (Resource.Boolean.tablet)) 
			{
				this.RequestedOrientation = ScreenOrientation.Unspecified;
			}
		}

		public void ShowToast (int stringId)
		{
			Toast.MakeText (this, stringId, ToastLength.Long).Show ();
		}

		public void ShowToast (string text)
		{
			Toast.MakeText (this, text, ToastLength.Long).Show ();
		}

		public void ConfirmAction (Action action, 
			string message, 
			string okBtnText= "YES",
			bool showCancelButton=true)
		{
			var confirmDialog = ConfirmDialog.Create (this);
			confirmDialog.ConfirmAction = action;
			confirmDialog.Message = message;
			confirmDialog.Show (SupportFragmentManager, "ConfirmDelete");
		}
	}

	public class PreferenceActivityBase : Android.Preferences.PreferenceActivity
	{
		public MWRouterMonoDroid AppRouter
		{
			get
			{
				// The as cast yields null when the shared router is not an MWRouterMonoDroid.
				return TorritixApp.AppRouter as MWRouterMonoDroid;
			}
		}

		protected override void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			ShowBackButton (true);
		}

		public void ShowBackButton(bool showBack)
		{
			this.ActionBar.SetDisplayShowHomeEnabled (showBack);
			this.ActionBar.SetDisplayHomeAsUpEnabled (showBack);
		}
		public override void OnBackPressed ()
		{
			AppRouter.Pop (this);
		}
		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			// The Home item pops the route and then still passes through to the base handler.
			if (item.ItemId == Android.Resource.Id.Home) 
			{
				AppRouter.Pop (this);
			}
			return base.OnOptionsItemSelected (item);
		}
	}
}
