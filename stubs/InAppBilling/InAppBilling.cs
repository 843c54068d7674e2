// Stand-in for Play in-app billing: every purchase ends unpaid and restoring finds nothing, unless a
// test marks a product paid with Billing.MarkPaid.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Xamarin.InAppBilling
{
	public static class ItemType
	{
		public const string Product = "inapp";
	}

	public static class BillingResult
	{
		public const int ItemUnavailable = 4;
	}

	public class Purchase
	{
		public string ProductId { get; set; }
	}

	/// <summary>
	/// What the store knows this user paid for; only a test sets it.
	/// </summary>
	public static class Billing
	{
		static readonly HashSet<string> paid = new HashSet<string> ();

		public static void MarkPaid (string productId) { lock (paid) paid.Add (productId); }
		public static void Reset () { lock (paid) paid.Clear (); }
		internal static bool IsPaid (string productId) { lock (paid) return paid.Contains (productId); }
		internal static List<string> Paid () { lock (paid) return paid.ToList (); }
	}

	public class InAppBillingHandler
	{
		public event Action<int, Purchase, string, string> OnProductPurchased;
		public event Action<int, string> OnProductPurchasedError;

		/// <summary>
		/// The store's answer: paid only for a product a test marked, else the product is unavailable.
		/// </summary>
		public void BuyProduct (string productId, string itemType, string payload)
		{
			if (Billing.IsPaid (productId))
				OnProductPurchased?.Invoke (0, new Purchase { ProductId = productId }, "", "");
			else
				OnProductPurchasedError?.Invoke (BillingResult.ItemUnavailable, productId);
		}

		public IList<Purchase> GetPurchases (string itemType) => Billing.Paid ().Select (p => new Purchase { ProductId = p }).ToList ();
	}

	public class InAppBillingServiceConnection
	{
		public InAppBillingServiceConnection (Activity activity, string publicKey) { }
		public InAppBillingHandler BillingHandler { get; private set; }
		public bool Connected => BillingHandler != null;
		public event Action OnConnected;

		public void Connect ()
		{
			BillingHandler = new InAppBillingHandler ();
			OnConnected?.Invoke ();
		}

		public void Disconnect () { BillingHandler = null; }
	}
}
