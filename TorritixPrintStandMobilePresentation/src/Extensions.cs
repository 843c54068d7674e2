using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Views;
using Android.Widget;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public static class Extensions
	{
		/// <summary>
		/// Decodes the image off the UI thread, then shows it and hides the view's progress.
		/// </summary>
		public static async Task LoadImageAsync (this string path, IssueImageView view)
		{
			var bitmap = await Task.Run (() => BitmapFactory.DecodeFile (path));
			view.SetImageBitmap (bitmap);
			if (view.ProgressBar != null)
				view.ProgressBar.Visibility = ViewStates.Gone;
		}
	}

	public static class UIExtensions
	{
		public static ViewStates ToViewState (this bool visible)
		{
			return visible ? ViewStates.Visible : ViewStates.Gone;
		}

		/// <summary>
		/// "#RRGGBB" or "#AARRGGBB" as a colour.
		/// </summary>
		public static Color ToColor (this string hex)
		{
			return Color.ParseColor (hex);
		}

		public static bool IsPhone (this Context context)
		{
			return !context.Resources.GetBoolean (Resource.Boolean.tablet);
		}

		public static bool IsLandscape (this Context context)
		{
			return context.Resources.Configuration.Orientation == Android.Content.Res.Orientation.Landscape;
		}

		public static int ConvertToPixels (this Context context, int dp)
		{
			return (int)(dp * context.Resources.DisplayMetrics.Density + 0.5f);
		}

		public static int GetActionBarHeight (this Activity activity)
		{
			return activity.ConvertToPixels (56);
		}

		/// <summary>
		/// The PDFTron viewer's mode for a page presentation.
		/// </summary>
		public static pdftron.PDF.PDFViewCtrl.PagePresentationModes ToPdfTron (this Torritix.PrintStand.Mobile.Domain.PagePresentationModes mode)
		{
			switch (mode) {
			case Torritix.PrintStand.Mobile.Domain.PagePresentationModes.SINGLE_CONT: return pdftron.PDF.PDFViewCtrl.PagePresentationModes.SingleCont;
			case Torritix.PrintStand.Mobile.Domain.PagePresentationModes.SingleContHoriz: return pdftron.PDF.PDFViewCtrl.PagePresentationModes.SingleContHoriz;
			case Torritix.PrintStand.Mobile.Domain.PagePresentationModes.FACING: return pdftron.PDF.PDFViewCtrl.PagePresentationModes.Facing;
			}
			return pdftron.PDF.PDFViewCtrl.PagePresentationModes.Single;
		}

		/// <summary>
		/// Sets the text of a view that a layout may not have.
		/// </summary>
		public static void SetTextSafe (TextView view, string text)
		{
			if (view != null)
				view.Text = text ?? string.Empty;
		}
	}
}
