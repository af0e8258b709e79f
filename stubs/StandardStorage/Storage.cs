// Stand-in for the StandardStorage package (a PCLStorage-style API): only the members CyroTro.Xamarin calls.
// Real file work over System.IO.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace StandardStorage
{
    public enum CreationCollisionOption { GenerateUniqueName, ReplaceExisting, FailIfExists, OpenIfExists }

    public enum FileAccess { Read, ReadAndWrite }

    public interface IFile
    {
        string Name { get; }
        string Path { get; }
        Task<Stream> OpenAsync(FileAccess fileAccess);
        Task DeleteAsync();
    }

    public interface IFolder
    {
        string Name { get; }
        string Path { get; }
        Task<IList<IFile>> GetFilesAsync();
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        Task DeleteAsync();
    }

    public interface IFileSystem
    {
        /// <summary>The folder at this path, or null when it does not exist.</summary>
        Task<IFolder> GetFolderFromPathAsync(string path);
    }

    public static class FileSystem
    {
        public static IFileSystem Current { get; } = new DiskFileSystem();

        sealed class DiskFileSystem : IFileSystem
        {
            public Task<IFolder> GetFolderFromPathAsync(string path) =>
                Task.FromResult<IFolder>(Directory.Exists(path) ? new DiskFolder(path) : null);
        }
    }

    public static class FileExtensions
    {
        public static async Task<string> ReadAllTextAsync(this IFile file)
        {
            using (var stream = await file.OpenAsync(FileAccess.Read))
            using (var reader = new StreamReader(stream))
                return await reader.ReadToEndAsync();
        }

        public static async Task WriteAllTextAsync(this IFile file, string contents)
        {
            using (var stream = await file.OpenAsync(FileAccess.ReadAndWrite))
            {
                stream.SetLength(0);
                using (var writer = new StreamWriter(stream))
                    await writer.WriteAsync(contents);
            }
        }
    }

    sealed class DiskFile : IFile
    {
        public DiskFile(string path) => Path = path;
        public string Name => System.IO.Path.GetFileName(Path);
        public string Path { get; }

        /// <summary>
        /// ReadAndWrite creates a missing file here; the package opens only an existing file and
        /// throws when it is missing.
        /// </summary>
        public Task<Stream> OpenAsync(FileAccess fileAccess) => Task.FromResult<Stream>(fileAccess == FileAccess.Read
            ? new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.ReadWrite)
            : new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.Read));

        public Task DeleteAsync()
        {
            if (!File.Exists(Path)) throw new FileNotFoundException("File does not exist", Path);
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }

    sealed class DiskFolder : IFolder
    {
        public DiskFolder(string path) => Path = path;
        public string Name => System.IO.Path.GetFileName(Path.TrimEnd('/', '\\'));
        public string Path { get; }

        public Task<IList<IFile>> GetFilesAsync() =>
            Task.FromResult<IList<IFile>>(Directory.GetFiles(Path).Select(f => (IFile)new DiskFile(f)).ToList());

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Target(desiredName, option, File.Exists);
            if (!File.Exists(path) || option == CreationCollisionOption.ReplaceExisting)
                File.Create(path).Dispose();
            return Task.FromResult<IFile>(new DiskFile(path));
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = Target(desiredName, option, Directory.Exists);
            if (Directory.Exists(path) && option == CreationCollisionOption.ReplaceExisting)
                Directory.Delete(path, true);
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new DiskFolder(path));
        }

        public Task DeleteAsync()
        {
            if (!Directory.Exists(Path)) throw new DirectoryNotFoundException(Path);
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }

        /// <summary>The path to create under this folder, applying the collision option.</summary>
        string Target(string name, CreationCollisionOption option, Func<string, bool> exists)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!exists(path)) return path;
            switch (option)
            {
                case CreationCollisionOption.FailIfExists:
                    throw new IOException("Already exists: " + path);
                case CreationCollisionOption.GenerateUniqueName:
                    var stem = System.IO.Path.GetFileNameWithoutExtension(name);
                    var ext = System.IO.Path.GetExtension(name);
                    for (int i = 2; ; i++)
                    {
                        var candidate = System.IO.Path.Combine(Path, $"{stem} ({i}){ext}");
                        if (!exists(candidate)) return candidate;
                    }
                default:
                    return path;
            }
        }
    }
}
