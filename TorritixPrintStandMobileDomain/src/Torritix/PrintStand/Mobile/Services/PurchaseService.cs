using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Torritix.PrintStand.Mobile.Domain;

namespace Torritix.PrintStand.Mobile.Services
{
	/// <summary>
	/// The store's billing, as the purchase service uses it.
	/// </summary>
	public interface IInAppPurchaseManager
	{
		Task<PurchaseCompletedEventArgs> PurchaseAsync (Issue issue);

		/// <summary>
		/// The product ids this user owns.
		/// </summary>
		Task<List<string>> RestoreAsync ();
	}

	public enum PurchaseCompletionStatus
	{
		Success,
		Failed,
	}

	public class PurchaseCompletedEventArgs : EventArgs
	{
		public PurchaseCompletionStatus Status { get; set; }
		public List<string> Message { get; set; }
	}

	/// <summary>
	/// Buys and restores issues through the purchase manager of the screen in use; an issue the
	/// store sells to this user is marked purchased.
	/// </summary>
	public class PurchaseService
	{
		readonly ServiceFactory factory;
		IInAppPurchaseManager manager;

		public event EventHandler<PurchaseCompletedEventArgs> OnPurchaseComplete;
		public event Action<List<string>, string> OnRestoreComplete;

		public PurchaseService (ServiceFactory factory)
		{
			this.factory = factory;
		}

		public void SetInAppPurchaseManager (IInAppPurchaseManager purchaseManager)
		{
			manager = purchaseManager;
		}

		public void DiscardInAppPurchaseManager (IInAppPurchaseManager purchaseManager)
		{
			if (manager == purchaseManager)
				manager = null;
		}

		public async Task Purchase (Issue issue)
		{
			var result = await manager.PurchaseAsync (issue);
			if (result.Status == PurchaseCompletionStatus.Success)
				MarkPurchased (new List<string> { issue.ProductId });
			OnPurchaseComplete?.Invoke (this, result);
		}

		/// <summary>
		/// Raises OnRestoreComplete with the owned product ids.
		/// </summary>
		public async void RestorePastPurchases ()
		{
			var owned = await manager.RestoreAsync ();
			MarkPurchased (owned);
			OnRestoreComplete?.Invoke (owned, owned.Count > 0 ? "Restored" : "Nothing to restore");
		}

		void MarkPurchased (List<string> productIds)
		{
			factory.Db (db => {
				foreach (var issue in db.Table<Issue> ().ToList ().Where (i => productIds.Contains (i.ProductId))) {
					issue.IsPurchased = true;
					db.Update (issue);
				}
				return productIds;
			});
		}
	}
}
