namespace Torritix.PrintStand.Mobile.Domain.Shared
{
	/// <summary>
	/// The Type strings of annotations; each name is the string itself.
	/// </summary>
	public enum OverlayType
	{
		Link,
		Video,
		TOC,
		HTML,
		Image,
		Audio,
	}
}
