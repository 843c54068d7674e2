/*
 * Two activities that take their IssueViewModel from the router's current non-modal item when they
 * are created. ContentsActivity shows an issue's table of contents once its contents file is on
 * disk. Otherwise it asks the CDN for that file and waits for the matching
 * DownloadPreviewItemFinished event before adding the TocFragment. After that, a change on the
 * contents view model routes to the issue viewer. IssueDetailActivity hands its model to an
 * IssueView and disposes that view when it is destroyed.
 */
using System.ComponentModel;
using Android.App;
using Android.OS;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// An issue's contents, downloaded first when missing; picking an entry opens the issue at its
	/// page, or the issue's detail screen when it is not downloaded.
	/// </summary>
	[Activity (Label = "ContentsActivity", Theme = "@style/TorriTix.Theme.Light")]
	public class ContentsActivity : ModelBaseActionBarActivity<IssueViewModel>, IMWNavigationPage
	{
		TableOfContentsViewModel contents;

		public IViewModel NavModel => Model;
		public Screens Screen => Screens.Contents;
		protected override int ContentViewId => Resource.Layout.Contents;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			Model = AppRouter.CurrentNonModal.ViewModel as IssueViewModel;
			ActionBarTitle.Text = Model.Issue.Title;
			// The handler is subscribed before the download is requested, so a finish event raised
			// by that request reaches it.
			Factory.CDN.DownloadPreviewItemFinished += OnContentsDownloaded;
			// The contents count as present when the contents item with index 1 exists on disk.
			if (System.IO.File.Exists (Factory.Storage.GetIssueItemPath (Model.Issue, IssueFileItemTypes.Contents, 1)))
				ShowContents ();
			else
				Factory.CDN.DownloadPreviewItem (Model.Issue, IssueFileItemTypes.Contents);
		}

		protected override void OnDestroy ()
		{
			// Unsubscribing stops later downloads from calling back into this destroyed activity.
			Factory.CDN.DownloadPreviewItemFinished -= OnContentsDownloaded;
			contents?.Dispose ();
			base.OnDestroy ();
		}

		void OnContentsDownloaded (object sender, AsyncCompletedEventArgs e)
		{
			var token = e.UserState as IssueCDNToken;
			// This event fires for any preview item. Only a contents download of this very issue
			// that ended without error is shown, and the fragment work is moved to the UI thread.
			if (token.ItemType == IssueFileItemTypes.Contents && token.Issue == Model.Issue && e.Error == null)
				RunOnUiThread (ShowContents);
		}

		void ShowContents ()
		{
			contents = TableOfContentsViewModel.Create (Factory, Model.Issue);
			// Any property change of the contents view model is treated as a pick.
			contents.PropertyChanged += OnPicked;
			SupportFragmentManager.BeginTransaction ().Add (Resource.Id.contents_container, TocFragment.Create (contents), "TocFragment").Commit ();
		}

		void OnPicked (object sender, PropertyChangedEventArgs e)
		{
			// The picked entry is found by matching its Id against SelectedToc.
			var item = contents.TocList.Find (t => t.Id == contents.SelectedToc);
			var nav = ViewModelFactory.CreateViewIssueNavItem (Model, true);
			(nav.ViewModel as PdfViewModel)?.ChangePage (this, item.PageNumber);
			AppRouter.GoTo (nav, false, this);
		}
	}
}

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// One issue in full, in its IssueView.
	/// </summary>
	[Activity (Label = "IssueDetailActivity", Theme = "@style/TorriTix.Theme.Light")]
	public class IssueDetailActivity : ModelBaseActionBarActivity<IssueViewModel>, IMWNavigationPage
	{
		IssueView issueView;

		public IViewModel NavModel => Model;
		public Screens Screen => Screens.IssueDetail;
		protected override int ContentViewId => Resource.Layout.IssueDetail;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			Model = AppRouter.CurrentNonModal.ViewModel as IssueViewModel;
			ActionBarTitle.Text = Model.Issue.Title;
			issueView = new IssueView (this);
			// SetModel queues this bind behind any earlier one inside IssueView.
			issueView.SetModel (Model);
		}

		protected override void OnDestroy ()
		{
			// Disposing the IssueView disposes its row item.
			issueView.Dispose ();
			base.OnDestroy ();
		}
	}
}
