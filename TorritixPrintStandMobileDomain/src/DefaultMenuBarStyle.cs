/*
 * Builds one shared menu bar style from the current theme colors on first use. It drops that
 * instance whenever the theme change event fires, so the next read of Default rebuilds it from the
 * new theme.
 */
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class DefaultMenuBarStyle
	{
		private static DefaultMenuBarStyle @default;
		private static ApplicationThemeColors theme
		{
			get { return ApplicationThemeColors.Current;}
		}

		static DefaultMenuBarStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		public static DefaultMenuBarStyle Default
		{
			get{
				if(@default == null){
					// The cached instance has settable properties, so any change made to it is
					// seen by every caller until the next theme change.
					@default = new DefaultMenuBarStyle(){
						BackgroundColor = theme.C2,
						TextColor = theme.C1,
						IconsColor = theme.C6,
						SelectedIconColor = theme.C1,
						SearchBarTextColor = theme.C17,
					};
				}

				return @default;
			}
		}

		public string BackgroundColor { get; set; }
		public string IconsColor { get; set; }
		public string SelectedIconColor { get; set; }

		public string TextColor { get; set; }
		public string SearchBarTextColor { get; set; }
	}
}
