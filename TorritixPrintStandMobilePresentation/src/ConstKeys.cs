namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// Keys of push messages: those of a GCM message, those kept in the settings, and the action
	/// of the local broadcast that hands a message to the open screen.
	/// </summary>
	public static class ConstKeys
	{
		public const string MESSAGE_TYPE_KEY = "type";
		public const string MESSAGE_VALUE_KEY = "value";
		public const string MESSAGE_TEXT_KEY = "text";
		public const string GCM_MESSAGE_TYPE = "GcmMessageType";
		public const string GCM_MESSAGE_CONTENT = "GcmMessageContent";
		public const string GCM_ACTIVITY_MESSAGE_FILTER = "torritix.printstand.mobile.GCM_MESSAGE";
	}
}

namespace Torritix.PrintStand.Mobile
{
	/// <summary>
	/// The app's texts are its string resources; this names them for code outside the views.
	/// </summary>
	public static class Localisation
	{
	}
}
