using System;
using System.Collections.Generic;

namespace App.Platform.IAP
{
	/// <summary>Buys the app store's products (in-app purchases) the club sells.</summary>
	public interface IIAPManager
	{
		/// <summary>The store products the app currently offers, by their store ids.</summary>
		void OnProductsUpdated(List<string> productIds);

		/// <summary>Buys <paramref name="productId"/>; <paramref name="onSuccess"/> gets the paid transaction, <paramref name="onFailure"/> a refused or cancelled one.</summary>
		void PurchaseProduct(string productId, Action<IIAPTransaction> onSuccess, Action<IIAPTransaction> onFailure);
	}

	/// <summary>A purchase in the app store.</summary>
	public interface IIAPTransaction
	{
		string ProductId { get; }

		bool IsPaid { get; }

		/// <summary>The store's receipt, which the server checks before it hands out what was bought; null when unpaid.</summary>
		string GetReceipt();
	}
}
