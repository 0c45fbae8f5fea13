/*
 * Preview window: on load it shows the picture decoded from the given Jpg's in-memory stream,
 * which must still be open.
 */
using System;
using System.Windows.Forms;

namespace CompressImg
{
    public partial class Form2 : Form
    {
        public Jpg jpg;
        public Form2(Jpg pic)
        {
            InitializeComponent();
            jpg = pic;
        }

        private void Form2_Load(object sender, EventArgs e)
        {
            pictureBox1.Image = System.Drawing.Image.FromStream(jpg.pic);
        }
    }
}
