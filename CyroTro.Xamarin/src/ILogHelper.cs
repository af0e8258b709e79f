/*
 * An asynchronous logging contract for exceptions with or without details, plus separate info and
 * error entries that each take details.
 */
using System;
using System.Threading.Tasks;

namespace CyroTro.Xamarin
{
    public interface ILogHelper
    {
        Task AddLogAsync(Exception ex);
        Task AddLogAsync(Exception ex, string details);
        Task AddLogInfoAsync(string appInfo, string details);
        Task AddLogErrorAsync(string appError, string details);
    }
}
