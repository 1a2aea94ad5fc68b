using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.Account.Payment;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace TORTATEC.CustomerApp.View.MainHome.Home.Payment
{
    public partial class PaymentForHourPage : ContentPage
    {
        #region Nested type: dt

        private sealed partial class dt
        {
            internal object LoadDataTemplate()
            {
                var StackLayout3 = new StackLayout();
                StackLayout3.Margin = new Thickness(0, 15);

                var StackLayout = new StackLayout();
                StackLayout.Orientation = StackOrientation.Horizontal;

                var Label = CreateLabel("lightLabel");
                Label.SetBinding(Label.TextProperty, new Binding("DisplayOrder"));
                StackLayout.Children.Add(Label);

                var Label1 = CreateLabel("lightLabel");
                Label1.Text = ". ";
                StackLayout.Children.Add(Label1);

                var Label2 = CreateLabel("lightLabel");
                Label2.SetBinding(Label.TextProperty, Translate("From"));
                StackLayout.Children.Add(Label2);

                var Label3 = CreateLabel("lightLabel");
                Label3.SetBinding(Label.TextProperty, new Binding("StartedOn", stringFormat: "{0:HH:mm:ss}"));
                StackLayout.Children.Add(Label3);

                var Label4 = CreateLabel("lightLabel");
                Label4.SetBinding(Label.TextProperty, Translate("To"));
                StackLayout.Children.Add(Label4);

                var Label5 = CreateLabel("lightLabel");
                Label5.SetBinding(Label.TextProperty, new Binding("EndedOn", stringFormat: "{0:HH:mm:ss}"));
                StackLayout.Children.Add(Label5);

                StackLayout3.Children.Add(StackLayout);

                var StackLayout2 = new StackLayout();
                StackLayout2.Orientation = StackOrientation.Horizontal;

                var Label6 = new Label();
                Label6.SetDynamicResource(VisualElement.StyleProperty, "regularLabel");
                Label6.HorizontalOptions = LayoutOptions.Start;
                Label6.Margin = new Thickness(10, 0, 0, 0);

                var FormattedString = new FormattedString();
                FormattedString.Spans.Add(CreateBoundSpan(new Binding("Duration", stringFormat: "{0:hh}")));
                FormattedString.Spans.Add(new Span { Text = " " });
                FormattedString.Spans.Add(CreateBoundSpan(Translate("hour")));
                FormattedString.Spans.Add(new Span { Text = " " });
                FormattedString.Spans.Add(CreateBoundSpan(new Binding("Duration", stringFormat: "{0:mm}")));
                FormattedString.Spans.Add(new Span { Text = " " });
                FormattedString.Spans.Add(CreateBoundSpan(Translate("minute")));
                FormattedString.Spans.Add(new Span { Text = " " });
                FormattedString.Spans.Add(CreateBoundSpan(new Binding("Duration", stringFormat: "{0:ss}")));
                FormattedString.Spans.Add(new Span { Text = " " });
                FormattedString.Spans.Add(CreateBoundSpan(Translate("second")));
                Label6.FormattedText = FormattedString;
                StackLayout2.Children.Add(Label6);

                var Label7 = new Label();
                Label7.SetBinding(Label.TextProperty, new Binding("ItemTotal", stringFormat: "{0:N0} VNĐ"));
                Label7.SetDynamicResource(VisualElement.StyleProperty, "regularLabel");
                Label7.HorizontalOptions = LayoutOptions.EndAndExpand;
                StackLayout2.Children.Add(Label7);

                StackLayout3.Children.Add(StackLayout2);
                return StackLayout3;
            }

            private static Label CreateLabel(string styleKey)
            {
                var label = new Label();
                label.SetDynamicResource(VisualElement.StyleProperty, styleKey);
                label.HorizontalOptions = LayoutOptions.Start;
                label.Margin = new Thickness(0, 0, 0, 0);
                return label;
            }

            private static Span CreateBoundSpan(BindingBase binding)
            {
                var span = new Span();
                span.SetBinding(Span.TextProperty, binding);
                return span;
            }

            private static BindingBase Translate(string text)
            {
                IMarkupExtension<BindingBase> extension = new TranslateExtension { Text = text };
                return extension.ProvideValue(null);
            }
        }

        #endregion
    }
}
