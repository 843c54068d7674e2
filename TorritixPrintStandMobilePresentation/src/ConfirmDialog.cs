/*
 * Wraps Android alert dialogs in two forms. ConfirmDialog is a support DialogFragment built by
 * Create, which stores the activity whose fragment manager Start later uses. Its properties must
 * be set before Start, because OnCreateDialog reads them only when the dialog is built.
 * AlertMessage builds a plain titled dialog at once in its constructor and only shows it on Start.
 */
using System;
using Android.App;
using Android.OS;
using Android.Support.V4.App;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// A question with OK and, when it has a cancel text or action, Cancel.
	/// </summary>
	public class ConfirmDialog : DialogFragment
	{
		FragmentActivity activity;

		public static ConfirmDialog Create (FragmentActivity activity)
		{
			// Start needs the activity set here, so dialogs are made through Create rather than
			// with new.
			return new ConfirmDialog { activity = activity };
		}

		public string Message { get; set; }
		public string FooterText { get; set; }
		public string OkButtonText { get; set; } = "OK";
		public string CancelButtonText { get; set; }
		public Action ConfirmAction { get; set; }
		public Action CancelAction { get; set; }

		public void Start ()
		{
			Show (activity.SupportFragmentManager, "ConfirmDialog");
		}

		public override Dialog OnCreateDialog (Bundle savedInstanceState)
		{
			// A non-empty FooterText is set off from the message by a blank line.
			// SetCancelable(false) stops back and outside taps from dismissing the dialog, so it
			// ends only through a button.
			var builder = new AlertDialog.Builder (Activity)
				.SetMessage (string.IsNullOrEmpty (FooterText) ? Message : Message + "\n\n" + FooterText)
				.SetCancelable (false)
				.SetPositiveButton (OkButtonText, (s, e) => ConfirmAction?.Invoke ());
			// Cancel appears if either its text or its action is set. With only an action the
			// button reads "Cancel"; with only a text it just closes the dialog.
			if (CancelButtonText != null || CancelAction != null)
				builder.SetNegativeButton (CancelButtonText ?? "Cancel", (s, e) => CancelAction?.Invoke ());
			return builder.Create ();
		}
	}

	/// <summary>
	/// A message with a title and an OK button.
	/// </summary>
	public class AlertMessage
	{
		readonly AlertDialog dialog;

		AlertMessage (Activity activity, string title, string message)
		{
			dialog = new AlertDialog.Builder (activity).SetTitle (title).SetMessage (message).SetPositiveButton ("OK", (s, e) => { }).Create ();
		}

		public static AlertMessage Create (Activity activity, string title, string message)
		{
			return new AlertMessage (activity, title, message);
		}

		public void Start ()
		{
			dialog.Show ();
		}
	}
}
