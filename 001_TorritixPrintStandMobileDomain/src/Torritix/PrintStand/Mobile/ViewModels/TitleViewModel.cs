using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// One title of the title list.
	/// </summary>
	public class TitleViewModel : IViewModel
	{
		public TitleViewModel (IServiceFactory factory, Publication title)
		{
			Factory = factory;
			Title = title;
		}

		public IServiceFactory Factory { get; private set; }
		public Publication Title { get; private set; }
		public string TitleName => Title.Name;
	}
}
