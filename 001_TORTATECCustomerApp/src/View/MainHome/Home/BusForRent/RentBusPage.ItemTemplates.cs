/*
 * Builds the row templates for a bus-rental list in which each bus item carries its own nested
 * list of priced policies. CreateBusItemTemplate lays out a header line with the item's Name,
 * StartTime and EndTime, then an SfListView bound to the item's Policy collection. That nested
 * list draws each entry with CreatePriceItemTemplate. Every label takes the "priceFormsLabel"
 * style as a dynamic resource, so it picks up later changes to that resource.
 */
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    public partial class RentBusPage : ContentPage
    {
        private static DataTemplate CreatePriceItemTemplate()
        {
            // The factory lambda runs for each realized row, so every price entry gets its own
            // labels, bound to that entry's Description and StandardPrice.
            return new DataTemplate(() =>
            {
                StackLayout pricelayout = new StackLayout()
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(15, 0, 0, 5)
                };

                Label Description = new Label();
                Description.SetDynamicResource(Label.StyleProperty, "priceFormsLabel");
                Description.SetBinding(Label.TextProperty, "Description", stringFormat: "• {0}:");

                Label priceLabel = new Label();
                priceLabel.SetDynamicResource(Label.StyleProperty, "priceFormsLabel");
                // N0 drops decimals and adds culture-specific group separators, so 1500000 shows
                // as "1,500,000 VNĐ" under en-US.
                priceLabel.SetBinding(Label.TextProperty, "StandardPrice", stringFormat: "{0:N0} VNĐ");

                pricelayout.Children.Add(Description);
                pricelayout.Children.Add(priceLabel);

                return pricelayout;
            });
        }

        private DataTemplate CreateBusItemTemplate()
        {
            // Each bus row builds a fresh nested list, and this calls CreatePriceItemTemplate to
            // get that list's item template.
            return new DataTemplate(() =>
            {
                StackLayout buslayout = new StackLayout()
                {
                    Margin = new Thickness(12)
                };

                Label Name = new Label();
                Name.SetDynamicResource(Label.StyleProperty, "priceFormsLabel");
                Name.SetBinding(Label.TextProperty, "Name");

                Label dateLabel = new Label();
                dateLabel.SetDynamicResource(Label.StyleProperty, "priceFormsLabel");
                StackLayout datelayout = new StackLayout() { Orientation = StackOrientation.Horizontal };
                // With the end-time label beside it, a trip from 08:30 to 17:00 reads "(08:30 -"
                // then "17:00):" after the name.
                dateLabel.SetBinding(Label.TextProperty, "StartTime", stringFormat: "({0:HH:mm} -");

                Label endTimeText = new Label();

                endTimeText.SetDynamicResource(Label.StyleProperty, "priceFormsLabel");
                endTimeText.SetBinding(Label.TextProperty, "EndTime", stringFormat: "{0:HH:mm}):");
                datelayout.Children.Add(Name);
                datelayout.Children.Add(dateLabel);
                datelayout.Children.Add(endTimeText);

                // Scrolling is off and height fits content, so the nested list grows to show all
                // its policies inside the outer row.
                SfListView policyList = new SfListView()
                {
                    IsScrollingEnabled = false,
                    AutoFitMode = AutoFitMode.DynamicHeight,
                    SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                    ItemTemplate = CreatePriceItemTemplate()
                };
                policyList.SetBinding(SfListView.ItemsSourceProperty, "Policy");

                buslayout.Children.Add(datelayout);
                buslayout.Children.Add(policyList);

                return buslayout;
            });
        }
    }
}
