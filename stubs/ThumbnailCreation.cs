// Stand-in for ImageGlass.ThumbBar.ThumbnailCreation (ImageGlass's library is served nowhere): only the
// members this program calls, with System.Drawing. StoreThumbnail scales the picture so that its longer side is
// at most MaxImageLength (never larger than it is) and saves it as JPEG; the callers pass true to replace a
// thumbnail left by an earlier run.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace ImageGlass.ThumbBar
{
    public class ThumbnailCreation
    {
        public int MaxImageLength { get; set; }

        public void StoreThumbnail(string source, string destination, bool overwrite)
        {
            if (!overwrite && File.Exists(destination)) return;
            Directory.CreateDirectory(Path.GetDirectoryName(destination));
            using (Image image = Image.FromFile(source))
            {
                double scale = Math.Min(1.0, (double)MaxImageLength / Math.Max(image.Width, image.Height));
                Size size = new Size(Math.Max(1, (int)Math.Round(image.Width * scale)), Math.Max(1, (int)Math.Round(image.Height * scale)));
                using (Bitmap thumb = new Bitmap(image, size))
                    thumb.Save(destination, ImageFormat.Jpeg);
            }
        }
    }
}
