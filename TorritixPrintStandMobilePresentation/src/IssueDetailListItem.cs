/*
 * Shows one issue as a list row and keeps it in step with the issue's view model, the shared
 * download and purchase services, and the user's taps. Init subscribes the row to service-wide
 * events and creates its purchase manager. BindModelOnHolder then finds the child views once,
 * fills them from an IssueViewModel and subscribes to that model and its payment options. Changes
 * to the model's properties are sent through PropertyChange to buy, download or open actions, and
 * each service event handler acts only when the event concerns the issue this row currently shows.
 * Dispose, DetachModel and DetachOldModelIfNeeded undo these subscriptions so a recycled or
 * discarded row stops reacting.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Util;
using Android.Widget;
using Java.Interop;
using Torritix.PrintStand.Mobile.Services;
using ValvoLin.Utilities;
using System.Diagnostics;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;
using Android.Support.V4.App;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// The registered Java name lets layout XML and the Android runtime refer to this class by that
	/// exact name.
	/// </summary>
	[Android.Runtime.Register ("torritix.printstand.mobile.presentation.IssueDetailListItem")]
	public class IssueDetailListItem : LinearLayout
	{

		/// <summary>
		/// Rating shown when no rating could be loaded or the rating request threw.
		/// </summary>
		const float DEFAULT_RATING = 3;
		IssueViewModel model;
		PaymentModelsViewModel paymentViewModel;
		/// <summary>
		/// Filled lazily by EnsureHolderTask, so it is null until the first bind starts.
		/// </summary>
		public IssueDetailListItemHolder itemsHolder;
		PaymentAdapter paymentAdapter;
		IInAppPurchaseManager purchaseManager;
        /// <summary>
        /// Guards the one-time creation of itemsHolder when more than one bind runs at once.
        /// </summary>
        public object locker = new object();
        public IssueViewModel Model
        {
            get { return model; }
        }

        public bool IsModelSet
		{
			get { return model != null; }
		}

        /// <summary>
        /// Issue id and update flag recorded at the start of the last bind. They stay set after
        /// DetachModel clears the model.
        /// </summary>
        public int LastModelId{
            get; private set;
        }

        public bool LastModelUpdateStatus
        {
            get;
            private set;
        }

        /// <summary>
        /// Null when the row's context is not a FragmentActivity; the dialogs, navigation and
        /// UI-thread calls below all go through it.
        /// </summary>
        FragmentActivity Activity
        {
            get
            {
                return Context as FragmentActivity;
            }
        }

        public IInAppPurchaseManager PurchaseManager
        {
            get { return purchaseManager; }
            set { purchaseManager = value; }
        }
        bool isDesposed;
		
		public event EventHandler<EventArgs> OnItemPurchased;
        public event EventHandler<EventArgs> OnRequestAdapterRefresh;

		#region Constructors
        public bool IsItemLoaded { get; set; }
        public bool IsDesposed
        {
            get { return isDesposed; }
            set { isDesposed = value; }
        }
		public IssueDetailListItem(BaseActionBarActivity context) : base(context)
		{


		}
       
		public IssueDetailListItem(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
		{
           
		}

		public IssueDetailListItem(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
           
		}

		/// <summary>
		/// Used by the Xamarin runtime when it wraps an existing Java instance of this view.
		/// </summary>
		public IssueDetailListItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		  
		}
		#endregion

		#region Properties
		MWRouterMonoDroid AppRouter
		{
			get { return TorritixApp.AppRouter as MWRouterMonoDroid; }
		}
		IServiceFactory Factory
		{
			get { return ServiceFactory.Instance; }
		}
		#endregion

		#region Public functions
		/// <summary>
		/// Looks up every child view once so later binds reuse the references instead of searching
		/// again. The label prefixes are read here so each bind only formats "label: value".
		/// </summary>
		public IssueDetailListItemHolder CreateHolder()
		{
			IssueDetailListItemHolder holder = new IssueDetailListItemHolder();


			holder.Preview = FindViewById<ButtonTriangleMark>(Resource.Id.button_preview_pages);
			holder.Toc = FindViewById<ButtonTriangleMark>(Resource.Id.button_toc);
			holder.CancelDownload = FindViewById<Button>(Resource.Id.cancel_download_button);
			holder.More = FindViewById<ButtonTriangleMark>(Resource.Id.more_button);
			holder.IsDownloaded = FindViewById<CircleView>(Resource.Id.item_image_is_downloaded);
			holder.RatingBar = FindViewById<CustomRatingBar>(Resource.Id.rating_bar_issues);
			holder.IssueCover = FindViewById<IssueImageView>(Resource.Id.issue_cover_image);
			holder.IssueCover.ProgressBar = FindViewById<ProgressBar>(Resource.Id.image_download_controller);
			holder.IssueDownloadProgress = FindViewById<ProgressBar>(Resource.Id.issue_download_progress);
			holder.PaymentOption = FindViewById<ListView>(Resource.Id.item_payment_options);
			holder.LastIssueName = FindViewById<TextView>(Resource.Id.issue_name);
			holder.LastIssueDescription = FindViewById<TextView>(Resource.Id.issue_description);
			holder.LastIssuePageCount = FindViewById<TextView>(Resource.Id.issue_page_count);
			holder.LastIssueDownloadSize = FindViewById<TextView>(Resource.Id.issue_download_size);
			holder.DatePublished = FindViewById<TextView>(Resource.Id.issue_date_published);
			holder.LastIssueHasMedia = FindViewById<TextView>(Resource.Id.issue_has_media);
			holder.Publisher = FindViewById<TextView>(Resource.Id.issue_publisher);
			holder.Website = FindViewById<TextView>(Resource.Id.issue_publisher_url);
			holder.TitleName = FindViewById<TextView>(Resource.Id.issue_titleName);
			holder.IssuePageCountText = Context.GetString(Resource.String.txt_issueinfo_pagecount);
			holder.IssueDownloadSizeText = Context.GetString(Resource.String.txt_issueinfo_downloadsize);
			holder.PublishedOnText = Context.GetString(Resource.String.txt_issueinfo_publishedon);
			holder.MediaText = Context.GetString(Resource.String.txt_issueinfo_media);
			holder.PublisherText = Context.GetString(Resource.String.txt_publisher);
			holder.WebsiteText = Context.GetString(Resource.String.txt_website);
		
			return holder;
		}

		/// <summary>
		/// Must run before the row can react to downloads or purchases, because the purchase
		/// manager used by TriggerPurchase and RestorePurchase is created only here.
		/// </summary>
		public void Init()
		{
            AttachFactoryEvents();
            purchaseManager = new PlayStoreInAppPurchaseManager(Context as Android.App.Activity, Factory);
		}

		/// <summary>
		/// Shared by the issue model and the payment view model, so it is keyed only on the
		/// property name. Names it does not list are ignored.
		/// </summary>
		private void PropertyChange(object sender, PropertyChangedEventArgs e)
		{


            if (e.PropertyName == "IsIssueDownloading")
            {
                DisplayDownloadIndicationItems();
                itemsHolder.IssueDownloadProgress.Progress = (int)model.InitialProgress;
            }

            else if (e.PropertyName == "SelectedPaymentModel")
            {

                // A null selection, such as the reset done in RequestDownload, dispatches nothing.
                if (model.SelectedPaymentModel != null)
                {
                    switch (model.SelectedPaymentModel.Action)
                    {
                        case PaymentModelActionType.BUY:
                            TriggerPurchase();
                            break;
                           
                        case PaymentModelActionType.DOWNLOAD:
                            DownloadIssue(model.SelectedPaymentModel);
                            break;
                         
                        case PaymentModelActionType.READ:
                            // Passing true means an issue that needs an update first asks whether
                            // to delete the old contents.
                            OpenIssue(true);
                            break;
                    }
                }
                
            }
            else if (e.PropertyName == "DisplayedPaymentModels")
            {
                RefreshPaymentModelList();

            }
		}

        /// <summary>
        /// Invisible rather than Gone keeps the space of the cancel button and progress bar in the
        /// layout. Visibility is assigned only when it changes.
        /// </summary>
        void DisplayDownloadIndicationItems()
        {
            if (model != null)
            {
                var state = model.IsIssueDownloading ? ViewStates.Visible : ViewStates.Invisible;
                if (itemsHolder.CancelDownload.Visibility != state)
                {
                    itemsHolder.CancelDownload.Visibility = state;
                }
                if (itemsHolder.IssueDownloadProgress.Visibility != state)
                {
                    itemsHolder.IssueDownloadProgress.Visibility = state;
                }
            }
        }
		private void OnImageDownloadFinished(object sender, AsyncCompletedEventArgs e)
		{
			// Every row receives every preview-item completion; only a successful cover image for
			// a non-null issue goes further.
			var token = e.UserState as IssueCDNToken;
            if (token != null && !e.Cancelled && e.Error == null && token.Issue != null && token.ItemType == IssueFileItemTypes.CoverImage)
			 {
					Activity.RunOnUiThread(() =>
					{

						// Checked again on the UI thread because the row may have been rebound or
						// detached before this lambda runs. Issues are compared by reference here.
						if (model!= null && model.Issue == token.Issue)
						{
							ReloadImage();
						}

					
					});
			}
		}

        public void RequestImageDownload()
        {
           
            model.RequestCoverDownload();
			
        }

        public void ReloadImage()
        {

            Extensions.LoadImageAsync(model.CoverImagePath, itemsHolder.IssueCover);
        }

        /// <summary>
        /// The lock makes concurrent binds create the holder only once. The returned 0 only gives
        /// callers something to await.
        /// </summary>
        public Task<int> EnsureHolderTask()
        {
            return Task.Factory.StartNew<int>(() =>
                {
                    lock (locker) {
                        if (itemsHolder == null)
                        {
                            itemsHolder = CreateHolder();
                        }
                    }
                    return 0; 
            });
        }

		/// <summary>
		/// The rating, payment options, cover check and green-circle check are started before any
		/// text is set, so they run while the UI is filled in. Each is awaited only where its
		/// result is needed.
		/// </summary>
		public async Task BindModelOnHolder(IssueViewModel model)
		{
            await EnsureHolderTask();
		
            this.model = model;

            LastModelId = model.Issue.Id;
		    LastModelUpdateStatus = model.IsUpdateNeeded;

            // DetachOldModelIfNeeded or DetachModel must remove this subscription before the next
            // bind, or the old model keeps driving this row.
            model.PropertyChanged += PropertyChange;

            var paymentOptionTask = SetPaymentOption(); 
            var shouldShowGreenCircleTask = model.ShouldShowGreenIndicationCircleAsync();
            var isCoverDownloadedTask = Task.Factory.StartNew<bool>(() => { return model.IsCoverDownloaded; });
            var itemRatingTask = Factory.Statistics.GetItemRatingAsync(ProductItemType.TYPE_ISSUE, "" + model.Issue.Id);

            itemsHolder.TitleName.Text = model.TitleName;
            itemsHolder.LastIssueName.Text = model.Issue.Title;

            UIExtensions.SetTextSafe(itemsHolder.LastIssueDescription, model.DescriptionTrimmed);

            // Some layouts lack the detail views; their presence is judged by the page-count view
            // alone.
            if (itemsHolder.LastIssuePageCount != null)
            {
                itemsHolder.LastIssuePageCount.SetText("{0}: {1}", itemsHolder.IssuePageCountText, model.Issue.PageCount);
                itemsHolder.LastIssueDownloadSize.SetText("{0}: {1}", itemsHolder.IssueDownloadSizeText, model.ContentSizeText);
                itemsHolder.LastIssueHasMedia.SetText("{0}: {1}", itemsHolder.MediaText, model.HasMediaTitle);
               
                // Replaces the ContentSizeText shown just above once the async size arrives; a
                // failure leaves that text.
                SetDownloadSize();
           
            }

			itemsHolder.Toc.Enabled= model.IsTocEnabled;
			itemsHolder.Preview.Enabled = model.IsPreviewEnabled;

			SetStyle();



            if (itemsHolder.DatePublished != null)
            {
                itemsHolder.DatePublished.SetText("{0}: {1}", itemsHolder.PublishedOnText, model.PublishedDate);
                itemsHolder.Publisher.SetText("{0}: {1}", itemsHolder.PublisherText, model.PublisherTitle);
                itemsHolder.Website.SetText("{0}: {1}", itemsHolder.WebsiteText, model.PublisherUrl);
            }


            
			// ToViewState turns the green-circle result into a visibility.
			itemsHolder.IsDownloaded.Visibility = (await shouldShowGreenCircleTask).ToViewState();


			await paymentOptionTask;

			// Without a payment list view, paymentAdapter keeps its earlier value, and
			// AttachEventHandlers subscribes to it only when it is not null.
			if (itemsHolder.PaymentOption != null)
			{
				paymentAdapter = paymentOptionTask.Result;
                
                itemsHolder.PaymentOption.Adapter = paymentAdapter;
            }

            AttachEventHandlers();
            itemsHolder.IssueCover.IsUpdated = model.IsUpdateNeeded;
            itemsHolder.IssueCover.Text = Factory.Strings.UPDATED;
            // The cover check runs the same branch as SetCoverImage: reload a downloaded cover, or
            // request it and let OnImageDownloadFinished reload it later.
            if (await isCoverDownloadedTask)
            {
                ReloadImage();
            }
            else
            {
                RequestImageDownload();
            }


            // A failed rating request falls back to DEFAULT_RATING through SetRating(null).
            try
            {
                var itemRating = await itemRatingTask;

                SetRating(itemRating);
            }
            catch
            {
                SetRating(null);
            }


           

            IsItemLoaded = true;
            // The downloading flag is cleared and the indicators hidden before SetDownloadStatus
            // runs. Any change that call makes to IsIssueDownloading reaches the view through
            // PropertyChange.
            model.IsIssueDownloading = false;
            DisplayDownloadIndicationItems();
            model.SetDownloadStatus();

        }

		/// <summary>
		/// ServiceFactory.Instance is shared, so every row subscribes to the same events. This is
		/// why each handler filters by its own model, and why DetachFactoryEvents must run for the
		/// row to be released.
		/// </summary>
		public void AttachFactoryEvents()
		{

            Factory.Purchases.OnPurchaseComplete += PurchaseComplete;
			Factory.CDN.DownloadPreviewItemFinished += OnImageDownloadFinished;
			Factory.CDN.DownloadFullIssueFinished += DownloadIssueFinish;
			Factory.CDN.DownloadFullIssueProgressChanged += DownloadIssueProgressChange;
            Factory.Purchases.OnRestoreComplete += RestorePurchasesComplete;
		}

		public void DetachFactoryEvents()
		{

			Factory.Purchases.OnPurchaseComplete -= PurchaseComplete;
			Factory.CDN.DownloadPreviewItemFinished -= OnImageDownloadFinished;
			Factory.CDN.DownloadFullIssueFinished -= DownloadIssueFinish;
			Factory.CDN.DownloadFullIssueProgressChanged -= DownloadIssueProgressChange;
			Factory.Purchases.OnRestoreComplete -= RestorePurchasesComplete;
		}
        /// <summary>
        /// Removing each handler before adding it keeps repeated binds from stacking duplicate
        /// click handlers on the reused views.
        /// </summary>
        public void AttachEventHandlers()
        {
            itemsHolder.Preview.Click -= OnShowPreviewClick;
            itemsHolder.Preview.Click += OnShowPreviewClick;

            itemsHolder.Toc.Click -= OnShowTocClick;
            itemsHolder.Toc.Click += OnShowTocClick;

            itemsHolder.CancelDownload.Click -= CancelDownload;
            itemsHolder.CancelDownload.Click += CancelDownload;

            itemsHolder.IssueCover.Click -= OnCoverImageClick;
            itemsHolder.IssueCover.Click += OnCoverImageClick;

            if (itemsHolder.More != null)
            {
                itemsHolder.More.Click -= OnMoreButtonClick;
                itemsHolder.More.Click += OnMoreButtonClick;
            }

            if (paymentAdapter != null)
                paymentAdapter.SelectedPaymentModel += SelectedPaymentModel;
            
        }
        /// <summary>
        /// Removes only the model and payment subscriptions; factory events stay attached until
        /// Dispose.
        /// </summary>
        public void DetachEventHanderls()
		{
			if (model != null)
				model.PropertyChanged -= PropertyChange;
			if (paymentViewModel != null)
				paymentViewModel.PropertyChanged -= PropertyChange;
			
			if (paymentAdapter != null)
				paymentAdapter.SelectedPaymentModel -= SelectedPaymentModel;

           
		}

		/// <summary>
		/// A UserItemRating shows the user's own rating, and any other rating shows the average.
		/// For example, UserRating 5 shows 5 even when AverageRating is 2.
		/// </summary>
		void SetRating(ItemRating itemRating)
		{
			float rating = DEFAULT_RATING;

			if (itemRating != null)
			{
				if (itemRating is UserItemRating)
				{
					rating = (itemRating as UserItemRating).UserRating;
				}
				else
				{
					rating = itemRating.AverageRating;
				}
			}

			// The change handler is removed while the value is set in code, so loading a rating is
			// not sent back to the server as a vote.
			itemsHolder.RatingBar.RatingBarChange -= OnRatingBarChange;
			itemsHolder.RatingBar.Rating =  rating;
			itemsHolder.RatingBar.RatingBarChange += OnRatingBarChange;
		}
		void OnRatingBarChange(object sender, RatingBar.RatingBarChangeEventArgs e)
		{
			if (model!= null)
			{
				// Math.Round rounds half to even: 4.5 is sent as 4 and 3.5 as 4.
				Factory.Statistics.RateItemAsync(ProductItemType.TYPE_ISSUE, "" + model.Issue.Id, (int)Math.Round(e.Rating));
			}
		}
		#endregion




		#region Event handler methods

		private void OnMoreButtonClick(object sender, EventArgs e)
		{
            // Opens the issue view without the update prompt that OpenIssue shows.
            MWNavItem nav = ViewModelFactory.CreateViewIssueNavItem(model, false);

            AppRouter.GoTo(nav, false, Activity);
		}

		private void OnCoverImageClick(object sender, EventArgs e)
		{
            // Tapping the cover opens the issue only when the host activity is IssuesGridActivity.
            // On other screens the tap does nothing.
            if (Activity is IssuesGridActivity) {
				OpenIssue();
			}
		}

		private void OnShowPreviewClick(object sender, EventArgs e)
		{
			// Preview navigation happens only when preview pages are enabled; otherwise the tap
			// does nothing.
			var previewViewModel = ViewModelFactory.PreviewIssueViewModel(model.Issue);

			if (previewViewModel.IsPreviewPagesEnabled)
			{
				var nav = ViewModelFactory.CreatePreviewIssueNavItem(previewViewModel);
				AppRouter.GoTo(nav, false, Activity);
			}


		}

        public void OnShowTocClick(object sender, EventArgs e)
		{
			var nav = ViewModelFactory.CreateTocNavItem(model.Issue);

			AppRouter.GoTo(nav, false, Activity);
		}

		public void CancelDownload(object sender, EventArgs e)
		{
			model.CancelFullIssueDownload();
		}
		#endregion
		void SetCoverImage()
		{

			if (model.IsCoverDownloaded)
			{
                ReloadImage();
			}
			else
			{
				RequestImageDownload();
			}
		}

		/// <summary>
		/// With checkUpdate false, an issue flagged for update opens directly, which is how both
		/// dialog answers below avoid asking again.
		/// </summary>
		void OpenIssue(bool checkUpdate = true)
		{
            if (model.IsUpdateNeeded && checkUpdate)
            {
                HandleOnUpdateNeeded();

            }
            else
            {
                MWNavItem nav = ViewModelFactory.CreateViewIssueNavItem(model,true);
                AppRouter.GoTo(nav, false, Activity);
            }

		}

		void HandleOnUpdateNeeded()
		{
           
                ConfirmDialog diag = ConfirmDialog.Create(Activity);

                diag.Message = Activity.GetString(Resource.String.txt_issueupdate);
                diag.OkButtonText = Activity.GetString(Resource.String.txt_yes);
                diag.CancelButtonText = Activity.GetString(Resource.String.txt_no);
                // Yes deletes the stored contents and asks the owner to refresh the adapter before
                // opening; No opens the existing contents.
                diag.ConfirmAction = () =>
                {

                    model.DeleteIssueContents();
                
                    OnRequestAdapterRefresh(this, new EventArgs());

                    OpenIssue(false);

                };
                diag.CancelAction = () =>
                {

                    OpenIssue(false);

                };



                diag.Start();


		}
		/// <summary>
		/// Offline devices get the network-needed screen and nothing is downloaded. For an issue
		/// with media, Yes downloads with media and No calls RequestDownload with includeMedia
		/// false.
		/// </summary>
		void DownloadIssue(ItemPaymentViewModel paymentModel)
		{
				
				if (Factory.Device.IsOnline)
				{
						if (model.HasMedia)
					{
						ConfirmDialog diag = ConfirmDialog.Create(Activity);

						diag.Message = Activity.GetString(Resource.String.txt_issue_contains_mediacontent);
						diag.FooterText = Activity.GetString(Resource.String.txt_issue_contains_mediacontent_footer);
						diag.OkButtonText = Activity.GetString(Resource.String.txt_yes);
						diag.CancelButtonText = Activity.GetString(Resource.String.txt_no);
						diag.ConfirmAction = () =>
						{

							RequestDownload(paymentModel);

						};
						diag.CancelAction = () =>
						{

							RequestDownload(paymentModel,false);

						};

						diag.Start();

				    }else
					{
						RequestDownload(paymentModel);
					}

				}
				else
				{
					AppRouter.ShowNetworkConnectionIsNeeded(Activity);
				}
		}

        /// <summary>
        /// Clears the selection once the download has started and refreshes the My Library screen's
        /// view model.
        /// </summary>
        void RequestDownload(ItemPaymentViewModel pm, bool includeMedia = true)
		{
            model.DownloadFullIssue(pm, includeMedia);
            model.SelectedPaymentModel = null;

            AppRouter.RefreshViewModelForScreens(Screens.MyLibrary);
		}

		/// <summary>
		/// Every row receives every full-issue completion, and only the row showing that issue
		/// reacts. The progress bar is forced to 100 before the issue is opened; a cancelled or
		/// failed download only ends the row's progress.
		/// </summary>
		public void DownloadIssueFinish(object sender, AsyncCompletedEventArgs e)
		{
            // Matching is by issue id, while the progress handler below compares issue references.
            if (model != null && model.Issue.Id == (e.UserState as IssueCDNToken).Issue.Id)
            {

                Activity.RunOnUiThread(() =>
               {
                   model.IsIssueDownloading = false;
                   if (e.Cancelled || e.Error != null)
                       return;
                   model.IsFirstTimeDownload = true;

                   MWNavItem nav = ViewModelFactory.CreateViewIssueNavItem(model,true);

                   itemsHolder.IssueDownloadProgress.Progress = 100;
                   itemsHolder.IssueCover.IsUpdated = model.IsUpdateNeeded;
                   itemsHolder.IssueCover.Invalidate();
                   RefreshPaymentModelList();
                   AppRouter.GoTo(nav, false, Activity);
               });


            }
		}

		void DownloadIssueProgressChange(object sender, ItemDownloadProgressChangedEventArgs e)
		{
            // Progress is applied only for this row's issue, with the percentage written as is on
            // the UI thread.
            var progressToken = e.UserState as IssueCDNToken;

            bool isValid = progressToken != null && model != null;
            if (isValid && progressToken.Issue == model.Issue)
            {
                Activity.RunOnUiThread(() =>
                {

                    itemsHolder.IssueDownloadProgress.Progress = e.ProgressPercentage;



                });
            }
		}
		/// <summary>
		/// Toc and Preview text use the active or inactive color depending on whether they are
		/// enabled, while their triangles always use the active triangle color.
		/// </summary>
		void SetStyle()
		{
            var tocColor = model.IsTocEnabled ? model.Style.TextButtonColorActive : model.Style.TextButtonColorInactive;
			itemsHolder.Toc.TriangleColor = model.Style.TriangleColorActive.ToColor();
            itemsHolder.Toc.SetTextColor (tocColor.ToColor());


            var previewColor = model.IsPreviewEnabled ? model.Style.TextButtonColorActive : model.Style.TextButtonColorInactive;
            itemsHolder.Preview.TriangleColor = model.Style.TriangleColorActive.ToColor();
            itemsHolder.Preview.SetTextColor (previewColor.ToColor());

				if (itemsHolder.More != null)
				{
					itemsHolder.More.TriangleColor = model.Style.TextButtonColorActiveThree.ToColor();
					itemsHolder.More.SetTextColor (model.Style.TextButtonColorActiveThree.ToColor ());
				}

            itemsHolder.IssueCover.TriangleColor = model.Style.TriangleColorUpdate.ToColor();
            // On devices that are not phones, the cover's update triangle is enlarged to 100
            // converted with ConvertToPixels.
            if (!Activity.IsPhone())
            {
                itemsHolder.IssueCover.TriangleSize = Activity.ConvertToPixels(100);
            }

		}
		/// <summary>
		/// The previous payment view model is unsubscribed before a new one is built on a
		/// background task. Without this, old options would keep firing PropertyChange on this row.
		/// </summary>
		Task<PaymentAdapter> SetPaymentOption()
		{

			if (paymentViewModel != null)
			{
				paymentViewModel.PropertyChanged -= PropertyChange;
			}
		
            return Task.Factory.StartNew(() =>
                {
                    paymentViewModel = new Torritix.PrintStand.Mobile.ViewModels.PaymentModelsViewModel(model.Issue);
                    // Reverse is applied each time the models are rebuilt or refreshed, here and
                    // in PurchaseComplete and RestorePurchasesComplete.
                    paymentViewModel.DisplayedPaymentModels.Reverse();
                    paymentViewModel.PropertyChanged += PropertyChange;
                
                    return new PaymentAdapter(Activity, paymentViewModel);
            });
		}

		/// <summary>
		/// Forwards the adapter's selection to the model, whose SelectedPaymentModel change
		/// PropertyChange then dispatches.
		/// </summary>
		private void SelectedPaymentModel(object sender, PaymentModelSelectedEventArgs e)
		{
			{


                model.SelectedPaymentModel = e.SelectedModel;
                
			}
		}
		void TriggerPurchase()
		{
			// Buying an auto-renewing subscription from an issue that is not the newest first
			// shows an OK-only message, and the purchase is requested only from its confirm
			// action.
			if (!model.Issue.IsNewest && model.SelectedPaymentModel.PaymentStrategy == PaymentStrategies.AutoRenewingSubscription)
			{
				ConfirmDialog diag = ConfirmDialog.Create(Activity);

				diag.Message = Activity.GetString(Resource.String.txt_newprintissue_message);
				diag.OkButtonText = Activity.GetString(Resource.String.txt_ok);

				diag.ConfirmAction = () =>
				{
					// Many rows share Factory.Purchases, so each purchase first registers this
					// row's own manager.
					Factory.Purchases.SetInAppPurchaseManager(purchaseManager);
					model.SelectedPaymentModel.ToPurchaseViewModel().RequestPurchase();

				};


				diag.Start();

			}
			else
			{
				Factory.Purchases.SetInAppPurchaseManager(purchaseManager);
				model.SelectedPaymentModel.ToPurchaseViewModel().RequestPurchase();
			}
		}
		void RestorePurchase()
		{
			// Registers this row's manager before restoring, as TriggerPurchase does before
			// buying.
			Factory.Purchases.SetInAppPurchaseManager(purchaseManager);
			Factory.Purchases.RestorePastPurchases();
		}
		void RefreshPaymentModelList()
		{
			if (paymentAdapter != null)
			{
				// Notifies the adapter and then assigns it to the list again; it does nothing
				// before a payment adapter exists.
				paymentAdapter.NotifyDataSetChanged();
				itemsHolder.PaymentOption.Adapter = paymentAdapter;
			}

		}
		async void PurchaseComplete(object sender, PurchaseCompletedEventArgs e)
		{
			// A failed purchase shows a toast whether or not a model is bound; success acts only
			// when one is bound.
			if (e.Status == PurchaseCompletionStatus.Failed)
			{
                Toast.MakeText(this.Context, String.Join(",", e.Message), ToastLength.Long).Show();
			}
			else if (e.Status == PurchaseCompletionStatus.Success && model != null)
			{
				// The green-circle check starts before the payment models are refreshed and the
				// owner is told of the purchase, and is awaited last.
				var shouldShowGreenCircleTask = model.ShouldShowGreenIndicationCircleAsync(); 
				paymentViewModel.RefreshPaymentModels();
				paymentViewModel.DisplayedPaymentModels.Reverse();
				if (OnItemPurchased != null)
				{
					OnItemPurchased(this, new EventArgs());
				}
				itemsHolder.IsDownloaded.Visibility = (await shouldShowGreenCircleTask).ToViewState();
			}
		}

		private void RestorePurchasesComplete(List<string> messages, string status)
		{


			// Reversed as in SetPaymentOption; a row never bound has no payment models.
			Activity.RunOnUiThread(() =>
			{
				if (paymentViewModel != null)
				{
					paymentViewModel.RefreshPaymentModels();
					paymentViewModel.DisplayedPaymentModels.Reverse();
				}
			});

		}

		/// <summary>
		/// Detaches service events and model subscriptions and discards the purchase manager before
		/// the base view is disposed.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
            DetachFactoryEvents();
            DetachEventHanderls(); 
			model = null;
            Factory.Purchases.DiscardInAppPurchaseManager(purchaseManager);
			base.Dispose(disposing);
		}

        /// <summary>
        /// Drops the model and its subscriptions but keeps factory events and the holder, so the
        /// row can be bound again.
        /// </summary>
        public void DetachModel()
        {
            DetachEventHanderls();
            model = null;
        }
        public void DetachOldModelIfNeeded(IssueViewModel newModel)
        {
            if (model != null)
            {
                // A different issue id or a changed update flag counts as a new model. For
                // example, the same issue id with IsUpdateNeeded changing from false to true still
                // detaches.
                if (model.Issue.Id != newModel.Issue.Id || model.IsUpdateNeeded != newModel.IsUpdateNeeded)
                {
                    DetachEventHanderls();
                    model = null;
                }
            }
           
		}
		/// <summary>
		/// Async void with a catch that swallows all errors, so a failed size request leaves the
		/// text that BindModelOnHolder set.
		/// </summary>
		async void SetDownloadSize()
		{
			try
			{
				var sizeModel = model;
				var size = await sizeModel.GetContentSizeAsync();
				// A row rebound meanwhile keeps the size of the issue it now shows.
				if (model == sizeModel)
					itemsHolder.LastIssueDownloadSize.SetText("{0}: {1}", itemsHolder.IssueDownloadSizeText, size);
			}
			catch 
			{
			}
		} 

	}

}
