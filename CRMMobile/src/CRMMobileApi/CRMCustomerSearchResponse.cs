/*
 * Base status plus one Customer object, not a collection, held in Customers and created empty by
 * the constructor.
 */
using CRMMobile.Models;

namespace CRMMobile.CRMMobileApi
{
    public class CRMCustomerSearchResponse : CRMBaseResponse
    {
        public CRMCustomerSearchResponse()
        {
            Customers = new Customer();
        }

        public Customer Customers { get; set; }
    }
}
