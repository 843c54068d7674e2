/*
 * Shows a portrait grid of issues for one title, backed by the IssueGridViewModel that AppRouter
 * holds as its current non-modal view model. OnCreate finds the views, hooks events, takes and
 * refreshes that model, then handles any push message left in shared preferences. Changes to the
 * model's "IssueVMS" or "Filter", and item purchases, lead back to RefreshGridView, which rebuilds
 * the adapter on the UI thread; finished cover downloads only reload the affected cell. Tapping a
 * cell builds an IssueViewModel off the UI thread and navigates to it. OnDestroy unhooks every
 * handler, then disposes the last-issue view and the model.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.ViewModels;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using ValvoLin.Utilities.Services;
 
namespace Torritix.PrintStand.Mobile.Presentation
{
    [Activity(Label = "IssuesGridActivity", Theme = "@style/TorriTix.Theme.Light", ScreenOrientation = ScreenOrientation.Portrait)]
    public class IssuesGridActivity : ModelBaseActionBarActivity<IssueGridViewModel>, IMWNavigationPage
    {
        #region View Members
 
        /// <summary>
        /// Replaced by a new instance on every RefreshGridView; only the latest one is disposed
        /// when the activity is destroyed.
        /// </summary>
        private IssuesGridViewAdapter adapter;
        /// <summary>
        /// Created in InitControls and filled from Model.LastIssue; shown only while no filter is
        /// active and the model displays a last issue.
        /// </summary>
        private IssueView lastIssueView;
        private GridView issuesGridView;
 
        #endregion
 
        public GlobalLayoutListener globalLayoutListener;
        #region IMWNavigationPage implementation
 
        public IViewModel NavModel
        {
            get;
            private set;
        }
 
        public Screens Screen
        {
            get
            {
                return Screens.IssuesGrid;
            }
        }
 
        #endregion

        protected override int ContentViewId
        {
            get
            {
                return Resource.Layout.ActivityIssuesGrid;
            }
        }
 
        #region Override Methods
 
        /// <summary>
        /// InitControls must run before SetModel, because SetModel may already call
        /// SetLastIssueView and RefreshGridView, which use lastIssueView and issuesGridView. The
        /// push check comes after SetModel so that a handled message finds the model in place.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
 
            InitControls();
            SetModel();
            CheckForPushMessage();
 
            if (!Model.IsMutltiTitle)
                HideHomeButton();
        }
 
        protected override void SetContentView()
        {
            SetContentView(Resource.Layout.ActivityIssuesGrid);
        }

        /// <summary>
        /// A stored message is handled only when its type key is non-empty; both keys are then
        /// removed so the same message is not handled again on the next create.
        /// </summary>
        private void CheckForPushMessage()
        {
            var messageType = Factory.SharedPreferences.StringForKey(ConstKeys.GCM_MESSAGE_TYPE);
            if (!string.IsNullOrEmpty(messageType))
            {
                PushNotificationMessage message = new PushNotificationMessage();
                message.MessageType = messageType;
                message.MessageContent = Factory.SharedPreferences.StringForKey(ConstKeys.GCM_MESSAGE_CONTENT);
                HandlePushMessage(message);
                Factory.SharedPreferences.RemoveKey(ConstKeys.GCM_MESSAGE_TYPE);
                Factory.SharedPreferences.RemoveKey(ConstKeys.GCM_MESSAGE_CONTENT);
            }
        }
 
        private void InitControls()
        {
            // Paired with the unsubscribe in DetachEventListeners, so the shared CDN object stops
            // calling into this activity once it is destroyed.
            Factory.CDN.DownloadIssueThumbnailFinished += OnImageDownloadFinished;
            this.issuesGridView = FindViewById<GridView>(Resource.Id.issuesGridView);
            this.issuesGridView.Focusable = false;
            this.issuesGridView.ItemClick += OnItemClick;
            this.lastIssueView = new IssueView(this);
            this.lastIssueView.OnItemPurchased += OnItemPurchased;

            this.OnCloseSearchMenu = (s, e) =>
            {
                Model.FilterEnabled = false;
            };

            // An empty query turns filtering off rather than storing an empty filter string; any
            // other query is written to Model.Filter.
            this.OnSearchTextChange = (s, e) =>
            {
                if (string.IsNullOrEmpty(e.Query))
                {
                    Model.FilterEnabled = false;
                    return;
                }

                Model.Filter = e.Query;
            };
        }

        /// <summary>
        /// The issue and publication lookups run on a pool thread through Task.Factory.StartNew;
        /// the await then resumes on the UI context for navigation. e.Position indexes
        /// Model.IssueVMS, so the adapter's order has to match that list.
        /// </summary>
        private async void OnItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var task = Task<IssueViewModel>.Factory.StartNew(() =>
            {
                Issue issue = Model.Factory.Issues.ById(Model.IssueVMS[e.Position].Issue.Id);
                Publication publication = Model.Factory.Publications.ById(issue.PublicationId);
                return new IssueViewModel(issue, publication, Model.Factory, false);
            });
            IssueViewModel issueVM = await task;
            MWNavItem navItem = ViewModelFactory.CreateViewIssueNavItem(issueVM, true);
            AppRouter.GoTo(navItem, false, this);
        }

        /// <summary>
        /// Expects the router's current non-modal view model to be an IssueGridViewModel; any other
        /// type makes the cast yield null and the next line throw. If the model already has items,
        /// the grid is filled at once; otherwise it waits for the "IssueVMS" change notice.
        /// </summary>
        private void SetModel()
        {
            Model = AppRouter.CurrentNonModal.ViewModel as IssueGridViewModel;
            Model.PropertyChanged += PropertyChange;
            Model.Offset = 1;
            Model.RefreshItemsAsync(-1, 0);
            Factory.Preferences.CurrentTitle = Model.Title.Id;

            if (Model.ItemsCount > 0)
            {
                SetLastIssueView();
                RefreshGridView();
            }
        }
 
        /// <summary>
        /// When the menu is rebuilt, an active filter is written back into the search box and the
        /// share target is set again.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            bool result = base.OnCreateOptionsMenu(menu);

            if (Model != null && !string.IsNullOrEmpty(Model.Filter))
            {
                ActionBarMenu.SetSearchText(Model.Filter);
            }

            SetShareContent();

            return result;
        }
 
        #endregion
 
        #region Event Handlers
 
        /// <summary>
        /// Only a download that succeeded, was not cancelled, has an issue, and is a cover image
        /// leads to a cell reload; other thumbnail results are ignored.
        /// </summary>
        private void OnImageDownloadFinished(object sender, AsyncCompletedEventArgs e)
        {
            var token = e.UserState as IssueCDNToken;
 
            if (token != null && e.Cancelled == false && e.Error == null && token.Issue != null && token.ItemType == IssueFileItemTypes.CoverImage)
            {
                this.RunOnUiThread(() =>
                {
                    IssueViewModel issueModel = Model.IssueVMS.FirstOrDefault(m => m.Issue == token.Issue);
 
                    if (issueModel != null)
                    {
                        // For example, if the issue is at position 12 and the first visible cell
                        // is 9, child 3 is reloaded.
                        int position = Model.IssueVMS.IndexOf(issueModel);
                        // GetChildAt indexes visible children, not adapter positions, so the
                        // position is taken relative to the first visible one; a cell scrolled
                        // out of view is not a child and fails the cast check below.
                        View childView = issuesGridView.GetChildAt(position - issuesGridView.FirstVisiblePosition);
 
                        if (childView is IssueGridViewItem)
                        {
                            (childView as IssueGridViewItem).ReloadImage();
                        }
                    }
                });
            }
        }
 
        /// <summary>
        /// A list change also resets the last-issue view and the share content. A filter change
        /// refreshes only visibility and the grid; its visibility update runs on the calling
        /// thread, while RefreshGridView marshals itself to the UI thread.
        /// </summary>
        public void PropertyChange(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IssueVMS")
            {
                RunOnUiThread(() =>
                    {
                        SetLastIssueView();
                        RefreshGridView();
                        SetShareContent();
                    });
            }
            else if (e.PropertyName == "Filter")
            {
                SetLastIssueVisibility();
                RefreshGridView();
            }
        }

        private void SetLastIssueVisibility()
        {
            lastIssueView.Visible = !Model.FilterEnabled && Model.DisplaysLastIssue;
        }
 
        private void OnItemPurchased(object sender, EventArgs e)
        {
            this.RefreshGridView();
        }
 
        protected override void OnDestroy()
        {
            // Listeners are removed and the model disposed before base.OnDestroy, so no model or
            // CDN callback reaches the activity during teardown.
            DestoryViewModel(); 
            this.OnCloseSearchMenu = null;
            this.OnSearchTextChange = null;
            base.OnDestroy();
        }

        /// <summary>
        /// DetachEventListeners has to run first, while lastIssueView and Model are still non-null.
        /// Its unhooking depends on those fields, and they are cleared to null just after.
        /// </summary>
        private void DestoryViewModel()
        {
            this.DetachEventListeners();
 
            if (this.lastIssueView != null)
            {
                this.lastIssueView.Dispose();
                this.lastIssueView = null;
            }
 
            if (this.Model != null)
            {
                this.Model.Dispose();
                this.Model = null;
            }
        }

        /// <summary>
        /// Each step checks for null, so this works even if creation stopped before all the fields
        /// were assigned.
        /// </summary>
        private void DetachEventListeners()
        {
            if (this.adapter != null)
            {
                this.adapter.Dispose();
            }
 
            if (this.issuesGridView != null)
            {
                this.issuesGridView.ItemClick -= OnItemClick;
            }
 
            if (Model != null)
            {
                Model.PropertyChanged -= PropertyChange;
            }
 
            if (this.lastIssueView != null)
            {
                this.lastIssueView.OnItemPurchased -= OnItemPurchased;
            }
 
            this.Factory.CDN.DownloadIssueThumbnailFinished -= OnImageDownloadFinished;
        }
 
        #endregion
 
        #region Private Methods
 
        /// <summary>
        /// With no last issue, the call returns early and the view keeps whatever it showed before.
        /// </summary>
        private void SetLastIssueView()
        {
            if (Model == null || Model.LastIssue == null)
                return;
 
            lastIssueView.SetModel(Model.LastIssue);
            SetLastIssueVisibility();
        }

        private void SetShareContent()
        {
            if (Model.LastIssue != null)
            {
                // The configured format gets the last issue's Id as its argument. For instance, a
                // format ending in "?id={0}" with Id 42 gives "?id=42". The link is shared along
                // with the local path of that issue's print-stand cover image.
                string urlFormat = this.Factory.Configuration.GetConfig().ShareUrls.ShareIssueUrlFormat;
                string urlLink = string.Format(urlFormat, Model.LastIssue.Issue.Id);
                string path = this.Factory.Storage.GetIssueItemPath(Model.LastIssue.Issue, IssueFileItemTypes.PrintstandCoverImage, 1);
                this.ActionBarMenu.SetShareContent(urlLink, path);
            }
        }
 
        /// <summary>
        /// Assigning a new adapter, instead of notifying the old one, makes the grid rebind from
        /// the model's current, possibly filtered, state.
        /// </summary>
        private void RefreshGridView()
        {
            this.RunOnUiThread(() =>
                {
                    this.adapter = new IssuesGridViewAdapter(this, this.Model);
                    issuesGridView.Adapter = adapter;
                });
        }

        private void OnRenderingFinish(object sender, EventArgs e)
        {
            issuesGridView.ViewTreeObserver.RemoveGlobalOnLayoutListener(globalLayoutListener);
        }
 
        private void SearchText(object sender, SearchView.QueryTextChangeEventArgs e)
        {
            if (string.IsNullOrEmpty(e.NewText))
            {
                Model.FilterEnabled = false;
                return;
            }
 
            Model.Filter = e.NewText;
        }
 
        #endregion
    }

    /// <summary>
    /// Raises OnRenderingFinish on every global layout pass until it is removed from the
    /// ViewTreeObserver.
    /// </summary>
    public class GlobalLayoutListener : ViewTreeObserver.IOnGlobalLayoutListener, IJavaObject, IDisposable
    {
        public event EventHandler OnRenderingFinish;
 
        public void OnGlobalLayout()
        {
            if (OnRenderingFinish != null)
            {
                OnRenderingFinish(this, new EventArgs());
            }
        }

        public void Dispose()
        {
        }

        public IntPtr Handle
        {
            get
            {
                return IntPtr.Zero;
            }
        }
    }
 
    /// <summary>
    /// Derives from Java.Lang.Object, which lets an instance be passed to Android APIs that take
    /// Java objects. It keeps references to a grid cell's child views.
    /// </summary>
    public class IssueGridViewItemHolder : Java.Lang.Object
    {
        public IssueViewModel Model;
        public TextView Title { get; set; }
        public CircleView IsDownloaded { get; set; }
        public IssueImageView ImageView { get; set; }
    }
}
