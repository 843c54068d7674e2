using System.Collections.Generic;
using System.ComponentModel;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;

namespace Torritix.PrintStand.Mobile.ViewModels
{
	/// <summary>
	/// What the reader can do with an issue: BUY a paid one not owned, DOWNLOAD a free or owned one
	/// not downloaded, READ a downloaded one.
	/// </summary>
	public class PaymentModelsViewModel : INotifyPropertyChanged
	{
		readonly Issue issue;

		public PaymentModelsViewModel (Issue issue)
		{
			this.issue = issue;
			RefreshPaymentModels ();
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public List<ItemPaymentViewModel> DisplayedPaymentModels { get; private set; }

		public void RefreshPaymentModels ()
		{
			DisplayedPaymentModels = new List<ItemPaymentViewModel> { new ItemPaymentViewModel (ViewModelFactory.Factory.Issues.ById (issue.Id) ?? issue) };
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("DisplayedPaymentModels"));
		}
	}

	public class ItemPaymentViewModel
	{
		public ItemPaymentViewModel (Issue issue)
		{
			Issue = issue;
		}

		public Issue Issue { get; }

		/// <summary>
		/// Read from the stored issue each time, so a download or purchase that ended since shows.
		/// </summary>
		public PaymentModelActionType Action {
			get {
				var stored = ViewModelFactory.Factory.Issues.ById (Issue.Id) ?? Issue;
				return stored.DownloadedVersion != null ? PaymentModelActionType.READ
					: stored.IsFree || stored.IsPurchased ? PaymentModelActionType.DOWNLOAD : PaymentModelActionType.BUY;
			}
		}
		public PaymentStrategies PaymentStrategy => Issue.PaymentStrategy;

		public PurchaseViewModel ToPurchaseViewModel ()
		{
			return new PurchaseViewModel (Issue);
		}
	}

	/// <summary>
	/// Buys an issue through the purchase service; Purchases.OnPurchaseComplete tells the outcome.
	/// </summary>
	public class PurchaseViewModel
	{
		readonly Issue issue;

		public PurchaseViewModel (Issue issue)
		{
			this.issue = issue;
		}

		public void RequestPurchase ()
		{
			ViewModelFactory.Factory.Purchases.Purchase (issue);
		}
	}
}
