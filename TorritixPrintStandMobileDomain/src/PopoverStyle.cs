/*
 * Holds the colors for popovers, alerts and confirm dialogs in one cached instance, built from
 * ApplicationThemeColors.Current on first read of Default. The static constructor's handler
 * empties the cache on each theme change, and the next read rebuilds it.
 */
using ValvoLin.Utilities.Services;

namespace Torritix.PrintStand.Mobile.Domain
{
	public class PopoverStyle
	{
		private static PopoverStyle @default;

		static PopoverStyle()
		{
			ApplicationThemeColors.OnThemeChanged += (s,a) => {
				@default = null;
			};
		}

		private static ApplicationThemeColors Theme
		{
			get{ return ApplicationThemeColors.Current; }
		}

		public static PopoverStyle Default
		{
			get{
				if(@default == null){
					// BackgroundColor, BackgroundAlpha and MenuShowBackgroudColor are fixed
					// literals rather than theme colors, so a theme change leaves them unchanged.
					@default = new PopoverStyle(){
						BackgroundColor="#00000000",
						BackgroundAlpha = 0f,
						ConfirmMessageBackgroundColor = Theme.C7,
						AlertMessageBackgroundColor = Theme.C7,
						MenuShowBackgroudColor="#00FFFFFF",
						AlertWindowBackgroundColor=Theme.C7,
						ConfirmButtonOkTextColor = Theme.C3,
						ConfirmButtonCancelTextColor = Theme.C4,
						MessageTextColor = Theme.C6,
						MessageTitleTextColor=Theme.C5,
						ConfirmDialogFooterTextColor=Theme.C6,
						ConfirmDialoTitlerTextColor = Theme.C6,
						SeparatorColor = Theme.C5,						
					};
				}

				return @default;
			}
		}

		public string BackgroundColor  { get;set;}
		public float BackgroundAlpha  { get;set;}

		public string ConfirmMessageBackgroundColor  { get;set;}
		public string AlertMessageBackgroundColor  { get;set;}

		public string MenuShowBackgroudColor  { get;set;}

		public string AlertWindowBackgroundColor  { get;set;}

		/// <summary>
		/// In Default, the OK text takes C3 and the Cancel text takes C4.
		/// </summary>
		public string ConfirmButtonOkTextColor  { get;set;}
		public string ConfirmButtonCancelTextColor  { get;set;}
		public string SeparatorColor  { get;set;}
		public string MessageTextColor  { get;set;}
		public string MessageTitleTextColor  { get;set;}
		public string ConfirmDialogFooterTextColor  { get;set;}
		public string ConfirmDialoTitlerTextColor  { get;set;}
	}
}
