/*
 * Implements IInAppPurchaseManager over a Play billing service connection, which connects only
 * when the Billing handler is first asked for. PurchaseAsync turns the handler's purchase events
 * into one task that completes with the first success or error. RestoreAsync returns the product
 * ids of the products the store lists as bought.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Torritix.PrintStand.Mobile.Domain;
using Torritix.PrintStand.Mobile.Services;
using Xamarin.InAppBilling;

namespace Torritix.PrintStand.Mobile.Presentation
{
	/// <summary>
	/// Buys and restores issues through Play billing.
	/// </summary>
	public class PlayStoreInAppPurchaseManager : IInAppPurchaseManager
	{
		readonly InAppBillingServiceConnection connection;

		public PlayStoreInAppPurchaseManager (Activity activity, IServiceFactory factory)
		{
			connection = new InAppBillingServiceConnection (activity, string.Empty);
		}

		InAppBillingHandler Billing {
			get {
				// Each access connects if the connection is down, then returns its handler.
				if (!connection.Connected)
					connection.Connect ();
				return connection.BillingHandler;
			}
		}

		/// <summary>
		/// Ends with the store's answer: Success once paid, Failed with the reason otherwise.
		/// </summary>
		public Task<PurchaseCompletedEventArgs> PurchaseAsync (Issue issue)
		{
			var done = new TaskCompletionSource<PurchaseCompletedEventArgs> ();
			var billing = Billing;
			Action<int, Purchase, string, string> bought = null;
			Action<int, string> failed = null;
			// Both handlers are removed on the first outcome, so later events leave this task
			// alone. TrySetResult keeps a second outcome from throwing.
			Action<PurchaseCompletionStatus, string> end = (status, message) => {
				billing.OnProductPurchased -= bought;
				billing.OnProductPurchasedError -= failed;
				done.TrySetResult (new PurchaseCompletedEventArgs { Status = status, Message = new List<string> { message } });
			};
			bought = (response, purchase, data, signature) => end (PurchaseCompletionStatus.Success, issue.Title + " bought");
			failed = (code, product) => end (PurchaseCompletionStatus.Failed, "The purchase of " + issue.Title + " failed: the store answered " + code);
			billing.OnProductPurchased += bought;
			billing.OnProductPurchasedError += failed;
			// The issue id, as a string, is passed as the payload along with the product id.
			billing.BuyProduct (issue.ProductId, ItemType.Product, issue.Id.ToString ());
			return done.Task;
		}

		public Task<List<string>> RestoreAsync ()
		{
			// Runs synchronously and wraps the list in a completed task.
			return Task.FromResult (Billing.GetPurchases (ItemType.Product).Select (p => p.ProductId).ToList ());
		}
	}
}
