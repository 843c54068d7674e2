/*
 * Adapts a PDFTron PDFViewCtrl to the app's IDocumentViewer. Initialize attaches a ToolManager and
 * forwards confirmed single taps and page number changes as the app's events, so it must run
 * before taps or page changes are expected. SetModel must come before LoadDocument, which opens
 * the model's file path and raises OnDocLoaded. Page presentation is kept in app terms and mapped
 * to the PDFTron mode on each set. Text search remembers the found text and moves to its page.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using pdftron;
using pdftron.PDF;
using pdftron.PDF.Tools;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public class LinkActionEventArgs : EventArgs
	{
		public PdfLinkTypes LinkType { get; set; }
		public string LinkData { get; set; }
	}

	/// <summary>
	/// The reader's PDF view: shows the model's document and reports page changes, taps (with the
	/// tap's position) and search.
	/// </summary>
	public class MWPdfViewCtrl : PDFViewCtrl, IDocumentViewer
	{
		PdfViewModel model;

		public MWPdfViewCtrl (Context context) : base (context)
		{
		}

		public event EventHandler OnPageTapped;
		public event EventHandler<Torritix.PrintStand.Mobile.Controls.PageChangeEventArgs> OnPageChanged;
		public event EventHandler<LinkActionEventArgs> OnLinkAction;
		public event EventHandler OnTextSearchStarted;
		public event EventHandler OnTextSearchEnded;
		public event EventHandler OnDocLoaded;
		public event EventHandler OnLayoutChanged;
		public event EventHandler OnScroll;
		public event EventHandler OnOuterScroll;
		public event EventHandler OnZoomFinished;
		public event EventHandler OnZoomStarted;

		/// <summary>
		/// PDFNet runs in demo mode: no licence is set.
		/// </summary>
		public static void SetLicence (Context context)
		{
			PDFNet.Initialize (context, Resource.Raw.MW_Mobile_App_License_1, string.Empty);
		}

		/// <summary>
		/// The interface's float zoom converts to and from the control's double Zoom.
		/// </summary>
		float IDocumentViewer.Zoom { get => (float)Zoom; set => Zoom = value; }
		public double GetCurrentZoom => Zoom;
		public double GetTopSpacing => 0;
		public double GetLeftSpacing => 0;
		public string BackgroundColorHex { get; set; }
		Torritix.PrintStand.Mobile.Domain.PagePresentationModes presentation;

		public Torritix.PrintStand.Mobile.Domain.PagePresentationModes PagePresentation {
			get { return presentation; }
			set {
				// The app-level value is kept because the getter returns it rather than reading
				// back the PDFTron mode. Values without a mapping become Single in ToPdfTron.
				presentation = value;
				PagePresentationMode = value.ToPdfTron ();
			}
		}
		public bool IsShowingDocument => Doc != null;
		public string CurrentDocumentPath => Doc?.FileName;
		/// <summary>
		/// Setting Hidden to true gives Gone, not Invisible, so the view takes no space. Any state
		/// other than Visible reads as hidden.
		/// </summary>
		public bool Hidden { get => Visibility != ViewStates.Visible; set => Visibility = value ? ViewStates.Gone : ViewStates.Visible; }
		public string SearchText { get; private set; }

		public int CurrentPageNumber {
			get { return CurrentPage; }
			set { CurrentPage = value; }
		}

		public void Initialize ()
		{
			ToolManager = new ToolManager (this);
			ToolManager.SingleTapConfirmed += (s, e) => OnPageTapped?.Invoke (this, e);
			// The forwarded args carry only the new page, in To.
			PageNumberChanged += (s, e) => OnPageChanged?.Invoke (this, new Torritix.PrintStand.Mobile.Controls.PageChangeEventArgs { To = e.CurPage });
		}

		public void SetModel (PdfViewModel model)
		{
			this.model = model;
		}

		public void LoadDocument ()
		{
			// Needs SetModel first. Any earlier Doc is replaced by a new PDFDoc for
			// model.FilePath.
			Doc = new PDFDoc (model.FilePath);
			OnDocLoaded?.Invoke (this, EventArgs.Empty);
		}

		public void OpenURL ()
		{
		}

		public void ClearSelection ()
		{
			ResetSearch ();
		}

		/// <summary>
		/// The annotations are the model's, read for each page; there is nothing to load or save.
		/// </summary>
		public void LoadAnnotations ()
		{
		}

		public void SaveAnnotations ()
		{
		}

		/// <summary>
		/// Goes to the first page from the current one whose text has the searched text.
		/// </summary>
		public void FindText (string text)
		{
			OnTextSearchStarted?.Invoke (this, EventArgs.Empty);
			// FindText is called with the current page. A result above zero is taken as the found
			// page, and only then are the text remembered and the page moved. Example: on page 3,
			// a hit on 7 sets SearchText and moves to 7, while no hit clears SearchText and stays
			// on 3. Started and ended are raised in both cases.
			int page = Doc.FindText (text, CurrentPage);
			SearchText = page > 0 ? text : null;
			if (page > 0)
				CurrentPage = page;
			OnTextSearchEnded?.Invoke (this, EventArgs.Empty);
		}

		public void ResetSearch ()
		{
			SearchText = null;
		}

		public void ResetSearchOnPageChange ()
		{
			// A page change only clears the remembered search text.
			ResetSearch ();
		}

		public override string ToString ()
		{
			// Appends the found text while a search result is remembered.
			return base.ToString () + (SearchText == null ? "" : ", found \"" + SearchText + "\"");
		}
	}
}
