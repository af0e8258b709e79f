/*
 * Holds the outcome of a file save: an error text and a file path.
 */
namespace CyroTro.Xamarin.IServices
{
    public class ResultSaveFile
    {
        public string error
        {
            get; set;
        }
        public string filePath
        {
            get; set;
        }
    }
}
