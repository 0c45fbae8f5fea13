/*
 * Resizes and rotates ImageSharp images and stamps text or a picture watermark on them for the
 * format savers. Every getInfo overload first calls size, which turns the requested width and
 * height into the target size stored in ver_width and ver_height. Each overload then mutates the
 * passed image in place and returns that same object. The rotating overloads overwrite the stored
 * size with the rotated size before placing marks. getCacheInfo reuses whatever size the last
 * getInfo call left behind, so a getInfo call on this instance has to come before it.
 */
using System;
using CompressImg;
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Advanced;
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
using Point = SixLabors.ImageSharp.Point;
using PointF = SixLabors.ImageSharp.PointF;

namespace CompressImg
{
    //尺寸处理函数
    public class Img
    {
        //处理后尺寸
        private int ver_width = 0;
        /// <summary>
        /// Both fields start at 0 and are rewritten by every getInfo call. They are the only state
        /// that links one getInfo call to later position and getCacheInfo calls.
        /// </summary>
        private int ver_height = 0;

        //保存临时缓存数据
        public Image getCacheInfo(Image image, string inputPath)
        {
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height));
            // The caller gets back the same instance it passed in, now resized.
            return image;
        }

        //计算
        private void size(Image image, string inputPath, int width, int height)
        {
            // Requested values are copied first, and positive ones pass through unchanged. Giving
            // both width and height therefore stretches the image to exactly that size, with no
            // aspect-ratio check.
            ver_width = width;
            ver_height = height;
            //计算图片的原始宽高
            int srcWidth = image.Width;
            int srcHeight = image.Height;
            //计算宽高
            if (ver_width <= 0 || ver_height <= 0)
            {
                // If both values are non-positive, the source size is kept, so a 1200x800 source
                // stays 1200x800.
                if (ver_width <= 0 && ver_height <= 0)
                {
                    ver_width = srcWidth;
                    ver_height = srcHeight;
                }
                else if (ver_width <= 0)
                {
                    // If only the height is given, the width follows the source ratio with integer
                    // division: source 1200x800 and height 400 gives 400*1200/800 = 600.
                    ver_width = (ver_height * srcWidth) / srcHeight;
                }
                else
                {
                    // If only the width is given: source 1200x800 and width 500 gives 500*800/1200
                    // = 333, truncated toward zero.
                    ver_height = (ver_width * srcHeight) / srcWidth;
                }
            }
        }

        //仅压缩缩放
        public Image getInfo(Image image, string inputPath, int width, int height)
        {
            size(image, inputPath, width, height);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height));
            return image;
        }

        //等比缩放处理并旋转
        public Image getInfo(Image image, string inputPath, int width, int height, int rotate)
        {
            // Rotation runs after the resize in the same Mutate, so it turns the already scaled
            // image. A 90 degree turn of an 800x600 target yields 600x800, which the next line
            // stores.
            size(image, inputPath, width, height);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).Rotate(rotate));
            // The converters keep the rotated size.
            ver_width = image.Width; ver_height = image.Height;
            return image;
        }

        //计算绘制图形的位置
        private PointF position(string txt, SixLabors.Fonts.Font font, int xpos, int ypos, string x, string y)
        {
            // The text is measured with the given font and default text options to get the box
            // that placement subtracts or halves.
            TextOptions to = new TextOptions(font);
            FontRectangle size = TextMeasurer.MeasureSize(txt, to);
            // Any x value other than the two named cases leaves xpos as a plain offset from the
            // left edge.
            switch (x)
            {
                case "右边距":
                    // The full text width is subtracted, so the text ends at the margin line:
                    // ver_width 800, margin 10, text 100 wide gives x 690.
                    xpos = ver_width - xpos - Convert.ToInt32(size.Width);
                    break;
                case "水平居中":
                    // Centering halves both widths separately with integer division: ver_width 800
                    // and a text 101 wide gives 400 - 50 = 350.
                    xpos = ver_width / 2 - Convert.ToInt32(size.Width) / 2;
                    break;
                default:
                    break;
            }
            // y works the same way against ver_height; other values keep ypos as an offset from
            // the top.
            switch (y)
            {
                case "下边距":
                    // Same full-height rule as the horizontal case.
                    ypos = ver_height - ypos - Convert.ToInt32(size.Height);
                    break;
                case "垂直居中":
                    ypos = ver_height / 2 - Convert.ToInt32(size.Height) / 2;
                    break;
                default:
                    break;
            }
            // Results can be negative when the text is wider or taller than the image, and they
            // are passed on unchanged.
            PointF pos = new PointF(xpos, ypos);
            return pos;
        }

        //加载文本
        public Image getInfo(Image image, string inputPath, int width, int height, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y)
        {
            size(image, inputPath, width, height);
            // The position can be computed before the resize runs because ver_width and ver_height
            // already hold the size the image will have afterwards.
            PointF pos = position(txt, font, xpos, ypos, x, y);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).DrawText(txt, font, fontcolor, pos));
            return image;
        }

        //图片缩放并旋转
        public Image getInfo(Image image, string inputPath, int width, int height, int rotate, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y)
        {
            size(image, inputPath, width, height);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).Rotate(rotate));
            // The text is placed and the converters keep the rotated size.
            ver_width = image.Width; ver_height = image.Height;
            // Placement has to come after the rotation and the size update so that margins and
            // centering are measured on the rotated canvas. The text itself is drawn upright on
            // top of it.
            PointF pos = position(txt, font, xpos, ypos, x, y);
            image.Mutate(ctx => ctx.DrawText(txt, font, fontcolor, pos));
            return image;
        }

        //计算图片的位置
        private Point position(int xpos, int ypos, string x, string y, int watermarkWidth, int watermarkHeight)
        {
            //图片的位置
            switch (x)
            {
                case "右边距":
                    // As for text, the full watermark width is subtracted: ver_width 800, margin
                    // 10, mark 120 gives x 670.
                    xpos = ver_width - xpos - watermarkWidth;
                    break;
                case "水平居中":
                    // ver_width 800 and a mark 121 wide gives 400 - 60 = 340.
                    xpos = ver_width / 2 - watermarkWidth / 2;
                    break;
                default:
                    break;
            }
            switch (y)
            {
                case "下边距":
                    ypos = ver_height - ypos - watermarkHeight;
                    break;
                case "垂直居中":
                    ypos = ver_height / 2 - watermarkHeight / 2;
                    break;
                default:
                    break;
            }
            // Returns an integer Point, which is the location the DrawImage calls below take.
            Point pos = new Point(xpos, ypos);
            return pos;
        }

        //加载图片
        public Image getInfo(Image image, string inputPath, int width, int height, Image watermarkImage, int xpos, int ypos, string x, string y, Single waterimgtrans)
        {
            size(image, inputPath, width, height);
            // The watermark is placed at its own pixel size and is not scaled along with the main
            // image.
            Point pos = position(xpos, ypos, x, y, watermarkImage.Width, watermarkImage.Height);
            watermarkImage.Mutate(ctx => ctx.Resize(watermarkImage.Width, watermarkImage.Height));
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).DrawImage(watermarkImage, pos, waterimgtrans));
            return image;
        }
        //旋转并加载图片带透明度
        public Image getInfo(Image image, string inputPath, int width, int height, int rotate, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            size(image, inputPath, width, height);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).Rotate(rotate));
            // The mark is placed and the converters keep the rotated size.
            ver_width = image.Width; ver_height = image.Height;
            // The mark is measured after the size update, so right, bottom and centered marks land
            // on the rotated canvas. waterimgtrans is the opacity DrawImage blends the mark with.
            Point pos = position(waterxpos, waterypos, waterx, watery, watermarkImage.Width, watermarkImage.Height);
            image.Mutate(ctx => ctx.DrawImage(watermarkImage, pos, waterimgtrans));
            return image;
        }
        //绘制文字，图片
        public Image getInfo(Image image, string inputPath, int width, int height, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            size(image, inputPath, width, height);
            // Both positions use the target size directly because nothing rotates here. The text
            // is drawn first and the watermark after it, so where they overlap the watermark
            // covers the text.
            Point waterpos = position(waterxpos, waterypos, waterx, watery, watermarkImage.Width, watermarkImage.Height);
            PointF pos = position(txt, font, xpos, ypos, x, y);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).DrawText(txt, font, fontcolor, pos).DrawImage(watermarkImage, waterpos, waterimgtrans));
            return image;
        }
        //绘制文字，旋转图片
        public Image getInfo(Image image, string inputPath, int width, int height, int rotate, string txt, Font font, Color fontcolor, int xpos, int ypos, string x, string y, Image watermarkImage, int waterxpos, int waterypos, string waterx, string watery, Single waterimgtrans)
        {
            size(image, inputPath, width, height);
            //计算缩放大小   
            image.Mutate(ctx => ctx.Resize(ver_width, ver_height).Rotate(rotate));
            // The marks are placed and the converters keep the rotated size.
            ver_width = image.Width; ver_height = image.Height;
            // Same order as the unrotated version, text first with the watermark over it, but both
            // are placed against the rotated size.
            Point waterpos = position(waterxpos, waterypos, waterx, watery, watermarkImage.Width, watermarkImage.Height);
            PointF pos = position(txt, font, xpos, ypos, x, y);
            image.Mutate(ctx => ctx.DrawText(txt, font, fontcolor, pos).DrawImage(watermarkImage, waterpos, waterimgtrans));
            return image;
        }



    }
}
