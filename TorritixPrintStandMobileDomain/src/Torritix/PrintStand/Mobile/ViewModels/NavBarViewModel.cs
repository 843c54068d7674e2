using System.Collections.Generic;
using System.ComponentModel;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// The reader's bottom navigation: back, when shown, and home, through the linked router.
	/// </summary>
	public class NavBarViewModel : INotifyPropertyChanged
	{
		IRouter router;

		public NavBarViewModel (bool showsBack)
		{
			ShowsBack = showsBack;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public bool ShowsBack { get; }

		public void LinkRouter (IRouter router)
		{
			this.router = router;
		}

		public void Back (object context)
		{
			router.Pop (context);
		}

		public void Home ()
		{
			((MWRouter)router).GoHome ();
		}

		/// <summary>
		/// Tells the bar to show itself anew.
		/// </summary>
		public void Refresh ()
		{
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("ShowsBack"));
		}
	}
}
