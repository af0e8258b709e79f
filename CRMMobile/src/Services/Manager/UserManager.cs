/*
 * Reads and writes the single local user record and keeps the current app context's user in step
 * with it.
 */
using System.Linq;
using CRMMobile;
using CyroTro.Xamarin;

namespace CRMMobile.Services.Manager
{
    public class UserManager
    {
        UserRepository userRepository { get; set; }

        public UserManager()
        {
            userRepository = new UserRepository();
        }

        public void Save(User user)
        {
            // A null argument re-saves the stored user, or a new blank one.
            if (user == null)
                user = GetUsr();

            this.userRepository.Save(user);

            // The context is updated only when one exists, after the repository save.
            if(SOLRITRAContextManager<ContextCrmMobile>.CurrentContext != null)
            {
                SOLRITRAContextManager<ContextCrmMobile>.CurrentContext.UserObj = user;
            }
        }

        public User GetUsr()
        {
            var userRep = new UserRepository();
            var listUser = userRep.GetAll();

            // Only the first stored record is used; with none, a blank User is returned and not
            // saved.
            if (listUser.Any())
                return listUser[0];

            return new User();
        }
    }
}
