/*
 * Base activity that carries a view model of type T and resets the stored current title to zero on
 * creation. Issue previews either go to the update prompt or straight to the issue view.
 */
using Android.OS;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	public abstract class ModelBaseActionBarActivity<T> : BaseActionBarActivity where T : IViewModel
	{
		public T Model { get; set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            Factory.Preferences.CurrentTitle = 0;
        }

        public void PreviewIssue(IssueViewModel issueVM)
        {
            // When an update is needed, the dialog's two buttons decide the navigation instead.
            if (issueVM.IsUpdateNeeded) {
                this.ShowUpdateNeededDialog(issueVM);
            }
            else {
                var issue = ViewModelFactory.CreateViewIssueNavItem(issueVM, true);
                AppRouter.GoTo(issue, false, this);
            }
        }
	}
}
