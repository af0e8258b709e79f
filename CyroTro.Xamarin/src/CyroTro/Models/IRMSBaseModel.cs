/*
 * A contract for models that carry both an integer IdSqlite key and a string id.
 */
namespace CyroTro.Models
{
    public interface IRMSBaseModel
    {
        int IdSqlite { get; set; }

        string id { get; set; }
    }
}
