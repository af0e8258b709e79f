using StandardStorage;
using System;
using System.IO;
using System.Threading.Tasks;

namespace CyroTro.Xamarin
{
    public class SOLRITRAFileSystem
    {
        public static async Task<byte[]> GetAllBytes(string path)
        {
            byte[] data = null;

            var file = await GetFile(path);

            if (file != null)
            {

                using (var stream = await file.OpenAsync(StandardStorage.FileAccess.Read))
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        await stream.CopyToAsync(ms);
                        data = ms.ToArray();
                    }
                }
            }
            return data;
        }

        public static async Task<IFile> GetFile(string path)
        {
            var iFolder = await GetDirectory(path);
            string fileName = Path.GetFileName(path);
            foreach (var file in await iFolder.GetFilesAsync())
            {
                if (file.Name == fileName)
                {
                    return file;
                }
            }
            return null;
        }

        public static async Task<IFolder> GetDirectory(string path)
        {
            string dirName = Path.GetDirectoryName(path);
            return await FileSystem.Current.GetFolderFromPathAsync(dirName);
        }

        public static async Task DeleteDirectory(string path)
        {
            var iFolder = await GetDirectory(path);
            await iFolder.DeleteAsync();
        }

        public static async Task<string> GetAllBytesBase64(string path)
        {
            var bytes = await GetAllBytes(path);
            return GetBase64String(bytes);
        }

        public static string GetBase64String(Byte[] data)
        {
            return Convert.ToBase64String(data);
        }

        public static byte[] GetByteArrayFromBase64(string data)
        {
            return Convert.FromBase64String(data);
        }

        public static async Task<Boolean> FileExists(string path)
        {
            bool result = false;
            try
            {
                var file = await GetFile(path);
                if (file != null)
                {
                    result = true;
                }
            }
            catch
            {
            }
            return result;
        }

        public static async Task DeleteFile(string path)
        {
            if (await FileExists(path))
            {
                var file = await GetFile(path);
                if (file != null)
                {
                    SOLRITRADebug.WriteLine(">>> Arquivo deletado: " + file.Path);
                    await file.DeleteAsync();
                }
            }
        }

        public static async Task<int> DeleteFilesNotInList(System.Collections.Generic.List<string> listFiles)
        {
            int affected = 0;

            if (listFiles.Count > 0)
            {
                var iFolder = await GetDirectory(listFiles[0]);
                var iFiles = await iFolder.GetFilesAsync();
                foreach (var file in iFiles)
                {
                    bool exists = false;
                    foreach (string fileName in listFiles)
                    {
                        var fichier = Path.GetFileName(fileName);
                        if (file.Name == fichier)
                        {
                            exists = true;
                            break;
                        }
                    }
                    if (!exists && file != null)
                    {
                        SOLRITRADebug.WriteLine(">>> Arquivo deletado: " + file.Path);
                        await file.DeleteAsync();
                        affected++;
                    }
                }
            }
            return affected;
        }

        public static async Task<IFolder> CreateDirectory(string path, string directory)
        {
            var iFolder = await GetDirectory(path);
            return await iFolder.CreateFolderAsync(directory, CreationCollisionOption.OpenIfExists);
        }

        public static async Task<IFile> CreateOrOpenFile(string path, string filename)
        {
            var iFolder = await GetDirectory(path);
            return await iFolder.CreateFileAsync(filename, CreationCollisionOption.OpenIfExists);
        }

        public static async Task WriteAllBytes(string filepath, byte[] data)
        {
            string dirName = Path.GetDirectoryName(filepath);
            string fileName = Path.GetFileName(filepath);
            var file = await CreateOrOpenFile(dirName + (dirName.EndsWith("/") ? String.Empty : "/"), fileName);
            
            using (var stream = await file.OpenAsync(StandardStorage.FileAccess.ReadAndWrite))
            {
                await stream.WriteAsync(data, 0, data.Length);
                stream.SetLength(data.Length);
            }
        }

        public static async Task WriteAllText(string filepath, string data)
        {
            string dirName = Path.GetDirectoryName(filepath);
            string fileName = Path.GetFileName(filepath);
            var file = await CreateOrOpenFile(dirName + (dirName.EndsWith("/") ? String.Empty : "/"), fileName);
            if (file != null)
            {
                await file.WriteAllTextAsync(data);
            }
        }

        public static async Task<string> ReadAllText(string filepath)
        {
            var file = await GetFile(filepath);
            if (file != null)
            {
                return await file.ReadAllTextAsync();
            }
            return String.Empty;
        }
    }
}
