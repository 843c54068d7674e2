using System.Collections.Generic;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// The options menu: each item names the screen it goes to.
	/// </summary>
	public class OptionsMenuViewModel
	{
		public List<OptionsMenuItemViewModel> Items { get; } = new List<OptionsMenuItemViewModel> {
			new OptionsMenuItemViewModel { Title = "Home", NavigationItem = new MWNavItem (Screens.Home) },
		};
	}

	public class OptionsMenuItemViewModel
	{
		public string Title { get; set; }
		public MWNavItem NavigationItem { get; set; }
	}
}
