/*
 * Builds a cancellation token that cancels itself after a timeout, so callers can bound how long
 * an awaited call may run.
 */
using System.Threading;

namespace CRMMobile.Helpers
{
    public static class ConfigurationToken
    {
        public static CancellationToken CancellationToken(int esperaEnMilisegunto = 30000)
        {
            var cancellationTokenSource = new CancellationTokenSource();
            // The default 30000 ms is 30 seconds; -1 means no timeout and other negative values
            // throw ArgumentOutOfRangeException.
            cancellationTokenSource.CancelAfter(esperaEnMilisegunto);
            return cancellationTokenSource.Token;
        }
    }
}
