/*
 * Loads an image from the stream held by a Jpg and passes it, with the input path, to the Img
 * supplied at construction. Img returns a second image, which is written to the output path as
 * BMP. Afterwards both images and the Jpg's stream are released.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats;
using SixLabors.ImageSharp.Formats.Bmp;
using SixLabors.ImageSharp.Formats.Png;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Formats.Jpeg;
using Image = SixLabors.ImageSharp.Image;

namespace CompressImg
{
    public class Bmp
    {
        private Img img;
        public Bmp(Img image)
        {
            img = image;
        }
        /// <summary>
        /// This runs only after encoding, because it disposes both images and also closes and
        /// disposes jpg.pic, so each Jpg supports one Save.
        /// </summary>
        private void imgsave(Jpg jpg, Image image,Image dataimage,string outputPath)
        {
            dataimage.Save(outputPath, new BmpEncoder());
            image.Dispose();
            dataimage.Dispose();
            jpg.pic.Close();
            jpg.pic.Dispose();
        }
        public void Save(Jpg jpg, string inputPath, string outputPath)
        {

#pragma warning disable CS8602 // 解引用可能出现空引用。
            using (Image image = Image.Load(jpg.pic))
#pragma warning restore CS8602 // 解引用可能出现空引用。
            {
                Image dataimage = img.getCacheInfo(image, inputPath);
                imgsave(jpg, image, dataimage, outputPath);
            }

        }
    }
}
