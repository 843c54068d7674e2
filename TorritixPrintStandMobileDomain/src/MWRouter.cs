/*
 * Keeps a stack of MWNavItem entries and reports each move to one callback set with SetHandle,
 * passing the navigation type and the item now on top, or null. The top of the stack is the
 * current screen, and the bottom entry acts as home, which Pop and GoHome never remove. GoTo is
 * the main entry point: it returns to an entry already stacked for the same screen, starts
 * screenless view models without stacking them, and otherwise pushes. Refresh methods ask
 * IRefreshableViewModel entries to reload; both run after a screenless model completes
 * successfully.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Graphics;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class MWRouter : IRouter
	{
		/// <summary>
		/// Enumerating a Stack runs from top to bottom, so index 0 is Current and the last element
		/// is the first entry pushed.
		/// </summary>
		protected Stack<MWNavItem> screenStack = new Stack<MWNavItem>();
		private static IRouter instance;

		public MWNavItem HomeNav
		{
			get
			{
				// Last of a top-down enumeration is the bottom entry. On an empty stack this
				// throws InvalidOperationException.
				return screenStack.Last();
			}
		}

		public bool Handles(object page)
		{
			return page is IMWNavigationPage;
		}

		public virtual MWNavItem Current
		{
			get
			{
				if (screenStack.Count <= 0)
					return null;

				return screenStack.Peek();
			}
		}

		public MWNavItem CurrentNonModal
		{
			get
			{
				// Skips modal entries from the top. The result is null if the stack is empty or
				// holds only modal entries.
				return screenStack.SkipWhile(p => p.PresentationStyle == PresentationStyle.Modal).FirstOrDefault();
			}
		}

		public bool Contains (MWNavItem navItem)
		{
			return screenStack.Contains(navItem);
		}

		public static IRouter Instance
		{
			get
			{
				// Creates the shared router on first use. After ResetInstance, the next read
				// creates a fresh router with an empty stack and no handler.
				if (instance == null)
					instance = new MWRouter();

				return instance;
			}
		}

		public static void ResetInstance()
		{
			instance = null;
		}
		
		public Action<NavigationType, MWNavItem> HandleRoute {get; private set;}

		public void SetHandle(Action<NavigationType, MWNavItem> handle)
		{
			HandleRoute = handle;
		}
		
		public virtual void SendHandle(NavigationType navType, MWNavItem item = null, object context = null)
		{
			// Only the navigation type and item reach the handler. Nothing happens when no handler
			// is set.
			if (HandleRoute != null)
				HandleRoute(navType, item);
		}

		async void OnScreenlessNavItemCompleted(object sender, CompletionEventArgs args)
		{
			IScreenlessEnabled screenlessModel = sender as IScreenlessEnabled;

			// The current view model is refreshed before the backstack. Afterwards the handler
			// unsubscribes itself, so restarting the same model does not stack up subscriptions.
			if (args.Status == CompletionStatus.Success)
			{
				await this.RefreshCurrentViewModelAsync();
				await this.RefreshViewModelsInBackstackAsync();
			}
			else
			{
				Console.WriteLine(args.ErrorMessages);
			}

			screenlessModel.OnCompleted -= OnScreenlessNavItemCompleted;
		}

		public void HandleScreenlessItems(NavigationType navType, MWNavItem item)
		{
			var model = item.ViewModel as IScreenlessEnabled;
			// Subscribing before Start catches a completion raised during Start itself.
			model.OnCompleted += OnScreenlessNavItemCompleted;
			if (navType == NavigationType.Forward)
			{
				model.Start();
			}
			else
			{
				model.Stop();
			}
		}

		bool ShouldGoBack(MWNavItem existingNav, MWNavItem navItem)
		{
			// Any existing entry for the same screen leads to going back.
			if (existingNav == null) return false;
			if (existingNav.ViewModel == null)
				return true;
			return true;
		}

		public virtual MWNavItem[] GoTo (MWNavItem navItem, bool animated = true, object context = null)
		{
			// MWNavItem equality compares only Screen, so this finds the topmost stacked entry for
			// the requested screen.
			MWNavItem existingNav = screenStack.FirstOrDefault(p => p == navItem);
			
			List<MWNavItem> backedUp = new List<MWNavItem>();
			
			if (ShouldGoBack(existingNav, navItem))
			{
				if (navItem.ForceViewModelOnPop)
				{
					existingNav.ViewModel = navItem.ViewModel;
				}
				
				// Whatever ForceViewModelOnPop says, the existing entry takes the new item's view
				// model, which may be null.
				existingNav.ViewModel = navItem.ViewModel;

				// Pops everything above the existing entry, collecting items top first. With a
				// bottom-to-top stack of [Home, A, B], GoTo(A) pops B, returns [B] and sends Back
				// with A. If the entry is already on top, nothing is popped but Back is still
				// sent.
				while(screenStack.Peek() != existingNav)
				{
					backedUp.Add(screenStack.Pop());
				}

				SendHandle(NavigationType.Back, Current, context);
			}
			else if (navItem.PresentationStyle == PresentationStyle.Screenless && navItem.ViewModel is IScreenlessEnabled)
			{
				this.HandleScreenlessItems(NavigationType.Forward, navItem);
			}
			else
			{
				if (navItem.PresentationStyle == PresentationStyle.Replace)
				{
					// Replace swaps the top entry instead of deepening the stack. On an empty
					// stack this Pop throws.
					backedUp.Add(screenStack.Pop());
				}

				screenStack.Push(navItem);
				
				SendHandle(NavigationType.Forward, Current, context);
			}

			return backedUp.ToArray();
		}
		
		public void Push(MWNavItem item, bool animated = true)
		{
			// Push adds the item without the same-screen lookup GoTo does, so the stack can hold
			// duplicate screens.
			this.screenStack.Push(item);
			this.SendHandle(NavigationType.Forward, this.Current);
		}
		
		public virtual MWNavItem Pop(object context = null, bool animated = true)
		{
			// Peek throws on an empty stack. With only the home entry left, nothing is popped, the
			// handler gets Back with a null item, and home is still returned.
			MWNavItem navItem = screenStack.Peek();
			
			if(CanGoBack)
			{
				screenStack.Pop();			
				SendHandle(NavigationType.Back, Current, context);
				return navItem;
			}
			
			SendHandle(NavigationType.Back, context: context);
			return navItem;
		}
		
		public virtual List<MWNavItem> PopAllModals(object context = null, bool animated = true)
		{
			return null;
		}
		
		public MWNavItem[] GoHome(bool animated = true)
		{
			List<MWNavItem> removed = new List<MWNavItem>();

			// Leaves only the bottom entry. A stack of four removes three and returns them top
			// first.
			while(screenStack.Count() > 1)
			{
				removed.Add(screenStack.Pop());
			}

			SendHandle(NavigationType.Home, Current);

			return removed.ToArray();
		}
		
		public MWNavItem Previous
		{
			get
			{
				if (screenStack.Count <= 1) { return null; }
				// Position 1 in top-down order is the entry just below Current.
				return screenStack.ElementAt(1);
			}
		}
		
		public MWNavItem RouteAt(int index)
		{
			int idx = index;
			
			// A negative index counts back from the bottom: with five entries, -1 gives position
			// 4, the home entry.
			if(index < 0)
			{
				idx = screenStack.Count + index;   // index is probably negative
			}
			
			return screenStack.ElementAt(idx);
		}
		
		public MWNavItem[] RoutesInRange(int startIndex, int endIndex)
		{
			// The range is half-open and top-down. With five entries, (1, -1) gives positions 1 to
			// 3, which leaves out both the current and the home entry.
			int sIdx = startIndex >= 0 ? startIndex : screenStack.Count + startIndex;
			int eIdx = endIndex >= 0 ? endIndex : screenStack.Count + endIndex;
			
			return screenStack.Skip(sIdx).Take(eIdx - sIdx).ToArray();
		}
		
		public async Task RefreshViewModelsInBackstackAsync()
		{
			// Skip(1) leaves out the current entry; the rest are refreshed one at a time from top
			// to bottom.
			foreach(var item in screenStack.Skip(1)) 
			{
				if(item.ViewModel is IRefreshableViewModel)
				{
					await (item.ViewModel as IRefreshableViewModel).RefreshItemsAsync();
				}
			}
		}
		
		public async Task RefreshCurrentViewModelAsync()
		{
			// Requires a non-empty stack with at least one non-modal entry, because both Current
			// and CurrentNonModal are dereferenced.
			IRefreshableViewModel refreshableViewModel = Current.ViewModel as IRefreshableViewModel;
			IRefreshableViewModel refreshableNonModalViewModel = CurrentNonModal.ViewModel as IRefreshableViewModel; // incase there is a modal screen above

			if(refreshableViewModel != null)    
			{
				await refreshableViewModel.RefreshItemsAsync();
			}

			// When the top entry is non-modal, both references are the same view model, so it is
			// not refreshed twice.
			if(refreshableNonModalViewModel != null && refreshableViewModel != refreshableNonModalViewModel)      // check incase there is a modal screen above
			{
				await refreshableNonModalViewModel.RefreshItemsAsync();
			}
		}
		
		public async Task RefreshViewModelForScreens(params Screens[] screens)
		{
			// Every stacked entry whose screen is listed is refreshed, including repeats of one
			// screen, in top-to-bottom order.
			foreach(var item in screenStack)
			{
				if(screens.Contains(item.Screen) && item.ViewModel is IRefreshableViewModel)
				{
					await (item.ViewModel as IRefreshableViewModel).RefreshItemsAsync();
				}
			}
		}

		public bool CanGoBack
		{
			get
			{
				// True with more than one entry, which matches the rule that the bottom entry is
				// never popped.
				return screenStack.Count > 1;
			}
		}
	}
}
