/*
 * Runs a debounced lookup search for one selected parameter. Text changes only store the text and
 * restart a one-second timer. When the timer fires, SearchFieldAsync may fetch more items from the
 * server into ResultParam, and then filters ResultParam's items by the text. The filtered items go
 * into both paramItem.ListSearchLookup and the bound ListSearchLookup. The visibility flags choose
 * between the result list, an empty-list message and a hidden frame. Timer events run off the UI
 * thread, so every bound change is posted to the main thread.
 */
using CRMMobile.Consts;
using CRMMobile.Models;
using CRMMobile.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CRMMobile.ViewsModel
{
    public class PageSearchLookupViewModel : BaseViewModel
    {
        private AtendimentoParametrosViewModel _paramItem;
        /// <summary>
        /// One-shot timer of 1000 ms (AutoReset false); its Elapsed handler runs the search on a
        /// thread-pool thread.
        /// </summary>
        public System.Timers.Timer delayTimer;
        public CrmMultiplesFieldsTicketViewModel FieldsTicketViewModel;
        private bool _IsVisibleEmptyList;
        private bool _isVisibleListSearchLookup;
        private bool _isVisibleFrameListLookupSearch;
        private List<AtendimentoSearchFieldModel> _listSearchLookup;
        public AtendimentoParametrosViewModel paramItem
        {
            get { return _paramItem; }
            set
            {
                _paramItem = value;
                OnPropertyChanged("paramItem");
            }
        }
        public SearchResultParam ResultParam { get; set; }

        public bool IsVisibleEmptyList
        {
            get { return _IsVisibleEmptyList; }
            set
            {
                _IsVisibleEmptyList = value;
                OnPropertyChanged("IsVisibleEmptyList");
            }
        }

        public bool IsVisibleListSearchLookup
        {
            get { return _isVisibleListSearchLookup; }
            set
            {
                _isVisibleListSearchLookup = value;
                OnPropertyChanged("IsVisibleListSearchLookup");
            }
        }

        public bool IsVisibleFrameListLookupSearch
        {
            get { return _isVisibleFrameListLookupSearch; }
            set
            {
                _isVisibleFrameListLookupSearch = value;
                OnPropertyChanged("IsVisibleFrameListLookupSearch");
            }
        }
        public string TextLabelParamsFields
        {
            get { return _textLabelParamsFields; }
            set
            {
                _textLabelParamsFields = value;
                OnPropertyChanged("TextLabelParamsFields");
            }
        }
        public string _textLabelParamsFields { get; set; }
        public List<AtendimentoSearchFieldModel> ListSearchLookup
        {
            get { return _listSearchLookup; }
            set
            {
                _listSearchLookup = value;
                OnPropertyChanged("ListSearchLookup");
            }
        }

        /// <summary>
        /// Latest typed text; it is written under the timer lock and read by the search when the
        /// timer fires.
        /// </summary>
        public string textSearch = string.Empty;
        public string entryTipoAtendimentoPlaceholder = CrmConstsApp.LabelLockupSearch;

        public PageSearchLookupViewModel(AtendimentoParametrosViewModel SelectItemSearch, CrmMultiplesFieldsTicketViewModel FieldsViewModel)
        {
            TextLabelParamsFields = SelectItemSearch.Description;
            FieldsTicketViewModel = FieldsViewModel;
            paramItem = SelectItemSearch;
            ResultParam = new SearchResultParam();

            delayTimer = new System.Timers.Timer(1000) { AutoReset = false };
            delayTimer.Elapsed += DelayTimer_Elapsed;
        }

        private void DelayTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            SearchItem();
        }

        public void EntryTipoAtendimento_TextChanged(string NewTextValue)
        {
            // Each change stores the text. If the timer is already counting, setting Interval
            // restarts the 1000 ms count; otherwise the timer starts. The search therefore runs
            // one second after the last change: typing at 0, 0.4 and 0.9 s searches once, at about
            // 1.9 s.
            lock (delayTimer)
            {
                textSearch = NewTextValue;

                if (delayTimer.Enabled)
                {
                    delayTimer.Interval = 1000;
                }
                else
                {
                    delayTimer.Start();
                }
            }
        }

        private async void SearchItem()
        {
            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                IsVisibleFrameListLookupSearch = true;
            }));

            await SearchFieldAsync();
        }

        private async Task SearchFieldAsync()
        {
            // Empty text hides the result frame and skips both the server call and the filtering.
            if (string.IsNullOrEmpty(textSearch))
            {
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    IsVisibleFrameListLookupSearch = false;
                }));
            }
            else
            {

                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    IsVisibleFrameListLookupSearch = true;
                }));

                // The server is queried only when ResultParam.GoServer returns true for this text
                // and the parameter's Name; otherwise only the items already held in ResultParam
                // are filtered.
                if (ResultParam.GoServer(textSearch, paramItem.Name))
                {
                    await GoSearchInServer(textSearch);
                }

                // Queued after the update that GoSearchInServer posted. It refills paramItem's
                // list and ListSearchLookup from ItemsFilter, then shows either the list or the
                // empty-list message.
                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    paramItem.ListSearchLookup.Clear();
                    paramItem.ListSearchLookup.AddRange(ResultParam.ItemsFilter(textSearch));

                    if (paramItem.ListSearchLookup.Any())
                    {
                        ListSearchLookup = ResultParam.ItemsFilter(textSearch);
                        IsVisibleEmptyList = false;
                        IsVisibleListSearchLookup = true;
                    }
                    else
                    {
                        ListSearchLookup = null;
                        IsVisibleListSearchLookup = false;
                        IsVisibleEmptyList = true;
                    }
                }));
            }
        }

        private async Task GoSearchInServer(string textSearch)
        {
            // The lookup call runs on a worker thread, and its result is merged on the main
            // thread.
            var resultFilter = await Task.Run(() =>
            {
                return AtendimentoSearchFieldModel.GetSearchFieldWithText(paramItem, ResultParam, textSearch);
            });

            Device.BeginInvokeOnMainThread(new Action(() =>
            {
                // When ResultParam reports no further page, the held results are replaced;
                // otherwise the new results are appended to them.
                if (!ResultParam.HasNext)
                    ResultParam.ItemsSearch.Clear();

                ResultParam.ItemsSearch.AddRange(resultFilter.ToArray());
            }));
        }
    }
}
