/*
 * Supplies a cached options menu style built once from ApplicationThemeColors.Current. Nothing in
 * this class clears the cache, so the instance lasts for the life of the process.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	public sealed class OptionsMenuStyle
	{
		private static OptionsMenuStyle @default;

		public static OptionsMenuStyle Default
		{
			get{
				if(@default == null){
					@default = new OptionsMenuStyle(){
						BackgroundColor = ApplicationThemeColors.Current.C8,
						TextColorColor = ApplicationThemeColors.Current.C12,

						SelectedBackgroundColor = ApplicationThemeColors.Current.C1,
						SelectedTextColorColor = ApplicationThemeColors.Current.C7,

						InactiveTextColor = ApplicationThemeColors.Current.C19,

						GridLineColor =ApplicationThemeColors.Current.C6,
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

		public string InactiveTextColor { get; set; }

        /// <summary>
        /// Starts at 20 on every instance, Default included, because the initializer does not set
        /// it.
        /// </summary>
        private int menuItemFontSize = 20;
        public int MenuItemFontSize
        {
            get { return menuItemFontSize; }
            set { menuItemFontSize = value; }
        }
	}
}
