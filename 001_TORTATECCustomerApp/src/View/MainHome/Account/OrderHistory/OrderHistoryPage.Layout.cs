/*
 * Builds the order history page in code: shared label styles and converters, a header with a back
 * button, and a single-select list of orders.
 */
using System;
using TORTATEC.CustomerApp.Converter;
using TORTATEC.CustomerApp.ViewModel.Account.OrderHistory;
using TORTATEC.CustomerApp.Utilities;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
	public partial class OrderHistoryPage : ContentPage
	{
		/// <summary>
		/// Created in InitializeComponent and set as the page's BindingContext, so the list's
		/// selected item binds to its SelectOrder.
		/// </summary>
		private OrderHistoryViewModel viewModel;
		private StackLayout informationForm;
		private CollectionView collectionView;

		private void InitializeComponent()
		{
			viewModel = new OrderHistoryViewModel();
			informationForm = new StackLayout();
			collectionView = new CollectionView();
			informationForm.StyleId = "informationForm";
			collectionView.StyleId = "collectionView";

			var resources = new ResourceDictionary();

			var headerLabel = new Style(typeof(Label));
			headerLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
			headerLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "PoppinsBold" });
			headerLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 14d });
			headerLabel.Setters.Add(new Setter { Property = Label.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
			resources.Add("headerLabel", headerLabel);

			var normalLabel = new Style(typeof(Label));
			normalLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
			normalLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "PoppinsRegular" });
			normalLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 13d });
			normalLabel.Setters.Add(new Setter { Property = Label.MarginProperty, Value = new Thickness(0, 0, 0, 0) });
			resources.Add("normalLabel", normalLabel);

			var endLabel = new Style(typeof(Label));
			endLabel.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.DeepSkyBlue });
			endLabel.Setters.Add(new Setter { Property = Label.FontFamilyProperty, Value = "PoppinsRegular" });
			endLabel.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 13d });
			endLabel.Setters.Add(new Setter { Property = Label.HorizontalOptionsProperty, Value = LayoutOptions.Center });
			endLabel.Setters.Add(new Setter { Property = Label.MarginProperty, Value = new Thickness(-60, 10, 0, -10) });
			resources.Add("endLabel", endLabel);

			resources.Add("OrderStatusToColor", new OrderStatusToColorConverter());
			resources.Add("OrderStatusEnumToString", new OrderStatusEnumToStringConverter());
			resources.Add("ServiceTypeEnumToString", new ServiceTypeEnumToStringConverter());
			resources.Add("PaymentTypeToColor", new PaymentTypeToColorConverter());
			resources.Add("PaymentTypeEnumToString", new PaymentTypeEnumToStringConverter());
			resources.Add("TicketIdToBoolean", new TicketIdToBooleanConverter());

			NavigationPage.SetHasNavigationBar(this, false);
			BackgroundColor = Color.WhiteSmoke;
			BindingContext = viewModel;
			Resources = resources;

			var scrollView = new ScrollView();

			informationForm.IsVisible = true;

			var headerGrid = new Grid();
			headerGrid.ColumnDefinitions = new ColumnDefinitionCollection
			{
				new ColumnDefinition { Width = 60 },
				new ColumnDefinition { Width = GridLength.Star },
				new ColumnDefinition { Width = 60 }
			};
			headerGrid.SetDynamicResource(VisualElement.BackgroundColorProperty, "HeaderColor");
			headerGrid.HeightRequest = 60;

			var backButton = new SfButton();
			backButton.SetValue(SfButton.BackgroundColorProperty, Color.Transparent);
			backButton.SetValue(Syncfusion.XForms.Border.SfBorder.BorderThicknessProperty, new Thickness(0));
			backButton.Clicked += BackButton_Clicked;

			var backImage = new Image();
			backImage.Source = "back.png";
			backImage.Aspect = Aspect.AspectFit;
			backImage.HeightRequest = 30;
			backImage.VerticalOptions = LayoutOptions.Center;
			backButton.SetValue(SfButton.ContentProperty, backImage);
			headerGrid.Children.Add(backButton);

			var titleLabel = new Label();
			Grid.SetColumn(titleLabel, 1);
			var titleText = new TranslateExtension();
			titleText.Text = "History";
			titleLabel.SetBinding(Label.TextProperty, titleText.ProvideValue(null));
			titleLabel.HorizontalOptions = LayoutOptions.Fill;
			titleLabel.VerticalOptions = LayoutOptions.Center;
			titleLabel.TextColor = Color.White;
			titleLabel.FontFamily = "PoppinsBold";
			titleLabel.FontSize = 18;
			titleLabel.HorizontalTextAlignment = TextAlignment.Center;
			headerGrid.Children.Add(titleLabel);
			informationForm.Children.Add(headerGrid);

			collectionView.ItemSizingStrategy = ItemSizingStrategy.MeasureAllItems;
			collectionView.Margin = new Thickness(10, 5);
			collectionView.SelectionMode = SelectionMode.Single;
			collectionView.SetBinding(SelectableItemsView.SelectedItemProperty, "SelectOrder");
			collectionView.SelectionChanged += Detail_Clicked;

			var orderTemplate = new DataTemplate();
			((IDataTemplate)orderTemplate).LoadTemplate = new OrderItemTemplate(this).LoadDataTemplate;
			collectionView.ItemTemplate = orderTemplate;
			informationForm.Children.Add(collectionView);

			scrollView.Content = informationForm;
			Content = scrollView;
		}
	}
}
