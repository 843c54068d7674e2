/*
 * Supplies one shared cancel-button style, built lazily from the current theme and dropped on
 * every theme change so the next read of Default rebuilds it.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	public class CancelButtonStyle : MenuButtonStyle
    {
        private static CancelButtonStyle @default;

		private static ApplicationThemeColors theme { get { return ApplicationThemeColors.Current; } }

        static CancelButtonStyle()
        {
			ApplicationThemeColors.OnThemeChanged += delegate(object s, ThemeColorsChangedEventArgs a) { @default = null; };
        }

        public static CancelButtonStyle Default
        {
            get {
                if (@default == null)
                {
					// The selected state repeats the unselected colours, C18, C4 and C7, so
					// selecting the button leaves it looking the same.
					@default = new CancelButtonStyle() {
						BackgroundColor = theme.C18,
						TextColor = theme.C4,
						TintColor = theme.C7,
						SelectedItemBackgroundColor = theme.C18,
						SelectedItemTintColor = theme.C7,
						SelectedItemTextColor = theme.C4,
                    };
                }

                return @default;
            }
        }
    }
}
