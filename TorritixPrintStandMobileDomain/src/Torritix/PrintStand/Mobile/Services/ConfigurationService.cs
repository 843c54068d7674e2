using System.IO;
using Android.Content;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ConfigurationService
	{
		public const string AssetName = "Configuration.json";

		TorritixConfiguration config;
		Context readFrom;

		/// <summary>
		/// Reads the configuration asset once each time the app starts: its assets do not change
		/// while it runs.
		/// </summary>
		public TorritixConfiguration GetConfig ()
		{
			lock (this) {
				if (readFrom != TorritixApp.Context) {
					using (var reader = new StreamReader (TorritixApp.Context.Assets.Open (AssetName)))
						config = JsonConvert.DeserializeObject<TorritixConfiguration> (reader.ReadToEnd ());
					readFrom = TorritixApp.Context;
				}
				return config;
			}
		}
	}

	public class BrandedAppsService
	{
		readonly IServiceFactory factory;

		public BrandedAppsService (IServiceFactory factory)
		{
			this.factory = factory;
		}

		public BrandedApp App => factory.Configuration.GetConfig ().App;
	}
}
