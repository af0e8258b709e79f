/*
 * Contract for sharing a file and showing a PDF by path.
 */
using System.Threading.Tasks;

namespace CRMMobile.IServices
{
    public interface IFileService
    {
        Task ShareFile(string title, string message, string filePath);

        void ShowPdfFile(string filePath);
    }
}
