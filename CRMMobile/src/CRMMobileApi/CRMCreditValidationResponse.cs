/*
 * Base status plus a single Customer in CustomerCreditValidation, which the constructor creates
 * empty so the property is not null at first.
 */
using CRMMobile.Models;

namespace CRMMobile.CRMMobileApi
{
    public class CRMCreditValidationResponse : CRMBaseResponse
    {
        public CRMCreditValidationResponse()
        {
            CustomerCreditValidation = new Customer();
        }

        public Customer CustomerCreditValidation { get; set; }


    }
}
