using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.IO;
using Java.Lang;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Annotations;
using Torritix.PrintStand.Mobile.Domain.Shared;
using Torritix.PrintStand.Mobile.Presentation.Utils;
using Newtonsoft.Json;
using pdftronprivate.PDF.Tools;
using static Android.Views.View;

namespace Torritix.PrintStand.Mobile.Presentation

{
    /// <summary>
    /// Builds one positioned overlay view for a page annotation and keeps it aligned with the page
    /// as it is zoomed, scrolled and tapped. Annotation coordinates are in original document units
    /// and are scaled by the ratio of the visible page size to the annotation's document size.
    /// </summary>
    public class OverlayFactoryDroid
    {

        /// <summary>
        /// Gets or sets the relative layout that is inflated based on the type of overlay.
        /// </summary>
        /// <value>The overlay view.</value>
        public RelativeLayout OverlayView { get; set; }

        /// <summary>
        /// Gets or sets the scroll status, determines if the outer scrollview is enabled.
        /// </summary>
        /// <value><c>true</c> if overlay is clicked; otherwise, <c>false</c>.</value>
        public bool ScrollStatus = true;

        /// <summary>
        /// Gets or sets the X coordinate of the overlay.
        /// </summary>
        /// <value>The x.</value>
        private double X = 0;

        /// <summary>
        /// Gets or sets the Y coordinate of the overlay.
        /// </summary>
        /// <value>The y.</value>
        private double Y = 0;

        /// <summary>
        /// Gets or sets the Width of the overlay.
        /// </summary>
        /// <value>The width.</value>
        private double Width = 0;

        /// <summary>
        /// Gets or sets the Height of the overlay.
        /// </summary>
        /// <value>The height.</value>
        private double Height = 0;


        /// <summary>
        /// Gets or sets the content offset x, represents the X value of how much the overlay has been offset based on the zoom.
        /// </summary>
        /// <value>The content offset x.</value>
        private double contentOffsetX = 0;

        /// <summary>
        /// Gets or sets the content offset y, represents the Y value of how much the overlay has been offset based on the zoom.
        /// </summary>
        /// <value>The content offset y.</value>
        private double contentOffsetY = 0;

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="T:Torritix.PrintStand.Mobile.Models.OverlayFactoryDroid"/> is zoomed.
        /// </summary>
        /// <value><c>true</c> if is zoomed; otherwise, <c>false</c>.</value>
        public bool isZoomed = false;

        //Current width of each image container [not scaled], used for calculation purposes.
        private double currentDocumentHeight = 0, currentDocumentWidth = 0;

        //Height of the canvas, passed in from fragment.
        private double _canvHeight = 0;

        //width of the canvas, passed in from fragment.
        private double _canvWidth = 0;

        /// <summary>
        /// Gets or sets the ratio height. RatioHeight = Current Document Height (Width provided from fragment) / Original Annotation Height.
        /// </summary>
        /// <value>The height of the ratio.</value>
        private double ratioHeight;

        /// <summary>
        /// Gets or sets the ratio width. RatioWidth = Current Document width (Width provided from fragment) / Original Annotation Width.
        /// </summary>
        /// <value>The width of the ratio.</value>
        private double ratioWidth;

        /// <summary>
        /// Gets or sets the zoom status.
        /// </summary>
        /// <value>The status of the zoom.</value>
        private double Zoom;

        /// <summary>
        /// Gets or sets the initialise zoom for the pages, initialZoom represents the minimal set zoom of the Document in the viewer.
        /// </summary>
        /// <value>The initialise zoom.</value>
        public double initZoom;

        /// <summary>
        /// Gets or sets the type of the overlay, represents the six possible overlays : Link, Video, HTML, TOC, Image, Audio
        /// </summary>
        /// <value>The type.</value>
        public OverlayType Type;

        //Gets or sets the current annotation model data.
        public Annotation _annotation;

        //Current Context of the View, passed in from fragment.
        private Context Context;

        //Left padding of the last render.
        private double currentLeft;

        #region Contructor

        //This constructor for the overlays really deals with Scrolling
        public OverlayFactoryDroid(Context context, Annotation a, double l = 0, double t = 0, double zoom = 1, double canvHeight = 0, double canvWidth = 0)
        {
            Context = context;
            _annotation = a;
            _canvHeight = canvHeight;
            _canvWidth = canvWidth;

            //Adjusts the scaling of the current document's page size.
            currentDocumentHeight = canvHeight - 2 * t;
            // The page sits centred with padding on both sides, so the usable page is the canvas
            // minus twice the padding. Example: canvas 1080 wide with left 40 gives a page 1000
            // wide; against a document 500 wide the ratio is 2, so an annotation at X 100 lands at
            // 200 + 40.
            currentDocumentWidth = canvWidth - 2 * l;
            // A DocumentHeight or DocumentWidth of zero gives an infinite ratio and unusable
            // sizes.
            ratioHeight = currentDocumentHeight / _annotation.DocumentHeight;
            ratioWidth = currentDocumentWidth / _annotation.DocumentWidth;
            Zoom = zoom;

            Height = _annotation.Height * ratioHeight;
            Width = _annotation.Width * ratioWidth;
            X = _annotation.X * ratioWidth;
            Y = _annotation.Y * ratioHeight;

            bool isLandscape = context.IsLandscape();

            OverlayView = new RelativeLayout(Context);
            // Sizes are truncated to whole pixels, so an overlay can be up to one pixel smaller
            // than its scaled area.
            OverlayView.LayoutParameters = new RelativeLayout.LayoutParams((int)Width, (int)Height);
            OverlayView.SetPaddingRelative(0, 0, 0, 0);
            OverlayView.SetY((float)(Y + t));
            OverlayView.SetX((float)(X + l));

            // Views start hidden; only the HTML and TOC branches make them visible here.
            OverlayView.Visibility = ViewStates.Invisible;

            InitViewWithData();
        }
        #endregion

        #region Constructing Overlays based on the anotation data

        /// <summary>
        /// The annotation Type string is compared with the enum names exactly, so an unmatched
        /// value leaves a bare, invisible overlay.
        /// </summary>
        private void InitViewWithData()
        {
            //Override to load different type overlays, since the data is generic.
            if (_annotation.Type == OverlayType.HTML.ToString())
            {
                HtmlAnnotation data = JsonConvert.DeserializeObject<HtmlAnnotation>(_annotation.DataString);
                // Deserialisation throws on malformed DataString and returns null on the literal
                // null, which ConstructHtml would then dereference.
                var html = this.ConstructHtml(data);

                var htmlView = new HtmlAnnotationView(OverlayView.Context);
                htmlView.LoadData(html, "text/html", null);

                RelativeLayout.LayoutParams layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
                htmlView.LayoutParameters = layoutParams;

                OverlayView.AddView(htmlView);
                OverlayView.Visibility = ViewStates.Visible;
                OverlayView.BringToFront();
                OverlayView.AddChildrenForAccessibility(null);
                OverlayView.SetAddStatesFromChildren(false);
            }
            else if (_annotation.Type == OverlayType.Image.ToString() || _annotation.Type == OverlayType.Audio.ToString() || _annotation.Type == OverlayType.Video.ToString())
            {
                LinkAnnotation data = JsonConvert.DeserializeObject<LinkAnnotation>(_annotation.DataString);
                CustomizeLink(data);
            }
            else if (_annotation.Type == OverlayType.TOC.ToString())
            {
                OverlayView.Visibility = ViewStates.Visible;
                // TOC overlays get the play glyph from CustomizeVideo, not CustomizeToc.
                CustomizeVideo();
            }
        }

        /// <summary>
        /// Css and Javascript are inserted raw into the head, so they must already carry their own
        /// style and script tags.
        /// </summary>
        public string ConstructHtml(HtmlAnnotation d)
        {
            string html = "<html><head>";

            html += d.Css;
            html += d.Javascript;
            html += "</head><body>";

            html += d.Html;

            html += "</body></html>";

            return html;
        }
        #endregion

        /// <summary>
        /// Calculating the offset of the landscape page for the overlays.
        /// Takes into account if the page is not a normal (2 Pages in Landscape, 1 Page in Portrait).
        /// </summary>
        /// <returns>The landscape offset.</returns>
        double CalcLandscapeOffset()
        {
            // Even pages return the negative screen width and odd pages the positive one.
            int screenWidth = UIHelpers.ScreenWidth(Context);
            if (_annotation.Page % 2 == 0)
            {
                screenWidth *= -1;
            }
            return screenWidth;
        }

        #region RenderOverlays
        /// <summary>
        /// Adds and removes a height/width based on the left and top padding ratio, takes in into account both portraits / landscape.
        /// </summary>
        /// <param name="left">Left.</param>
        /// <param name="top">Top.</param>
        public void RenderOverlays(double left = 0, double top = 0, double zoom = 1, double canvHeight = 0, double canvWidth = 0)
        {
            //Check for landscape mode.
            var isLand = Context.IsLandscape();

            // Half the canvas width is the offset from the left page to the right page in a
            // two-page spread; it is negative for even pages.
            double screenWidthOffSet = isLand ? CalcLandscapeOffset((float)canvWidth) : 0;

            currentLeft = left;

            currentDocumentHeight = canvHeight - 2 * top;
            currentDocumentWidth = canvWidth - 2 * left;

            ratioHeight = currentDocumentHeight / _annotation.DocumentHeight;
            ratioWidth = currentDocumentWidth / _annotation.DocumentWidth;
            // Zoom follows the height ratio in portrait; ScrollOverlays multiplies annotation
            // coordinates by it.
            Zoom = ratioHeight;

            Y = _annotation.Y * ratioHeight + top;

            // Landscape is judged from the canvas given to the constructor, not the canvas passed
            // to this call.
            if (isLandscape())
            {
                // In landscape two pages share the canvas, so each page gets half the width.
                // Example: 2000 wide with no padding gives 1000 per page.
                currentDocumentWidth = (currentDocumentWidth / 2);
                ratioWidth = currentDocumentWidth / _annotation.DocumentWidth;
                Zoom = ratioWidth;

                Y = isZoomed ? _annotation.Y * Zoom - contentOffsetY : Y;

                if (_annotation.Page % 2 == 0)
                {
                    X = isZoomed ? _annotation.X * Zoom - contentOffsetX : (_annotation.X * ratioWidth + left);
                }
                else
                {
                    // Odd pages sit in the right half, so the half-canvas offset is added when not
                    // zoomed.
                    X = isZoomed ? _annotation.X * Zoom + contentOffsetX : _annotation.X * ratioWidth + screenWidthOffSet;
                }
            }
            else
            {
                X = _annotation.X * ratioWidth + left + screenWidthOffSet;
                if (isZoomed)
                {
                    X = _annotation.X * ratioWidth - contentOffsetX;
                    Y = _annotation.Y * ratioHeight - contentOffsetY;
                }
            }
            Height = _annotation.Height * ratioHeight;
            // Width is scaled by the height ratio, so the overlay keeps the annotation's aspect
            // ratio even when the two ratios differ.
            Width = _annotation.Width * ratioHeight;
            OverlayView.LayoutParameters.Height = (int)Height;
            OverlayView.LayoutParameters.Width = (int)Width;
            OverlayView.SetX((float)X);
            OverlayView.SetY((float)Y);
        }

        /// <summary>
        /// Checks if device is in landscape mode.
        /// </summary>
        /// <returns><c>true</c>, if landscape was ised, <c>false</c> otherwise.</returns>
        bool isLandscape()
        {
            return _canvWidth > _canvHeight;
        }

        /// <summary>
        /// Calculates the landscape offset based on the width.
        /// </summary>
        /// <returns>The landscape offset.</returns>
        /// <param name="width">Width.</param>
        double CalcLandscapeOffset(float width)
        {
            // Example: width 2000 gives 1000 for odd pages and -1000 for even pages.
            float screenWidth = width / 2;
            if (_annotation.Page % 2 == 0)
            {
                screenWidth *= -1;
            }
            return screenWidth;
        }
        #endregion

        #region Zooming
        /// <summary>
        /// Determines if the outerscroll of the document will scroll the page or buffer to the next page.
        /// </summary>
        /// <param name="sender">Sender.</param>
        public void ZoomFinished(object sender)
        {
            ScrollView zoom = sender as ScrollView;
            // A scroll view wider than the original canvas counts as zoomed, which RenderOverlays
            // then uses to apply the stored content offsets.
            if (zoom.Width > _canvWidth)
            {
                this.isZoomed = true;
            }
            else
            {
                this.isZoomed = false;
            }
        }
        #endregion

        #region Scrolling
        /// <summary>
        /// Scrolls the overlays when the outer scroll of the document is scrolled.
        /// </summary>
        /// <param name="xPosition">X position.</param>
        /// <param name="yPosition">Y position.</param>
        /// <param name="canvasWidth">Canvas width.</param>
        public void ScrollOverlays(float xPosition, float yPosition, int canvasWidth)
        {
            var isLand = this.isLandscape();

            // CalcLandscapeOffset receives the int width here, which goes through the float
            // overload, so the offset is half the width.
            double screenWidthOffSet = isLand ? CalcLandscapeOffset(canvasWidth) : 0;

            if (isLandscape())
            {
                if ((_annotation.Page % 2 == 0))
                {
                    this.X = _annotation.X * Zoom - xPosition;
                    contentOffsetX = xPosition;
                }
                else
                {
                    this.X = _annotation.X * Zoom + screenWidthOffSet - xPosition;
                    // The stored offset includes the right-page shift, so RenderOverlays adds
                    // contentOffsetX for odd pages instead of subtracting it.
                    contentOffsetX = screenWidthOffSet - xPosition;
                }
            }
            else {
                contentOffsetX = xPosition;
                this.X = _annotation.X * Zoom - xPosition;
            }

            this.Y = _annotation.Y * Zoom - yPosition;
            contentOffsetY = yPosition;

            // The layout parameters are replaced with the stored size; Width and Height are not
            // recomputed here.
            OverlayView.LayoutParameters = new RelativeLayout.LayoutParams((int)Width, (int)Height);
            OverlayView.SetX((float)this.X);
            OverlayView.SetY((float)this.Y);

            // Zoomed is set when either scroll position is positive, so a scroll along one axis
            // keeps it.
            if (xPosition > 0 || yPosition > 0)
            {
                this.isZoomed = true;
            }
            else
            {
                this.isZoomed = false;
            }
        }

        /// <summary>
        /// Scrolls the different image overlays, and manages the different animations for more stable scrolling when the page is buffering.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="screenWidth">Screen width.</param>
        /// <param name="page">Current Page.</param>
        /// <param name="positionX">Position x.</param>
        public void OuterScrollOverlays(object sender, double screenWidth, int page, float positionX)
        {
            if (sender != null)
            {
                // Example: screen width 1080 on page 3 gives 2160; in landscape, (2160 + 1080) / 2
                // gives 1620.
                double offset = screenWidth * (page - 1);
                if (isLandscape())
                {
                    offset = (screenWidth * (page - 1) + screenWidth) / 2;
                }

                // The overlay is hidden only when the position exactly equals the computed page
                // offset; any other position shows it. Floating-point equality makes this exact
                // match rare.
                if (positionX == offset)
                {
                    OverlayView.Visibility = ViewStates.Invisible;
                    return;
                }
                else {
                    OverlayView.Visibility = ViewStates.Visible;
                }
            }

        }
        #endregion

        /// <summary>
        /// Determines if the user has clicked or toucnhed inside the current overlay view.
        /// </summary>
        /// <returns><c>true</c>, if inside was tappedd, <c>false</c> otherwise.</returns>
        /// <param name="e">E.</param>
        public bool TappedInside(System.EventArgs e)
        {
            if (e != null)
            {
                var singleTap = (e as ToolManager.SingleTapConfirmedEventArgs);
                if (singleTap == null)
                {
                    // Any non-single-tap args are taken as touch args; other EventArgs types make
                    // the cast null, and the property access then throws.
                    var tapCoord = (e as Android.Views.View.TouchEventArgs);
                    var tapX = tapCoord.Event.RawX;
                    // NOTE: Raw X/Y is different from coordinates in the PDFViewCtrl. However, calculation is the same
                    var tapY = tapCoord.Event.RawY;

                    // The comparison uses raw screen coordinates against the overlay's stored X
                    // and Y, so it holds only while the view's origin matches the screen's. Edges
                    // count as inside.
                    return tapX >= X && tapX <= X + Width && tapY >= Y && tapY <= Y + Height;
                }

                float tapX2 = singleTap.P0.RawX;
                var tapY2 = singleTap.P0.RawY;

                return tapX2 >= X && tapX2 <= X + Width && tapY2 >= Y && tapY2 <= Y + Height;
            }

            return false;
        }

        /// <summary>
        /// Customizes teh Image Annotation Overlay.
        /// </summary>
        /// <param name="link">Link.</param>
        void CustomizeLink(LinkAnnotation link)
        {
            OverlayView.SetBackgroundColor(link.LinkColor.ToColor());
            // The link color is set but made fully transparent, so the link area stays invisible
            // while still sized to the page.
            OverlayView.Background.Alpha = 0;
        }

        /// <summary>
        /// Customizes teh Video Annotation Overlay.
        /// </summary>
        void CustomizeVideo()
        {
            var font = Typeface.CreateFromAsset(Context.ApplicationContext.Assets, "Fonts/FontAwesome.ttf");

            TextView textView = new TextView(Context);
            textView.Typeface = font;
            textView.Text = FontAwesome.FAPlay;

            // The smaller side of the overlay is picked so that the square glyph box fits.
            // Example: 300 by 200 gives 200 and a text size of 30.
            int videoSize = (int)_annotation.Width > (int)_annotation.Height ? OverlayView.LayoutParameters.Height : OverlayView.LayoutParameters.Width;
            textView.TextSize = 20 + videoSize / 20;
            textView.SetMaxWidth(videoSize);
            textView.SetMaxHeight(videoSize);
            textView.SetWidth(videoSize);
            textView.SetHeight(videoSize);
            textView.SetTextColor(Android.Graphics.Color.Gray);

            var textLayoutParams = new RelativeLayout.LayoutParams(OverlayView.LayoutParameters.Width, OverlayView.LayoutParameters.Height);
            textLayoutParams.AddRule(LayoutRules.CenterInParent);
            textView.LayoutParameters = textLayoutParams;

            OverlayView.AddView(textView);

            OverlayView.TextAlignment = TextAlignment.Center;

        }

        /// <summary>
        /// Customizes teh Table of Contents Annotation Overlay.
        /// Currently adds the COlor Orange.
        /// </summary>
        void CustomizeToc()
        {
            OverlayView.SetBackgroundColor(Android.Graphics.Color.Orange);
        }

        /// <summary>
        /// Gets the image bitmap from URL.
        /// Didn't end up using this should we need it for any reason.
        /// </summary>
        /// <returns>The image bitmap from URL.</returns>
        /// <param name="url">URL.</param>
        Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;
            // The download blocks the calling thread, and an empty or undecodable response returns
            // null.
            using (var webClient = new System.Net.WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }
            return imageBitmap;
        }

    }
}
