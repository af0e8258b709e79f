/*
 * Models a ticket file attachment as the API returns it and turns its raw fields into display
 * values. FileSizeMB formats the size, and FileExtension picks an icon file from the extension in
 * the file name. Deserialize, on the model and on AtendimentoArquivoAnexoResult, turns JSON into
 * objects and rethrows any parse failure as an ArgumentException carrying the resource message.
 * AtendimentoArquivoAnexoResult holds one page of attachments plus a hasNext flag.
 */
using Newtonsoft.Json;
using System;
using System.Linq;

namespace CRMMobile.Models
{
    public class AtendimentoArquivoAnexoModel
    {
        /// <summary>
        /// Wraps the raw bytes of a file; the File property holds an array of these.
        /// </summary>
        public class FileArchive
        {
            public byte[] Archive { get; set; }
        }

        public string id { get; set; }
        public int FileCode { get; set; }
        public int AttendantCode { get; set; }
        public int AttendantInCurrentCode { get; set; }
        public int TicketCode { get; set; }
        public short CompanyCode { get; set; }
        public short CompanyAttendantCurrentCode { get; set; }
        public short CompanyAttendantCode { get; set; }
        public int LocationCode { get; set; }
        public DateTime LastTicketChangeDate { get; set; }
        public string DescriptionFile { get; set; }
        public string HtmlReport { get; set; }
        public string FileName { get; set; }
        public FileArchive[] File { get; set; }
        public short Finality { get; set; }
        public string CreatedUserCode { get; set; }
        public DateTime CreatedDate { get; set; }
        public string ModifiedUserCode { get; set; }
        public DateTime ModifiedDate { get; set; }
        public decimal FileSize { get; set; }
        public string FileSizeMB
        {
            get
            {
                // Any value whose whole part is below 1, negatives included, is shown in kb.
                // Larger values are truncated, not rounded, so 2.9 becomes "2MB".
                if (Math.Truncate(this.FileSize) < 1)
                {
                    // Example: 0.12346 rounds to 0.1235, times 1000 gives 123.5, and rounding to 0
                    // places (to even at a midpoint) gives "124kb".
                    decimal SizeMB = Math.Round(this.FileSize,4);
                    //pegar somente o valor 
                    SizeMB *= 1000;
                    SizeMB = Math.Round(SizeMB,0);
                    return SizeMB.ToString() + "kb";
                }
                else
                {
                    return Math.Truncate(this.FileSize).ToString() + "MB";
                }
            }
        }

        public string Status { get; set; }
        public string FileExtension
        {
            get
            {
                // Requires FileName to be set. The text after the last dot is used, so
                // "plan.v2.XLSX" gives "xlsx" and doc_xls.png. A name with no dot gives the whole
                // name, and a name ending in a dot gives "", so both fall to doc_all.png.
                string strExtension = this.FileName
                    .ToLower()
                    .Split('.')
                    .LastOrDefault();

                if (strExtension != null)
                {
                    switch (strExtension.ToUpper())
                    {
                        case "XLS":
                        case "XLSX":
                            {
                                return "doc_xls.png";
                            }
                        case "DOC":
                        case "DOCX":
                            {
                                return "doc_docx.png";
                            }
                        case "PDF":
                            {
                                return "doc_pdf.png";
                            }
                        default:
                            {
                                return "doc_all.png";
                            }
                    }
                }
                else
                {
                    return "doc_all.png";
                }
            }
        }
        public static AtendimentoArquivoAnexoModel Deserialize(string resultJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<AtendimentoArquivoAnexoModel>(resultJson);
            }
            catch (Exception ex)
            {
                // The original exception's message is folded into the formatted resource text; the
                // exception itself is not attached as an inner exception.
                throw new ArgumentException(
                     string.Format(
                        CRMMobile.Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message
                        )
                    );
            }
        }
    }

    public class AtendimentoArquivoAnexoResult
    {
        public bool hasNext { get; set; }
        public AtendimentoArquivoAnexoModel[] items { get; set; }
        public static AtendimentoArquivoAnexoResult Deserialize(string resultJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<AtendimentoArquivoAnexoResult>(resultJson);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format(
                        CRMMobile.Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message
                        )
                    );
            }
        }
    }
}
