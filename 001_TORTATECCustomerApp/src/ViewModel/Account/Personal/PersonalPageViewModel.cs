/*
 * Holds the signed-in user's profile for the personal page and sends profile and avatar changes to
 * the server. The constructor copies the shared GlobalParameter.Instance.UserProfile into bindable
 * properties through InitUserProfile. UpdateProfile writes accepted changes back into that shared
 * profile, so other screens reading it see them, while the properties here change only when
 * InitUserProfile runs again. UploadAvatarProfile forwards a file and hands back the server's
 * data, and HasSpecialChars is a standalone check on a string.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.ViewModel.Account.Personal
{
    public class PersonalPageViewModel : BaseViewModel
    {
        private GenderEnum _gender;
        private string _oid;
        private string _code;
        private string _fullName;
        /// <summary>
        /// Starts at DateTime.MinValue, the same value InitUserProfile treats as no birthday.
        /// </summary>
        private DateTime _birthday = DateTime.MinValue;
        /// <summary>
        /// Day, Month and Year hold the birthday as separate zero-padded text parts, or empty
        /// strings when no birthday is set.
        /// </summary>
        private string _day;
        private string _month;
        private string _year;
        private string _phoneNumber;
        private string _email;
        private string _address;
        private string _userAvatar;
        private string _avatarPath;
        private string _avatarName;
        private bool _invalidDate;

        public PersonalPageViewModel()
        {
            InitUserProfile();
        }
        #region Attributes  
        public GenderEnum Gender
        {
            get => _gender;
            set
            {
                _gender = value;
                OnPropertyChanged(nameof(Gender));
            }
        }
        public string Oid
        {
            get => _oid;
            set
            {
                _oid = value;
                OnPropertyChanged(nameof(Oid));
            }
        }
        public string Code
        {
            get => _code;
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }
        public string FullName
        {
            get => _fullName;
            set
            {
                _fullName = value;
                OnPropertyChanged(nameof(FullName));
            }
        }
        public DateTime BirthDay
        {
            get => _birthday;
            set
            {
                _birthday = value;
                OnPropertyChanged(nameof(BirthDay));
            }
        }
        public string Day
        {
            get => _day;
            set
            {
                _day = value;
                OnPropertyChanged(nameof(Day));
            }
        }
        public string Month
        {
            get => _month;
            set
            {
                _month = value;
                OnPropertyChanged(nameof(Month));
            }
        }
        public string Year
        {
            get => _year;
            set
            {
                _year = value;
                OnPropertyChanged(nameof(Year));
            }
        }
        public string PhoneNumber
        {
            get => _phoneNumber;
            set
            {
                _phoneNumber = value;
                OnPropertyChanged(nameof(PhoneNumber));
            }
        }
        public string Email
        {
            get => _email;
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        public string Address
        {
            get => _address;
            set
            {
                _address = value;
                OnPropertyChanged(nameof(Address));
            }
        }
        public string UserAvatar
        {
            get => _userAvatar;
            set
            {
                _userAvatar = value;
                OnPropertyChanged(nameof(UserAvatar));
            }
        }
        public string AvatarPath
        {
            get => _avatarPath;
            set
            {
                _avatarPath = value;
                OnPropertyChanged(nameof(AvatarPath));
            }
        }
        public string AvatarName
        {
            get => _avatarName;
            set
            {
                _avatarName = value;
                OnPropertyChanged(nameof(AvatarName));
            }
        }
        public bool InvalidDate
        {
            get => _invalidDate;
            set
            {
                _invalidDate = value;
                OnPropertyChanged(nameof(InvalidDate));
            }
        }
        #endregion //Attributes

        #region Load
        /// <summary>
        /// Reads the shared UserProfile, which must be non-null. It can be called again to refresh
        /// this view model after UpdateProfile.
        /// </summary>
        public void InitUserProfile()
        {
            Oid = GlobalParameter.Instance.UserProfile.Oid;
            Code = GlobalParameter.Instance.UserProfile.Code;
            FullName = GlobalParameter.Instance.UserProfile.FullName;
            UserAvatar = GlobalParameter.Instance.UserProfile.AvatarURL;

            // The stored gender is an int, and values that match neither Male, Female nor Other
            // map to GenderEnum.None.
            switch (GlobalParameter.Instance.UserProfile.Gender)
            {
                case (int)GenderEnum.Male:
                    Gender = GenderEnum.Male;
                    break;
                case (int)GenderEnum.Female:
                    Gender = GenderEnum.Female;
                    break;
                case (int)GenderEnum.Other:
                    Gender = GenderEnum.Other;
                    break;
                default:
                    Gender = GenderEnum.None;
                    break;
            }
                      

            BirthDay = GlobalParameter.Instance.UserProfile.BirthDay;
            // DateTime.MinValue means no birthday, so Day, Month and Year become empty strings.
            // Otherwise 5 March 1990 gives "05", "03" and "1990".
            if (BirthDay == DateTime.MinValue)
            {
                Day = "";
                Month = "";
                Year = "";
            }
            else
            {
                Day = BirthDay.ToString("dd");
                Month = BirthDay.ToString("MM");
                Year = BirthDay.ToString("yyyy");
            }
                     
            PhoneNumber = GlobalParameter.Instance.UserProfile.ContactPhoneNumber;
            Email = GlobalParameter.Instance.UserProfile.ContactEmail;
            Address = GlobalParameter.Instance.UserProfile.ContactAddress;
        }
        #endregion //Load

        #region UpdateProfile
        /// <summary>
        /// Only FullName is checked: a null or empty name returns NullData with the fill-in message
        /// and skips the server call. On a server error the server's own message is returned and
        /// the shared profile is left unchanged.
        /// </summary>
        public async Task<OperationResult> UpdateProfile(ApiProfile apiProfile)
        {
            var returnValue = new OperationResult
            {
                Error = GlobalError.Unknown
            };
            if (!string.IsNullOrEmpty(apiProfile.FullName))
            {
                var res = await GlobalParameter.Instance.RestServices.UpdateProfile(apiProfile);
                if (res.Error == ErrorCode.NoError )
                {
                    // On success the shared profile is updated field by field from the request,
                    // not from a server reply.
                    GlobalParameter.Instance.UserProfile.FullName = apiProfile.FullName;
                    GlobalParameter.Instance.UserProfile.Gender = apiProfile.Gender;
                    GlobalParameter.Instance.UserProfile.BirthDay = apiProfile.BirthDay;
                    GlobalParameter.Instance.UserProfile.ContactPhoneNumber = apiProfile.ContactPhoneNumber;
                    GlobalParameter.Instance.UserProfile.ContactEmail = apiProfile.ContactEmail;
                    GlobalParameter.Instance.UserProfile.ContactAddress = apiProfile.ContactAddress;
                    // An empty AvatarURL in the request sets the shared avatar to the local
                    // placeholder temp_avatar.png rather than keeping the previous URL.
                    if (!string.IsNullOrEmpty(apiProfile.AvatarURL))
                    {
                        GlobalParameter.Instance.UserProfile.AvatarURL = apiProfile.AvatarURL;
                    }
                    else
                    {
                        GlobalParameter.Instance.UserProfile.AvatarURL = "temp_avatar.png";
                    }

                    returnValue.Error = ErrorCode.NoError;
                }
                else
                {
                    returnValue.Error = GlobalError.Unknown;
                    returnValue.Message = res.Message;
                }
            }
            else
            {
                returnValue.Error = GlobalError.NullData;
                returnValue.Message = AppResource.FillInAllInformation;
            }
            return returnValue;
        }
        #endregion //UpdateProfile

        #region UploadAvatarProfile
        /// <summary>
        /// Passes path and name to the server without checks. Success returns the server's
        /// DataSample with a success message, and failure returns a fixed failure message. The
        /// shared profile's AvatarURL is not changed here.
        /// </summary>
        public async Task<OperationResult> UploadAvatarProfile(string path, string name)
        {
            var operationResult = new OperationResult
            {
                Error = GlobalError.Unknown
            };
            var res = await GlobalParameter.Instance.RestServices.UploadAvatarProfile(path, name);
            if (res.Error == ErrorCode.NoError)
            {
                operationResult.Error = ErrorCode.NoError;
                operationResult.Message = AppResource.UpdateAvtSuccess;
                operationResult.DataSample = res.DataSample;
            }
            else
            {
                operationResult.Error = GlobalError.Unknown;
                operationResult.Message = AppResource.UpdateAvtFailed;
            }
            return operationResult;
        }
        #endregion //UploadAvatarProfile

       
        #region Validate
        /// <summary>
        /// &amp;&amp; binds tighter than ||, so a character counts when it is neither a letter, a
        /// digit nor whitespace, or when it is numeric. "An Ba" gives false, while "An!" and "An 2"
        /// give true. An empty string gives false and a null string makes Any throw.
        /// </summary>
        public bool HasSpecialChars(string yourString)
        {
            return yourString.Any(ch => !Char.IsLetterOrDigit(ch) && !Char.IsWhiteSpace(ch) || Char.IsNumber(ch));
        }
        #endregion
    }
}
