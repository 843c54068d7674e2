/*
 * Shows a publication's PDF in a PDFTron PDFViewCtrl and surrounds it with a thumbnail gallery,
 * seek bar, page label, slide-in table of contents, bookmark toggle and local video playback.
 * OnCreate calls InitializePdf first, which sets the layout and builds the viewer, then loads the
 * document and wires the gallery, seek bar and TOC fragment. The gallery's selection is the hub:
 * it drives the seek bar and page label, while a gallery click or TOC pick moves the viewer and
 * viewer page changes auto-hide the toolbars. The showed flag records whether the toolbars are up
 * and is read by tap handling, video start and TOC closing. OnConfigurationChanged switches
 * between facing and single continuous modes and swaps the phone seek bars, and OnRelease tears
 * the viewer, gallery and TOC model down before OnDestroy forces collection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Torritix.PrintStand.Mobile.Presentation.Adapters;
using Torritix.PrintStand.Mobile.Presentation.Utils;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;
using pdftron;
using pdftron.PDF;
using pdftron.SDF;
using Point = pdftron.PDF.Point;
using String = System.String;
using Orientation = Android.Content.Res.Orientation;
using Android.Runtime;
using Xamarin.InAppBilling;
using ToolManager = pdftron.PDF.Tools.ToolManager;
using Torritix.PrintStand.Mobile.Presentation;
using US.Feras.Ecogallery;
using Uri = Android.Net.Uri;

namespace Torritix.PrintStand.Mobile.Presentation.Activities
{
    /// <summary>
    /// ConfigurationChanges keeps the activity and its viewer alive on rotation, keyboard or
    /// screen-size changes, so those changes arrive in OnConfigurationChanged instead of recreating
    /// the screen.
    /// </summary>
    [Activity(Label = "Torritix Pubpit",
        Icon = "@drawable/icon",
        Theme = "@style/TorriTix.Theme.Light",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class PublicationDetail : Android.Support.V4.App.FragmentActivity
    {
        public IServiceFactory Factory;
        /// <summary>
        /// Created by InitializePdf and set to null by OnRelease; most handlers dereference it
        /// without a check, so they assume the activity is between OnCreate and OnDestroy.
        /// </summary>
        public PDFViewCtrl _viewer;
        private EcoGallery galeryThumbnails;
        private DocumentThumbnailsAdapter adapter;
        private BookmarkDrawable buttonBookmark;
        private SeekBar seekBar;
        private TextView textViewPageNumber;
        private TextView textViewIssueDetails;
        public LinearLayout llToolbarBottom;
        public LinearLayout llOverlay;
        private RelativeLayout rlToolbarTop;
        private RelativeLayout rlBottomBarButtons;
        private VideoView videoView;
        public String url;
        /// <summary>
        /// Suffix appended to the page label, built from the page count; a 24-page document gives
        /// "/24".
        /// </summary>
        public String pages;
        /// <summary>
        /// Maximum Java heap in megabytes; the rendered-content cache is sized as a fraction of it.
        /// </summary>
        private long allowed_max;
        /// <summary>
        /// Counts page changes seen by OnPageChange; while it is still 0 the first page change does
        /// not auto-hide the toolbars.
        /// </summary>
        public int hideBars = 0;
        /// <summary>
        /// Static, so it is shared by every instance; while false, InitializePdf initializes PDFNet
        /// and sizes the render cache.
        /// </summary>
        public static bool setRenderedCache;
        /// <summary>
        /// True after ShowToolBars and false after HideToolBars; tap handling toggles on it and the
        /// TOC close action restores the bottom toolbar only when it is true.
        /// </summary>
        private bool showed = false;

        /// <summary>
        /// Set when a page change comes from a gallery click or a landscape TOC pick, so
        /// OnPageChange leaves the toolbars open; OnPageChange clears it after every page change.
        /// </summary>
        private bool navigationItemClicked = false;
        /// <summary>
        /// Path of the opened PDF: the "documentPath" intent extra if present, otherwise the
        /// model's FilePath.
        /// </summary>
        private string docPath = null;
        private View buttonTextView;
        private LinearLayout llTocContainer;
        private TableOfContentsViewModel tableOfContentVM;
        private TocFragment tocFragment;
        private ToggleButton tbToc;
        private RelativeLayout topMenu;

        public Torritix.PrintStand.Mobile.Domain.IRouter AppRouter
        {
            get { return Torritix.PrintStand.Mobile.Services.TorritixApp.AppRouter; }
        }

        /// <summary>
        /// Taken from the router's current view model with an as-cast, so it is null when that view
        /// model is not a PdfViewModel and OnCreate then fails at its first use.
        /// </summary>
        PdfViewModel model;

        private Android.Graphics.PointF lastTouch;
        private NavBarViewModel navBarmodel;

        /// <summary>
        /// Starts as single continuous; SetPdfOrientation switches it to facing in landscape and
        /// back in portrait.
        /// </summary>
        Torritix.PrintStand.Mobile.Domain.PagePresentationModes pageMode = Torritix.PrintStand.Mobile.Domain.PagePresentationModes.SINGLE_CONT;

        /// <summary>
        /// Order matters: InitializePdf must run before DisplayPublication and every FindViewById,
        /// because it sets the content view and creates _viewer.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Factory = ServiceFactory.Instance;

            this.ActionBar.Hide();

            // Installs the navigation handler before the router's current view model is read, so
            // navigation from this screen starts the next screen and finishes this one.
            InitRouter();

            model = AppRouter.Current.ViewModel as PdfViewModel;
            UIHelpers.EnsureUserLogin(this, "Not Able to Login. Cannot view Bookmarks!");

            InitializePdf();
            InitBottomBarNavigation();

            // An explicit path from the starting intent wins over the model's stored path.
            docPath = this.Intent.GetStringExtra("documentPath");

            if (string.IsNullOrEmpty(docPath))
            {
                docPath = model.FilePath;
            }

            // Opens the document and jumps to the page the model last recorded.
            DisplayPublication(docPath, model.CurrentPage);

            galeryThumbnails = FindViewById<EcoGallery>(Resource.Id.galleryThumbnails);
            seekBar          = FindViewById<SeekBar>(Resource.Id.seekBar);

            if (this.Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
                // Landscape phones use the lower seek bar; the field is repointed so the handler
                // and Max set below attach to the visible bar, matching the landscape branch of
                // OnConfigurationChanged.
                if (State.isPhone)
                {
                    seekBar.Visibility   = ViewStates.Gone;
                    seekBar              = FindViewById<SeekBar>(Resource.Id.seekBarLow);
                    var seekBarLayout    = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    seekBarLayout.AddRule(LayoutRules.AlignParentLeft);
                    seekBarLayout.AddRule(LayoutRules.CenterVertical);
                    seekBar.LayoutParameters = seekBarLayout;
                    seekBar.Visibility       = ViewStates.Visible;
                }
            }

            adapter = new DocumentThumbnailsAdapter(this, model, ThumbnailsImageSizeType.ExtraLarge);
            // Picks the thumbnail size for the device and orientation and then attaches the
            // adapter.
            SetThumbnailsAdapter();

            galeryThumbnails.SetSpacing(20);
            galeryThumbnails.ItemClick += galeryThumbnails_ItemClick;
            galeryThumbnails.ItemSelected += galeryThumbnails_ItemSelected;
          
            textViewIssueDetails   = FindViewById<TextView>(Resource.Id.textViewIssueDetails);
            Typeface typeFaceRobot = Typeface.CreateFromAsset(this.Assets, "Fonts/Roboto-Regular.ttf");
            textViewIssueDetails.Typeface = typeFaceRobot;

            textViewIssueDetails.Text = model.Issue.Title;

            textViewPageNumber = FindViewById<TextView>(Resource.Id.textViewPageNumber);
            textViewPageNumber.Typeface = typeFaceRobot;

            pages = "/" + _viewer.GetPageCount().ToString();

            // Both TextViews already hold the typeface, so only the managed wrapper is released
            // here.
            typeFaceRobot.Dispose();

            LinearLayout galleryParent          = galeryThumbnails.Parent as LinearLayout;
            RelativeLayout textViewIssueDetailsParent = textViewIssueDetails.Parent as RelativeLayout;

            galleryParent.Touch          += toolbar_Touch;
            textViewIssueDetailsParent.Touch += toolbar_Touch;

            // The gallery is zero-based and the viewer one-based, so page 5 selects index 4;
            // ItemSelected is already attached and updates the page label from this selection.
            galeryThumbnails.SetSelection(_viewer.CurrentPage - 1);
            seekBar.ProgressChanged += seekBar_ProgressChanged;
            // Progress runs from 0 to count-1 so it matches gallery indices; a 24-page document
            // gives Max 23.
            seekBar.Max = _viewer.GetPageCount() - 1;
            llOverlay = FindViewById<LinearLayout>(Resource.Id.llOverlay);
            llToolbarBottom = FindViewById<LinearLayout>(Resource.Id.llToolbar);
            rlToolbarTop = FindViewById<RelativeLayout>(Resource.Id.rlToolbarTop);
            TorritixConfiguration config = Factory.Configuration.GetConfig();

            // Restores the page and toolbar state written by OnSaveInstanceState when the activity
            // is recreated.
            if (bundle != null)
            {
                _viewer.CurrentPage = bundle.GetInt("pageNumber", 1);
                if (bundle.GetBoolean("toolbarShowed"))
                {
                        ShowToolBars();
                }
            }

            buttonTextView = FindViewById<View>(Resource.Id.btnTextView);
            buttonTextView.Click += buttonTextView_Click;
            FindViewById(Resource.Id.btnBookmark).Click += buttonBookmark_Click;
            // The text-view button is shown only for pages the model reports as having text
            // content.
            buttonTextView.Visibility = model.HasTextViewOnPage(_viewer.CurrentPage).ToViewState();

            topMenu = FindViewById<RelativeLayout>(Resource.Id.rlToolbarTop);
            // Keeps the top toolbar drawn above the viewer and the TOC panel.
            topMenu.BringToFront();

            tbToc = FindViewById<ToggleButton>(Resource.Id.tbToc);

            llTocContainer = FindViewById<LinearLayout>(Resource.Id.llToc);

            // The TOC fragment is added hidden so it already exists on the first toggle;
            // ShowTocMenuWithAnimation shows and hides it through the same fragment manager.
            tableOfContentVM = TableOfContentsViewModel.Create(Factory, model.Issue);
            tableOfContentVM.PropertyChanged += TableOfContentModelPropertyCange;
            var trans = SupportFragmentManager.BeginTransaction();
            tocFragment = TocFragment.Create(tableOfContentVM);
            trans.Add(Resource.Id.llToc, tocFragment, "TocFragment");
            trans.Hide(tocFragment);
            trans.Commit();

            llTocContainer.Visibility = ViewStates.Gone;
            // The toggle button only appears for issues that have a table of contents.
            tbToc.Visibility = model.Issue.HasTableOfContents ? ViewStates.Visible : ViewStates.Gone;

            // Each tap flips the view model's Visible flag and slides the panel in or out with
            // animation.
            tbToc.Click += (sender, e) =>
            {
                tableOfContentVM.Visible = !tableOfContentVM.Visible;
                ShowTocMenuWithAnimation(tableOfContentVM.Visible, true);
            };

            model.Open();
        }

        private void InitRouter()
        {
            // For every router navigation, a target item starts its screen and this activity
            // always finishes, whether or not an item was given.
            AppRouter.SetHandle((NavigationType nt, MWNavItem ni) =>
            {
                if (ni != null)
                    ScreenFactory.Create(ni, this).Start();

                this.Finish();
            });
        }

        protected void InitBottomBarNavigation()
        {
            navBarmodel = ViewModelFactory.CreateDefaultNavBarViewModel(true);
            navBarmodel.LinkRouter(AppRouter);
            var ctrl = FindViewById<NavigationBar>(Resource.Id.navigationBar1);
            ctrl.SetModel(navBarmodel);
        }

       

        /// <summary>
        /// Reacts only to SelectedToc: finds the entry by id and moves the viewer only when its
        /// page differs from the current one.
        /// </summary>
        public void TableOfContentModelPropertyCange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SelectedToc")
            {
                TableOfContentsItem toc = tableOfContentVM.TocList.Find(p => p.Id == tableOfContentVM.SelectedToc);
                if (toc != null && toc.PageNumber != _viewer.CurrentPage)
                {
                    // In landscape the panel and toolbars stay open and the flag stops
                    // OnPageChange from closing them; in portrait both are closed at once.
                    bool isLandscape = this.Resources.Configuration.Orientation == Orientation.Landscape;
                    if(isLandscape)
                    {
                        navigationItemClicked = true;
                    }
                    else
                    {
                        ShowTocMenuWithAnimation(false);
                        HideToolBars();
                    }
                    _viewer.CurrentPage = toc.PageNumber;
                    // Keeps the gallery, and through ItemSelected the seek bar and label, on the
                    // TOC target; page 7 selects index 6.
                    galeryThumbnails.SetSelection(toc.PageNumber - 1);
                }
            }
        }

        void toolbar_Touch(object sender, View.TouchEventArgs e)
        {
        }

        public void ShowTocMenuWithAnimation(bool showToc, bool useAnnimation = false)
        {
            // Negative width, so the panel slides in from off-screen left; while the container is
            // not yet measured (Width 0) the fragment's own size is used, e.g. 300 gives -300.
            int fragmentSize = (llTocContainer.Width > 0 ? llTocContainer.Width : tocFragment.GetFragmentSize()) * (-1);
            int duration = useAnnimation ? 500 : 0;
            if (showToc)
            {
                // Only acts when the panel is hidden, so repeated show calls do nothing.
                if (llTocContainer.Visibility == ViewStates.Gone)
                {
                    llTocContainer.Visibility = ViewStates.Visible;
                    // The bottom toolbar is hidden while the TOC is open; endAction brings it
                    // back.
                    llToolbarBottom.Visibility = ViewStates.Gone;
                    
                    var trans = SupportFragmentManager.BeginTransaction();
                    trans.Show(tocFragment);
                    trans.Commit();
                    // Commit is asynchronous, so the slide-in is posted to a later message-loop
                    // pass, after the fragment has been shown.
                    Handler delayHandler = new Handler();
                    delayHandler.PostDelayed(() =>
                    {
                        StartTocMenuAnimation(fragmentSize, 0f, duration);
                    }, 1);
                }
            }
            else
            {
                if (llTocContainer.Visibility == ViewStates.Visible)
                {
                    
                    // Cleanup run after the slide-out: resets the toggle, restores the bottom
                    // toolbar only if the toolbars were showing, hides the fragment and collapses
                    // the container.
                    System.Action endAction = () =>
                    {
                        tbToc.Checked = false;
                        if (showed)
                        {
                            llToolbarBottom.Visibility = ViewStates.Visible;
                        }

                        var trans = SupportFragmentManager.BeginTransaction();
                        trans.Hide(tocFragment);
                        trans.Commit();
                        llTocContainer.Visibility = ViewStates.Gone;
                    };

                    // With animation, cleanup waits for AnimationEnd; without it, cleanup runs at
                    // once and the top menu is raised above the panel again.
                    if (duration > 0)
                    {
                        StartTocMenuAnimation(0f, fragmentSize, duration, endAction);
                    }
                    else
                    {
                        endAction();
                        topMenu.BringToFront();
                    }
                }
            }
        }

        /// <summary>
        /// Slides the TOC container horizontally only; FillAfter keeps it at endX after the
        /// animation instead of snapping back.
        /// </summary>
        private void StartTocMenuAnimation(float startX, float endX, int duration, System.Action endAction = null)
        {
            TranslateAnimation animation = new TranslateAnimation(startX, endX, 0, 0); 
            animation.Duration = duration; 
            animation.FillAfter = true;
            if (endAction != null)
            {
                animation.AnimationEnd += (sender, e) => { endAction(); };
            }
            llTocContainer.StartAnimation(animation); 
        }

        /// <summary>
        /// Tablets and portrait xhigh phones get ExtraLarge; landscape phones get Large on xhigh
        /// density and Small otherwise; other portrait phones get ExtraLarge. An xhigh phone in
        /// landscape fails the first test and takes the Large branch.
        /// </summary>
        private void SetThumbnailsAdapter()
        {
            if (!State.isPhone || (this.Resources.DisplayMetrics.DensityDpi == DisplayMetricsDensity.Xhigh && !this.Resources.Configuration.Orientation.Equals(Orientation.Landscape)))
            {
                adapter.SetImageSize(ThumbnailsImageSizeType.ExtraLarge);
                galeryThumbnails.Adapter = adapter;
            }
            else if (this.Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
                var thumbnailLayout = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, 
                    UIExtensions.ConvertToPixels(this, 49));
                if (this.Resources.DisplayMetrics.DensityDpi == DisplayMetricsDensity.Xhigh)
                {
                    thumbnailLayout.AddRule(LayoutRules.AlignParentRight);

                    adapter.SetImageSize(ThumbnailsImageSizeType.Large);
                    galeryThumbnails.Adapter = adapter;
                }
                else
                {
                    thumbnailLayout.AddRule(LayoutRules.AlignParentRight);

                    adapter.SetImageSize(ThumbnailsImageSizeType.Small);
                    galeryThumbnails.Adapter = adapter;
                }

            }
            else
            {
                adapter.SetImageSize(ThumbnailsImageSizeType.ExtraLarge);
                galeryThumbnails.Adapter = adapter;
            }
        }

        public override void OnConfigurationChanged(Android.Content.Res.Configuration newConfig)
        {

            base.OnConfigurationChanged(newConfig);

            // The page number and a point near the middle of the canvas, in page coordinates, are
            // captured before the mode switch so the view can be repositioned afterwards.
            int CurrentPage = _viewer.CurrentPage;
            var pagePoint = _viewer.ConvCanvasPtToPagePt(new Point(_viewer.Height / 2, _viewer.Width / 2));
            
            // Below zoom 1.5 the page is stepped forward and back, which leaves its number
            // unchanged; on the last page, e.g. page 24 of 24, one more step forward is issued.
            if (_viewer.Zoom < 1.5)
            {
                _viewer.CurrentPage = _viewer.CurrentPage + 1;
                _viewer.CurrentPage = _viewer.CurrentPage - 1;
                if (CurrentPage == _viewer.GetPageCount())
                {
                    _viewer.CurrentPage = _viewer.CurrentPage + 1;
                }
            }

            // Applies facing mode for landscape or single continuous mode for portrait to the
            // viewer.
            SetPdfOrientation();
            

            if (this.Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
                // For a zoomed landscape view on an odd page, page 1 is stepped forward and back
                // and re-zoomed at the saved point offset by -50 and +120, while any other odd
                // page moves to the next page (5 becomes 6) and is re-zoomed at the saved point;
                // both keep the previous zoom factor.
                if (_viewer.Zoom > 1 && CurrentPage % 2 != 0)
                {
                    double zoom = _viewer.Zoom;
                    if (CurrentPage == 1)
                    {
                        _viewer.CurrentPage = _viewer.CurrentPage + 1;
                        _viewer.CurrentPage = _viewer.CurrentPage - 1;
                        _viewer.SetZoom ((int)pagePoint.x - 50, (int)pagePoint.y + 120, zoom);
                    }
                    else
                    {
                        _viewer.CurrentPage = _viewer.CurrentPage + 1;
                        _viewer.SetZoom((int)pagePoint.x, (int)pagePoint.y, zoom);
                    }
                    
                }

                if (State.isPhone)
                {
                    // Clearing the adapter first makes the gallery rebind after
                    // SetThumbnailsAdapter picks the new thumbnail size.
                    galeryThumbnails.Adapter = null;
                    SetThumbnailsAdapter();

                    // Landscape right-aligns the bottom buttons with 20 px of right padding, and
                    // portrait centres them with none; Dispose drops only the managed wrapper and
                    // the view stays in the layout.
                    rlBottomBarButtons = FindViewById<RelativeLayout>(Resource.Id.rlBottomBarButtons);
                    rlBottomBarButtons.SetPadding(0, 0, 20, 0);
                    rlBottomBarButtons.SetHorizontalGravity(GravityFlags.Right);
                    rlBottomBarButtons.Dispose();

                    // Swaps to the lower seek bar: the progress is captured, the handler moves
                    // from the hidden bar to the new one, and selecting that index in the gallery
                    // makes ItemSelected set the new bar's progress.
                    int currentProgress = seekBar.Progress;
                    seekBar.Visibility  = ViewStates.Gone;
                    seekBar.ProgressChanged -= seekBar_ProgressChanged;
                    seekBar.Dispose();
                    seekBar             = FindViewById<SeekBar>(Resource.Id.seekBarLow);
                    var seekBarLayout   = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                    
                    seekBarLayout.AddRule(LayoutRules.AlignParentLeft);
                    seekBarLayout.AddRule(LayoutRules.CenterVertical);
                    seekBar.LayoutParameters = seekBarLayout;
                    seekBar.Visibility  = ViewStates.Visible;
                   seekBar.ProgressChanged += seekBar_ProgressChanged;
                    seekBar.Max         = _viewer.GetPageCount() - 1;
                    galeryThumbnails.SetSelection(currentProgress);
                }
            }
            else if (this.Resources.Configuration.Orientation.Equals(Orientation.Portrait) && State.isPhone)
            {
                galeryThumbnails.Adapter = null;
                SetThumbnailsAdapter();

                rlBottomBarButtons = FindViewById<RelativeLayout>(Resource.Id.rlBottomBarButtons);
                rlBottomBarButtons.SetPadding(0, 0, 0, 0);
                rlBottomBarButtons.SetHorizontalGravity(GravityFlags.Center);
                rlBottomBarButtons.Dispose();
                int currentProgress = seekBar.Progress;
                seekBar.Visibility = ViewStates.Gone;
                seekBar.ProgressChanged -= seekBar_ProgressChanged;
                seekBar.Dispose();
                seekBar = FindViewById<SeekBar>(Resource.Id.seekBar);
                seekBar.Visibility = ViewStates.Visible;
                seekBar.ProgressChanged += seekBar_ProgressChanged;
                seekBar.Max = _viewer.GetPageCount() - 1;
                galeryThumbnails.SetSelection(currentProgress);

            }

            //update toc view size/location
            var trans = SupportFragmentManager.BeginTransaction();
            // A fresh fragment bound to the same view model is resized for the new screen and
            // replaces the old one; CommitAllowingStateLoss lets the commit proceed even if state
            // was already saved.
            tocFragment = TocFragment.Create(tableOfContentVM);
            tocFragment.AdjuseMenuSize();
            trans.Replace(Resource.Id.llToc, tocFragment, "TocFragment");
            trans.CommitAllowingStateLoss();
        }


        private void InitializePdf()
        {
            // Runs while _viewer is still null on first creation, so only pageMode is set here and
            // it is applied to the viewer further down.
            SetPdfOrientation();
           
            if (setRenderedCache == false)
            {
                // PDFNet is initialized with the license resource only while the static flag is
                // false.
                PDFNet.Initialize(TorritixApp.Context, Resource.Raw.MW_Mobile_App_License_1, "YOUR_PDFNET_LICENSE_KEY");
            }

            // The layout must be inflated before the holder and every other view can be found.
            this.SetContentView(Resource.Layout.pdf_detail);

            // Destroys any viewer left from an earlier call before a new one replaces it.
            if (_viewer != null)
            {
                _viewer.Destroy();
            }

            LinearLayout layPDFViewCtrlHolder = FindViewById<LinearLayout>(Resource.Id.relative_layout);
            _viewer = new PDFViewCtrl(this);
            Color backgroundColor = Resources.GetColor(Resource.Color.black);
            _viewer.SetBackgroundColor(backgroundColor.R, backgroundColor.G, backgroundColor.B, false);
            // The tool manager receives touch input; its confirmed single taps go to OnSingleTap.
            ToolManager toolManager = new ToolManager(_viewer);

            _viewer.ToolManager = toolManager;
            toolManager.SingleTapConfirmed += OnSingleTap;

            _viewer.PageNumberChanged += OnPageChange;
            layPDFViewCtrlHolder.AddView(_viewer);
            
            // Heap ceiling in whole megabytes, e.g. a 192 MB heap gives 192.
            allowed_max = Java.Lang.Runtime.GetRuntime().MaxMemory() / (1024 * 1024);

            if (setRenderedCache == false)
            {
                // Set higher percentage of allowed_max memory on higher resolution devices.
                if (this.Resources.DisplayMetrics.DensityDpi == DisplayMetricsDensity.Xhigh)
                {
                    // With a 192 MB heap the cache is 115 MB on xhigh density, 76 MB on other
                    // phones and 96 MB on tablets, after truncation to long.
                    _viewer.SetRenderedContentCacheSize ((long)(allowed_max * 0.6));
                }
                else if (State.isPhone)
                {
                    _viewer.SetRenderedContentCacheSize ((long)(allowed_max * 0.4));
                }            
                else // tablets
                {
                    _viewer.SetRenderedContentCacheSize ((long)(allowed_max * 0.5));
                }                
                
            }
            
            _viewer.SetCaching(true);
            
            _viewer.PagePresentationMode = pageMode.ToPdfTron();
            // Zoom is limited to between 1x and 10x of the fitted size.
            _viewer.SetZoomLimits(PDFViewCtrl.ZoomLimitModes.Relative, 1, 10);
            // No gaps between pages, so facing pages sit edge to edge in landscape.
            _viewer.SetPageSpacing(0, 0, 0, 0);
            if (!State.isPhone)
            {
                // Progressive rendering is enabled on tablets only.
                _viewer.SetProgressiveRendering(true);
            }
        }

        /// <summary>
        /// Finds the annotation under the tap and treats it as a link: a URI link flagged with a
        /// true Video key plays the named local video, and a GoTo link is executed by the viewer. A
        /// tap on no valid annotation toggles the toolbars, and the document lock is released in
        /// finally on every path.
        /// </summary>
        private void OnSingleTap(object sender, ToolManager.SingleTapConfirmedEventArgs args)
        {
            try
            {
                var viewer = _viewer;
                viewer.DocLock(true);
                // Adding 0.5 before truncation rounds the tap to the nearest pixel, e.g. 10.6
                // becomes 11.
                int x = (int)(args.P0.GetX() + 0.5);
                int y = (int)(args.P0.GetY() + 0.5);
                var annot = viewer.GetAnnotationAt(x, y);
                if (annot != null && annot.IsValid())
                {
                    var link = new pdftron.PDF.Annots.Link(annot);
                    var action = link.GetAction();
                    if (action.GetType() == pdftron.PDF.Action.Type.e_URI)
                    {
                        var annotObj = annot.GetSDFObj();
                        var actionObj = action.GetSDFObj();
                        // The Video key must be present and true; FileName then names the video
                        // passed to VideoClicked.
                        if (annotObj.FindObj("Video") != null && annotObj.FindObj("Video").GetBool())
                        {
                            var fileName = annotObj.FindObj("FileName").GetAsPDFText();
                            VideoClicked(fileName);
                        }
                        else
                        {
                            actionObj = actionObj.FindObj("URI");
                            if (actionObj != null)
                            {
                                string uri = actionObj.GetAsPDFText();
                            }
                        }
                    }
                    else if (action.GetType() == pdftron.PDF.Action.Type.e_GoTo)
                    {
                        // Lets the viewer follow the in-document destination, which raises
                        // PageNumberChanged like any other page change.
                        viewer.ExecuteAction(new ActionParameter(action));
                    }
                    else if (action.GetType() == pdftron.PDF.Action.Type.e_Movie)
                    {
                    }
                }
                else
                {
                    OnViewerSingleTap();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                _viewer.DocUnlock();
            }
        }

        /// <summary>
        /// Plays only when the storage service's path for this issue and id exists: the video view
        /// replaces the viewer, the toolbars are hidden if showing, and finishing playback restores
        /// the viewer through CloseVideo.
        /// </summary>
        private void VideoClicked(string videoId)
        {
            string videoPath = Factory.Storage.GetVideoPath(model.Issue, videoId);
            if (System.IO.File.Exists(videoPath))
            {
                videoView = FindViewById<VideoView>(Resource.Id.videoView);
                videoView.Visibility = ViewStates.Visible;
                videoView.SetMediaController(new MediaController(this));
                videoView.SetVideoPath(videoPath);
                videoView.RequestFocus(FocusSearchDirection.Down);
                _viewer.Visibility = ViewStates.Gone;

                if (showed)
                {
                    HideToolBars();
                }

                videoView.Completion += (object senderb, EventArgs ev) =>
                {
                    //close video 
                    CloseVideo();
                };
                videoView.Start();
            }
        }

        /// <summary>
        /// Restores the viewer; the toolbars stay hidden until the next tap.
        /// </summary>
        private void CloseVideo()
        {
            videoView.Visibility = ViewStates.Gone;
            _viewer.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Landscape gives facing, portrait gives single continuous, and any other orientation
        /// value keeps the previous mode; the viewer is updated only once it exists.
        /// </summary>
        private void SetPdfOrientation()
        {
            if (this.Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
                pageMode = Torritix.PrintStand.Mobile.Domain.PagePresentationModes.FACING;
            }else if (this.Resources.Configuration.Orientation.Equals(Orientation.Portrait))
            {
                pageMode = Torritix.PrintStand.Mobile.Domain.PagePresentationModes.SINGLE_CONT;
            }
            if (_viewer != null)
                _viewer.PagePresentationMode = pageMode.ToPdfTron();
        }

        /// <summary>
        /// Saves the page and whether the bottom toolbar is on screen; IsShown is false if it or
        /// any ancestor is not visible.
        /// </summary>
        protected override void OnSaveInstanceState(Bundle outState)
        {
            outState.PutInt("pageNumber", _viewer.CurrentPage);
            outState.PutBoolean("toolbarShowed", llToolbarBottom.IsShown);
            base.OnSaveInstanceState(outState);
        }

        public bool OnTouch(View v, MotionEvent e)
        {
            // Records the touch position and returns false so the event is not consumed.
            lastTouch = new Android.Graphics.PointF(e.GetX(), e.GetY());
            return false;
        }

        /// <summary>
        /// Toggles the toolbars; hiding also closes the TOC panel without animation and clears its
        /// Visible flag.
        /// </summary>
        private void OnViewerSingleTap()
        {
            if (!showed)
            {
                ShowToolBars();
                return;
            }
            else
            {
                HideToolBars();
                tableOfContentVM.Visible = false;
                ShowTocMenuWithAnimation(tableOfContentVM.Visible);
            }
        }

        public void ShowToolBars()
        {
            llToolbarBottom.Visibility = ViewStates.Visible;
            rlToolbarTop.Visibility = ViewStates.Visible;
            // Resyncs the gallery, and through ItemSelected the seek bar and page label, to the
            // current page whenever the toolbars appear.
            galeryThumbnails.SetSelection( _viewer.CurrentPage -1);
            showed = true;
        }

        private void HideToolBars()
        {
            llToolbarBottom.Visibility = ViewStates.Gone;
            llOverlay.Visibility = ViewStates.Gone;
            rlToolbarTop.Visibility = ViewStates.Gone;
            showed = false;
        }

        void seekBar_ProgressChanged(object sender, SeekBar.ProgressChangedEventArgs e)
        {
            // Only user drags move the gallery, so progress set by galeryThumbnails_ItemSelected
            // does not feed back into the gallery.
            if (e.FromUser)
            {
                galeryThumbnails.SetSelection(e.Progress);
            }
        }

        /// <summary>
        /// Updates the label and seek bar only and does not move the viewer; position 5 of a
        /// 24-page document shows the Page string followed by "6/24".
        /// </summary>
        void galeryThumbnails_ItemSelected(object sender, EcoGalleryAdapterView.ItemSelectedEventArgs e)
        {
            textViewPageNumber.Text = this.Resources.GetString(Resource.String.Page) + Convert.ToString((e.P2 + 1)) + pages;
            seekBar.Progress = e.P2;
        }

        void galeryThumbnails_ItemClick(object sender, EcoGalleryAdapterView.ItemClickEventArgs e)
        {
            // A thumbnail click moves the viewer to that page and marks the change as navigation
            // so the toolbars stay open.
            _viewer.CurrentPage = e.P2 + 1;
            navigationItemClicked = true;
        }

        void buttonHome_Click(object sender, EventArgs e)
        {
            FinishPdf();
        }

        public override void OnBackPressed()
        {
            AppRouter.Pop(this);
        }

        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            // Back on key-up first closes a playing video; otherwise it pops this screen from the
            // router, and true consumes the key.
            if (keyCode.Equals(Keycode.Back))
            {
                if(videoView != null && videoView.Visibility == ViewStates.Visible )
                {
                    CloseVideo();
                }else{
                    FinishPdf();
                   
                }
                return true;
            }

            return base.OnKeyUp(keyCode, e);

        }

        private void FinishPdf()
        {
            AppRouter.Pop(this);
        }

        /// <summary>
        /// Ignores notifications whose page did not change; otherwise it auto-hides the toolbars
        /// and TOC unless the change came from navigation or is the first one, clears the
        /// navigation flag, refreshes the text-view button and loads the page's bookmarks on a
        /// thread-pool task.
        /// </summary>
        private void OnPageChange(object sender, PDFViewCtrl.PageNumberChangedEventArgs args)
        {
            if (args.CurPage != args.OldPage)
            {
                if ((hideBars > 0) && navigationItemClicked == false)
                {
                    HideToolBars();
                    tableOfContentVM.Visible = false;
                    ShowTocMenuWithAnimation(tableOfContentVM.Visible);
                }

                hideBars += 1;
                navigationItemClicked = false;
                buttonTextView.Visibility = model.HasTextViewOnPage(_viewer.CurrentPage).ToViewState();
                List<Bookmark> pageBookmarks = new List<Bookmark>();
                Task.Factory.StartNew<List<Bookmark>>(() =>
                 {
                     pageBookmarks = Factory.Bookmarks.GetBookmarksByIssueAndPage(model.Issue.Id, _viewer.CurrentPage);
                     return pageBookmarks;
                 }).ContinueWith((res) =>
                 {
                     if (res.IsFaulted)
                     { }
                 });
            }
        }

        void buttonTextView_Click(object sender, EventArgs e)
        {
            // Opens the text view for the current page with request code 3; OnActivityResult reads
            // its "page" result.
            Intent intent = new Intent(this, typeof(TextViewActivity));
            intent.PutExtra("IssueId", model.Issue.Id);
            intent.PutExtra ("CurrentPage", _viewer.CurrentPage);
            StartActivityForResult (intent, 3);
        }

        /// <summary>
        /// In landscape, any page above 1 steps back by one, e.g. 6 becomes 5, while page 1 stays
        /// 1; portrait returns the current page unchanged.
        /// </summary>
        private int GetAppropriatePageForTextView()
        {
            int page = _viewer.CurrentPage;

            if (this.Resources.Configuration.Orientation.Equals(Orientation.Landscape))
            {
                if (page > 1 || (page == model.Issue.PageCount && page % 2 == 0))
                {
                    page--;
                }
            }

            return page;
        }

        /// <summary>
        /// Toggles the bookmark on the current page: with none, a new one is saved with the current
        /// time, page, issue id and issue title; otherwise every bookmark on that page is deleted.
        /// The nav bar is then refreshed, and all of this runs on the UI thread.
        /// </summary>
        void buttonBookmark_Click(object sender, EventArgs e)
        {
            List<Bookmark> loadedBookmarks;
            loadedBookmarks = Factory.Bookmarks.GetBookmarksByIssueAndPage(model.Issue.Id, _viewer.CurrentPage);
            if (loadedBookmarks.Count == 0)
            {
                Bookmark saveBookmark = Factory.Bookmarks.Save(new Bookmark()
                {
                    Date = DateTime.Now,
                    PageNumber = _viewer.CurrentPage,
                    IssueId = model.Issue.Id,
                    BookmarkName = model.Issue.Title
                });

                if (saveBookmark != null)
                { }
            }
            else
            {
                foreach (var bookmark in loadedBookmarks)
                {
                    Factory.Bookmarks.Delete(bookmark);
                }
            }
            navBarmodel.Refresh();
        }

        private void DisplayPublication(string path, int pageNumber)
        {
            // "mounted" is the state string Android reports for usable external storage; without
            // it the screen shows a toast and finishes.
            bool isSDPresent = Android.OS.Environment.ExternalStorageState.Equals("mounted");
            if (isSDPresent)
            {
                // The old drawing cache is dropped before the new document replaces the current
                // one.
                _viewer.DestroyDrawingCache();
                _viewer.Doc = new PDFDoc(path);
                _viewer.CurrentPage = pageNumber;
            }
            else
            {
                Toast.MakeText(this, "Please insert your sdcard", ToastLength.Long).Show();
                this.Finish();
            }
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Results are handled only for Result.Ok.
            if (resultCode.Equals(Result.Ok))
            {

                // Request code 2 brings a document switch: the old document is closed, the new
                // path (or the model's path) is opened at the returned page, and the title, seek
                // bar range, page suffix and label are rebuilt from the issue's page count.
                if (requestCode == 2)
                {
                    _viewer.CloseDoc();
                    ((DocumentThumbnailsAdapter)galeryThumbnails.Adapter).NotifyDataSetChanged();
                    string newPath = data.GetStringExtra ("documentPath");
                    
                    if (String.IsNullOrEmpty (newPath)) 
                    {
                        newPath = model.FilePath;
                    }
                    
                    int pageNum = data.GetIntExtra("pageNumber", 1);
                    DisplayPublication(newPath, pageNum);
                    textViewIssueDetails.Text = model.Issue.Title;
                    seekBar.Max = model.Issue.PageCount - 1;
                    pages = "/" + model.Issue.PageCount.ToString();
                    // For page 3 of a 40-page issue this shows the Page string followed by "3/40".
                    textViewPageNumber.Text = this.Resources.GetString(Resource.String.Page) + data.GetIntExtra("pageNumber", 1) + pages;
                    HideToolBars();
                    return;
                }

                if (requestCode == 3)
                {
                    // Result of the text view: jumps to the returned page only if it differs from
                    // the current one.
                    var page = data.GetIntExtra("page", 1);
                    if(_viewer.CurrentPage != page)
                        _viewer.CurrentPage = page;
                }
            }
        }

        public void SetHelpScreen()
        {

            Task.Factory.StartNew(() =>
            {
                Thread.Sleep(550);
            }).ContinueWith((res) =>
            {
                return;
            });
        }

        /// <summary>
        /// Pauses viewer work with the activity; the null check covers a viewer already released by
        /// OnRelease.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            if (_viewer != null)
            {
                _viewer.Pause();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_viewer != null)
            {
                _viewer.Resume();
            }
        }

        /// <summary>
        /// Releases viewer and view resources before the base teardown, then forces Java
        /// finalization and GC and a full managed collection before disposing this activity's
        /// managed peer.
        /// </summary>
        protected override void OnDestroy()
        {
            OnRelease();
            base.OnDestroy();
            
            Java.Lang.Runtime.GetRuntime().RunFinalization();
            Java.Lang.Runtime.GetRuntime().Gc();
            GC.GetTotalMemory(true);

            this.Dispose();
        }

        /// <summary>
        /// The page handler is detached first so teardown raises no OnPageChange; the document is
        /// closed before memory is purged and the viewer destroyed, and the field is nulled so
        /// OnPause, OnResume and OnLowMemory skip it.
        /// </summary>
        private void OnRelease()
        {
            if (_viewer != null)
            {
                _viewer.PageNumberChanged -= OnPageChange;
                _viewer.ClearDisappearingChildren();
                _viewer.DestroyDrawingCache();
                _viewer.RemoveAllViews();
                if (videoView != null)
                {
                    videoView.Dispose();
                    videoView = null;
                }


                _viewer.CloseDoc();
                _viewer.PurgeMemory();
                _viewer.Destroy();
                _viewer = null;
                
                GC.Collect();
            }

            // Assumes seekBar and adapter were set whenever the gallery was, as OnCreate does.
            if (galeryThumbnails != null)
            {
                galeryThumbnails.ItemClick -= galeryThumbnails_ItemClick;
                galeryThumbnails.ItemSelected -= galeryThumbnails_ItemSelected;
                seekBar.ProgressChanged -= seekBar_ProgressChanged;
                adapter.Dispose();
                galeryThumbnails.Dispose();
            }

            if (tableOfContentVM != null)
            {
                // Unsubscribes before disposing so a late SelectedToc change cannot reach this
                // activity.
                tableOfContentVM.PropertyChanged -= TableOfContentModelPropertyCange;
                tableOfContentVM.Dispose();
                tableOfContentVM = null;
            }
        }

        /// <summary>
        /// Frees the viewer's cached rendering when the system reports low memory.
        /// </summary>
        public override void OnLowMemory()
        {
            base.OnLowMemory();
            if (_viewer != null)
            {
                _viewer.PurgeMemory();
            }
        }

        /// <summary>
        /// No null check, so it may only be called while the viewer exists.
        /// </summary>
        public void FreeMemory()
        {
            _viewer.PurgeMemory();
        }

        public void NavigationCallback(MWNavItem item)
        {
        }
    }
}
