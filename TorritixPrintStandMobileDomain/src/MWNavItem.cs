/*
 * Describes one navigation target: its screen, how it is presented, its view model and flags the
 * router reads. Equality compares only Screen, so router lookups treat any two items for the same
 * screen as one entry.
 */
using System;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class MWNavItem
	{
		public Screens Screen { get; set; }
		public PresentationStyle PresentationStyle { get; set; }
		public IViewModel ViewModel { get; set; }
		public bool IsNetworkConnectionNecessary { get; set; }
		
		bool forceViewModelOnPop = false;
		public bool ForceViewModelOnPop 
		{
			get { return forceViewModelOnPop; }
			set { forceViewModelOnPop = value; }
		}

		public bool WrapInDefaultContainer { get; set; }
		
		/// <summary>
		/// This constructor leaves PresentationStyle at its enum default, and neither constructor
		/// sets WrapInDefaultContainer.
		/// </summary>
		public MWNavItem(Screens screen, IViewModel viewModel = null, bool requiresInternetConnection = false)
		{
			Screen = screen; 
			ViewModel = viewModel;
			IsNetworkConnectionNecessary = requiresInternetConnection;
		}
		
		public MWNavItem(Screens screen, PresentationStyle presentationStyle, IViewModel viewModel = null, bool requiresInternetConnection = false)
		{
			Screen = screen; 
			ViewModel = viewModel;
			PresentationStyle = presentationStyle;
			IsNetworkConnectionNecessary = requiresInternetConnection;
		}

		public static bool operator ==(MWNavItem first, MWNavItem second)
		{
			// Casting to object makes the null checks compare references instead of calling this
			// operator again. For example, null == null gives true, and null == item gives false.
			object o1 = first;
			object o2 = second;
			
			if (o1 == null)
			{
				return o2 == null;
			}
			
			// first is known to be non-null here, and Equals returns false when second is null.
			return first.Equals(second);
		}
		
		public static bool operator !=(MWNavItem first, MWNavItem second)
		{
			object o1 = first;
			object o2 = second;
			
			if (o1 == null)
			{
				return o2 != null;
			}
			
			return !first.Equals(second);
		}

		public override bool Equals(object obj)
		{
			if(obj is MWNavItem)
			{
				MWNavItem toCompare = obj as MWNavItem;
				return (this.Screen == toCompare.Screen);
			}
			
			return false;
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
	}
}
