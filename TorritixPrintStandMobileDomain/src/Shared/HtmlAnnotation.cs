/*
 * Holds the HTML, CSS and JavaScript text of an HTML annotation.
 */
namespace Torritix.PrintStand.Mobile.Domain.Shared
{
	public class HtmlAnnotation
	{
		public string Html {get;set;}
		public string Css {get;set;}
		public string Javascript {get;set;}
	}
}
