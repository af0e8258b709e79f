using System;
using System.Linq;

namespace CRMMobile.Models
{
    /// <summary>
    /// Outcome of a forward request, with the server message cleaned up for display.
    /// </summary>
    public class StepForwardResult : TicketBase
    {
        public bool HasProcessed { get; set; }
        public string ResultMessage { get; set; }
        public string ResultMessageFormatted { get => this.FormatMessage(); }

        /// <summary>
        /// Strips the aggregate-exception wrapper: "One or more errors occurred. (ERRO: x)" becomes
        /// "x". Returns null when ResultMessage is null.
        /// </summary>
        private string FormatMessage()
        {
            var strError = "One or more errors occurred. (";
            var returnMessage = this.ResultMessage;

            if (returnMessage != null && returnMessage.Contains(strError))
            {
                returnMessage = returnMessage.Replace(strError, string.Empty);
                // Drops the last character, taken to be the closing bracket of the wrapper.
                returnMessage = returnMessage.Substring(0, returnMessage.Length - 1).Replace("ERRO: ", string.Empty);
            }

            return returnMessage;
        }
    }
}
