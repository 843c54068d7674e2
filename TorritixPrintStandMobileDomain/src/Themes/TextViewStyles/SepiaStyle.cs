/*
 * Sets a sepia text view palette and the SepiaStyle code, which GetStyleByCode maps back to this
 * class.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
	public class SepiaStyle : TextViewStyle
	{
		public SepiaStyle ()
		{
			BackgroundColor = "#F4E9DC";
			TextColor = "#4C3E33";
			StyleCode = TextViewStyleCode.SepiaStyle;

			TopBarBackgroundColor = "#E6EADAC7";

			SettingsMenuTextColor = "#4C3E33";
			SettingsMenuBackgroundColor = "#EADAC7";
		}
	}
}
