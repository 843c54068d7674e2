/*
 * Checks the action button on issue rows against the local content server. It covers download with
 * progress and cancel, the switch to READ, the offline refusal, a failed and a paid purchase, and
 * the choice offered for an issue whose downloaded version is behind the catalog. `Billing` is
 * reset on disposal so paid products do not leak into other tests.
 */
using System;
using System.Linq;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Services;
using Xamarin.InAppBilling;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class RowActionTests : IDisposable
	{
		readonly ContentServer server = new ContentServer (TestDevice.SampleCatalog);

		public void Dispose ()
		{
			server.Dispose ();
			Billing.Reset ();
			Assert.Empty (Device.Crashes);
		}

		/// <summary>
		/// Waits until the screen description contains the given text.
		/// </summary>
		static bool Shows (string text) => Device.WaitFor (() => Device.Describe ().Contains (text));

		[Fact]
		public void ADownloadShowsItsProgressAndCanBeCancelled ()
		{
			TestDevice.OpenGrid (server.Url, 0);
			// Slows each server answer so the progress bar stays up long enough to cancel.
			server.Delay = 300;
			Device.Item ("item_payment_options", 0);
			Device.Tap ("button2");
			Assert.True (Shows ("issue_download_progress"));

			Device.Tap ("cancel_download_button");

			// Removes the delay so pending requests end and the cancel can finish.
			server.Delay = 0;
			Assert.True (Device.WaitFor (() => !Device.Describe ().Contains ("issue_download_progress")));
			Device.Settle (300);
			Assert.IsType<IssuesGridActivity> (Device.Top);
			Assert.True (Shows ("Button \"DOWNLOAD\""));
			// The row offers DOWNLOAD again and no version of issue 101 was recorded.
			Assert.Null (ServiceFactory.Instance.Issues.ById (101).DownloadedVersion);
		}

		[Fact]
		public void AFinishedDownloadTurnsTheRowToRead ()
		{
			TestDevice.OpenGrid (server.Url, 0);
			TestDevice.DownloadFeatured (false);

			Device.Back ();

			TestDevice.WaitFor<IssuesGridActivity> ();
			Assert.True (Shows ("Button \"READ\""));
		}

		[Fact]
		public void OfflineADownloadIsRefused ()
		{
			TestDevice.OpenGrid (server.Url, 0);
			Device.Online = false;

			Device.Item ("item_payment_options", 0);

			// With no connection, the action shows one dialog and nothing is downloaded.
			Assert.Equal ("An internet connection is needed for this.", Device.Dialogs.Single ().Message);
			Assert.Null (ServiceFactory.Instance.Issues.ById (101).DownloadedVersion);
		}

		[Fact]
		public void ABuyEndsUnpaidWithTheStoresAnswer ()
		{
			TestDevice.OpenGrid (server.Url, 0);
			Device.Item ("issuesGridView", 0);
			TestDevice.WaitFor<IssueDetailActivity> ();
			Assert.True (Shows ("Button \"BUY\""));

			Device.Item ("item_payment_options", 0);

			// The store refuses the purchase. The toast reports its answer code, and the row still
			// offers BUY.
			Assert.Contains ("Toast: The purchase of City Weekly 47 failed: the store answered 4", Device.News ());
			Assert.True (Shows ("Button \"BUY\""));
		}

		[Fact]
		public void AProductThePlayerPaidForIsOfferedForDownload ()
		{
			// Marks the product paid before the app starts, so the action finds the purchase.
			Billing.MarkPaid ("city_weekly_47");
			TestDevice.OpenGrid (server.Url, 0);
			Device.Item ("issuesGridView", 0);
			TestDevice.WaitFor<IssueDetailActivity> ();

			Device.Item ("item_payment_options", 0);

			Assert.True (Shows ("Button \"DOWNLOAD\""));
			Assert.True (ServiceFactory.Instance.Issues.ById (102).IsPurchased);
		}

		/// <summary>
		/// Downloads the newest issue, then starts the app again with that copy one version behind
		/// the catalog, and picks READ.
		/// </summary>
		void ReadAnOutdatedIssue ()
		{
			TestDevice.OpenGrid (server.Url, 0);
			TestDevice.DownloadFeatured (false);
			var issue = ServiceFactory.Instance.Issues.ById (101);
			// Marks the stored copy as version 1.0.0, behind the catalog, before starting the app
			// again on the same data directory.
			issue.DownloadedVersion = "1.0.0";
			ServiceFactory.Instance.Issues.Save (issue);
			TestDevice.Start (server.Url, Device.DataDir);
			Device.Launch ();
			TestDevice.PickTitle (0);
			// The outdated copy is flagged UPDATED on its cover, and READ asks whether to download
			// again.
			Assert.True (Shows ("issue_cover_image image 1x1, UPDATED"));
			Device.Item ("item_payment_options", 0);
			Assert.Equal ("This issue has been updated. Download the new version?", Device.Dialogs.Single ().Message);
		}

		[Fact]
		public void AnOutdatedIssueOpensAsItIsWhenTheUpdateIsDeclined ()
		{
			ReadAnOutdatedIssue ();

			// Declining opens the old copy and keeps version 1.0.0.
			Device.Tap ("button2");

			TestDevice.WaitFor<IssueViewerActivity> ();
			Assert.Equal ("1.0.0", ServiceFactory.Instance.Issues.ById (101).DownloadedVersion);
		}

		[Fact]
		public void AnOutdatedIssueIsDownloadedAgainWhenTheUpdateIsTaken ()
		{
			ReadAnOutdatedIssue ();

			// Accepting downloads the catalog's version, 1.0.1, before reading.
			Device.Tap ("button1");

			TestDevice.WaitFor<IssueViewerActivity> ();
			Assert.Equal ("1.0.1", ServiceFactory.Instance.Issues.ById (101).DownloadedVersion);
		}
	}
}
