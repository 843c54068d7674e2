/*
 * Shows one issue as a grid tile with its title, cover thumbnail, downloaded indicator, updated
 * marker and selection circle. InitHolder must run first. It finds the child views, keeps them in
 * a holder stored in Tag, and keeps the image view and check circle in fields. BindModelOnHolder
 * or SetModel then attaches a view model and fills the holder. Each loads a cached thumbnail
 * through ReloadImage or asks the CDN for one through RequestImageDownload, whose completion event
 * comes back to OnImageDownloadFinished. Dispose removes that handler and recycles the shown
 * bitmap.
 */
namespace Torritix.PrintStand.Mobile.Presentation
{
    using Android.Content;
    using Android.Graphics;
    using Android.Graphics.Drawables;
    using Android.Views;
    using Android.Widget;
    using Domain;
    using System;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading.Tasks;
    using ViewModels;
    using Torritix.PrintStand.Mobile.Services;

    using Android.Util;
    using Android.Runtime;
    using ValvoLin.Android.Threading;

    /// <summary>
    /// Register gives the class this Java name so layout XML can inflate it, and the IntPtr
    /// constructor lets the runtime wrap an existing Java instance.
    /// </summary>
    [Register("torritix.printstand.mobile.presentation.IssueGridViewItem")]
    public class IssueGridViewItem : LinearLayout, IGridViewItem
    {
        #region ---------fields

        /// <summary>
        /// Null until a bind call, and most members below dereference it without a check.
        /// </summary>
        private IssueViewModel model;
        private IssueImageView imageView;
        private CircleCheckBox ccbIsSelected;
        #endregion

        #region ---------constructors

        public IViewModel Model { get { return this.model; } }


        public IssueGridViewItem(Context context) : base(context)
        {
        }

        public IssueGridViewItem(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public IssueGridViewItem(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

		public IssueGridViewItem(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
		}

        #endregion

        #region ---------methods

        /// <summary>
        /// The cast throws if the parent supplied another LayoutParams type, and assigning the
        /// params back makes the view apply the new left margin.
        /// </summary>
        public void SetAsMultiRowItem(int leftPadding)
        {
            var linearLayoutParams = (LinearLayout.LayoutParams)this.LayoutParameters;
            linearLayoutParams.LeftMargin = leftPadding;
            this.LayoutParameters = linearLayoutParams;
        }

        public void InitHolder()
        {
            var holder = new IssueGridViewItemHolder
            {
                Title = FindViewById<TextView>(Resource.Id.textViewGridViewItemTitle),
                IsDownloaded = FindViewById<CircleView>(Resource.Id.circleIsDownloaded),
                ImageView = FindViewById<IssueImageView>(Resource.Id.issueImageView)
            };
            // The indicator stays hidden until an asynchronous check decides whether to show it.
            holder.IsDownloaded.Visibility = ViewStates.Gone;

            // Both flags are turned off so the custom image view is drawn and cached normally
            // rather than skipped.
            holder.ImageView.SetWillNotCacheDrawing(false);
            holder.ImageView.SetWillNotDraw(false);

            holder.ImageView.ProgressBar = FindViewById<LinearLayout>(Resource.Id.loadingProgressBarLayout);
            this.imageView = holder.ImageView;

            this.ccbIsSelected = FindViewById<CircleCheckBox>(Resource.Id.ccbIsSelected);
            this.Tag = holder;
        }

        public async Task BindModelOnHolder(IssueViewModel model, bool isScrolling = false)
        {
            this.model = model;
            var holder = this.Tag as IssueGridViewItemHolder;
            holder.Title.Text = model.Issue.Title;
            holder.Model = model;
            // Clearing the bitmap first keeps a reused tile from showing the previous issue's
            // cover while the new one loads.
            holder.ImageView.SetImageBitmap(null);
            
            holder.ImageView.Tag = model.Issue.Id;

            holder.ImageView.IsUpdated = model.IsUpdateNeeded;
            holder.ImageView.Text = model.Factory.Strings.UPDATED;
            holder.ImageView.TriangleColor = model.Style.TriangleColorUpdate.ToColor();

            // During a scroll only the title and updated marker are set; cover, indicator and
            // check colour wait for a later bind with isScrolling false.
            if (!isScrolling)
            {
                ccbIsSelected.CircleColor = model.Style.CheckBoxCircleColor.ToColor();

                // Both checks start before either is awaited, so they overlap, and the thumbnail
                // check runs on a pool thread.
                var rez = model.ShouldShowGreenIndicationCircleAsync();
                var thumbTask = Task.Factory.StartNew(() => model.IsThumbnailCoverDownloaded);

               
                if (await thumbTask)
                {
                    this.ReloadImage();
                }
                else
                {
                    this.RequestImageDownload();
                }

                var isDownloaded = (await rez).ToViewState();
                // A tile rebound meanwhile keeps the indicator of the issue it now shows.
                if (this.model == model)
                    holder.IsDownloaded.Visibility = isDownloaded;
                this.Click += HandleClick;
            }
        }

        void HandleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Synchronous variant of binding. With loadIsDownloadedData false it reuses the cached
        /// ShowGreenIndicationCircle and leaves the indicator as it was when that value is null.
        /// </summary>
        public void SetModel(IssueViewModel model, bool loadIsDownloadedData = true)
        {
            var holder = this.Tag as IssueGridViewItemHolder;
            this.model = model;
            holder.Title.Text = model.Issue.Title;
            if (loadIsDownloadedData)
            {
                model.ShouldShowGreenIndicationCircleAsync().ContinueOnCurrentThread(rez => (holder.IsDownloaded.Visibility = rez.Result.ToViewState()));
            }
            else
            {
                if (model.ShowGreenIndicationCircle != null)

                    holder.IsDownloaded.Visibility = model.ShowGreenIndicationCircle.Value.ToViewState();
            }
            holder.ImageView.SetWillNotCacheDrawing(false);
            holder.ImageView.SetWillNotDraw(false);
            // Color.ParseColor throws when the style string is not a colour format it recognises.
            holder.ImageView.TriangleColor = Color.ParseColor(model.Style.TriangleColorUpdate);
            holder.ImageView.Tag = model.Issue.Id;
            
            holder.ImageView.IsUpdated = model.IsUpdateNeeded;
            holder.ImageView.Text = model.Factory.Strings.UPDATED;

            // Only this method guards against a missing check circle; UpdateState, Checked and
            // Reset assume it exists.
            if (ccbIsSelected != null)
            {
                ccbIsSelected.CircleColor = model.Style.CheckBoxCircleColor.ToColor();
            }

            if (model.IsThumbnailCoverDownloaded)
            {
                this.ReloadImage();
            }
            else
            {
                this.RequestImageDownload();
            }
        }

        public void RequestImageDownload()
        {
            // Subscribe before requesting so a quick completion is not missed; removed first so a
            // rebound tile keeps one subscription.
            model.Factory.CDN.DownloadIssueThumbnailFinished -= OnImageDownloadFinished;
            model.Factory.CDN.DownloadIssueThumbnailFinished += OnImageDownloadFinished;
            this.model.RequestCoverThumbnailDownload();
        }

        public void ReloadImage()
        {
            var holder = this.Tag as IssueGridViewItemHolder;
            model.CoverThumbnailPath.LoadImageAsync(holder.ImageView);
        }

        /// <summary>
        /// Removing the handler stops the shared CDN event from calling back into this tile. After
        /// Recycle the bitmap can no longer be drawn, so this suits a tile that is no longer shown.
        /// </summary>
        public void Dispose()
        {
            model.Factory.CDN.DownloadIssueThumbnailFinished -= OnImageDownloadFinished;

            var bitmapDrawable = imageView.Drawable as BitmapDrawable;
            if (bitmapDrawable != null)
            {
                bitmapDrawable.Bitmap.Recycle();
            }            
        }

        public String Text
        {
            get
            {
                return imageView.Text;
            }

            set
            {
                imageView.Text = value;
            }
        }

        /// <summary>
        /// Makes the check circle match the model's selection, for example after the model changed
        /// elsewhere.
        /// </summary>
        public void UpdateState()
        {
            ccbIsSelected.Visibility = model.IsSelected.ToViewState();
        }

        public bool Checked
        {
            get
            {
                return model.IsSelected;
            }

            // For a model that is not selectable the assignment is ignored, so the getter keeps
            // returning the old value.
            set
            {
                if (model.IsSelectable)
                {
                    this.model.IsSelected = value;
                    ccbIsSelected.Visibility = value.ToViewState();
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this.model.IsSelected;
            }
        }

        /// <summary>
        /// Hides the circle without touching model.IsSelected.
        /// </summary>
        public void Reset()
        {
            this.ccbIsSelected.Visibility = ViewStates.Gone;
        }

        #endregion

        #region ---------event handlers

        /// <summary>
        /// The CDN event is shared by all tiles, so each tile filters on the token. Cancelled or
        /// failed downloads, other file types and other issues' thumbnails are ignored. For
        /// example, a thumbnail finishing for issue B does nothing in a tile now bound to issue A.
        /// </summary>
        void OnImageDownloadFinished(object sender, AsyncCompletedEventArgs e)
        {
            var token = e.UserState as IssueCDNToken;
            if (token != null && !e.Cancelled && e.Error == null && token.Issue != null &&
                token.ItemType == IssueFileItemTypes.Thumbnail &&
                token.Issue == model.Issue)
            {
                ((Android.App.Activity)this.Context).RunOnUiThread(() =>
                {
                    // The reload runs on the UI thread, and the handler removes itself only after
                    // a matching download, so unrelated completions leave it subscribed.
                    this.ReloadImage();
                    this.model.Factory.CDN.DownloadIssueThumbnailFinished -= OnImageDownloadFinished;
                });
            }
        }
        #endregion
    }
}
