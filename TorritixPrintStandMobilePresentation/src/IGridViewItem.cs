/*
 * Grid cell contract: view model, selection state, reset, and state refresh.
 */
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public interface IGridViewItem
	{
		IViewModel Model { get; }

		bool IsSelected { get;}

		void Reset();

		void UpdateState ();
	}
}
