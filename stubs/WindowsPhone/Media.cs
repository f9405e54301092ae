// Stand-in of the phone: the photo library, the image files in the phone folder's Pictures/,
// dated by file time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Phone;

namespace Microsoft.Xna.Framework.Media
{
    public class MediaLibrary
    {
        public bool IsDisposed { get; private set; }

        public IEnumerable<Picture> Pictures
        {
            get
            {
                var folder = Path.Combine(StandIn.Folder, "Pictures");
                if (!Directory.Exists(folder)) return Enumerable.Empty<Picture>();
                return Directory.GetFiles(folder).OrderBy(file => file)
                    .Where(file => new[] { ".jpg", ".jpeg", ".png" }.Contains(Path.GetExtension(file).ToLowerInvariant()))
                    .Select(file => new Picture(file)).ToList();
            }
        }
    }

    public class Picture
    {
        private readonly string file;

        internal Picture(string file)
        {
            this.file = file;
        }

        public string Name
        {
            get { return Path.GetFileName(file); }
        }

        public DateTime Date
        {
            get { return File.GetLastWriteTime(file); }
        }

        public Stream GetImage()
        {
            return new MemoryStream(File.ReadAllBytes(file));
        }

        public Stream GetThumbnail()
        {
            // Gives the full image again, where the phone's GetThumbnail gives a smaller
            // thumbnail.
            return GetImage();
        }
    }
}
