/*
 * Supplies one shared checkbox-button style, built lazily from the current theme and discarded
 * whenever the theme changes so Default is rebuilt on the next read.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	public class CheckboxButtonStyle : MenuButtonStyle
    {
        private static CheckboxButtonStyle @default;

		private static ApplicationThemeColors theme { get { return ApplicationThemeColors.Current; } }

        static CheckboxButtonStyle()
        {
			ApplicationThemeColors.OnThemeChanged += delegate(object s, ThemeColorsChangedEventArgs a) { @default = null; };
        }

        public static CheckboxButtonStyle Default
        {
            get {
                if (@default == null)
                {
                    // The unselected background, text and tint all take C0. Only the selected
                    // state uses distinct colours: C4, C10 and C1.
                    @default = new CheckboxButtonStyle() {
                        BackgroundColor = theme.C0,
                        TextColor = theme.C0,
                        TintColor = theme.C0,
                        SelectedItemBackgroundColor = theme.C4,
                        SelectedItemTintColor = theme.C10,
						SelectedItemTextColor = theme.C1,
                    };
                }

                return @default;
            }
        }
    }
}
