/*
 * Shows a notifications screen whose list is filled once, in the constructor, with fixed entries,
 * and whose back button pops a page off the app's main navigation stack.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using TORTATEC.CustomerApp.Model;

namespace TORTATEC.CustomerApp.View.MainHome.Home.Notification
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NotificationPage : ContentPage
    {
        public NotificationPage()
        {
            InitializeComponent();
            // This must follow InitializeComponent, which creates notiView from the XAML. Without
            // that call, this line would hit a null field.
            notiView.ItemsSource = new ObservableCollection<NotificationModel> 
            {
                new NotificationModel
                {
                    NotiTitle = "Bạn đã đặt xe thành công",
                    NotiDate = "17/5/2023"
                },
                new NotificationModel
                {
                    NotiTitle = "Tài xế đã đến nơi",
                    NotiDate = "17/5/2023"
                },
                new NotificationModel
                {
                    NotiTitle = "Đã đến điểm dừng 1",
                    NotiDate = "17/5/2023"
                },
                new NotificationModel
                {
                    NotiTitle = "Đã đến điểm dừng 2",
                    NotiDate = "17/5/2023"
                },
                new NotificationModel
                {
                    NotiTitle = "Kết thúc chuyến đi",
                    NotiDate = "17/5/2023"
                },
            };
        }
        private void BackButton_Clicked(object sender, EventArgs e)
        {
            // This pops through Application.Current.MainPage's navigation, not this page's own
            // Navigation. The task is not awaited, so the handler returns at once.
            Application.Current.MainPage.Navigation.PopAsync();
        }
    }
}
