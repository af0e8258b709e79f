/*
 * Composite ticket key: company, location and ticket ids form the unique SQLite index
 * TicketUnique, in that order, allowing one row per ticket.
 */
using SQLite;

namespace CRMMobile.Models
{
    public class TicketKey : BaseModel
    {
        [Indexed(Name = "TicketUnique", Order = 1, Unique = true)]
        public int CompanyId { get; set; }
        [Indexed(Name = "TicketUnique", Order = 2, Unique = true)]
        public int LocationId { get; set; }
        [Indexed(Name = "TicketUnique", Order = 3, Unique = true)]
        public int TicketId { get; set; }

        public string TicketCode
        {
            get
            {
                // Dash-joined, for example 1-2-3.
                return $"{CompanyId}-{LocationId}-{TicketId}";
            }
        }

    }

    public class TicketBase : TicketKey
    {
        /// <summary>
        /// Pipe-joined, for example 1|2|3, the same form the ticket API paths use.
        /// </summary>
        public string Id => $"{this.CompanyId}|{this.LocationId}|{this.TicketId}";
    }
}
