/*
 * Device size classes: Device7Inch and Device11Inch use their inch sizes as values.
 */
namespace Torritix.PrintStand.Mobile.Presentation
{
	public enum DeviceType
	{
		Phone = 1,
		Device7Inch = 7,
		Device11Inch = 11
	}

	public enum TopMenu
	{
		None = 0,
		Default = 1
	}

	public delegate void RequestItemDownload<T> (T item);
}
