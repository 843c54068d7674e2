/*
 * Contracts for a service's online state and for app settings.
 */
namespace ValvoLin.Utilities.Services
{
	public interface IService
	{
		bool IsOnline { get; }
	}

	public interface IDeviceService : IService
	{
	}

	public interface IAppSettings
	{
		bool DownloadIssueOnWifi { get; set; }
		bool OfflineMode { get; set; }
		void Commit ();
		void Reset ();
	}
}
