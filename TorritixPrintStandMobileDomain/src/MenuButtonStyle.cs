/*
 * Keeps one theme-derived menu button style cached in Default and rebuilds it after each theme
 * change, because the change handler empties the cache. Clone gives a caller its own copy to edit
 * and leaves the shared instance untouched.
 */
using System;
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class MenuButtonStyle:ICloneable
	{
		private static MenuButtonStyle @default;

		private static ApplicationThemeColors theme
		{
			get{ return ApplicationThemeColors.Current; }
		}

		static MenuButtonStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		public static MenuButtonStyle Default
		{
			get{
				if(@default == null){
					@default = new MenuButtonStyle(){
						BackgroundColor = theme.C0,
						TextColor = theme.C16,
						TintColor = theme.C15,

						SelectedItemBackgroundColor = theme.C0,
						SelectedItemTintColor = theme.C16,
						SelectedItemTextColor = theme.C16,

						DisabledItemTintColor = theme.C6,
						DisabledItemTextColor = theme.C6,
						DisabledItemBackgroundColor = theme.C0,
					};
				}

				return @default;
			}
		}

		public string BackgroundColor { get; set; }
		public string TintColor { get; set; }
		public string TextColor { get; set; }

		public string SelectedItemBackgroundColor { get; set; }
		public string SelectedItemTintColor { get; set; }
		public string SelectedItemTextColor { get; set; }

		public string DisabledItemBackgroundColor { get; set; }
		public string DisabledItemTintColor { get; set; }
		public string DisabledItemTextColor { get; set; }

		/// <summary>
		/// Copies all nine string properties into a new instance; strings are immutable, so sharing
		/// them is harmless. Callers get an object back and must cast it to MenuButtonStyle.
		/// </summary>
		public object Clone()
		{
			return new MenuButtonStyle()
			{
				BackgroundColor = BackgroundColor,
				TintColor = TintColor,
				TextColor = TextColor,

				SelectedItemBackgroundColor = SelectedItemBackgroundColor,
				SelectedItemTintColor = SelectedItemTintColor,
				SelectedItemTextColor = SelectedItemTextColor,

				DisabledItemBackgroundColor = DisabledItemBackgroundColor,
				DisabledItemTintColor = DisabledItemTintColor,
				DisabledItemTextColor = DisabledItemTextColor,
			};
		}
	}
}
