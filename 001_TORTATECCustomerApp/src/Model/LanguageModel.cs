/*
 * A language choice with a display Name and a CI string; changing Name notifies bound views.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;
namespace TORTATEC.CustomerApp.Model
{
    public class LanguageModel : INotifyPropertyChanged
    {
        private string _name;
        public LanguageModel(string name, string cI)
        {
            Name = name;
            CI = cI;
        }

        public string Name
        {
            get => _name;
            // Raises PropertyChanged on every assignment, even when the value is unchanged; CI has
            // no such notification.
            set
            {
                _name = value;
                OnPropertyChanged("Name");
            }
        }
        public string CI { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
