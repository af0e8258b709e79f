/*
 * Carries the settings for one API request: target server, resource path, body, paging query,
 * filters, media type and HTTP verb, on top of the login fields it inherits. FullAddress rebuilds
 * the request URL from these each time it is read. Clone gives a shallow copy, so a caller can
 * change fields for a side request.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace CyroTro.Xamarin.IServices
{
    public class ApiServiceParams : SOLRITRALoginParams, ICloneable
    {
        public bool IgnoreShowMessageError { get; set; }

        public string AppServerUrl { get; set; }

        public string Resource { get; set; }

        public string Content { get; set; }

        public ParamsQueryUrl ParamsQuery { get; set; }

        public List<string> Filters { get; set; }

        public string MediaType { get; set; } = "application/json";

        public Encoding EncodingKind { get; set; } = Encoding.UTF8;

        public ApiRequestTypes RequestTypes { get; set; } = ApiRequestTypes.PostAsync;        

        public string FullAddress
        {
            get
            {
                var fullAddress = this.AppServerUrl + "/" + this.Resource;

                if (this.ParamsQuery != null)
                {
                    var initChar = "?";
                    // A resource that already carries a query string gets the paging parameters
                    // joined with & instead.
                    if (this.Resource.Contains("?")) initChar = "&";

                    fullAddress = this.AppServerUrl + "/" + this.Resource + initChar + GetParamsQuery();
                }

                if (this.Filters != null && this.Filters.Count > 0) // Dependendo da API, como é o caso da Valrelin, apenas 1 filtro é permitido
                    fullAddress += (fullAddress.Contains("?") ? "&" : "?") + "$filter=(" + this.Filters[0] + ")";

                return fullAddress;
            }
        }

        private string GetParamsQuery()
        {
            // A page of zero or less falls back to 1, and a pageSize of zero or less falls back to
            // 100. Parameter and Filters are appended as given, with no name of their own.
            var paramQuery = $"page={(this.ParamsQuery.Page > 0 ? this.ParamsQuery.Page : 1)}&pageSize={(this.ParamsQuery.PageSize > 0 ? this.ParamsQuery.PageSize : 100)}";

            if (!string.IsNullOrEmpty(this.ParamsQuery.Parameter))
                paramQuery += "&" + this.ParamsQuery.Parameter.Trim();

            if (!string.IsNullOrEmpty(this.ParamsQuery.OrderBy))
                paramQuery += "&order=" + this.ParamsQuery.OrderBy.Trim();

            if (!string.IsNullOrEmpty(this.ParamsQuery.Fields))
                paramQuery += "&fields=" + this.ParamsQuery.Fields.Trim();

            if (!string.IsNullOrEmpty(this.ParamsQuery.Filters))
                paramQuery += "&" + this.ParamsQuery.Filters.Trim();

            return paramQuery;
        }

        public object Clone()
        {
            // The copy is shallow, so ParamsQuery and Filters stay shared with the original until
            // they are replaced.
            return this.MemberwiseClone();
        }
    }

    public class ParamsQueryUrl 
    {
        public int Page { get; set; } = 1;
        public int PageSize { get; set; } = 50;

        public string Parameter { get; set; }
        public string OrderBy { get; set; }
        public string Fields { get; set; } 
        public string Filters { get; set; } 
    }
}
