// Stand-in for the Java.* part of Mono.Android: only the members CRMMobile.Droid and CyroTro.Droid use.
using System;
using System.IO.Compression;
using System.Security.Cryptography;

namespace Java.Lang
{
    /// <summary>Root of every bound Java type.</summary>
    public class Object : IDisposable
    {
        public bool IsDisposed { get; private set; }
        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) => IsDisposed = true;
    }

    public interface ICharSequence
    {
        int Length();
        string ToString();
    }

    public class Throwable : Exception
    {
        public Throwable(string message) : base(message) { }
    }

    public class RuntimeException : Throwable { public RuntimeException(string message) : base(message) { } }
    public class IndexOutOfBoundsException : RuntimeException { public IndexOutOfBoundsException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) => Path = path ?? throw new ArgumentNullException(nameof(path));
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public bool Exists() => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);
        /// <summary>
        /// Always returns true in this stub, unlike Java, whose mkdirs returns false when the
        /// directory already exists or cannot be created; here a failure throws from
        /// CreateDirectory instead.
        /// </summary>
        public bool Mkdirs() { System.IO.Directory.CreateDirectory(Path); return true; }
        public override string ToString() => Path;
    }

    /// <summary>An open file: here the path of the file it reads.</summary>
    public class FileDescriptor : Java.Lang.Object
    {
        public FileDescriptor(string path) => Path = path;
        public string Path { get; }
    }

    public class FileNotFoundException : Java.Lang.Throwable { public FileNotFoundException(string message) : base(message) { } }
}

namespace Java.Security
{
    public class MessageDigest : Java.Lang.Object
    {
        readonly IncrementalHash hash;
        MessageDigest(HashAlgorithmName name) => hash = IncrementalHash.CreateHash(name);

        public static MessageDigest GetInstance(string algorithm)
        {
            switch ((algorithm ?? "").ToUpperInvariant().Replace("-", ""))
            {
                case "MD5": return new MessageDigest(HashAlgorithmName.MD5);
                case "SHA1": return new MessageDigest(HashAlgorithmName.SHA1);
                case "SHA256": return new MessageDigest(HashAlgorithmName.SHA256);
                // Throws IllegalArgumentException for any name except MD5, SHA-1 and SHA-256 in
                // this stub, unlike Android, which throws NoSuchAlgorithmException and offers more
                // digests.
                default: throw new Java.Lang.IllegalArgumentException(algorithm + " MessageDigest not available");
            }
        }

        public void Update(byte[] input, int offset, int len) => hash.AppendData(input, offset, len);
        public void Update(byte[] input) => hash.AppendData(input);
        public byte[] Digest() => hash.GetHashAndReset();
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        readonly string tag;
        Locale(string tag) => this.tag = tag;

        /// <summary>The device language, e.g. "pt_BR" (Android.StandIn.DeviceHost.Locale).</summary>
        public static Locale Default => new Locale(Android.StandIn.DeviceHost.Locale);
        public string Language => tag.Split('_')[0];
        public string Country => tag.Contains('_') ? tag.Split('_')[1] : "";
        public override string ToString() => tag;
    }
}

namespace Java.Util.Zip
{
    public class ZipEntry : Java.Lang.Object
    {
        public ZipEntry(string name) => Name = name;
        public string Name { get; }
    }

    /// <summary>Writes a zip archive into the given stream (System.IO.Compression underneath).</summary>
    public class ZipOutputStream : Java.Lang.Object
    {
        ZipArchive archive;
        System.IO.Stream entry;

        /// <summary>
        /// Passes leaveOpen true, so Close leaves the given stream open, unlike Java, whose close
        /// also closes the underlying stream.
        /// </summary>
        public ZipOutputStream(System.IO.Stream output) => archive = new ZipArchive(output, ZipArchiveMode.Create, true);

        public void PutNextEntry(ZipEntry e)
        {
            CloseEntry();
            entry = archive.CreateEntry(e.Name).Open();
        }

        public void Write(byte[] buffer) => Write(buffer, 0, buffer.Length);

        public void Write(byte[] buffer, int offset, int count)
        {
            // Java throws a ZipException here; this stub throws RuntimeException.
            if (entry == null) throw new Java.Lang.RuntimeException("no current ZIP entry");
            entry.Write(buffer, offset, count);
        }

        public void CloseEntry() { entry?.Dispose(); entry = null; }

        public void Close()
        {
            CloseEntry();
            archive?.Dispose();
            archive = null;
        }

        protected override void Dispose(bool disposing) { Close(); base.Dispose(disposing); }
    }
}
