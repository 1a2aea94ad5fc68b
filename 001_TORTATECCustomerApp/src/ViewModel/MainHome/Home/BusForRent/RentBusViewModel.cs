/*
 * Keeps the bus-rental price tables for display: three policy lists copied from GlobalParameter at
 * construction, the list of regions, and FilItems. FilItems is a per-period view of the
 * multiple-region policies, narrowed to the chosen origin region and, when one is set, the
 * destination region. A "Reload" message refreshes the lists and picks the first region as origin.
 * Setting SelectedFilterFrom rebuilds FilItems through FilterItemsFrom. The three Get methods only
 * forward REST calls and do not touch any list here.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AppCenter.Crashes;

using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.Forms;

using TORTATEC.CustomerApp.Model;
using TORTATEC.CustomerApp.Model.API;
using TORTATEC.CustomerApp.Model.Enum;
using TORTATEC.CustomerApp.Utilities;

namespace TORTATEC.CustomerApp.ViewModel.MainHome.Home.BusForRent
{
    public class RentBusViewModel : BaseViewModel
    {
        #region Define

        /// <summary>
        /// The List constructor copies the global list at construction, so later changes to the
        /// global list are not seen until a Reload message replaces this property.
        /// </summary>
        private List<ResponseItemPricePolicyItemByTimeModel> listPolicyByTime = new List<ResponseItemPricePolicyItemByTimeModel>(GlobalParameter.Instance.ListPolicyByTime);
        public List<ResponseItemPricePolicyItemByTimeModel> ListPolicyByTime
        {
            get { return listPolicyByTime; }
            set
            {
                listPolicyByTime = value;
                OnPropertyChanged("ListPolicyByTime");
            }
        }

        private List<ResponseItemPricePolicyItemByTimeModel> listPolicyByStation = new List<ResponseItemPricePolicyItemByTimeModel>(GlobalParameter.Instance.ListPolicyByStation);
        public List<ResponseItemPricePolicyItemByTimeModel> ListPolicyByStation
        {
            get { return listPolicyByStation; }
            set
            {
                listPolicyByStation = value;
                OnPropertyChanged("ListPolicyByStation");
            }
        }

        private List<ResponseItemPricePolicyItemByMultipleRegionModel> listPolicyByMultipleRegions = new List<ResponseItemPricePolicyItemByMultipleRegionModel>(GlobalParameter.Instance.ListPolicyByMultipleRegions);
        public List<ResponseItemPricePolicyItemByMultipleRegionModel> ListPolicyByMultipleRegions
        {
            get { return listPolicyByMultipleRegions; }
            set
            {
                listPolicyByMultipleRegions = value;
                OnPropertyChanged("ListPolicyByMultipleRegions");
            }
        }

        private ObservableRangeCollection<PolygonAreaModel> listRegions = new ObservableRangeCollection<PolygonAreaModel>();
        public ObservableRangeCollection<PolygonAreaModel> ListRegions
        {
            get { return listRegions; }
            set
            {
                listRegions = value;
                OnPropertyChanged("ListRegions");
            }
        }

        private ObservableRangeCollection<ResponseItemPricePolicyItemByMultipleRegionModel> filItems = new ObservableRangeCollection<ResponseItemPricePolicyItemByMultipleRegionModel>();
        public ObservableRangeCollection<ResponseItemPricePolicyItemByMultipleRegionModel> FilItems
        {
            get { return filItems; }
            set
            {
                filItems = value;
                OnPropertyChanged("FilItems");
            }
        }

        public RentBusViewModel()
        {
            // On "Reload" the payload becomes the station policy list, while the time and region
            // lists are read from GlobalParameter; these assignments hold the global lists
            // themselves rather than copies.
            MessagingCenter.Instance.Subscribe<List<ResponseItemPricePolicyItemByTimeModel>>(this, "Reload", (model) =>
            {
                this.ListPolicyByTime = GlobalParameter.Instance.ListPolicyByTime;
                this.ListPolicyByStation = model;
                try
                {
                    this.ListPolicyByMultipleRegions = GlobalParameter.Instance.ListPolicyByMultipleRegions;
                    // Setting ListRegions and then SelectedFilterFrom runs FilterItemsFrom through
                    // the setter, so FilItems is rebuilt against the fresh lists. An exception
                    // here is sent to Crashes, and the remaining steps are skipped.
                    this.ListRegions = new ObservableRangeCollection<PolygonAreaModel>(GlobalParameter.Instance.ListMultiplePolygon);
                    if (this.ListRegions != null && this.ListRegions.Count > 0)
                    {
                        this.SelectedFilterFrom = this.ListRegions[0];
                    }
                } catch (System.Exception ex) {
                    Crashes.TrackError(ex);
                }

            }, null);
        }

        private PolygonAreaModel selectedFilterFrom;
        public PolygonAreaModel SelectedFilterFrom
        {
            get => selectedFilterFrom;
            set
            {
                selectedFilterFrom = value;
                OnPropertyChanged("SelectedFilterFrom");
                // Every origin change rebuilds FilItems at once. SelectedFilterTo has no such
                // call, so after changing only the destination, FilterItemsFrom must be called for
                // FilItems to reflect it.
                FilterItemsFrom();
            }
        }

        private PolygonAreaModel selectedFilterTo;
        public PolygonAreaModel SelectedFilterTo
        {
            get => selectedFilterTo;
            set
            {
                selectedFilterTo = value;
                OnPropertyChanged("SelectedFilterTo");
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Each period keeps its name and times and gets a new Policy list that holds only entries
        /// from the SelectedFilterFrom region, and, when SelectedFilterTo is set, to that region as
        /// well. Periods with no match are still added, with an empty list. Example: policies A→B,
        /// A→C and D→B give two entries for origin A alone, and one entry for A with destination B.
        /// </summary>
        public void FilterItemsFrom()
        {
            try
            {
                if (this.ListRegions != null && this.ListPolicyByMultipleRegions != null)
                {
                    // This assignment re-enters the method through the setter; the inner run fills
                    // FilItems, and this outer run then clears it and fills it again with the same
                    // result.
                    if (SelectedFilterFrom == null && this.ListRegions != null && this.ListRegions.Count > 0)
                    {
                        SelectedFilterFrom = this.ListRegions[0];
                    }
                    // Cleared first so that items never accumulate across filter changes.
                    this.FilItems.Clear();

                    if (SelectedFilterTo != null)
                    {
                        foreach (var item in this.ListPolicyByMultipleRegions)
                        {
                            // The List constructor runs the Where filter immediately, so it uses
                            // the current selection. With no origin region, reading
                            // SelectedFilterFrom.Oid throws at the first policy tested, and the
                            // catch below reports it.
                            ResponseItemPricePolicyItemByMultipleRegionModel respItem = new ResponseItemPricePolicyItemByMultipleRegionModel
                            {
                                Name = item.Name,
                                StartTime = item.StartTime,
                                EndTime = item.EndTime,
                                Policy = new List<ResponsePricePolicyItemByMultipleRegionModel>(item.Policy.Where(policy => policy.FromActiveRegionOid.Equals(SelectedFilterFrom.Oid) && policy.ToActiveRegionOid.Equals(SelectedFilterTo.Oid))),
                            };
                            this.FilItems.Add(respItem);
                        }
                    }
                    else
                    {
                        foreach (var item in this.ListPolicyByMultipleRegions)
                        {
                            // Without a destination only the origin is compared, so each period
                            // lists fares from that region to every destination.
                            ResponseItemPricePolicyItemByMultipleRegionModel respItem = new ResponseItemPricePolicyItemByMultipleRegionModel
                            {
                                Name = item.Name,
                                StartTime = item.StartTime,
                                EndTime = item.EndTime,
                                Policy = new List<ResponsePricePolicyItemByMultipleRegionModel>(item.Policy.Where(policy => policy.FromActiveRegionOid.Equals(SelectedFilterFrom.Oid))),
                            };
                            this.FilItems.Add(respItem);
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The exception is only reported, so FilItems may be left partly filled.
                Crashes.TrackError(ex);
            }
        }

        /// <summary>
        /// Starts from GlobalError.Unknown so that a thrown exception, which the empty catch
        /// discards, still yields a failure. On success the service's own result object replaces
        /// this one entirely. The two methods below follow the same pattern.
        /// </summary>
        public async Task<OperationResult> GetPricePolicyByTime()
        {
            var finalResult = new OperationResult();
            finalResult.Error = GlobalError.Unknown;
            try
            {
                finalResult = await GlobalParameter.Instance.RestServices.GetPricePolicyByTime();
            }
            catch
            {}
            return finalResult;
        }

        public async Task<OperationResult> GetPricePolicyByStopStation()
        {
            var finalResult = new OperationResult();
            finalResult.Error = GlobalError.Unknown;
            try
            {
                finalResult = await GlobalParameter.Instance.RestServices.GetPricePolicyByStopStation();
            }
            catch
            {}
            return finalResult;
        }

        public async Task<OperationResult> GetPricePolicyByMultipleRegions()
        {
            var finalResult = new OperationResult();
            finalResult.Error = GlobalError.Unknown;
            try
            {
                finalResult = await GlobalParameter.Instance.RestServices.GetPricePolicyByMultipleRegions();
            }
            catch
            { }
            return finalResult;
        }

        #endregion
    }
}
