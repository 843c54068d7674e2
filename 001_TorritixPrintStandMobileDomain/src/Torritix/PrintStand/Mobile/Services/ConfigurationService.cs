using System.IO;
using Newtonsoft.Json;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	public class ConfigurationService
	{
		public const string AssetName = "Configuration.json";

		/// <summary>
		/// Reads the configuration asset anew on each call.
		/// </summary>
		public TorritixConfiguration GetConfig ()
		{
			using (var reader = new StreamReader (TorritixApp.Context.Assets.Open (AssetName)))
				return JsonConvert.DeserializeObject<TorritixConfiguration> (reader.ReadToEnd ());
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
