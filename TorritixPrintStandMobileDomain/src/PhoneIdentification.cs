/*
 * Pairs an id with a platform type, of which Android is the only one.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	public enum PlatformType
	{
		Android,
	}

	public class PhoneIdentification
	{
		public string Id { get; set; }
		public PlatformType PlatformType { get; set; }
	}
}
