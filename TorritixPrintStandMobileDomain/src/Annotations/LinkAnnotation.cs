/*
 * Holds a link annotation's target address and its style, color and transition settings as plain
 * strings.
 */
namespace Torritix.PrintStand.Mobile.Domain.Annotations
{
	public class LinkAnnotation
	{
		public string Url { get; set; }
		public string LinkStyle { get; set; }
		public string LinkColor { get; set; }
		public string LinkTransitions { get; set; }
	}
}
