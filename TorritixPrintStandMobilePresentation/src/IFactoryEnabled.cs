using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.PresentationSolbeRel
{
	/// <summary>
	/// Implemented by components that expose the shared service factory.
	/// </summary>
	public interface IFactoryEnabled
	{
		IServiceFactory Factory { get; }
	}
}
