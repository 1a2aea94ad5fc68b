/*
 * Builds in code the visual tree for one order in the order-history list: a white card with
 * rounded corners, holding a ticket image on the left and a vertical stack of labels on the right.
 * LoadDataTemplate assembles this tree using small static helpers that make styled labels,
 * caption-plus-value formatted text and horizontal caption rows. Captions come from
 * TranslateExtension bindings. Converters and styles are looked up by key, first in the owning
 * page's resources and then in the application's. Order values appear only once a binding context
 * supplies properties such as IssueDate, Code, Status and Total.
 */
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.Account.OrderHistory;
using System;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    public partial class OrderHistoryPage : ContentPage
    {
        /// <summary>
        /// Each call to LoadDataTemplate creates new controls, so no view instance is shared
        /// between the trees it returns.
        /// </summary>
        private sealed class OrderItemTemplate
        {
            /// <summary>
            /// May be null; FindResource then skips straight to the application's resources.
            /// </summary>
            private readonly OrderHistoryPage page;

            public OrderItemTemplate(OrderHistoryPage page)
            {
                this.page = page;
            }

            /// <summary>
            /// The object return type fits the Func&lt;object&gt; that a Xamarin.Forms DataTemplate
            /// accepts. The result is a StackLayout wrapping the card.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // The top margin of -30 pulls the image upward within column 0.
                var ticketImage = new Image
                {
                    Source = "ticket.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25,
                    Margin = new Thickness(20, -30, 10, 10),
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center
                };
                Grid.SetColumn(ticketImage, 0);

                var details = new StackLayout
                {
                    VerticalOptions = LayoutOptions.Center,
                    Margin = new Thickness(0, 10),
                    Spacing = 0
                };
                Grid.SetColumn(details, 1);

                var dateLabel = CreateLabel("headerLabel");
                // The leading space in each stringFormat separates the value span from the
                // translated caption span that precedes it.
                dateLabel.FormattedText = CreateFormattedText("DayOrders", new Binding("IssueDate", stringFormat: " {0:dd/MM/yyyy}"));
                details.Children.Add(dateLabel);

                var codeLabel = CreateLabel("normalLabel");
                codeLabel.FormattedText = CreateFormattedText("CodeOrders", new Binding("Code", stringFormat: " {0}"));
                details.Children.Add(codeLabel);

                var ticketLabel = CreateLabel("normalLabel");
                // Visibility is bound to TicketId through a converter, so the ticket line can be
                // hidden. A key that isn't found gives null, and the cast then yields a null
                // converter; a resource of another type throws InvalidCastException here.
                ticketLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("TicketId", converter: (IValueConverter)FindResource("TicketIdToBoolean")));
                ticketLabel.FormattedText = CreateFormattedText("CodeTicket", new Binding("TicketId", stringFormat: " {0}"));
                details.Children.Add(ticketLabel);

                var statusLabel = CreateLabel("normalLabel");
                // Text and TextColor both come from the same Status property, through two
                // different converters.
                statusLabel.SetBinding(Label.TextProperty, new Binding("Status", converter: (IValueConverter)FindResource("OrderStatusEnumToString"), converterParameter: "OrderStatusEnum"));
                statusLabel.SetBinding(Label.TextColorProperty, new Binding("Status", converter: (IValueConverter)FindResource("OrderStatusToColor")));
                details.Children.Add(CreateRow("Status", statusLabel));

                var estimatedLabel = CreateLabel("normalLabel");
                // N0 shows no decimals and uses the current culture's group separator, so 150000
                // becomes " 150,000 VNĐ" under an English culture.
                estimatedLabel.FormattedText = CreateFormattedText("EstimatedTotal", new Binding("RefererTotal", stringFormat: " {0:N0} VNĐ"));
                details.Children.Add(estimatedLabel);

                var totalLabel = CreateLabel("normalLabel");
                // This uses CreateRow rather than a formatted string, so the fixed red colour
                // applies only to the value label and not to its caption.
                totalLabel.SetBinding(Label.TextProperty, new Binding("Total", stringFormat: "{0:N0} VNĐ"));
                totalLabel.TextColor = Color.Red;
                details.Children.Add(CreateRow("Total", totalLabel));

                var serviceLabel = CreateLabel("normalLabel");
                serviceLabel.SetBinding(Label.TextProperty, new Binding("ServiceType", converter: (IValueConverter)FindResource("ServiceTypeEnumToString"), converterParameter: "ServiceTypeEnum"));
                // FromRgb takes integer channels from 0 to 255 here.
                serviceLabel.TextColor = Color.FromRgb(0, 207, 46);
                details.Children.Add(CreateRow("FormOfServices", serviceLabel));

                var addressLabel = CreateLabel("normalLabel");
                addressLabel.FormattedText = CreateFormattedText("PickupAddress", new Binding("Address", stringFormat: " {0}"));
                details.Children.Add(addressLabel);

                var paymentLabel = CreateLabel("normalLabel");
                paymentLabel.SetBinding(Label.TextProperty, new Binding("PaymentType", converter: (IValueConverter)FindResource("PaymentTypeEnumToString"), converterParameter: "PaymentTypeEnum"));
                paymentLabel.SetBinding(Label.TextColorProperty, new Binding("PaymentType", converter: (IValueConverter)FindResource("PaymentTypeToColor")));
                details.Children.Add(CreateRow("Pay", paymentLabel));

                var detailLabel = new Label();
                // The style is assigned once from FindResource rather than as a dynamic resource.
                // Later changes to "endLabel" do not reach this label, and a missing key leaves
                // Style null.
                detailLabel.SetBinding(Label.TextProperty, Translate("ViewDetail"));
                detailLabel.Style = (Style)FindResource("endLabel");
                details.Children.Add(detailLabel);

                // The left margin of -60 shifts the line image left, past the start of the details
                // column.
                var lineImage = new Image
                {
                    Source = "Line.png",
                    Aspect = Aspect.AspectFit,
                    HeightRequest = 25,
                    Margin = new Thickness(-60, 0, 0, 0),
                    VerticalOptions = LayoutOptions.EndAndExpand,
                    HorizontalOptions = LayoutOptions.Center
                };
                details.Children.Add(lineImage);

                // Column 0 sizes itself to the ticket image, and the star-sized column 1 takes all
                // the remaining width for the details.
                var grid = new Grid { VerticalOptions = LayoutOptions.Center };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                grid.Children.Add(ticketImage);
                grid.Children.Add(details);

                var card = new PancakeView
                {
                    BackgroundColor = Color.White,
                    CornerRadius = 10,
                    Content = grid
                };

                var root = new StackLayout();
                root.Children.Add(card);
                return root;
            }

            /// <summary>
            /// Each call creates a new TranslateExtension for the key, so every caption gets its
            /// own binding object. A null service provider is passed to ProvideValue.
            /// </summary>
            private static BindingBase Translate(string key)
            {
                return new TranslateExtension { Text = key }.ProvideValue(null);
            }

            private static Label CreateLabel(string styleKey)
            {
                var label = new Label();
                // A dynamic resource keeps the label tracking the style key, so replacing that
                // resource later restyles every label made here.
                label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
                return label;
            }

            /// <summary>
            /// The caption span comes before the value span; the value binding supplies its own
            /// leading space.
            /// </summary>
            private static FormattedString CreateFormattedText(string captionKey, BindingBase valueBinding)
            {
                var captionSpan = new Span();
                captionSpan.SetBinding(Span.TextProperty, Translate(captionKey));
                var valueSpan = new Span();
                valueSpan.SetBinding(Span.TextProperty, valueBinding);

                var text = new FormattedString();
                text.Spans.Add(captionSpan);
                text.Spans.Add(valueSpan);
                return text;
            }

            /// <summary>
            /// The caption and the value sit in separate labels side by side, so each can carry its
            /// own bindings and colour.
            /// </summary>
            private static StackLayout CreateRow(string captionKey, Label valueLabel)
            {
                var captionLabel = CreateLabel("normalLabel");
                captionLabel.SetBinding(Label.TextProperty, Translate(captionKey));

                var row = new StackLayout { Orientation = StackOrientation.Horizontal };
                row.Children.Add(captionLabel);
                row.Children.Add(valueLabel);
                return row;
            }

            /// <summary>
            /// Page resources take precedence over application resources with the same key. Null is
            /// returned when neither dictionary has the key, or when the page or application is
            /// unavailable.
            /// </summary>
            private object FindResource(string key)
            {
                object value;
                if (page != null && page.Resources != null && page.Resources.TryGetValue(key, out value))
                    return value;
                if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                    return value;
                return null;
            }
        }
    }
}
