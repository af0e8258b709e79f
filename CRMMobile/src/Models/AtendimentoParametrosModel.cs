/*
 * Carries one ticket field as the tickets API returns it and as it is sent back when saving. Each
 * row has the company, location and ticket ids, the field's code, type and value, step rules such
 * as RequiredInStep and NextStepsRequired, and lookup settings.
 */
using System;

namespace CRMMobile.Models
{
    public class AtendimentoParametrosModel  
    {
        public string CompanySqlCode { get; set; }
        public string SqlCode { get; set; }
        public string NextStepsRequired { get; set; }
        public string id { get; set; }
        public int CompanyId { get; set; }
        public int LocationId { get; set; }
        public int TickedId { get; set; }
        public int FieldOrigin { get; set; }
        public string FieldCode { get; set; }
        public string FieldValue { get; set; }
        public int TicketWorkFlowCode { get; set; }
        public string Application { get; set; }
        public int DisplayOption { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FieldType { get; set; }
        /// <summary>
        /// Maps the text FieldType to a CLR type, ignoring case: INT16, INT32 and INT64 all give
        /// int, DATETIME and DATA give DateTime, and every other value gives string. FieldType must
        /// not be null when this is read, because ToUpper is called on it.
        /// </summary>
        public Type Type
        {
            get
            {
                switch (this.FieldType.ToUpper())
                {
                    case "INT16":
                    case "INT32":
                    case "INT64":
                        return typeof(int);
                    case "DATETIME":
                    case "DATA":
                        return typeof(DateTime);
                    default:
                        return typeof(string);
                }
            }
        }

        public int FieldSize { get; set; }
        public int ShowInSearch { get; set; }

        public bool RequiredInStep { get; set; }
        public bool InvisibleInStep { get; set; }
        public bool RequiredInPriorStep { get; set; }
        public bool ReadOnlyInStep { get; set; }
        public string CurrentTaskCode { get; set; }
        public string KeyFields { get; set; }
        public string LookupKeyFields { get; set; }
        public string LookupField { get; set; }
        public string LookupMainField { get; set; }
        public string CompanyField { get; set; }
    }
}
