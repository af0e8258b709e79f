/*
 * Base status plus a list of Descriptor items; the constructor creates it empty, so a result with
 * no descriptors reads as zero entries rather than null.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class CRMLoadDescriptorResponse: CRMBaseResponse
    {
        public CRMLoadDescriptorResponse()
        {
            DescriptorList = new List<Descriptor>();
        }

        public List<Descriptor> DescriptorList { get; set; }
    }
}
