/*
 * Base status plus a list of PersonType items, which the constructor creates empty so readers need
 * no null check.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMLoadPersonTypesResponse: CRMBaseResponse
    {
        public CRMLoadPersonTypesResponse()
        {
            PersonTypes = new List<PersonType>();
        }

        public List<PersonType> PersonTypes { get; set; }
    }
}
