/*
 * Exposes the user's display name, avatar and a logged-in flag for a profile view. The values are
 * seeded from GlobalParameter when the view model is built. MessagingCenter notifications then
 * keep them current: profile updates and logins re-read the stored profile, and logouts restore
 * placeholder values. The message payload is ignored; only the message name matters.
 */
using TORTATEC.CustomerApp.Utilities;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.Account
{
    public class PersonalViewViewModel : BaseViewModel
    {
        string _userAvar;
        public string UserAvar
        {
            get { return _userAvar; }
            set
            {
                _userAvar = value;
                OnPropertyChanged("UserAvar");
            }
        }

        string _userName;
        public string UserName
        {
            get { return _userName; }
            set
            {
                _userName = value;
                OnPropertyChanged("UserName");
            }
        }

        bool _isUserLogin;
        public bool IsUserLogin
        {
            get { return _isUserLogin; }
            set
            {
                _isUserLogin = value;
                OnPropertyChanged("IsUserLogin");
            }
        }

        public PersonalViewViewModel()
        {
            InitUserProfile();


            // Subscriptions use this instance as the subscriber key, and each one reacts only to a
            // string-typed message with the exact name given.
            MessagingCenter.Subscribe<string>(this, "ProfileUpdated", (message) =>
            {
                UpdateUserProfile();
            });

            MessagingCenter.Subscribe<string>(this, "UserLoggedIn", (message) =>
            {
                UpdateUserProfile();
                IsUserLogin = true;
            });

            // Logout clears the name to empty, unlike the startup placeholder text, and resets the
            // avatar to the bundled placeholder image.
            MessagingCenter.Subscribe<string>(this, "UserLoggedOut", (message) =>
            {
                IsUserLogin = false;
                UserName = string.Empty;
                UserAvar = "temp_avatar.png";
            });
        }


        /// <summary>
        /// Chooses between the stored profile and the placeholder values, based on
        /// GlobalParameter's IsLogin flag at construction time.
        /// </summary>
        private void InitUserProfile()
        {
            if (GlobalParameter.Instance.IsLogin)
            {
                UpdateUserProfile();

                IsUserLogin = true;
            }
            else
            {
                UserName = "Tên người dùng";
                UserAvar = "temp_avatar.png";
                IsUserLogin = false;
            }
        }

        /// <summary>
        /// Reads UserProfile without a null check, so a profile must already exist. It is called
        /// only in the logged-in branch and on login or profile-update messages.
        /// </summary>
        private void UpdateUserProfile()
        {
            UserName = GlobalParameter.Instance.UserProfile.FullName;
            UserAvar = GlobalParameter.Instance.UserProfile.AvatarURL;
        }
    }
}
