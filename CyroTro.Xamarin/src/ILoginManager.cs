/*
 * Declares the possible login outcome codes and an authentication contract. Its asynchronous Login
 * takes parameters and returns a result object, and the contract adds logout, an authentication
 * check, opening login and creating a user notification.
 */
using System.Threading.Tasks;

namespace CyroTro.Xamarin
{
    public enum SOLRITRALoginStatusEnum
    {
        LoginOk,
        UserNotFound,
        ProjectNotSelected,
        InvalidPassword,
        UnknownError,
        NotPermisionProject,
        FailureWithMessage
    }

    public interface ILoginManager
    {
        Task<SOLRITRALoginResult> Login(SOLRITRALoginParams loginParams);

        void Logout();

        bool IsAutheticated();

        void OpenLogin();

        void CreateUserApplicationNotification();
    }
}
