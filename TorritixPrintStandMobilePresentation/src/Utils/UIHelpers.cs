using System;
using Android.App;
using Android.Content;
using Android.Widget;
using Torritix.PrintStand.Mobile.Presentation.Activities;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Presentation.Utils
{
	public static class UIHelpers
	{
		/// <summary>
		/// An alert with the message and one button; the caller shows it.
		/// </summary>
		public static AlertDialog CreateAlertDialog (Activity activity, string message, string okText)
		{
			return new AlertDialog.Builder (activity).SetMessage (message).SetPositiveButton (okText, (s, e) => { }).Create ();
		}

		public static int ScreenWidth (Context context)
		{
			return context.Resources.DisplayMetrics.WidthPixels;
		}

		/// <summary>
		/// There is no sign-in service: the local user row of the database stands for the user.
		/// It is made when missing; where that fails the message is shown and false returned.
		/// </summary>
		public static bool EnsureUserLogin (Activity activity, string message)
		{
			try {
				using (var db = new SQLite.SQLiteConnection (ServiceFactory.Instance.DatabasePath)) {
					db.CreateTable<DUser> ();
					if (db.Table<DUser> ().Count () == 0)
						db.Insert (new DUser ());
				}
				return true;
			} catch (Exception) {
				Toast.MakeText (activity, message, ToastLength.Long).Show ();
				return false;
			}
		}
	}

	public static class FontAwesome
	{
		public const string FAPlay = "\uf04b";
	}

	public static class State
	{
		public static bool isPhone => Application.Context.IsPhone ();
	}
}
