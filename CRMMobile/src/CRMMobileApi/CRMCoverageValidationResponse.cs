/*
 * Base status plus a list of CoverageValidation items, which has no initializer and stays null
 * until assigned.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMCoverageValidationResponse: CRMBaseResponse
    {
        public List<CoverageValidation> ValidationsList { get; set; }
    }
}
