/*
 * Builds and starts a confirmation dialog for issues that need an update. Confirming deletes the
 * issue's contents and opens it with a false flag; cancelling opens it with a true flag, which
 * matches PreviewIssue's direct path.
 */
using System;
using Torritix.PrintStand.Mobile.ViewModels;
using static Torritix.PrintStand.Mobile.Localisation;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public static class UIDialogs
	{
		public static ConfirmDialog CreateUpdateNeededDialog (
			this IRouterActivity routerActivity,
			IssueViewModel issueVm)
		{
			var updateNeededDialog = ConfirmDialog.Create (routerActivity.GetContext());
			updateNeededDialog.Message = routerActivity.GetString (Resource.String.alert_issue_download);
			updateNeededDialog.OkButtonText = routerActivity.GetString (Resource.String.alert_ok);
			updateNeededDialog.CancelButtonText = routerActivity.GetString (Resource.String.alert_cancel);
			// Contents are deleted before the navigation item is built, so the item is created
			// after the deletion has run.
			updateNeededDialog.ConfirmAction = () => {
				issueVm.DeleteIssueContents ();
                var issue = ViewModelFactory.CreateViewIssueNavItem(issueVm, false);
				routerActivity.AppRouter.GoTo (issue, false, routerActivity);
			};
			updateNeededDialog.CancelAction = () => {
                var issue = ViewModelFactory.CreateViewIssueNavItem(issueVm, true);
				routerActivity.AppRouter.GoTo (issue, false, routerActivity);
			};
			return updateNeededDialog;
		}

		public static void ShowUpdateNeededDialog (
			this BaseActionBarActivity context,
			IssueViewModel issueVm)
		{
			// The context is passed as an IRouterActivity, and the dialog starts as soon as it is
			// built.
			var updateNeededDialog = context.CreateUpdateNeededDialog (issueVm);
			updateNeededDialog.Start ();
		}
	}
}
