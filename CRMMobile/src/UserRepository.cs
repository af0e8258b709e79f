/*
 * Database repository for stored users, with JSON deserialization that reuses the Id of an
 * existing row.
 */
using System.Collections.Generic;

using CyroTro.Xamarin;
using Newtonsoft.Json;

namespace CRMMobile
{
	public class UserRepository : SOLRITRABaseRepository<User>
	{
		public UserRepository() : base()
		{
            
        }

        public User DeserializeUser(string jsonUser)
        {
            User itemController = JsonConvert.DeserializeObject<User>(jsonUser);
            setItemsId(itemController);
            return itemController;
        }

        public void setItemsId(User user)
        {
            // Matched by user name. With several matches the first one's Id is taken; with none,
            // the Id from the JSON stays.
            List<User> users = GetItems(x => x.Usuario == user.Usuario);
            if (users.Count > 0)
            {
                user.Id = users[0].Id;
            }
        }
    }
}
