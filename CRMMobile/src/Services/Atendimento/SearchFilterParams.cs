/*
 * Collects search criteria and turns them into a filter expression using eq, ne, ge, le and
 * startswith, which is read through GetApiFilter. FilterDateType chooses a date clause first.
 * Requester, status and ticket-type clauses are then each built as OR groups and chained with "
 * and ". The combined non-date part is wrapped in one more pair of parentheses and joined to the
 * date clause. Null lists, empty lists and unset dates add nothing, so with no criteria the result
 * is an empty string.
 */
using CRMMobile.Enums;
using CRMMobile.Models;
using CRMMobile.ViewsModel;
using System;
using System.Collections.Generic;
using System.Text;

namespace CRMMobile.Services.Atendimento
{
    public class SearchFilterParams
    {
        public FilterDateType FilterDateType { get; set; }
        public DateTime FirstDate { get; set; }
        public DateTime SecondDate { get; set; }
        public List<string> RequesterList { get; set; }
        public List<AtendimentoSearchModel> RequesterListTipoAtendimento { get; set; }
        public List<string> StatusList { get; set; }

        /// <summary>
        /// The string is rebuilt from the current property values on every read.
        /// </summary>
        public string GetApiFilter
        {
            get
            {
                return GetFilters();
            }
        }
        /// <summary>
        /// Example: no dates or requesters and StatusList ["A","B"]. The status part is "(status eq
        /// 'A' or status eq 'B'\n)", and the outer wrap makes it "((status eq 'A' or status eq
        /// 'B'\n))".
        /// </summary>
        private string GetFilters()
        {
            string filters = string.Empty;
            // Any other FilterDateType value leaves filters empty.
            if(this.FilterDateType == FilterDateType.DataEspecifica )
            {
                filters = GetFilterStartDate();
            }
            else if(this.FilterDateType == FilterDateType.Periodo )
            {
                filters = GetFilterPeriodo();
            }
            var filterRequesters = GetFilterRequesters();
            // needsOperatorAnd is recomputed after each append, so a clause gets a leading " and "
            // only when text already precedes it.
            var needsOperatorAnd = !string.IsNullOrEmpty(filterRequesters);
            filterRequesters += GetFilterStatus(needsOperatorAnd);
            needsOperatorAnd = !string.IsNullOrEmpty(filterRequesters);
            filterRequesters += GetFilterTipoAtendimento(needsOperatorAnd);
            var andDateRequesters = string.Empty;

            if (!string.IsNullOrEmpty(filters))
            {
                // The date clause and the requester group are joined with " and " only when both
                // are non-empty.
                andDateRequesters = " and ";
            }
            if (!string.IsNullOrEmpty(filterRequesters))
            {
                filters = filters + andDateRequesters + "(" + filterRequesters + ")";
            }
            return filters;
        }

        /// <summary>
        /// Every SearchCodes entry of every model adds one "(ticketworkflowcode eq … and companyId
        /// eq …)" term, and all the terms are ORed together in a single group.
        /// </summary>
        private string GetFilterTipoAtendimento(bool hasFilter)
        {
            StringBuilder retorno = new StringBuilder();
            if (this.RequesterListTipoAtendimento != null)
            {
                foreach (AtendimentoSearchModel requestItem in this.RequesterListTipoAtendimento)
                {
                    requestItem.SearchCodes.ForEach(codes =>
                    {
                        if (retorno.Length <= 0)
                        {
                            retorno.Append($"(ticketworkflowcode eq '{codes.ticketWorkFlowCode}' and companyId eq '{codes.companyId}')");
                        }
                        else
                        {
                            // AppendLine adds a line break after each term except the first, and
                            // those breaks stay inside the parentheses.
                            retorno.AppendLine($" or (ticketworkflowcode eq '{codes.ticketWorkFlowCode}' and companyId eq '{codes.companyId}')");
                        }
                    });
                }
            }

            // hasFilter is true when requester or status text already exists, so this group is
            // joined to it with " and ".
            string andOperator = hasFilter ? " and " : "";

            if (retorno.Length > 0)
            {
                return andOperator + "(" + retorno.ToString() + ")";
            }
            else
            {
                return retorno.ToString();
            }
        }

        private string GetFilterStartDate()
        {
            // DateTime.MinValue marks an unset date and yields no clause.
            if(this.FirstDate.Equals(DateTime.MinValue))
            {
                return String.Empty;
            }
            // The "yyyy-MM-dd" format drops the time part, so the range runs from FirstDate's day
            // to the following day, with "le" including that next day.
            return $"(startDate ge '{this.FirstDate.ToString("yyyy-MM-dd")}' and startDate le '{this.FirstDate.AddDays(1).ToString("yyyy-MM-dd")}')";
        }

        private string GetFilterPeriodo()
        {
            // If either date is unset, the whole period clause is dropped; FirstDate alone does
            // not produce a clause.
            if (this.FirstDate.Equals(DateTime.MinValue) || this.SecondDate.Equals(DateTime.MinValue))
            {
                return String.Empty;
            }
            // Adding one day to SecondDate keeps the last chosen day inside the range. Unlike the
            // specific-date clause, this one has no parentheses of its own.
            return $"startDate ge '{this.FirstDate.ToString("yyyy-MM-dd")}' and startDate le '{this.SecondDate.AddDays(1).ToString("yyyy-MM-dd")}'";
        }

        private string GetFilterRequesters()
        {
            StringBuilder retorno = new StringBuilder();
            if(this.RequesterList != null)
            {
                foreach(string requestItem in this.RequesterList)
                {
                    // Single quotes are doubled so they stay inside the quoted literal, for
                    // example a'b becomes a''b. A null item stays null and interpolates as empty
                    // text, giving startswith(…, '').
                    string escapedItem = requestItem?.Replace("'", "''");
                    if (retorno.Length <= 0)
                    {
                        // A requester matches on requesterCustomerName when that field is set, and
                        // otherwise on createdUserName. Each item adds both alternatives, ORed
                        // with the terms before it.
                        retorno.Append($"(requesterCustomerName ne null and startswith(requesterCustomerName ,'{escapedItem}'))" +
                            $"  or (requesterCustomerName eq null and startswith(createdUserName, '{escapedItem}'))");
                    }
                    else
                    {
                        retorno.AppendLine($" or (requesterCustomerName ne null and startswith(requesterCustomerName ,'{escapedItem}'))" +
                            $"  or (requesterCustomerName eq null and startswith(createdUserName, '{escapedItem}'))");
                    }
                }
            }

            if(retorno.Length > 0)
            {
                return "(" + retorno.ToString() + ")";
            }
            else
            {
                return "";
            }
        }
        private string GetFilterStatus(bool hasFilter)
        {
            StringBuilder retorno = new StringBuilder();
            if (this.StatusList != null)
            {
                foreach (string requestItem in this.StatusList)
                {
                    if (retorno.Length <= 0)
                    {
                        // Status values are inserted into the quotes exactly as given.
                        retorno.Append($"status eq '{requestItem}'");
                    }
                    else
                    {
                        retorno.AppendLine($" or status eq '{requestItem}'");
                    }
                }
            }

            // hasFilter is true when requester text exists, so the status group is joined to it
            // with " and ".
            string andOperator = hasFilter ? " and " : "";

            if (retorno.Length > 0)
            {
                return andOperator +  "("+ retorno.ToString() +")";
            }
            else
            {
                return retorno.ToString();
            }
        }
    }
}
