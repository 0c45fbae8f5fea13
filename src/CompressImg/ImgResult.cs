/*
 * Plain data holder with two settable strings, ext and filename.
 */
using System;

namespace CompressImg
{
    public class ImgResult
    {
        public String ext { get; set; }
        public String filename { get; set; }
    }
}
