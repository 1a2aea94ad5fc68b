/*
 * Builds the row layout for one billing detail item of an hourly payment, entirely in code.
 * LoadDataTemplate stacks two horizontal rows. The first holds the item's order number and its
 * start and end times. The second holds the duration and the item total. Values come from bindings
 * against the item's binding context, and the fixed words come from translated bindings. The
 * static helpers supply the styled labels, the bound spans and the translation bindings, and every
 * call creates a new layout tree.
 */
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class PaymentForHourPage : ContentPage
    {
        private sealed partial class BillingDetailTemplate
        {
            internal object LoadDataTemplate()
            {
                var itemLayout = new StackLayout();
                itemLayout.Margin = new Thickness(0, 15);

                var timeLayout = new StackLayout();
                timeLayout.Orientation = StackOrientation.Horizontal;

                // All first-row labels share the "lightLabel" style via CreateLabel, so they line
                // up left-aligned with no spacing of their own.
                var orderLabel = CreateLabel("lightLabel");
                orderLabel.SetBinding(Label.TextProperty, new Binding("DisplayOrder"));
                timeLayout.Children.Add(orderLabel);

                // Literal text placed after the bound order, so an order of 3 reads "3. ".
                var separatorLabel = CreateLabel("lightLabel");
                separatorLabel.Text = ". ";
                timeLayout.Children.Add(separatorLabel);

                var fromLabel = CreateLabel("lightLabel");
                fromLabel.SetBinding(Label.TextProperty, Translate("From"));
                timeLayout.Children.Add(fromLabel);

                var startedOnLabel = CreateLabel("lightLabel");
                // HH is the 24-hour clock and any date part is dropped, so a start at 2:05:09 PM
                // shows as "14:05:09".
                startedOnLabel.SetBinding(Label.TextProperty, new Binding("StartedOn", stringFormat: "{0:HH:mm:ss}"));
                timeLayout.Children.Add(startedOnLabel);

                var toLabel = CreateLabel("lightLabel");
                toLabel.SetBinding(Label.TextProperty, Translate("To"));
                timeLayout.Children.Add(toLabel);

                var endedOnLabel = CreateLabel("lightLabel");
                endedOnLabel.SetBinding(Label.TextProperty, new Binding("EndedOn", stringFormat: "{0:HH:mm:ss}"));
                timeLayout.Children.Add(endedOnLabel);

                itemLayout.Children.Add(timeLayout);

                var totalLayout = new StackLayout();
                totalLayout.Orientation = StackOrientation.Horizontal;

                var durationLabel = new Label();
                // The 10-unit left margin indents the duration relative to the time row above.
                durationLabel.SetDynamicResource(VisualElement.StyleProperty, "regularLabel");
                durationLabel.HorizontalOptions = LayoutOptions.Start;
                durationLabel.Margin = new Thickness(10, 0, 0, 0);

                var durationText = new FormattedString();
                // The same Duration value is bound three times with different specifiers, so
                // hours, minutes and seconds each land in their own span. Each is followed by a
                // space and a translated unit word.
                durationText.Spans.Add(CreateBoundSpan(new Binding("Duration", stringFormat: "{0:hh}")));
                durationText.Spans.Add(new Span { Text = " " });
                durationText.Spans.Add(CreateBoundSpan(Translate("hour")));
                durationText.Spans.Add(new Span { Text = " " });
                durationText.Spans.Add(CreateBoundSpan(new Binding("Duration", stringFormat: "{0:mm}")));
                durationText.Spans.Add(new Span { Text = " " });
                durationText.Spans.Add(CreateBoundSpan(Translate("minute")));
                durationText.Spans.Add(new Span { Text = " " });
                durationText.Spans.Add(CreateBoundSpan(new Binding("Duration", stringFormat: "{0:ss}")));
                durationText.Spans.Add(new Span { Text = " " });
                durationText.Spans.Add(CreateBoundSpan(Translate("second")));
                durationLabel.FormattedText = durationText;
                totalLayout.Children.Add(durationLabel);

                var itemTotalLabel = new Label();
                // N0 adds group separators and no decimals, so 150000 renders as "150,000 VNĐ"
                // under a culture that groups with commas.
                itemTotalLabel.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
                itemTotalLabel.SetDynamicResource(VisualElement.StyleProperty, "regularLabel");
                // EndAndExpand takes the remaining row width and pushes the total to the right
                // edge, opposite the duration.
                itemTotalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                totalLayout.Children.Add(itemTotalLabel);

                itemLayout.Children.Add(totalLayout);
                return itemLayout;
            }

            private static Label CreateLabel(string styleKey)
            {
                var label = new Label();
                // A dynamic resource rather than a fixed style means the label picks up changes if
                // the style key's resource is replaced at runtime.
                label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
                label.HorizontalOptions = LayoutOptions.Start;
                label.Margin = new Thickness(0, 0, 0, 0);
                return label;
            }

            private static Span CreateBoundSpan(BindingBase binding)
            {
                var span = new Span();
                // Binding the Text of a Span lets one FormattedString mix bound values with the
                // literal space spans.
                span.SetBinding(Span.TextProperty, binding);
                return span;
            }

            private static BindingBase Translate(string text)
            {
                IMarkupExtension<BindingBase> extension = new TranslateExtension { Text = text };
                // ProvideValue is called with no service provider, and the resulting binding is
                // used as the label's or span's text.
                return extension.ProvideValue(null);
            }
        }
    }
}
