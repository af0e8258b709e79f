/*
 * Shows the outcome of advancing service steps as a popup list of StepForwardResult items. One
 * constructor takes a list of results and a purpose, and builds the header from that purpose. The
 * other takes one AtendimentoBaseModel and a message, and turns the model into a single result.
 * Both constructors bind the same collection to ListResultView and can broadcast
 * "RefreshListOnAppearing" through MessagingCenter. Tapping the view button hands the results to
 * "AbrirDetalhesErro" subscribers and closes the popup.
 */
using CRMMobile.Models;
using CyroTro.Xamarin;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace CRMMobile.Views.Processos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtendimentoAvancoEtapaErrorViewPage : SOLRITRAPagePopUp
    {
        public Enums.CRMFinalidadeAprovacao Finalidade { get; set; }
        public INavigation AppNavigation { get; set; }

        /// <summary>
        /// Each constructor clears and refills this collection before setting it as ItemsSource, so
        /// the list shows only the results passed to that constructor.
        /// </summary>
        private ObservableCollectionFast<StepForwardResult> ListResult = new ObservableCollectionFast<StepForwardResult>();

        public AtendimentoAvancoEtapaErrorViewPage(List<StepForwardResult> listResult, Enums.CRMFinalidadeAprovacao finalidade, INavigation appNavigation)
        {
            InitializeComponent();
            Finalidade = finalidade;
            AppNavigation = appNavigation;
            SetTextoFinalidade();
            ListResult.Clear();
            ListResult.AddRange(listResult);
            ListResultView.BindingContext = this;
            ListResultView.ItemsSource = ListResult;
            // This constructor always sends the refresh message, while the other sends it only
            // when refreshBasePage is true.
            MessagingCenter.Send(string.Empty, "RefreshListOnAppearing");
        }


        public AtendimentoAvancoEtapaErrorViewPage(AtendimentoBaseModel atendimentoBase, string Message, INavigation appNavigation, bool refreshBasePage = false)
        {
            InitializeComponent();
            AppNavigation = appNavigation;
            LabelMensagem.Text = Message;
            ListResult.Clear();
            // The single model becomes a one-element list whose entry is marked HasProcessed
            // false.
            ListResult.AddRange(new List<StepForwardResult>() { CreateStepFoward(atendimentoBase) });
            ListResultView.BindingContext = this;
            ListResultView.ItemsSource = ListResult;

            if (refreshBasePage)
            {
                MessagingCenter.Send(string.Empty, "RefreshListOnAppearing");
            }
        }

        /// <summary>
        /// The header defaults to the rejected label, and only the Aprovar purpose switches it to
        /// the approved label before it is placed into the result message format.
        /// </summary>
        private void SetTextoFinalidade()
        {
            string textreprovada = Resx.AppResource.CrmLabelReprovadas;
            if (Finalidade == Enums.CRMFinalidadeAprovacao.Aprovar)
            {
                textreprovada = Resx.AppResource.CrmLabelAprovadas;
            }
            LabelMensagem.Text = string.Format(Resx.AppResource.CrmMsgResultadoAvancoTarefas, textreprovada);
        }

        public void ClosePopUpErrorPage()
        {
            this.CloseAllModal(this.Navigation);
        }

        private void BarSlideDown_Tapped(object sender, EventArgs e)
        {
            ClosePopUpErrorPage();
        }

        private void btnView_Clicked(object sender, EventArgs e)
        {
            // ToList sends a new list, so subscribers get results that do not depend on this
            // page's collection after it closes.
            MessagingCenter.Send(ListResult.ToList(), "AbrirDetalhesErro");
            ClosePopUpErrorPage();
        }

        private StepForwardResult CreateStepFoward(AtendimentoBaseModel atendimentoBase)
        {
            return new StepForwardResult()
            {
                CompanyId = atendimentoBase.CompanyId,
                LocationId = atendimentoBase.LocationId,
                TicketId = atendimentoBase.TicketId,
                ResultMessage = atendimentoBase.Message,
                HasProcessed = false
            };
        }



    }
}
