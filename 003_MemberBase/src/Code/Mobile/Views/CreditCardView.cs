/*
 * Lays out a card entry form over a 4:3 background image in a RelativeLayout. Horizontal positions
 * and widths are derived from the parent width capped at 400. Vertical positions of the expiration
 * and CVC fields use the parent height. There are four number-group fields, month and year fields
 * and a CVC field. InitBillingEntriesSubscriptions must be called separately to move focus along
 * the fields as each one fills, and to raise CardInfoFilled at three CVC digits.
 * ShowSavedCreditCard masks every field except the last number group.
 */
using App.Platform.Ioc;
using Member.Base.Resources;
using System;
using Xamarin.Forms;
using System.Windows.Input;
using System.Linq;

namespace Member.Base.Views
{
    public class CreditCardView : RelativeLayout
    {
        /// <summary>
        /// Background image for the CreditCardView. Will be empty if the background image cannot be downloaded.
        /// </summary>
        public Image BackgroundImage { get; set; }

        public Entry CardNumberEntry1 { get; set; }
        public Entry CardNumberEntry2 { get; set; }
        public Entry CardNumberEntry3 { get; set; }
        public Entry CardNumberEntry4 { get; set; }
        
        public Entry CardExpirationDateMonth { get; set; }
        public Entry CardExpirationDateYear { get; set; }
        
        public Entry CardCVC { get; set; }
        public Label CreditCardNumberLabel { get; set; }
        public Label ValidThruLabel { get; set; }

        /// <summary>
        /// Raised from the CVC handler only after InitBillingEntriesSubscriptions has run; when
        /// null, nothing is raised.
        /// </summary>
        public Action CardInfoFilled { get; set; }

        /// <summary>
        /// For example, a parent 360 wide gives 360, and a parent 600 wide gives 400; every
        /// horizontal constraint goes through this value.
        /// </summary>
        protected double GetCappedWidth(RelativeLayout parent)
        {
            // We cap the width to 400 because the card looks horrible if too big.
            return Math.Min(parent.Width, 400);
        }
        
        public CreditCardView()
        {
            // The background image width/height can be anything, really, as long as it has a 4:3 ratio, and it's correct in code.
            BackgroundImage = new Image()
            {
                StyleClass = new[] { "CreditCardViewImage" }
            };
            // The height follows the capped width at 3/4, so a capped width of 400 gives a 400 by
            // 300 image at the top left.
            this.Children.Add(BackgroundImage,
                xConstraint: Constraint.RelativeToParent(parent => 0),
                yConstraint: Constraint.RelativeToParent(parent => 0),
                widthConstraint: Constraint.RelativeToParent(parent => GetCappedWidth(parent)),
                heightConstraint: Constraint.RelativeToParent(parent => 3.0 / 4.0 * GetCappedWidth(parent)));

            CardNumberEntry1 = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardNumber",
                StyleId = "Card Number Part 1"
            };

            CardNumberEntry2 = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardNumber",
                StyleId = "Card Number Part 2"
            };

            CardNumberEntry3 = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardNumber",
                StyleId = "Card Number Part 3"
            };

            CardNumberEntry4 = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardNumber",
                StyleId = "Card Number Part 4"
            };

            CardExpirationDateMonth = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardExpirationDate",
                StyleId = "Card Expiration Month"
            };

            CardExpirationDateYear = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardExpirationDate",
                StyleId = "Card Expiration Year"
            };

            CardCVC = new Entry
            {
                Keyboard = Keyboard.Numeric,
                ClassId = "CardCVC",
                StyleId = "Card CVC"
            };

            // Labels go at offset 0 and their entries at offset 30 below, so in the number section
            // the label sits at y 20 and the entries at y 50.
            var localization = Resolver.Resolve<Localization>();

            CreditCardNumberLabel = new Label() { Text = localization.CreditCardPage.CardNumber };
            ValidThruLabel = new Label() { Text = localization.CreditCardPage.ValidThru };
            
            this.Children.Add(CreditCardNumberLabel, CardNumberEntryXConstraint(0), CardNumberSectionYConstraint(0));
            this.Children.Add(CardNumberEntry1, CardNumberEntryXConstraint(0), CardNumberSectionYConstraint(30), CardNumberEntryWidthConstraint(0));
            this.Children.Add(CardNumberEntry2, CardNumberEntryXConstraint(1), CardNumberSectionYConstraint(30), CardNumberEntryWidthConstraint(1));
            this.Children.Add(CardNumberEntry3, CardNumberEntryXConstraint(2), CardNumberSectionYConstraint(30), CardNumberEntryWidthConstraint(2));
            this.Children.Add(CardNumberEntry4, CardNumberEntryXConstraint(3), CardNumberSectionYConstraint(30), CardNumberEntryWidthConstraint(3));

            this.Children.Add(ValidThruLabel, CardExpirationXConstraint(0), CardExpirationSectionYConstraint(0));
            this.Children.Add(CardExpirationDateMonth, CardExpirationXConstraint(0), CardExpirationSectionYConstraint(30), CardExpirationWidthConstraint(0));
            this.Children.Add(CardExpirationDateYear, CardExpirationXConstraint(1), CardExpirationSectionYConstraint(30), CardExpirationWidthConstraint(1));
            
            // For the card CVC, it's a special case and doesn't match up with any of the constraints above.
            this.Children.Add(CardCVC,
                Constraint.RelativeToParent(parent => GetCappedWidth(parent) * 13.0 / 20.0),
                Constraint.RelativeToParent(parent => parent.Height * 0.8),
                Constraint.RelativeToParent(parent => 70));
        }

        /// <summary>
        /// Each check uses exact length equality, so focus moves when a field reaches its full
        /// length and not again on further typing.
        /// </summary>
        public void InitBillingEntriesSubscriptions()
        {
            /// Auto-movement customizations, so that once someone fills the number in one of the CardNumberEntry, CardExpirationDate, or CardCVC boxes, they can automatically move on to the next one.
            CardNumberEntry1.TextChanged += delegate
            {
                if (CardNumberEntry1.Text.Length == 4)
                    CardNumberEntry2.Focus();
            };

            CardNumberEntry2.TextChanged += delegate
            {
                if (CardNumberEntry2.Text.Length == 4)
                    CardNumberEntry3.Focus();
            };

            CardNumberEntry3.TextChanged += delegate
            {
                if (CardNumberEntry3.Text.Length == 4)
                    CardNumberEntry4.Focus();
            };

            CardNumberEntry4.TextChanged += delegate
            {
                if (CardNumberEntry4.Text.Length == 4)
                    CardExpirationDateMonth.Focus();
            };

            CardExpirationDateMonth.TextChanged += delegate
            {
                if (CardExpirationDateMonth.Text.Length == 2)
                    CardExpirationDateYear.Focus();
            };

            CardExpirationDateYear.TextChanged += delegate
            {
                if (CardExpirationDateYear.Text.Length == 2)
                    CardCVC.Focus();
            };

            CardCVC.TextChanged += delegate
            {
                // CardInfoFilled fires each time the CVC text length becomes exactly 3, so
                // deleting and retyping a digit raises it again.
                if (CardCVC.Text.Length == 3)
                {
                    if (CardInfoFilled != null)
                        CardInfoFilled();
                }
            };
        }

        /// <summary>
        /// Setting Text raises TextChanged; if subscriptions are active, these assignments run the
        /// same focus-moving handlers, and the three-character CVC text raises CardInfoFilled.
        /// </summary>
        public void ShowSavedCreditCard(string lastFourNumbers)
        {
            CardNumberEntry1.Text = "XXXX";
            CardNumberEntry1.IsPassword = true;
            CardNumberEntry2.Text = "XXXX";
            CardNumberEntry2.IsPassword = true;
            CardNumberEntry3.Text = "XXXX";
            CardNumberEntry3.IsPassword = true;
            CardNumberEntry4.Text = lastFourNumbers;

            CardExpirationDateMonth.Text = "XX";
            CardExpirationDateMonth.IsPassword = true;
            CardExpirationDateYear.Text = "XX";
            CardExpirationDateYear.IsPassword = true;
            CardCVC.Text = "XXX";
            CardCVC.IsPassword = true;
        }

        // Sizing helpers used by the Relative Layout constraints in the constructor.
        // The field separation happens on XXXX-XXXX-XXXX-XXXX. Using this as a reference point, where [] are the padding and {} the boxes, we have
        // [ {XXXX} [ {XXXX} [ {XXXX} [ {XXXX} ]

        // There are 5 paddings: one between each pair of credit card blocks and one at the extreme left/right.

        // Card Number Entry sizing constants
        protected double CardViewPadding(double parentWidth) { return parentWidth / 30.0; }
        /// <summary>
        /// Five paddings and four boxes fill the width; at a capped width of 300 the padding is 10
        /// and each box is (300 - 50) / 4 = 62.5.
        /// </summary>
        protected double CardNumberEntryWidth(double parentWidth) { return (parentWidth - (5.0 * CardViewPadding(parentWidth))) / 4.0; }
        /// <summary>
        /// Box i starts after i + 1 paddings and i boxes; at width 300 this gives x = 10, 82.5, 155
        /// and 227.5, and the last box ends at 290, leaving 10 on the right.
        /// </summary>
        protected Constraint CardNumberEntryXConstraint(int i) {
            return Constraint.RelativeToParent(parent => CardViewPadding(GetCappedWidth(parent)) + i * (CardNumberEntryWidth(GetCappedWidth(parent)) + CardViewPadding(GetCappedWidth(parent))));
        }
        protected Constraint CardNumberSectionYConstraint(int offset) { return Constraint.RelativeToParent(parent => 20 + offset); }
        protected Constraint CardNumberEntryWidthConstraint(int i) { return Constraint.RelativeToParent(parent => CardNumberEntryWidth(GetCappedWidth(parent))); }

        // Card Expiration Date sizing constants
        protected double CardExpirationEntryWidth(double parentWidth) { return(0.425 * parentWidth - 3.0 * CardViewPadding(parentWidth)) / 2.0; }

        /// <summary>
        /// The month and year boxes share 42.5% of the width with three paddings; at width 300 each
        /// box is (127.5 - 30) / 2 = 48.75, at x = 10 and 68.75.
        /// </summary>
        protected Constraint CardExpirationXConstraint(int i) {
            return Constraint.RelativeToParent(parent => CardViewPadding(GetCappedWidth(parent)) + i * (CardExpirationEntryWidth(GetCappedWidth(parent)) + CardViewPadding(GetCappedWidth(parent))));
        }
        /// <summary>
        /// Unlike the number section's fixed y of 20, this uses 45% of the layout height, so it
        /// moves as the layout's height changes.
        /// </summary>
        protected Constraint CardExpirationSectionYConstraint(int offset) {
            return Constraint.RelativeToParent(parent => parent.Height * 0.45 + offset);
        }
        
        /// <summary>
        /// The index is unused; both expiration boxes get the same width.
        /// </summary>
        protected Constraint CardExpirationWidthConstraint(int i) { return Constraint.RelativeToParent(parent => CardExpirationEntryWidth(GetCappedWidth(parent))); }
    }
}
