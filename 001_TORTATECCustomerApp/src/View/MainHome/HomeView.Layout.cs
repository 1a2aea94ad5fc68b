/*
 * Builds the whole home screen in code: a header, a scrolling body of score, booking, service and
 * news tiles with language choices, and a hidden current-order panel. Every control binds to one
 * HomeViewModel set as BindingContext, and each tap goes to a named handler. Tile and Translate
 * are helpers used throughout the build.
 */
using TORTATEC.CustomerApp.Converter;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Services;
using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.ViewModel.MainHome;
using Syncfusion.XForms.Border;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.PancakeView;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    public partial class HomeView : ContentView
    {

        #region Fields
        private HomeViewModel viewModel;
        private Label vieTxt;
        private Label engTxt;
        /// <summary>
        /// Starts hidden and spans all three grid rows, so it sits over the bottom of the screen.
        /// </summary>
        private PancakeView orderPanel;
        private Label serviceLabel;
        private Label statusLabel;
        #endregion

        #region Layout
        private void InitializeComponent()
        {
            viewModel = new HomeViewModel();
            var reverseBool = new ReverseBooleanConverter();

            // styles
            var menuLabel = new Style(typeof(Label));
            menuLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            menuLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            menuLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "PoppinsRegular" });
            menuLabel.Setters.Add(new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Center });
            menuLabel.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });

            var headerLabel = new Style(typeof(Label));
            headerLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = new Xamarin.Forms.Internals.DynamicResource("HeaderLabel") });
            headerLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 17d });
            headerLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "PoppinsSemiBold" });
            headerLabel.Setters.Add(new Setter { Property = Label.MarginProperty, Value = new Thickness(10) });

            Resources = new ResourceDictionary
            {
                { "menuLabel", menuLabel },
                { "headerLabel", headerLabel },
                { "ReverseBool", reverseBool }
            };

            BackgroundColor = Color.White;
            BindingContext = viewModel;

            // header
            var welcomeLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 15,
                FontFamily = "PoppinsBold"
            };
            welcomeLabel.SetBinding(Label.TextProperty, Translate("Welcome"));

            var userNameLabel = new Label
            {
                TextColor = Color.White,
                FontSize = 18,
                FontFamily = "PoppinsRegular"
            };
            userNameLabel.SetBinding(Label.TextProperty, "UserName");
            userNameLabel.SetBinding(VisualElement.IsVisibleProperty, "IsUserLogin");

            var loginButton = new Button
            {
                FontFamily = "PoppinsSemiBold",
                FontSize = 14,
                CornerRadius = 5,
                TextColor = Color.White,
                BackgroundColor = (Color)Application.Current.Resources["ButtonColor"],
                BorderColor = Color.White,
                BorderWidth = 1,
                WidthRequest = 120,
                HeightRequest = 37
            };
            loginButton.SetBinding(Button.TextProperty, Translate("Login"));
            loginButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUserLogin", converter: reverseBool));
            loginButton.Clicked += LogIn_Clicked;

            var welcomeStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Children = { welcomeLabel, userNameLabel, loginButton }
            };
            Grid.SetColumn(welcomeStack, 1);

            var bellImage = new Image
            {
                Source = "bell.png",
                Aspect = Aspect.AspectFit,
                HeightRequest = 40,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(bellImage, 2);
            bellImage.SetBinding(VisualElement.IsVisibleProperty, "IsUserLogin");
            var bellTap = new TapGestureRecognizer();
            bellTap.Tapped += Noti_Clicked;
            bellImage.GestureRecognizers.Add(bellTap);

            var avatar = new AvatarView
            {
                HeightRequest = 45,
                WidthRequest = 45,
                IsClippedToBounds = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            avatar.SetBinding(AvatarView.SourceProperty, "UserAvar");
            var avatarTap = new TapGestureRecognizer();
            avatarTap.Tapped += FrameAvatar_Tapped;
            avatar.GestureRecognizers.Add(avatarTap);

            var connectionIndicator = new SfBorder
            {
                HeightRequest = 15,
                WidthRequest = 15,
                CornerRadius = new Thickness(7),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                BorderColor = Color.White,
                Margin = new Thickness(0, 0, 0, 3)
            };
            connectionIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsUserLogin");
            connectionIndicator.SetBinding(SfBorder.BackgroundColorProperty, "IndicatorColor");

            var avatarGrid = new Grid
            {
                Children = { avatar, connectionIndicator }
            };
            Grid.SetColumn(avatarGrid, 3);

            var headerGrid = new Grid
            {
                Margin = new Thickness(10, 7),
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                Children = { welcomeStack, bellImage, avatarGrid }
            };

            var header = new PancakeView
            {
                Content = headerGrid
            };
            header.SetDynamicResource(VisualElement.BackgroundColorProperty, "HeaderColor");

            // points
            var pointLabel = new Label
            {
                Style = menuLabel,
                Margin = new Thickness(10, 7, 0, 7),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            pointLabel.SetBinding(Label.TextProperty, Translate("Point"));

            var colonLabel = new Label
            {
                Text = ":",
                Style = menuLabel,
                Margin = new Thickness(0, 7, 0, 7),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            var scoreLabel = new Label
            {
                Style = headerLabel,
                Margin = new Thickness(0, 7),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            scoreLabel.SetBinding(Label.TextProperty, "Score");
            scoreLabel.SetBinding(Label.TextColorProperty, "ScoreTextColor");

            var scorePanel = new PancakeView
            {
                CornerRadius = 10,
                BackgroundColor = Color.FromHex("#FFFEEE"),
                Margin = new Thickness(0, 0, 4, 0),
                Border = new Border { Thickness = 2, Color = Color.Gray },
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Children = { pointLabel, colonLabel, scoreLabel }
                }
            };

            var scoreStack = new StackLayout
            {
                Children = { scorePanel }
            };
            Grid.SetColumn(scoreStack, 1);

            var scoreGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 50,
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = 130 },
                    new ColumnDefinition { Width = 150 }
                },
                Children = { scoreStack }
            };
            scoreGrid.SetBinding(VisualElement.IsVisibleProperty, "IsUserLogin");

            // booking
            var bookLabel = new Label
            {
                TextColor = Color.Black,
                BackgroundColor = Color.White,
                FontSize = 18,
                FontFamily = "PoppinsSemiBold",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(10, -15, 0, 0)
            };
            bookLabel.SetBinding(Label.TextProperty, Translate("BookYourTripNow"));
            var bookSpan = new Span();
            bookSpan.SetBinding(Span.TextProperty, Translate("BookYourTripNow"));
            bookLabel.FormattedText = new FormattedString
            {
                Spans =
                {
                    new Span { Text = "  " },
                    bookSpan,
                    new Span { Text = "  " }
                }
            };

            var bookGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { bookLabel }
            };

            var busLabel = new Label
            {
                Style = menuLabel
            };
            busLabel.SetBinding(Label.TextProperty, Translate("NorleVioElectricCar"));

            var busStack = new StackLayout
            {
                Margin = new Thickness(0, 5, 0, 15),
                Children =
                {
                    new Image
                    {
                        Source = "bus_elect.png",
                        Aspect = Aspect.AspectFit,
                        HeightRequest = 55,
                        VerticalOptions = LayoutOptions.Center
                    },
                    busLabel
                }
            };
            Grid.SetColumn(busStack, 1);
            var busTap = new TapGestureRecognizer();
            busTap.Tapped += BusRent_Tapped;
            busStack.GestureRecognizers.Add(busTap);

            var busGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = 150 },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children = { busStack }
            };

            var bookingBorder = new PancakeView
            {
                CornerRadius = 10,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0, 0, 4, 0),
                Border = new Border { Thickness = 3, Color = Color.Gray }
            };

            var bookingGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 50,
                Margin = new Thickness(10, 20, 5, 10),
                Children =
                {
                    bookingBorder,
                    new StackLayout { Children = { bookGrid, busGrid } }
                }
            };

            // services
            var routesLabel = new Label { Style = menuLabel };
            routesLabel.SetBinding(Label.TextProperty, Translate("FixedRouteTrip"));
            var carLabel = new Label { Style = menuLabel };
            carLabel.SetBinding(Label.TextProperty, Translate("TaxiByKilometer"));
            var tourLabel = new Label { Style = menuLabel };
            tourLabel.SetBinding(Label.TextProperty, Translate("TourTrip"));

            var servicesStack = new StackLayout
            {
                Children = { Tile(routesLabel, BusRoutes_Tapped), Tile(carLabel, CarService_Tapped), Tile(tourLabel, TourTrip_Tapped) }
            };

            // news
            var newsLabel = new Label { Style = headerLabel };
            newsLabel.SetBinding(Label.TextProperty, Translate("ExploreNews"));

            var newsStack = new StackLayout
            {
                Children =
                {
                    newsLabel,
                    Tile(new Label { Text = "Map 3D/360 - Khám phá TP.HCM như người bản địa", Style = menuLabel }, News0_Clicked),
                    Tile(new Label { Text = "Du lịch TP.HCM tăng trưởng vượt bậc, đạt mức cao nhất trong 5 năm qua", Style = menuLabel }, News1_Clicked),
                    Tile(new Label { Text = "Bò bía – món ăn hoài niệm tuổi thơ", Style = menuLabel }, News2_Clicked),
                    Tile(new Label { Text = "Đi đâu ăn ngon ở TP.HCM? Gọi ngay Tổng đài 1022-nhánh số 8", Style = menuLabel }, News3_Clicked)
                }
            };

            var bannerImage = new Image
            {
                Source = "MEX_BUGGY.png",
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start,
                BackgroundColor = Color.White,
                HeightRequest = 180
            };

            // language
            vieTxt = new Label
            {
                Text = "Tiếng Việt",
                Style = headerLabel,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Opacity = 0.15
            };
            var vieStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { vieTxt }
            };
            Grid.SetColumn(vieStack, 1);
            var vieTap = new TapGestureRecognizer();
            vieTap.Tapped += ButtonVN_Clicked;
            vieStack.GestureRecognizers.Add(vieTap);

            engTxt = new Label
            {
                Text = "English",
                Style = headerLabel,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                Opacity = 0.15
            };
            var engStack = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Children = { engTxt }
            };
            Grid.SetColumn(engStack, 2);
            var engTap = new TapGestureRecognizer();
            engTap.Tapped += ButtonEN_Clicked;
            engStack.GestureRecognizers.Add(engTap);

            var languageGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Auto }
                },
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                ColumnSpacing = 10,
                Margin = new Thickness(0, 20, 20, 0),
                Children = { vieStack, engStack }
            };

            var sloganLabel = new Label
            {
                Text = "Bring Comfort to Your Travel",
                FontSize = 18,
                FontFamily = "PoppinsSemiBold",
                TextColor = Color.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.StartAndExpand
            };

            var scrollView = new ScrollView
            {
                Background = new SolidColorBrush(Color.White),
                Content = new StackLayout
                {
                    Margin = new Thickness(0, 0, 0, 15),
                    HorizontalOptions = LayoutOptions.Center,
                    Children = { scoreGrid, bookingGrid, servicesStack, bannerImage, newsStack, languageGrid, sloganLabel }
                }
            };
            Grid.SetRow(scrollView, 1);
            scrollView.SetBinding(Grid.RowSpanProperty, "GridSpan");

            // current order
            serviceLabel = new Label
            {
                FontSize = 15,
                FontFamily = "PoppinsSemiBold"
            };
            serviceLabel.SetDynamicResource(Label.TextColorProperty, "HeaderColor");

            statusLabel = new Label
            {
                TextColor = Color.Black,
                FontSize = 13,
                FontFamily = "PoppinsRegular",
                MaxLines = 2
            };

            var orderStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 0,
                Children = { serviceLabel, statusLabel }
            };
            Grid.SetColumn(orderStack, 1);

            var orderGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                Children =
                {
                    new Image
                    {
                        Source = "buggy_car.png",
                        HeightRequest = 40,
                        WidthRequest = 40,
                        Margin = new Thickness(15, 5),
                        VerticalOptions = LayoutOptions.Center
                    },
                    orderStack
                }
            };

            orderPanel = new PancakeView
            {
                CornerRadius = new CornerRadius(25, 25, 0, 0),
                BackgroundColor = Color.White,
                HeightRequest = 70,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(3, 0),
                IsVisible = false,
                Border = new Border { Thickness = 1, Color = Color.LightGray },
                Shadow = new DropShadow { Color = Color.Gray },
                Content = orderGrid
            };
            Grid.SetRowSpan(orderPanel, 3);
            var orderTap = new TapGestureRecognizer();
            orderTap.Tapped += CurrentService_Tapped;
            orderPanel.GestureRecognizers.Add(orderTap);

            Content = new Grid
            {
                BackgroundColor = Color.White,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = 55 }
                },
                Children = { header, scrollView, orderPanel }
            };
        }

        /// <summary>
        /// Wraps a label in a rounded, bordered panel whose tap raises the given handler.
        /// </summary>
        private static PancakeView Tile(Label label, EventHandler tapped)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            var tile = new PancakeView
            {
                CornerRadius = 10,
                Margin = new Thickness(10, 5),
                Border = new Border { Thickness = 1, Color = Color.Gray },
                Content = label
            };
            tile.GestureRecognizers.Add(tap);
            return tile;
        }

        /// <summary>
        /// Turns a resource key into the binding TranslateExtension provides, used for every
        /// localized text here.
        /// </summary>
        private static BindingBase Translate(string key)
        {
            return new TranslateExtension { Text = key }.ProvideValue(null);
        }
        #endregion
    }
}
