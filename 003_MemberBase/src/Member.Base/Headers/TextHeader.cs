using App.Platform.Forms;
using App.Platform.Ioc;
using App.Platform.Utils;
using App.Platform.ViewModels;
using Member.Base.Headers.GroupingCollections;
using Member.Base.Services;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Member.Base.Headers
{
    [Provides(typeof(TextHeader))]
    public class TextHeader : App.Platform.Forms.ViewCell
    {
        public Label Label { get; set; }

        protected override void SetupUI()
        {
            Height = 25;
            Label = new Label { StyleClass = new[] { "TextHeaderStackLayoutLabel" } };
            var layout = new Grid
            {
                StyleClass = new[] { "TextHeaderStackLayout" }
            };
            layout.Children.Add(Label);
            View = layout;
        }

        protected override void OnModelUpdated(object model)
        {
            base.OnModelUpdated(model);

            if (model is Day<ElementViewModel> elementDay)
            {
                var occurrences = from x in elementDay select (Api.Models.Serialize.Occurrence.Index)x.Model;

                if (occurrences != null)
                {
                    var list = occurrences;
                    model = new Day<Api.Models.Serialize.Occurrence.Index>(elementDay.Date, list);
                }
            }

            if (model is Day<Api.Models.Serialize.Occurrence.Index>)
            {
                var day = model as Day<Api.Models.Serialize.Occurrence.Index>;
                Label.Text = day.Date.ToString(Resolver.Resolve<Localization>().SchedulePage.HeaderFormat, Resolver.Resolve<Localization>().Culture);
            }

            if (model is Day<Api.Models.Serialize.ClientServicePackage.Index>)
            {
                var day = model as Day<Api.Models.Serialize.ClientServicePackage.Index>;
                Label.Text = Resolver.Resolve<IRuntimeSettingsService>().Session.CurrentClub.Name + day.Date.ToString(Resolver.Resolve<Localization>().ClientServicePackagesPage.HeaderFormat, Resolver.Resolve<Localization>().Culture);
            }

            if (model is Day<Api.Models.Serialize.TimeSlot.Index>)
            {
                var day = model as Day<Api.Models.Serialize.TimeSlot.Index>;
                Label.Text = day.Date.ToString(Resolver.Resolve<Localization>().SchedulePage.HeaderFormat, Resolver.Resolve<Localization>().Culture);
            }

            if (model is StringGrouping<Api.Models.Serialize.Excercise.Show>)
            {
                Label.Text = (model as StringGrouping<Api.Models.Serialize.Excercise.Show>).Name;
            }

            if (model is StringGrouping<Api.Models.Serialize.PaymentTransaction.Money>)
            {
                Label.Text = (model as StringGrouping<Api.Models.Serialize.PaymentTransaction.Money>).Name;
            }

            if (model is string)
            {
                Label.Text = model as string;
            }
        }
    }
}
