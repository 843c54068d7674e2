/*
 * Supplies one shared color set for the issue grid view, read from ApplicationThemeColors.Current
 * when Default is first read after start-up or after a theme change. The static constructor
 * subscribes to the theme change event and clears the cached instance, so the next read of Default
 * builds a fresh one. Every property is a plain string copied at build time, so the instance does
 * not follow the theme by itself.
 */
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public sealed class IssueGridViewStyle
	{

		private static IssueGridViewStyle @default;

		/// <summary>
		/// Runs once before the class is first used; the handler it adds nulls the cache on each
		/// theme change event.
		/// </summary>
		static IssueGridViewStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		public static IssueGridViewStyle Default
		{
			get{
				// Every color is read from the theme at this moment, so later theme changes reach
				// callers only through the cache reset.
				if(@default == null){
					@default = new IssueGridViewStyle(){
						BackgroundColor = ApplicationThemeColors.Current.C7,
						TextColor = ApplicationThemeColors.Current.C6,

						TopBarBackgroundColor = ApplicationThemeColors.Current.C2,
						TopBarTextColor = ApplicationThemeColors.Current.C7,

						TitleTextColor = ApplicationThemeColors.Current.C5,
						SeparatorLinesColor = ApplicationThemeColors.Current.C14,

						TriangleColorUpdate = ApplicationThemeColors.Current.C4,
						TriangleColorFree = ApplicationThemeColors.Current.C3,
						TriangleColorActive = ApplicationThemeColors.Current.C4,
						TriangleColorActiveTwo = ApplicationThemeColors.Current.C3,
						TriangleColorActiveThree = ApplicationThemeColors.Current.C1,
						TriangleColorInactive = ApplicationThemeColors.Current.C6,

						TriangleTextColor = ApplicationThemeColors.Current.C10,

						TextColorModified = ApplicationThemeColors.Current.C10,
						CircleColorDownloaded = ApplicationThemeColors.Current.C1,

						BookmarkBackgroundColorActive = ApplicationThemeColors.Current.C1,
						BookmarkBorderColorActive = ApplicationThemeColors.Current.C1,
						BookmarkBackgroundColorInactive = ApplicationThemeColors.Current.C1,
						BookmarkBorderColorInactive = ApplicationThemeColors.Current.C1,

						TextButtonColorActive = ApplicationThemeColors.Current.C4,
						TextButtonColorActiveTwo = ApplicationThemeColors.Current.C3,
						TextButtonColorInactive = ApplicationThemeColors.Current.C6,
						TextButtonColorActiveThree = ApplicationThemeColors.Current.C1,

						StarsColor = ApplicationThemeColors.Current.C3,
						CheckBoxCircleColor = ApplicationThemeColors.Current.C4,
						CancelDownloadBackgroundColor = ApplicationThemeColors.Current.C18,
						CancelDownloadTintColor = ApplicationThemeColors.Current.C7,
					};
				}

				return @default;
			}

		}

		/// <summary>
		/// Text button colors reuse the triangle colors of the same state (C4, C3, C1, C6), so the
		/// two stay matched across themes.
		/// </summary>
		public string TextButtonColorActive { get; set; }

		public string TextButtonColorActiveTwo { get; set; }

		public string TextButtonColorActiveThree { get; set; }

		public string TextButtonColorInactive { get; set; }

		/// <summary>
		/// Default does not fill this one, so it is null on the shared instance unless a caller
		/// sets it.
		/// </summary>
		public string TextButtonColorOpen { get; set; }

		public string BackgroundColor { get; set; }

		public string TextColor { get; set; }

		public string TopBarBackgroundColor{ get; set; }

		public string TopBarTextColor { get; set; }

		/// <summary>
		/// Gets or sets the color of the title text in list view.
		/// </summary>
		/// <value>The color of the title text.</value>
		public string TitleTextColor { get; set; }

		public string SeparatorLinesColor { get; set; }

		/// <summary>
		/// In Default, Update and Active both take C4, and Free and ActiveTwo both take C3.
		/// </summary>
		public string TriangleColorUpdate { get; set; }

		public string TriangleColorFree { get; set; }

		public string TriangleColorActive { get; set; }

		public string TriangleColorActiveTwo { get; set; }

		public string TriangleColorActiveThree { get; set; }

		public string TriangleColorInactive { get; set; }

		public string TriangleTextColor { get; set; }

		public string TextColorModified { get; set; }

		public string CircleColorDownloaded { get; set; }

		public string StarsColor { get; set; }
		public string CheckBoxCircleColor { get; set; }

		public string BookmarkBackgroundColorActive { get; set; }
		public string BookmarkBorderColorActive { get; set; }
		public string BookmarkBackgroundColorInactive { get; set; }
		public string BookmarkBorderColorInactive { get; set; }

		public string CancelDownloadBackgroundColor { get; set; }
		public string CancelDownloadTintColor { get; set; }
	}
}
