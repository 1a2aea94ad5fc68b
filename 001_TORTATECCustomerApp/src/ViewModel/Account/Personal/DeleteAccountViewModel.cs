/*
 * Sends an account deletion request with the user's password and reports the outcome as an
 * OperationResult for the caller to act on.
 */
using System;
using System.Threading.Tasks;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.ViewModel.Account.Personal
{
    public class DeleteAccountViewModel : BaseViewModel
    {
        private string _password;
        public string Password
        {
            get => _password;
            set
            {
                _password = value;
                OnPropertyChanged(nameof(Password));
            }
        }
        /// <summary>
        /// Uses the password argument, not the Password property. A null or empty password returns
        /// NullData with the fill-in message and makes no server call. A server error returns
        /// Unknown with the update-failed message, and success returns NoError with no message.
        /// </summary>
        public async Task<OperationResult> DeleteMe(string password)
        {
            var operationResult = new OperationResult
            {
                Error = GlobalError.Unknown
            };
            if (!string.IsNullOrEmpty(password))
            {
                var res = await GlobalParameter.Instance.RestServices.DeleteMe(password);
                if (res.Error == ErrorCode.NoError )
                {
                    operationResult.Error = ErrorCode.NoError;
                }
                else
                {
                    operationResult.Error = GlobalError.Unknown;
                    operationResult.Message = AppResource.UpdateFailed;
                }
            }
            else
            {
                operationResult.Error = GlobalError.NullData;
                operationResult.Message = AppResource.FillInAllInformation;
            }
            return operationResult;
        }
    }
}
