/*
 * Sends push messages to a running app and checks where each one lands. In the background a
 * message becomes a notification, and opening it routes the user to the issue or shows the text.
 * In the foreground the open screen shows a dialog instead. Inside the reader, an issue message
 * opens that issue. The last test covers `PushNotificationMessage` equality without a device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class PushTests : IDisposable
	{
		readonly ContentServer server = new ContentServer (TestDevice.SampleCatalog);

		public PushTests ()
		{
			TestDevice.Launch (server.Url);
			// Answers the app's first prompt with yes so the title list can open.
			Device.Answer (true);
			TestDevice.WaitFor<TitleListActivity> ();
		}

		public void Dispose ()
		{
			server.Dispose ();
			Assert.Empty (Device.Crashes);
		}

		static void Push (string type, string value, string text)
		{
			// Builds the payload keys the app reads and blocks until handling finishes.
			Device.Push (new Dictionary<string, string> { { "type", type }, { "value", value }, { "text", text } }).Wait ();
		}

		[Fact]
		public void AnIssueMessageInTheBackgroundIsANotificationThatOpensTheIssue ()
		{
			Device.Home ();
			Push ("IssuePublished", "101", "City Weekly 48 is out");
			// An issue message posts its text as the title of notification 100.
			Assert.Equal ("City Weekly 48 is out", Device.Notifications [100].Title);

			Device.OpenNotification (100);
			TestDevice.WaitFor<TitleListActivity> ();
			// Picking the title after opening the notification leads to the announced issue 101.
			// Afterwards the stored message type is cleared and the notification is gone.
			Device.Item ("titlesList", 0);

			var detail = TestDevice.WaitFor<IssueDetailActivity> ();
			Assert.Equal (101, detail.Model.Issue.Id);
			Assert.Null (ServiceFactory.Instance.SharedPreferences.StringForKey (ConstKeys.GCM_MESSAGE_TYPE));
			Assert.Empty (Device.Notifications);
		}

		[Fact]
		public void APublisherMessageInTheBackgroundIsAPlainNotification ()
		{
			Device.Home ();
			Push ("PublisherMessage", "", "Happy holidays");

			// A publisher message posts notification 1, with its text as the title and an empty
			// body.
			Assert.Equal (("Happy holidays", ""), (Device.Notifications [1].Title, Device.Notifications [1].Text));
		}

		[Fact]
		public void InFrontAMessageGoesToTheOpenScreenWithoutANotification ()
		{
			Push ("PublisherMessage", "", "Hello reader");

			Assert.True (Device.WaitFor (() => Device.Dialogs.Count == 1));
			Assert.Equal ("Hello reader", Device.Dialogs [0].Message);
			Assert.Empty (Device.Notifications);
		}

		[Fact]
		public void InTheReaderAnIssueMessageOpensThatIssueInstead ()
		{
			// Opens an issue of the second title first, then returns, so that its issue 201 can be
			// opened from the message later.
			TestDevice.PickTitle (1);
			Device.Item ("item_payment_options", 0);
			TestDevice.WaitFor<IssueViewerActivity> ();
			Device.Back ();
			TestDevice.WaitFor<IssuesGridActivity> ();
			Device.Back ();
			TestDevice.PickTitle (0);
			var reader = TestDevice.DownloadFeatured (false);

			Push ("IssuePublished", "201", "Harbour Monthly November is out");

			// The reader must be replaced by a new one showing page 1 of 2 of issue 201.
			Assert.True (Device.WaitFor (() => Device.Top != reader && Device.Describe ().Contains ("MWPdfViewCtrl page 1 of 2")), Device.Describe ());
			Assert.Equal (201, ((PdfViewModel)TorritixApp.AppRouter.Current.ViewModel).Issue.Id);
		}

		[Fact]
		public void AMessageOpenedFromTheBackgroundReachesTheOpenGrid ()
		{
			// With a single title the app opens straight on that title's grid. A message opened
			// from the notification must still reach it as a dialog.
			using (var oneTitle = new ContentServer (TestDevice.OneTitleCatalog (0))) {
				TestDevice.Launch (oneTitle.Url);
				Device.Answer (true);
				TestDevice.WaitFor<IssuesGridActivity> ();
				Device.Home ();
				Push ("PublisherMessage", "", "Frost tonight");

				Device.OpenNotification (1);

				Assert.True (Device.WaitFor (() => Device.Dialogs.Count == 1));
				Assert.Equal ("Frost tonight", Device.Dialogs [0].Message);
			}
		}

		[Fact]
		public void MessagesAreEqualWithinOneSecond ()
		{
			var sent = new PushNotificationMessage { MessageType = "IssuePublished", MessageContent = "101", ReceiveTime = new DateTime (2026, 12, 14, 10, 0, 0) };
			Func<double, string, PushNotificationMessage> later = (seconds, content) => new PushNotificationMessage { MessageType = sent.MessageType, MessageContent = content, ReceiveTime = sent.ReceiveTime.AddSeconds (seconds) };

			// Messages of the same type and content are equal when received less than a second
			// apart. 0.9 s later counts as equal, a whole second earlier does not, and different
			// content never does.
			Assert.True (sent == later (0.9, "101"));
			Assert.True (sent != later (-1, "101"));
			Assert.True (sent != later (0, "102"));
			Assert.True ((PushNotificationMessage)null == null);
		}
	}
}
