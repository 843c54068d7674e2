using System;
using System.Threading.Tasks;

namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// Marks the model a screen shows.
	/// </summary>
	public interface IViewModel
	{
	}

	/// <summary>
	/// A model that does its work without a screen; the router starts it and waits for OnCompleted.
	/// </summary>
	public interface IScreenlessEnabled
	{
		event EventHandler<CompletionEventArgs> OnCompleted;

		void Start ();

		void Stop ();
	}

	public interface IRefreshableViewModel : IViewModel
	{
		Task RefreshItemsAsync (int limit = -1, int offset = 0);
	}

	public interface IViewModelWithInitializer
	{
		void Initialize ();

		bool IsInitialized { get; set; }
	}
}
