/*
 * An asynchronous contract that sends a message to a URL with a user and password, using either
 * the XML or the JSON protocol.
 */
using System.Threading.Tasks;

namespace CyroTro.Xamarin
{
    public enum WebServiceProtocol
    {
        XML,
        JSON
    }

    public interface IWebService
    {
        Task<SendMessageResult> SendMessage(string message, string url, string user, string pass, WebServiceProtocol wsProtocol);
    }
}
