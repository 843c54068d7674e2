using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Provider;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace Torritix.PrintStand.Mobile.Presentation
{
}
