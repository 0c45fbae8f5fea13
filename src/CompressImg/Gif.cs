/*
 * Turns the cached JPEG held in jpg.pic into a GIF file. Save decodes the stream, resizes it to
 * the size last stored in the Img it was built with, writes it with ImageSharp's GIF encoder, and
 * then closes the stream. Jpg has to fill pic again before the next call.
 */
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Formats.Gif;
using SixLabors.ImageSharp.Formats.Jpeg;
using Image = SixLabors.ImageSharp.Image;

namespace CompressImg
{
    public class Gif
    {
        private Img img;
        public Gif(Img image)
        {
            this.img = image;
        }

        //保存压缩
        private void imgsave(Jpg jpg, Image image, Image dataimage, string outputPath)
        {
            //重新保存dataimg
            dataimage.Save(outputPath, new GifEncoder());
            //关闭数据流
            image.Dispose();
            dataimage.Dispose();
            // Closes this picture's stream; Jpg writes the next one into a new stream.
            jpg.pic.Close();
            jpg.pic.Dispose();
        }

        //仅大小
        public void Save(Jpg jpg, string inputPath, string outputPath)
        {
            // Decoding starts at the stream's current position, so Jpg must have rewound pic
            // first.
            using (Image image = Image.Load(jpg.pic))
            {
                //调整缩略图
                Image dataimage = img.getCacheInfo(image, inputPath);
                imgsave(jpg, image, dataimage, outputPath);
            }
        }
    }
}
