/*
 * Title row that shows a title's name, issue count, last-published label, description and cover,
 * and opens that title's issue grid when tapped. Inflate builds the view, sets its weight, then
 * calls Init before SetModel, because SetModel writes into the child views that Init looks up.
 * SetModel loads a cover that is already downloaded, or else subscribes to the CDN thumbnail event
 * and requests the download. The event handler reloads the image and unsubscribes once the
 * matching cover arrives.
 */
using System;
using System.Threading.Tasks;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	[Register("torritix.printstand.mobile.presentation.TitlesListItemSmall")]
	public class TitlesListItemSmall : TitlesListItemBase
	{
		public TitlesListItemSmall (Context context) : 			
		base (context)
		{
			
		}
		
		public TitlesListItemSmall (Context context, Android.Util.IAttributeSet attrs) : 			
		base (context, attrs)
		{
			
		}
		
		public TitlesListItemSmall (Context context, Android.Util.IAttributeSet attrs, int defStyle) : 			
		base (context, attrs, defStyle)
		{			
		}

		public TitlesListItemSmall(IntPtr javaReference, JniHandleOwnership transfer) : 
		base (javaReference, transfer)
		{
			
		}
		
		TitleViewModel model;
		IssueImageView imageView;
		TextView tvTitleName;
		TextView tvTotalItems;
		TextView tvLastPublished;
		TextView tvDescription;
		

		
		public override void Init ()
		{
			imageView = FindViewById<IssueImageView> (Resource.Id.issueImage);
			imageView.SetWillNotCacheDrawing(false);
			imageView.SetWillNotDraw(false);
			imageView.ProgressBar = FindViewById<LinearLayout>(Resource.Id.issueLoadingProgress);
			tvTitleName = FindViewById<TextView> (Resource.Id.tvTitleName);			
			tvTotalItems = FindViewById<TextView> (Resource.Id.tvTotalItems);			
			tvLastPublished = FindViewById<TextView> (Resource.Id.tvLastPublished);			
			tvDescription = FindViewById<TextView> (Resource.Id.tvDescription);
			this.Click += HandleClick;
		}
		
		void HandleClick (object sender, EventArgs e)
		{
			var vm = ViewModelFactory.IssueGridViewModelForTitle(model.Title, false) as IssueGridViewModel;
			vm.IsMutltiTitle = true;
			
			var navItem = new MWNavItem(Screens.IssuesGrid, vm, false);
			
			// Detaching the handler before navigating means later taps on this row do nothing.
			this.Click -= HandleClick;
			AppRouter.GoTo (navItem, false, this.Context);
		}

		public async void SetModel(IViewModel model)
		{
			this.model = model as TitleViewModel;
			// The label and the download check run as background tasks while the plain text fields
			// are set, and both are awaited only when they are needed.
			var getLabelTask = Task.Factory.StartNew(() => {
				return this.model.LastPublishedDateLabel;
			});
			var isCoverDownloaded = Task.Factory.StartNew(() => this.model.IsCoverDownloaded);
			tvTitleName.Text = this.model.TitleName;			
			tvTotalItems.Text = this.model.IssuesCountLabel;		
			tvDescription.Text = this.model.TitleDescription;
			tvLastPublished.Text = await getLabelTask;
			
			// Set downloaded issue cover otherwise download it
			if(await isCoverDownloaded) {
				ReloadImage();
			} else {
				RequestImageDownload();
			}
				
		}
		
		public void RequestImageDownload()
		{
			// The CDN event is raised for every thumbnail download, so OnImageDownloadFinished
			// filters the results itself.
			model.Factory.CDN.DownloadIssueThumbnailFinished += OnImageDownloadFinished;
			model.RequestCoverDownload();
			
		}
		
		public void ReloadImage ()
		{
			model.CoverImagePath.LoadImageAsync(imageView);
		}
		
		void OnImageDownloadFinished(object sender, System.ComponentModel.AsyncCompletedEventArgs e)
		{
			var issueCDNToken = e.UserState as IssueCDNToken;
			// Proceeds only for a completed, error-free cover-image download whose issue is this
			// title's LastIssue; all other completions are ignored and the subscription stays.
			if(issueCDNToken != null && 
				!e.Cancelled &&
				e.Error == null && 
				issueCDNToken.Issue != null && 
				issueCDNToken.ItemType == IssueFileItemTypes.CoverImage && 
				issueCDNToken.Issue == model.LastIssue)
			{
				
				var ctx = Context as Android.App.Activity;
				// Image loading and unsubscribing run on the UI thread, and only after the cover
				// this row was waiting for has arrived.
				ctx.RunOnUiThread(()=>{
						ReloadImage();
						model.Factory.CDN.DownloadIssueThumbnailFinished -= OnImageDownloadFinished;
				});
			}
			
		}
		
		public static TitlesListItemSmall Inflate (
			LayoutInflater inflater,
			TitleViewModel model,
			float weight)
		{			
			// The layout is inflated with no parent, so SetWeight sets the layout parameters
			// explicitly.
			var item = (TitlesListItemSmall)inflater.Inflate (Resource.Layout.TitlesListItemSmall, null);
			item.SetWeight (weight);
			item.Init ();
			item.SetModel (model);
			return item;
		}

		public void RemovePadding ()
		{
			SetPadding (0, 0, 0, 0);
		}

		public void SetWeight (float weight)
		{
			// Fills the parent in both directions; the weight decides this row's share of the
			// space in a weighted parent.
			LayoutParameters = new LinearLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent, weight);
		}
	}
}
