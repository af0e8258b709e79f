using SQLite;
using SQLiteNetExtensions.Extensions;

namespace CyroTro.Xamarin
{
    public class RMSSQLiteService
    {
        public RMSSQLiteService()
        {
        }

        public static SQLiteAsyncConnection GetConnectionAsync()
        {
            string dataBaseFileName = SOLRITRAApplication.GetInstance().GetDataBaseName();
            return new SQLiteAsyncConnection(SOLRITRADependencyService.Get<IFileAccessHelper>().GetLocalFilePath(dataBaseFileName), storeDateTimeAsTicks: true);
        }

        public static SQLiteConnection GetConnection()
        {
            string dataBaseFileName = SOLRITRAApplication.GetInstance().GetDataBaseName();
            return new SQLiteConnection(SOLRITRADependencyService.Get<IFileAccessHelper>().GetLocalFilePath(dataBaseFileName), storeDateTimeAsTicks: true);
        }

        public static void CloseConnection()
        {
            GetConnection().Close();
        }
    }
}
