/*
 * Drives the home screen header: login state, user name, avatar, score and the score's colour. The
 * constructor loads the profile and score once, then reacts to messages for profile updates,
 * login, score updates and logout. Login also registers the SignalR connection id with the server.
 * When fetching the score, -9999 means no score could be obtained, and UpdateScore shows that as a
 * red zero.
 */
using System;

using Microsoft.AppCenter.Crashes;

using TORTATEC.CustomerApp.Utilities;
using TORTATEC.CustomerApp.View;

using Xamarin.Essentials;
using Xamarin.Forms;

namespace TORTATEC.CustomerApp.ViewModel.MainHome
{
    public class HomeViewModel : BaseViewModel
    {
        /// <summary>
        /// InitUserProfile is async and not awaited, so the score may arrive after the constructor
        /// has finished and the subscriptions are in place.
        /// </summary>
        public HomeViewModel()
        {
            InitUserProfile();
            GridSpan = 2;
            IndicatorColor = Color.Yellow;
            ScoreTextColor = Color.FromHex("754734");

            MessagingCenter.Subscribe<String>(this, "ProfileUpdated", (message) =>
            {
                UpdateUserProfile();
            });

            // On login, the hub's connection id is sent to the server, and the hub is started
            // first if it has no id yet. A successful registration raises
            // MainPage.SignalRStateChanged with "Connected"; when there is no hub, nothing is
            // registered.
            MessagingCenter.Subscribe<String>(this, "UserLoggedIn", async (message) =>
            {
                try
                {
                    //init signalR connection
                    if (GlobalParameter.Instance.SignalRServices.ConnectionHub != null)
                    {
                        if (!string.IsNullOrEmpty(GlobalParameter.Instance.SignalRServices.ConnectionHub.ConnectionId))
                        {
                            var result = await GlobalParameter.Instance.RestServices.UpdateSignalRConnectionID(GlobalParameter.Instance.SignalRServices.ConnectionHub.ConnectionId);
                            if (result.Error == ErrorCode.NoError)
                            {
                                MainPage.SignalRStateChanged?.Invoke("Connected", new EventArgs());
                            }
                        }
                        else
                        {
                            await GlobalParameter.Instance.SignalRServices.ConnectionHub.StartAsync();
                            var result = await GlobalParameter.Instance.RestServices.UpdateSignalRConnectionID(GlobalParameter.Instance.SignalRServices.ConnectionHub.ConnectionId);
                            if (result.Error == ErrorCode.NoError)
                            {
                                MainPage.SignalRStateChanged?.Invoke("Connected", new EventArgs());
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
                finally
                {
                    // This runs even if the SignalR step failed, so each login updates the profile
                    // and the login flag. A profile error is reported and does not stop
                    // IsUserLogin from being set.
                    try
                    {
                        UpdateUserProfile();
                    }
                    catch (Exception ex)
                    {
                        Crashes.TrackError(ex);
                    }

                    IsUserLogin = true;
                }
            });

            // The int payload goes straight to UpdateScore, which ignores the sender string.
            MessagingCenter.Subscribe<String, int>(String.Empty, "ScoreUpdated", UpdateScore);

            // Logout resets the header to the same placeholder values InitUserProfile uses for a
            // logged-out user, but leaves ScoreTextColor unchanged.
            MessagingCenter.Subscribe<String>(this, "UserLoggedOut", (message) =>
            {
                IsUserLogin = false;
                UserName = String.Empty;
                UserAvar = "temp_avatar.png";
                Score = "0";
            });
        }

        #region Methods

        private async void InitUserProfile()
        {
            if (GlobalParameter.Instance.IsLogin)
            {
                UpdateUserProfile();

                IsUserLogin = true;
                // -9999 stays in place if the call throws, returns an error, returns no data, or
                // returns text that Int32.Parse rejects.
                int serverScore = -9999;
                try
                {
                    var result = await GlobalParameter.Instance.RestServices.MyScore();
                    if (result.Error == ErrorCode.NoError)
                    {
                        if (result.DataSample != null)
                        {
                            serverScore = Int32.Parse(result.DataSample.ToString());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Crashes.TrackError(ex);
                }
                finally
                {
                    // In finally so that the score display is always updated, even when it only
                    // shows the failure state.
                    UpdateScore(string.Empty, serverScore);
                }
            }
            else
            {
                IsUserLogin = false;
                UserName = String.Empty;
                UserAvar = "temp_avatar.png";
                Score = "0";
                ScoreTextColor = Color.FromHex("754734");
            }
        }

        /// <summary>
        /// Updates only on a change or a zero. With Score "15", a newScore of 15 does nothing, 20
        /// shows "20" in the normal colour, and -9999 shows "0" in red. The zero clause lets a real
        /// zero after a failure restore the normal colour, because "0" would otherwise compare as
        /// equal. A null or unparsable Score counts as 0.
        /// </summary>
        private void UpdateScore(String sender, int newScore)
        {
            var currScore = 0;
            int.TryParse(Score, out currScore);

            if (newScore == -9999)
            {
                Score = "0";
                ScoreTextColor = Color.Red;
            }
            else if (currScore != newScore || newScore == 0)
            {
                Score = newScore.ToString();
                ScoreTextColor = Color.FromHex("754734");
            }
        }
        /// <summary>
        /// Reads GlobalParameter.Instance.UserProfile. The login handler wraps this call in try;
        /// the constructor and ProfileUpdated paths call it directly.
        /// </summary>
        public void UpdateUserProfile()
        {
            UserName = GlobalParameter.Instance.UserProfile.FullName;
            UserAvar = GlobalParameter.Instance.UserProfile.AvatarURL;
        }

        #endregion

        #region Properties

        private Color _indicatorColor;
        public Color IndicatorColor { set { _indicatorColor = value; OnPropertyChanged("IndicatorColor"); } get { return _indicatorColor; } }

        private Color _scoreTextColor;
        public Color ScoreTextColor { set { _scoreTextColor = value; OnPropertyChanged("ScoreTextColor"); } get { return _scoreTextColor; } }

        private string _score;
        public string Score { set { _score = value; OnPropertyChanged("Score"); } get { return _score; } }

        private string _userName;
        public string UserName { set { _userName = value; OnPropertyChanged("UserName"); } get { return _userName; } }

        private string _userAvar;
        public string UserAvar { set { _userAvar = value; OnPropertyChanged("UserAvar"); } get { return _userAvar; } }

        private bool _isUserLogin;
        public bool IsUserLogin { set { _isUserLogin = value; OnPropertyChanged("IsUserLogin"); } get { return _isUserLogin; } }

        private int _gridSpan;
        public int GridSpan { set { _gridSpan = value; OnPropertyChanged("GridSpan"); } get { return _gridSpan; } }

        #endregion
    }
}
