namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The app's services.
	/// </summary>
	public interface IServiceFactory
	{
		ConfigurationService Configuration { get; }
		PublicationService Publications { get; }
	}
}
