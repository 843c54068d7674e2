/*
 * Drives the app from launch through the permission question against a local content server and
 * checks which screen or dialog follows. Each test gets a fresh server from the field initializer,
 * and Dispose stops it and fails the test if the device recorded any crash.
 */
using System;
using System.Linq;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Presentation.Activities;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class StartTests : IDisposable
	{
		ContentServer server = new ContentServer (TestDevice.SampleCatalog);

		public void Dispose ()
		{
			server.Dispose ();
			Assert.Empty (Device.Crashes);
		}

		[Fact]
		public void SeveralTitlesOpenTheTitleList ()
		{
			TestDevice.Launch (server.Url);
			Device.Answer (true);

			var list = TestDevice.WaitFor<TitleListActivity> ();
			Assert.Equal (2, ((TitleListViewModel)list.NavModel).Items.Count);
			// The token is stored after the title list appears, so the test polls until the stored
			// value equals the device's token.
			Assert.True (Device.WaitFor (() => ServiceFactory.Instance.SharedPreferences.StringForKey (RegistrationIntentService.TokenKey) == Device.GcmToken));
		}

		[Fact]
		public void OneTitleOpensItsGrid ()
		{
			// The initializer's server is stopped before the field is replaced, so Dispose only
			// stops the one-title server.
			server.Dispose ();
			// Index 1 keeps only the sample catalog's second title.
			server = new ContentServer (TestDevice.OneTitleCatalog (1));
			TestDevice.Launch (server.Url);
			Device.Answer (true);

			var grid = TestDevice.WaitFor<IssuesGridActivity> ();
			Assert.Equal ("Harbour Monthly", grid.Model.Title.Name);
			Assert.Equal (Android.Views.ViewStates.Gone, grid.ActionBarHomeButton.Visibility);
		}

		[Fact]
		public void ADeniedPermissionIsAskedAgain ()
		{
			TestDevice.Launch (server.Url);
			Device.Answer (false);
			// Refusing the permission is expected to show one dialog.
			Assert.True (Device.WaitFor (() => Device.Dialogs.Count == 1));

			Device.Tap ("button1");

			// After the tap, a new permission request is expected while the splash screen stays in
			// front.
			Assert.True (Device.WaitFor (() => Device.RequestedPermissions != null));
			Assert.IsType<SplashScreen> (Device.Top);
		}

		[Fact]
		public void OfflineTheAlertClosesTheApp ()
		{
			TestDevice.Launch (server.Url);
			// Connectivity is cut before the permission answer, so the offline alert comes next.
			Device.Online = false;
			Device.Answer (true);
			Assert.True (Device.WaitFor (() => Device.Dialogs.Count == 1));
			Assert.Equal ("An internet connection is needed for this.", Device.Dialogs [0].Message);

			Device.Tap ("button1");

			Assert.True (Device.WaitFor (() => Device.Stack.Count == 0));
		}

		[Fact]
		public void BackAtTheRootClosesTheApp ()
		{
			TestDevice.Launch (server.Url);
			Device.Answer (true);
			TestDevice.WaitFor<TitleListActivity> ();

			Device.Back ();

			Assert.True (Device.WaitFor (() => Device.Stack.Count == 0));
		}
	}
}
