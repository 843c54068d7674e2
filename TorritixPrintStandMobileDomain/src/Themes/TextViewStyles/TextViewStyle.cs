/*
 * Base of the light, sepia and dark text view palettes. GetStyleJS builds a script that sets the
 * page body's background, text color and word wrapping, then appends the links script.
 * GetStyleByCode maps a stored code to a fresh palette instance.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
	public abstract class TextViewStyle
	{
		private LinksStyle linksStyle;
		public string BackgroundColor { get; set; }
		public string TextColor { get; set; }
		public string TopBarBackgroundColor { get; set; }
		public string SettingsMenuBackgroundColor { get; set; }
		public string SettingsMenuTextColor { get; set; }

		/// <summary>
		/// Falls back to the shared LinksStyle.Default and remembers it, so every palette without
		/// its own links style shares one instance.
		/// </summary>
		public LinksStyle LinksStyle { get{
				return linksStyle ?? (linksStyle = LinksStyle.Default);
			}
			set
			{
				linksStyle = value;
			}
		}

		public TextViewStyleCode StyleCode { get; set; }

		public string GetStyleJS()
		{
			return string.Format("document.body.style.background='{0}';document.body.style['word-wrap'] = 'break-word';document.body.style.color='{1}';",BackgroundColor,TextColor)
				+ LinksStyle.GetStyleJS();
		}

		public static TextViewStyle GetStyleByCode (TextViewStyleCode code)
		{
			TextViewStyle style; 

			if (code == TextViewStyleCode.LightStyle) {
				style = new LightStyle ();
			} else if (code == TextViewStyleCode.SepiaStyle) {
				style = new SepiaStyle ();
			} else if (code == TextViewStyleCode.DarkStyle) {
				style = new DarkStyle();
			} else {
				style = new LightStyle();
			}

			return style;
		}
	}
}
