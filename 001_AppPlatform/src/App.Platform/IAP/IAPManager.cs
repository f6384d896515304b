using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using App.Platform.Ioc;

namespace App.Platform.IAP
{
	/// <summary>
	/// In-app purchases through the store the platform connects in <see cref="Store"/>: it answers the
	/// store's receipt for a product, or null when the purchase was not paid. Without a store, or for
	/// a product the app does not offer, every purchase ends unpaid.
	/// </summary>
	[Provides(typeof(IIAPManager), Singleton = true)]
	public class IAPManager : IIAPManager
	{
		private readonly HashSet<string> products = new HashSet<string>();

		public Func<string, Task<string>> Store { get; set; }

		public IReadOnlyCollection<string> Products => products;

		public void OnProductsUpdated(List<string> productIds)
		{
			lock (products)
			{
				products.Clear();

				foreach (var productId in productIds ?? new List<string>())
				{
					if (!string.IsNullOrEmpty(productId))
					{
						products.Add(productId);
					}
				}
			}
		}

		public async void PurchaseProduct(string productId, Action<IIAPTransaction> onSuccess, Action<IIAPTransaction> onFailure)
		{
			string receipt = null;
			bool offered;

			lock (products)
			{
				offered = productId != null && products.Contains(productId);
			}

			if (offered && Store != null)
			{
				try
				{
					receipt = await Store(productId);
				}
				catch (Exception exception)
				{
					System.Diagnostics.Debug.WriteLine($"Purchase of {productId} failed: {exception.Message}");
				}
			}

			var transaction = new Transaction(productId, receipt);

			if (transaction.IsPaid)
			{
				onSuccess?.Invoke(transaction);
			}
			else
			{
				onFailure?.Invoke(transaction);
			}
		}

		private sealed class Transaction : IIAPTransaction
		{
			private readonly string receipt;

			public Transaction(string productId, string receipt)
			{
				ProductId = productId;
				this.receipt = receipt;
			}

			public string ProductId { get; }

			public bool IsPaid => !string.IsNullOrEmpty(receipt);

			public string GetReceipt()
			{
				return receipt;
			}
		}
	}
}
