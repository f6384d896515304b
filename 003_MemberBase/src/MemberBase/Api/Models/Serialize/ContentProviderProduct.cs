/*
 * A shop product read from the API that also acts as a bindable cart line. It raises
 * PropertyChanged for edit mode, quantity and the derived total. Once its quantity drops to zero
 * or below, it removes itself from the shared BaseShopPage.ShopIntent.Goods list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Newtonsoft.Json;
using System.Runtime.Serialization;
using Xamarin.Forms;
using App.Platform.Api.Fields;
using NodaTime;
using NodaTime.Text;
using Member.Base.Pages.Shop;

namespace Member.Base.Api.Models.Serialize.ContentProviderProduct
{
    [DataContract]
    public class Index : INotifyPropertyChanged
    {
        [DataMember(Name = "id")]
        public long Id { get; set; }
        [DataMember(Name = "name")]
        public string Name { get; set; }
        [DataMember(Name = "description", EmitDefaultValue = false)]
        public string Description { get; set; }
        [DataMember(Name = "summary", EmitDefaultValue = false)]
        public string Summary { get; set; }
        [DataMember(Name = "product_type", EmitDefaultValue = false)]
        public string ProductType { get; set; }
        [DataMember(Name = "price", EmitDefaultValue = false)]
        public Money Price { get; set; }
        [DataMember(Name = "tax", EmitDefaultValue = false)]
        public Money Tax { get; set; }
        [DataMember(Name = "shipping_fee", EmitDefaultValue = false)]
        public Money ShippingFee { get; set; }
        [DataMember(Name = "logo_url", EmitDefaultValue = false)]
        public string LogoUrl { get; set; }
        [DataMember(Name = "logo_urls")]
        public List<string> LogoUrls { get; set; }
        [DataMember(Name = "starred")]
        public bool Starred { get; set; }
        [DataMember(Name = "apple_iap_id", EmitDefaultValue = false)]
        public string AppleIapId { get; set; }
        [DataMember(Name = "google_iap_id", EmitDefaultValue = false)]
        public string GoogleIapId { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Computed on each read as Price times Quantity in Price's currency, then formatted by
        /// PrettyPrice; for example, an amount of 4.50 with quantity 3 gives 13.50. It has no
        /// DataMember, so it is never sent.
        /// </summary>
        public string TotalPrice => new Money { CurrencyCode = Price.CurrencyCode, Amount = Price.Amount * Quantity }.PrettyPrice;

        private bool _isEditMode;
        public bool IsEditMode { get => _isEditMode;
            set
            {
                _isEditMode = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsEditMode)));
            }
        }
        
        private int _quantity = 1;
        public int Quantity { get => _quantity;
            set
            {
                _quantity = value;
                // The new value is stored before the removal, and the change events still fire
                // afterwards, so bound views see the zero.
                if (value <= 0) BaseShopPage.ShopIntent.Goods.Remove(this);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Quantity)));
                // TotalPrice has no setter, so its change must be announced here for bindings to
                // refresh.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(TotalPrice)));
            }
        }

        private System.Windows.Input.ICommand _addSubQuantityCommand;
        /// <summary>
        /// Built once and then reused. The command parameter must be an int. int.MinValue clears
        /// the quantity to 0, which also removes the item; any other value is added, so 1
        /// increments and -1 decrements. Starting from 1, a -1 reaches 0 and removes the item.
        /// </summary>
        public System.Windows.Input.ICommand AddSubQuantityCommand => 
            _addSubQuantityCommand ?? (_addSubQuantityCommand = new Command(p => {
                int value = (int)p;
                if (value == int.MinValue) Quantity = 0; else Quantity += value;
            }));
    }
}
