/*
 * Base status plus a list of FileRecord items, which the constructor creates empty so a result
 * with no records reads as zero entries.
 */
using CRMMobile.Models;
using System.Collections.Generic;

namespace CRMMobile.CRMMobileApi
{
    public class LoadFileRecordResponse : CRMBaseResponse
    {
        public LoadFileRecordResponse()
        {
            FileRecords = new List<FileRecord>();
        }

        public List<FileRecord> FileRecords { get; set; }
    }
}
