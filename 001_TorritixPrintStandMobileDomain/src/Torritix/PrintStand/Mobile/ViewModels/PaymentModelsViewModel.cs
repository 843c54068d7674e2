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
			var stored = ViewModelFactory.Factory.Issues.ById (issue.Id) ?? issue;
			PaymentModelActionType action = stored.DownloadedVersion != null ? PaymentModelActionType.READ
				: stored.IsFree || stored.IsPurchased ? PaymentModelActionType.DOWNLOAD : PaymentModelActionType.BUY;
			DisplayedPaymentModels = new List<ItemPaymentViewModel> { new ItemPaymentViewModel (stored, action) };
			PropertyChanged?.Invoke (this, new PropertyChangedEventArgs ("DisplayedPaymentModels"));
		}
	}

	public class ItemPaymentViewModel
	{
		public ItemPaymentViewModel (Issue issue, PaymentModelActionType action)
		{
			Issue = issue;
			Action = action;
		}

		public Issue Issue { get; }
		public PaymentModelActionType Action { get; }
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
