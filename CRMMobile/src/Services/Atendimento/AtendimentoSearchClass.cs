/*
 * Supplies the fixed set of status filter buttons for ticket search. Each BtnSearch pairs a
 * one-letter status code with its localized caption, and all ten are added once, in the
 * constructor.
 */
using System.Collections.Generic;
using CRMMobile;
using CyroTro.Xamarin;

namespace CRMMobile.Services.Atendimento
{
    public class AtendimentoSearchClass
    {
        /// <summary>
        /// Filled by the constructor; its order is the order in which GetButtons adds the entries.
        /// </summary>
        public List<BtnSearch> Buttons { get; set; }

        public AtendimentoSearchClass()
        {
            this.Buttons = new List<BtnSearch>();
            GetButtons();
        }

        /// <summary>
        /// Each FilterStatus letter is the status code the search filters on; the captions come
        /// from the app's resource strings, so they follow the device language.
        /// </summary>
        private void GetButtons()
        {
            this.Buttons.Add(new BtnSearch { FilterStatus = "A", Text = CRMMobile.Resx.AppResource.CrmLabelSaEmAndamento });
            this.Buttons.Add(new BtnSearch { FilterStatus = "R", Text = CRMMobile.Resx.AppResource.CrmLabelSaConcluido });
            this.Buttons.Add(new BtnSearch { FilterStatus = "O", Text = CRMMobile.Resx.AppResource.CrmLabelSaConcluidoAConf });
            this.Buttons.Add(new BtnSearch { FilterStatus = "F", Text = CRMMobile.Resx.AppResource.CrmLabelSaConfirmado });
            this.Buttons.Add(new BtnSearch { FilterStatus = "U", Text = CRMMobile.Resx.AppResource.CrmLabelSaConcluidoAut });
            this.Buttons.Add(new BtnSearch { FilterStatus = "V", Text = CRMMobile.Resx.AppResource.CrmLabelSaAvaliado });
            this.Buttons.Add(new BtnSearch { FilterStatus = "G", Text = CRMMobile.Resx.AppResource.CrmLabelSaAgendado });
            this.Buttons.Add(new BtnSearch { FilterStatus = "E", Text = CRMMobile.Resx.AppResource.CrmLabelSaAgendadoResp });
            this.Buttons.Add(new BtnSearch { FilterStatus = "T", Text = CRMMobile.Resx.AppResource.CrmLabelSaAguardando3os });
            this.Buttons.Add(new BtnSearch { FilterStatus = "D", Text = CRMMobile.Resx.AppResource.CrmLabelSaDespertado });
        }
    }
}
