/*
 * Four thumbnail size categories, numbered from 1, so the default value 0 names no size. Numeric
 * order is not size order: Small is 1 and ExtraSmall is 2.
 */
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Presentation.Utils;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation.Adapters
{
	public enum ThumbnailsImageSizeType
	{
		Small = 1,
		ExtraSmall = 2,
		Large = 3,
		ExtraLarge = 4
	}
}
