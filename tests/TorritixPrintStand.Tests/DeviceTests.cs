/*
 * Tests the device and settings services against a freshly booted `TestDevice`. The first three
 * tests cover the model name, the hashed device id and the online flag. The last test covers
 * settings: one is written at once, one waits for `Commit`, and both must outlive a reboot over
 * the same data directory.
 */
using Torritix.PrintStand.Mobile.Services;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class DeviceTests
	{
		[Fact]
		public void TheModelNameLeavesOutARepeatedManufacturer ()
		{
			TestDevice.Boot ("manufacturer=samsung", "model=SM-G930F");
			Assert.Equal ("Samsung SM-G930F", new AndroidDeviceService ().DeviceModel);

			TestDevice.Boot ("manufacturer=motorola", "model=motorola one");
			// The model already starts with the manufacturer, so the name is not doubled:
			// "motorola" + "motorola one" becomes "Motorola one", with only the first letter
			// raised.
			Assert.Equal ("Motorola one", new AndroidDeviceService ().DeviceModel);
		}

		[Fact]
		public void TheDeviceIdHashesTheTelephonyIdsAndTheSerial ()
		{
			TestDevice.Boot ("device_id=359881", "sim_serial=8901", "serial=R58M");
			var device = new AndroidDeviceService ();

			// The id hashes the device id, SIM serial and serial joined in that order, here
			// "359881" + "8901" + "R58M"; `PhoneIdentification` must carry the same value.
			Assert.Equal ("3598818901R58M".GetHashCode ().ToString (), device.DeviceId);
			Assert.Equal (device.DeviceId, device.PhoneIdentification.Id);
		}

		[Fact]
		public void OnlineFollowsConnectivity ()
		{
			TestDevice.Boot ();
			var device = new AndroidDeviceService ();

			Assert.True (device.IsOnline);
			// `IsOnline` is read live, so changing connectivity after the service was built still
			// shows.
			StandIn.Device.Online = false;
			Assert.False (device.IsOnline);
		}

		[Fact]
		public void WifiDownloadsAreSavedAtOnceAndOfflineModeWaitsForCommit ()
		{
			var dir = TestDevice.Boot ();
			var settings = new ApplicationSettingsService ();
			Assert.True (settings.DownloadIssueOnWifi);

			settings.DownloadIssueOnWifi = false;
			settings.OfflineMode = true;
			// Unlike `DownloadIssueOnWifi`, the offline flag is held back until `Commit`.
			Assert.False (settings.OfflineMode);
			settings.Commit ();
			Assert.True (settings.OfflineMode);

			// Rebooting over the same directory `dir` makes a new service read only what was
			// persisted.
			StandIn.Device.Boot (dir, typeof (Torritix.PrintStand.Mobile.Presentation.Activities.SplashScreen).Assembly);
			var restarted = new ApplicationSettingsService ();
			Assert.False (restarted.DownloadIssueOnWifi);
			Assert.True (restarted.OfflineMode);

			// `Reset` goes back to the defaults seen on first boot: Wi-Fi download on, offline
			// mode off.
			restarted.Reset ();
			Assert.True (restarted.DownloadIssueOnWifi);
			Assert.False (restarted.OfflineMode);
		}
	}
}
