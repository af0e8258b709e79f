/*
 * Shows a success popup after tasks are approved or rejected, filling its message label from
 * resource strings chosen by the outcome and the task count. Both the OK button and the close tap
 * dismiss it the same way: they broadcast messages through MessagingCenter, then close the modals.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CRMMobile.Resx;
using CyroTro.Xamarin;
using Xamarin.Essentials;
using CRMMobile.Enums;
using static CRMMobile.Views.AtendimentoBasePage;

namespace CRMMobile.Views.Processos
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AtendimentoAvancoEtapaSucessViewPage : SOLRITRAPagePopUp
	{
        /// <summary>
        /// totalTarefas defaults to 1, so callers that omit it get the singular message.
        /// </summary>
        public AtendimentoAvancoEtapaSucessViewPage(CRMFinalidadeAprovacao finalidade, int totalTarefas = 1)
		{
			InitializeComponent ();
            SetTextoFinalidade(finalidade, totalTarefas);
        }

        public void SetTextoFinalidade(CRMFinalidadeAprovacao finalidade, int totalTarefas)
        {
            // Any count of 1 or less, including zero or a negative value, takes the singular
            // branch.
            if(totalTarefas > 1)
            {
                // Any finalidade other than Aprovar is treated as a rejection.
                string textoTemplate = finalidade == CRMFinalidadeAprovacao.Aprovar ? AppResource.CrmLabelAprovadas : AppResource.CrmLabelReprovadas;
                LabelMensagem.Text = String.Format(AppResource.CrmMsgResultadoAvancoTarefasSucesso, textoTemplate);
            }
            else
            {
                string textoTemplate = finalidade == CRMFinalidadeAprovacao.Aprovar ? AppResource.CrmLabelAprovada : AppResource.CrmLabelReprovada;
                LabelMensagem.Text = String.Format(AppResource.CrmMsgResultadoAvancoTarefaSucesso, textoTemplate);
            }
        }

        public void FecharFrameSucesso()
        {
            CloseAllModal(Navigation);
        }

        private void btnOk_Clicked(object sender, EventArgs e)
        {
            FecharSucesso();
        }

        private void FecharSucesso()
        {
            // The messages are sent before the modals are closed.
            MessagingCenter.Send(new ParamFechaEdicaoAtendimento() { Close = true }, "FechaEdicaoAtendimento");
            MessagingCenter.Send(string.Empty, "RefreshAtendimentosPage");
            FecharFrameSucesso();
        }

        private void TapClosePopUp_Tapped(object sender, EventArgs e)
        {
            FecharSucesso();
        }
    }
}
