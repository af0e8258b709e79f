/*
 * Holds a bindable list of search models that a view changes through two commands. AddItemCommand
 * appends the model passed as its parameter, and DeleteItemCommand removes it. Each command sets
 * IsBusy around one collection call.
 */
using CRMMobile.Models;
using System;
using Xamarin.Forms;

namespace CRMMobile.ViewsModel
{
    public class AtendimentoSearchVM : BaseViewModel
    {
        #region [properties]
        public ObservableCollectionFast<AtendimentoSearchModel> Items { get; set; }

        public Command AddItemCommand { get; set; }

        public Command DeleteItemCommand { get; set; }
        #endregion [properties]

        public AtendimentoSearchVM()
        {
            Items = new ObservableCollectionFast<AtendimentoSearchModel>();

            AddItemCommand = new Command<AtendimentoSearchModel>
                ((par) => ExecuteAddItemCommand(par));

            DeleteItemCommand = new Command<AtendimentoSearchModel>
                ((par) => ExecuteDeleteItemCommand(par));
        }

        private void ExecuteDeleteItemCommand(AtendimentoSearchModel itm)
        {
            // Any exception from the collection call is swallowed, and finally still clears IsBusy
            // in every case.
            IsBusy = true;
            try
            {
                Items.RemoveItem(itm);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

        private void ExecuteAddItemCommand(AtendimentoSearchModel itm)
        {
            IsBusy = true;
            try
            {
                Items.Add(itm);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                IsBusy = false;
            }
        }

    }
}
