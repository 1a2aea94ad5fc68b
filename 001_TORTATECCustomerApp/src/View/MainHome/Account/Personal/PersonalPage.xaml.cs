/*
 * Edits the customer's profile: fills the gender picker, uploads a picked photo as avatar and
 * sends the form to the server. After each successful server call it copies
 * GlobalParameter.Instance.UserProfile into the user record stored on the phone and sends
 * "ProfileUpdated". The birthday is parsed from three separate day, month and year fields before
 * saving.
 */
using Microsoft.AppCenter.Crashes;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Data;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using System;
using System.Collections.Generic;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace TORTATEC.CustomerApp.View.MainHome
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PersonalPage : ContentPage
    {
        public PersonalPage()
        {
            InitializeComponent();
            genderPicker.ItemsSource = new List<string> { AppResource.Male, AppResource.Female, AppResource.Orther };
            // Gender numbers 1, 2 and 3 map to indexes 0, 1 and 2; Gender 0 gives -1, so nothing
            // is selected.
            genderPicker.SelectedIndex = (int)viewModel.Gender - 1;
        }

        private void BackButton_Clicked(object sender, EventArgs e)
        {
            Application.Current.MainPage.Navigation.PopAsync();
        }

        // The user saved on the phone, which App restores at start, follows the saved profile.
        private void SaveUser()
        {
            DataPersonalInfor user = GlobalParameter.Instance.DbService.GetDbUserInfo();
            user.FullName = GlobalParameter.Instance.UserProfile.FullName;
            user.Gender = GlobalParameter.Instance.UserProfile.Gender;
            user.BirthDay = GlobalParameter.Instance.UserProfile.BirthDay;
            user.ContactPhoneNumber = GlobalParameter.Instance.UserProfile.ContactPhoneNumber;
            user.ContactEmail = GlobalParameter.Instance.UserProfile.ContactEmail;
            user.ContactAddress = GlobalParameter.Instance.UserProfile.ContactAddress;
            user.Avatar = GlobalParameter.Instance.UserProfile.AvatarURL;
            GlobalParameter.Instance.DbService.InsertUserTable(user);
        }

        private async void Avatar_Tapped(object sender, EventArgs e)
        {
            try
            {
                FileResult photo = await MediaPicker.PickPhotoAsync();
                if (photo == null)
                {
                    return;
                }
                OperationResult result = await viewModel.UploadAvatarProfile(photo.FullPath, photo.FileName);
                if (result.Error == ErrorCode.NoError)
                {
                    // The server's result data is the new avatar URL; it is stored in the shared
                    // profile before SaveUser copies that profile to the phone.
                    GlobalParameter.Instance.UserProfile.AvatarURL = (result.DataSample as ApiResult).Data.ToString();
                    viewModel.UserAvatar = GlobalParameter.Instance.UserProfile.AvatarURL;
                    SaveUser();
                    MessagingCenter.Instance.Send(string.Empty, "ProfileUpdated");
                }
                // The server's message is shown whether the upload succeeded or failed.
                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }

        private async void Save_Clicked(object sender, EventArgs e)
        {
            try
            {
                // Keeps MinValue when all three date fields are empty, and that value is sent as
                // the birthday.
                DateTime birthDay = DateTime.MinValue;
                // A date is invalid only when some field is filled and the "d/M/yyyy" parse fails:
                // "5", "3", "1990" gives 5 March 1990, while "31", "2", "2000" or a day with no
                // month and year is refused.
                viewModel.InvalidDate = !string.IsNullOrEmpty(viewModel.Day + viewModel.Month + viewModel.Year)
                    && !DateTime.TryParseExact(viewModel.Day + "/" + viewModel.Month + "/" + viewModel.Year, "d/M/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out birthDay);
                if (viewModel.InvalidDate)
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.PleaseUpdateEnoughInformation);
                    return;
                }
                OperationResult result = await viewModel.UpdateProfile(new ApiProfile
                {
                    Oid = viewModel.Oid,
                    Code = viewModel.Code,
                    FullName = viewModel.FullName,
                    Gender = genderPicker.SelectedIndex + 1,
                    BirthDay = birthDay,
                    ContactPhoneNumber = viewModel.PhoneNumber,
                    ContactEmail = viewModel.Email,
                    ContactAddress = viewModel.Address,
                    AvatarURL = GlobalParameter.Instance.UserProfile.AvatarURL,
                });
                if (result.Error == ErrorCode.NoError)
                {
                    SaveUser();
                    MessagingCenter.Instance.Send(string.Empty, "ProfileUpdated");
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.UpdateSuccessful);
                }
                else
                {
                    GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, result.Message);
                }
            }
            catch (Exception ex)
            {
                Crashes.TrackError(ex);
            }
        }
    }
}
