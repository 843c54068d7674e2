using Android.Content;
using Torritix.PrintStand.Mobile.Presentation;

namespace Torritix.PrintStand.Mobile.Services.Utils
{
	/// <summary>
	/// The services' texts from the app's string resources.
	/// </summary>
	public class StringProviderAndroid : IStringProvider
	{
		readonly Context context;

		public StringProviderAndroid (Context context)
		{
			this.context = context;
		}

		public string UPDATED => context.GetString (Resource.String.updated);
		public string NO_INTERNET_CONNECTION => context.GetString (Resource.String.no_internet_connection);
	}

	/// <summary>
	/// The kinds of push message.
	/// </summary>
	public static class PushNotificationMessageType
	{
		public const string IssuePublished = "IssuePublished";
		public const string PublisherMessage = "PublisherMessage";
	}
}
