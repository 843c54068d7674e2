using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// Makes the view models and the navigation items that show them.
	/// </summary>
	public static class ViewModelFactory
	{
		public static IServiceFactory Factory { get; private set; }

		/// <summary>
		/// Must run before any other member; the string provider serves the factory's Strings.
		/// </summary>
		public static void Init (IServiceFactory factory, IStringProvider stringProvider)
		{
			Factory = factory;
			factory.Strings = stringProvider;
		}

		public static InitialLoadViewModel CreateInitLoadModel ()
		{
			return new InitialLoadViewModel (Factory);
		}
	}
}
