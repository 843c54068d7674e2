/*
 * Models a theme as arrays of button, general and table styles plus a text view palette, with one
 * process-wide current theme. SetCurrentTheme replaces that theme and then raises ThemeChanged
 * with the new theme as the sender.
 */
using System;
using Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles;

namespace Torritix.PrintStand.Mobile.Domain.Themes {

	public class StyleBase {

		/// <summary>
		/// Corner radius and both shadow values start at -1 rather than 0; BorderWidth and the
		/// arrays keep their defaults of 0 and null.
		/// </summary>
		public StyleBase() {
			this.CornerRadius = -1;
			this.ShadowOpacity = -1;
			this.ShadowRadius = -1;
		}

		public float[] BackgroundColor { get; set; }
		public float[] PrimaryColor { get; set; }
		public float[] SecondaryColor { get; set; }

		// Style extensions
		public float CornerRadius { get; set; }

		public float[] BorderColor { get; set; }
		public float BorderWidth { get; set; }

		public string Name { get; set; }

		public CustomBorder CustomBorder { get; set; }

		public float ShadowRadius { get; set; }
		public float ShadowOpacity { get; set; }
		public float[] ShadowOffset { get; set; }
		public float[] ShadowColor { get; set; }
	}

	public class CustomBorder {
		public CustomBorderStyle LeftBorder { get; set; }
		public CustomBorderStyle RightBorder { get; set; }
		public CustomBorderStyle TopBorder { get; set; }
		public CustomBorderStyle BottomBorder { get; set; }
	}

	public class CustomBorderStyle {
		public float Width { get; set; }
		public float[] Color { get; set; }
	}

	public class ButtonStyle : StyleBase {
		public float[] TitleColor { get; set; }
	}

	public class TableStyle : StyleBase {
	}

	public class GeneralStyle : StyleBase {
	}

	public class Theme {

		public static event EventHandler<EventArgs> ThemeChanged;

		private static Theme current;

		public static Theme Current { get { return current; } }

		public static void SetCurrentTheme(Theme theme)
		{
			current = theme;
			// The theme is stored first, so handlers that read Current see the new one; the null
			// check skips raising the event when nobody has subscribed.
			if (ThemeChanged != null)
				ThemeChanged(Current, new EventArgs());
		}

		public ButtonStyle[] ButtonStyles { get; set; }
		public GeneralStyle[] GeneralStyles { get; set;}
		public TableStyle[] TableStyles{ get; set;}

		public TextViewStyle TextViewStyle{ get; set;}
	}
}
