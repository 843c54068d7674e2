/*
 * Event delegate carrying ScreenChangedEventArgs; Preserve keeps the Xamarin linker from removing
 * it.
 */
using Android.Webkit;
using Android.Graphics;
using Android.Util;
using Android.Support.V4.Widget;
using Android.Widget;
using Android.Content;
using Android.Dialog;

namespace Torritix.PrintStand.Mobile.Controls
{
	[Android.Runtime.Preserve]
	public delegate void ScreenChangedEventHandler(object sender, ScreenChangedEventArgs e);
}
