/*
 * Builds the per-row view for the page's address list: a rounded, bordered card that shows an
 * item's PlaceAddress next to a pin icon. Tapping the card sends the row's item to the page view
 * model's SelectAddressCommand, and tapping the pin sends it to SelectLocationCommand. Both
 * commands are reached through listview's BindingContext.
 */
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.BusForRent
{
    public partial class RentBusForStation : ContentPage
    {
        private DataTemplate CreateAddressItemTemplate()
        {
            // The factory runs once for each row, so every row gets its own controls and gesture
            // recognizers, and the row's item becomes their BindingContext.
            return new DataTemplate(() =>
            {
                var itemGrid = new Grid();
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                itemGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

                var card = new PancakeView
                {
                    CornerRadius = new CornerRadius(15),
                    BackgroundColor = Color.White,
                    WidthRequest = 300,
                    HeightRequest = 57,
                    Border = new Border
                    {
                        Thickness = 1,
                        Color = Color.Gray
                    }
                };

                var cardGrid = new Grid();
                var addressTap = new TapGestureRecognizer();
                // The item does not hold the commands, so the path goes through listview's
                // BindingContext; the "." binding passes the whole row item as the parameter.
                addressTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectAddressCommand", source: listview));
                addressTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                cardGrid.GestureRecognizers.Add(addressTap);

                // The right margin of 53 keeps the text from running under the end-aligned pin
                // image in the same cell; long addresses stop at two lines with an ellipsis.
                var addressLabel = new Label
                {
                    TextColor = Color.Black,
                    Margin = new Thickness(15, 5, 53, 5),
                    FontSize = 15,
                    FontFamily = "PoppinsRegular",
                    VerticalOptions = LayoutOptions.Center,
                    MaxLines = 2,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                addressLabel.SetBinding(Label.TextProperty, new Binding("PlaceAddress"));
                // The handler runs whenever recycling or first display gives this label a new
                // item.
                addressLabel.BindingContextChanged += Label_BindingContextChanged;
                cardGrid.Children.Add(addressLabel);

                var pinImage = new Image
                {
                    Source = ImageSource.FromFile("pinmap.png"),
                    Aspect = Aspect.AspectFit,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.End,
                    HeightRequest = 30,
                    Margin = new Thickness(0, 7, 10, 7)
                };
                // The pin gets its own recognizer, so it routes the same item to the location
                // command instead of the address one.
                var locationTap = new TapGestureRecognizer();
                locationTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.SelectLocationCommand", source: listview));
                locationTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
                pinImage.GestureRecognizers.Add(locationTap);
                cardGrid.Children.Add(pinImage);

                card.Content = cardGrid;
                // With no column set, the card goes into the star-width first column.
                itemGrid.Children.Add(card);
                return itemGrid;
            });
        }
    }
}
