/*
 * Sets a dark text view palette and the DarkStyle code, which GetStyleByCode maps back to this
 * class.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
	public class DarkStyle : TextViewStyle
	{
		public DarkStyle ()
		{
			BackgroundColor = "#303030";
			TextColor = "#FFFFFF";
			StyleCode = TextViewStyleCode.DarkStyle;

			TopBarBackgroundColor = "#E61A1A1A";

			SettingsMenuTextColor = "#E6E6E6";
			SettingsMenuBackgroundColor = "#454545";
		}
	}
}
