/*
 * Shows a list of ticket fields taken from the view model passed in, and keeps that model's
 * EnabledSave flag in step with what the user edits. Typing and check taps update the flag
 * directly. A lookup tap opens a search page modally, passing it the tapped parameter and this
 * same model instance.
 */
using CRMMobile.Consts;
using CRMMobile.Models;
using CRMMobile.Services;
using Newtonsoft.Json;
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace CRMMobile.Views.Tarefas
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class ParamsFieldsCompAtendPage : ContentPage
    {
        public CrmMultiplesFieldsTicketViewModel model = null;
        public SearchResultParam ResultParam { get; set; }
        public INavigation navigation { get; set; }
        public ParamsFieldsCompAtendPage(CrmMultiplesFieldsTicketViewModel pitem, INavigation pNavigation)
        {
            InitializeComponent();
            ResultParam = new SearchResultParam();
            navigation = pNavigation;
            model = pitem;
            // When itensStep is null or empty, the list shows itensRequiredInStep instead.
            if (model.itensStep == null || !model.itensStep.Any())
            {
                this.collectionViewFields.ItemsSource = model.itensRequiredInStep;

            }
            else
            {
                this.collectionViewFields.ItemsSource = model.itensStep;

            }

            this.collectionViewFields.IsVisible = true;
            
        }

       

        private void fieldString_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any non-empty text enables saving at once; clearing the text lets
            // model.GetEnabledSave() recompute the flag.
            if (!string.IsNullOrEmpty(e.NewTextValue))
                model.EnabledSave = true;
            else
            {
                model.EnabledSave = model.GetEnabledSave();
            }
        }

        private void FrameSearchLoopup_Tapped(object sender, EventArgs e)
        {
            try
            {

                // The tap's parameter must be an AtendimentoParametrosViewModel; if the cast
                // fails, the exception is caught below and the tap does nothing.
                var tap = (TappedEventArgs)e;

                var paramPage = new PageSearchLookup((AtendimentoParametrosViewModel)tap.Parameter,model);


                paramPage.OpenInModal(navigation, false);


            }
            catch
            {

            }


        }

        private void FrameCheck_Tapped(object sender, EventArgs e)
        {
            // Enables save unconditionally, whatever the check's new state.
            model.EnabledSave = true;

        }

    }

}
