namespace CompressImg
{
    partial class Form1
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            textBox2 = new TextBox();
            button5 = new Button();
            checkBox4 = new CheckBox();
            label2 = new Label();
            label23 = new Label();
            groupBox1 = new GroupBox();
            label3 = new Label();
            textBox1 = new TextBox();
            button1 = new Button();
            label4 = new Label();
            comboBox1 = new ComboBox();
            checkBox1 = new CheckBox();
            checkBox2 = new CheckBox();
            groupBox4 = new GroupBox();
            label5 = new Label();
            numericUpDown1 = new NumericUpDown();
            label6 = new Label();
            numericUpDown2 = new NumericUpDown();
            label7 = new Label();
            numericUpDown3 = new NumericUpDown();
            checkBox3 = new CheckBox();
            numericUpDown4 = new NumericUpDown();
            label8 = new Label();
            checkBox6 = new CheckBox();
            groupBox2 = new GroupBox();
            label9 = new Label();
            textBox3 = new TextBox();
            button6 = new Button();
            label10 = new Label();
            comboBox2 = new ComboBox();
            numericUpDown5 = new NumericUpDown();
            label11 = new Label();
            comboBox3 = new ComboBox();
            numericUpDown6 = new NumericUpDown();
            label12 = new Label();
            numericUpDown7 = new NumericUpDown();
            checkBox7 = new CheckBox();
            groupBox3 = new GroupBox();
            label13 = new Label();
            textBox4 = new TextBox();
            label14 = new Label();
            textBox5 = new TextBox();
            button7 = new Button();
            label15 = new Label();
            comboBox4 = new ComboBox();
            comboBox5 = new ComboBox();
            numericUpDown8 = new NumericUpDown();
            label16 = new Label();
            comboBox6 = new ComboBox();
            numericUpDown9 = new NumericUpDown();
            label17 = new Label();
            comboBox7 = new ComboBox();
            numericUpDown10 = new NumericUpDown();
            groupBox9 = new GroupBox();
            checkBox5 = new CheckBox();
            label18 = new Label();
            numericUpDown11 = new NumericUpDown();
            label19 = new Label();
            numericUpDown12 = new NumericUpDown();
            label20 = new Label();
            numericUpDown13 = new NumericUpDown();
            label21 = new Label();
            textBox6 = new TextBox();
            label22 = new Label();
            textBox7 = new TextBox();
            groupBox10 = new GroupBox();
            comboBox8 = new ComboBox();
            progressBar = new ProgressBar();
            button14 = new Button();
            button2 = new Button();
            button3 = new Button();
            button4 = new Button();
            groupBox1.SuspendLayout();
            groupBox4.SuspendLayout();
            groupBox2.SuspendLayout();
            groupBox3.SuspendLayout();
            groupBox9.SuspendLayout();
            groupBox10.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown7).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown8).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown9).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown10).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown11).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown12).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown13).BeginInit();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(12, 15);
            label1.Name = "label1";
            label1.Size = new Size(80, 20);
            label1.TabIndex = 0;
            label1.Text = "输入文件夹";
            // 
            // textBox2
            // 
            textBox2.Location = new Point(95, 12);
            textBox2.Name = "textBox2";
            textBox2.Size = new Size(300, 25);
            textBox2.TabIndex = 1;
            // 
            // button5
            // 
            button5.Location = new Point(400, 11);
            button5.Name = "button5";
            button5.Size = new Size(70, 29);
            button5.TabIndex = 2;
            button5.Text = "浏览";
            button5.UseVisualStyleBackColor = true;
            button5.Click += button5_Click;
            // 
            // checkBox4
            // 
            checkBox4.AutoSize = true;
            checkBox4.Location = new Point(480, 13);
            checkBox4.Name = "checkBox4";
            checkBox4.Size = new Size(110, 24);
            checkBox4.TabIndex = 3;
            checkBox4.Text = "处理子目录";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(600, 15);
            label2.Name = "label2";
            label2.Size = new Size(70, 20);
            label2.TabIndex = 4;
            label2.Text = "图片数量:";
            // 
            // label23
            // 
            label23.AutoSize = true;
            label23.Location = new Point(675, 15);
            label23.Name = "label23";
            label23.Size = new Size(70, 20);
            label23.TabIndex = 5;
            label23.Text = "0";
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(textBox1);
            groupBox1.Controls.Add(button1);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(comboBox1);
            groupBox1.Controls.Add(checkBox1);
            groupBox1.Controls.Add(checkBox2);
            groupBox1.Location = new Point(12, 48);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(360, 150);
            groupBox1.TabIndex = 6;
            groupBox1.TabStop = false;
            groupBox1.Text = "输出设置";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(10, 28);
            label3.Name = "label3";
            label3.Size = new Size(80, 20);
            label3.TabIndex = 7;
            label3.Text = "输出文件夹";
            // 
            // textBox1
            // 
            textBox1.Location = new Point(95, 25);
            textBox1.Name = "textBox1";
            textBox1.Size = new Size(180, 25);
            textBox1.TabIndex = 8;
            // 
            // button1
            // 
            button1.Location = new Point(280, 24);
            button1.Name = "button1";
            button1.Size = new Size(70, 29);
            button1.TabIndex = 9;
            button1.Text = "浏览";
            button1.UseVisualStyleBackColor = true;
            button1.Click += button1_Click;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(10, 62);
            label4.Name = "label4";
            label4.Size = new Size(80, 20);
            label4.TabIndex = 10;
            label4.Text = "输出格式";
            // 
            // comboBox1
            // 
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Items.AddRange(new object[] { "保持原格式", ".jpg", ".png", ".gif", ".bmp", ".tiff", ".webp" });
            comboBox1.Location = new Point(95, 59);
            comboBox1.Name = "comboBox1";
            comboBox1.Size = new Size(180, 25);
            comboBox1.TabIndex = 11;
            // 
            // checkBox1
            // 
            checkBox1.AutoSize = true;
            checkBox1.Location = new Point(10, 92);
            checkBox1.Name = "checkBox1";
            checkBox1.Size = new Size(160, 24);
            checkBox1.TabIndex = 12;
            checkBox1.Text = "替换已存在文件";
            // 
            // checkBox2
            // 
            checkBox2.AutoSize = true;
            checkBox2.Location = new Point(10, 118);
            checkBox2.Name = "checkBox2";
            checkBox2.Size = new Size(160, 24);
            checkBox2.TabIndex = 13;
            checkBox2.Text = "剔除元数据";
            // 
            // groupBox4
            // 
            groupBox4.Controls.Add(label5);
            groupBox4.Controls.Add(numericUpDown1);
            groupBox4.Controls.Add(label6);
            groupBox4.Controls.Add(numericUpDown2);
            groupBox4.Controls.Add(label7);
            groupBox4.Controls.Add(numericUpDown3);
            groupBox4.Controls.Add(checkBox3);
            groupBox4.Controls.Add(numericUpDown4);
            groupBox4.Controls.Add(label8);
            groupBox4.Location = new Point(384, 48);
            groupBox4.Name = "groupBox4";
            groupBox4.Size = new Size(360, 150);
            groupBox4.TabIndex = 14;
            groupBox4.TabStop = false;
            groupBox4.Text = "压缩设置";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(10, 28);
            label5.Name = "label5";
            label5.Size = new Size(80, 20);
            label5.TabIndex = 15;
            label5.Text = "质量";
            // 
            // numericUpDown1
            // 
            numericUpDown1.Location = new Point(95, 25);
            numericUpDown1.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            numericUpDown1.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown1.Name = "numericUpDown1";
            numericUpDown1.Size = new Size(80, 25);
            numericUpDown1.TabIndex = 16;
            numericUpDown1.Value = new decimal(new int[] { 80, 0, 0, 0 });
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(10, 62);
            label6.Name = "label6";
            label6.Size = new Size(80, 20);
            label6.TabIndex = 17;
            label6.Text = "宽度";
            // 
            // numericUpDown2
            // 
            numericUpDown2.Location = new Point(95, 59);
            numericUpDown2.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            numericUpDown2.Name = "numericUpDown2";
            numericUpDown2.Size = new Size(80, 25);
            numericUpDown2.TabIndex = 18;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(185, 62);
            label7.Name = "label7";
            label7.Size = new Size(80, 20);
            label7.TabIndex = 19;
            label7.Text = "高度";
            // 
            // numericUpDown3
            // 
            numericUpDown3.Location = new Point(265, 59);
            numericUpDown3.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            numericUpDown3.Name = "numericUpDown3";
            numericUpDown3.Size = new Size(80, 25);
            numericUpDown3.TabIndex = 20;
            // 
            // checkBox3
            // 
            checkBox3.AutoSize = true;
            checkBox3.Location = new Point(10, 94);
            checkBox3.Name = "checkBox3";
            checkBox3.Size = new Size(80, 24);
            checkBox3.TabIndex = 21;
            checkBox3.Text = "旋转";
            // 
            // numericUpDown4
            // 
            numericUpDown4.Location = new Point(95, 93);
            numericUpDown4.Maximum = new decimal(new int[] { 359, 0, 0, 0 });
            numericUpDown4.Name = "numericUpDown4";
            numericUpDown4.Size = new Size(80, 25);
            numericUpDown4.TabIndex = 22;
            numericUpDown4.Value = new decimal(new int[] { 90, 0, 0, 0 });
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(185, 96);
            label8.Name = "label8";
            label8.Size = new Size(160, 20);
            label8.TabIndex = 23;
            label8.Text = "度 (宽高为0时保持原尺寸)";
            // 
            // checkBox6
            // 
            checkBox6.AutoSize = true;
            checkBox6.Location = new Point(12, 205);
            checkBox6.Name = "checkBox6";
            checkBox6.Size = new Size(160, 24);
            checkBox6.TabIndex = 24;
            checkBox6.Text = "图片水印";
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(label9);
            groupBox2.Controls.Add(textBox3);
            groupBox2.Controls.Add(button6);
            groupBox2.Controls.Add(label10);
            groupBox2.Controls.Add(comboBox2);
            groupBox2.Controls.Add(numericUpDown5);
            groupBox2.Controls.Add(label11);
            groupBox2.Controls.Add(comboBox3);
            groupBox2.Controls.Add(numericUpDown6);
            groupBox2.Controls.Add(label12);
            groupBox2.Controls.Add(numericUpDown7);
            groupBox2.Location = new Point(12, 230);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new Size(360, 150);
            groupBox2.TabIndex = 25;
            groupBox2.TabStop = false;
            groupBox2.Text = "图片水印";
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(10, 28);
            label9.Name = "label9";
            label9.Size = new Size(80, 20);
            label9.TabIndex = 26;
            label9.Text = "水印图片";
            // 
            // textBox3
            // 
            textBox3.Location = new Point(95, 25);
            textBox3.Name = "textBox3";
            textBox3.Size = new Size(180, 25);
            textBox3.TabIndex = 27;
            // 
            // button6
            // 
            button6.Location = new Point(280, 24);
            button6.Name = "button6";
            button6.Size = new Size(70, 29);
            button6.TabIndex = 28;
            button6.Text = "浏览";
            button6.UseVisualStyleBackColor = true;
            button6.Click += button6_Click;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(10, 62);
            label10.Name = "label10";
            label10.Size = new Size(80, 20);
            label10.TabIndex = 29;
            label10.Text = "水平位置";
            // 
            // comboBox2
            // 
            comboBox2.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox2.Items.AddRange(new object[] { "左边距", "水平居中", "右边距" });
            comboBox2.Location = new Point(95, 59);
            comboBox2.Name = "comboBox2";
            comboBox2.Size = new Size(120, 25);
            comboBox2.TabIndex = 30;
            // 
            // numericUpDown5
            // 
            numericUpDown5.Location = new Point(225, 59);
            numericUpDown5.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            numericUpDown5.Name = "numericUpDown5";
            numericUpDown5.Size = new Size(80, 25);
            numericUpDown5.TabIndex = 31;
            numericUpDown5.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(10, 94);
            label11.Name = "label11";
            label11.Size = new Size(80, 20);
            label11.TabIndex = 32;
            label11.Text = "垂直位置";
            // 
            // comboBox3
            // 
            comboBox3.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox3.Items.AddRange(new object[] { "上边距", "垂直居中", "下边距" });
            comboBox3.Location = new Point(95, 91);
            comboBox3.Name = "comboBox3";
            comboBox3.Size = new Size(120, 25);
            comboBox3.TabIndex = 33;
            // 
            // numericUpDown6
            // 
            numericUpDown6.Location = new Point(225, 91);
            numericUpDown6.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            numericUpDown6.Name = "numericUpDown6";
            numericUpDown6.Size = new Size(80, 25);
            numericUpDown6.TabIndex = 34;
            numericUpDown6.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label12
            // 
            label12.AutoSize = true;
            label12.Location = new Point(10, 124);
            label12.Name = "label12";
            label12.Size = new Size(80, 20);
            label12.TabIndex = 35;
            label12.Text = "不透明度%";
            // 
            // numericUpDown7
            // 
            numericUpDown7.Location = new Point(95, 121);
            numericUpDown7.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            numericUpDown7.Name = "numericUpDown7";
            numericUpDown7.Size = new Size(80, 25);
            numericUpDown7.TabIndex = 36;
            numericUpDown7.Value = new decimal(new int[] { 100, 0, 0, 0 });
            // 
            // checkBox7
            // 
            checkBox7.AutoSize = true;
            checkBox7.Location = new Point(384, 205);
            checkBox7.Name = "checkBox7";
            checkBox7.Size = new Size(160, 24);
            checkBox7.TabIndex = 37;
            checkBox7.Text = "文字水印";
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(label13);
            groupBox3.Controls.Add(textBox4);
            groupBox3.Controls.Add(label14);
            groupBox3.Controls.Add(textBox5);
            groupBox3.Controls.Add(button7);
            groupBox3.Controls.Add(label15);
            groupBox3.Controls.Add(comboBox4);
            groupBox3.Controls.Add(comboBox5);
            groupBox3.Controls.Add(numericUpDown8);
            groupBox3.Controls.Add(label16);
            groupBox3.Controls.Add(comboBox6);
            groupBox3.Controls.Add(numericUpDown9);
            groupBox3.Controls.Add(label17);
            groupBox3.Controls.Add(comboBox7);
            groupBox3.Controls.Add(numericUpDown10);
            groupBox3.Location = new Point(384, 230);
            groupBox3.Name = "groupBox3";
            groupBox3.Size = new Size(360, 190);
            groupBox3.TabIndex = 38;
            groupBox3.TabStop = false;
            groupBox3.Text = "文字水印";
            // 
            // label13
            // 
            label13.AutoSize = true;
            label13.Location = new Point(10, 28);
            label13.Name = "label13";
            label13.Size = new Size(80, 20);
            label13.TabIndex = 39;
            label13.Text = "水印文字";
            // 
            // textBox4
            // 
            textBox4.Location = new Point(95, 25);
            textBox4.Name = "textBox4";
            textBox4.Size = new Size(255, 25);
            textBox4.TabIndex = 40;
            // 
            // label14
            // 
            label14.AutoSize = true;
            label14.Location = new Point(10, 60);
            label14.Name = "label14";
            label14.Size = new Size(80, 20);
            label14.TabIndex = 41;
            label14.Text = "字体文件";
            // 
            // textBox5
            // 
            textBox5.Location = new Point(95, 57);
            textBox5.Name = "textBox5";
            textBox5.Size = new Size(180, 25);
            textBox5.TabIndex = 42;
            // 
            // button7
            // 
            button7.Location = new Point(280, 56);
            button7.Name = "button7";
            button7.Size = new Size(70, 29);
            button7.TabIndex = 43;
            button7.Text = "浏览";
            button7.UseVisualStyleBackColor = true;
            button7.Click += button7_Click;
            // 
            // label15
            // 
            label15.AutoSize = true;
            label15.Location = new Point(10, 92);
            label15.Name = "label15";
            label15.Size = new Size(80, 20);
            label15.TabIndex = 44;
            label15.Text = "颜色";
            // 
            // comboBox4
            // 
            comboBox4.Items.AddRange(new object[] { "White", "Black", "Red", "Yellow", "Blue" });
            comboBox4.Location = new Point(95, 89);
            comboBox4.Name = "comboBox4";
            comboBox4.Size = new Size(100, 25);
            comboBox4.TabIndex = 45;
            // 
            // comboBox5
            // 
            comboBox5.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox5.Items.AddRange(new object[] { "Regular", "Bold", "Italic", "Bold, Italic" });
            comboBox5.Location = new Point(200, 89);
            comboBox5.Name = "comboBox5";
            comboBox5.Size = new Size(100, 25);
            comboBox5.TabIndex = 46;
            // 
            // numericUpDown8
            // 
            numericUpDown8.Location = new Point(305, 89);
            numericUpDown8.Maximum = new decimal(new int[] { 500, 0, 0, 0 });
            numericUpDown8.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown8.Name = "numericUpDown8";
            numericUpDown8.Size = new Size(45, 25);
            numericUpDown8.TabIndex = 47;
            numericUpDown8.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label16
            // 
            label16.AutoSize = true;
            label16.Location = new Point(10, 124);
            label16.Name = "label16";
            label16.Size = new Size(80, 20);
            label16.TabIndex = 48;
            label16.Text = "水平位置";
            // 
            // comboBox6
            // 
            comboBox6.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox6.Items.AddRange(new object[] { "左边距", "水平居中", "右边距" });
            comboBox6.Location = new Point(95, 121);
            comboBox6.Name = "comboBox6";
            comboBox6.Size = new Size(120, 25);
            comboBox6.TabIndex = 49;
            // 
            // numericUpDown9
            // 
            numericUpDown9.Location = new Point(225, 121);
            numericUpDown9.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            numericUpDown9.Name = "numericUpDown9";
            numericUpDown9.Size = new Size(80, 25);
            numericUpDown9.TabIndex = 50;
            numericUpDown9.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // label17
            // 
            label17.AutoSize = true;
            label17.Location = new Point(10, 156);
            label17.Name = "label17";
            label17.Size = new Size(80, 20);
            label17.TabIndex = 51;
            label17.Text = "垂直位置";
            // 
            // comboBox7
            // 
            comboBox7.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox7.Items.AddRange(new object[] { "上边距", "垂直居中", "下边距" });
            comboBox7.Location = new Point(95, 153);
            comboBox7.Name = "comboBox7";
            comboBox7.Size = new Size(120, 25);
            comboBox7.TabIndex = 52;
            // 
            // numericUpDown10
            // 
            numericUpDown10.Location = new Point(225, 153);
            numericUpDown10.Maximum = new decimal(new int[] { 20000, 0, 0, 0 });
            numericUpDown10.Name = "numericUpDown10";
            numericUpDown10.Size = new Size(80, 25);
            numericUpDown10.TabIndex = 53;
            numericUpDown10.Value = new decimal(new int[] { 10, 0, 0, 0 });
            // 
            // groupBox9
            // 
            groupBox9.Controls.Add(checkBox5);
            groupBox9.Controls.Add(label18);
            groupBox9.Controls.Add(numericUpDown11);
            groupBox9.Controls.Add(label19);
            groupBox9.Controls.Add(numericUpDown12);
            groupBox9.Controls.Add(label20);
            groupBox9.Controls.Add(numericUpDown13);
            groupBox9.Controls.Add(label21);
            groupBox9.Controls.Add(textBox6);
            groupBox9.Controls.Add(label22);
            groupBox9.Controls.Add(textBox7);
            groupBox9.Location = new Point(12, 386);
            groupBox9.Name = "groupBox9";
            groupBox9.Size = new Size(360, 116);
            groupBox9.TabIndex = 54;
            groupBox9.TabStop = false;
            groupBox9.Text = "重命名";
            // 
            // checkBox5
            // 
            checkBox5.AutoSize = true;
            checkBox5.Location = new Point(10, 22);
            checkBox5.Name = "checkBox5";
            checkBox5.Size = new Size(120, 24);
            checkBox5.TabIndex = 55;
            checkBox5.Text = "按编号重命名";
            // 
            // label18
            // 
            label18.AutoSize = true;
            label18.Location = new Point(140, 25);
            label18.Name = "label18";
            label18.Size = new Size(50, 20);
            label18.TabIndex = 56;
            label18.Text = "起始";
            // 
            // numericUpDown11
            // 
            numericUpDown11.Location = new Point(190, 22);
            numericUpDown11.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            numericUpDown11.Name = "numericUpDown11";
            numericUpDown11.Size = new Size(70, 25);
            numericUpDown11.TabIndex = 57;
            // 
            // label19
            // 
            label19.AutoSize = true;
            label19.Location = new Point(265, 25);
            label19.Name = "label19";
            label19.Size = new Size(40, 20);
            label19.TabIndex = 58;
            label19.Text = "步长";
            // 
            // numericUpDown12
            // 
            numericUpDown12.Location = new Point(305, 22);
            numericUpDown12.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            numericUpDown12.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown12.Name = "numericUpDown12";
            numericUpDown12.Size = new Size(45, 25);
            numericUpDown12.TabIndex = 59;
            numericUpDown12.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label20
            // 
            label20.AutoSize = true;
            label20.Location = new Point(10, 55);
            label20.Name = "label20";
            label20.Size = new Size(50, 20);
            label20.TabIndex = 60;
            label20.Text = "位数";
            // 
            // numericUpDown13
            // 
            numericUpDown13.Location = new Point(60, 52);
            numericUpDown13.Maximum = new decimal(new int[] { 20, 0, 0, 0 });
            numericUpDown13.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericUpDown13.Name = "numericUpDown13";
            numericUpDown13.Size = new Size(50, 25);
            numericUpDown13.TabIndex = 61;
            numericUpDown13.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // label21
            // 
            label21.AutoSize = true;
            label21.Location = new Point(120, 55);
            label21.Name = "label21";
            label21.Size = new Size(60, 20);
            label21.TabIndex = 62;
            label21.Text = "补足字符";
            // 
            // textBox6
            // 
            textBox6.Location = new Point(185, 52);
            textBox6.MaxLength = 1;
            textBox6.Name = "textBox6";
            textBox6.Size = new Size(40, 25);
            textBox6.TabIndex = 63;
            textBox6.Text = "0";
            // 
            // label22
            // 
            label22.AutoSize = true;
            label22.Location = new Point(10, 85);
            label22.Name = "label22";
            label22.Size = new Size(100, 20);
            label22.TabIndex = 64;
            label22.Text = "保留原名的文件";
            // 
            // textBox7
            // 
            textBox7.Location = new Point(115, 82);
            textBox7.Name = "textBox7";
            textBox7.Size = new Size(110, 25);
            textBox7.TabIndex = 65;
            textBox7.Text = "cover";
            // 
            // groupBox10
            // 
            groupBox10.Controls.Add(comboBox8);
            groupBox10.Location = new Point(384, 426);
            groupBox10.Name = "groupBox10";
            groupBox10.Size = new Size(360, 76);
            groupBox10.TabIndex = 66;
            groupBox10.TabStop = false;
            groupBox10.Text = "大小写";
            // 
            // comboBox8
            // 
            comboBox8.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox8.Items.AddRange(new object[] { "保持原样", "大写", "小写" });
            comboBox8.Location = new Point(10, 30);
            comboBox8.Name = "comboBox8";
            comboBox8.Size = new Size(150, 25);
            comboBox8.TabIndex = 67;
            // 
            // progressBar
            // 
            progressBar.Location = new Point(12, 512);
            progressBar.Name = "progressBar";
            progressBar.Size = new Size(420, 27);
            progressBar.TabIndex = 68;
            // 
            // button14
            // 
            button14.Location = new Point(440, 511);
            button14.Name = "button14";
            button14.Size = new Size(70, 29);
            button14.TabIndex = 69;
            button14.Text = "预览";
            button14.UseVisualStyleBackColor = true;
            button14.Click += button14_Click;
            // 
            // button2
            // 
            button2.Location = new Point(516, 511);
            button2.Name = "button2";
            button2.Size = new Size(70, 29);
            button2.TabIndex = 70;
            button2.Text = "开始";
            button2.UseVisualStyleBackColor = true;
            button2.Click += button2_Click;
            // 
            // button3
            // 
            button3.Enabled = false;
            button3.Location = new Point(592, 511);
            button3.Name = "button3";
            button3.Size = new Size(70, 29);
            button3.TabIndex = 71;
            button3.Text = "暂停";
            button3.UseVisualStyleBackColor = true;
            button3.Click += button3_Click;
            // 
            // button4
            // 
            button4.Enabled = false;
            button4.Location = new Point(668, 511);
            button4.Name = "button4";
            button4.Size = new Size(76, 29);
            button4.TabIndex = 72;
            button4.Text = "停止";
            button4.UseVisualStyleBackColor = true;
            button4.Click += button4_Click;
            // 
            // Form1
            // 
            AutoScaleDimensions = new SizeF(7F, 17F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(756, 552);
            Controls.Add(label1);
            Controls.Add(textBox2);
            Controls.Add(button5);
            Controls.Add(checkBox4);
            Controls.Add(label2);
            Controls.Add(label23);
            Controls.Add(groupBox1);
            Controls.Add(groupBox4);
            Controls.Add(checkBox6);
            Controls.Add(groupBox2);
            Controls.Add(checkBox7);
            Controls.Add(groupBox3);
            Controls.Add(groupBox9);
            Controls.Add(groupBox10);
            Controls.Add(progressBar);
            Controls.Add(button14);
            Controls.Add(button2);
            Controls.Add(button3);
            Controls.Add(button4);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "Form1";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "图片批量压缩";
            Load += Form1_Load;
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox4.ResumeLayout(false);
            groupBox4.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            groupBox9.ResumeLayout(false);
            groupBox9.PerformLayout();
            groupBox10.ResumeLayout(false);
            groupBox10.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numericUpDown1).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown2).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown3).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown4).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown5).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown6).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown7).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown8).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown9).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown10).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown11).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown12).EndInit();
            ((System.ComponentModel.ISupportInitialize)numericUpDown13).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        private Label label1;
        private TextBox textBox2;
        private Button button5;
        private CheckBox checkBox4;
        private Label label2;
        private Label label23;
        private GroupBox groupBox1;
        private Label label3;
        private TextBox textBox1;
        private Button button1;
        private Label label4;
        private ComboBox comboBox1;
        private CheckBox checkBox1;
        private CheckBox checkBox2;
        private GroupBox groupBox4;
        private Label label5;
        private NumericUpDown numericUpDown1;
        private Label label6;
        private NumericUpDown numericUpDown2;
        private Label label7;
        private NumericUpDown numericUpDown3;
        private CheckBox checkBox3;
        private NumericUpDown numericUpDown4;
        private Label label8;
        private CheckBox checkBox6;
        private GroupBox groupBox2;
        private Label label9;
        private TextBox textBox3;
        private Button button6;
        private Label label10;
        private ComboBox comboBox2;
        private NumericUpDown numericUpDown5;
        private Label label11;
        private ComboBox comboBox3;
        private NumericUpDown numericUpDown6;
        private Label label12;
        private NumericUpDown numericUpDown7;
        private CheckBox checkBox7;
        private GroupBox groupBox3;
        private Label label13;
        private TextBox textBox4;
        private Label label14;
        private TextBox textBox5;
        private Button button7;
        private Label label15;
        private ComboBox comboBox4;
        private ComboBox comboBox5;
        private NumericUpDown numericUpDown8;
        private Label label16;
        private ComboBox comboBox6;
        private NumericUpDown numericUpDown9;
        private Label label17;
        private ComboBox comboBox7;
        private NumericUpDown numericUpDown10;
        private GroupBox groupBox9;
        private CheckBox checkBox5;
        private Label label18;
        private NumericUpDown numericUpDown11;
        private Label label19;
        private NumericUpDown numericUpDown12;
        private Label label20;
        private NumericUpDown numericUpDown13;
        private Label label21;
        private TextBox textBox6;
        private Label label22;
        private TextBox textBox7;
        private GroupBox groupBox10;
        private ComboBox comboBox8;
        private ProgressBar progressBar;
        private Button button14;
        private Button button2;
        private Button button3;
        private Button button4;
    }
}
