/*
 * Builds, in code, the view for one entry of a station payment history and returns its root
 * StackLayout as an object. The view holds a stop panel and a waiting panel. Their visibility is
 * bound to the entry's IsWaiting value, directly for one panel and through ReverseBooleanConverter
 * for the other. Labels get their styles from FindStyle, which checks the page resources and then
 * the application resources. Translated text comes from bindings that Translate builds, and Spans
 * are either translated or bound to a path with a format. The waiting panel ends in an Expander
 * whose detail rows are generated from the page's "loadDataTemplate" resource.
 */
using TORTATEC.CustomerApp.Converter;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    /// <summary>
    /// Represents the HistoryPaymentByStationPage
    /// </summary>
    public partial class HistoryPaymentByStationPage : ContentPage
    {
        /// <summary>
        /// Each call builds a new tree. Every binding here is a bare path with no source, so it
        /// resolves against the binding context the container inherits. The one exception is the
        /// arrow trigger, which names the expander as its source.
        /// </summary>
        private object LoadStationPaymentTemplate()
        {
            var container = new StackLayout { Margin = new Thickness(0, 15) };

            // Stop entry
            var stopPanel = new StackLayout();
            // The stop panel binds IsWaiting through ReverseBooleanConverter, while the waiting
            // panel binds IsWaiting directly. Both panels sit in the same container.
            stopPanel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting", converter: new ReverseBooleanConverter()));

            var stopHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            // The header is three labels in one horizontal row: the translated title, the
            // DisplayOrder value, then a literal colon.
            var stopTitle = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            stopTitle.SetBinding(Label.TextProperty, Translate("Stops"));
            stopHeader.Children.Add(stopTitle);
            var stopOrder = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            stopOrder.SetBinding(Label.TextProperty, "DisplayOrder");
            stopHeader.Children.Add(stopOrder);
            var stopColon = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            stopColon.Text = ":";
            stopHeader.Children.Add(stopColon);
            stopPanel.Children.Add(stopHeader);

            var address = CreateLabel("lightLabel", null, new Thickness(10, 0, 0, 0));
            address.SetBinding(Label.TextProperty, "Address");
            stopPanel.Children.Add(address);

            var stopFooter = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(10, 0, 0, 0) };
            var endedOn = CreateLabel("normalLabel", LayoutOptions.Start, new Thickness(0));
            // Both format items use argument 0, so one EndedOn value is printed as a date and then
            // as a time. Inside a custom format, ':' is the culture's time separator, so it is
            // escaped to force a literal colon.
            endedOn.SetBinding(Label.TextProperty, new Binding("EndedOn", stringFormat: "{0:dd/MM/yyyy} {0:HH\\:mm\\:ss}"));
            stopFooter.Children.Add(endedOn);
            var stopTotal = CreateLabel("normalLabel", LayoutOptions.EndAndExpand, null);
            // N0 rounds to a whole number and adds group separators for the current culture. For
            // example, 150000 becomes "150,000 VNĐ" under en-US.
            stopTotal.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
            stopFooter.Children.Add(stopTotal);
            stopPanel.Children.Add(stopFooter);
            container.Children.Add(stopPanel);

            // Waiting entry
            var waitingPanel = new StackLayout();
            waitingPanel.SetBinding(VisualElement.IsVisibleProperty, "IsWaiting");

            var waitingHeader = new StackLayout { Orientation = StackOrientation.Horizontal };
            var waitingTitle = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            waitingTitle.SetBinding(Label.TextProperty, Translate("WaitingTime"));
            waitingHeader.Children.Add(waitingTitle);
            var waitingOrder = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            waitingOrder.SetBinding(Label.TextProperty, "DisplayOrder");
            waitingHeader.Children.Add(waitingOrder);
            var waitingColon = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            waitingColon.Text = ":";
            waitingHeader.Children.Add(waitingColon);
            waitingPanel.Children.Add(waitingHeader);

            // The literal " " spans put spaces between the translated words and the bound
            // StartedOn and EndedOn times.
            var period = CreateLabel("lightLabel", LayoutOptions.Start, new Thickness(5, 0, 0, 0));
            var periodText = new FormattedString();
            periodText.Spans.Add(CreateTranslatedSpan("From"));
            periodText.Spans.Add(new Span { Text = " " });
            periodText.Spans.Add(CreateBoundSpan("StartedOn", "{0:HH\\:mm\\:ss}"));
            periodText.Spans.Add(new Span { Text = " " });
            periodText.Spans.Add(CreateTranslatedSpan("To"));
            periodText.Spans.Add(new Span { Text = " " });
            periodText.Spans.Add(CreateBoundSpan("EndedOn", "{0:HH\\:mm\\:ss}"));
            period.FormattedText = periodText;
            waitingPanel.Children.Add(period);

            var durationRow = new StackLayout { Orientation = StackOrientation.Horizontal };
            var duration = CreateLabel("normalLabel", LayoutOptions.Start, new Thickness(10, 0, 0, 0));
            var durationText = new FormattedString();
            // Each bound span formats the same Duration value with a single component specifier.
            // This puts hours, minutes and seconds in separate spans, each followed by its
            // translated unit word.
            durationText.Spans.Add(CreateBoundSpan("Duration", "{0:hh}"));
            durationText.Spans.Add(new Span { Text = " " });
            durationText.Spans.Add(CreateTranslatedSpan("hour"));
            durationText.Spans.Add(new Span { Text = " " });
            durationText.Spans.Add(CreateBoundSpan("Duration", "{0:mm}"));
            durationText.Spans.Add(new Span { Text = " " });
            durationText.Spans.Add(CreateTranslatedSpan("minute"));
            durationText.Spans.Add(new Span { Text = " " });
            durationText.Spans.Add(CreateBoundSpan("Duration", "{0:ss}"));
            durationText.Spans.Add(new Span { Text = " " });
            durationText.Spans.Add(CreateTranslatedSpan("second"));
            duration.FormattedText = durationText;
            durationRow.Children.Add(duration);
            // EndAndExpand takes up the leftover row width and pushes the total to the right edge.
            // This matches the stop row's total.
            var waitingTotal = CreateLabel("normalLabel", LayoutOptions.EndAndExpand, null);
            waitingTotal.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
            durationRow.Children.Add(waitingTotal);
            waitingPanel.Children.Add(durationRow);

            // Expandable waiting time details
            var expander = new Expander { MinimumHeightRequest = 0, StyleId = "expander" };

            var detailHeader = new StackLayout { Orientation = StackOrientation.Horizontal, Margin = new Thickness(0, 10, 0, 0) };
            var detailTitle = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(10, 0, 0, 0));
            detailTitle.SetBinding(Label.TextProperty, Translate("WaitingTimeDetail"));
            // TextColor is assigned after the style has been applied. As a local value, it takes
            // precedence over any colour the style sets.
            detailTitle.TextColor = Color.Gray;
            detailHeader.Children.Add(detailTitle);
            var detailOrder = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            detailOrder.SetBinding(Label.TextProperty, "DisplayOrder");
            detailOrder.TextColor = Color.Gray;
            detailHeader.Children.Add(detailOrder);
            var detailColon = CreateLabel("headerLabel", LayoutOptions.Start, new Thickness(0));
            detailColon.Text = ":";
            detailColon.TextColor = Color.Gray;
            detailHeader.Children.Add(detailColon);

            var arrow = new Image
            {
                Source = "arrow_down_black.png",
                HeightRequest = 20,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            // The binding's explicit source makes the trigger follow this expander instead of the
            // item's binding context.
            var rotateTrigger = new DataTrigger(typeof(Image))
            {
                Binding = new Binding("IsExpanded", source: expander),
                Value = "True"
            };
            // While the trigger's condition holds, the setter turns the down arrow by 180 degrees.
            // When the condition stops holding, the trigger removes the setter, so the rotation
            // goes back.
            rotateTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
            arrow.Triggers.Add(rotateTrigger);
            detailHeader.Children.Add(arrow);
            expander.Header = detailHeader;

            var detailItems = new StackLayout();
            // BindableLayout creates one child per element of ItemBillingDetailModels.
            detailItems.SetBinding(BindableLayout.ItemsSourceProperty, "ItemBillingDetailModels");
            // This reads the page's Resources with the indexer and has no application-level
            // fallback. A missing key throws KeyNotFoundException, and a value of another type
            // fails the cast.
            BindableLayout.SetItemTemplate(detailItems, (DataTemplate)Resources["loadDataTemplate"]);
            var detailContent = new StackLayout();
            detailContent.Children.Add(detailItems);
            expander.Content = detailContent;
            waitingPanel.Children.Add(expander);
            container.Children.Add(waitingPanel);

            return container;
        }

        /// <summary>
        /// A null horizontalOptions or margin leaves the Label's default. The style itself is null
        /// if FindStyle finds nothing.
        /// </summary>
        private Label CreateLabel(string styleKey, LayoutOptions? horizontalOptions, Thickness? margin)
        {
            var label = new Label { Style = FindStyle(styleKey) };
            if (horizontalOptions.HasValue)
                label.HorizontalOptions = horizontalOptions.Value;
            if (margin.HasValue)
                label.Margin = margin.Value;
            return label;
        }

        private Style FindStyle(string key)
        {
            // When the page has the key, its value is returned even if it is not a Style. In that
            // case "as" yields null, and the application resources are never checked.
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value as Style;
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
                return value as Style;
            return null;
        }

        /// <summary>
        /// Each key gets a new extension. ProvideValue is called with a null service provider, and
        /// its result is used directly as the binding.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            var extension = new TranslateExtension { Text = key };
            return extension.ProvideValue(null);
        }

        private static Span CreateTranslatedSpan(string key)
        {
            var span = new Span();
            // Binding Span.TextProperty, rather than setting fixed text, lets the span take the
            // translated value that the extension supplies.
            span.SetBinding(Span.TextProperty, Translate(key));
            return span;
        }

        private static Span CreateBoundSpan(string path, string stringFormat)
        {
            var span = new Span();
            // The path has no source, so it resolves against the binding context of the label that
            // owns the FormattedText.
            span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
            return span;
        }
    }
}
