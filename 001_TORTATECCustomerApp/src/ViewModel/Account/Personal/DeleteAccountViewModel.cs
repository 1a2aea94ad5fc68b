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
        public async Task<OperationResult> DeleteMe(string password)
        {
            var operationResult = new OperationResult
            {
                Error = -1
            };
            if (!string.IsNullOrEmpty(password))
            {
                var res = await GlobalParameter.Instance.RestServices.DeleteMe(password);
                if (res.Error == 0 )
                {
                    operationResult.Error = 0;
                }
                else
                {
                    operationResult.Error = -1;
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
