/*
 * Drives the preview and contents screens of the first title's newest issue through the test
 * `Device` against a local content server. Each test starts on that title's grid, and disposal
 * checks that nothing crashed.
 */
using System;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Presentation.Activities;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.ViewModels;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class PreviewTests : IDisposable
	{
		readonly ContentServer server = new ContentServer (TestDevice.SampleCatalog);

		/// <summary>
		/// The grid of the first title, its newest issue not downloaded.
		/// </summary>
		public PreviewTests ()
		{
			TestDevice.OpenGrid (server.Url, 0);
		}

		public void Dispose ()
		{
			server.Dispose ();
			Assert.Empty (Device.Crashes);
		}

		[Fact]
		public void ThePreviewPagesMoveWithThumbnailsSeekBarAndContents ()
		{
			Device.Tap ("button_preview_pages");
			var preview = TestDevice.WaitFor<PublicationDetail> ();
			// The preview shows two pages before any download.
			Assert.Equal (2, preview._viewer.GetPageCount ());

			Device.Tap ("PDFViewCtrl");
			// Gallery items are zero-based while pages are one-based, so item 1 is page 2.
			Device.Item ("galleryThumbnails", 1);
			Assert.Equal (2, preview._viewer.CurrentPage);
			Assert.Contains ("textViewPageNumber \"Page 2/2\"", Device.Describe ());

			// The seek bar is zero-based too: typing 0 shows "Page 1/2".
			Device.Type ("seekBar", "0");
			Assert.Contains ("textViewPageNumber \"Page 1/2\"", Device.Describe ());

			Device.Tap ("tbToc");
			Device.Item ("toc_list", 1);
			Assert.Equal (2, preview._viewer.CurrentPage);
		}

		[Fact]
		public void TheContentsScreenOpensTheReaderAtThePickedPage ()
		{
			// Downloads the issue without media, then returns to the grid so the contents button
			// opens `ContentsActivity`.
			TestDevice.DownloadFeatured (false);
			Device.Back ();
			TestDevice.WaitFor<IssuesGridActivity> ();
			Device.Tap ("button_toc");
			TestDevice.WaitFor<ContentsActivity> ();
			// Waits until all four contents entries are listed before picking one.
			Assert.True (Device.WaitFor (() => Device.Describe ().Contains ("toc_list 4 items")));

			// Item 2 is the third entry, so the reader must open at page 3.
			Device.Item ("toc_list", 2);

			TestDevice.WaitFor<IssueViewerActivity> ();
			Assert.Equal (3, ((PdfViewModel)TorritixApp.AppRouter.Current.ViewModel).CurrentPage);
		}
	}
}
