/*
 * Models one entry in a ticket's discussion, stored in the HDISCUSSAODETALHE table, and exposes
 * chat-bubble layout values for Xamarin.Forms. Nearly every display property branches on
 * IsCurrentUserCreate, which compares the logged-in username with UserCreateCode. The user's own
 * entries align to the end, show no initial icon and use CrmLabelVoce as the name. Entries by
 * others align to the start and get a colored initial from
 * AtendimentoDiscussaoClass.GetFrameColor. StrDateGroupDiscussion, set by the caller, drives an
 * optional date separator, and AtendimentoDiscussaoResult holds one page of entries.
 */
using CRMMobile.Resx;
using CRMMobile.Services.Atendimento;
using Newtonsoft.Json;
using CyroTro.Xamarin;
using CyroTro.Xamarin.IServices;
using SQLite;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace CRMMobile.Models
{
    [Table("HDISCUSSAODETALHE")]
    public class AtendimentoDiscussaoModel : TicketBase
    {
        string dateGroupDiscussion = string.Empty;
        public int IdDetail { get; set; }
        public short CompanyAttendantCode { get; set; }
        public int AttendantCode { get; set; }
        public string UserCreateCode { get; set; }
        public string Nome { get; set; }
        public Color BackGroundIconColor
        {
            get
            {
                if (this.IsCurrentUserCreate)
                {
                    return Color.Transparent;
                }
                else
                {
                    return AtendimentoDiscussaoClass.GetFrameColor(this.Nome);
                }
            }
        }
        public string LetraIcon
        {
            get
            {
                // This check runs before Substring, which would throw on an empty name. For other
                // users, "alpha" gives "A".
                if (string.IsNullOrEmpty(this.Nome))
                    return string.Empty;

                if (this.IsCurrentUserCreate)
                {
                    return string.Empty;
                }
                else
                {
                    return this.Nome.Substring(0, 1)?.ToUpper();
                }
            }
        }
        public Color BorderIconColor
        {
            get
            {
                // Always equals BackGroundIconColor, so the border and the fill change together.
                return this.BackGroundIconColor;
            }
        }
        public DateTime CreateDate { get; set; }
        public int Publish { get; set; }
        public int PublishForum { get; set; }
        public string DiscussionDescription { get; set; }
        public int DiscussionType { get; set; }
        public string DiscussionDescriptionView
        {
            get
            {
                // Empty when DiscussionDescription is null.
                var results = (DiscussionDescription ?? string.Empty).Trim();
                return results;
            }
        }
        public string StrDateGroupDiscussion
        {
            get
            {
                return dateGroupDiscussion;
            }
            set
            {
                // A non-empty value turns on the date separator: the background color, text color
                // and visibility properties below all test this value for null or empty.
                dateGroupDiscussion = value;
                NotifyPropertyChanged();
            }
        }
        public Color BackgroundColorDateGroupDiscussion
        {
            get
            {
                if (!string.IsNullOrEmpty(this.StrDateGroupDiscussion))
                {
                    return Color.FromHex("#4A5C60");
                }

                return Color.Transparent;
            }
        }
        public Color TextColorDateGroupDiscussion
        {
            get
            {
                if (!string.IsNullOrEmpty(this.StrDateGroupDiscussion))
                {
                    return Color.FromHex("#F7F7F7");
                }

                return Color.Transparent;
            }
        }

        public bool VisibleDateGroupDiscussion
        {
            get
            {
                if (string.IsNullOrEmpty(this.StrDateGroupDiscussion))
                {
                    return false;
                }

                return true;
            }
        }
        public string ForumUserCode { get; set; }

        public bool IsCurrentUserCreate
        {
            get
            {
                // Both sides are upper-cased with the current culture before they are compared. A
                // null UserCreateCode never matches, so such entries render as another user's.
                return CyroTro.Xamarin.SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.Username.ToUpper() == UserCreateCode?.ToUpper();
            }
        }
        public Color BackGroundColorDiscussion
        {
            get
            {

                if (IsCurrentUserCreate)
                {
                    return Color.Transparent;
                }
                else
                {
                    return Color.FromHex("#1A000000");
                }
            }
        }
        public TextAlignment HTextAlignmentDicussion
        {
            get
            {

                // Start for other users and End for the user's own entries, mirroring
                // HorizontalOptionsDiscussion.
                if (!IsCurrentUserCreate)
                {
                    return TextAlignment.Start;
                }
                else
                {
                    return TextAlignment.End;
                }
            }
        }
        public LayoutOptions HorizontalOptionsDiscussion
        {
            get
            {
                if (!IsCurrentUserCreate)
                {
                    return LayoutOptions.StartAndExpand;
                }
                else
                {
                    return LayoutOptions.EndAndExpand;
                }
            }
        }
        public CornerRadius BorderBallonDiscussion
        {
            get
            {
                if (!IsCurrentUserCreate)
                {
                    // CornerRadius takes top-left, top-right, bottom-left and bottom-right in that
                    // order. Other users' bubbles get a square top-left corner, and the user's own
                    // bubbles get a square top-right corner.
                    return new CornerRadius(0, 20, 20, 20);
                }
                else
                {
                    return new CornerRadius(20, 0, 20, 20);
                }
            }
        }

        public string GetNome
        {
            get
            {
                if (!IsCurrentUserCreate)
                {
                    return this.Nome;
                }
                else
                {
                    return AppResource.CrmLabelVoce; ;
                }
            }
        }
    }
    /// <summary>
    /// One page of discussion entries; Deserialize rethrows parse errors as an ArgumentException
    /// with the resource message.
    /// </summary>
    public class AtendimentoDiscussaoResult
    {
        public bool hasNext { get; set; }
        public AtendimentoDiscussaoModel[] items { get; set; }
        public static AtendimentoDiscussaoResult Deserialize(string resultJson)
        {
            try
            {
                return JsonConvert.DeserializeObject<AtendimentoDiscussaoResult>(resultJson);
            }
            catch (Exception ex)
            {
                throw new ArgumentException(
                    string.Format(
                        CRMMobile.Resx.AppResource.CrmErroDeseralizarRetornoAPI, ex.Message
                        )
                    );
            }
        }
    }
}
