/*
 * Tests the data services and view models without UI against the local content server. It covers
 * catalog bootstrapping and its error states, the title list's filter and cell sizes, and bookmark
 * storage. It also covers full and thumbnail downloads reported through CDN events, and ratings.
 * Each test starts a fresh `ServiceFactory` on the server, and most load the catalog before
 * reading issues.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using StandIn;
using Torritix.PrintStand.Mobile;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class ServiceTests : IDisposable
	{
		readonly ContentServer server = new ContentServer (TestDevice.SampleCatalog);
		readonly ServiceFactory factory;

		public ServiceTests ()
		{
			factory = TestDevice.Start (server.Url);
		}

		public void Dispose ()
		{
			server.Dispose ();
		}

		/// <summary>
		/// Subscribes before bootstrapping so every status is caught. Tests expect exactly one, the
		/// final status.
		/// </summary>
		List<LoadEventStatusChangeArgs> BootStrap (InitialLoadViewModel model)
		{
			var statuses = new List<LoadEventStatusChangeArgs> ();
			model.OnStatusChanged += (s, e) => statuses.Add (e);
			model.BootStrap ();
			return statuses;
		}

		[Fact]
		public void TheCatalogLoadsIntoTheDatabaseKeepingWhatTheDeviceKnows ()
		{
			var model = new InitialLoadViewModel (factory);

			Assert.Equal (LoadStatusChangeType.Completed, BootStrap (model).Single ().Type);
			Assert.True (model.IsMultiTitleApp);
			Assert.Equal ("City Weekly", model.FirstTitle.Name);
			var issues = factory.Issues.ForPublication (1);
			Assert.Equal (new [] { 101, 102, 103 }, issues.Select (i => i.Id));
			// Issues come in id order, and only the first is marked newest.
			Assert.Equal (new [] { true, false, false }, issues.Select (i => i.IsNewest));

			issues [1].DownloadedVersion = "1.0.0";
			factory.Issues.Save (issues [1]);
			// Loading the catalog again must keep the version the device recorded for issue 102.
			factory.Publications.LoadCatalog ();
			Assert.Equal ("1.0.0", factory.Issues.ById (102).DownloadedVersion);
		}

		[Fact]
		public void OfflineServerAndDataErrorsEndTheLoad ()
		{
			Device.Online = false;
			Assert.Equal (LoadStatusChangeType.NotConnected, BootStrap (new InitialLoadViewModel (factory)).Single ().Type);

			Device.Online = true;
			var broken = Path.Combine (Device.DataDir, "broken");
			Directory.CreateDirectory (broken);
			// An empty served folder makes the catalog request fail, and the error message carries
			// the 404 status.
			using (var missing = new ContentServer (broken)) {
				var fresh = TestDevice.Start (missing.Url);
				var status = BootStrap (new InitialLoadViewModel (fresh)).Single ();
				Assert.Equal (LoadStatusChangeType.Error, status.Type);
				Assert.Contains ("404", status.Message);

				// A catalog whose `Id` is text rather than a number also ends in `Error`.
				File.WriteAllText (Path.Combine (broken, "catalog.json"), "[{\"Id\": \"one\"}]");
				Assert.Equal (LoadStatusChangeType.Error, BootStrap (new InitialLoadViewModel (fresh)).Single ().Type);
			}
		}

		[Fact]
		public async Task TheTitleListFiltersItsTitlesAndSizesItsCells ()
		{
			factory.Publications.LoadCatalog ();
			var list = new TitleListViewModel (factory);
			await list.RefreshItemsAsync ();

			Assert.Equal (new [] { "City Weekly", "Harbour Monthly" }, list.Items.Select (t => t.TitleName));
			// With two titles the first cell is `Big`; once the filter leaves one title, that cell
			// is `Medium`.
			Assert.Equal (TitleGridCellType.Big, list.CellTypeForItemAt (0));
			// The filter matches regardless of case, and a title it hides gives index -1.
			list.Filter = "HARB";
			Assert.Equal ("Harbour Monthly", list.Items.Single ().TitleName);
			Assert.Equal (TitleGridCellType.Medium, list.CellTypeForItemAt (0));
			Assert.Equal (-1, list.IndexOfItemWithId (1));
			list.FilterEnabled = false;
			Assert.Equal (2, list.Items.Count);

			var city = list.Items [0];
			// The labels summarise the first title's three issues and its latest date; `LastIssue`
			// is the newest issue, 101.
			Assert.Equal ("3 issues", city.IssuesCountLabel);
			Assert.Equal ("Last published 30 Nov 2026", city.LastPublishedDateLabel);
			Assert.Equal (101, city.LastIssue.Id);

			foreach (var shown in list.Items)
				await list.RefreshItemsAsync ();
			// Builds a factory whose files folder lies under the database path. Its refresh must
			// fail, and `IsRefreshing` must be cleared afterwards.
			var failing = new TitleListViewModel (new ServiceFactory { FilesDir = Path.Combine (factory.DatabasePath, "files") });
			await Assert.ThrowsAnyAsync<Exception> (() => failing.RefreshItemsAsync ());
			Assert.False (failing.IsRefreshing);
		}

		[Fact]
		public void BookmarksAreSavedFoundAndDeleted ()
		{
			// `Save` returns the stored bookmark with its assigned `Id`; lookup by issue and page
			// finds only the page 3 one.
			var bookmark = factory.Bookmarks.Save (new Bookmark { IssueId = 101, PageNumber = 3, Date = DateTime.UtcNow });
			factory.Bookmarks.Save (new Bookmark { IssueId = 101, PageNumber = 4 });

			Assert.Equal (bookmark.Id, factory.Bookmarks.GetBookmarksByIssueAndPage (101, 3).Single ().Id);
			factory.Bookmarks.Delete (bookmark);
			Assert.Empty (factory.Bookmarks.GetBookmarksByIssueAndPage (101, 3));
		}

		[Fact]
		public async Task AFullDownloadReportsProgressAndKeepsTheIssue ()
		{
			factory.Publications.LoadCatalog ();
			var issue = factory.Issues.ById (101);
			var percents = new List<int> ();
			AsyncCompletedEventArgs finished = null;
			factory.CDN.DownloadFullIssueProgressChanged += (s, e) => percents.Add (e.ProgressPercentage);
			factory.CDN.DownloadFullIssueFinished += (s, e) => finished = e;

			await factory.CDN.DownloadFullIssue (issue, true);

			Assert.Null (finished.Error);
			Assert.Same (issue, ((IssueCDNToken)finished.UserState).Issue);
			// Progress only rises and ends at 100. The finish event's token carries the same issue
			// instance.
			Assert.Equal (percents.OrderBy (p => p), percents);
			Assert.Equal (100, percents.Last ());
			Assert.True (File.Exists (factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Pdf, 1)));
			Assert.True (File.Exists (factory.Storage.GetVideoPath (issue, "festival.mp4")));
			// A finished download records the catalog version and the issue's video. The issue is
			// no longer reported as downloading.
			Assert.Equal ("1.0.1", factory.Issues.ById (101).DownloadedVersion);
			Assert.Equal ("festival.mp4", factory.Issues.GetVideos (issue).Single ().FileName);
			Assert.False (factory.CDN.IsDownloading (issue));
		}

		[Fact]
		public async Task ACancelledDownloadLeavesNoContents ()
		{
			factory.Publications.LoadCatalog ();
			var issue = factory.Issues.ById (101);
			AsyncCompletedEventArgs finished = null;
			// Cancels at the first progress report. The finish event is then marked cancelled, and
			// no page file or version remains.
			factory.CDN.DownloadFullIssueProgressChanged += (s, e) => factory.CDN.CancelFullIssueDownload (issue);
			factory.CDN.DownloadFullIssueFinished += (s, e) => finished = e;

			await factory.CDN.DownloadFullIssue (issue, false);

			Assert.True (finished.Cancelled);
			Assert.False (File.Exists (factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Pdf, 1)));
			Assert.Null (factory.Issues.ById (101).DownloadedVersion);
		}

		[Fact]
		public async Task ThumbnailEventsCarryTheirToken ()
		{
			var issue = new Issue { Id = 102 };
			var events = new List<AsyncCompletedEventArgs> ();
			factory.CDN.DownloadIssueThumbnailFinished += (s, e) => events.Add (e);

			await factory.CDN.DownloadIssueThumbnail (issue, IssueFileItemTypes.Thumbnail);
			// An issue the server does not have still raises the finish event, with `Error` set
			// rather than an exception.
			await factory.CDN.DownloadIssueThumbnail (new Issue { Id = 999 }, IssueFileItemTypes.CoverImage);

			// The token pairs the issue with the item type that was asked for.
			var token = (IssueCDNToken)events [0].UserState;
			Assert.Equal ((issue, IssueFileItemTypes.Thumbnail), (token.Issue, token.ItemType));
			Assert.Null (events [0].Error);
			Assert.True (File.Exists (factory.Storage.GetIssueItemPath (issue, IssueFileItemTypes.Thumbnail, 1)));
			Assert.NotNull (events [1].Error);
		}

		[Fact]
		public async Task RatingsAverageWhatTheServerWasSentAndKeepTheUsersOwn ()
		{
			// Before any rating, the result is not a `UserItemRating`.
			Assert.IsNotType<UserItemRating> (await factory.Statistics.GetItemRatingAsync (ProductItemType.TYPE_ISSUE, "101"));

			await factory.Statistics.RateItemAsync (ProductItemType.TYPE_ISSUE, "101", 5);
			await factory.Statistics.RateItemAsync (ProductItemType.TYPE_ISSUE, "101", 2);
			var rating = (UserItemRating)await factory.Statistics.GetItemRatingAsync (ProductItemType.TYPE_ISSUE, "101");

			// The average covers both ratings sent, (5 + 2) / 2 = 3.5. The user's own rating is
			// the latest, 2.
			Assert.Equal (3.5f, rating.AverageRating);
			Assert.Equal (2f, rating.UserRating);
		}
	}
}
