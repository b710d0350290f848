// Stand-in for the Unity engine (in-app purchasing): plain, headless.
using System;
using UnityEngine.Events;

namespace UnityEngine.Purchasing
{
	public class ProductDefinition
	{
		public string id { get; }
		public ProductDefinition(string id) => this.id = id;
	}

	public class Product
	{
		public ProductDefinition definition { get; }
		public Product(string id) => definition = new ProductDefinition(id);
	}

	// The billing stand-in: no store, every purchase is answered unpaid.
	public static class Billing
	{
		public static void Purchase(string productId, Action<Product> onPaid, Action<Product, string> onUnpaid) => onUnpaid?.Invoke(new Product(productId), "unpaid");
	}

	public class IAPButton : MonoBehaviour
	{
		[Serializable] public class OnPurchaseCompletedEvent : UnityEvent<Product> { }
		[Serializable] public class OnPurchaseFailedEvent : UnityEvent<Product, string> { }

		public string productId;
		public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();
		public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

		/// <summary>
		/// Through Billing every press raises onPurchaseFailed with "unpaid"; onPurchaseComplete
		/// never fires, unlike a store-backed IAPButton.
		/// </summary>
		public void Purchase() => Billing.Purchase(productId, onPurchaseComplete.Invoke, onPurchaseFailed.Invoke);
	}
}
