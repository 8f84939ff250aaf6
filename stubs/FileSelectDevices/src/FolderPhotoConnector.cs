// Stand-in for the online photo service (IPR) client: the account is a folder, each sub-folder an
// album (a contact's shared albums are under contacts/<contactId>), each image file a photo with
// two renditions, the file itself and a thumbnail scaled to 160 pixels on its longer side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Velneto.RetailPlatform.InternetConnector;
using Velneto.RetailPlatform.IPRConnector;

namespace FileSelectDevices
{
    public class FolderPhotoConnector : IIprConnectorPhoto
    {
        private readonly string _folder;

        public FolderPhotoConnector(string folder)
        {
            _folder = folder;
        }

        public IInternetResponseData GetAlbums(int start, out int count, out IPhotoAlbum[] albums)
        {
            return GetAlbumsIn(_folder, start, out count, out albums);
        }

        public IInternetResponseData GetAlbums(string contactId, int start, out int count, out IPhotoAlbum[] albums)
        {
            return GetAlbumsIn(Path.Combine(_folder, "contacts", contactId), start, out count, out albums);
        }

        public IInternetResponseData AddPhotosToAlbum(int start, IPhotoAlbum album, out int first, out int count)
        {
            FolderAlbum folderAlbum = album as FolderAlbum;
            first = start;
            count = 0;
            if (folderAlbum == null)
            {
                return new Response(Error.Failed, "Not an album of this service");
            }
            count = folderAlbum.Load(start);
            return new Response(Error.Success, count + " photos");
        }

        private static IInternetResponseData GetAlbumsIn(string folder, int start, out int count, out IPhotoAlbum[] albums)
        {
            albums = null;
            count = 0;
            if (!Directory.Exists(folder))
            {
                return new Response(Error.Failed, "No such account: " + folder);
            }
            albums = Directory.GetDirectories(folder).Where(d => Path.GetFileName(d) != "contacts").OrderBy(d => d)
                .Skip(start).Select(d => (IPhotoAlbum)new FolderAlbum(d)).ToArray();
            count = albums.Length;
            return new Response(Error.Success, count + " albums");
        }

        private class Response : IInternetResponseData
        {
            public Response(Error error, string text)
            {
                ResponseError = error;
                ResponseText = text;
            }

            public Error ResponseError { get; private set; }
            public string ResponseText { get; private set; }
        }

        /// <summary>An album: MediaCount is known at once, the photos come with AddPhotosToAlbum.</summary>
        private class FolderAlbum : IPhotoAlbum
        {
            private readonly string _folder;
            private readonly List<IPhoto> _photos = new List<IPhoto>();

            public FolderAlbum(string folder)
            {
                _folder = folder;
                ID = Path.GetFullPath(folder);
                Title = Path.GetFileName(folder);
                MediaCount = PhotoFiles().Count();
            }

            public string ID { get; private set; }
            public string Title { get; private set; }
            public int MediaCount { get; private set; }

            public int Load(int start)
            {
                IPhoto[] photos = PhotoFiles().Skip(start).Select(f => (IPhoto)new FolderPhoto(f)).ToArray();
                lock (_photos)
                {
                    _photos.RemoveRange(Math.Min(start, _photos.Count), _photos.Count - Math.Min(start, _photos.Count));
                    _photos.AddRange(photos);
                }
                return photos.Length;
            }

            private IEnumerable<string> PhotoFiles()
            {
                return Directory.GetFiles(_folder).Where(f => FolderPhoto.MimeTypes.ContainsKey(Path.GetExtension(f).ToLowerInvariant())).OrderBy(f => f);
            }

            public IEnumerator<IPhoto> GetEnumerator()
            {
                lock (_photos)
                {
                    return _photos.ToList().GetEnumerator();
                }
            }

            IEnumerator IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }

        private class FolderPhoto : IPhoto
        {
            public static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>
            {
                { ".jpg", "image/jpeg" }, { ".jpeg", "image/jpeg" }, { ".png", "image/png" }, { ".bmp", "image/bmp" }
            };

            private readonly Rendition[] _renditions;

            public FolderPhoto(string file)
            {
                ID = Path.GetFileName(file);
                Title = Path.GetFileNameWithoutExtension(file);
                Size size;
                using (Image image = Image.FromFile(file))
                {
                    size = image.Size;
                }
                double scale = 160.0 / Math.Max(size.Width, size.Height);
                _renditions = new[]
                {
                    new Rendition(file, size),
                    new Rendition(file, new Size(Math.Max(1, (int)(size.Width * scale)), Math.Max(1, (int)(size.Height * scale))))
                };
            }

            public string ID { get; private set; }
            public string Title { get; private set; }

            public int ResourceCount
            {
                get { return _renditions.Length; }
            }

            public object GetResource(int index)
            {
                return _renditions[index];
            }
        }

        /// <summary>A rendition of a photo file at a size; downloading writes the file at that size.</summary>
        private class Rendition : IPhotoResource
        {
            private readonly string _file;

            public Rendition(string file, Size size)
            {
                _file = file;
                Width = size.Width;
                Height = size.Height;
                URL = new Uri(Path.GetFullPath(file)).AbsoluteUri;
                MimeType = FolderPhoto.MimeTypes[Path.GetExtension(file).ToLowerInvariant()];
            }

            public int Width { get; private set; }
            public int Height { get; private set; }
            public string URL { get; private set; }
            public string MimeType { get; private set; }

            public bool DownloadToFile(int retries, int timeoutMs, string path, object callback)
            {
                for (int attempt = 0; attempt <= retries; attempt++)
                {
                    try
                    {
                        using (Image source = Image.FromFile(_file))
                        {
                            if (source.Width == Width && source.Height == Height)
                            {
                                File.Copy(_file, path, true);
                            }
                            else
                            {
                                using (Bitmap scaled = new Bitmap(source, Width, Height))
                                {
                                    scaled.Save(path, source.RawFormat);
                                }
                            }
                        }
                        return true;
                    }
                    catch (Exception)
                    {
                    }
                }
                return false;
            }
        }
    }
}
