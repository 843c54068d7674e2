using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Iid;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Presentation.Activities
{
	/// <summary>
	/// Registers the device for push messages and keeps the token in the settings.
	/// </summary>
	[Service (Exported = false)]
	public class RegistrationIntentService : IntentService
	{
		public const string TokenKey = "GcmToken";
		const string SenderId = "printstand";

		public RegistrationIntentService () : base ("RegistrationIntentService")
		{
		}

		protected override void OnHandleIntent (Intent intent)
		{
			var token = InstanceID.GetInstance (this).GetToken (SenderId, GoogleCloudMessaging.InstanceIdScope, null);
			ServiceFactory.Instance.SharedPreferences.SetString (TokenKey, token);
		}
	}
}
