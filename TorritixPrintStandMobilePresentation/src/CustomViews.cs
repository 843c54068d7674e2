using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// A cover image with a progress view shown while it loads, and a triangle with a text marking
	/// an issue to update.
	/// </summary>
	[Register ("torritix.printstand.mobile.presentation.IssueImageView")]
	public class IssueImageView : ImageView
	{
		public IssueImageView (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public View ProgressBar { get; set; }
		public bool IsUpdated { get; set; }
		public string Text { get; set; }
		public Color TriangleColor { get; set; }
		public int TriangleSize { get; set; }

		public override string ToString ()
		{
			return (Drawable?.ToString () ?? "no image") + (IsUpdated ? ", " + Text : string.Empty);
		}
	}

	/// <summary>
	/// The round mark of a downloaded issue.
	/// </summary>
	[Register ("torritix.printstand.mobile.presentation.CircleView")]
	public class CircleView : View
	{
		public CircleView (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	[Register ("torritix.printstand.mobile.presentation.CircleCheckBox")]
	public class CircleCheckBox : View
	{
		public CircleCheckBox (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public Color CircleColor { get; set; }
	}

	/// <summary>
	/// A text button with a triangle mark.
	/// </summary>
	[Register ("torritix.printstand.mobile.presentation.ButtonTriangleMark")]
	public class ButtonTriangleMark : Button
	{
		public ButtonTriangleMark (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public Color TriangleColor { get; set; }
	}

	[Register ("torritix.printstand.mobile.presentation.CustomRatingBar")]
	public class CustomRatingBar : RatingBar
	{
		public CustomRatingBar (Context context, IAttributeSet attrs) : base (context, attrs) { }
	}

	/// <summary>
	/// A button drawn in its tint colour.
	/// </summary>
	[Register ("torritix.printstand.mobile.presentation.PaintCodeButton")]
	public class PaintCodeButton : Button
	{
		public PaintCodeButton (Context context, IAttributeSet attrs) : base (context, attrs) { }

		public Color TintColor { get; set; }
	}

	/// <summary>
	/// The bookmark icon of the reader, filled when the page is bookmarked.
	/// </summary>
	public class BookmarkDrawable : Drawable
	{
		public BookmarkDrawable (Context context, int size)
		{
			Size = size;
		}

		public int Size { get; }
		public Color BookmarkColor { get; set; }
		public Color BorderColor { get; set; }
		public bool IsSelected { get; set; }

		public override string ToString ()
		{
			return IsSelected ? "bookmarked" : "not bookmarked";
		}
	}

	/// <summary>
	/// Shows the HTML of an annotation over its page.
	/// </summary>
	public class HtmlAnnotationView : WebView
	{
		public HtmlAnnotationView (Context context) : base (context)
		{
			Settings.JavaScriptEnabled = true;
		}
	}
}
