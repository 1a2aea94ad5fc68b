/*
 * Builds in code the view for one billing-detail row: a vertical stack with a title line reading
 * roughly "n. From start To end", then a horizontal row with a duration on the left and a total on
 * the right. Each piece of text is a span, either bound to a property of the row's binding context
 * or bound to a translated word. Styles are found by key, first in the resources of the elements
 * in parentValues and then in the application resources. parentValues has to be set before
 * LoadDataTemplate runs, or only application resources are searched.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class PaymentForStationPage : global::Xamarin.Forms.ContentPage
    {
        private sealed partial class StopTemplate
        {
            internal sealed partial class BillingDetailTemplate
            {
                /// <summary>
                /// Elements whose resources FindStyle searches, in array order; a null array skips
                /// straight to application resources.
                /// </summary>
                internal object[] parentValues;

                /// <summary>
                /// Creates a new view tree on each call, so every row gets its own labels and
                /// bindings.
                /// </summary>
                internal object LoadDataTemplate()
                {
                    var itemLayout = new StackLayout
                    {
                        Margin = new Thickness(0, 10, 0, 0),
                        HeightRequest = 60d,
                        VerticalOptions = LayoutOptions.Center
                    };

                    var titleText = new FormattedString();
                    titleText.Spans.Add(BoundSpan("DisplayOrder", null));
                    titleText.Spans.Add(new Span { Text = "." });
                    titleText.Spans.Add(new Span { Text = " " });
                    titleText.Spans.Add(TranslatedSpan("From"));
                    titleText.Spans.Add(new Span { Text = " " });
                    // The escaped colons in the format are literal separators, so a time of
                    // 14:05:09 shows as "14:05:09".
                    titleText.Spans.Add(BoundSpan("StartedOn", "{0:HH\\:mm\\:ss}"));
                    titleText.Spans.Add(new Span { Text = " " });
                    titleText.Spans.Add(TranslatedSpan("To"));
                    titleText.Spans.Add(new Span { Text = " " });
                    titleText.Spans.Add(BoundSpan("EndedOn", "{0:HH\\:mm\\:ss}"));

                    var titleLabel = new Label
                    {
                        Style = FindStyle("lightLabel"),
                        HorizontalOptions = LayoutOptions.Start,
                        FormattedText = titleText
                    };
                    itemLayout.Children.Add(titleLabel);

                    var detailLayout = new StackLayout
                    {
                        Orientation = StackOrientation.Horizontal,
                        Margin = new Thickness(0, 8, 0, 0)
                    };

                    var durationText = new FormattedString();
                    // Duration is bound three times, each with its own format, so the hour, minute
                    // and second parts can each be followed by a translated unit word.
                    durationText.Spans.Add(BoundSpan("Duration", "{0:hh}"));
                    durationText.Spans.Add(new Span { Text = " " });
                    durationText.Spans.Add(TranslatedSpan("hour"));
                    durationText.Spans.Add(new Span { Text = " " });
                    durationText.Spans.Add(BoundSpan("Duration", "{0:mm}"));
                    durationText.Spans.Add(new Span { Text = " " });
                    durationText.Spans.Add(TranslatedSpan("minute"));
                    durationText.Spans.Add(new Span { Text = " " });
                    durationText.Spans.Add(BoundSpan("Duration", "{0:ss}"));
                    durationText.Spans.Add(new Span { Text = " " });
                    durationText.Spans.Add(TranslatedSpan("second"));

                    var durationLabel = new Label
                    {
                        Style = FindStyle("normalLabel"),
                        HorizontalOptions = LayoutOptions.Start,
                        Margin = new Thickness(10, 0, 0, 0),
                        FormattedText = durationText
                    };
                    detailLayout.Children.Add(durationLabel);

                    var totalLabel = new Label();
                    // N0 shows no decimals and uses the current culture's digit grouping, so
                    // 125000 shows as "125,000 VNĐ" under an English culture.
                    totalLabel.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
                    totalLabel.Style = FindStyle("normalLabel");
                    // EndAndExpand lets this label take the remaining width and sit at the right
                    // edge, opposite the duration.
                    totalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                    detailLayout.Children.Add(totalLabel);

                    itemLayout.Children.Add(detailLayout);
                    return itemLayout;
                }

                /// <summary>
                /// Returns the first match. If a match under the key is not a Style, the search
                /// stops there and the result is null.
                /// </summary>
                private Style FindStyle(string key)
                {
                    if (parentValues != null)
                    {
                        foreach (var parent in parentValues)
                        {
                            if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out var value))
                                return value as Style;
                        }
                    }
                    // Used only when no parent element holds the key; null is returned when the
                    // application has no such resource either.
                    if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out var appValue))
                        return appValue as Style;
                    return null;
                }

                /// <summary>
                /// A null stringFormat leaves the value unformatted, as with DisplayOrder.
                /// </summary>
                private static Span BoundSpan(string path, string stringFormat)
                {
                    var span = new Span();
                    span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                    return span;
                }

                private static Span TranslatedSpan(string text)
                {
                    var span = new Span();
                    var translate = new TranslateExtension { Text = text };
                    // The extension's provided value is used as the span's text binding, with no
                    // service provider passed in.
                    span.SetBinding(Span.TextProperty, translate.ProvideValue(null));
                    return span;
                }
            }
        }
    }
}
