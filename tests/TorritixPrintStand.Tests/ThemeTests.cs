/*
 * Checks how switching themes reaches the cached style defaults and the change events. A different
 * ApplicationThemeColors theme rebuilds the grid, contents and menu-button styles but keeps the
 * options-menu style and its color. An equal theme raises nothing and keeps the caches. The tests
 * share static theme state, so each one sets its starting theme first.
 */
using System;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Domain.Themes;
using Xunit;

namespace TorritixPrintStand.Tests
{
	public class ThemeTests
	{
		[Fact]
		public void ANewThemeRebuildsTheStyleCachesButNotTheOptionsMenu ()
		{
			// A known starting theme makes the next assignment a real change whatever earlier
			// tests left.
			ApplicationThemeColors.Current = new ThemeColorsLight ();
			var grid = IssueGridViewStyle.Default;
			var contents = TableOfContentsStyle.Default;
			var options = OptionsMenuStyle.Default;
			// Read before the switch, so the later assert can show the options menu kept its
			// color.
			var optionsText = options.TextColorColor;

			ApplicationThemeColors.Current = new ThemeColorsT8 ();

			Assert.NotSame (grid, IssueGridViewStyle.Default);
			Assert.Equal ("#FFFFFF", IssueGridViewStyle.Default.BackgroundColor);
			Assert.Equal ("#AFAFAF", TableOfContentsStyle.Default.TextColorColor);
			Assert.Equal ("#FC7070", MenuButtonStyle.Default.TintColor);
			Assert.Same (options, OptionsMenuStyle.Default);
			Assert.Equal (optionsText, OptionsMenuStyle.Default.TextColorColor);
		}

		[Fact]
		public void AnEqualThemeRaisesNothing ()
		{
			ApplicationThemeColors.Current = new ThemeColorsBlue ();
			var grid = IssueGridViewStyle.Default;
			int raised = 0;
			EventHandler<ThemeColorsChangedEventArgs> count = (s, e) => raised++;
			ApplicationThemeColors.OnThemeChanged += count;

			// A new instance rather than the same object, so only equality can stop the event.
			ApplicationThemeColors.Current = new ThemeColorsBlue ();
			// Unsubscribing keeps this counter out of later tests.
			ApplicationThemeColors.OnThemeChanged -= count;

			Assert.Equal (0, raised);
			Assert.Same (grid, IssueGridViewStyle.Default);
		}

		[Fact]
		public void SetCurrentThemeIsCurrentBeforeThemeChangedIsRaised ()
		{
			var theme = new Theme ();
			Theme seen = null;
			// Captures Theme.Current at the moment the event is raised.
			EventHandler<EventArgs> look = (s, e) => seen = Theme.Current;
			Theme.ThemeChanged += look;

			Theme.SetCurrentTheme (theme);
			Theme.ThemeChanged -= look;

			Assert.Same (theme, seen);
		}
	}
}
