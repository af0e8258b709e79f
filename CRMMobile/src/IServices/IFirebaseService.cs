/*
 * Contract with a single method that returns a token string.
 */
namespace CRMMobile.IServices
{
    public interface IFirebaseService
    {
        string GetToken();
    }
}
