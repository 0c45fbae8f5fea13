/*
 * Loads a picture from disk, applies resizing, rotation and text or picture watermarks through
 * Img, and encodes the result as JPEG. Each Save overload except the two-path one calls the
 * matching getInfo overload. It then hands the result to imgsave, which can strip metadata and
 * writes either to outputPath or, for the marker name, into the in-memory pic stream. The Gif, Png
 * and Pbm savers read pic and resize it with the size left in Img, so a cache save here must come
 * before them.
 */
using System;
using System.IO;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Drawing.Processing;
using SixLabors.ImageSharp.Formats.Jpeg;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using SixLabors.ImageSharp.Processing.Processors.Drawing;
using SixLabors.ImageSharp.Processing.Processors.Transforms;
using SixLabors.ImageSharp.Processing.Processors.Dithering;
using SixLabors.ImageSharp.Processing.Processors.Effects;
using SixLabors.Fonts;
using Color = SixLabors.ImageSharp.Color;
using Font = SixLabors.Fonts.Font;
using Image = SixLabors.ImageSharp.Image;

namespace CompressImg
{
    public class Jpg
    {
        /// <summary>
        /// The size this Img stored during the last getInfo call is what getCacheInfo reuses later,
        /// here and in the other savers.
        /// </summary>
        public Img img;
        /// <summary>
        /// Holds the encoded JPEG for the cache path; Gif, Png, Pbm and the preview form read from
        /// it, and the non-JPEG savers close it. Each cached picture gets a fresh stream.
        /// </summary>
        public MemoryStream pic = new MemoryStream();

        //是否剔除元数据，默认为false
        public bool Metaflag = false;

        public Jpg(Img image)
        {
            this.img = image;

        }

        //保存压缩
        private void imgsave(Image image, Image dataimage, string outputPath, int quality)
        {
            // When Metaflag is set, all four metadata profiles are cleared before encoding, so
            // none of them is written to the output.
            if (Metaflag)
            {
                //剔除元数据
                dataimage.Metadata.ExifProfile = null;
                dataimage.Metadata.XmpProfile = null;
                dataimage.Metadata.IccProfile = null;
                dataimage.Metadata.IptcProfile = null;
            }
            //重新保存dataimg
            if (outputPath.Equals("Cachefile.webp"))
            {
                // The name Cachefile.webp is a marker rather than a file: output goes into a fresh
                // pic as JPEG, rewound for the other formats and the preview to read.
                pic = new MemoryStream();
                dataimage.Save(pic, new JpegEncoder() { Quality = quality });
                // Rewinding is required because Image.Load and the preview read from the current
                // position, which sits at the end after Save.
                pic.Position = 0;
            }
            else {
                // quality is passed straight to the JPEG encoder and is not range-checked here.
                dataimage.Save(outputPath, new JpegEncoder() { Quality = quality });
            }
            //关闭数据流
            image.Dispose();
            // dataimage is the same object as image, because Img mutates its input and returns it.
            dataimage.Dispose();
        }


        //仅压缩缩放
        public void Save(string inputPath, string outputPath, int quality, int width, int height)
        {
            // A missing or unreadable input file throws here, before any resizing happens.
            using (Image image = Image.Load(inputPath))
            {
                Image dataimage = img.getInfo(image, inputPath, width, height);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //旋转并压缩
        public void Save(string inputPath, string outputPath, int quality, int width, int height, int rotate)
        {
            using (Image image = Image.Load(inputPath))
            {
                // rotate goes to ImageSharp's Rotate in degrees and is applied after the resize.
                Image dataimage = img.getInfo(image, inputPath, width, height, rotate);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //仅加载文字
        public void Save(string inputPath, string outputPath, int quality, int width, int height, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y)
        {
            using (Image image = Image.Load(inputPath))
            {
                // x and y take the placement names Img recognises; any other value treats xpos and
                // ypos as left and top offsets.
                Image dataimage = img.getInfo(image, inputPath, width, height, txt, font, fontcolor, xpos, ypos, x, y);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //加载文字并旋转
        public void Save(string inputPath, string outputPath, int quality, int width, int height, int rotate, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y)
        {
            using (Image image = Image.Load(inputPath))
            {
                Image dataimage = img.getInfo(image, inputPath, width, height, rotate, txt, font, fontcolor, xpos, ypos, x, y);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //仅压缩带图片
        public void Save(string inputPath, string outputPath, int quality, int width, int height, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            using (Image image = Image.Load(inputPath))
            {
                // The watermark keeps its own pixel size and is blended at opacity waterimgtrans.
                Image dataimage = img.getInfo(image, inputPath, width, height, watermarkImage, waterxpos, waterypos, waterx, watery, waterimgtrans);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //旋转并压缩带图片
        public void Save(string inputPath, string outputPath, int quality, int width, int height, int rotate, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            using (Image image = Image.Load(inputPath))
            {
                Image dataimage = img.getInfo(image, inputPath, width, height, rotate, watermarkImage, waterxpos, waterypos, waterx, watery, waterimgtrans);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //压缩带文字和图片
        public void Save(string inputPath, string outputPath, int quality, int width, int height, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            using (Image image = Image.Load(inputPath))
            {
                // Text is drawn before the watermark, so the watermark covers any overlap.
                Image dataimage = img.getInfo(image, inputPath, width, height, txt, font, fontcolor, xpos, ypos, x, y, watermarkImage, waterxpos, waterypos, waterx, watery, waterimgtrans);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }
        //旋转并压缩带文字和图片
        public void Save(string inputPath, string outputPath, int quality, int width, int height, int rotate, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            using (Image image = Image.Load(inputPath))
            {
                Image dataimage = img.getInfo(image, inputPath, width, height, rotate, txt, font, fontcolor, xpos, ypos, x, y, watermarkImage, waterxpos, waterypos, waterx, watery, waterimgtrans);
                //作图并保存
                imgsave(image, dataimage, outputPath, quality);
            }
        }

        //仅大小
        public void Save(string inputPath, string outputPath)
        {
            // There are no size arguments here: the target is whatever the last getInfo call
            // stored in img.
            using (Image image = Image.Load(inputPath))
            {
                //调整缩略图
                Image dataimage = img.getCacheInfo(image, inputPath);
                // Quality is fixed at 100 for this re-encode.
                imgsave(image, dataimage, outputPath, 100);
            }
        }
    }
}
