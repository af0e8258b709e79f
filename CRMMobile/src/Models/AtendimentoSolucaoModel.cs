/*
 * Solution entry stored in the SQLite table HSOLUCAODETALHE and shown in a message-style layout.
 * Every display property derives from IsCurrentUserCreate: the signed-in user's entries align
 * right with a transparent icon, and others align left with a coloured initial.
 * AtendimentoSolucaoResult wraps a page of these entries parsed from JSON.
 */
using CRMMobile.ViewsModel;
using Newtonsoft.Json;
using CyroTro.Xamarin;
using SQLite;
using System;
using Xamarin.Forms;

namespace CRMMobile.Models
{
    [Table("HSOLUCAODETALHE")]
    public class AtendimentoSolucaoModel : TicketBase
    {
        public int IdDetail { get; set; }

        public short CompanyAttendantCode { get; set; }

        public String SolutionDescription { get; set; }

        public String AttendantCode { get; set; }

        public String UserCreateCode { get; set; }

        public string Nome { get; set; }

        public DateTime CreateDate { get; set; }

        /// <summary>
        /// Formatted with the current culture's short date pattern.
        /// </summary>
        public string DataSolucao { get => CreateDate.ToShortDateString(); }

        /// <summary>
        /// The comparison ignores case through ToUpper; a null UserCreateCode makes the right side
        /// null, so the entry counts as another user's.
        /// </summary>
        public bool IsCurrentUserCreate { get => SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username.ToUpper() == (UserCreateCode?.ToUpper()); }

        public TextAlignment HTextAlignmentSolucao
        {
            get
            {
                return IsCurrentUserCreate ? TextAlignment.End : TextAlignment.Start;
            }
        }

        public Color LetraIconColor
        {
            get
            {
                return !IsCurrentUserCreate ? Color.White : Color.Transparent;
            }
        }

        public Color BackGroundColorSolucao
        {
            get
            {
                return IsCurrentUserCreate ? Color.Transparent : Color.FromHex("#1A000000");
            }
        }

        public Thickness MarginBallonSolucao
        {
            get
            {
                // The 30-unit gap sits on the side away from the bubble: on the left for the
                // user's own entries, on the right for others.
                return IsCurrentUserCreate ? new Thickness(30, 0, 0, 0) : new Thickness(0, 0, 30, 0);
            }
        }

        public Color BackGroundIconColor
        {
            get
            {
                return IsCurrentUserCreate ? Color.Transparent : CRMMobile.Services.Atendimento.AtendimentoDiscussaoClass.GetFrameColor(UserCreateCode);
            }
        }

        public Color BorderIconColor
        {
            get
            {
                return BackGroundIconColor;
            }
        }

        public String LetraIcon
        {
            get
            {
                // First character of the creator code in upper case, e.g. "abc" gives "A"; null or
                // empty gives an empty string.
                return string.IsNullOrEmpty(UserCreateCode) ? string.Empty : UserCreateCode.Substring(0, 1).ToUpper();
            }
        }
        public String GetNome
        {
            get
            {
                return IsCurrentUserCreate ? Resx.AppResource.CrmLabelVoce : Nome;
            }
        }

        public LayoutOptions HorizontalOptionsSolucao
        {
            get
            {
                return IsCurrentUserCreate ? LayoutOptions.EndAndExpand : LayoutOptions.StartAndExpand;
            }
        }
        public CornerRadius BorderBallonSolucao
        {
            get
            {
                // CornerRadius order is top-left, top-right, bottom-left, bottom-right, so own
                // entries have a square top-right corner and others a square top-left.
                return IsCurrentUserCreate ? new CornerRadius(20, 0, 20, 20) : new CornerRadius(0, 20, 20, 20);
            }
        }
    }

    public class AtendimentoSolucaoResult : AtendimentoSolucaoModel
    {
        public bool hasNext { get; set; }
        public AtendimentoSolucaoModel[] items { get; set; }

        /// <summary>
        /// Any parse error becomes an ArgumentException that carries only the original message
        /// inside a formatted resource string; the original exception is not attached as inner.
        /// </summary>
        public static AtendimentoSolucaoResult Deserialize(string resultJson)
        {
            try
            {
                var data = JsonConvert.DeserializeObject<AtendimentoSolucaoResult>(resultJson);
                return data;
            }
            catch (Exception ex)
            {
                throw new ArgumentException(String.Format(Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message));
            }

        }
    }
}
