/*
 * An Android activity that shows one issue as a PDF, taking its PdfViewModel from the router's
 * current non-modal screen, with a thumbnail slider, a table-of-contents slider, a bookmark
 * button, a text-view button and a transparent layer of tappable annotation overlays drawn over
 * the pages. OnCreate builds the PDF control, binds and opens the model, then wires sliders,
 * buttons and events. Thumbnails, the contents list, links, overlays, the text view and the PDF
 * control all change the page through ChangePageWithOverlays or the model. That method clears the
 * overlays, optionally moves the model, and then AddOverlays fetches the page's annotations
 * asynchronously, builds overlay views and re-attaches the layout, scroll and zoom handlers. The
 * model's PropertyChanged events keep the PDF control, thumbnails, text button and bookmark icon
 * in step, and OnDestroy undoes the wiring.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Torritix.PrintStand.Mobile.Domain.Shared;
using Torritix.PrintStand.Mobile.ViewModels;
using Newtonsoft.Json;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Presentation
{
    /// <summary>
    /// Listing orientation, screen size and keyboard changes in ConfigurationChanges keeps Android
    /// from recreating the activity on rotation; OnConfigurationChanged adjusts the views instead.
    /// </summary>
    [Android.App.Activity(Label = "IssueViewerActivity", ConfigurationChanges = ConfigChanges.KeyboardHidden | ConfigChanges.Orientation | ConfigChanges.ScreenSize, Theme = "@style/TorriTix.Theme.Light.Pdf")]
    public class IssueViewerActivity : BaseActionBarActivity, IMWNavigationPage
    {
        MWPdfViewCtrl pdfViewControl;
        PdfViewModel model;
        PaintCodeButton buttonTextView;
        ImageView bookmarkButton;
        Torritix.PrintStand.Mobile.Controls.ThumbnailsSlider thumbsScroller;
        TocSlider tocSlider;
        BookmarkDrawable bookmarkIcon;
        /// <summary>
        /// Annotations for the page being shown, plus those of its paired page in landscape;
        /// replaced by each AddOverlays run that is not overtaken.
        /// </summary>
        List<Annotation> annots;
        double widthInPixels;
        double heightInPixels;
        double initZoom;
        /// <summary>
        /// Set to 3 by page changes from the PDF control and to 2 after thumbnail or rotation
        /// changes; OnPageChange sets it to 1 when oldstatusCounter is 1.
        /// </summary>
        int statusCounter;
        int oldstatusCounter;
        float _startEventY;
        /// <summary>
        /// Overlay wrappers for the current annotations; stays null until the first render, so
        /// every overlay handler checks for null.
        /// </summary>
        private List<OverlayFactoryDroid> overlays;
        /// <summary>
        /// Ticket counter for AddOverlays; each run takes the next number and compares it again
        /// after each await.
        /// </summary>
        private int overlayLoads;
        /// <summary>
        /// Lives inside the PDF control and holds the overlay views; RemoveOverlays empties it
        /// before every reload.
        /// </summary>
        private RelativeLayout overlaysContainer;
        /// <summary>
        /// Orientation recorded by the last AddOverlays, which OnPageChange reads to decide whether
        /// a page pair needs a reload.
        /// </summary>
        private bool isLandscape;
        private VideoPlayer videoPlayer;

        /// <summary>
        /// Sets the action bar layout and the PDF menu object, whose share content is filled in
        /// later by SetShareContent.
        /// </summary>
        public IssueViewerActivity()
        {
            this.ActionBarLayout = Resource.Layout.MWActionBarPdfView;
            this.ActionBarMenu = new PdfViewActionBarMenu(this);
        }

        public IViewModel NavModel { get; private set; }

        public Screens Screen => Screens.IssueView;

        protected override int ContentViewId => Resource.Layout.IssueViewerActivity;

        /// <summary>
        /// Creates the player on first use; OnBackPressed reads the field directly so that pressing
        /// back never creates one.
        /// </summary>
        public VideoPlayer VideoPlayer {
            get {
                if (this.videoPlayer == null) {
                    this.videoPlayer = new VideoPlayer(this, Factory);
                }
                return this.videoPlayer;
            }
        }

        /// <summary>
        /// The setup order matters: InitializePdf creates the control that SetModel binds, SetModel
        /// assigns the model the later steps read, and the sliders exist before AdjustControls
        /// restyles them.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            //Finishes the Activity unless the current view model is a PDF view model
           if(!(AppRouter.CurrentNonModal.ViewModel is PdfViewModel)) {
               // Returning straight after Finish leaves the model and controls null, which
               // DetachEvents allows for when OnDestroy runs.
               this.Finish();
                return;
            }
            this.InitializePdf();
            this.SetModel();
            this.SetThumsScoller();
            this.AttachEvents();
            this.SetTocSideMenu();
            this.SetTextView();
            this.AdjustControls();
            this.SetBookmarks();
            this.SetActivitySettings();
            this.Window.AddFlags(WindowManagerFlags.Fullscreen);
            this.Window.ClearFlags(WindowManagerFlags.ForceNotFullscreen);
        }

        /// <summary>
        /// The action bar starts hidden; taps on the page toggle it with the thumbnails through
        /// ShowTopAndBottomMenu.
        /// </summary>
        private void SetActivitySettings()
        {
           
            SupportActionBar.Hide();
            this.Window.SetSoftInputMode(SoftInput.AdjustPan);
        }

        /// <summary>
        /// The share URL is the configured format with the branded app code filled in, and the
        /// second link is the storage path of the issue's cover item; both are handed to the action
        /// bar menu.
        /// </summary>
        private void SetShareContent()
        {
            string urlFormat = Factory.Configuration.GetConfig().ShareUrls.ShareAppUrlFormat;
            var appWebUrl = string.Format(urlFormat, model.Factory.BrandedApps.App.Code);
            string newsstandLink = Factory.Storage.GetIssueItemPath(model.Issue, IssueFileItemTypes.Cover, 1);
            this.ActionBarMenu.SetShareContent(appWebUrl, newsstandLink);
        }

        /// <summary>
        /// The icon is drawn at size 50 in the window background colour and starts from the model's
        /// current flag.
        /// </summary>
        private void SetBookmarks()
        {
            bookmarkIcon = new BookmarkDrawable(this, 50);
            bookmarkIcon.BookmarkColor = Resources.GetColor(Resource.Color.window_background);
            bookmarkIcon.BorderColor = Resources.GetColor(Resource.Color.window_background);
            bookmarkIcon.IsSelected = model.HasBookmarkOnPage;
            // This call is not awaited; its result arrives through the HasBookmarkOnPage property
            // change, which redraws the icon.
            model.UpdateBookmarOnPageAsync(model.CurrentPage);
        }
        
        private void SetTextView()
        {
            this.buttonTextView = FindViewById<PaintCodeButton>(Resource.Id.button_text_article);
            this.buttonTextView.Click += btnTextViewClick;
            // Shown only when the current page has a text version; PropertyChange updates this on
            // every page change.
            this.buttonTextView.Visibility = model.HasTextViewOnPage(model.CurrentPage).ToViewState();
        }

        private void btnTextViewClick(object sender, EventArgs e)
        {
            // The text view needs a connection; offline, only an alert is shown and no activity
            // starts.
            if (model.Factory.Device.IsOnline) {
                Intent intent = new Intent(this, typeof(TextViewActivity));
                intent.PutExtra("IssueId", model.Issue.Id);
                intent.PutExtra("CurrentPage", model.CurrentPage);
                // Request code 2 is the one OnActivityResult acts on to jump to the page the text
                // view returns.
                this.StartActivityForResult(intent, 2);
                return;
            }

            var alert = AlertMessage.Create(this, string.Empty, model.Factory.Strings.NO_INTERNET_CONNECTION);
            alert.Start();
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);
            // Only the text view's result is read; a missing "page" extra falls back to page 1,
            // and true makes the model move as well.
            if (requestCode == 2 && data != null) {
                ChangePageWithOverlays(data.GetIntExtra("page", 1), true);
            }
        }

        private void SetTocSideMenu() 
        {
            this.tocSlider = new TocSlider(this, model.Issue);
            this.tocSlider.OnTocSliderClosed += OnToggleClosed;
            this.tocSlider.OnSelectedToc += OnSlectedToc;
            this.ActionBarHomeButton.TintColor = this.TocButtonColor;
            // The home button opens the contents list, so it is hidden when the issue has no table
            // of contents.
            this.ActionBarHomeButton.Visibility = model.Issue.HasTableOfContents.ToViewState();
        }

        private void OnSlectedToc(object sender, SelectedTocEventArgs e)
        {
            // Picking the page already shown does nothing. Otherwise the event args are passed as
            // the sender so PropertyChange can tell a contents selection apart, and the overlay
            // reload passes false because the model has already moved.
            if(e.Item != null && e.Item.PageNumber != model.CurrentPage) {
                model.ChangePage(e, e.Item.PageNumber);
                ChangePageWithOverlays(e.Item.PageNumber, false);
            }
        }

        private void OnToggleClosed(object sender, EventArgs e)
        {
            // Restores the thumbnails to the state they had before the contents list hid them.
            this.thumbsScroller.Show(this.thumbsScroller.LastState, false);
            this.tocSlider.Show(false);
            this.ToggleTocButtonColor();
        }

        private void ToggleTocButtonColor()
        {
            this.ActionBarHomeButton.TintColor = this.TocButtonColor;
            this.ActionBarHomeButton.Invalidate();
        }

        public Color TocButtonColor
        {
            get
            {
                // A visible contents list tints the home button with the protected background
                // colour, and a hidden one with the plain background colour.
                int colorIndex = this.tocSlider.IsVisible ? Resource.Color.window_background_protected : Resource.Color.window_background;
                return this.Resources.GetColor(colorIndex);
            }
        }

        private void SetThumsScoller()
        {
            // The slider is a fragment already in the layout, so it is looked up rather than
            // created.
            thumbsScroller = (Torritix.PrintStand.Mobile.Controls.ThumbnailsSlider)this.SupportFragmentManager.FindFragmentById(Resource.Id.fragment_thumbs_slider);

            var adapter = new Presentation.Adapters.DocumentThumbnailsAdapter(this, model, Presentation.Adapters.ThumbnailsImageSizeType.ExtraLarge);
            adapter.SetImageSize(Presentation.Adapters.ThumbnailsImageSizeType.ExtraLarge);
            
            thumbsScroller.Adapter = adapter;
            thumbsScroller.PageChange += ThumbsScrollerPageChange;
            // The seek bar is used everywhere except on a phone in landscape; AdjustControls
            // reapplies this on rotation.
            thumbsScroller.UseSeekBar = !this.IsPhone() || !this.IsLandscape();
            thumbsScroller.Init();
            thumbsScroller.CurrentPage = model.CurrentPage;
        }
        
        private void ThumbsScrollerPageChange(object sender, Torritix.PrintStand.Mobile.Controls.PageChangeEventArgs e)
        {
            // True moves the model too, because the slider only reports the target page.
            ChangePageWithOverlays(e.To, true);           
            statusCounter = 2;
        }

        private void InitializePdf()
        {
            // The licence is set on the application context before the control is created and
            // initialised.
            MWPdfViewCtrl.SetLicence(this.ApplicationContext);
            this.pdfViewControl = new MWPdfViewCtrl(this);
            this.pdfViewControl.Initialize();

            int color = this.Resources.GetColor(Resource.Color.toolbar).ToArgb();
            // ToHexString of an opaque ARGB colour gives eight hex digits, and Substring(2) drops
            // the alpha pair; for example 0xFF3A5F8C gives "FF3A5F8C" and then "#3A5F8C".
            this.pdfViewControl.BackgroundColorHex = string.Format("#{0}", Java.Lang.Integer.ToHexString(color).ToUpper().Substring(2));
            this.pdfViewControl.PagePresentation = GetPagePresentationMode();
            LinearLayout container = FindViewById<LinearLayout>(Resource.Id.layout_container);
            overlaysContainer = new RelativeLayout(this.ApplicationContext);
            overlaysContainer.SetBackgroundColor(Android.Graphics.Color.Transparent);
            // The overlay layer is added inside the PDF control at full size, so overlay views sit
            // over the page content.
            pdfViewControl.AddView(overlaysContainer, new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.MatchParent));

            container.AddView(this.pdfViewControl);
            container.SetBackgroundColor(Android.Graphics.Color.Aqua);
        }

        private void SetModel()
        {
            // OnCreate has already checked the type, so the cast yields a model here.
            model = AppRouter.CurrentNonModal.ViewModel as PdfViewModel;             
            this.pdfViewControl.SetModel(model);
            this.pdfViewControl.LoadDocument();
            this.pdfViewControl.CurrentPage = model.CurrentPage;
            this.model.Open();
            this.ActionBarTitle.Text = this.model.Issue.Title;
            // False because the model is already on this page; only the overlays for it are
            // loaded.
            ChangePageWithOverlays(model.CurrentPage,false);
        }
       
        private void AttachEvents()
        {
            // Search callbacks pass the query straight to the control's text search, and closing
            // the search clears it.
            this.pdfViewControl.BringToFront();
            model.PropertyChanged += PropertyChange;
            this.pdfViewControl.OnPageChanged += OnPageChange;
            this.pdfViewControl.OnPageTapped += OnPageTapped;
            this.pdfViewControl.OnLinkAction += OnLinkAction;
            this.pdfViewControl.OnDocLoaded += this.OnDocumentSet;

            OnSearchTextChange = (s, e) =>
            {
                pdfViewControl.FindText(e.Query);     
            };
            OnCloseSearchMenu = (s,e) =>
            {
                pdfViewControl.ResetSearch();
            };
        }

        /// <summary>
        /// Each part is checked for null because OnCreate may have finished before creating it.
        /// </summary>
        private void DetachEvents()
        {
            // OnCreate finishes without a model when the current view model is not a PDF one.
            if (model != null) {
                model.PropertyChanged -= PropertyChange;
            }
            OnSearchTextChange = null;
            OnCloseSearchMenu = null;
            if (this.pdfViewControl != null) {
                this.pdfViewControl.OnPageChanged -= OnPageChange;
                this.pdfViewControl.OnPageTapped -= OnPageTapped;
                this.pdfViewControl.OnLinkAction -= OnLinkAction;
                this.pdfViewControl.OnDocLoaded -= this.OnDocumentSet;
                // Annotations are saved before Dispose, while the control can still write them.
                this.pdfViewControl.SaveAnnotations();
                this.pdfViewControl.Dispose();
            }

            if (this.tocSlider != null) {
                this.tocSlider.OnTocSliderClosed -= OnToggleClosed;
                this.tocSlider.OnSelectedToc -= OnSlectedToc;
                this.tocSlider.Dispose();
            }

            if (bookmarkButton != null) {
                bookmarkButton.Click -= OnBookmarkClick;
            }
        }

        private void OnDocumentSet(object sender, EventArgs e)
        {
            // Annotations can only be loaded once the document has finished loading, which this
            // event signals.
            this.pdfViewControl.LoadAnnotations();
            Console.WriteLine("Document is Set");
        }

        /// <summary>
        /// Async void lets event handlers start a reload without waiting. Any error from
        /// AddOverlays is logged under ADD_OVERLAYS instead of reaching the caller.
        /// </summary>
        private async void ChangePageWithOverlays(int page,bool modelPageChange)
        {
            // Old overlays disappear at once rather than after the await, so no stale overlay is
            // left on the new page.
            RemoveOverlays();

            if (modelPageChange) {
                // Callers pass true only when the model has not yet been moved to this page.
                model.ChangePage(this, page);
            }

            try {
               await AddOverlays(page);
            }
            catch(System.Exception ex) {
                Factory.Loger.LogException("ADD_OVERLAYS",ex);
            }
        }
 
    private async void OnLinkAction(object sender, LinkActionEventArgs e)
        {
            // A video plays from the issue's local file when it exists, otherwise from its source
            // URL, as chosen by GetVideFile.
            if (e.LinkType == PdfLinkTypes.Video) {
                var file = GetVideFile(e.LinkData);
                this.VideoPlayer.ShowVideo(await file);
            }
            else if (e.LinkType == PdfLinkTypes.Link) {
                if (!string.IsNullOrEmpty(e.LinkData)) {
                    // This local model is a WebViewModel and hides the activity's model field only
                    // inside this branch.
                    var model = new WebViewModel() { Url = e.LinkData, ShowsBrowseOutsideButton = true };
                    var navItem = new MWNavItem(Screens.WebView, model, true);
                    GoTo(navItem);
                }
            }
            else if (e.LinkType == PdfLinkTypes.Mail) {
                // A mailto URI with the link data as the address opens a chooser of mail apps.
                Intent email = new Intent(Intent.ActionSendto, Android.Net.Uri.FromParts("mailto", e.LinkData, null));
                StartActivity(Intent.CreateChooser(email, string.Empty));
            }
            else if (e.LinkType == PdfLinkTypes.GoToPage) {
                // The link data is parsed as a page number; Int32.Parse throws on text that is not
                // an integer.
                ChangePageWithOverlays(Int32.Parse(e.LinkData), true);
            }
        }
        /// <summary>
        /// Returns the first overlay in list order whose area contains the tap, or null when none
        /// does or no overlays have been built.
        /// </summary>
        private OverlayFactoryDroid GetTappedOverlay(EventArgs e)
        {
            if (overlays != null) {
                foreach (var overlay in overlays) {
                    if (overlay.TappedInside(e)) {
                        return overlay;
                    }
                }
            }
            return null;
        }
        private void OnPageTapped(object sender, EventArgs e)
        {
            var foundOverlay = GetTappedOverlay(e);
            if (foundOverlay != null) {
                // Annotation types are compared as strings against the OverlayType names, with
                // "email" as a literal.
                if (foundOverlay._annotation.Type == OverlayType.Link.ToString()) {
                    OpenLinkFromOverlay(foundOverlay._annotation);
                }
                else if (foundOverlay._annotation.Type == OverlayType.Video.ToString()) {
                    var videoAnnotation = JsonConvert.DeserializeObject<VideoAnnotation>(foundOverlay._annotation.DataString);
                    // Reading the property creates the player when it does not exist yet, so the
                    // field is set before use.
                    this.videoPlayer = this.VideoPlayer;
                    videoPlayer.ShowVideo(videoAnnotation.SourceUrl);
                }
                else if (foundOverlay._annotation.Type == OverlayType.TOC.ToString()) {
                    var parameters = foundOverlay._annotation.ExtractData<TableOfContentData>();
                    // The contents target page is stored as text and parsed before the jump.
                    var p = Int32.Parse(parameters.PageTo);
                    ChangePageWithOverlays(p, true);
                }
                else if (foundOverlay._annotation.Type == "email") {
                    var parameters = foundOverlay._annotation.ExtractData<EmailData>();
                    Intent email = new Intent(Intent.ActionSend);
                    email.PutExtra(Intent.ExtraEmail, new string[] { parameters.Email });
                    email.SetType("message/rfc822");
                    // Request code 1 is not acted on by OnActivityResult, so the mail result is
                    // ignored.
                    StartActivityForResult(email, 1);
                }
            }
            else {
                // A tap outside every overlay toggles the action bar and thumbnails together.
                this.ShowTopAndBottomMenu(!this.SupportActionBar.IsShowing);
            }
        }

        private void OpenLinkFromOverlay(Annotation a)
        {
            // The annotation's DataString holds JSON for a LinkAnnotation, from which only the URL
            // is used.
            var annot = JsonConvert.DeserializeObject<LinkAnnotation>(a.DataString);        
           
            var webUrl = annot.Url;
            var webModel = new WebViewModel(){Url = webUrl, ShowsBrowseOutsideButton = true};
            var navItem= new MWNavItem(Screens.WebView, webModel, false);
            navItem.PresentationStyle = PresentationStyle.None;
            navItem.IsNetworkConnectionNecessary = true;
            navItem.WrapInDefaultContainer = true;
            // Unlike links inside the PDF, this goes straight through the router with a network
            // check and the default container.
            AppRouter.GoTo(navItem, true, this);
        }



        private void PropertyChange(object sender, PropertyChangedEventArgs e)
        {

            // The sender shows where the change came from, so the source is not updated again.
            if (e.PropertyName == "CurrentPage") {

                //Reset search text if any on page change
                this.pdfViewControl.ResetSearchOnPageChange();

                // A change made by the PDF control is not written back to it, which avoids a loop
                // between the control and the model.
                if (sender != this.pdfViewControl) {
                    this.pdfViewControl.CurrentPageNumber = this.model.CurrentPage;
                }

                if (sender != this.tocSlider) {
                    if (sender is SelectedTocEventArgs) {
                        // A contents selection closes the contents list and chrome only on a phone
                        // that is not in landscape; any other source just hides the chrome.
                        bool isPhoneLandscape = this.IsPhone() && !this.IsLandscape();
                        if (isPhoneLandscape) {
                            this.tocSlider.Show(false);
                            this.ShowTopAndBottomMenu(false);
                            this.ToggleTocButtonColor();
                        }
                    }
                    else {
                        this.ShowTopAndBottomMenu(false);
                    }
                }

                // The thumbnails and the text button follow every page change, whatever its
                // source.
                this.thumbsScroller.CurrentPage = this.model.CurrentPage;
                this.buttonTextView.Visibility = model.HasTextViewOnPage(model.CurrentPage).ToViewState();
            }
            else if (e.PropertyName == "HasBookmarkOnPage") {
                this.bookmarkIcon.IsSelected = model.HasBookmarkOnPage;
                this.bookmarkButton.SetImageDrawable(this.bookmarkIcon);
                this.bookmarkButton.Invalidate();
            }
        }

        /// <summary>
        /// The thumbnails and action bar are shown or hidden as one, without animation for the
        /// thumbnails.
        /// </summary>
        public void ShowTopAndBottomMenu(bool show)
        {
            this.thumbsScroller.Show(show, false);
            if (show) {
                this.SupportActionBar.Show();
            }
            else {
                this.SupportActionBar.Hide();
            }
        }

        private PagePresentationModes GetPagePresentationMode()
        {
            PagePresentationModes mode = PagePresentationModes.SingleContHoriz;
            // Portrait uses single pages; every other orientation uses continuous horizontal
            // paging.
            if (this.Resources.Configuration.Orientation.Equals(Android.Content.Res.Orientation.Portrait)) {
                mode = PagePresentationModes.Single;
            }
            return mode;
        }

        /// <summary>
        /// Called by the PDF control after the user pages. The model is moved with the control as
        /// sender, so PropertyChange does not set the control's page again.
        /// </summary>
        public void OnPageChange(object sender, Torritix.PrintStand.Mobile.Controls.PageChangeEventArgs args)
        {

            // When the page is unchanged, only the status counters may change.
            if (this.model.CurrentPage != args.To) {
                int lastPage = this.model.CurrentPage;
                oldstatusCounter = 0;
                statusCounter = 3;
                this.model.ChangePage(pdfViewControl, args.To);
                this.ShowTopAndBottomMenu(false);
                // isLandscape is the landscape flag saved by AddOverlays.
                if (isLandscape)
                { 

                    // In landscape two pages share one overlay load, so it is skipped when paging
                    // inside the same pair. Reloads are skipped when leaving an even page forward
                    // by one (for example 4 to 5) or an odd page back by one (for example 5 to 4);
                    // other jumps reload.
                    if (!((lastPage % 2 == 0 && args.To == lastPage + 1) || (lastPage % 2 == 1 && args.To == lastPage - 1)))
                    {
                        ChangePageWithOverlays(args.To, false);
                    }
                } 
                else
                {
                    ChangePageWithOverlays(args.To, false);
                }

            }
            else if (this.oldstatusCounter == 1) {
                statusCounter = 1;
            }
        }

       
        /// <summary>
        /// The layout, scroll and zoom handlers are detached along with the views so they cannot
        /// act on overlays that are being replaced. Removing a handler that is not attached does
        /// nothing, so repeated calls are harmless.
        /// </summary>
        private void RemoveOverlays()
        {
           overlaysContainer.RemoveAllViews();
           pdfViewControl.LayoutChange -= OnLayoutChanged;
           pdfViewControl.OnScroll -= OnScroll;
           pdfViewControl.OnZoomStarted -= OnZoomStarted;
           pdfViewControl.OnZoomFinished -= OnZoomFinished;
           pdfViewControl.OnOuterScroll -= OnOuterScroll;
        }
        /// <summary>
        /// Loads and draws the overlays for a page. In landscape it also loads the other page of
        /// the spread: if the first annotation is on page 5 (odd), page pageNumber - 1 is added,
        /// and for an even page pageNumber + 1. Overlays are drawn only when that page is the
        /// model's current page or the one before it, for example page 5 with the model on page 4
        /// or 5. With no annotations the requested page number is used.
        /// </summary>
        private async Task AddOverlays(int pageNumber)
        {
            RemoveOverlays();
            // A load that a later one overtakes while it awaits stops, so only one adds overlays.
            int load = ++overlayLoads;
            
            //Get all annotatoins

            var pageAnnots = await model.GetAnnotationsForCurrentPage(pageNumber);
            // For example, loads for pages 3 and 4 start quickly one after the other: page 3 holds
            // ticket 1 while the counter is 2, so it stops here and page 4's load draws.
            if (load != overlayLoads)
                return;
            annots = pageAnnots;

            //Check currnet page

            var pageNum = this.annots?.FirstOrDefault()?.Page ?? pageNumber;
            
            // Recorded here so that OnPageChange judges page pairs by the orientation the overlays
            // were built for.
            isLandscape = this.IsLandscape();

            if (isLandscape)
            {
                List<Annotation> secondPageAnnotations = new List<Annotation>();
                //Check for annotations on another page if orientation is landscape
                if (pageNum % 2 == 1)
                {
                    //Check also previous page
                    secondPageAnnotations = await model.GetAnnotationsForCurrentPage(pageNumber - 1);
                }
                else
                {
                    //Check also next page
                    secondPageAnnotations = await model.GetAnnotationsForCurrentPage(pageNumber + 1);
                }
                // Checked again because the second await gives a newer load a chance to start.
                if (load != overlayLoads)
                    return;
                annots.AddRange(secondPageAnnotations);
            }
                              
            //Render overlays only if the annotations belong to the displayed pages
            if (pageNum == model.CurrentPage || pageNum == model.CurrentPage + 1)
            {
              
                // The screen size in pixels is stored in fields.
                DisplayMetrics m = this.Resources.DisplayMetrics;
                widthInPixels = m.WidthPixels;
                heightInPixels = m.HeightPixels;
                // Each annotation becomes one overlay, built from the control's current spacing,
                // zoom and canvas size, then drawn with the same values and added to the overlay
                // layer.
                overlays = annots.ConvertAll(comp => new OverlayFactoryDroid(this.ApplicationContext, comp,
                    pdfViewControl.GetLeftSpacing, pdfViewControl.GetTopSpacing,
                    pdfViewControl.GetCurrentZoom, pdfViewControl.ViewCanvasHeight, pdfViewControl.ViewCanvasWidth));

                overlays.ForEach(overlay => {
                    overlay.RenderOverlays(pdfViewControl.GetLeftSpacing, pdfViewControl.GetTopSpacing, pdfViewControl.GetCurrentZoom,
                        pdfViewControl.ViewCanvasHeight, pdfViewControl.ViewCanvasWidth);
                    overlaysContainer.AddView(overlay.OverlayView);
                 });
           }

            //---------------Events----------------------------

            pdfViewControl.LayoutChange += OnLayoutChanged;
            // The handlers are attached even when nothing was drawn; RemoveOverlays detaches them
            // before the next load, so they are never attached twice.
            pdfViewControl.OnScroll += OnScroll;
            pdfViewControl.OnZoomStarted += OnZoomStarted;
            pdfViewControl.OnZoomFinished += OnZoomFinished;
            pdfViewControl.OnOuterScroll += OnOuterScroll;

            // The zoom level at the time of this load is kept.
            initZoom = pdfViewControl.GetCurrentZoom;
        }

        /// <summary>
        /// Returns the text between the first strStart and the first strEnd after it, or "" when
        /// either is missing or strEnd occurs only before it. For example, "a[bc]d" with "[" and
        /// "]" gives Start 2, End 4, and returns "bc".
        /// </summary>
        public static string getBetween(string strSource, string strStart, string strEnd)
        {
            if (strSource.Contains(strStart) && strSource.Contains(strEnd))
            {
                int Start, End;
                Start = strSource.IndexOf(strStart, 0) + strStart.Length;
                End = strSource.IndexOf(strEnd, Start);
                if (End < 0)
                {
                    return "";
                }
                return strSource.Substring(Start, End - Start);
            }
            else
            {
                return "";
            }
        }
        
        /// <summary>
        /// Sets Enabled on every descendant view, recursing into nested groups; the group itself is
        /// left unchanged.
        /// </summary>
        public static void enableDisableViewGroup(ViewGroup viewGroup, bool enabled)
        {

            int childCount = viewGroup.ChildCount;
            for (var i = 0; i < childCount; i++)
            {
                View view = viewGroup.GetChildAt(i);
                view.Enabled = enabled;
                if (view is ViewGroup)
                {
                    enableDisableViewGroup((ViewGroup)view, enabled);
                }
            }

        }

    
        /// <summary>
        /// The overlays are redrawn from the control's current spacing, zoom and canvas size so
        /// they stay aligned after a layout pass.
        /// </summary>
        private void OnLayoutChanged(object sender, EventArgs e)
        {
            if (e != null && overlays != null)
            {
                overlays.ForEach(overlay => {
                    overlay.RenderOverlays(pdfViewControl.GetLeftSpacing, pdfViewControl.GetTopSpacing, pdfViewControl.GetCurrentZoom,
                        pdfViewControl.ViewCanvasHeight, pdfViewControl.ViewCanvasWidth);
                 
                });
            }
        }
        
        /// <summary>
        /// Overlays are hidden while zooming, because their positions are only recomputed
        /// afterwards.
        /// </summary>
        private void OnZoomStarted(object sender, EventArgs e)
        {
            if (sender != null && overlays != null)
            {
                overlays.ForEach(overlay => {
                    overlay.OverlayView.Visibility = ViewStates.Invisible;
                });
            }
        }
        /// <summary>
        /// Makes the overlays visible again once the zoom finishes.
        /// </summary>
        private void OnZoomFinished(object sender, EventArgs e)
        {
            if (sender != null && overlays != null)
            {
                overlays.ForEach(overlay => {
                    overlay.OverlayView.Visibility = ViewStates.Visible;
                });
            }
        }
        private void OnScroll(object sender, EventArgs e)
        {

            if (sender != null && overlays != null)
            {
                overlays.ForEach(overlay => {
                    // The sender is the PDF control, and its horizontal and vertical scroll
                    // positions move each overlay.
                    overlay.ScrollOverlays((sender as MWPdfViewCtrl).HScrollPos, (sender as MWPdfViewCtrl).VScrollPos, this.pdfViewControl.ViewCanvasWidth);
                });
            }
        }
        /// <summary>
        /// Overlays are hidden during outer scrolling; they reappear on a finished zoom or when a
        /// reload builds new views.
        /// </summary>
        private void OnOuterScroll(object sender, EventArgs e)
        {
            if (sender != null && overlays != null)
            {
                overlays.ForEach(overlay => {
                    overlay.OverlayView.Visibility = ViewStates.Invisible;
                });
            }
        }
        private void CheckVisibility()
        {
            if (overlays != null)
            {
                overlays.ForEach(overlay => {
                    overlay.OverlayView.Visibility = ViewStates.Visible;
                });
            }
        }
        /// <summary>
        /// The presentation mode is recomputed for the new orientation and the zoom is reset to 1.
        /// The menu is rebuilt, and the overlays reload without moving the model so landscape page
        /// pairs are worked out again.
        /// </summary>
        public override void OnConfigurationChanged(Configuration newConfig)
        {
            base.OnConfigurationChanged(newConfig);
            
            this.pdfViewControl.PagePresentation = this.GetPagePresentationMode();
            this.pdfViewControl.Zoom = 1f;
            this.AdjustControls();
            this.InvalidateOptionsMenu();
            ChangePageWithOverlays(pdfViewControl.CurrentPage,false);
            statusCounter = 2;
        }

        /// <summary>
        /// Only phones are adjusted: the navigation bar and title take the toolbar height, and the
        /// thumbnails use the Small size with no seek bar in landscape, or the ExtraSmall size with
        /// a seek bar in portrait.
        /// </summary>
        private void AdjustControls()
        {
            if (this.IsPhone()) {
                int toolBarHeight = this.GetActionBarHeight();

                //This line sets the NavbarControl layout so it fits into the toolbar
                LinearLayout.LayoutParams layoutParams = this.NavBarControl.LayoutParameters as LinearLayout.LayoutParams;
                layoutParams.Height = toolBarHeight;
                this.NavBarControl.LayoutParameters = layoutParams;

                this.tocSlider.ApplyStyle();
                this.thumbsScroller.UseSeekBar = !this.IsLandscape();
                Presentation.Adapters.ThumbnailsImageSizeType size = this.IsLandscape() ?
                    Presentation.Adapters.ThumbnailsImageSizeType.Small :
                    Presentation.Adapters.ThumbnailsImageSizeType.ExtraSmall;
                Presentation.Adapters.DocumentThumbnailsAdapter adapter =
                    this.thumbsScroller.Adapter as Presentation.Adapters.DocumentThumbnailsAdapter;
                // The adapter is told about the new size and reassigned so the slider redraws its
                // thumbnails.
                adapter.SetImageSize(size);
                adapter.NotifyDataSetChanged();
                this.thumbsScroller.Adapter = adapter;
                this.thumbsScroller.Invalidate();

                layoutParams = this.ActionBarTitle.LayoutParameters as LinearLayout.LayoutParams;
                layoutParams.Height = toolBarHeight;
                this.ActionBarTitle.LayoutParameters = layoutParams;
            }
        }

        public override void OnHomeClick()
        {
            // The visibility is read before the toggle: closing the contents list restores the
            // thumbnails, and opening it hides them.
            if (this.tocSlider.IsVisible) {
                this.thumbsScroller.Show(thumbsScroller.LastState, false);
            }
            else {
                this.thumbsScroller.Show(false, true);
            }

            this.tocSlider.Show(!this.tocSlider.IsVisible);
            this.ActionBarHomeButton.TintColor = this.TocButtonColor;
            this.ActionBarHomeButton.Invalidate();
        }

        public override void OnBackPressed()
        {
            // When a video is showing, back closes it and does not leave the activity.
            if (videoPlayer != null && videoPlayer.IsShown) {
                this.videoPlayer.CloseVideo();
            }
            else {
                base.OnBackPressed();
            }
        }

        public override void OnBeforeInvokeMenuItem(object sender, OptionsMenuBeforeInvokeEventArgs e)
        {
            if (e.SelectedItem.NavigationItem.Screen == Screens.Home) {
                // The Home item is given an IssueViewModel for this issue, and the base handling
                // is skipped for it.
                e.SelectedItem.NavigationItem.ViewModel = new IssueViewModel(model.Issue, this.Factory, false);                              
            }
            else {
                base.OnBeforeInvokeMenuItem(sender, e);
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {            
            bool result = base.OnCreateOptionsMenu(menu);
            IMenuItem item = menu.FindItem(Resource.Id.bookmark_selector);
            // The bookmark button is the action view of the bookmark menu item and shows the icon
            // prepared in SetBookmarks.
            this.bookmarkButton = item.ActionView as ImageView;
            this.bookmarkButton.Click += OnBookmarkClick;
            this.bookmarkButton.SetImageDrawable(this.bookmarkIcon);
            // Share content is set here because the action bar menu exists only after the base
            // creates it.
            SetShareContent();
            return result;
        }

        private void OnBookmarkClick(object sender, EventArgs e)
        {
            model.ToggleBookmarkOnCurrentPage();
            // Other screens in the back stack are refreshed so they show the new bookmark; this
            // icon updates through PropertyChange.
            AppRouter.RefreshViewModelsInBackstackAsync();
        }

        public override void OnLowMemory()
        {
            base.OnLowMemory();
            if (this.pdfViewControl != null) {
                // The PDF control is asked to release memory when the system reports low memory.
                this.pdfViewControl.PurgeMemory();
            }
        }

        protected override void OnDestroy()
        {
            // Events are detached and annotations saved before a collection is forced and the base
            // teardown runs.
            this.DetachEvents();
            GC.Collect();
            base.OnDestroy();
        }

        /// <summary>
        /// Runs on a background task. It returns the local video path when the file exists,
        /// otherwise the source URL of the issue video with the same file name, and otherwise the
        /// local path even though no file is there.
        /// </summary>
        private Task<string> GetVideFile(string videoFileName)
        {
            return Task.Factory.StartNew(() => {
                string path = model.Factory.Storage.GetVideoPath(model.Issue, videoFileName);
                if (!File.Exists(path)) {
                    var videos = model.Factory.Issues.GetVideos(model.Issue);
                    var annotation = videos.FirstOrDefault(videoAnnot => videoAnnot.FileName == videoFileName);
                    if (annotation != null) {
                        path = annotation.SourceUrl;
                    }
                }
                return path;
            });
        }
    }
}
