// Stand-in for Google Play services and GCM: services are always available, the device hands pushed
// messages to the app's GCM listener service, and registration gives the device's token.
using Android.App;
using Android.Content;
using Android.OS;

namespace Android.Gms.Common
{
	public static class ConnectionResult
	{
		public const int Success = 0;
	}

	public class GoogleApiAvailability : Java.Lang.Object
	{
		public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability ();
		public int IsGooglePlayServicesAvailable (Context context) => ConnectionResult.Success;
		public bool IsUserResolvableError (int errorCode) => false;
		public string GetErrorString (int errorCode) => "Google Play services error " + errorCode;
	}
}

namespace Android.Gms.Gcm
{
	public abstract class GcmListenerService : Service
	{
		public virtual void OnMessageReceived (string from, Bundle data) { }
		public override IBinder OnBind (Intent intent) => null;
	}

	public static class GoogleCloudMessaging
	{
		public const string InstanceIdScope = "GCM";
	}
}

namespace Android.Gms.Iid
{
	public class InstanceID : Java.Lang.Object
	{
		public static InstanceID GetInstance (Context context) => new InstanceID ();

		/// <summary>
		/// The device's registration token.
		/// </summary>
		public string GetToken (string authorizedEntity, string scope, Bundle extras) => StandIn.Device.GcmToken;
	}
}

namespace GCM.Client
{
	/// <summary>
	/// The GCM client library's constants.
	/// </summary>
	public static class Constants
	{
		public const string IntentFromGcmMessage = "com.google.android.c2dm.intent.RECEIVE";
	}
}

namespace Android.Text
{
	/// <summary>
	/// The app uses nothing of this namespace but its name.
	/// </summary>
	public static class TextUtils
	{
	}
}

namespace Android.Provider
{
	/// <summary>
	/// The app uses nothing of this namespace but its name.
	/// </summary>
	public static class MediaStore
	{
	}
}

namespace Android
{
	/// <summary>
	/// The framework's own resources and permission names.
	/// </summary>
	public static class Resource
	{
		public static class Id
		{
			public const int Home = 16908332;
		}
	}

	public static class Manifest
	{
		public static class Permission
		{
			public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
			public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
		}
	}
}
