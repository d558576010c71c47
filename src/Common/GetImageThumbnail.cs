/*
 * Scales images to fit a target size while keeping their aspect ratio, and writes the result to
 * disk. bili stores the fitted size in two instance fields. The path-based KiResizeImage reads
 * those fields straight after calling bili on the same instance, so the two calls must run back to
 * back. The Bitmap overload does the bicubic stretch. ShowThumbnail is a separate path: it shrinks
 * only images larger than the box, uses the GDI+ thumbnail call, and picks the output format from
 * the source extension.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace GetImageThumbnail
{
    /// <summary>
    /// 图片缩略图生成图
    /// </summary>
    public class ImagesDIY
    {
        // <summary>
        /// 缩略图宽
        /// </summary>
        private int _tWidth = 0;
        /// <summary>
        /// 缩略图高
        /// </summary>
        private int _tHeight = 0;

        /// <summary>
        /// 计算图片大小
        /// </summary>
        /// <param name="oWidth">原始宽</param>
        /// <param name="oHeight">原始高</param>
        /// <param name="newW">新Width</param>
        /// <param name="newH">新Height</param>
        public void bili(int oWidth, int oHeight, int newW, int newH)
        {
            // Square images take this branch. Each branch honours one limit only: landscape fits
            // newW and ignores newH, and portrait fits newH and ignores newW.
            if (oWidth >= oHeight)  //以长为准
            {
                // Example: 800x600 with newW 200 gives floor(600*200/800)=150, so the result is
                // 200x150.
                _tHeight = (int)Math.Floor(Convert.ToDouble(oHeight) * (Convert.ToDouble(newW) / Convert.ToDouble(oWidth))); //重新定义图片大小
                _tWidth = newW;
            }
            else
            {
                // Example: 600x800 with newH 200 gives floor(600*200/800)=150, so the result is
                // 150x200.
                _tWidth = (int)Math.Floor(Convert.ToDouble(oWidth) * (Convert.ToDouble(newH) / Convert.ToDouble(oHeight))); //重新定义图片大小
                _tHeight = newH;
            }
        }


        /// <summary>
        /// Image指定图片大小 图片缩放
        /// </summary>
        /// <param name="bmp">原始Bitmap</param>
        /// <param name="newW">新Width</param> 
        /// <param name="newH">新Height</param> 
        /// <param name="Mode">保留着，暂时未用</param>
        /// <returns>处理以后的图片</returns>
        public Bitmap KiResizeImage(System.Drawing.Bitmap bmp, int newW, int newH, int Mode)
        {
            try
            {
                Bitmap b = new Bitmap(newW, newH);
                Graphics g = Graphics.FromImage(b);
                // 插值算法的质量 
                g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighQuality;
                // The whole source is drawn into the full target rectangle, so any change in
                // aspect stretches the image; the path-based overload passes a proportional size
                // from bili.
                g.DrawImage(bmp, new Rectangle(0, 0, newW, newH), new Rectangle(0, 0, bmp.Width, bmp.Height), GraphicsUnit.Pixel);

                // The Graphics is released before returning; the returned bitmap belongs to the
                // caller, who must dispose it.
                g.Dispose();
                return b;
            }
            catch
            {
                // Any failure while creating or drawing returns null instead of throwing.
                return null;
            }
        }

        /// <summary>
        /// Image指定图片大小 图片缩放
        /// </summary>
        /// <param name="imageUrl">图片路径 例如：/aaa/aaa.jpg</param>
        /// <param name="savePath">保存路径 例如：/aaa/aaa_s.jpg</param>
        /// <param name="newW">新Width</param> 
        /// <param name="newH">新Height</param> 
        /// <param name="Mode">保留着，暂时未用</param>
        /// <returns></returns>
        public void KiResizeImage(string imageUrl, string savePath, int newW, int newH, int Mode)
        {
            System.Drawing.Image _img = System.Drawing.Image.FromFile(imageUrl);
            // Must run before the resize below, which reads the _tWidth and _tHeight this call
            // sets.
            bili(_img.Width, _img.Height, newW, newH);

            // Image.FromFile keeps the source file open until disposal, so the pixels are copied
            // first; this lets savePath be the same file as imageUrl.
            Bitmap bp = new Bitmap(_img, _img.Width, _img.Height);
            _img.Dispose();
            _img = (System.Drawing.Image)KiResizeImage(bp, _tWidth, _tHeight, Mode);
            bp.Dispose();

            if (File.Exists(savePath))             
                File.Delete(savePath);
            
            // Always saved as JPEG, whatever the extension of the source or of savePath.
            _img.Save(savePath, System.Drawing.Imaging.ImageFormat.Jpeg);
            _img.Dispose();
        }



        /// <summary>
        /// 生成缩略图后，指定大小显示
        /// </summary>
        /// <param name="oldfile">原地址</param>
        /// <param name="newfile">新地址</param>
        /// <param name="h">高度</param>
        /// <param name="w">宽度</param>
        public bool ShowThumbnail(string oldfile, string newfile, int h, int w)
        {
            // The stream stays open until the thumbnail is saved, because an image loaded from a
            // stream needs it; it is closed only at the end.
            FileStream oldmyStream = new FileStream(oldfile, FileMode.Open);
            System.Drawing.Image image =
            System.Drawing.Image.FromStream(oldmyStream);

            Image.GetThumbnailImageAbort myCallback =
                new Image.GetThumbnailImageAbort(ThumbnailCallback);

            int fromHeight = image.Height;
            int fromWidth = image.Width;
            int toHeight;
            int toWidth;
            double bei1, bei2, bei;
            // bei is the larger of the height and width ratios, so dividing both sides by it fits
            // the image inside the box. Example: 1000x400 into w 200, h 100 gives bei1 4, bei2 5,
            // bei 5, so 200x80.
            bei1 = (fromHeight * 1.0) / (h * 1.0);
            bei2 = (fromWidth * 1.0) / (w * 1.0);
            bei = (bei1 > bei2) ? bei1 : bei2;
            //bei为缩小倍数
            if (bei < 1.0)
            {
                // Images already inside the box keep their size, so nothing is enlarged.
                toHeight = fromHeight;
                toWidth = fromWidth;
            }
            else
            {
                // The int cast truncates, so a side can come out one pixel under the limit.
                toHeight = (int)(fromHeight / bei);
                toWidth = (int)(fromWidth / bei);
            }

            System.Drawing.Image smallImage = image.GetThumbnailImage(toWidth, toHeight, myCallback, System.IntPtr.Zero);
            // Takes the lower-cased text after the last dot; a name with no dot yields the whole
            // name, and any unlisted extension falls through to JPEG.
            switch (oldfile.Substring(oldfile.LastIndexOf('.') + 1).ToLower())
            {
                case "jpg":
                    smallImage.Save(newfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                    break;
                case "bmp":
                    smallImage.Save(newfile, System.Drawing.Imaging.ImageFormat.Bmp);
                    break;
                case "jpeg":
                    smallImage.Save(newfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                    break;
                case "gif":
                    smallImage.Save(newfile, System.Drawing.Imaging.ImageFormat.Gif);
                    break;
                case "png":
                    smallImage.Save(newfile, System.Drawing.Imaging.ImageFormat.Png);
                    break;
                default:
                    smallImage.Save(newfile, System.Drawing.Imaging.ImageFormat.Jpeg);
                    break;
            }
            oldmyStream.Close();
            oldmyStream.Dispose();
            image.Dispose();
            smallImage.Dispose();
            // Returns true whenever it reaches here; failures surface as exceptions.
            return true;
        }

        /// <summary>
        /// Passed as the thumbnail abort callback; returning false never asks for an abort.
        /// </summary>
        private static bool ThumbnailCallback()
        {
            return false;
        }

    }
}
