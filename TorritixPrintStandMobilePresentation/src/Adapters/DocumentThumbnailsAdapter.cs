using Android.App;
using Android.Views;
using Android.Widget;
using pdftron.PDF;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation.Adapters
{
	/// <summary>
	/// A thumbnail for each page of the model's document, at the set size.
	/// </summary>
	public class DocumentThumbnailsAdapter : BaseAdapter
	{
		readonly Activity activity;
		readonly int pageCount;
		ThumbnailsImageSizeType size;

		public DocumentThumbnailsAdapter (Activity activity, PdfViewModel model, ThumbnailsImageSizeType size)
		{
			this.activity = activity;
			this.size = size;
			pageCount = new PDFDoc (model.FilePath).GetPageCount ();
		}

		public void SetImageSize (ThumbnailsImageSizeType size)
		{
			this.size = size;
		}

		public override int Count => pageCount;
		public override Java.Lang.Object GetItem (int position) => position + 1;
		public override long GetItemId (int position) => position;

		/// <summary>
		/// The size type is the factor of the thumbnail's 40 dp base height.
		/// </summary>
		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			return new TextView (activity) {
				Text = (position + 1).ToString (),
				LayoutParameters = new ViewGroup.LayoutParams (ViewGroup.LayoutParams.WrapContent, activity.ConvertToPixels (40 * (int)size)),
			};
		}
	}
}
