/*
 * Builds, in code, the per-item view for a station payment page whose binding context is a
 * PaymentDetailViewModel. The page constructor loads its XAML and then sets the model.
 * StopTemplate.LoadDataTemplate creates a fresh element tree on each call and returns it as
 * object, so it can serve as a DataTemplate factory, which is how BillingDetailTemplate is used
 * below. Each tree holds a stop section and a waiting section, and the item's IsWaiting value
 * decides which one shows. Relative binding paths resolve against the item the template is applied
 * to, and small static helpers create the styled labels, translated bindings and spans.
 */
using TORTATEC.CustomerApp.Converter;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class PaymentForStationPage : ContentPage
    {
        public PaymentForStationPage(PaymentDetailViewModel model)
        {
            // InitializeComponent must run first so that the XAML-defined elements exist; setting
            // BindingContext afterwards lets their bindings resolve against the model.
            InitializeComponent();
            BindingContext = model;
        }

        private sealed partial class StopTemplate
        {
            /// <summary>
            /// Each call returns a new root layout and shares nothing with earlier calls except the
            /// static helpers, so every templated item gets its own controls and bindings.
            /// </summary>
            internal object LoadDataTemplate()
            {
                // Thickness(0, 15) puts 15 units above and below each item and none at the sides.
                var root = new StackLayout { Margin = new Thickness(0, 15) };

                var stopSection = new StackLayout();
                // This section's visibility goes through ReverseBooleanConverter on IsWaiting,
                // while the waiting section below binds IsWaiting directly.
                stopSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsWaiting", converter: new ReverseBooleanConverter()));

                var stopHeader = new StackLayout { Orientation = StackOrientation.Horizontal };

                // The header row sets the translated word, the item's DisplayOrder and a literal
                // colon side by side, so an item with DisplayOrder 2 reads as the word, then 2,
                // then the colon.
                var stopsLabel = StyledLabel("headerLabel");
                stopsLabel.SetBinding(Label.TextProperty, Translate("Stops"));
                stopsLabel.HorizontalOptions = LayoutOptions.Start;
                stopsLabel.Margin = new Thickness(0, 0, 0, 0);
                stopHeader.Children.Add(stopsLabel);

                var stopOrderLabel = StyledLabel("headerLabel");
                stopOrderLabel.SetBinding(Label.TextProperty, "DisplayOrder");
                stopOrderLabel.HorizontalOptions = LayoutOptions.Start;
                stopOrderLabel.Margin = new Thickness(0, 0, 0, 0);
                stopHeader.Children.Add(stopOrderLabel);

                var stopColonLabel = StyledLabel("headerLabel");
                stopColonLabel.Text = ":";
                stopColonLabel.HorizontalOptions = LayoutOptions.Start;
                stopColonLabel.Margin = new Thickness(0, 0, 0, 0);
                stopHeader.Children.Add(stopColonLabel);

                stopSection.Children.Add(stopHeader);

                var addressLabel = StyledLabel("lightLabel");
                addressLabel.SetBinding(Label.TextProperty, "Address");
                addressLabel.Margin = new Thickness(10, 0, 0, 0);
                stopSection.Children.Add(addressLabel);

                var stopFooter = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(10, 0, 0, 0)
                };

                var endedOnLabel = StyledLabel("normalLabel");
                // The backslashes escape the colons, so they print as literal characters rather
                // than as the culture's time separator; the same EndedOn value is written once as
                // day/month/year and once as a 24-hour time.
                endedOnLabel.SetBinding(Label.TextProperty, new Binding("EndedOn", stringFormat: "{0:dd/MM/yyyy} {0:HH\\:mm\\:ss}"));
                endedOnLabel.HorizontalOptions = LayoutOptions.Start;
                endedOnLabel.Margin = new Thickness(0, 0, 0, 0);
                stopFooter.Children.Add(endedOnLabel);

                var stopTotalLabel = StyledLabel("normalLabel");
                // N0 groups thousands and shows no decimals before the fixed currency suffix, so
                // 125000 under an English culture shows as 125,000 VNĐ; the group separator
                // follows the current culture.
                stopTotalLabel.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
                // EndAndExpand takes up the remaining row width, which pushes the total to the
                // right edge while the date stays at the start.
                stopTotalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                stopFooter.Children.Add(stopTotalLabel);

                stopSection.Children.Add(stopFooter);
                root.Children.Add(stopSection);

                // This section repeats the header pattern with the translated WaitingTime word,
                // then adds the period, the duration with its total, and an expandable detail
                // list.
                var waitingSection = new StackLayout();
                waitingSection.SetBinding(VisualElement.IsVisibleProperty, "IsWaiting");

                var waitingHeader = new StackLayout { Orientation = StackOrientation.Horizontal };

                var waitingTimeLabel = StyledLabel("headerLabel");
                waitingTimeLabel.SetBinding(Label.TextProperty, Translate("WaitingTime"));
                waitingTimeLabel.HorizontalOptions = LayoutOptions.Start;
                waitingTimeLabel.Margin = new Thickness(0, 0, 0, 0);
                waitingHeader.Children.Add(waitingTimeLabel);

                var waitingOrderLabel = StyledLabel("headerLabel");
                waitingOrderLabel.SetBinding(Label.TextProperty, "DisplayOrder");
                waitingOrderLabel.HorizontalOptions = LayoutOptions.Start;
                waitingOrderLabel.Margin = new Thickness(0, 0, 0, 0);
                waitingHeader.Children.Add(waitingOrderLabel);

                var waitingColonLabel = StyledLabel("headerLabel");
                waitingColonLabel.Text = ":";
                waitingColonLabel.HorizontalOptions = LayoutOptions.Start;
                waitingColonLabel.Margin = new Thickness(0, 0, 0, 0);
                waitingHeader.Children.Add(waitingColonLabel);

                waitingSection.Children.Add(waitingHeader);

                var periodLabel = StyledLabel("lightLabel");
                periodLabel.HorizontalOptions = LayoutOptions.Start;
                periodLabel.Margin = new Thickness(5, 0, 0, 0);
                // The period is one label built from spans, so translated words and bound times
                // share a single line; the blank spans supply the spaces between the From word,
                // the StartedOn time, the To word and the EndedOn time.
                var period = new FormattedString();
                period.Spans.Add(TranslatedSpan("From"));
                period.Spans.Add(new Span { Text = " " });
                period.Spans.Add(BoundSpan("StartedOn", "{0:HH\\:mm\\:ss}"));
                period.Spans.Add(new Span { Text = " " });
                period.Spans.Add(TranslatedSpan("To"));
                period.Spans.Add(new Span { Text = " " });
                period.Spans.Add(BoundSpan("EndedOn", "{0:HH\\:mm\\:ss}"));
                periodLabel.FormattedText = period;
                waitingSection.Children.Add(periodLabel);

                var durationRow = new StackLayout { Orientation = StackOrientation.Horizontal };

                var durationLabel = StyledLabel("normalLabel");
                durationLabel.HorizontalOptions = LayoutOptions.Start;
                durationLabel.Margin = new Thickness(10, 0, 0, 0);
                // Each bound span formats the same Duration value with a single custom specifier,
                // so hours, minutes and seconds appear as separate two-digit numbers, each
                // followed by its translated unit word.
                var duration = new FormattedString();
                duration.Spans.Add(BoundSpan("Duration", "{0:hh}"));
                duration.Spans.Add(new Span { Text = " " });
                duration.Spans.Add(TranslatedSpan("hour"));
                duration.Spans.Add(new Span { Text = " " });
                duration.Spans.Add(BoundSpan("Duration", "{0:mm}"));
                duration.Spans.Add(new Span { Text = " " });
                duration.Spans.Add(TranslatedSpan("minute"));
                duration.Spans.Add(new Span { Text = " " });
                duration.Spans.Add(BoundSpan("Duration", "{0:ss}"));
                duration.Spans.Add(new Span { Text = " " });
                duration.Spans.Add(TranslatedSpan("second"));
                durationLabel.FormattedText = duration;
                durationRow.Children.Add(durationLabel);

                var waitingTotalLabel = StyledLabel("normalLabel");
                waitingTotalLabel.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
                waitingTotalLabel.HorizontalOptions = LayoutOptions.EndAndExpand;
                durationRow.Children.Add(waitingTotalLabel);

                waitingSection.Children.Add(durationRow);

                // The expander always shows detailHeader and reveals detailContent only while
                // expanded.
                var expander = new Expander
                {
                    StyleId = "expander",
                    MinimumHeightRequest = 0d
                };

                var detailHeader = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Margin = new Thickness(0, 10, 0, 0)
                };

                var detailTitleLabel = StyledLabel("headerLabel");
                detailTitleLabel.SetBinding(Label.TextProperty, Translate("WaitingTimeDetail"));
                // Gray overrides the text colour of the headerLabel style on these three labels
                // only, because a value set locally takes precedence over a style setter.
                detailTitleLabel.TextColor = Color.Gray;
                detailTitleLabel.HorizontalOptions = LayoutOptions.Start;
                detailTitleLabel.Margin = new Thickness(10, 0, 0, 0);
                detailHeader.Children.Add(detailTitleLabel);

                var detailOrderLabel = StyledLabel("headerLabel");
                detailOrderLabel.SetBinding(Label.TextProperty, "DisplayOrder");
                detailOrderLabel.TextColor = Color.Gray;
                detailOrderLabel.HorizontalOptions = LayoutOptions.Start;
                detailOrderLabel.Margin = new Thickness(0, 0, 0, 0);
                detailHeader.Children.Add(detailOrderLabel);

                var detailColonLabel = StyledLabel("headerLabel");
                detailColonLabel.Text = ":";
                detailColonLabel.TextColor = Color.Gray;
                detailColonLabel.HorizontalOptions = LayoutOptions.Start;
                detailColonLabel.Margin = new Thickness(0, 0, 0, 0);
                detailHeader.Children.Add(detailColonLabel);

                var arrowImage = new Image
                {
                    Source = "arrow_down_black.png",
                    HeightRequest = 20d,
                    HorizontalOptions = LayoutOptions.EndAndExpand
                };
                // The trigger binds to the expander instance rather than to the item. While
                // IsExpanded matches, it sets the arrow's rotation to 180 degrees; when it stops
                // matching, the setter's value is removed and the arrow returns to its earlier
                // rotation.
                var rotateTrigger = new DataTrigger(typeof(Image))
                {
                    Binding = new Binding("IsExpanded", source: expander),
                    Value = "True"
                };
                rotateTrigger.Setters.Add(new Setter { Property = VisualElement.RotationProperty, Value = 180d });
                arrowImage.Triggers.Add(rotateTrigger);
                detailHeader.Children.Add(arrowImage);

                expander.Header = detailHeader;

                var detailList = new StackLayout();
                // ItemBillingDetailModels is read from the current item, and BindableLayout adds
                // one child for each element of that collection.
                detailList.SetBinding(BindableLayout.ItemsSourceProperty, "ItemBillingDetailModels");
                // A single BillingDetailTemplate instance is created here, and its
                // LoadDataTemplate method becomes the factory the DataTemplate calls to build each
                // child's view.
                BindableLayout.SetItemTemplate(detailList, new DataTemplate(new BillingDetailTemplate().LoadDataTemplate));

                var detailContent = new StackLayout();
                detailContent.Children.Add(detailList);
                expander.Content = detailContent;

                waitingSection.Children.Add(expander);
                root.Children.Add(waitingSection);
                return root;
            }

            /// <summary>
            /// A dynamic resource is used instead of a fixed style, so the style is looked up by
            /// key in the resource tree and applied again if that resource is later replaced.
            /// </summary>
            private static Label StyledLabel(string styleKey)
            {
                var label = new Label();
                label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
                return label;
            }

            /// <summary>
            /// This passes a null service provider to the TranslateExtension and returns the
            /// binding it provides, which the callers attach to a Text property.
            /// </summary>
            private static BindingBase Translate(string text)
            {
                return new TranslateExtension { Text = text }.ProvideValue(null);
            }

            private static Span TranslatedSpan(string text)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, Translate(text));
                return span;
            }

            /// <summary>
            /// The span's text is bound to path on the inherited binding context, and stringFormat
            /// is applied to the value.
            /// </summary>
            private static Span BoundSpan(string path, string stringFormat)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, new Binding(path, stringFormat: stringFormat));
                return span;
            }
        }
    }
}
