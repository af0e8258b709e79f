/*
 * Selectable search row that holds search text and codes and toggles ItemSelected through a bound
 * command.
 */
using CRMMobile.ViewsModel;
using System.Collections.Generic;

namespace CRMMobile.Models
{
    public class AtendimentoSearchModel : BaseModel
    {
        private bool _itemselected;

        public string SearchText { get; set; }
        public List<TipoAtendimentoComplement> SearchCodes { get; set; }
        public bool ItemSelected
        {
            get => _itemselected;
            set
            {
                _itemselected = value;
                NotifyPropertyChanged("ItemSelected");
            }
        }

        /// <summary>
        /// Each read builds a new Command; executing it flips ItemSelected, whose setter raises the
        /// change notification, and canExecute is always true.
        /// </summary>
        public System.Windows.Input.ICommand SelectItem
        {
            get
            {
                return new Xamarin.Forms.Command(
                    execute: () => {
                        ItemSelected = !ItemSelected;
                    },
                    canExecute: () => true
                );
            }
        }
    }
}
