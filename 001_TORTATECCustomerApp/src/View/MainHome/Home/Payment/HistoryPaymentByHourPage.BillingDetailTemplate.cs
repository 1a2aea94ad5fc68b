/*
 * Builds in code the visual tree for one entry of the hourly payment history, laid out as two
 * horizontal rows in a vertical stack. The first row shows the entry's order number, then its
 * start and end times between translated "From" and "To" words. The second row shows the duration
 * split into hours, minutes and seconds with translated unit words, and the item total
 * right-aligned. Small static helpers create the styled labels, the bound spans and the translated
 * bindings, and each call to LoadDataTemplate returns a new tree.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class HistoryPaymentByHourPage : ContentPage
    {
        private sealed partial class BillingDetailTemplate
        {
            internal object LoadDataTemplate()
            {
                // The 15-unit top and bottom margin spaces consecutive entries apart.
                var itemLayout = new StackLayout { Margin = new Thickness(0.0, 15.0) };

                var timeLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var orderLabel = CreateLightLabel();
                // Bindings without an explicit source resolve against the binding context the row
                // receives.
                orderLabel.SetBinding(Label.TextProperty, new Binding("DisplayOrder"));
                timeLayout.Children.Add(orderLabel);

                var separatorLabel = CreateLightLabel();
                separatorLabel.Text = ". ";
                timeLayout.Children.Add(separatorLabel);

                var fromLabel = CreateLightLabel();
                fromLabel.SetBinding(Label.TextProperty, Translate("From"));
                timeLayout.Children.Add(fromLabel);

                var startedOnLabel = CreateLightLabel();
                // HH is the 24-hour clock, so a time is shown as 14:05:09 rather than 02:05:09.
                startedOnLabel.SetBinding(Label.TextProperty, new Binding("StartedOn", stringFormat: "{0:HH:mm:ss}"));
                timeLayout.Children.Add(startedOnLabel);

                var toLabel = CreateLightLabel();
                toLabel.SetBinding(Label.TextProperty, Translate("To"));
                timeLayout.Children.Add(toLabel);

                var endedOnLabel = CreateLightLabel();
                endedOnLabel.SetBinding(Label.TextProperty, new Binding("EndedOn", stringFormat: "{0:HH:mm:ss}"));
                timeLayout.Children.Add(endedOnLabel);

                itemLayout.Children.Add(timeLayout);

                var totalLayout = new StackLayout { Orientation = StackOrientation.Horizontal };

                var durationText = new FormattedString();
                // The same Duration value is bound three times, and each span pulls out one
                // component through its own format string. Literal space spans and translated unit
                // words sit between them.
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

                var durationLabel = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(10.0, 0.0, 0.0, 0.0)
                };
                // A dynamic resource keeps the style linked to its key, so replacing the
                // "regularLabel" resource restyles rows that already exist.
                durationLabel.SetDynamicResource(VisualElement.StyleProperty, "regularLabel");
                durationLabel.FormattedText = durationText;
                totalLayout.Children.Add(durationLabel);

                // EndAndExpand takes the leftover width and pushes the total to the right edge of
                // the row.
                var itemTotalLabel = new Label { HorizontalOptions = LayoutOptions.EndAndExpand };
                itemTotalLabel.SetDynamicResource(VisualElement.StyleProperty, "regularLabel");
                // N0 shows no decimals and adds culture-dependent group separators, so under en-US
                // 150000 appears as "150,000 VNĐ".
                itemTotalLabel.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
                totalLayout.Children.Add(itemTotalLabel);

                itemLayout.Children.Add(totalLayout);
                return itemLayout;
            }

            /// <summary>
            /// Factory for the start-aligned, "lightLabel"-styled labels that make up the first
            /// row.
            /// </summary>
            private static Label CreateLightLabel()
            {
                var label = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    Margin = new Thickness(0.0)
                };
                label.SetDynamicResource(VisualElement.StyleProperty, "lightLabel");
                return label;
            }

            /// <summary>
            /// Wrapping a binding in a span lets bound and literal text mix inside one label's
            /// FormattedText.
            /// </summary>
            private static Span CreateBoundSpan(BindingBase binding)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, binding);
                return span;
            }

            /// <summary>
            /// Calls the TranslateExtension markup extension directly from code with a null service
            /// provider. The binding it returns is attached like any other binding.
            /// </summary>
            private static BindingBase Translate(string text)
            {
                var translateExtension = new TranslateExtension { Text = text };
                return translateExtension.ProvideValue(null);
            }
        }
    }
}
