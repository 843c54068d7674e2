/*
 * Holds the link colors for a text view and turns them into a JavaScript snippet. The snippet adds
 * a style element to the page head for normal, hovered and visited links.
 */
namespace Torritix.PrintStand.Mobile.Domain.Themes.TextViewStyles
{
	public class LinksStyle
	{
		private static LinksStyle @default;
		public static LinksStyle Default
		{
			get{ return @default ?? (@default= new LinksStyle(){
				DefaultColor = "#8CC63F",
				HoveredColor = "#29ABE2",
				VisitedColor = "#F7931E"
			});}
		}

		public string DefaultColor { get; set;}
		public string VisitedColor { get; set;}
		public string HoveredColor { get; set;}

		/// <summary>
		/// The colors go in the order default, hover, visited; doubled braces produce literal
		/// braces in string.Format.
		/// </summary>
		public string GetStyleJS()
		{
			return string.Format (@"var css = 'a {{ color: {0};}} a:hover {{ color:{1}; }} a:visited {{ color:{2}; }}'
							style=document.createElement('style');
							if (style.styleSheet)
								style.styleSheet.cssText=css;
							else 
								style.appendChild(document.createTextNode(css));
							document.getElementsByTagName('head')[0].appendChild(style);"
				, DefaultColor
				, HoveredColor
				, VisitedColor);
		}
	}
}
