// Stand-in for the Xam.Plugin.Media package: only the members CRMMobile and CyroTro.Xamarin call.
// The device has no camera and no gallery: both calls give no file.
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Small, Medium, Large, Full, Custom }

    public enum CameraDevice { Rear, Front }

    public class MediaFile
    {
        public MediaFile(string path, string albumPath) { Path = path; AlbumPath = albumPath; }
        public string Path { get; }
        public string AlbumPath { get; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;
        public int CompressionQuality { get; set; } = 100;
    }

    public class StoreCameraMediaOptions : PickMediaOptions
    {
        public string Directory { get; set; }
        public string Name { get; set; }
        public bool SaveToAlbum { get; set; }
        public CameraDevice DefaultCamera { get; set; }
    }

    public interface IMedia
    {
        Task<bool> Initialize();
        bool IsCameraAvailable { get; }
        bool IsPickPhotoSupported { get; }
        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new DeviceMedia();

        sealed class DeviceMedia : IMedia
        {
            public Task<bool> Initialize() => Task.FromResult(true);
            public bool IsCameraAvailable => false;
            public bool IsPickPhotoSupported => false;
            /// <summary>
            /// Both calls give null at once and show no camera or gallery, while the plugin gives
            /// null only when the user cancels.
            /// </summary>
            public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options) => Task.FromResult<MediaFile>(null);
            public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null) => Task.FromResult<MediaFile>(null);
        }
    }
}
