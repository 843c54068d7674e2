/*
 * Tests `MWRouter`'s stack rules with small fake view models. `Model` counts refreshes and
 * `Screenless` reports completion through its event. The `handled` list records each call the
 * router makes to its handle, so each test checks both the stack and what was reported. In range
 * queries the stack reads top first, and negative indexes count from the bottom.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class NavigationTests
	{
		/// <summary>
		/// Counts `RefreshItemsAsync` calls so tests can see which entries a completed screenless
		/// item refreshed.
		/// </summary>
		class Model : IRefreshableViewModel
		{
			public int Refreshes;
			public Task RefreshItemsAsync (int limit = -1, int offset = 0) { Refreshes++; return Task.CompletedTask; }
		}

		/// <summary>
		/// Records `Start` and raises `OnCompleted` on demand, standing for an item with no screen
		/// of its own.
		/// </summary>
		class Screenless : IViewModel, IScreenlessEnabled
		{
			public bool Started;
			public event EventHandler<CompletionEventArgs> OnCompleted;
			public void Start () { Started = true; }
			public void Stop () { }
			public void Complete (CompletionStatus status) { OnCompleted?.Invoke (this, new CompletionEventArgs (status)); }
		}

		/// <summary>
		/// Every (navigation type, item) pair the router hands to its handle, in call order.
		/// </summary>
		readonly List<(NavigationType, MWNavItem)> handled = new List<(NavigationType, MWNavItem)> ();

		MWRouter RouterWith (params Screens[] screens)
		{
			var router = new MWRouter ();
			foreach (var screen in screens)
				router.Push (new MWNavItem (screen, new Model ()));
			// The handle is set after the setup pushes, so `handled` holds only the calls the test
			// itself makes.
			router.SetHandle ((type, item) => handled.Add ((type, item)));
			return router;
		}

		[Fact]
		public void GoToAScreenOnTheStackPopsAboveItAndTakesTheNewModel ()
		{
			var router = RouterWith (Screens.TitleList, Screens.IssuesGrid, Screens.IssueView);
			var model = new Model ();

			// `TitleList` is already on the stack, so `GoTo` pops back to it rather than pushing.
			// The popped entries come back top first, and the kept entry takes the new model.
			var removed = router.GoTo (new MWNavItem (Screens.TitleList, model));

			Assert.Equal (new [] { Screens.IssueView, Screens.IssuesGrid }, removed.Select (i => i.Screen));
			Assert.Same (model, router.Current.ViewModel);
			Assert.Equal ((NavigationType.Back, router.Current), handled.Single ());
		}

		[Fact]
		public void GoToPushesANewScreenAndReplaceSwapsTheTop ()
		{
			var router = RouterWith (Screens.TitleList);

			router.GoTo (new MWNavItem (Screens.IssuesGrid));
			// `Replace` removes the top entry and puts the new one in its place. Both calls are
			// reported as `Forward`.
			var removed = router.GoTo (new MWNavItem (Screens.WebView, PresentationStyle.Replace));

			Assert.Equal (Screens.IssuesGrid, removed.Single ().Screen);
			// `RoutesInRange` (0, 2) reads the two topmost entries, newest first.
			Assert.Equal (new [] { Screens.WebView, Screens.TitleList }, router.RoutesInRange (0, 2).Select (i => i.Screen));
			Assert.All (handled, h => Assert.Equal (NavigationType.Forward, h.Item1));
		}

		[Fact]
		public void AScreenlessItemStartsAndItsSuccessRefreshesCurrentAndBackstackOnce ()
		{
			var router = RouterWith (Screens.TitleList, Screens.IssuesGrid);
			var home = (Model)router.HomeNav.ViewModel;
			var current = (Model)router.Current.ViewModel;
			var screenless = new Screenless ();

			// A screenless item is started but never pushed, so the current screen stays
			// `IssuesGrid`.
			router.GoTo (new MWNavItem (Screens.WebView, PresentationStyle.Screenless, screenless));
			Assert.True (screenless.Started);
			Assert.Equal (Screens.IssuesGrid, router.Current.Screen);

			screenless.Complete (CompletionStatus.Success);
			// Completing twice still gives one refresh each to the current and home models, so
			// only the first success counts.
			screenless.Complete (CompletionStatus.Success);
			Assert.Equal ((1, 1), (current.Refreshes, home.Refreshes));
		}

		[Fact]
		public void AFailedScreenlessItemRefreshesNothing ()
		{
			var router = RouterWith (Screens.TitleList);
			var screenless = new Screenless ();

			router.GoTo (new MWNavItem (Screens.WebView, PresentationStyle.Screenless, screenless));
			// A failed completion triggers no refresh at all.
			screenless.Complete (CompletionStatus.Failed);

			Assert.Equal (0, ((Model)router.Current.ViewModel).Refreshes);
		}

		[Fact]
		public void PopAtTheRootKeepsTheStackAndHandsOnNoItem ()
		{
			var router = RouterWith (Screens.TitleList);

			// With a single entry, `Pop` returns the root and keeps it. The handle gets `Back`
			// with a null item.
			var popped = router.Pop ();

			Assert.Equal (Screens.TitleList, popped.Screen);
			Assert.Same (popped, router.Current);
			Assert.Equal ((NavigationType.Back, (MWNavItem)null), handled.Single ());
		}

		[Fact]
		public void GoHomeKeepsTheBottomEntry ()
		{
			var router = RouterWith (Screens.TitleList, Screens.IssuesGrid, Screens.IssueView);

			// `GoHome` removes all but the bottom entry, top first, and reports `Home` with that
			// entry.
			var removed = router.GoHome ();

			Assert.Equal (new [] { Screens.IssueView, Screens.IssuesGrid }, removed.Select (i => i.Screen));
			Assert.False (router.CanGoBack);
			Assert.Equal ((NavigationType.Home, router.HomeNav), handled.Single ());
		}

		[Fact]
		public void NegativeIndexesCountFromTheBottom ()
		{
			var router = RouterWith (Screens.Home, Screens.TitleList, Screens.IssuesGrid, Screens.IssueView, Screens.WebView);

			// Stack top first: `WebView` 0, `IssueView` 1, `IssuesGrid` 2, `TitleList` 3 and
			// `Home` 4, which is also -1.
			Assert.Equal (Screens.Home, router.RouteAt (-1).Screen);
			// The range runs from index 1 up to, but not including, the bottom entry.
			Assert.Equal (new [] { Screens.IssueView, Screens.IssuesGrid, Screens.TitleList }, router.RoutesInRange (1, -1).Select (i => i.Screen));
			// With five entries, index 5 is out of range.
			Assert.Throws<ArgumentOutOfRangeException> (() => router.RouteAt (5));
		}
	}
}
