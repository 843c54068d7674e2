/*
 * Supplies one shared bottom navigation bar style, built on first read of Default from the colours
 * of the current theme. A theme change drops the cached instance, so the next read rebuilds it
 * from the new theme.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
    public sealed class BottomNavigationBarStyle
    {
        private static BottomNavigationBarStyle @default;
		private static ApplicationThemeColors theme { get { return ApplicationThemeColors.Current; } }

        static BottomNavigationBarStyle()
        {
			ApplicationThemeColors.OnThemeChanged += delegate(object s, ThemeColorsChangedEventArgs a) { @default = null; };
        }

        public static BottomNavigationBarStyle Default
        {
            get {
                // A null cache means either the first read or a theme change since the last read.
                // Instances handed out earlier keep their old colours.
                if (@default == null)
                {
                    @default = new BottomNavigationBarStyle() {
						BackgroundColor = theme.C11,
						ItemColor = theme.C9,
						SelectedItemColor = theme.C1,
						SeparatorColor = theme.C9,
						BackgroundAlpha = 0.9f,
                    };
                }

                return @default;
            }
        }


        public string BackgroundColor { get; set; }
        public float BackgroundAlpha { get; set; }
        public string SelectedItemColor { get; set; }
        public string SeparatorColor { get; set; }
        public string ItemColor { get; set; }
    }
}
