/*
 * Text view styles, named by their tones: light, sepia and dark.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
	public enum TextViewStyleCode
	{
		LightStyle,
		SepiaStyle,
		DarkStyle,
	}
}
