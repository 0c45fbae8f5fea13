/*
 * Converts the picture held in jpg.pic into a TIFF file. It loads an Image from that stream and
 * passes it with the input path to the shared Img's getCacheInfo. It then writes the result with
 * ImageSharp's TiffEncoder and closes the stream.
 */
using SixLabors.ImageSharp;
using System.IO;
using Image = SixLabors.ImageSharp.Image;
namespace CompressImg
{
    public class Tiff
    {
        private Img img;
        public Tiff(Img image)
        {
            this.img = image;
        }

        /// <summary>
        /// Disposes both images and closes jpg.pic; Jpg writes the next picture into a new
        /// stream.
        /// </summary>
        private void imgsave(Jpg jpg, Image image, Image dataimage, string outputPath)
        {
            dataimage.Save(outputPath, new SixLabors.ImageSharp.Formats.Tiff.TiffEncoder());
            image.Dispose();
            dataimage.Dispose();
            jpg.pic.Close();
            jpg.pic.Dispose();
        }

        /// <summary>
        /// inputPath is the cache file name Task passes in, and outputPath is the final target.
        /// </summary>
        public void Save(Jpg jpg, string inputPath, string outputPath)
        {
            using (var image = Image.Load(jpg.pic))
            {
                //开始图片格式转换
                Image dataimage = img.getCacheInfo(image, inputPath);
                imgsave(jpg, image, dataimage, outputPath);
            }

        }


    }
}
