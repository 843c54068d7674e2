/*
 * Exercises the issue reader after a full download with media. It checks that page moves from
 * thumbnails, search, contents and overlays keep the model, the PDF view and the seek bar in step.
 * It also covers landscape spreads, bookmarks, overlay actions and the text view with its styles.
 * `AtPage` is the shared check that all three parts agree.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class ReaderTests : IDisposable
	{
		readonly ContentServer server = new ContentServer (TestDevice.SampleCatalog);
		IssueViewerActivity reader;
		PdfViewModel model;

		/// <summary>
		/// Downloads the newest issue of the first title, with its media, and opens it.
		/// </summary>
		public ReaderTests ()
		{
			TestDevice.OpenGrid (server.Url, 0);
			reader = TestDevice.DownloadFeatured (true);
			// The router's current view model is the reader's `PdfViewModel`; tests compare its
			// page with the views.
			model = (PdfViewModel)TorritixApp.AppRouter.Current.ViewModel;
		}

		public void Dispose ()
		{
			server.Dispose ();
			Assert.Empty (Device.Crashes);
		}

		T View<T> (int id) where T : View => reader.FindViewById<T> (id);

		void AtPage (int page)
		{
			Assert.True (Device.WaitFor (() => model.CurrentPage == page));
			// Lets the views catch up with the model before they are read.
			Device.Settle (100);
			// The PDF view is the first child of the layout container. The seek bar is zero-based,
			// so page 2 shows progress 1.
			Assert.Equal (page, ((MWPdfViewCtrl)View<ViewGroup> (Resource.Id.layout_container).GetChildAt (0)).CurrentPage);
			Assert.Equal (page - 1, View<SeekBar> (Resource.Id.thumbnails_seek_bar).Progress);
		}

		[Fact]
		public void ThumbnailsSearchAndContentsMoveEveryPartInStep ()
		{
			Device.Item ("thumbnails", 1);
			AtPage (2);
			// Page 2 has an article, so its text button shows; page 4 has none, so it is gone.
			Assert.Equal (ViewStates.Visible, View<View> (Resource.Id.button_text_article).Visibility);

			Device.Type ("menu_search", "page 4");
			AtPage (4);
			Assert.Equal (ViewStates.Gone, View<View> (Resource.Id.button_text_article).Visibility);

			// A tap on the page brings up the bar, so the home action can open the contents.
			Device.Tap ("MWPdfViewCtrl", 900, 100);
			Device.Tap ("action_bar_home");
			Device.Item ("toc_list", 2);
			AtPage (3);
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("HtmlAnnotationView Tram line opens 12 December")));
		}

		[Fact]
		public void InLandscapeEachSpreadShowsTheOverlaysOfItsTwoPages ()
		{
			var issues = ServiceFactory.Instance.Issues;
			// Page 2's annotations are dropped first, so the "Tram line" overlay seen on the
			// second spread can only come from its other page.
			issues.SaveAnnotations (model.Issue, issues.GetAnnotations (model.Issue).FindAll (a => a.Page != 2));
			Device.Rotate ();
			Device.Settle ();
			Assert.DoesNotContain ("Tram line", Device.Describe ());

			Device.Item ("thumbnails", 1);
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("HtmlAnnotationView Tram line")));

			Device.Type ("menu_search", "page 4");
			Assert.True (Device.WaitFor (() => !Device.Describe ().Contains ("Tram line")));
			Device.Settle ();
			// In landscape, page 4's email overlay is hit at different coordinates than in
			// portrait.
			Device.Tap ("MWPdfViewCtrl", 200, 160);
			Assert.Contains ("Started outside the app: android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL=letters@example.com", Device.News ());
		}

		[Fact]
		public void AReaderOpenedWithoutAnIssueClosesQuietly ()
		{
			Device.Back ();
			var grid = TestDevice.WaitFor<IssuesGridActivity> ();

			// Starts the reader with no issue in its intent. It must close itself and leave the
			// grid on top.
			Device.Run (() => grid.StartActivity (new Intent (grid, typeof (IssueViewerActivity))));

			Device.Settle (300);
			Assert.Same (grid, Device.Top);
		}

		[Fact]
		public void TheBookmarkToggleSavesAndRemoves ()
		{
			Device.Tap ("bookmark_selector");
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("bookmark_selector bookmarked")));
			// One tap saves exactly one bookmark for issue 101, page 1; the second tap deletes it.
			Assert.Single (ServiceFactory.Instance.Bookmarks.GetBookmarksByIssueAndPage (101, 1));

			Device.Tap ("bookmark_selector");
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("bookmark_selector not bookmarked")));
			Assert.Empty (ServiceFactory.Instance.Bookmarks.GetBookmarksByIssueAndPage (101, 1));
		}

		[Fact]
		public void EachOverlayKindDoesItsAction ()
		{
			// Waits for the overlays to be drawn before tapping them.
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("TextView \"\uf04b\"")));
			// This overlay is a link and opens the web view at its address.
			Device.Tap ("MWPdfViewCtrl", 200, 1480);
			var web = TestDevice.WaitFor<WebViewActivity> ();
			Assert.Equal ("http://www.example.com/festival", web.FindViewById<WebView> (Resource.Id.web_page).Url);
			Device.Back ();
			TestDevice.WaitFor<IssueViewerActivity> ();

			// This overlay jumps to page 3.
			Device.Tap ("MWPdfViewCtrl", 200, 1250);
			AtPage (3);
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("HtmlAnnotationView Tram line opens 12 December")));

			Device.Tap ("MWPdfViewCtrl", 900, 100);
			Device.Item ("thumbnails", 1);
			AtPage (2);
			// Page 2's video overlay plays in place; Back stops it and removes the player.
			Device.Tap ("MWPdfViewCtrl", 300, 900);
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("video_player playing http://www.example.com/videos/festival.mp4")));
			Device.Back ();
			Assert.DoesNotContain ("video_player", Device.Describe ());

			Device.Tap ("MWPdfViewCtrl", 900, 100);
			Device.Item ("thumbnails", 3);
			AtPage (4);
			// Page 4's email overlay starts an outside send action addressed to the overlay's
			// recipient.
			Device.Tap ("MWPdfViewCtrl", 200, 270);
			Assert.Contains ("Started outside the app: android.intent.action.SEND message/rfc822 android.intent.extra.EMAIL=letters@example.com", Device.News ());
		}

		[Fact]
		public void TheTextViewShowsTheChosenStyleAndReturnsItsPage ()
		{
			Device.Item ("thumbnails", 1);
			AtPage (2);
			Device.Tap ("button_text_article");
			var text = TestDevice.WaitFor<TextViewActivity> ();
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("Harbour festival")));

			Device.Menu ("style_sepia");
			// Choosing sepia runs a script with the sepia background on the article's web view.
			Assert.Contains ("#F4E9DC", text.FindViewById<WebView> (Resource.Id.article_text).Scripts.Last ());
			Device.Tap ("article_next");
			// Moving to the next article and going back must return the reader on that article's
			// page, 3.
			Device.Back ();

			TestDevice.WaitFor<IssueViewerActivity> ();
			AtPage (3);
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("HtmlAnnotationView Tram line opens 12 December")));
			// The chosen style is persisted by name under "TextViewStyle".
			Assert.Equal ("SepiaStyle", ServiceFactory.Instance.SharedPreferences.StringForKey ("TextViewStyle"));
		}
	}
}
