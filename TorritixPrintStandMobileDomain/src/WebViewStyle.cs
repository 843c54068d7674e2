/*
 * Caches a web view top bar style built from the current theme's C2 and C7. It clears the cache on
 * each theme change, so the next read of Default picks up the new colors.
 */
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class WebViewStyle
	{
		private static WebViewStyle @default;

		static WebViewStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		private static ApplicationThemeColors theme
		{
			get{ return ApplicationThemeColors.Current; }
		}

		public static WebViewStyle Default
		{
			get{
				if(@default == null){
					@default = new WebViewStyle(){
						TopBarBackgroundColor = theme.C2,
						TopBarIconsColor = theme.C7,
					};
				}

				return @default;
			}
		}

		public string TopBarBackgroundColor { get; set;}

		public string TopBarIconsColor { get; set;}
	}
}
