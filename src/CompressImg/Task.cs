/*
 * Holds the settings for one batch run and processes every image found in the input folder, on the
 * caller's thread. run fills filelist through TraverseDirectory, then hands each file to the
 * saveimg overload matching the watermark flags. Each saveimg calls filename(), which computes the
 * target path and extension into saveResult, and then has the shared jpg write either the target
 * JPEG or cacheFile, which save() converts to the target format. The UI thread changes wait, stop
 * and _pauseEvent to pause or end the loop. All control updates go through the Invoke helpers at
 * the end.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Image = SixLabors.ImageSharp.Image;
using Color = SixLabors.ImageSharp.Color;
using Font = SixLabors.Fonts.Font;
using FontStyle = SixLabors.Fonts.FontStyle;
using FontFamily = SixLabors.Fonts.FontFamily;
using FontCollection = SixLabors.Fonts.FontCollection;
using SystemFonts = SixLabors.Fonts.SystemFonts;

namespace CompressImg
{
    public class Task
    {
        /// <summary>
        /// Full paths of the images to process, added in traversal order. It must be non-null
        /// before run is called.
        /// </summary>
        public ArrayList filelist;
        /// <summary>
        /// 进度条
        /// </summary>
        public ProgressBar progressBar;
        /// <summary>
        /// When textBox2 holds exactly this text, run skips the folder scan and uses filelist as it
        /// stands.
        /// </summary>
        public string yuanpath = "";
        /// <summary>
        /// A full path without a trailing separator. filename() replaces it with outputpath inside
        /// each source path.
        /// </summary>
        public string inputpath;
        /// <summary>
        /// 输出路径
        /// </summary>
        public string outputpath;
        /// <summary>
        /// 图片压缩保存质量
        /// </summary>
        public int quality = 0;
        /// <summary>
        /// The start button, enabled again when run finishes or finds no images.
        /// </summary>
        public Button button2;

        #region 参数配置
        public Button button3;
        public Button button4;
        public Button button5;
        public int width = 0;
        public TextBox textBox2;
        public int height = 0;
        public Button button14;
        /// <summary>
        /// 判断选择是否选择了旋转状态
        /// </summary>
        public bool rotateflag = false;
        /// <summary>
        /// 旋转方式 默认为0 无旋转
        /// </summary>
        public int rotate = 0;
        /// <summary>
        /// An empty string keeps each source extension. Otherwise it must include the leading dot,
        /// as in ".png", because filename() appends it to the new name and the format tests compare
        /// against dotted forms.
        /// </summary>
        public string extension = "";
        /// <summary>
        /// Together with watertxtflag, this picks which saveimg overload run calls and whether a
        /// watermark image is loaded.
        /// </summary>
        public bool waterimgflag = false;




        #endregion

        #region 图片水印
        #endregion
        #region 文字水印


        /// <summary>
        /// 是否处理子目录
        /// </summary>
        public CheckBox checkBox4;
        /// <summary>
        /// The image-watermark checkbox, enabled again after a completed run.
        /// </summary>
        public CheckBox checkBox6;

        /// <summary>
        /// The text-watermark checkbox, enabled again after a completed run.
        /// </summary>
        public CheckBox checkBox7;
        public GroupBox groupBox1;
        public GroupBox groupBox2;
        public GroupBox groupBox3;
        public GroupBox groupBox4;
        public GroupBox groupBox9;
        public GroupBox groupBox10;
        /// <summary>
        /// 目标图片总数提示
        /// </summary>
        public Label label23;
        /// <summary>
        /// 输出路径文本框
        /// </summary>
        public TextBox textBox1;
        /// <summary>
        /// 水印图片文件
        /// </summary>
        public string waterimg = "";
        /// <summary>
        /// 水印x位置
        /// </summary>
        public string waterimgx = "右边距";
        /// <summary>
        /// 水印图片x位置
        /// </summary>
        public int waterimgxpos = 10;





        /// <summary>
        /// 水印图片y位置
        /// </summary>
        public string waterimgy = "上边距";
        /// <summary>
        /// Offset used with waterimgy, as passed to jpg.Save.
        /// </summary>
        public int waterimgypos = 10;
        /// <summary>
        /// 水印图片透明度
        /// </summary>
        public float waterimgtrans = 1.0f;
        /// <summary>
        /// When true, run builds a Font once from fontname, fontstyle and fontsize for the whole
        /// batch.
        /// </summary>
        public bool watertxtflag = false;


        /// <summary>
        /// 水印文字
        /// </summary>
        public string watertxt = "";
        /// <summary>
        /// 字体
        /// </summary>
        public string fontname = "宋体";
        /// <summary>
        /// 字体颜色
        /// </summary>
        public Color fontcolor = Color.Parse("White");
        /// <summary>
        /// 字体样式
        /// </summary>
        public string fontstyle = "Regular";
        /// <summary>
        /// 字体大小
        /// </summary>
        public int fontsize = 10;
        /// <summary>
        /// 横坐标开始位置类型
        /// </summary>
        public string watertxtx = "右边距";
        /// <summary>
        /// 水印文字x方向偏移值
        /// </summary>
        public int watertxtxpos = 10;
        /// <summary>
        /// 纵坐标开始位置类型
        /// </summary>
        public string watertxty = "上边距";
        /// <summary>
        /// 水印文字y轴方向偏移值
        /// </summary>
        public int watertxtypos = 10;
        public string trans = "10%";
        #endregion
        /// <summary>
        /// 文件替换
        /// </summary>
        public bool over = false;
        /// <summary>
        /// 是否重命名
        /// </summary>
        public bool filenameflag = false;
        /// <summary>
        /// 起始编号: numbering starts here
        /// </summary>
        public int start { get { return namenum; } set { namenum = value; } }
        /// <summary>
        /// 步长
        /// </summary>
        public int step = 1;
        /// <summary>
        /// 数值补足位数
        /// </summary>
        public int num = 1;
        /// <summary>
        /// 数值前补字符
        /// </summary>
        public char beforeadd = '0';
        public bool pathrebegin = true;
        #region 图片文件名重命名
        /// <summary>
        /// 当前编号
        /// </summary>
        private int namenum = 0;
        /// <summary>
        /// 不重命名的文件名
        /// </summary>
        public string remove = "cover";
        /// <summary>
        /// 大小写转换 1大写 0小写
        /// </summary>
        public int flag = -1;
        /// <summary>
        /// This setting is kept in the shared Jpg, not in the Task, so it must be set after the
        /// Task is constructed, as ReadSettings does.
        /// </summary>
        public bool Metaflag { get { return jpg.Metaflag; } set { jpg.Metaflag = value; } }
        #endregion
        #region 等待功能
        /// <summary>
        /// 等待开关
        /// </summary>
        public bool wait = false;
        /// <summary>
        /// 停止开关
        /// </summary>
        public bool stop = false;
        /// <summary>
        /// 已处理的图片数
        /// </summary>
        public int i = 0;
        /// <summary>
        /// Starts signalled. Each Set lets one WaitOne through and then the event resets itself.
        /// run only waits on it while wait is true.
        /// </summary>
        public AutoResetEvent _pauseEvent = new AutoResetEvent(true);
        /// <summary>
        /// 缓存文件
        /// </summary>
        private string cacheFile = "Cachefile.webp";
        /// <summary>
        /// Static, so every Task and every converter below works with the same Img instance.
        /// </summary>
        private static Img img = new Img();
        private Bmp bmp = new Bmp(img);
        private Gif gif = new Gif(img);
        private Jpg jpg = new Jpg(img);
        private Pbm pbm = new Pbm(img);
        private Png png = new Png(img);
        private Tiff tiff = new Tiff(img);
        private Webp webp = new Webp(img);
        #endregion
        /// <summary>
        /// Rewritten by filename() for every picture and read right afterwards by the saveimg
        /// overload that called it.
        /// </summary>
        private ImgResult saveResult = new ImgResult();
        public void run()
        {
            string imgFile = "";

            // With yuanpath left empty, any non-empty input folder text leads to a fresh scan that
            // fills filelist and sets the count label and progress maximum.
            if (!textBox2.Text.Equals(yuanpath))
            {
                DirectoryInfo directoryInfo = new DirectoryInfo(textBox2.Text);
                TraverseDirectory(directoryInfo);
                //所有文件已添加到ArrayList中

                label_Text(label23, filelist.Count.ToString());
                progressBar_Maximum(filelist.Count);

            }
            // An empty list ends the run after re-enabling the controls. Form1 also calls
            // SetRunning(false) once run returns.
            if (filelist.Count == 0)
            {
                MessageBox.Show("空文件夹", "提示",
                     MessageBoxButtons.YesNo,
                     MessageBoxIcon.Information,
                     MessageBoxDefaultButton.Button1,
                     MessageBoxOptions.DefaultDesktopOnly
                     );
                //处理空文件夹
                component_Enabled(button2, true);
                component_Enabled(button3, false);
                component_Enabled(button4, false);
                component_Enabled(button5, true);
                component_Enabled(button14, true);
                component_Enabled(textBox2, true);
                component_Enabled(groupBox1, true);
                component_Enabled(groupBox4, true);
                component_Enabled(groupBox9, true);
            }
            else
            {
                // The output root is created up front; filename() creates any subfolders for each
                // picture.
                if (!Directory.Exists(textBox1.Text))
                {
                    Directory.CreateDirectory(textBox1.Text);
                }

                #region 缓存水印信息
                // The watermark image and font are built once per run and reused for every
                // picture. The image is disposed on stop and at the end.
                Image waterimgInfo = null;
                Font fontInfo = null;

                if (waterimgflag)
                {

                    waterimgInfo = Image.Load(waterimg);
                }

                if (watertxtflag)
                {
                    /**
                     * 字体样式
                     * 粗体_Bold  常规_Regular  斜体_斜体_Italic  粗体,斜体_Bold, Italic
                     */
                    FontStyle fontstyle = FontStyle.Italic;
                    FontCollection fonts = new FontCollection();
                    switch (this.fontstyle)
                    {
                        case "Bold":
                            fontstyle = FontStyle.Bold;
                            break;
                        case "Regular":
                            fontstyle = FontStyle.Regular;
                            break;
                        case "Italic":
                            fontstyle = FontStyle.Italic;
                            break;
                        case "Bold, Italic":
                            fontstyle = FontStyle.BoldItalic;
                            break;
                        default:
                            break;
                    }
                    // fontname is a font file to load, or else the name of an installed family.
                    FontFamily family = File.Exists(this.fontname) ? fonts.Add(this.fontname) : SystemFonts.Get(this.fontname);
                    //创建字体
                    fontInfo = new Font(family, fontsize, fontstyle);
                }
                #endregion
                // i is both the list index and the processed count, so it has to start at 0 before
                // the loop.
                i = 0;
                for (int j = 0; j < filelist.Count; j++)
                {
                    // The list is indexed by i, the shared processed count that also feeds the
                    // progress bar; i starts at 0 and goes back to 0 at the end of a run or on stop.
                    imgFile = filelist[i].ToString();
                    //当左右按钮都为真时
                    if (waterimgflag && watertxtflag)
                    {
                        saveimg(imgFile, waterimgInfo, fontInfo);
                    }
                    else if (waterimgflag)
                    {
                        saveimg(imgFile, waterimgInfo);
                    }
                    else if (watertxtflag)
                    {
                        saveimg(imgFile, fontInfo);
                    }
                    else
                    {
                        saveimg(imgFile);
                    }
                    i += 1;
                    progressBar_Value(i);
                    // The pause check comes after the picture has been saved and counted, so
                    // pausing never cuts a picture in half.
                    if (wait)
                    {
                        _pauseEvent.WaitOne();
                    }
                    // Stop returns without re-enabling controls or asking to open the folder;
                    // Form1's thread enables the window again.
                    if (stop)
                    {
                        i = 0;
                        progressBar_Value(i);
                        waterimgInfo?.Dispose();
                        return;
                    }
                }

                //循环结束后处理
                waterimgInfo?.Dispose();
                component_Enabled(button2, true);
                component_Enabled(button5, true);
                component_Enabled(button14, true);
                component_Enabled(textBox2, true);
                component_Enabled(checkBox6, true);
                component_Enabled(checkBox7, true);
                component_Enabled(groupBox1, true);
                component_Enabled(groupBox2, true);
                component_Enabled(groupBox3, true);
                component_Enabled(groupBox4, true);
                component_Enabled(groupBox9, true);
                component_Enabled(groupBox10, true);
                component_Enabled(button3, false);
                component_Enabled(button4, false);
                //窗体弹出
                DialogResult dr = MessageBox.Show("处理完成" + filelist.Count.ToString() + "个图片，是否打开目标文件夹查看处理后的图片？", "完成",
                     MessageBoxButtons.YesNo,
                     MessageBoxIcon.Information);

                i = 0;
                progressBar_Value(i);
                if (dr == System.Windows.Forms.DialogResult.Yes)
                {
                    // Opens the output root in Explorer, not the subfolder of the last picture.
                    Process.Start("explorer.exe", outputpath);
                }
            }
        }


        #region 判断是否图片

        /// <summary>
        /// 判断文件扩展名是否为图片格式
        /// 可选格式
        /// .jpg  .jpeg  .png  .gif  .tiff  .bmp  .webp
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>如果是图片格式返回true，否则返回false</returns>
        public static bool IsImageFileByExtension(string filePath)
        {
            // The comparison is case-blind through ToLower, so "A.JPG" passes. A name with no
            // extension gives "" and returns false.
            string extension = Path.GetExtension(filePath).ToLower();
            return extension == ".jpg" || extension == ".jpeg" || extension == ".png" ||
                extension == ".gif" || extension == ".bmp" ||
                extension == ".tiff" || extension == ".webp";
        }
        /// <summary>
        /// Adds every image in dir, then recurses into each subfolder when checkBox4 is checked, so
        /// files are listed depth-first, parents before children. The list is appended to, never
        /// cleared.
        /// </summary>
        private void TraverseDirectory(DirectoryInfo dir)
        {
            //得到当前目录里所有的文件信息
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {

                if (IsImageFileByExtension(file.Name))
                {
                    filelist.Add(file.FullName);
                }
            }
            //勾选处理子目录选项
            if (checkBox4.Checked)
            {
                //得到所有的子目录
                DirectoryInfo[] dirs = dir.GetDirectories();

                foreach (DirectoryInfo ds in dirs)
                {
                    //递归提取子目录信息
                    TraverseDirectory(ds);
                }
            }
        }

        #endregion

        #region 保存图片
        /// <summary>
        /// 保存文件
        /// 非jpg文件先写入缓存文件再转换格式
        /// </summary>
        /// <param name="filePath"></param>
        public void saveimg(string filePath, Font font)
        {
            // The file is skipped when over is false and the target already exists. JPEG output
            // is written straight to the target; all other formats go to cacheFile first and are
            // then converted by save.
            bool overflag = false;
            // Must run first: it fills saveResult with the target path and the output extension
            // tested below.
            filename(filePath);
            // The picture is written when overwriting is on or when the target does not yet exist;
            // otherwise it is skipped, and the loop still counts it.
            if (!over)
            {
                if (!File.Exists(saveResult.filename))
                {
                    overflag = true;
                }

            }
            else
            {
                overflag = true;
            }
            if (overflag)
            {
                // cacheFile is a relative name, so it is written in the process's current folder.
                string writeFile = cacheFile;
                // The test uses the output extension, which filename() stores lower-cased.
                if (saveResult.ext.Equals(".jpg") || saveResult.ext.Equals(".jpeg"))
                {
                    writeFile = saveResult.filename;
                }
                // With rotation off, an overload without the rotate argument is called.
                if (rotateflag)
                {
                    jpg.Save(filePath, writeFile, quality, width, height, rotate,
                        watertxt, font, fontcolor, watertxtxpos,
                        watertxtypos, watertxtx, watertxty
                        );
                }
                else
                {
                    jpg.Save(filePath, writeFile, quality, width, height,
                       watertxt, font, fontcolor, watertxtxpos,
                       watertxtypos, watertxtx, watertxty
                       );
                }
                // Converts cacheFile to the target format; for JPEG output the target was already
                // written above.
                if (!saveResult.ext.Equals(".jpg") && !saveResult.ext.Equals(".jpeg"))
                {

                    save(filePath, saveResult.filename, saveResult.ext);

                }

            }
        }
        /// <summary>
        /// The same flow as the text overload, with the cached watermark image and its position and
        /// transparency settings.
        /// </summary>
        public void saveimg(string filePath, Image image)
        {
            bool overflag = false;
            filename(filePath);
            if (!over)
            {
                if (!File.Exists(saveResult.filename))
                {
                    overflag = true;
                }

            }
            else
            {
                overflag = true;
            }
            if (overflag)
            {
                string writeFile = cacheFile;
                if (saveResult.ext.Equals(".jpg") || saveResult.ext.Equals(".jpeg"))
                {
                    writeFile = saveResult.filename;
                }
                if (rotateflag)
                {
                    jpg.Save(filePath, writeFile, quality, width, height, rotate,
                       image, waterimgxpos, waterimgypos,
                       waterimgx, waterimgy, waterimgtrans
                       );
                }
                else
                {
                    jpg.Save(filePath, writeFile, quality, width, height,
                       image, waterimgxpos, waterimgypos, waterimgx,
                       waterimgy, waterimgtrans
                       );
                }
                if (!saveResult.ext.Equals(".jpg") && !saveResult.ext.Equals(".jpeg"))
                {
                    save(filePath, saveResult.filename, saveResult.ext);
                }
            }
        }
        /// <summary>
        /// The same flow, applying both the text and the image watermark in one jpg.Save call.
        /// </summary>
        public void saveimg(string filePath, Image image, Font font)
        {
            bool overflag = false;
            filename(filePath);
            if (!over)
            {
                if (!File.Exists(saveResult.filename))
                {
                    overflag = true;
                }

            }
            else
            {
                overflag = true;
            }
            if (overflag)
            {
                string writeFile = cacheFile;
                if (saveResult.ext.Equals(".jpg") || saveResult.ext.Equals(".jpeg"))
                {
                    writeFile = saveResult.filename;
                }
                if (rotateflag)
                {
                    jpg.Save(filePath, writeFile, quality, width, height, rotate,
                        watertxt, font, fontcolor, watertxtxpos,
                        watertxtypos, watertxtx, watertxty, image,
                        waterimgxpos, waterimgypos, waterimgx, waterimgy,
                        waterimgtrans
                        );
                }
                else
                {
                    jpg.Save(filePath, writeFile, quality, width, height,
                      watertxt, font, fontcolor, watertxtxpos,
                      watertxtypos, watertxtx, watertxty, image,
                      waterimgxpos, waterimgypos, waterimgx, waterimgy, waterimgtrans
                      );
                }
                if (!saveResult.ext.Equals(".jpg") && !saveResult.ext.Equals(".jpeg"))
                {
                    save(filePath, saveResult.filename, saveResult.ext);
                }
            }
        }
        /// <summary>
        /// The same flow with no watermark: only quality, size and optional rotation are applied.
        /// </summary>
        public void saveimg(string filePath)
        {
            bool overflag = false;
            filename(filePath);
            if (!over)
            {
                if (!File.Exists(saveResult.filename))
                {
                    overflag = true;
                }

            }
            else
            {
                overflag = true;
            }
            if (overflag)
            {
                string writeFile = cacheFile;
                if (saveResult.ext.Equals(".jpg") || saveResult.ext.Equals(".jpeg"))
                {
                    writeFile = saveResult.filename;
                }
                if (rotateflag)
                {
                    jpg.Save(filePath, writeFile, quality, width, height, rotate);
                }
                else
                {
                    jpg.Save(filePath, writeFile, quality, width, height);
                }
                if (!saveResult.ext.Equals(".jpg") && !saveResult.ext.Equals(".jpeg"))
                {
                    save(filePath, saveResult.filename, saveResult.ext);
                }
            }
        }

        /// <summary>
        /// 文件名重命名
        /// </summary>
        /// <param name="filePath"></param>
        private void filename(string filePath)
        {
            // Builds the target path from filePath, creates its folder and stores path and output
            // extension, lower-cased for the format tests, in saveResult.
            string newFileName = "";

            //获取文件名
            string filename = Path.GetFileName(filePath);
            //扩展名
            string fileext = Path.GetExtension(filePath);
            // 输出格式: the chosen one, or the source's own when the format is kept
            string toext = extension.Length == 0 ? fileext : extension;
            //文件拷贝目标路径
            string toPath = filePath.Replace(inputpath, outputpath);
            //元文件名
            string filenamenoext = filename.Replace(fileext, "");

            // A file whose base name equals remove keeps that name. For example, with remove
            // "cover", cover.png becomes "cover" plus toext, uses no number and skips the case
            // change.
            if (filenamenoext.Equals(remove))
            {
                newFileName = remove + toext;
            }
            else
            {
                if (filenameflag)
                {
                    // Example: namenum 7, num 3 and beforeadd '0' give "007" plus toext; namenum
                    // then becomes 7 plus step.
                    newFileName = namenum.ToString().PadLeft(num, beforeadd)
                       + toext;
                    // namenum starts at start and is not reset by run, so numbering carries on
                    // across runs of the same Task.
                    namenum += step;
                }
                else
                {
                    // Without renumbering, the base name is kept and only the extension may
                    // change.
                    String fileNameNoExt = Path.GetFileNameWithoutExtension(filePath);
                    newFileName = fileNameNoExt + toext;
                }
                //大小写转换
                if (flag == 1)
                {
                    // The case change applies to the whole new name, extension included, e.g.
                    // "007.PNG".
                    newFileName = newFileName.ToUpper();
                }
                else if (flag == 0)
                {
                    newFileName = newFileName.ToLower();
                }

            }
            //文件拷贝目标路径
            toPath = toPath.Replace(filename, "");
            // Mirrors the input subfolder under the output folder; this does nothing if the folder
            // already exists.
            Directory.CreateDirectory(toPath);
            // The new name goes straight after the trailing separator, e.g. D:\out\a\007.png.
            toPath = toPath + newFileName;
            // Lower-casing here lets ".PNG" sources match the format cases in saveimg and save.
            saveResult.ext = toext.ToLower();
            saveResult.filename = toPath;
        }


        private void save(string filePath, string tofile, string ext)
        {
            // Each converter reads cacheFile through the shared jpg; ext is this picture's output
            // format, and one outside these five cases leaves tofile unwritten.
            switch (ext)
            {
                case ".webp":
                    webp.Save(jpg, cacheFile, tofile);
                    break;
                case ".png":
                    png.Save(jpg, cacheFile, tofile);
                    break;
                case ".gif":
                    gif.Save(jpg, cacheFile, tofile);
                    break;
                case ".bmp":
                    bmp.Save(jpg, cacheFile, tofile);
                    break;
                case ".tiff":
                    tiff.Save(jpg, cacheFile, tofile);
                    break;
                // JPEG targets never reach here, because every saveimg overload skips save for
                // ".jpg" and ".jpeg".
                default:
                    break;
            }
        }
        #endregion

        #region UI消息

        /// <summary>
        /// Each helper runs its change on the control's UI thread through Invoke, which blocks the
        /// worker until the change is done, or sets the value directly when already on that thread.
        /// </summary>
        private void progressBar_Maximum(int value)
        {

            if (progressBar.InvokeRequired)
            {
                Action<int> actionDelegate = (x) => { this.progressBar.Maximum = x; };
                progressBar.Invoke(actionDelegate, value);
            }
            else
            {
                progressBar.Maximum = value;
            }
        }

        private void label_Text(Label item, string value)
        {
            if (item.InvokeRequired)
            {
                // The lambda uses the captured value rather than its argument; both hold the same
                // string.
                Action<string> actionDelegate = (x) => { item.Text = value; };
                item.Invoke(actionDelegate, value);
            }
            else
            {
                item.Text = value;
            }
        }
        private void progressBar_Value(int value)
        {
            if (progressBar.InvokeRequired)
            {
                Action<int> actionDelegate = (x) => { this.progressBar.Value = x; };
                progressBar.Invoke(actionDelegate, value);
            }
            else
            {
                progressBar.Value = value;
            }
        }
        private void component_Enabled(Button item, bool value)
        {
            if (item.InvokeRequired)
            {
                Action<bool> actionDelegate = (x) => { item.Enabled = value; };
                item.Invoke(actionDelegate, value);
            }
            else
            {
                item.Enabled = value;
            }
        }
        private void component_Enabled(TextBox item, bool value)
        {
            if (item.InvokeRequired)
            {
                Action<bool> actionDelegate = (x) => { item.Enabled = value; };
                item.Invoke(actionDelegate, value);
            }
            else
            {
                item.Enabled = value;
            }
        }
        private void component_Enabled(GroupBox item, bool value)
        {
            if (item.InvokeRequired)
            {
                Action<bool> actionDelegate = (x) => { item.Enabled = value; };
                item.Invoke(actionDelegate, value);
            }
            else
            {
                item.Enabled = value;
            }
        }
        private void component_Enabled(CheckBox item, bool value)
        {
            if (item.InvokeRequired)
            {
                Action<bool> actionDelegate = (x) => { item.Enabled = value; };
                item.Invoke(actionDelegate, value);
            }
            else
            {
                item.Enabled = value;
            }
        }
        #endregion
    }
}
