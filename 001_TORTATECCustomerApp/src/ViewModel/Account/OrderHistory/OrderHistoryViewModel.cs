/*
 * Holds an order history list and the chosen order as bindable properties, and each setter raises
 * a change notification. Nothing here loads orders, so ListOrder stays null until something
 * assigns it.
 */
using System.Collections.Generic;
using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.ViewModel.Account.OrderHistory
{
    public class OrderHistoryViewModel : BaseViewModel
    {
        private List<ResponseHistorySalesOrdersItemModel> _listOrder;
        public List<ResponseHistorySalesOrdersItemModel> ListOrder
        {
            get => _listOrder;
            set
            {
                _listOrder = value;
                OnPropertyChanged(nameof(ListOrder));
            }
        }

        /// <summary>
        /// SelectOrder is not tied to ListOrder: any value can be set, including one that is not in
        /// the list.
        /// </summary>
        private ResponseHistorySalesOrdersItemModel _selectOrder;
        public ResponseHistorySalesOrdersItemModel SelectOrder
        {
            get => _selectOrder;
            set
            {
                _selectOrder = value;
                OnPropertyChanged(nameof(SelectOrder));
            }
        }
    }
}
