/*
 * Base status plus the file record's raw bytes, which stay null until assigned.
 */
namespace CRMMobile.CRMMobileApi
{
    public class GetFileRecordResponse : CRMBaseResponse
    {
        public byte[] FileRecordData { get; set; }
    }
}
