/*
 * Plain enums naming the app's screens, how a screen is presented, the direction of a navigation
 * step, and success or failure.
 */
namespace Torritix.PrintStand.Mobile.Domain
{
	public enum Screens
	{
		Home,
		TitleList,
		IssuesGrid,
		IssueView,
		WebView,
		MyLibrary,
		Preview,
		Contents,
		IssueDetail,
	}

	/// <summary>
	/// None is a plain push.
	/// </summary>
	public enum PresentationStyle
	{
		None,
		Modal,
		Screenless,
		Replace,
	}

	public enum NavigationType
	{
		Forward,
		Back,
		Home,
	}

	public enum CompletionStatus
	{
		Success,
		Failed,
	}
}
