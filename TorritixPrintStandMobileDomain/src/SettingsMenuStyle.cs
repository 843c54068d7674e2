/*
 * Supplies a cached settings menu style whose colors come from the current theme; it is rebuilt on
 * the first read of Default after each theme change.
 */
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class SettingsMenuStyle
	{
		private static SettingsMenuStyle @default;

		private static ApplicationThemeColors theme
		{
			get{ return ApplicationThemeColors.Current; }
		}

		static SettingsMenuStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		public static SettingsMenuStyle Default
		{
			get{
				if(@default == null){
					@default = new SettingsMenuStyle(){
						ItemBackgroundColor = theme.C8,
						ItemTextColor = theme.C5,

						SelectedItemBackgroundColor = theme.C10,
						SelectedItemTextColor = theme.C1,

						ItemOpacity = 0.9f,
						SelectedItemOpacity = 1f,
					};
				}

				return @default;
			}
		}

		/// <summary>
		/// Default sets 0.9 for items and 1 for the selected item; these two values are fixed and
		/// do not follow the theme.
		/// </summary>
		public float ItemOpacity { get; set;}
		public float SelectedItemOpacity { get; set;}

		public string ItemBackgroundColor { get; set;}
		public string ItemTextColor { get; set;}

		public string SelectedItemBackgroundColor { get; set;}
		public string SelectedItemTextColor { get; set;}


	}
}
