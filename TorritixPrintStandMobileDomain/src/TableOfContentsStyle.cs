/*
 * Theme colours are copied into one cached style instance; a theme-change handler, attached in the
 * static constructor before Default can first run, drops that cache so the next read of Default
 * picks up the new theme's colours.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// Colours for the table of contents, built lazily from the current theme and rebuilt after
	/// each theme change.
	/// </summary>
	public sealed class TableOfContentsStyle
	{
		private static TableOfContentsStyle @default;

		static TableOfContentsStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				// Only the reference is cleared, so callers still holding the old instance keep
				// the old colours until they read Default again.
				@default = null;
			};
		}

		public static TableOfContentsStyle Default
		{
			get{
				if(@default == null)
				{
					@default = new TableOfContentsStyle(){
						BackgroundColor = ApplicationThemeColors.Current.C8,
						TextColorColor = ApplicationThemeColors.Current.C13,

						SelectedBackgroundColor = ApplicationThemeColors.Current.C1,
						SelectedTextColorColor = ApplicationThemeColors.Current.C10,

						GridLineColor = ApplicationThemeColors.Current.C13,
					};
				}

				return @default;
			}

		}

		public string BackgroundColor { get; set; }
		public string TextColorColor { get; set; }

		public string SelectedBackgroundColor { get; set; }
		public string SelectedTextColorColor { get; set; }

		public string GridLineColor { get; set; }
	}
}
