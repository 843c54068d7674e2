using System;
using System.Linq;
using System.Net.Http;
using System.Threading;
using Android.Views;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class BrowsingTests : IDisposable
	{
		readonly ContentServer server = new ContentServer (TestDevice.SampleCatalog);

		public void Dispose ()
		{
			server.Dispose ();
			Assert.Empty (Device.Crashes);
		}

		IssuesGridActivity OpenGrid (int title) => TestDevice.OpenGrid (server.Url, title);

		[Fact]
		public void ATitleTapOpensItsGrid ()
		{
			var grid = OpenGrid (1);

			Assert.Equal ("Harbour Monthly", grid.Model.Title.Name);
			Assert.True (grid.Model.IsMutltiTitle);
			Assert.Equal (ViewStates.Visible, grid.ActionBarHomeButton.Visibility);
		}

		[Fact]
		public void TheGridFeaturesTheNewestIssueAndSearchFiltersIt ()
		{
			var grid = OpenGrid (0);
			var screen = Device.Describe ();
			Assert.Contains ("issue_name \"City Weekly 48\"", screen);
			Assert.Equal (new [] { "City Weekly 47", "City Weekly 46" }, grid.Model.IssueVMS.Select (i => i.Issue.Title));

			Device.Type ("menu_search", "weekly 4");
			Device.Settle ();

			Assert.Equal (3, grid.Model.IssueVMS.Count);
			Assert.DoesNotContain ("last_issue_container", Device.Describe ());
			Device.Type ("menu_search", "");
			Assert.Contains ("last_issue_container", Device.Describe ());
		}

		[Fact]
		public void ARatingReachesTheServerAndComesBackAsTheUsers ()
		{
			OpenGrid (0);

			var http = new HttpClient ();
			http.PostAsync (server.Url + "ratings/TYPE_ISSUE/101", new StringContent ("{\"Rating\": 2}")).Wait ();
			Device.Type ("rating_bar_issues", "4");
			// The server already holds a 2 and the user rates 4, so the average becomes (2 + 4) /
			// 2 = 3 once the app's rating arrives; polling allows up to five seconds for that.
			Assert.True (SpinWait.SpinUntil (() => http.GetStringAsync (server.Url + "ratings/TYPE_ISSUE/101").Result.Contains ("\"AverageRating\":3"), 5000));
			Device.Tap ("more_button");
			TestDevice.WaitFor<IssueDetailActivity> ();

			// The detail screen shows the user's own 4, not the average of 3.
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("rating_bar_issues rating 4")));
		}
	}
}
