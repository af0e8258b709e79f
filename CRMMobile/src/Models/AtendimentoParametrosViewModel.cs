/*
 * Wraps one ticket field for display and editing, adding bindable UI state to the lookup settings
 * from LookupFieldsBase. The type flags choose the input control. FieldDate and FieldBool convert
 * between editor values and the string FieldValue. The search properties drive a searchable list
 * when SqlCode is set. Tickets lists every ticket that shares this field, so that one value can be
 * saved to all of them.
 */
using CRMMobile.Consts;
using CRMMobile.Resx;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CRMMobile.Models
{
    public class AtendimentoParametrosViewModel : LookupFieldsBase
    {
        /// <summary>
        /// True when any item of the given ticket still has no value and is either required in the
        /// step or has an empty NextStepsRequired. A null array gives false.
        /// </summary>
        public static bool GetHasAdditionalInformation(AtendimentoParametrosViewModel[] itens, int ticketId)
        {
            if (itens == null)
            {
                return false;
            }
            return itens.Any(p => p.TicketId == ticketId && string.IsNullOrEmpty(p.FieldValue) && (p.RequiredInStep || string.IsNullOrEmpty(p.NextStepsRequired)));
        }

        /// <summary>
        /// Field types are compared upper-cased against fixed codes. A non-empty SqlCode makes the
        /// field a lookup, which turns off every type flag below except NotIsRadio. FieldType must
        /// be non-null before any of these flags is read.
        /// </summary>
        public bool NotIsRadio => !(string.Equals(FieldType.ToUpper(), "BOLEANO"));
        public bool IsString => string.Equals(FieldType.ToUpper(), "STRING") && !IsLookup;
        public bool IsValor => !IsLookup && (string.Equals(FieldType.ToUpper(), "REAL") || string.Equals(FieldType.ToUpper(), "INTEIRO"));
        public bool IsTexto => string.Equals(FieldType.ToUpper(), "TEXTO") && !IsLookup;
        public bool IsRadio => string.Equals(FieldType.ToUpper(), "BOLEANO") && !IsLookup;
        public bool IsData => string.Equals(FieldType.ToUpper(), "DATA") && !IsLookup;
        public bool IsLookup => !string.IsNullOrEmpty(SqlCode);

        public string PlaceHolderEntryCustom => IsLookup ? CrmConstsApp.LabelLockupSearch : CrmConstsApp.LabelEntrySearch;

        /// <summary>
        /// Taken once per instance from the current culture's short date pattern.
        /// </summary>
        public string MaskDate { get; set; } = CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern;

        /// <summary>
        /// These visibility and search setters raise change notification on every assignment, even
        /// when the value is unchanged.
        /// </summary>
        private bool _FrameSearchIsVisible;
        public bool FrameSearchIsVisible
        {
            get => _FrameSearchIsVisible;
            set
            {
                _FrameSearchIsVisible = value;
                NotifyPropertyChanged(nameof(FrameSearchIsVisible));
            }
        }

        private bool _ListLookupSearchIsVisible;
        public bool ListLookupSearchIsVisible
        {
            get => _ListLookupSearchIsVisible;
            set
            {
                _ListLookupSearchIsVisible = value;
                NotifyPropertyChanged(nameof(ListLookupSearchIsVisible));
            }
        }

        private bool _EmptyListIsVisible;
        public bool EmptyListIsVisible
        {
            get => _EmptyListIsVisible;
            set
            {
                _EmptyListIsVisible = value;
                NotifyPropertyChanged(nameof(EmptyListIsVisible));
            }
        }

        private bool _ListLookupSearchRefreshIsVisible;
        public bool ListLookupSearchRefreshIsVisible
        {
            get => _ListLookupSearchRefreshIsVisible;
            set
            {
                _ListLookupSearchRefreshIsVisible = value;
                NotifyPropertyChanged(nameof(ListLookupSearchRefreshIsVisible));
            }
        }

        private int _HeightListView;
        public int HeightListView
        {
            get => _HeightListView;
            set
            {
                _HeightListView = value;
                NotifyPropertyChanged(nameof(HeightListView));
            }
        }

        private string _SearchText;
        public string SearchText
        {
            get => _SearchText;
            set
            {
                _SearchText = value;
                NotifyPropertyChanged(nameof(SearchText));
            }
        }

        /// <summary>
        /// The getter returns the stored text unchanged. The setter parses with the current
        /// culture, stores a parsed date as yyyy-MM-dd and notifies FieldValue. Text that cannot be
        /// parsed, or that parses to DateTime.MinValue, sets FieldValue to null without a
        /// notification.
        /// </summary>
        public string FieldDate
        {
            get
            {
                return FieldValue;
            }

            set
            {
                DateTime date = DateTime.MinValue;
                DateTime.TryParse(value, out date);
                if (date != DateTime.MinValue)
                {
                    FieldValue = date.ToString("yyyy-MM-dd");
                    NotifyPropertyChanged(nameof(FieldValue));
                }
                else
                {
                    FieldValue = null;
                }
            }
        }
        private ObservableCollectionFast<AtendimentoSearchFieldModel> _ListSearchLookup = new ObservableCollectionFast<AtendimentoSearchFieldModel>();
        public ObservableCollectionFast<AtendimentoSearchFieldModel> ListSearchLookup
        {
            get => _ListSearchLookup;
            set
            {
                _ListSearchLookup = value;
                NotifyPropertyChanged(nameof(ListSearchLookup));
            }
        }

        /// <summary>
        /// Only the exact string "1" reads as true, so null or any other value reads as false. The
        /// setter stores "1" or "0".
        /// </summary>
        public bool FieldBool
        {
            get
            {
                if (!string.Equals(FieldValue, "1"))
                {
                    return false;
                }
                return true;
            }
            set
            {
                FieldValue = value ? "1" : "0";
                NotifyPropertyChanged(nameof(FieldValue));
            }
        }
        /// <summary>
        /// A new Command is created on each read. Running it flips FieldBool and notifies both
        /// FieldValue and FieldBool.
        /// </summary>
        public ICommand CheckedItem => new Command(() => { FieldBool = !FieldBool; NotifyPropertyChanged(nameof(FieldBool)); }, () => { return true; });

        /// <summary>
        /// Uses Description, or Name when Description is null or empty.
        /// </summary>
        public string TextLabelParamsFields
        {
            get
            {
                if (string.IsNullOrEmpty(Description))
                {
                    return Name;
                }
                return Description;
            }
        }

        #region Propriedades API
        public string NextStepsRequired { get; set; }
        public string FieldCode { get; set; }
        public string FieldValue { get; set; }
        public int TicketWorkFlowCode { get; set; }
        public string Application { get; set; }
        public int DisplayOption { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FieldType { get; set; }
        public int FieldSize { get; set; }
        public int ShowInSearch { get; set; }
        public bool RequiredInStep { get; set; }
        public bool InvisibleInStep { get; set; }
        public bool RequiredInPriorStep { get; set; }
        public bool ReadOnlyInStep { get; set; }
        public string CurrentTaskCode { get; set; }
        /// <summary>
        /// Holds one entry per ticket sharing this field, with that ticket's company, location,
        /// ticket id and row id. Saving copies FieldValue to each entry.
        /// </summary>
        public List<AtendimentoParamTicket> Tickets { get; set; }

        /// <summary>
        /// Packs this field's lookup settings, the typed search text and companyId into a
        /// BodySearch JSON string.
        /// </summary>
        public string GetJsonFieldsResults(string textsearch, int companyId)
        {
            return JsonConvert.SerializeObject(new BodySearch
            {
                CompanyId = companyId,
                FieldOrigin = FieldOrigin,
                CompanySqlCode = CompanySqlCode,
                SqlCode = SqlCode,
                KeyFields = KeyFields,
                LookupKeyFields = LookupKeyFields,
                LookupField = LookupField,
                LookupMainField = LookupMainField,
                TextSearch = textsearch,
                CompanyField = CompanyField
            });
        }

        #endregion
    }
}
