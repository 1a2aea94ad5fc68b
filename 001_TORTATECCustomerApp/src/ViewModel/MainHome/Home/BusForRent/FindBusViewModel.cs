/*
 * Holds an editable cancellation reason and cancels the trip for the service currently stored in
 * GlobalParameter. The REST result is reduced to success, or to a generic failure that keeps the
 * server's message.
 */
using System;
using System.Threading.Tasks;

using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Resources;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent
{
    public class FindBusViewModel : BaseViewModel
    {
        #region Define

        /// <summary>
        /// The default text joins two resource strings as "first. second."; CancelTrip does not
        /// read this property, so callers pass the reason in.
        /// </summary>
        private string _cancelReason = AppResource.IChangedMyMind + ". " + AppResource.IDontWantToBookABuggyAnymore + ".";
        public string CancelReason
        {
            get { return _cancelReason; }
            set
            {
                _cancelReason = value;
                OnPropertyChanged("CancelReason");
            }
        }

        #endregion

        #region Methods

        public async Task<OperationResult> CancelTrip(String reason)
        {
            var finalResult = new OperationResult();

            // If the stored id does not parse, serviceOid keeps its default value and the request
            // is still sent.
            Guid.TryParse(GlobalParameter.Instance.CurrentService.ServiceOid, out Guid serviceOid);
            var cancelResult = await GlobalParameter.Instance.RestServices.CancelTrip(serviceOid, reason);

            if (cancelResult.Error == ErrorCode.NoError)
            {
                finalResult.Error = ErrorCode.NoError;
            }
            else
            {
                finalResult.Error = GlobalError.Unknown;
                finalResult.Message = cancelResult.Message;
            }
            return finalResult;
        }

        #endregion
    }
}
