/*
 * Holds the choices offered for moving a ticket forward: flow steps, each with its actions and
 * groups of attendants, plus the list of causes, all filled from JSON by Deserialize. FlowsStep,
 * Cause and GroupAttendant implement INotifyPropertyChanged through a helper that fills in the
 * caller's member name.
 */
using Newtonsoft.Json;
using CyroTro.Xamarin.IServices;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace CRMMobile.Models
{
    public class TicketStepForwardParamModel
    {
        /// <summary>
        /// A public field rather than a property, starting at FAILURE. Newtonsoft.Json also fills
        /// public fields, so a matching JSON member overrides this value.
        /// </summary>
        public ConnectionStatusEnum ConnectionStatus = ConnectionStatusEnum.FAILURE;
        public string internalId { get; set; }

        public FlowsStep[] flowsStepList { get; set; }
        public Cause[] causesList { get; set; }
        public static TicketStepForwardParamModel Deserialize(string resultJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<TicketStepForwardParamModel>(resultJson);
            }
            catch (Exception ex)
            {
                // Text containing both braces is treated as malformed JSON and reported with the
                // resource message. Anything else, such as a plain-text message, becomes the
                // exception message unchanged. resultJson must be non-null, since this check calls
                // Contains on it.
                if (resultJson.Contains("{") && resultJson.Contains("}"))
                    throw new ArgumentException(
                         string.Format(
                            CRMMobile.Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message
                            )
                        );
                else
                    throw new ArgumentException(
                         resultJson);

            }
        }

    }

    public class FlowsStep : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string name = null)
        {
            // The null-conditional call skips raising the event when no handler is attached.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public int CompanyId { get; set; }
        public int FlowStepId { get; set; }
        public string FlowStepDescription { get; set; }
        public int NextStepCode { get; set; }
        public ActionFlowStep[] actionsList { get; set; }
        public int DefaultCausaCode { get; set; }
        public GroupAttendant[] GroupAttendantsList { get; set; }
    }
    public class ActionFlowStep
    {
        public string Description { get; set; }
        public bool Required { get; set; }
        public bool Selected { get; set; }
        public bool IsEnabled
        {
            get
            {
                // Required actions cannot be toggled: IsEnabled is false exactly when Required is
                // true.
                return !this.Required;
            }
        }
    }

    public class Cause : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public int CauseCode { get; set; }
        public string Description { get; set; }
    }

    public class GroupAttendant : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void NotifyPropertyChanged([CallerMemberName] string name = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public int AttendantCompanyId { get; set; }
        public int AttendantCode { get; set; }
        public string AttendantName { get; set; }
    }
}
