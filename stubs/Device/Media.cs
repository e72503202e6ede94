// Stand-in for Xam.Plugin.Media, which no registry here serves: the phone's camera. It photographs the picture the
// phone set ("camera" in phone.json: a file, or "none" for no camera), else a blank placeholder image.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize { Custom }

    public class StoreCameraMediaOptions
    {
        public bool SaveToAlbum { get; set; }
        public string Name { get; set; }
        public string Directory { get; set; }
        public PhotoSize PhotoSize { get; set; }
        public int CustomPhotoSize { get; set; }
        public int CompressionQuality { get; set; }
    }

    public class MediaFile : IDisposable
    {
        public MediaFile(string path, string albumPath)
        {
            Path = path;
            AlbumPath = albumPath;
        }

        public string Path { get; }
        public string AlbumPath { get; }

        public Stream GetStream() => File.OpenRead(Path);

        public void Dispose()
        {
        }
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static MediaImplementation Current { get; } = new MediaImplementation();
    }

    public class MediaImplementation
    {
        // A blank 1x1 JPEG.
        static readonly byte[] Blank = Convert.FromBase64String(
            "/9j/4AAQSkZJRgABAQAAAQABAAD/2wBDAFA3PEY8MlBGQUZaVVBfeMiCeG5uePWvuZHI//////////////////////////////////////////////" +
            "//////wAALCAABAAEBAREA/8QAFAABAAAAAAAAAAAAAAAAAAAABP/EABQQAQAAAAAAAAAAAAAAAAAAAAD/2gAIAQEAAD8Aa//Z");

        /// <summary>
        /// What the camera photographs next: a file, "none" for no camera, or null for the blank placeholder.
        /// </summary>
        public string Picture
        {
            get => PhoneStorage.Get("phone.json", "camera");
            set => PhoneStorage.Write("phone.json", "camera", value);
        }

        public Task<bool> Initialize() => Task.FromResult(true);

        public bool IsCameraAvailable => Picture != "none";

        public bool IsTakePhotoSupported => true;

        /// <summary>
        /// Opens the camera for a moment, then writes the photo as Pictures/Directory/Name.jpg in the phone's storage,
        /// and into Album as well when asked.
        /// </summary>
        public async Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            await Task.Delay(500);
            var name = options.Name.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) ? options.Name : options.Name + ".jpg";
            var photo = Picture == null ? Blank : File.ReadAllBytes(Picture);
            var path = Save(Path.Combine("Pictures", options.Directory ?? "", name), photo);
            var album = options.SaveToAlbum ? Save(Path.Combine("Album", name), photo) : null;
            return new MediaFile(path, album);
        }

        static string Save(string relative, byte[] photo)
        {
            var path = PhoneStorage.PathOf(relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, photo);
            return path;
        }
    }
}
