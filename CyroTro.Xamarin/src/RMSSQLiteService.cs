/*
 * Opens SQLite connections to the app's database file; the file name comes from the application
 * instance and the local path from the platform file helper. Both kinds of connection store
 * DateTime values as ticks. Only the synchronous connection is remembered, in a static field that
 * CloseConnection closes and clears.
 */
using SQLite;
using SQLiteNetExtensions.Extensions;

namespace CyroTro.Xamarin
{
    public class RMSSQLiteService
    {
        private static SQLiteConnection connection;

        public RMSSQLiteService()
        {
        }

        /// <summary>
        /// Returns a new connection on every call; nothing here keeps or closes it.
        /// </summary>
        public static SQLiteAsyncConnection GetConnectionAsync()
        {
            string dataBaseFileName = SOLRITRAApplication.GetInstance().GetDataBaseName();
            return new SQLiteAsyncConnection(SOLRITRADependencyService.Get<IFileAccessHelper>().GetLocalFilePath(dataBaseFileName), storeDateTimeAsTicks: true);
        }

        public static SQLiteConnection GetConnection()
        {
            string dataBaseFileName = SOLRITRAApplication.GetInstance().GetDataBaseName();
            // Overwrites any earlier stored connection, so CloseConnection reaches only the most
            // recent one.
            connection = new SQLiteConnection(SOLRITRADependencyService.Get<IFileAccessHelper>().GetLocalFilePath(dataBaseFileName), storeDateTimeAsTicks: true);
            return connection;
        }

        public static void CloseConnection()
        {
            if (connection != null)
            {
                connection.Close();
                // Cleared so that a second call does nothing.
                connection = null;
            }
        }
    }
}
