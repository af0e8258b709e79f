/*
 * Builds a small horizontal strip that summarizes a ticket's discussion: up to three round badges,
 * each showing a participant's initial and colored from a hash of the name, followed by a label
 * with the discussion count and the names. The ticket constructor creates the RelativeLayout,
 * loads recent discussion rows through AtendimentoDiscussaoVM, and then fills the badges and label
 * on the UI thread. The second constructor shows a single given user. Both skip all layout work
 * when currentUser is empty, which leaves LastUsersDiscussion null.
 */
using CRMMobile.Models;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using System;
using System.Security.Cryptography;
using System.Text;
using CRMMobile.ViewsModel;
using CRMMobile.Resx;

namespace CRMMobile.Services.Atendimento
{
    public class AtendimentoDiscussaoClass
    {
        private AtendimentoDiscussaoVM viewModelDiscussao;
        public int CompanyId { get; private set; }
        public int LocationId { get; private set; }
        public int TicketId { get; private set; }
        /// <summary>
        /// Used only to size the load at this value plus one rows; the badge cap in PopulateLayout
        /// is a fixed 3.
        /// </summary>
        public int QuantityLastUsers { get; set; } = 3;
        public int QuantityDiscussion { get; set; }
        public string CurrentUser { get; private set; }
        public RelativeLayout LastUsersDiscussion { get; private set; }
        public Label LastUsersDiscussionDescription { get; private set; }

        public bool HasDiscussion { get; private set; }

        /// <summary>
        /// Distinct trimmed display names, in badge order; PopulateLayout joins them with commas
        /// for the label.
        /// </summary>
        public List<string> usersNames = new List<string>();

        public AtendimentoDiscussaoClass(int companyId, int locationId, int ticketId, int quantityDiscussions, string currentUser)
        {
            this.CompanyId = companyId;
            this.LocationId = locationId;
            this.TicketId = ticketId;
            this.QuantityDiscussion = quantityDiscussions;

            // CurrentUser must be set before GetLastDiscussions, because ValidUserName compares
            // each row's creator against it.
            if (!string.IsNullOrEmpty(currentUser))
            {
                this.CurrentUser = currentUser;
                this.SetLayout();
                this.GetLastDiscussions();
            }
        }


        /// <summary>
        /// Company, location and ticket stay 0 here; one badge is drawn at x 0 and the label at x
        /// 40, showing the name with its leading space.
        /// </summary>
        public AtendimentoDiscussaoClass(string user, string name, string currentUser, int idxPosicao)
        {
            if (!string.IsNullOrEmpty(currentUser))
            {
                this.CurrentUser = currentUser;
                this.HasDiscussion = true;
                this.SetLayout();

                var userString = this.ValidUserName(user, name);

                CreateFrames(userString, userString.GetHashCode(), 0);

                this.SetLabelUsuarios(40, userString);

            }
        }

        private void GetLastDiscussions()
        {
            // With the default of 3 this asks for 4 rows, and only the fields listed next are
            // requested.
            viewModelDiscussao = new AtendimentoDiscussaoVM(this.CompanyId, this.LocationId, this.TicketId, this.QuantityLastUsers + 1);
            viewModelDiscussao.FieldsReturn = "IdDetail,CompanyId,LocationId,TicketId,Id,Nome,UserCreateCode";
            viewModelDiscussao.LoadItemsCommand.Execute(null);

            // Queued onto the UI thread because PopulateLayout creates views and adds them to the
            // layout.
            Device.BeginInvokeOnMainThread(() =>
            {
                this.HasDiscussion = viewModelDiscussao.ItemsDiscussao.Count > 0;
                if (this.HasDiscussion)
                {
                    this.PopulateLayout();
                }
            });
        }
        private void PopulateLayout()
        {
            // tamanhoPlus counts the distinct users drawn so far; currentPosition keeps the x
            // offset of the last badge.
            int tamanhoPlus = 0;
            int currentPosition = 0;
            foreach (AtendimentoDiscussaoModel discussao in this.viewModelDiscussao.ItemsDiscussao)
            {
                var user = ValidUserName(discussao.UserCreateCode, discussao.Nome).Trim();
                // Repeated creators are skipped, so each person gets one badge.
                if (!this.usersNames.Contains(user))
                {
                    if (tamanhoPlus < 3)
                    {
                        // Badges sit at x 0, 20 and 40, which makes them overlap because each is
                        // 28 wide.
                        currentPosition = 20 * tamanhoPlus;
                        this.usersNames.Add(user);
                        // When the user resolves to the "you" label, the badge takes its initial
                        // from the real name, while the list keeps the label.
                        this.CreateFrames(user.Equals(CRMMobile.Resx.AppResource.CrmLabelVoce) ? discussao.Nome : user,
                                             user.GetHashCode(), currentPosition);


                        ++tamanhoPlus;
                    }

                    if (tamanhoPlus == 3)
                    {
                        break;
                    }
                }

            }

            string complemento = string.Empty;
            // The ellipsis is added whenever the cap of three is reached, even if no further users
            // exist.
            if (tamanhoPlus >= 3)
            {
                complemento = " ...";
            }

            // Trace: creators A, B, A, C give badges at 0, 20 and 40 and the label at 80 with
            // "A,B,C ..."; a single user puts the label at 40.
            this.SetLastUserDescription(string.Join(",", this.usersNames.ToArray()), complemento, currentPosition + 40);
        }

        /// <summary>
        /// Returns the "undefined" label for an empty creator, the "you" label when the creator
        /// matches CurrentUser ignoring case, and otherwise the name, always with a leading space.
        /// </summary>
        private string ValidUserName(string userCreated, string name)
        {
            string nomeExibido = name;
            if (string.IsNullOrEmpty(userCreated))
                nomeExibido = Resx.AppResource.CrmLabelIdefinido;
            else if (userCreated.ToUpper() == this.CurrentUser.ToUpper())
                nomeExibido = Resx.AppResource.CrmLabelVoce;

            return " " + nomeExibido;
        }

        private void SetLastUserDescription(string usersNames, string complemento, int xPos)
        {

            string textLabel = string.Format(CRMMobile.Resx.AppResource.CrmLabelUsuarioDiscussao, this.QuantityDiscussion, usersNames + complemento);

            // The singular resource text is used for a count of 1 or less and the plural text
            // above 1; both are formatted with the count and the names.
            if (this.QuantityDiscussion > 1)
                textLabel = string.Format(CRMMobile.Resx.AppResource.CrmLabelUsuariosDiscussao, this.QuantityDiscussion, usersNames + complemento);

            this.SetLabelUsuarios(xPos, textLabel);
        }
       
        private void SetLabelUsuarios(int xPos, string textLabel)
        {
            this.LastUsersDiscussionDescription = new Label
            {
                Text = textLabel,
                Style = (Style)Application.Current.Resources["LabelGeralRegular"],
                TextColor = (Color)Application.Current.Resources["TextColorGunMetal"],
                LineBreakMode = LineBreakMode.WordWrap,
                WidthRequest = 200
            };

            // The label is positioned only horizontally, offset from the parent's X, and wraps
            // within 200 units.
            this.LastUsersDiscussion.Children.Add(this.LastUsersDiscussionDescription, xConstraint: Constraint.RelativeToParent((parent) =>
            {
                return parent.X + xPos;
            }));
        }

        private void CreateFrames(string nameUser, int idxUser, int xPos)
        {
            // Blank names draw nothing, so Substring below always has at least one character.
            if (string.IsNullOrWhiteSpace(nameUser))
                return;

            var color = GetFrameColor(nameUser);
            var frame = GetFrame(color);

            var stackUser = new StackLayout() { HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, BackgroundColor = Color.Transparent };

            stackUser.Children.Add(new Label
            {
                Text = nameUser.Trim().Substring(0, 1).ToUpper(),
                BackgroundColor = Color.Transparent,
                Style = (Style)Application.Current.Resources["LabelGeralBold"]
            });

            frame.Content = stackUser;
            this.LastUsersDiscussion.Children.Add(frame,
                 xConstraint: Constraint.RelativeToParent((parent) =>
                 {
                     return parent.X + xPos;
                 }));

        }

        /// <summary>
        /// Hashes the trimmed name with MD5 and uses its first three bytes as red, green and blue,
        /// so the same name always gets the same color; any exception, such as a null name failing
        /// in Trim, yields black.
        /// </summary>
        public static Color GetFrameColor(string userIdUnique)
        {
            Color color = Color.Black;
            try
            {

                using (var md5 = MD5.Create())
                {
                    var byteData = md5.ComputeHash(Encoding.UTF8.GetBytes(userIdUnique.Trim()));
                    color = Color.FromRgb(byteData[0], byteData[1], byteData[2]);
                }

            }
            catch
            {
                return color;
            }
            return color;
        }

        /// <summary>
        /// Scales by ten to the power of places, rounds with Math.Round's default to-even midpoint
        /// rule, and scales back: round(1.25, 1) gives 12.5, then 12, then 1.2. A negative places
        /// returns 0.
        /// </summary>
        public static double round(double value, int places)
        {
            if (places < 0) return 0d;

            long factor = (long)System.Math.Pow(10, places);
            value = value * factor;
            return (double)System.Math.Round(value) / factor;
        }


        /// <summary>
        /// A 28 by 28 frame with corner radius 14, half its side, renders as a filled circle in the
        /// given color.
        /// </summary>
        private Frame GetFrame(Color color)
        {
            var frame = new Frame();
            frame.Padding = new Thickness(0d, 0d, 0d, 0d);
            frame.BorderColor = color;
            frame.BackgroundColor = color;
            frame.WidthRequest = 28d;
            frame.HeightRequest = 28;
            frame.HasShadow = false;
            frame.CornerRadius = 14;

            return frame;
        }

        /// <summary>
        /// Must run before CreateFrames or SetLabelUsuarios, since both add children to
        /// LastUsersDiscussion.
        /// </summary>
        private void SetLayout()
        {
            var layout = new RelativeLayout
            {
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.Transparent,
                Margin = new Thickness(0)
            };

            this.LastUsersDiscussion = layout;
        }
    }
}
