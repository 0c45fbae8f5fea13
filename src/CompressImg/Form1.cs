/*
 * Runs the main window of a batch image converter. ReadSettings copies every control value into a
 * new Task. The start button adds the input and output paths and the controls the Task must
 * update, then calls Task.run on a background thread. While that thread works, the pause and stop
 * buttons reach the same Task through its wait and stop flags and its _pauseEvent, which run
 * checks after each picture. When run returns, whether it finished, stopped, found no images or
 * threw, the thread asks the UI thread to enable the settings again. The preview button processes
 * only the first image, through a separate Jpg, and shows the result in Form2.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Image = SixLabors.ImageSharp.Image;
using Color = SixLabors.ImageSharp.Color;
using Font = SixLabors.Fonts.Font;
using FontStyle = SixLabors.Fonts.FontStyle;
using FontCollection = SixLabors.Fonts.FontCollection;
using SystemFonts = SixLabors.Fonts.SystemFonts;

namespace CompressImg
{
    /// <summary>
    /// 主窗口: reads its settings into a Task and runs it on a background thread; the Task updates
    /// these controls through its own UI helpers.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// 当前任务
        /// </summary>
        private Task task;

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            // Default choices as ReadSettings reads them: comboBox1 index 0 keeps each source
            // format, and comboBox8 index 0 gives flag -1, which means no case change.
            comboBox1.SelectedIndex = 0;
            comboBox2.SelectedIndex = 2;
            comboBox3.SelectedIndex = 0;
            comboBox4.Text = "White";
            comboBox5.SelectedIndex = 0;
            comboBox6.SelectedIndex = 2;
            comboBox7.SelectedIndex = 0;
            comboBox8.SelectedIndex = 0;
        }

        #region 选择路径
        private void button5_Click(object sender, EventArgs e)
        {
            ChooseFolder(textBox2);
        }

        private void button1_Click(object sender, EventArgs e)
        {
            ChooseFolder(textBox1);
        }

        private void button6_Click(object sender, EventArgs e)
        {
            ChooseFile(textBox3, "图片|*.jpg;*.jpeg;*.png;*.gif;*.bmp;*.tiff;*.webp");
        }

        private void button7_Click(object sender, EventArgs e)
        {
            ChooseFile(textBox5, "字体文件|*.ttf;*.otf;*.ttc");
        }

        /// <summary>
        /// The dialog opens at the folder already typed in the box; if it is cancelled, the box
        /// keeps its text.
        /// </summary>
        private static void ChooseFolder(TextBox box)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = box.Text;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.SelectedPath;
                }
            }
        }

        /// <summary>
        /// The filter string limits what the dialog lists; on cancel the box is left unchanged.
        /// </summary>
        private static void ChooseFile(TextBox box, string filter)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = filter;
                if (dialog.ShowDialog() == DialogResult.OK)
                {
                    box.Text = dialog.FileName;
                }
            }
        }
        #endregion

        /// <summary>
        /// 读取界面设置
        /// </summary>
        private Task ReadSettings()
        {
            // A fresh Task is built on every call, so a preview or a new run never sees the
            // numbering or counters of an earlier one.
            Task t = new Task();
            t.quality = (int)numericUpDown1.Value;
            t.width = (int)numericUpDown2.Value;
            t.height = (int)numericUpDown3.Value;
            t.rotateflag = checkBox3.Checked;
            t.rotate = (int)numericUpDown4.Value;
            // An empty extension tells Task.filename to keep each file's own extension. For
            // example, with index 0 a.png is written as a PNG again. Any other choice is used as
            // the output extension for every file.
            t.extension = comboBox1.SelectedIndex == 0 ? "" : comboBox1.Text;
            t.over = checkBox1.Checked;
            t.Metaflag = checkBox2.Checked;
            t.waterimgflag = checkBox6.Checked;
            t.waterimg = textBox3.Text;
            t.waterimgx = comboBox2.Text;
            t.waterimgxpos = (int)numericUpDown5.Value;
            t.waterimgy = comboBox3.Text;
            t.waterimgypos = (int)numericUpDown6.Value;
            // Percent to fraction: a control value of 50 gives 0.5.
            t.waterimgtrans = (float)numericUpDown7.Value / 100f;
            t.watertxtflag = checkBox7.Checked;
            t.watertxt = textBox4.Text;
            t.fontname = textBox5.Text;
            // The combo text is parsed as a colour name; "White" is set in Form1_Load.
            t.fontcolor = Color.Parse(comboBox4.Text);
            t.fontstyle = comboBox5.Text;
            t.fontsize = (int)numericUpDown8.Value;
            t.watertxtx = comboBox6.Text;
            t.watertxtxpos = (int)numericUpDown9.Value;
            t.watertxty = comboBox7.Text;
            t.watertxtypos = (int)numericUpDown10.Value;
            t.filenameflag = checkBox5.Checked;
            // Setting start writes the Task's private namenum, which is the first number handed
            // out by filename().
            t.start = (int)numericUpDown11.Value;
            t.step = (int)numericUpDown12.Value;
            t.num = (int)numericUpDown13.Value;
            // Only the first character of the text is used as the padding character; an empty box
            // gives '0'.
            t.beforeadd = textBox6.Text.Length > 0 ? textBox6.Text[0] : '0';
            t.remove = textBox7.Text;
            // Index 1 gives 1 (upper case), index 2 gives 0 (lower case), and any other index
            // gives -1, which leaves names as they are.
            t.flag = comboBox8.SelectedIndex == 1 ? 1 : comboBox8.SelectedIndex == 2 ? 0 : -1;
            return t;
        }

        /// <summary>
        /// 运行时禁用设置，只留暂停和停止
        /// </summary>
        private void SetRunning(bool running)
        {
            // These are the settings controls that are locked during a run. The pause and stop
            // buttons get the opposite state.
            foreach (Control c in new Control[] { button2, button5, button14, textBox2, checkBox4, checkBox6, checkBox7,
                groupBox1, groupBox2, groupBox3, groupBox4, groupBox9, groupBox10 })
            {
                c.Enabled = !running;
            }
            button3.Enabled = running;
            button4.Enabled = running;
            // The label is reset so that a run that ended while paused does not leave the next run
            // starting with "继续".
            button3.Text = "暂停";
        }

        //开始
        private void button2_Click(object sender, EventArgs e)
        {
            // The input folder must already exist. The output folder only has to be non-blank,
            // because run creates it.
            if (!Directory.Exists(textBox2.Text) || textBox1.Text.Trim().Length == 0)
            {
                MessageBox.Show("请选择输入和输出文件夹", "提示");
                return;
            }
            Task t = ReadSettings();
            // run and TraverseDirectory append to this list, so it must exist before the thread
            // starts.
            t.filelist = new ArrayList();
            // filename() swaps the input folder for the output folder in each path, so both are
            // made full paths without a trailing separator.
            t.inputpath = Path.GetFullPath(textBox2.Text).TrimEnd(Path.DirectorySeparatorChar);
            t.outputpath = Path.GetFullPath(textBox1.Text).TrimEnd(Path.DirectorySeparatorChar);
            textBox2.Text = t.inputpath;
            textBox1.Text = t.outputpath;
            // The Task keeps these references so it can update the progress bar, label and enabled
            // states from the worker thread through its Invoke helpers.
            t.progressBar = progressBar;
            t.textBox1 = textBox1;
            t.textBox2 = textBox2;
            t.label23 = label23;
            t.button2 = button2;
            t.button3 = button3;
            t.button4 = button4;
            t.button5 = button5;
            t.button14 = button14;
            t.checkBox4 = checkBox4;
            t.checkBox6 = checkBox6;
            t.checkBox7 = checkBox7;
            t.groupBox1 = groupBox1;
            t.groupBox2 = groupBox2;
            t.groupBox3 = groupBox3;
            t.groupBox4 = groupBox4;
            t.groupBox9 = groupBox9;
            t.groupBox10 = groupBox10;
            // Stored so that the pause and stop handlers act on the Task that is running.
            task = t;
            SetRunning(true);
            // Exceptions from run, such as an unreadable watermark image, are caught here and
            // shown in a message box from the worker thread.
            Thread thread = new Thread(() =>
            {
                try
                {
                    t.run();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "错误");
                }
                // run returns early on stop, an empty folder or an error: the window is usable again.
                BeginInvoke(new Action(() => SetRunning(false)));
            });
            // A background thread does not keep the process alive after the window closes.
            thread.IsBackground = true;
            thread.Start();
        }

        //暂停 / 继续
        private void button3_Click(object sender, EventArgs e)
        {
            // Reset comes before wait is set, so that when the worker sees wait it blocks in
            // WaitOne. On resume, wait is cleared before Set, and the AutoResetEvent lets exactly
            // that one waiting call through.
            if (!task.wait)
            {
                task._pauseEvent.Reset();
                task.wait = true;
                button3.Text = "继续";
            }
            else
            {
                task.wait = false;
                task._pauseEvent.Set();
                button3.Text = "暂停";
            }
        }

        //停止
        private void button4_Click(object sender, EventArgs e)
        {
            // run reads stop after each picture, resets its progress and returns.
            task.stop = true;
            // A paused run is released so that it can see stop.
            task.wait = false;
            task._pauseEvent.Set();
            // The run ends after its current picture; then the window enables its controls again.
            button3.Enabled = false;
            button4.Enabled = false;
        }

        //预览
        private void button14_Click(object sender, EventArgs e)
        {
            // Only the top level of the input folder is searched, even when subfolders are
            // enabled, and the first image file found in GetFiles order is used.
            string first = null;
            if (Directory.Exists(textBox2.Text))
            {
                foreach (string f in Directory.GetFiles(textBox2.Text))
                {
                    if (Task.IsImageFileByExtension(f))
                    {
                        first = f;
                        break;
                    }
                }
            }
            if (first == null)
            {
                MessageBox.Show("空文件夹", "提示");
                return;
            }
            Task t = ReadSettings();
            // This Jpg has its own Img, apart from the static one the Task uses. Only Metaflag is
            // copied into it from the settings.
            Jpg jpg = new Jpg(new Img());
            jpg.Metaflag = t.Metaflag;
            // When rotation is off, 0 is passed instead of the rotate value.
            int rotate = t.rotateflag ? t.rotate : 0;
            // The watermark is loaded fresh for this preview and disposed after saving.
            Image mark = t.waterimgflag ? Image.Load(t.waterimg) : null;
            Font font = null;
            if (t.watertxtflag)
            {
                // The style text is parsed as a FontStyle name; Enum.Parse combines a comma list
                // such as "Bold, Italic".
                FontStyle style = (FontStyle)Enum.Parse(typeof(FontStyle), t.fontstyle);
                // An existing file path is loaded as a font file; any other text is looked up as
                // an installed font family name.
                font = new Font(File.Exists(t.fontname) ? new FontCollection().Add(t.fontname) : SystemFonts.Get(t.fontname), t.fontsize, style);
            }
            // The name Cachefile.webp puts the picture into jpg.pic, which Form2 shows.
            string cache = "Cachefile.webp";
            // The Save overload is picked by which watermarks are on, in the same way Task.run
            // picks a saveimg overload.
            if (mark != null && font != null)
                jpg.Save(first, cache, t.quality, t.width, t.height, rotate, t.watertxt, font, t.fontcolor, t.watertxtxpos, t.watertxtypos,
                    t.watertxtx, t.watertxty, mark, t.waterimgxpos, t.waterimgypos, t.waterimgx, t.waterimgy, t.waterimgtrans);
            else if (mark != null)
                jpg.Save(first, cache, t.quality, t.width, t.height, rotate, mark, t.waterimgxpos, t.waterimgypos, t.waterimgx, t.waterimgy, t.waterimgtrans);
            else if (font != null)
                jpg.Save(first, cache, t.quality, t.width, t.height, rotate, t.watertxt, font, t.fontcolor, t.watertxtxpos, t.watertxtypos, t.watertxtx, t.watertxty);
            else
                jpg.Save(first, cache, t.quality, t.width, t.height, rotate);
            mark?.Dispose();
            // The preview dialog is modal to this window and is disposed when it closes.
            using (Form2 preview = new Form2(jpg))
            {
                preview.ShowDialog(this);
            }
        }
    }
}
