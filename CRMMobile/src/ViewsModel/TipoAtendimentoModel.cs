/*
 * Data shape for a ticket-type item; displayText joins companyId and name, so companyId 3 and name
 * "X" give "3 - X".
 */
using System;

namespace CRMMobile.ViewsModel
{
    public class TipoAtendimentoModel
    {
        public string id { get; set; }
        public Int32 companyId { get; set; }
        public Int32 ticketWorkFlowCode { get; set; }
        public string name { get; set; }
        public string description { get; set; }
        public string displayText
        {
            get
            {
                return $"{companyId} - {name}";
            }
        }
    }
}
