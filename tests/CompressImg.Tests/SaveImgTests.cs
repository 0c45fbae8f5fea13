/*
 * Each test sets the public fields of a Task as the main window would, feeds it pictures made in a
 * fresh input folder, and checks what lands in the output folder. Most tests call saveimg once per
 * picture. One test calls run, with the window controls it needs filled in. The checks cover the
 * size, the format detected from the file's content, lit pixels, and file names. The constructor
 * makes the two folders under a unique temporary root, and Dispose deletes that root.
 */
using SixLabors.ImageSharp;
using SixLabors.ImageSharp.Metadata.Profiles.Exif;
using SixLabors.ImageSharp.PixelFormats;
using SixLabors.ImageSharp.Processing;
using System.Windows.Forms;
using Xunit;
using Color = SixLabors.ImageSharp.Color;
using Font = SixLabors.Fonts.Font;
using FontCollection = SixLabors.Fonts.FontCollection;
using Image = SixLabors.ImageSharp.Image;
using Task = CompressImg.Task;

namespace CompressImg.Tests
{
    /// <summary>
    /// Runs pictures through Task.saveimg, set up as the main window sets it up for a batch.
    /// </summary>
    public class SaveImgTests : IDisposable
    {
        /// <summary>
        /// The text-watermark test loads this font file by path, so it needs the file at exactly
        /// this place.
        /// </summary>
        const string FontFile = "/usr/share/fonts/truetype/dejavu/DejaVuSans.ttf";
        readonly string input;
        readonly string output;

        public SaveImgTests()
        {
            // xUnit makes a new instance of this class for every test, and the GUID gives each
            // instance its own root, so tests never see each other's output files.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            input = Path.Combine(root, "in");
            output = Path.Combine(root, "out");
            Directory.CreateDirectory(input);
            Directory.CreateDirectory(output);
        }

        public void Dispose()
        {
            // The parent of input is the root, so this removes both in and out with everything
            // written into them.
            Directory.Delete(Path.GetDirectoryName(input), true);
        }

        Task NewTask()
        {
            // This is the baseline every test starts from: read from input, write to output. Each
            // test then sets only the fields it exercises.
            return new Task { inputpath = input, outputpath = output, quality = 90 };
        }

        /// <summary>
        /// A picture of one colour in the format of its name's extension.
        /// </summary>
        string Picture(string name, int width = 40, int height = 30, Rgba32? colour = null)
        {
            string path = Path.Combine(input, name);
            using (Image<Rgba32> image = new Image<Rgba32>(width, height, colour ?? new Rgba32(20, 40, 60)))
            {
                // ImageSharp picks the encoder from the extension of path, so "b.png" is stored as
                // PNG and "D.JPG" as JPEG.
                image.Save(path);
            }
            return path;
        }

        static (int width, int height, string format) Read(string path)
        {
            // The format is detected from the file's bytes, not its name, so a file named .png
            // that holds JPEG data reports "JPEG".
            using (Image image = Image.Load(path, out SixLabors.ImageSharp.Formats.IImageFormat format))
            {
                return (image.Width, image.Height, format.Name);
            }
        }

        [Theory]
        [InlineData("", new[] { "a.jpg", "b.png", "c.gif", "d.bmp", "e.png", "D.JPG" }, new[] { "JPEG", "PNG", "GIF", "BMP", "PNG", "JPEG" })]
        [InlineData(".jpg", new[] { "a.jpg", "b.png", "c.jpg" }, new[] { "JPEG", "JPEG", "JPEG" })]
        [InlineData(".png", new[] { "a.png", "b.jpg", "c.gif" }, new[] { "PNG", "PNG", "PNG" })]
        [InlineData(".gif", new[] { "a.gif", "b.jpg", "c.png" }, new[] { "GIF", "GIF", "GIF" })]
        [InlineData(".bmp", new[] { "a.bmp", "b.jpg", "c.png" }, new[] { "BMP", "BMP", "BMP" })]
        [InlineData(".tiff", new[] { "a.png", "b.jpg", "c.png" }, new[] { "TIFF", "TIFF", "TIFF" })]
        [InlineData(".webp", new[] { "a.png", "b.jpg", "c.png" }, new[] { "Webp", "Webp", "Webp" })]
        public void EachOutputFormatWritesEveryPictureOfABatch(string extension, string[] sources, string[] formats)
        {
            Task task = NewTask();
            task.extension = extension;
            for (int i = 0; i < sources.Length; i++)
            {
                task.saveimg(Picture(sources[i], 40 + i, 30));
            }
            for (int i = 0; i < sources.Length; i++)
            {
                // Expected name: the source's stem plus the source's extension when none is set,
                // otherwise the set one. For example, "b.jpg" with ".png" gives "b.png".
                string name = Path.GetFileNameWithoutExtension(sources[i]) + (extension == "" ? Path.GetExtension(sources[i]) : extension);
                Assert.Equal((40 + i, 30, formats[i]), Read(Path.Combine(output, name)));
            }
        }

        [Fact]
        public void WidthAloneKeepsTheAspectRatio()
        {
            Task task = NewTask();
            // Only the width is set, so 400 x 300 scaled to 200 wide should come out 300 * 200 /
            // 400 = 150 high.
            task.width = 200;
            task.extension = ".png";
            task.saveimg(Picture("a.jpg", 400, 300));
            Assert.Equal((200, 150, "PNG"), Read(Path.Combine(output, "a.png")));
        }

        [Theory]
        [InlineData(".jpg", "JPEG")]
        [InlineData(".png", "PNG")]
        public void RotationKeepsTheRotatedSize(string extension, string format)
        {
            Task task = NewTask();
            task.rotateflag = true;
            // A quarter turn swaps the sides, 400 x 300 to 300 x 400. This is checked for both a
            // lossy and a lossless output.
            task.rotate = 90;
            task.extension = extension;
            task.saveimg(Picture("a.png", 400, 300));
            Assert.Equal((300, 400, format), Read(Path.Combine(output, "a" + extension)));
        }

        [Theory]
        [InlineData(0)]
        [InlineData(90)]
        public void TextWatermarkEndsAtTheRightAndBottomMargins(int rotate)
        {
            Task task = NewTask();
            task.rotateflag = rotate != 0;
            task.rotate = rotate;
            task.extension = ".png";
            task.watertxt = "WWWW";
            task.fontcolor = Color.White;
            // The right-margin and bottom-margin placements, as the test's name states.
            task.watertxtx = "右边距";
            task.watertxty = "下边距";
            Font font = new Font(new FontCollection().Add(FontFile), 40);
            // The background is black and the text white, so only drawn text can have red above
            // 60.
            task.saveimg(Picture("a.png", 400, 300, new Rgba32(0, 0, 0)), font);

            using (Image<Rgba32> result = Image.Load<Rgba32>(Path.Combine(output, "a.png")))
            {
                int lit = 0, outside = 0, w = result.Width, h = result.Height;
                for (int y = 0; y < h; y++)
                    for (int x = 0; x < w; x++)
                        if (result[x, y].R > 60)
                        {
                            lit++;
                            // Any lit pixel must lie in the box x from w - 200 to w - 11 and y
                            // from h - 100 to h - 11. For the 90 case, w and h are the rotated 300
                            // and 400, so the margins are checked on the picture as written.
                            if (x >= w - 10 || y >= h - 10 || x < w - 200 || y < h - 100) outside++;
                        }
                // This proves text was drawn, so the zero count outside the box cannot pass on an
                // empty picture.
                Assert.True(lit > 500, $"{lit} pixels drawn");
                Assert.Equal(0, outside);
            }
        }

        /// <summary>
        /// A run as the window starts it, with the text font given by its family name; stop ends
        /// it after the first picture, before the end dialog.
        /// </summary>
        [Fact]
        public void RunDrawsTextInAFontGivenByFamilyName()
        {
            Task task = NewTask();
            // run reads the two folders from these boxes: textBox1 holds the output folder and
            // textBox2 the input folder. It is also given the label, check box and progress bar it
            // works with.
            task.filelist = new System.Collections.ArrayList();
            task.textBox1 = new TextBox { Text = output };
            task.textBox2 = new TextBox { Text = input };
            task.label23 = new Label();
            task.checkBox4 = new CheckBox();
            task.progressBar = new ProgressBar();
            task.stop = true;
            task.extension = ".png";
            task.watertxtflag = true;
            task.watertxt = "WWWW";
            // No Font object is passed here, so the family name is all run has to find the font;
            // the test needs "DejaVu Sans" installed.
            task.fontname = "DejaVu Sans";
            task.fontsize = 40;
            // The returned path is not needed; run is left to find the picture in the input
            // folder.
            Picture("a.png", 400, 300, new Rgba32(0, 0, 0));
            task.run();
            using (Image<Rgba32> result = Image.Load<Rgba32>(Path.Combine(output, "a.png")))
            {
                int lit = 0;
                for (int y = 0; y < result.Height; y++)
                    for (int x = 0; x < result.Width; x++)
                        if (result[x, y].R > 60) lit++;
                Assert.True(lit > 500, $"{lit} pixels drawn");
            }
        }

        /// <summary>
        /// The mark's left edge lands at left: 10 from the left, or 10 from the right of the picture
        /// as it is written, 300 wide once rotated.
        /// </summary>
        [Theory]
        [InlineData(0, 100, 80, "左边距", 10)]
        [InlineData(90, 400, 300, "右边距", 274)]
        public void PictureWatermarkIsDrawnAtItsPlace(int rotate, int width, int height, string x, int left)
        {
            Task task = NewTask();
            task.rotateflag = rotate != 0;
            task.rotate = rotate;
            task.extension = ".png";
            // The mark is placed by x with a 10 pixel offset, and 20 pixels below the top margin.
            task.waterimgx = x;
            task.waterimgxpos = 10;
            task.waterimgy = "上边距";
            task.waterimgypos = 20;
            // The white 16 x 16 mark covers x from left to left + 15 and y from 20 to 35. For the
            // rotated case: 300 - 10 - 16 = 274.
            using (Image mark = new Image<Rgba32>(16, 16, new Rgba32(255, 255, 255)))
            {
                task.saveimg(Picture("a.png", width, height, new Rgba32(0, 0, 0)), mark);
            }
            using (Image<Rgba32> result = Image.Load<Rgba32>(Path.Combine(output, "a.png")))
            {
                // The picture passes through JPEG on its way to PNG, so edges blur a little.
                Assert.All(new[] { result[left + 2, 22], result[left + 13, 33] }, p => Assert.True(p.R > 200));
                // These points lie 4 pixels left of the mark, past its right edge, and below its
                // bottom edge. The points inside sit 2 or more pixels in from the mark's edges, so
                // the blur in the comment above can't flip either check.
                Assert.All(new[] { result[left - 4, 20], result[left + 20, 40], result[left + 8, 44] }, p => Assert.True(p.R < 40));
            }
        }

        [Fact]
        public void RenamingNumbersFromStartAndKeepsTheNamedFile()
        {
            Task task = NewTask();
            task.extension = ".png";
            task.filenameflag = true;
            task.start = 7;
            task.step = 5;
            task.num = 3;
            task.beforeadd = 'x';
            task.remove = "cover";
            // The expected names below follow from this: "a.jpg" takes 7, padded with 'x' to 3
            // characters as "xx7". "cover.gif" keeps its name and does not use up a number.
            // "b.bmp" takes 7 + 5 = 12.
            task.saveimg(Picture("a.jpg"));
            task.saveimg(Picture("cover.gif"));
            task.saveimg(Picture("b.bmp"));
            // Sorted by name, "cover" comes first, and "x12" comes before "xx7" because '1' sorts
            // before 'x'.
            Assert.Equal(new[] { "cover.png", "x12.png", "xx7.png" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
            Assert.Equal("PNG", Read(Path.Combine(output, "x12.png")).format);
        }

        [Theory]
        [InlineData(1, "", "PICTURE.GIF")]
        [InlineData(0, "", "picture.gif")]
        [InlineData(-1, ".png", "PicTure.png")]
        public void LetterCaseChangesTheBuiltName(int flag, string extension, string expected)
        {
            Task task = NewTask();
            // The data shows 1 as upper case, 0 as lower case and -1 as the name left as it is.
            // The case change also reaches a kept ".gif" extension.
            task.flag = flag;
            task.extension = extension;
            task.saveimg(Picture("PicTure.gif"));
            Assert.Equal(new[] { expected }, Directory.GetFiles(output).Select(Path.GetFileName));
            Assert.Equal(extension == "" ? "GIF" : "PNG", Read(Path.Combine(output, expected)).format);
        }

        [Fact]
        public void ExistingFilesAreReplacedOnlyWhenAsked()
        {
            string target = Path.Combine(output, "a.png");
            // The placeholder is plain text, so Read would throw if it were still there after the
            // second save.
            File.WriteAllText(target, "kept");
            Task task = NewTask();
            task.extension = ".png";
            task.saveimg(Picture("a.jpg"));
            Assert.Equal("kept", File.ReadAllText(target));
            task.over = true;
            task.saveimg(Picture("a.jpg"));
            Assert.Equal("PNG", Read(target).format);
        }

        [Fact]
        public void MetadataIsStrippedWhenAsked()
        {
            string source = Path.Combine(input, "a.jpg");
            using (Image<Rgba32> image = new Image<Rgba32>(40, 30))
            {
                image.Metadata.ExifProfile = new ExifProfile();
                image.Metadata.ExifProfile.SetValue(ExifTag.Software, "test");
                // The JPEG is written with an EXIF profile holding one Software entry. A default
                // task should carry the profile over.
                image.Save(source);
            }
            Task task = NewTask();
            task.saveimg(source);
            using (Image kept = Image.Load(Path.Combine(output, "a.jpg")))
            {
                Assert.NotNull(kept.Metadata.ExifProfile);
            }
            // over must be set, because the first save already wrote a.jpg and an existing file is
            // otherwise left alone.
            task.over = true;
            task.Metaflag = true;
            task.saveimg(source);
            using (Image stripped = Image.Load(Path.Combine(output, "a.jpg")))
            {
                Assert.Null(stripped.Metadata.ExifProfile);
            }
        }
    }
}
