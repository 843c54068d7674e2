using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Torritix.PrintStand.Mobile.Presentation
{
}
