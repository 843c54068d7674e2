namespace Torritix.PrintStand.Mobile.Domain
{
	/// <summary>
	/// The app's configuration, read from its configuration asset.
	/// </summary>
	public class TorritixConfiguration
	{
		public string ApplicationIdentifier { get; set; }
		public string ApplicationTitle { get; set; }
		public ShareUrls ShareUrls { get; set; }
		public BrandedApp App { get; set; }

		/// <summary>
		/// The content server, ending in a slash.
		/// </summary>
		public string ServerUrl { get; set; }
	}

	/// <summary>
	/// string.Format patterns; {0} takes the app or issue code.
	/// </summary>
	public class ShareUrls
	{
		public string ShareAppUrlFormat { get; set; }
		public string ShareIssueUrlFormat { get; set; }
	}

	public class BrandedApp
	{
		public string Code { get; set; }
	}
}
