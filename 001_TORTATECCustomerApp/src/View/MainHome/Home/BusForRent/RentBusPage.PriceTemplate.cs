/*
 * Builds the data template for a list of prices. Each item shows its name with its start and end
 * times in a horizontal row, then a non-scrolling Syncfusion list of its policies rendered with
 * CreatePriceItemTemplate. Bound items are expected to expose Name, StartTime, EndTime and Policy.
 * Styles come from GetStyle, which looks in the page's resources first and then in the
 * application's.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using TORTATEC.CustomerApp.Controls;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using Syncfusion.ListView.XForms;
using System.Net.Http;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    public partial class RentBusPage : ContentPage
    {
        #region Components

        private DataTemplate CreatePriceTemplate()
        {
            // The factory builds a fresh set of controls for each item the list displays, so items
            // never share labels or nested lists.
            return new DataTemplate(() =>
            {
                var container = new StackLayout
                {
                    Margin = new Thickness(12)
                };

                var timeRow = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal
                };

                var nameLabel = new Label
                {
                    Style = GetStyle("priceFormsLabel")
                };
                nameLabel.SetBinding(Label.TextProperty, "Name");
                timeRow.Children.Add(nameLabel);

                var startTimeLabel = new Label
                {
                    Style = GetStyle("priceFormsLabel")
                };
                // Together with the end-time format, times 08:00 and 17:30 read "(08:00 -" and
                // "17:30):" beside the name.
                startTimeLabel.SetBinding(Label.TextProperty, "StartTime", stringFormat: "({0:HH:mm} -");
                timeRow.Children.Add(startTimeLabel);

                var endTimeLabel = new Label
                {
                    Style = GetStyle("priceFormsLabel")
                };
                endTimeLabel.SetBinding(Label.TextProperty, "EndTime", stringFormat: "{0:HH:mm}):");
                timeRow.Children.Add(endTimeLabel);

                container.Children.Add(timeRow);

                // With scrolling off and height fitted to content, the policy list grows inside
                // its parent item instead of scrolling on its own.
                var policyList = new SfListView
                {
                    IsScrollingEnabled = false,
                    AutoFitMode = AutoFitMode.DynamicHeight,
                    SelectionMode = Syncfusion.ListView.XForms.SelectionMode.Multiple,
                    ItemTemplate = CreatePriceItemTemplate()
                };
                policyList.SetBinding(SfListView.ItemsSourceProperty, "Policy");
                container.Children.Add(policyList);

                return container;
            });
        }

        private Style GetStyle(string key)
        {
            // Page-level styles take precedence over application-level ones with the same key, and
            // the cast assumes the value is a Style.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (Style)value;
            return (Style)Application.Current.Resources[key];
        }

        #endregion

    }
}
