// 图标选择窗口：列出 <程序目录>/图标/ 下的图标文件夹及其中的 png，选中后设为 Form1 的正常/高亮图标。
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using EXCEL转KML高级模式通用版本改版;

namespace KMLPOINTDIALOG
{
    public class 图标配制 : Form
    {
        public Form1 formatest;   // 由“正常图标”按钮打开时设置
        public Form1 formatest1;  // 由“高亮图标”按钮打开时设置
        private ComboBox comboBox1 = new ComboBox();
        private ListView listView1 = new ListView();
        private ImageList imageList1 = new ImageList();

        public 图标配制()
        {
            ClientSize = new Size(520, 400);
            StartPosition = FormStartPosition.CenterScreen;
            comboBox1.Name = "comboBox1";
            comboBox1.DropDownStyle = ComboBoxStyle.DropDownList;
            comboBox1.Dock = DockStyle.Top;
            imageList1.ImageSize = new Size(48, 48);
            imageList1.ColorDepth = ColorDepth.Depth32Bit;
            listView1.Name = "listView1";
            listView1.Dock = DockStyle.Fill;
            listView1.LargeImageList = imageList1;
            listView1.MultiSelect = false;
            Controls.Add(listView1);
            Controls.Add(comboBox1);
            string[] dirs = Directory.GetDirectories(Path.Combine(Application.StartupPath, "图标"));
            Array.Sort(dirs);
            foreach (string dir in dirs)
                comboBox1.Items.Add(Path.GetFileName(dir));
            comboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            listView1.Click += listView1_Click;
            FormClosed += 图标配制_FormClosed;
            if (comboBox1.Items.Count > 0)
                comboBox1.SelectedIndex = 0;
        }

        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            listView1.Items.Clear();
            imageList1.Images.Clear();
            string[] files = Directory.GetFiles(Path.Combine(Application.StartupPath, "图标", comboBox1.Text), "*.png");
            Array.Sort(files);
            foreach (string file in files)
            {
                imageList1.Images.Add(Image.FromFile(file));
                listView1.Items.Add(new ListViewItem(Path.GetFileNameWithoutExtension(file), imageList1.Images.Count - 1) { Tag = file });
            }
        }

        private void listView1_Click(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count == 0)
                return;
            string file = (string)listView1.SelectedItems[0].Tag;
            Image image = Image.FromFile(file);
            image.Tag = file;
            if (formatest != null)
                formatest.NormalIcon.BackgroundImage = image;
            if (formatest1 != null)
                formatest1.HiglightIcon.BackgroundImage = image;
            Close();
        }

        // 调用方打开本窗口时禁用了按钮，关闭时（选定或未选）恢复
        private void 图标配制_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (formatest != null)
                formatest.NormalIcon.Enabled = true;
            if (formatest1 != null)
                formatest1.HiglightIcon.Enabled = true;
        }
    }
}
