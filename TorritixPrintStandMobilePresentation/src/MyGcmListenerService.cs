using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Widget;
using Torritix.PrintStand.Mobile.Services.Utils;
using Torritix.PrintStand.Mobile.Presentation.Activities;
namespace Torritix.PrintStand.Mobile.Presentation
{
}
