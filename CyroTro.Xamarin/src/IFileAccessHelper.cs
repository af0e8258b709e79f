/*
 * A contract that maps a filename to a local file path and returns the app's picture directory
 * path.
 */
namespace CyroTro.Xamarin
{
    public interface IFileAccessHelper
    {
        string GetLocalFilePath(string filename);
        string GetDirectoryPictureAppPath();
    }
}
