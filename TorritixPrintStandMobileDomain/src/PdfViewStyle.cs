/*
 * Builds the cached PDF viewer style from the theme on first read of Default and clears it on each
 * theme change. It holds DefaultMenuBarStyle.Default as its menu style, so the menu colors are
 * that class's shared instance rather than a copy.
 */
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class PdfViewStyle
	{
		private static PdfViewStyle @default;

		static PdfViewStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		private static ApplicationThemeColors theme
		{
			get{ return ApplicationThemeColors.Current; }
		}

		public static PdfViewStyle Default
		{
			get{
				if(@default == null){
					@default = new PdfViewStyle(){
						DefaultMenu = DefaultMenuBarStyle.Default,

						ThumbnailsBackground = theme.C8,
						ThumbnailsOpacity = 0.9f,

						PageNumberTextColor = theme.C6,

						SliderTailColor = theme.C5,
						SliderHeadColor = theme.C8,
						SliderHeadBorderColor = theme.C8,

						IssueTitleColor = theme.C17,
					};
				}

				return @default;
			}
		}

		public DefaultMenuBarStyle DefaultMenu  { get; set;}

		public string ThumbnailsBackground  { get; set;}
		/// <summary>
		/// Default fixes this at 0.9 instead of taking it from the theme, so a theme change leaves
		/// it the same.
		/// </summary>
		public float ThumbnailsOpacity  { get; set;}

		public string PageNumberTextColor  { get; set;}

		public string SliderTailColor  { get; set;}
		public string SliderHeadColor  { get; set;}
		public string SliderHeadBorderColor  { get; set;}

		public string IssueTitleColor  { get; set;}
	}
}
