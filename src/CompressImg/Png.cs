/*
 * Turns the cached JPEG in jpg.pic into a PNG file using the best compression level. Save resizes
 * the image to the size last stored in its Img, then closes the stream. Jpg has to refill pic
 * before the next conversion or preview.
 */
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Png;
using Image = SixLabors.ImageSharp.Image;

namespace CompressImg
{
    public class Png
    {
        private Img img;
        public Png(Img image)
        {
            this.img = image;
        }

        //仅大小
        public void Save(Jpg jpg, string inputPath, string outputPath)
        {
            using (Image image = Image.Load(jpg.pic))
            {
                //调整缩略图
                Image dataimage = img.getCacheInfo(image, inputPath);

                //重新保存dataimg
                dataimage.Save(outputPath, new PngEncoder() { CompressionLevel= PngCompressionLevel.BestCompression });
                image.Dispose();
                dataimage.Dispose();
                jpg.pic.Close();
                // Closes this picture's stream; Jpg writes the next one into a new stream.
                jpg.pic.Dispose();
            }
        }
    }
}
