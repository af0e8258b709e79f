/*
 * Base status plus a Value of type T; the new() constraint lets Value start as a fresh instance
 * instead of null.
 */
namespace CRMMobile.CRMMobileApi
{
    public class CRMBaseGenericResponse<T>: CRMBaseResponse where T : new()
    {
        public T Value { get; set; } = new T();
    }
}
