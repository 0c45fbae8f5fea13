/*
 * Converts the picture held in jpg.pic into a WebP file. It loads an Image from that stream and
 * passes it with the input path to the shared Img's getCacheInfo, then encodes the result with
 * ImageSharp's WebpEncoder. After saving, it disposes both images and closes jpg.pic.
 */
using System.IO;
using SixLabors.ImageSharp;
using Image = SixLabors.ImageSharp.Image;
namespace CompressImg
{
    public class Webp
    {
        private Img img;
        public Webp(Img image)
        {
            this.img = image;
        }


        private void imgsave(Jpg jpg, Image image,Image dataimage,string outputPath,int quality)
        {
            dataimage.Save(outputPath, new SixLabors.ImageSharp.Formats.Webp.WebpEncoder
            {
                Quality = quality
            });
            image.Dispose();
            dataimage.Dispose();
            jpg.pic.Close();
            jpg.pic.Dispose();
        }

        public void Save(Jpg jpg,string inputPath, string outputPath)
        {
            using (var image = Image.Load(jpg.pic))
            {
                Image dataimage = img.getCacheInfo(image, inputPath);
                // The WebP quality is fixed at 100 here; Task.quality is not passed to this step.
                imgsave(jpg, image, dataimage, outputPath,100);
            }
        }
    }
}
