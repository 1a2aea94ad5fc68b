/*
 * Lets the user choose the app language from English and Vietnamese, and preselects whichever
 * matches the current culture. Saving applies the chosen culture and then rebuilds the list, so
 * the language names are read again from AppResource in the new language. Every rebuild broadcasts
 * "LanguageUpdated" so other screens can refresh their text.
 */
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.Account.Setting
{
    public class SettingPageViewModel : BaseViewModel
    {
        ObservableCollection<LanguageModel> _languages;
        public ObservableCollection<LanguageModel> Languages
        {
            get => _languages;
            set
            {
                _languages = value;
                OnPropertyChanged("Languages");
            }
        }


        LanguageModel _selectedLanguage;
        public LanguageModel SelectedLanguage
        {
            get => _selectedLanguage;
            set
            {
                _selectedLanguage = value;
                OnPropertyChanged("SelectedLanguage");
            }
        }

        public SettingPageViewModel()
        {
            LoadLanguage();

            // Order matters here: the culture is set first, so that LoadLanguage and the message
            // box read the new language's resources. SelectedLanguage must not be null when the
            // command runs.
            SaveCommand = new Command(() =>
            {
                GlobalParameter.Instance.LocalizationManager.SetCulture(CultureInfo.GetCultureInfo(SelectedLanguage.CI));

                LoadLanguage();

                GlobalParameter.Instance.LocalServices.DisplayMessageBox(AppResource.Notification, AppResource.SaveSettSuccess);
            });
        }

        void LoadLanguage()
        {
            // The list is recreated rather than edited, so each LanguageModel takes its display
            // name from the culture active at that moment.
            Languages = new ObservableCollection<LanguageModel>
            {
                new LanguageModel(AppResource.English, "en"),
                new LanguageModel(AppResource.Vietnamesse, "vi")
            };

            // Matches on the two-letter code only. A current culture such as "fr" matches neither
            // entry, which leaves SelectedLanguage null.
            SelectedLanguage = Languages.FirstOrDefault(language => language.CI == GlobalParameter.Instance.LocalizationManager.CurrentCulture.TwoLetterISOLanguageName);

            // Sent on every load, including the first one made by the constructor, not only after
            // a save.
            MessagingCenter.Instance.Send(string.Empty, "LanguageUpdated");
        }

        public Command SaveCommand { get; set; }
    }
}
