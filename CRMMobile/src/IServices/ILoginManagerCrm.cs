/*
 * Extends ILoginManager with an asynchronous Login call that returns a SOLRITRALoginResult.
 */
using CyroTro.Xamarin;
using System.Threading.Tasks;

namespace CRMMobile.IServices
{
    public interface ILoginManagerCrm : ILoginManager
    {
        Task<SOLRITRALoginResult> Login(SOLRITRALoginParams loginParams);
    }
}
