/*
 * Starts the app. The splash activity checks the storage and phone-state permissions and asks for
 * any that are missing. Once both are held, it sets up the shared services, database, router and
 * analytics, then runs the initial load model on a worker thread. Load status events come back
 * through OnStatusChanged, which shows messages, closes the app on errors and, on completion,
 * records timing, saves any push extras from the launch intent and routes onward. A GCM listener
 * service turns push messages into notifications that relaunch the splash with those extras when
 * another app is in front, and into a local broadcast when this app is.
 */
using System;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.Gms.Gcm;
using Android.OS;
using Android.Widget;
using GCM.Client;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Presentation.Utils;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;
using SQLite;

namespace Torritix.PrintStand.Mobile.Presentation.Activities
{

	/// <summary>
	/// sqlite-net table model; Id is the primary key, and the database assigns it on insert.
	/// </summary>
	public class DUser
	{
		[PrimaryKey, AutoIncrement]
		public int Id { get; set; }

		public string FirstName { get; set; }

		public string LastName { get; set; }
	}

	[Activity (MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait, 
		Theme = "@style/TorriTix.Theme.Splash",
		ConfigurationChanges = Android.Content.PM.ConfigChanges.Orientation | Android.Content.PM.ConfigChanges.ScreenSize 
		| Android.Content.PM.ConfigChanges.KeyboardHidden)]
	public class SplashScreen : ActivityBase
	{
		/// <summary>
		/// Created at the end of InitApp and null before that, so Bootstrap only starts the load
		/// when InitApp got that far.
		/// </summary>
		InitialLoadViewModel model;
		/// <summary>
		/// Set in OnCreate before the permission check, so the loading time measured at completion
		/// includes any time spent in permission dialogs.
		/// </summary>
		DateTime timeStarted;
		DateTime timeLoaded;
		/// <summary>
		/// If a permission is missing, the request is sent and nothing else happens here; startup
		/// resumes from OnRequestPermissionsResult.
		/// </summary>
		protected override async void OnCreate (Bundle bundle)
		{
			SetRequestedOrientation ();
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.Startup);
			timeStarted = DateTime.UtcNow;
			#region RequestPermissions
			if(HasRequiredPermissions())
			{
				await Bootstrap ();
			}
			#endregion
		}

		/// <summary>
		/// Returns an already completed task when InitApp throws; otherwise it returns the task
		/// from StartNew.
		/// </summary>
		private Task Bootstrap()
		{
			try
			{
				InitApp ();
			}catch(Exception ex)
			{
				// Without the services there is nothing to load: the alert closes the app.
				ConfirmCloseDialog (ex.Message);
				return Task.CompletedTask;
			}
			#pragma warning disable 4014
			// The model's BootStrap runs on a worker thread, so status events arrive off the UI
			// thread and OnStatusChanged marshals them back.
			return Task.Factory.StartNew(()=>model.BootStrap());
		}

		/// <summary>
		/// FilesDir is assigned before the issues root directory and the database path are read,
		/// and ViewModelFactory.Init inside InitStaticServices runs before CreateInitLoadModel. Any
		/// exception stops startup through Bootstrap's catch.
		/// </summary>
		public void InitApp()
		{
			// Without Play Services the GCM registration service is not started, but the rest of
			// initialization still runs.
			if(IsPlayServicesAvailable())
			{
				var intent = new Intent(this, typeof(RegistrationIntentService));
				StartService(intent);
			}

			FactoryFacade.Factory = ServiceFactory.Instance;
			FactoryFacade.LogerFactory = LogerFactory.Instance;
			var wrapper = new ContextWrapper (Android.App.Application.Context);
			Factory.FilesDir = wrapper.FilesDir.AbsolutePath;
			if(!System.IO.Directory.Exists(Factory.Storage.IssuesRootDirectory))
			{
				System.IO.Directory.CreateDirectory (Factory.Storage.IssuesRootDirectory);
			}

			EnsureDatabaseExists ();
			InitStaticServices ();
			FactoryFacade.Factory.Analytics.Initialize(Android.App.Application.Context);
			FactoryFacade.Factory.Analytics.TrackItem (AnalyticEvents.ApplicationStarted.ToString());
			FactoryFacade.Factory.Loger.Flush ();
			model = ViewModelFactory.CreateInitLoadModel ();
			// The handler is attached before Bootstrap starts model.BootStrap on the worker
			// thread.
			model.OnStatusChanged += OnStatusChanged;
		}

		/// <summary>
		/// Opening and then closing a connection at Factory.DatabasePath leaves the database file
		/// in place; no tables are created here.
		/// </summary>
		private void EnsureDatabaseExists()
		{
			var dbPath = System.IO.Path.Combine(Factory.DatabasePath);
			var conn = new SQLite.SQLiteConnection(dbPath, true);
			conn.Commit ();
			conn.Close ();
		}

		const int PERMISSION_REQUEST_CODE = 100;
		/// <summary>
		/// Collects every denied permission. If there are any, it requests them with code 100 and
		/// returns false, and the answer arrives in OnRequestPermissionsResult. It returns true
		/// only when nothing needs asking, and any exception is reported as false.
		/// </summary>
		bool HasRequiredPermissions()
		{
			try
			{
				var permissionList = new System.Collections.Generic.List<string> ();
				var granted = Android.Support.V4.Content.ContextCompat.CheckSelfPermission (this, Manifest.Permission.WriteExternalStorage);
				if (granted == Permission.Denied) 
				{
					permissionList.Add (Manifest.Permission.WriteExternalStorage);
				}
				granted = Android.Support.V4.Content.ContextCompat.CheckSelfPermission(this, Manifest.Permission.ReadPhoneState);
				if (granted == Permission.Denied) 
				{
					permissionList.Add (Manifest.Permission.ReadPhoneState);
				}
				if (granted == Permission.Denied) 
				{
					permissionList.Add (Manifest.Permission.WriteExternalStorage);
				}
				if(permissionList.Count > 0)
				{
					Android.Support.V4.App.ActivityCompat.RequestPermissions (this, permissionList.ToArray (), PERMISSION_REQUEST_CODE);
					return false;
				}
				return true;
			}
			catch (Exception) 
			{
				return false;
			}
		}

		void InitStaticServices()
		{
			TorritixApp.AppRouter = MWRouterMonoDroid.Create ();
			var stringProvider = new StringProviderAndroid (TorritixApp.Context);
			ViewModelFactory.Init (this.Factory, stringProvider);
		}

		/// <summary>
		/// Events can arrive from the worker thread, so all handling runs through RunOnUiThread.
		/// Status types other than Message, NotConnected, Error and Completed are ignored.
		/// </summary>
		void OnStatusChanged(object sender, LoadEventStatusChangeArgs e)
		{
			RunOnUiThread (() => 
				{
					if(e.Type == LoadStatusChangeType.Message)
					{
						Toast.MakeText (this, e.Message, ToastLength.Long).Show ();
					}
					else if(e.Type == LoadStatusChangeType.NotConnected || e.Type == LoadStatusChangeType.Error)
					{
						ConfirmCloseDialog(e.Message);
						return;
					}
					else if(e.Type == LoadStatusChangeType.Completed)
					{
						timeLoaded = DateTime.UtcNow;
						Factory.Preferences.LastStartTime = timeLoaded;
						// The seconds from the splash's start to the loaded catalog, e.g. 12.
						Factory.Preferences.LastLoadingTime = (int)(timeLoaded - timeStarted).TotalSeconds;
						// Reads this activity's launch Intent, so extras put there by
						// MyGcmListenerService's notifications are saved before the next screen
						// opens.
						CheckForPushMessages ();
						MWNavItem navItem = null;
						// A multi-title app opens the title list; otherwise it goes straight to
						// the issue grid of model.FirstTitle.
						if(model.IsMultiTitleApp)
						{
							var initModel = new TitleListViewModel (Factory);
							navItem = new MWNavItem (Screens.TitleList, initModel);
							AppRouter.GoTo (navItem, false, this);
						}
						else
						{
							var initModel = ViewModelFactory.IssueGridViewModelForTitle (model.FirstTitle);
							navItem = new MWNavItem (Screens.IssuesGrid, initModel);
							AppRouter.GoTo (navItem, false, this);
						}					
					}
				});
			
		}

		/// <summary>
		/// Copies the message type and content extras into shared preferences under the same keys.
		/// The content is stored only when a type is present.
		/// </summary>
		public void CheckForPushMessages()
		{
			var notificationType = Intent.GetStringExtra (ConstKeys.GCM_MESSAGE_TYPE);
			if (!string.IsNullOrEmpty (notificationType)) 
			{
				Factory.SharedPreferences.SetString (ConstKeys.GCM_MESSAGE_TYPE, notificationType);
				var notificationValue = Intent.GetStringExtra (ConstKeys.GCM_MESSAGE_CONTENT);
				Factory.SharedPreferences.SetString (ConstKeys.GCM_MESSAGE_CONTENT, notificationValue);
			}
		}

		/// <summary>
		/// Any dismissal of the alert, whether by its Ok button or otherwise, finishes the splash
		/// activity.
		/// </summary>
		void ConfirmCloseDialog (string Message)
		{
			var dialog = UIHelpers.CreateAlertDialog (this, Message, this.Resources.GetString(Resource.String.Ok)); 
			dialog.DismissEvent += delegate(object sender, EventArgs evt) {
				this.Finish(); 
			};
			dialog.Show ();
		}

		/// <summary>
		/// Returns true only for ConnectionResult.Success. A user-resolvable error shows its
		/// message and lets the app go on. Any other error shows a not-supported toast and finishes
		/// the activity. Both of these cases return false.
		/// </summary>
		public bool IsPlayServicesAvailable()
		{
			int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable (this);
			if (resultCode != ConnectionResult.Success) 
			{
				if (GoogleApiAvailability.Instance.IsUserResolvableError (resultCode))
				{
					Toast.MakeText (this, GoogleApiAvailability.Instance.GetErrorString (resultCode), ToastLength.Long).Show ();
				}
				else
				{
					Toast.MakeText (this, "Sorry, this device is not supported", ToastLength.Long).Show ();
					this.Finish ();
				}
				return false;
			}
			else
			{
				return true;
			}
		}

		/// <summary>
		/// Only request code 100 is handled. A permission counts as held if the system already
		/// reports it granted or this result grants it, so a partial answer still passes when the
		/// other permission was granted earlier.
		/// </summary>
		public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
		{
			base.OnRequestPermissionsResult (requestCode, permissions, grantResults);
			if (requestCode == PERMISSION_REQUEST_CODE) 
			{
				var storagePermission = HasPermission (Manifest.Permission.WriteExternalStorage) || IsPermissionApproved (Manifest.Permission.WriteExternalStorage, permissions, grantResults);
				var phoneStatePermission = HasPermission (Manifest.Permission.ReadPhoneState) || IsPermissionApproved (Manifest.Permission.ReadPhoneState, permissions, grantResults);
				#region permission not granted
				// When either permission is missing, a confirm dialog offers to ask again. Its
				// action calls HasRequiredPermissions, which requests them again, and startup then
				// waits for the next callback here.
				if(!storagePermission || !phoneStatePermission)
				{
					ConfirmAction (()=>
						{
							HasRequiredPermissions ();
						},"Cannot continue without the storage and phone state permission");
					return;
				}
				#endregion
				#pragma warning disable 4014
				// Both permissions are held, so Bootstrap is posted to the UI thread and its task
				// is not awaited.
				RunOnUiThread (()=>Bootstrap ());
			}
		}

		/// <summary>
		/// Finds the permission's position in the name array and reads the grant at that index.
		/// Example: names [storage, phone] with results [Granted, Denied] give true for storage and
		/// false for phone. A missing name, null results or a result array that is too short give
		/// false.
		/// </summary>
		bool IsPermissionApproved(string permissionName, string[] permissionsList, Permission[] grantResultsList)
		{
			var ind = Array.FindIndex (permissionsList, obj => obj == permissionName);
			if (ind < 0 || grantResultsList == null || ind >= grantResultsList.Length)
			{
				return false;
			}
			var granted = grantResultsList [ind];
			return granted == Permission.Granted;
		}

		/// <summary>
		/// Asks the system for the current state, independent of any request result.
		/// </summary>
		bool HasPermission(string permission)
		{
			return this.CheckSelfPermission (permission) == Permission.Granted;
		}
	}

	[Service(Exported=false), IntentFilter(new string[]{"com.google.android.c2dm.intent.RECEIVE"})]
	public class MyGcmListenerService : GcmListenerService
	{
		// Notification id and pending-intent request code for issue notifications. It starts at
		// 100 and grows by one per notification, so each one stays separate instead of replacing
		// the last, but only for the life of this service instance.
		int id = 100;
		// When another app is in front, a non-empty value makes an issue notification titled with
		// the text. Failing that, a publisher-message type makes a plain notification, and any
		// other message shows nothing. When this app is in front, the payload goes to a local
		// broadcast instead.
		public override void OnMessageReceived(string from, Bundle data)
		{
			Android.Util.Log.Info("Gmc client","GCM Message Received!");
			var messageType = data.GetString (ConstKeys.MESSAGE_TYPE_KEY);
			var messageValue = data.GetString (ConstKeys.MESSAGE_VALUE_KEY);
			var messageText = data.GetString(ConstKeys.MESSAGE_TEXT_KEY);
			EnsureFactoryStart ();
			// The application title becomes the issue name in the body of the issue notification.
			var appTitle = FactoryFacade.Factory.Configuration.GetConfig().ApplicationTitle;
			if(IsApplicationSentToBackground(this))
			{
				if(!string.IsNullOrEmpty(messageValue))
				{
					CreateNotificationAction (messageText, appTitle, messageValue);
				}
				else if(messageType == PushNotificationMessageType.PublisherMessage)
				{
					CreateNotification (messageText, "");
				}
			}
			else
			{
				ForwardMessageToActivity (data);
			}
		}

		// Repeats the first factory steps of SplashScreen.InitApp when the facade is unset, ahead
		// of the configuration read. The storage directory, database, router and analytics are not
		// set up here.
		private void EnsureFactoryStart()
		{
			if(FactoryFacade.Factory == null)
			{
				FactoryFacade.Factory = ServiceFactory.Instance;
				FactoryFacade.LogerFactory = LogerFactory.Instance;
				var wrapper = new ContextWrapper (Android.App.Application.Context);
				FactoryFacade.Factory.FilesDir = wrapper.FilesDir.AbsolutePath;
			}
		}

		// Only the text, type and value keys are copied, each as a string, into a broadcast with
		// the GCM activity message action. A null or empty payload sends nothing.
		private void ForwardMessageToActivity(Bundle data)
		{
			if(data != null && data.KeySet().Count > 0)
			{
				var intent = new Intent (ConstKeys.GCM_ACTIVITY_MESSAGE_FILTER);
				foreach (var key in data.KeySet()) 
				{
					if(key == ConstKeys.MESSAGE_TEXT_KEY || key == ConstKeys.MESSAGE_TYPE_KEY || key == ConstKeys.MESSAGE_VALUE_KEY)
					{
						intent.PutExtra (key, data.Get(key).ToString ());
					}
				}
				Android.Support.V4.Content.LocalBroadcastManager.GetInstance(this).SendBroadcast (intent);
			}
		}

		// Tapping the notification opens SplashScreen with an issue-published type and the value
		// as content, which CheckForPushMessages saves once loading completes. An empty title
		// becomes "New Issue".
		void CreateNotificationAction(string title, string desc, string value) 
		{
			var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
			var uiIntent = new Intent(this, typeof(SplashScreen));
			uiIntent.PutExtra (ConstKeys.GCM_MESSAGE_TYPE, PushNotificationMessageType.IssuePublished);
			uiIntent.PutExtra (ConstKeys.GCM_MESSAGE_CONTENT, value);
			if(string.IsNullOrEmpty(title))
			{
				title = "New Issue";
			}
			var notification = new Notification(17301647,title);
			notification.Flags = NotificationFlags.AutoCancel;
			// With app title T, the body reads the message body string, a newline, then the issue
			// string, T and the available string joined by spaces.
			desc = this.Resources.GetString (Resource.String.NotificationMessageBody) + "\n"
				+this.Resources.GetString (Resource.String.NotificationIssue)+ " " + desc + " " + this.Resources.GetString (Resource.String.Available);
			notification.SetLatestEventInfo(this,title,
				desc, 
				PendingIntent.GetActivity(this, id, uiIntent, PendingIntentFlags.CancelCurrent));
			notificationManager.Notify (id, notification);
			id++;
		}

		// Publisher messages always use notification id 1 and request code 0, so a newer one
		// replaces the one before. The title also becomes the content extra that the splash
		// stores.
		void CreateNotification(string title, string desc)
		{
			var uiIntent = new Intent(this, typeof(SplashScreen));
			uiIntent.PutExtra (ConstKeys.GCM_MESSAGE_TYPE, PushNotificationMessageType.PublisherMessage);
			uiIntent.PutExtra (ConstKeys.GCM_MESSAGE_CONTENT, title);
			var notificationManager = GetSystemService(Context.NotificationService) as NotificationManager;
			Android.Util.Log.Verbose("CUSTOM MESSAGE", desc);
			Android.Util.Log.Info("CUSTOM MESSAGE", desc);
			var notification = new Notification(17301647,title);
			notification.Flags = NotificationFlags.AutoCancel;
			notification.SetLatestEventInfo (this, title, desc, 
				PendingIntent.GetActivity(this, 0, uiIntent, PendingIntentFlags.CancelCurrent));
			notificationManager.Notify (1, notification);
		}

		// Compares the package of the top activity in the most recent running task with this app's
		// package; a different package means background. An empty task list is treated as
		// foreground.
		public bool IsApplicationSentToBackground(Context context) {
			var activityManager = (ActivityManager)context.GetSystemService(Context.ActivityService);
			var tasks = activityManager.GetRunningTasks(1);
			if (tasks.Count != 0)
			{
				var topActivity = tasks[0].TopActivity;
				if (!topActivity.PackageName.Equals(context.PackageName))
				{
					return true;
				}
			}
			return false;
		}
	}


}
