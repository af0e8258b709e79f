/*
 * Wraps the rows sent in one multiples-fields save for a ticket.
 */
namespace CRMMobile.Models
{
    public class CrmMultiplesFieldsTicketModel
    {
        public AtendimentoParametrosModel[] itens { get; set; }

    }
}
