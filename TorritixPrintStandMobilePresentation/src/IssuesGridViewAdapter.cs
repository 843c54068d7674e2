/*
 * Adapters and a row wrapper for issue screens. IssuesGridViewAdapter inflates a new
 * IssueGridViewItem on each GetView call and binds it to the issue at that position. It keeps
 * every tile it makes, so its own disposal disposes them all. IssueView places one
 * IssueDetailListItem into the activity's last-issue container and serialises model binds by
 * chaining each onto the task of the one before. PaymentAdapter turns each displayed payment
 * option into a button whose click raises SelectedPaymentModel with that option.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Views;
using Android.Widget;
using Torritix.PrintStand.Mobile.ViewModels;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// The grid's tiles: an IssueGridViewItem for each issue the model shows.
	/// </summary>
	public class IssuesGridViewAdapter : BaseAdapter
	{
		readonly Activity activity;
		/// <summary>
		/// Positions index straight into this list. GetItemId uses each issue's Id and GetItem
		/// returns null, so callers work with ids rather than items.
		/// </summary>
		readonly List<IssueViewModel> issues;
		readonly List<IssueGridViewItem> items = new List<IssueGridViewItem> ();

		public IssuesGridViewAdapter (Activity activity, IssueGridViewModel model)
		{
			this.activity = activity;
			issues = model.IssueVMS;
		}

		public override int Count => issues.Count;
		public override Java.Lang.Object GetItem (int position) => null;
		public override long GetItemId (int position) => issues [position].Issue.Id;

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			// convertView is not reused: each call inflates and binds a fresh tile, and items
			// grows with every call until the adapter is disposed.
			var item = (IssueGridViewItem)activity.LayoutInflater.Inflate (Resource.Layout.IssueGridViewItem, null);
			item.InitHolder ();
			item.BindModelOnHolder (issues [position]);
			items.Add (item);
			return item;
		}

		protected override void Dispose (bool disposing)
		{
			// Tiles are disposed before the base disposal. The list is then cleared, so a second
			// Dispose finds no tiles to dispose again.
			items.ForEach (i => i.Dispose ());
			items.Clear ();
			base.Dispose (disposing);
		}
	}

	/// <summary>
	/// The newest issue of the grid, shown in full by an IssueDetailListItem.
	/// </summary>
	public class IssueView
	{
		readonly ViewGroup container;
		readonly IssueDetailListItem item;
		/// <summary>
		/// Starts completed so the first SetModel binds at once.
		/// </summary>
		Task binding = Task.CompletedTask;

		public IssueView (Activity activity)
		{
			container = activity.FindViewById<ViewGroup> (Resource.Id.last_issue_container);
			item = (IssueDetailListItem)activity.LayoutInflater.Inflate (Resource.Layout.IssueDetailListItem, container, false);
			container.AddView (item);
			item.Init ();
			item.OnItemPurchased += (s, e) => OnItemPurchased?.Invoke (this, e);
			item.OnRequestAdapterRefresh += OnRequestAdapterRefresh;
		}

		public event System.EventHandler<System.EventArgs> OnItemPurchased;

		public bool Visible {
			set { container.Visibility = value.ToViewState (); }
		}

		/// <summary>
		/// Binds the row to the model once the bind before has ended, so binds never overlap.
		/// </summary>
		public void SetModel (IssueViewModel model)
		{
			// Example: SetModel(A) then SetModel(B) yields Bind(done, A) and then Bind(taskA, B).
			// B's bind waits for A's to end, so the row finishes bound to B.
			binding = Bind (binding, model);
		}

		async Task Bind (Task previous, IssueViewModel model)
		{
			// Detaching the old model and its handlers runs only after the earlier bind has ended
			// and before the new bind starts.
			await previous;
			item.DetachOldModelIfNeeded (model);
			item.DetachEventHanderls ();
			await item.BindModelOnHolder (model);
		}

		/// <summary>
		/// The row's issue lost its contents to an update: it is downloaded again, with its media.
		/// </summary>
		void OnRequestAdapterRefresh (object sender, System.EventArgs e)
		{
			// The download is started first, and then the same model is rebound through the bind
			// queue.
			item.Model.DownloadFullIssue (null, item.Model.HasMedia);
			SetModel (item.Model);
		}

		public void Dispose ()
		{
			item.Dispose ();
		}
	}

	/// <summary>
	/// Field bag for the views and texts of an IssueDetailListItem.
	/// </summary>
	public class IssueDetailListItemHolder
	{
		public ButtonTriangleMark Preview, Toc, More;
		public Button CancelDownload;
		public CircleView IsDownloaded;
		public CustomRatingBar RatingBar;
		public IssueImageView IssueCover;
		public ProgressBar IssueDownloadProgress;
		public ListView PaymentOption;
		public TextView LastIssueName, LastIssueDescription, LastIssuePageCount, LastIssueDownloadSize, DatePublished, LastIssueHasMedia, Publisher, Website, TitleName;
		public string IssuePageCountText, IssueDownloadSizeText, PublishedOnText, MediaText, PublisherText, WebsiteText;
	}

	/// <summary>
	/// The payment options of an issue as buttons; a tap raises SelectedPaymentModel.
	/// </summary>
	public class PaymentAdapter : BaseAdapter
	{
		readonly Activity activity;
		readonly PaymentModelsViewModel model;

		public PaymentAdapter (Activity activity, PaymentModelsViewModel model)
		{
			this.activity = activity;
			this.model = model;
		}

		public event System.EventHandler<PaymentModelSelectedEventArgs> SelectedPaymentModel;

		public override int Count => model.DisplayedPaymentModels.Count;
		public override Java.Lang.Object GetItem (int position) => null;
		public override long GetItemId (int position) => position;

		public override View GetView (int position, View convertView, ViewGroup parent)
		{
			var option = model.DisplayedPaymentModels [position];
			// Each option gets a new button on every call, labelled with its Action's string form.
			var button = new Button (activity) { Text = option.Action.ToString () };
			// The captured option travels with the event, not the position, so the handler gets
			// the model that was shown.
			button.Click += (s, e) => SelectedPaymentModel?.Invoke (this, new PaymentModelSelectedEventArgs (option));
			return button;
		}
	}

	public class PaymentModelSelectedEventArgs : System.EventArgs
	{
		public PaymentModelSelectedEventArgs (ItemPaymentViewModel selectedModel)
		{
			SelectedModel = selectedModel;
		}

		public ItemPaymentViewModel SelectedModel { get; }
	}
}
