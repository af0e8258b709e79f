/*
 * Loads a user's configuration by login, falling back to the record with Id 1, and creates an
 * empty record when none is found.
 */
namespace CyroTro.Xamarin
{
	public class SOLRITRAUserConfigRepository : SOLRITRABaseRepository<SOLRITRAUserConfigModel>
	{
        public SOLRITRAUserConfigModel GetConfig(string userName)
        {
            int idUser = 0;
            if (!string.IsNullOrEmpty(userName))
                idUser = GetItemId(d => d.Login == userName);

            // An empty userName, or a login with no match (GetItemId returns 0), both fall back to
            // record 1.
            SOLRITRAUserConfigModel result = idUser!=0 ?
                                        GetItem(idUser) : 
                                        GetItem(1);

            if (result != null) 
                return result;

            // Cria o registro com id igual a 1
            result = new SOLRITRAUserConfigModel();
            // The new record has no Login, so later lookups by name keep falling back.
            Save(result);

            return result;
        }
	}
}
