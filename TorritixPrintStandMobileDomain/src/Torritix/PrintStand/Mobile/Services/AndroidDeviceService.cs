/*
 * Answers device questions for Android: network state from the connectivity service, a hashed
 * device id built from telephony and build identifiers, the platform version and a display model
 * name. The idle-timer flag is only held in a field. It is read and written through tasks that run
 * an empty action and then continue through ContinueOnCurrentThread.
 */
using System;
using Android.Runtime;
using Android.OS;
using Android.Content;
using Android.Telephony;
using Android.Net;
using System.Linq;

using ValvoLin.Android.Threading;
using ValvoLin.Utilities.Services;
using Torritix.PrintStand.Mobile.Domain;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Services
{
    public class AndroidDeviceService : IDeviceService
	{
		private bool isIdleStopped = false;

		private TelephonyManager telManager;

		public Task<bool> IsIdleTimerDisabledAsync()
		{
			return Task.Factory.StartNew((r) => {}, "")
			.ContinueOnCurrentThread((_) => isIdleStopped);
		}

		public Task SetIdleTimerDisabledState (bool isDisabled)
		{
			return Task.Factory.StartNew((r) => {}, "")
			.ContinueOnCurrentThread ((_) => {
				this.isIdleStopped = isDisabled;
			});
		}

		public PhoneIdentification PhoneIdentification {
			get {
				return new PhoneIdentification ()
				{
					Id = DeviceId,
					PlatformType = PlatformType,
				};
			}
		}

		public bool IsOnline
		{
			get
			{
				return CheckConnected ();
			}
		}

		bool CheckConnected ()
		{ 	

			bool isWifiOn = false;
			bool isMobileOn = false; 

			// The device counts as online when any network whose type name, upper-cased, is WIFI
			// or MOBILE is connected; other network types are ignored.
			foreach (var info in ((ConnectivityManager)TorritixApp.Context.GetSystemService
				(Android.Content.Context.ConnectivityService)).GetAllNetworkInfo()) {

				if (info.TypeName.ToUpper().Equals ("WIFI") && info.IsConnected ) {
					isWifiOn = true;
				} 

				if (info.TypeName.ToUpper().Equals ("MOBILE") && info.IsConnected) {
					isMobileOn = true;
				}
			}

			return isWifiOn || isMobileOn;
		}


		public string DeviceId {
            get {
                // Built once and cached: the device id, SIM serial and build serial are joined
                // with nulls skipped, and the hash code of the joined string is returned as text.
                if (deviceId == null)
                {
                    string validDeviceId = "";
                    validDeviceId += TorritixApp.TelManager.DeviceId == null ? "" : TorritixApp.TelManager.DeviceId;
                    validDeviceId += TorritixApp.TelManager.SimSerialNumber == null ? "" : TorritixApp.TelManager.SimSerialNumber;
                    validDeviceId += Android.OS.Build.Serial == null ? "" : Android.OS.Build.Serial;

                    if (string.IsNullOrEmpty(validDeviceId))
                    {
                        // With no identifiers at all, a random GUID's hash is used, so each new
                        // service instance computes a different id.
                        deviceId = Guid.NewGuid().GetHashCode().ToString();
                    }
                    else
                    {
                        deviceId = validDeviceId.GetHashCode().ToString();
                    }

                }

				return deviceId;
			}
		}

		private string deviceId = null;

		public PlatformType PlatformType {
			get {
				return PlatformType.Android;
			}
		}

		public string PlatformVersionNumber {
			get {
				return Android.OS.Build.VERSION.Sdk;
			}
		}

		public string DeviceModel {
			get {	
				
				string manufacturer = Android.OS.Build.Manufacturer;
				string model = Android.OS.Build.Model;

				// For example, manufacturer "foo" with model "bar 2" gives "Foo bar 2", while a
				// model that already starts with the manufacturer name only gets its first letter
				// capitalized.
				if (model.StartsWith (manufacturer)) {
					return Char.ToUpper (model.First())+ model.Substring (1);
				} else {
					return Char.ToUpper (manufacturer.First()) + manufacturer.Substring(1) + " " + model;
				}


			}
		}
	}


}
