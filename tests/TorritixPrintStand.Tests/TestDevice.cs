using System;
using System.IO;
using Android.App;
using Newtonsoft.Json.Linq;
using StandIn;
using Torritix.PrintStand.Mobile.Presentation;
using Torritix.PrintStand.Mobile.Presentation.Activities;
using Torritix.PrintStand.Mobile.Services;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

namespace TorritixPrintStand.Tests
{
	/// <summary>
	/// Boots the device stand-in with the app on a new data folder, with the given device settings.
	/// </summary>
	static class TestDevice
	{
		public static readonly string SampleCatalog = Path.Combine (AppContext.BaseDirectory, "catalog");

		public static string Boot (params string[] settings)
		{
			var dir = Path.Combine (Path.GetTempPath (), "printstand-tests", Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (dir);
			File.WriteAllLines (Path.Combine (dir, "device.properties"), settings);
			Device.Boot (dir, typeof (SplashScreen).Assembly);
			return dir;
		}

		/// <summary>
		/// Boots the device, on the given data folder or a new one, with the app's configuration
		/// naming the given server, and makes the app's services on its files folder.
		/// </summary>
		public static ServiceFactory Start (string serverUrl, string dir = null)
		{
			if (dir == null)
				dir = Boot ();
			else
				Device.Boot (dir, typeof (SplashScreen).Assembly);
			Directory.CreateDirectory (Path.Combine (dir, "assets"));
			var config = File.ReadAllText (Path.Combine (Device.AssetsDir, ConfigurationService.AssetName));
			File.WriteAllText (Path.Combine (dir, "assets", ConfigurationService.AssetName), config.Replace ("http://127.0.0.1:8077/", serverUrl));
			return new ServiceFactory { FilesDir = Path.Combine (dir, "files"), Strings = new Strings () };
		}

		/// <summary>
		/// Starts the app as its user does, up to the permission question.
		/// </summary>
		public static void Launch (string serverUrl)
		{
			Start (serverUrl);
			Device.Launch ();
			Assert.True (Device.WaitFor (() => Device.RequestedPermissions != null));
		}

		/// <summary>
		/// Starts the app, allows what it asks and opens the grid of a title of the title list.
		/// </summary>
		public static IssuesGridActivity OpenGrid (string serverUrl, int title)
		{
			Launch (serverUrl);
			Device.Answer (true);
			return PickTitle (title);
		}

		/// <summary>
		/// Opens the grid of a title of the title list in front.
		/// </summary>
		public static IssuesGridActivity PickTitle (int title)
		{
			WaitFor<TitleListActivity> ();
			Device.Item ("titlesList", title);
			var grid = WaitFor<IssuesGridActivity> ();
			Assert.True (Device.WaitFor (() => grid.Model.ItemsCount > 0 && Device.Describe ().Contains ("item_payment_options 1 items")));
			return grid;
		}

		/// <summary>
		/// A catalog folder holding only the sample catalog's title at the given index.
		/// </summary>
		public static string OneTitleCatalog (int title)
		{
			var catalog = Path.Combine (Path.GetTempPath (), "printstand-tests", Guid.NewGuid ().ToString ("N"));
			Directory.CreateDirectory (catalog);
			File.WriteAllText (Path.Combine (catalog, "catalog.json"), new JArray (JArray.Parse (File.ReadAllText (Path.Combine (SampleCatalog, "catalog.json")))[title]).ToString ());
			return catalog;
		}

		/// <summary>
		/// Downloads the grid's featured issue, answering the media question, up to the reader.
		/// </summary>
		public static IssueViewerActivity DownloadFeatured (bool withMedia)
		{
			Device.Item ("item_payment_options", 0);
			Device.Tap (withMedia ? "button1" : "button2");
			return WaitFor<IssueViewerActivity> ();
		}

		/// <summary>
		/// Waits for a screen of the given class in front.
		/// </summary>
		public static T WaitFor<T> () where T : Activity
		{
			Assert.True (Device.WaitFor (() => Device.Top is T), "no " + typeof (T).Name + " but " + Device.Describe ());
			Device.Settle (100);
			return (T)Device.Top;
		}

		class Strings : IStringProvider
		{
			public string UPDATED => "Updated";
			public string NO_INTERNET_CONNECTION => "No internet connection";
		}
	}
}
