/*
 * Sets a light text view palette and the LightStyle code; GetStyleByCode also falls back to this
 * class for any unknown code.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
	public class LightStyle : TextViewStyle
	{
		public LightStyle ()
		{
			BackgroundColor = "#FFFFFF";
			TextColor = "#000000";
			StyleCode = TextViewStyleCode.LightStyle;

			TopBarBackgroundColor = "#E6F2F2F2";

			SettingsMenuTextColor = "#4D4D4D";
			SettingsMenuBackgroundColor = "#EAEAEA";
		}
	}
}
