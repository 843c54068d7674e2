/*
 * Marks objects that expose an IServiceFactory through a read-only Factory property.
 */
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public interface IFactoryEnabled
	{
		IServiceFactory Factory { get; }
	}
}
