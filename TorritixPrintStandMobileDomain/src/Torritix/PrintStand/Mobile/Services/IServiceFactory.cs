using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The app's services. FilesDir must be set before the storage, database or log is used.
	/// </summary>
	public interface IServiceFactory
	{
		string FilesDir { get; set; }
		string DatabasePath { get; }
		ConfigurationService Configuration { get; }
		PublicationService Publications { get; }
		IssueService Issues { get; }
		StorageService Storage { get; }
		CDNService CDN { get; }
		BookmarkService Bookmarks { get; }
		StatisticsService Statistics { get; }
		PurchaseService Purchases { get; }
		ApplicationSettingsService Preferences { get; }
		ApplicationSettingsService SharedPreferences { get; }
		IDeviceService Device { get; }
		IStringProvider Strings { get; set; }
		AnalyticsService Analytics { get; }
		Loger Loger { get; }
		BrandedAppsService BrandedApps { get; }
	}

	/// <summary>
	/// Texts the services and view models show, from the app's resources.
	/// </summary>
	public interface IStringProvider
	{
		string UPDATED { get; }
		string NO_INTERNET_CONNECTION { get; }
	}
}
