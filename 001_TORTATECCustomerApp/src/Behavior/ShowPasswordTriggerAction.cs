using System.ComponentModel;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.Behavior
{
    // Eye button beside a password entry: each tap shows or hides the password (the entry binds IsPassword to HidePassword).
    public class ShowPasswordTriggerAction : TriggerAction<ImageButton>, INotifyPropertyChanged
    {
        bool hidePassword = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public string ShowIcon { get; set; }

        public string HideIcon { get; set; }

        public bool HidePassword
        {
            get { return hidePassword; }
            set
            {
                hidePassword = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HidePassword)));
            }
        }

        protected override void Invoke(ImageButton sender)
        {
            sender.Source = HidePassword ? ShowIcon : HideIcon;
            HidePassword = !HidePassword;
        }
    }
}
