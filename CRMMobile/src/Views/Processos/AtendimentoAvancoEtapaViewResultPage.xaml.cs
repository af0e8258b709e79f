/*
 * Displays the step-forward results handed in by the caller, loading them into an observable
 * collection that serves as the list view's items source.
 */
using CRMMobile.Models;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace CRMMobile.Views.Processos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtendimentoAvancoEtapaViewResultPage : CyroTro.Xamarin.SOLRITRAContentPage
    {
        private ObservableCollectionFast<StepForwardResult> ListResult = new ObservableCollectionFast<StepForwardResult>();
        public AtendimentoAvancoEtapaViewResultPage(List<StepForwardResult> listResult)
        {
            InitializeComponent();

            // Items are loaded before the collection is bound to the view, so the list shows them
            // when the page first renders.
            ListResult.AddRange(listResult);
            ListResultView.ItemsSource = ListResult;
        }

        /// <summary>
        /// Adds nothing beyond the base page's appearing behaviour.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

    }
}
