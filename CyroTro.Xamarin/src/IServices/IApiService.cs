/*
 * Declares connection status codes (FAILURE is 0, OK is 1) and four request kinds named after the
 * async HTTP methods. The service contract takes request parameters and a failure message and
 * returns an ApiServiceReturn asynchronously.
 */
using System.Threading.Tasks;

namespace CyroTro.Xamarin.IServices
{
    public enum ConnectionStatusEnum
    {
        FAILURE = 0,
        OK = 1
    }

    public enum ApiRequestTypes
    {
        GetAsync,
        PostAsync,
        PutAsync,
        DeleteAsync
    }
    public interface IApiService
    {
        Task<ApiServiceReturn> ApiServiceAccess(ApiServiceParams ApiParams, string MessageFail);
    }
}
