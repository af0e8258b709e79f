/*
 * Backs the tabbed customer screen: builds a details view model and a quote-list view model from
 * one Customer, and keeps its id, full name and document number for opening the edit page.
 */
using System;
using System.Windows.Input;
using CRMMobile.Helpers;
using CRMMobile.Models;
using CRMMobile.Views;
using GalaSoft.MvvmLight.Command;
using Xamarin.Forms;

namespace CRMMobile.ViewModels
{
    public class PersonInfoTabbedViewModel : BaseViewModel
    {
        #region Atributos
        int personId;
        string fullName;
        string documentNumber;
        #endregion
        public PersonInfoTabbedViewModel(Customer customer)
        {
            // LoadCustomer, run by this constructor, sets MainViewModel.SalesItemTemplate, which
            // picking a quote later writes QuoteId into.
            QueryPersonViewModel = new QueryPersonViewModel(customer);
            QuoteDetailsListViewModel = new QuoteDetailsListViewModel(customer.PersonId)
            {
                PersonId = customer.PersonId,
                CreditScoreId = customer.CreditScoreId,
                ValueSegmentId = customer.ValueSegmentId
            };
            personId = customer.PersonId;
            fullName = string.Concat(customer.FirstName, " ", customer.LastName);
            documentNumber = customer.DocumentNumber;

        }
        public QueryPersonViewModel QueryPersonViewModel { get; set; }
        public QuoteDetailsListViewModel QuoteDetailsListViewModel { get; set; }

        public ICommand EditCommand
        {
            get { return new RelayCommand(Edit); }
        }
        private async void Edit()
        {
            // FirstName carries the first and last name joined with a space, and LastName is left
            // unset.
            Customer customer = new Customer
            {
                PersonId = personId,
                FirstName = fullName,
                DocumentNumber = documentNumber
                
            };

            await Application.Current.MainPage.Navigation.PushAsync(new Views.EditPersonPage(customer));
        }
    }
}
