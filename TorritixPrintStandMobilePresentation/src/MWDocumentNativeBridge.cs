/*
 * Link kinds and the disposable contract for a native document viewer. A viewer is given a
 * PdfViewModel and loads a document. It reports page taps, page changes, link actions, the start
 * and end of text search, loading, layout changes, scrolling and zoom through events. Callers
 * drive it through zoom, page and presentation properties, text search, annotation loading and
 * saving, closing and memory purging.
 */
using System;
using Android.Content;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public enum PdfLinkTypes
	{
		Link,
		Video,
		Mail,
		GoToPage,
		Other
	}

	public enum ExternalLinkType
	{
		Email
	}

	public interface IDocumentViewer : IDisposable
	{
		event EventHandler OnPageTapped;
		event EventHandler<Controls.PageChangeEventArgs> OnPageChanged;
		event EventHandler<LinkActionEventArgs> OnLinkAction;

		event EventHandler OnTextSearchStarted;
		event EventHandler OnTextSearchEnded;

		event EventHandler OnDocLoaded;
		event EventHandler OnLayoutChanged;

		event EventHandler OnScroll;
		event EventHandler OnOuterScroll;
		event EventHandler OnZoomFinished;
		event EventHandler OnZoomStarted;

		float Zoom{ get; set; }

		/// <summary>
		/// Read-only values for the current zoom and the page spacing, alongside the settable float
		/// Zoom.
		/// </summary>
		double GetCurrentZoom { get; }
		double GetTopSpacing { get; }
		double GetLeftSpacing{ get; }

		int CurrentPageNumber{ get; set; }

		string BackgroundColorHex { get; set; }
		Torritix.PrintStand.Mobile.Domain.PagePresentationModes PagePresentation{ get; set; }

		bool IsShowingDocument { get; }

		string CurrentDocumentPath { get; }

		bool Hidden{ get; set; }

		void Initialize ();

		void SetModel (Torritix.PrintStand.Mobile.ViewModels.PdfViewModel model);

		void LoadDocument();

		void OpenURL();

		void ClearSelection();

		void LoadAnnotations ();

		void SaveAnnotations ();

		void FindText (string text);

		void CloseDoc ();

		/// <summary>
		/// Purges the memory. This function requests the control to clear all the cache stored
		/// </summary>
		void PurgeMemory ();
	}
}
