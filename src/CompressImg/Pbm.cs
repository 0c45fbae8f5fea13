/*
 * Turns the cached JPEG in jpg.pic into a PBM file. Save decodes the stream, resizes it to the
 * size last stored in its Img, writes it with ImageSharp's PBM encoder and closes the stream.
 * After this call, pic cannot be read until Jpg writes a new one.
 */
using System.IO;
using SixLabors.ImageSharp;
using Image = SixLabors.ImageSharp.Image;

namespace CompressImg
{
    public class Pbm
    {
        private Img img;

        public Pbm(Img image)
        {
            this.img = image;
        }

        //保存压缩
        private void imgsave(Jpg jpg, Image image, Image dataimage, string outputPath)
        {
            //重新保存dataimg
            dataimage.Save(outputPath, new SixLabors.ImageSharp.Formats.Pbm.PbmEncoder());
            //关闭数据流
            image.Dispose();
            dataimage.Dispose();
            jpg.pic.Close();
            // Jpg writes the next picture into a new stream.
            jpg.pic.Dispose();
        }

        //仅大小
        public void Save(Jpg jpg, string inputPath, string outputPath)
        {
            using (Image image = Image.Load(jpg.pic))
            {
                //调整缩略图
                Image dataimage = img.getCacheInfo(image, inputPath);
                imgsave(jpg, image, dataimage, outputPath);
            }
        }
    }
}
