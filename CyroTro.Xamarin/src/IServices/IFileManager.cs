/*
 * A file contract for opening a path and saving bytes under a name, which returns a
 * ResultSaveFile. It also covers backing up and restoring the database and sharing the backup
 * asynchronously.
 */
using System.Threading.Tasks;

namespace CyroTro.Xamarin.IServices
{
    public interface IFileManager
    {
        void OpenFile(string filePath);

        ResultSaveFile SaveFile(byte[] file, string fileName);

        void BackupDataBase(string titleShareFile, string messageShareFile);

        void RestoreDataBase();

        Task ShareFileBackup(string title, string message);
    }
}
