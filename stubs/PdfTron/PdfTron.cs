// Stand-in for the PDFTron SDK. PDFTron is a renderer, so this renders nothing: PDFViewCtrl keeps the
// document, current page, zoom and presentation mode and raises its events; PDFDoc opens a PDF and
// counts its pages. PDFNet.Initialize runs as the SDK's demo mode: it validates nothing and accepts
// nothing.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.Content;
using Android.Util;
using Android.Views;

namespace pdftron
{
	public static class PDFNet
	{
		/// <summary>
		/// Demo mode: no licence is checked or accepted.
		/// </summary>
		public static bool DemoMode { get; private set; }

		public static void Initialize (Context context, int licenseResourceId, string licenseKey)
		{
			DemoMode = true;
		}
	}
}

namespace pdftron.SDF
{
	/// <summary>
	/// A PDF object: a dictionary of named objects, or a value.
	/// </summary>
	public class Obj
	{
		internal readonly Dictionary<string, Obj> Entries = new Dictionary<string, Obj> ();
		internal object Value;
		public Obj FindObj (string key) => Entries.TryGetValue (key, out var obj) ? obj : null;
		public bool GetBool () => Value is bool b && b;
		public string GetAsPDFText () => Convert.ToString (Value);
	}
}

namespace pdftron.PDF
{
	public class Point
	{
		public Point (double x, double y) { this.x = x; this.y = y; }
		public double x;
		public double y;
	}

	public class PDFDoc : IDisposable
	{
		readonly List<string> pageTexts = new List<string> ();

		/// <summary>
		/// Opens the PDF and reads the text each page shows.
		/// </summary>
		public PDFDoc (string path)
		{
			using (var document = PdfSharpCore.Pdf.IO.PdfReader.Open (path, PdfSharpCore.Pdf.IO.PdfDocumentOpenMode.Import))
				foreach (var page in document.Pages)
					pageTexts.Add (string.Join (" ", page.Contents.Elements.Select (e => e is PdfSharpCore.Pdf.Advanced.PdfReference r ? r.Value : e).OfType<PdfSharpCore.Pdf.PdfDictionary> ()
						.SelectMany (c => System.Text.RegularExpressions.Regex.Matches (Encoding.Latin1.GetString (c.Stream.UnfilteredValue), @"\(([^)]*)\)").Select (m => m.Groups [1].Value))));
			FileName = path;
		}

		public string FileName { get; }
		public int GetPageCount () => pageTexts.Count;

		/// <summary>
		/// The first page from fromPage on whose text has the text, ignoring case; 0 when none.
		/// </summary>
		public int FindText (string text, int fromPage)
		{
			for (int page = Math.Max (1, fromPage); page <= pageTexts.Count; page++)
				if (pageTexts [page - 1].IndexOf (text, StringComparison.OrdinalIgnoreCase) >= 0)
					return page;
			return 0;
		}
		public void Dispose () { }
	}

	public class Annot
	{
		readonly pdftron.SDF.Obj obj = new pdftron.SDF.Obj ();
		public bool IsValid () => true;
		public pdftron.SDF.Obj GetSDFObj () => obj;
	}

	public class Action
	{
		public enum Type { e_GoTo, e_URI, e_Movie }
		readonly Type type;
		readonly pdftron.SDF.Obj obj = new pdftron.SDF.Obj ();
		internal Action (Type type) { this.type = type; }
		public new Type GetType () => type;
		public pdftron.SDF.Obj GetSDFObj () => obj;
	}

	public class ActionParameter
	{
		public ActionParameter (Action action) { Action = action; }
		public Action Action { get; }
	}

	/// <summary>
	/// The document view. Taps on it go to its tool manager; it has no annotation layer.
	/// </summary>
	public class PDFViewCtrl : ViewGroup
	{
		PDFDoc doc;
		int currentPage;

		public PDFViewCtrl (Context context) : base (context) { }
		public PDFViewCtrl (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public enum PagePresentationModes { Single, SingleCont, SingleContHoriz, Facing }
		public enum ZoomLimitModes { Absolute, Relative }

		public event EventHandler<PageNumberChangedEventArgs> PageNumberChanged;
		public pdftron.PDF.Tools.ToolManager ToolManager { get; set; }
		public PagePresentationModes PagePresentationMode { get; set; }
		public double Zoom { get; set; } = 1;
		public int HScrollPos { get; protected set; }
		public int VScrollPos { get; protected set; }
		public int ViewCanvasWidth => Context.Resources.DisplayMetrics.WidthPixels;
		public int ViewCanvasHeight => Context.Resources.DisplayMetrics.HeightPixels;

		public PDFDoc Doc {
			get { return doc; }
			set {
				doc = value;
				currentPage = doc == null ? 0 : 1;
			}
		}

		public int GetPageCount () => doc?.GetPageCount () ?? 0;

		/// <summary>
		/// Moves to a page of the document; others are ignored. A move raises PageNumberChanged.
		/// </summary>
		public int CurrentPage {
			get { return currentPage; }
			set {
				if (value < 1 || value > GetPageCount () || value == currentPage)
					return;
				int old = currentPage;
				currentPage = value;
				PageNumberChanged?.Invoke (this, new PageNumberChangedEventArgs (old, value));
			}
		}

		public void SetZoom (int x, int y, double zoom) { Zoom = zoom; }
		public void SetBackgroundColor (int r, int g, int b, bool reloadNow) { }
		public void SetRenderedContentCacheSize (long allowedMax) { }
		public void SetCaching (bool enabled) { }
		public void SetZoomLimits (ZoomLimitModes mode, double min, double max) { }
		public void SetPageSpacing (int horizontalColumnSpace, int verticalColumnSpace, int horizontalPad, int verticalPad) { }
		public void SetProgressiveRendering (bool progressive) { }
		public void CloseDoc () { Doc = null; }
		public void PurgeMemory () { }
		public void Destroy () { }
		public void Pause () { }
		public void Resume () { }
		public void DocLock (bool cancelThreads) { }
		public void DocUnlock () { }
		public Annot GetAnnotationAt (int x, int y) => null;
		public Point ConvCanvasPtToPagePt (Point point) => new Point (point.x / Zoom, point.y / Zoom);

		public void ExecuteAction (ActionParameter parameter) { }
		public override string ToString () => string.Format ("page {0} of {1}", CurrentPage, GetPageCount ());

		public override bool OnTouchEvent (MotionEvent e)
		{
			if (e.Action == MotionEventActions.Up)
				ToolManager?.Tap (e);
			return true;
		}

		public class PageNumberChangedEventArgs : EventArgs
		{
			public PageNumberChangedEventArgs (int oldPage, int curPage) { OldPage = oldPage; CurPage = curPage; }
			public int OldPage { get; }
			public int CurPage { get; }
		}
	}
}

namespace pdftron.PDF.Annots
{
	public class Link
	{
		readonly Annot annot;
		public Link (Annot annot) { this.annot = annot; }
		public Action GetAction () => new Action (Action.Type.e_URI);
	}
}

namespace pdftronprivate.PDF.Tools
{
	/// <summary>
	/// Turns taps on the view into SingleTapConfirmed.
	/// </summary>
	public class ToolManager
	{
		public ToolManager (pdftron.PDF.PDFViewCtrl view) { }
		public event EventHandler<SingleTapConfirmedEventArgs> SingleTapConfirmed;
		internal void Tap (MotionEvent e) { SingleTapConfirmed?.Invoke (this, new SingleTapConfirmedEventArgs (e)); }

		public class SingleTapConfirmedEventArgs : EventArgs
		{
			public SingleTapConfirmedEventArgs (MotionEvent p0) { P0 = p0; }
			public MotionEvent P0 { get; }
			public bool Handled { get; set; }
		}
	}
}

namespace pdftron.PDF.Tools
{
	public class ToolManager : pdftronprivate.PDF.Tools.ToolManager
	{
		public ToolManager (PDFViewCtrl view) : base (view) { }
	}
}
