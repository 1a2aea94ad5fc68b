/*
 * Switching language sets the resource culture and both UI-culture settings together. It then
 * raises PropertyChanged with a null name, which tells bindings that every indexed text changed,
 * so bound labels read this[key] again. When nothing was saved, the saved-culture path falls back
 * to Vietnamese.
 */
using System.ComponentModel;
using System.Globalization;
using TORTATEC.CustomerApp.Resources;
using Xamarin.Essentials;

namespace TORTATEC.CustomerApp.Utilities
{
    // The app's language ("vi" or "en"): AppResource.Culture, the "LanguageKey" preference, and the texts
    // TranslateExtension binds to (this[key]), refreshed on every change.
    public class LocalizationManager : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Falls back to the device's UI culture until a culture has been applied.
        /// </summary>
        public CultureInfo CurrentCulture => AppResource.Culture ?? CultureInfo.CurrentUICulture;

        public string this[string key] => AppResource.ResourceManager.GetString(key, AppResource.Culture);

        public void SetCulture(CultureInfo culture)
        {
            // Only the two-letter code is stored, so a culture such as en-US comes back as plain
            // en.
            Preferences.Set("LanguageKey", culture.TwoLetterISOLanguageName);
            ApplyCulture(culture);
        }

        public void GetSaveCulture()
        {
            ApplyCulture(CultureInfo.GetCultureInfo(Preferences.Get("LanguageKey", "vi")));
        }

        private void ApplyCulture(CultureInfo culture)
        {
            AppResource.Culture = culture;
            CultureInfo.CurrentUICulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            // A null property name marks all properties as changed, covering the indexer that has
            // no single name to raise.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }
    }
}
