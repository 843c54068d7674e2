using System;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// Screen stack navigation, as MWRouter implements it.
	/// </summary>
	public interface IRouter
	{
		MWNavItem Current { get; }

		MWNavItem[] GoTo (MWNavItem navItem, bool animated = true, object context = null);

		MWNavItem Pop (object context = null, bool animated = true);

		void SetHandle (Action<NavigationType, MWNavItem> handle);
	}

	/// <summary>
	/// A screen that shows one router entry.
	/// </summary>
	public interface IMWNavigationPage
	{
		IViewModel NavModel { get; }

		Screens Screen { get; }
	}
}
