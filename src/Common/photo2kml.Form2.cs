// 注册窗口：显示机器码，输入注册码；正确时在 HKCU\SOFTWARE\txzdqrj\txzdqrj.INI 下建以注册码为名的子键。
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace photo2kml
{
    public class Form2 : Form
    {
        private SoftReg sr = new SoftReg();
        private TextBox textBox1 = new TextBox();
        private TextBox textBox2 = new TextBox();
        private Button button1 = new Button();

        public Form2()
        {
            Text = "软件注册";
            ClientSize = new System.Drawing.Size(400, 130);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Label label1 = new Label { Name = "label1", Text = "机器码：", Location = new System.Drawing.Point(12, 15), AutoSize = true };
            Label label2 = new Label { Name = "label2", Text = "注册码：", Location = new System.Drawing.Point(12, 50), AutoSize = true };
            textBox2.Name = "textBox2";
            textBox2.ReadOnly = true;
            textBox2.Text = sr.GetMNum();
            textBox2.SetBounds(80, 12, 300, 21);
            textBox1.Name = "textBox1";
            textBox1.SetBounds(80, 47, 300, 21);
            button1.Name = "button1";
            button1.Text = "注册";
            button1.SetBounds(305, 85, 75, 25);
            button1.Click += button1_Click;
            Controls.AddRange(new Control[] { label1, textBox2, label2, textBox1, button1 });
        }

        private void button1_Click(object sender, EventArgs e)
        {
            string num = textBox1.Text.Trim().ToLower();
            if (num == sr.GetRNum1("3") || num == sr.GetRNum1("2") || num == sr.GetRNum1("1"))
            {
                Registry.CurrentUser.CreateSubKey(@"SOFTWARE\txzdqrj\txzdqrj.INI").CreateSubKey(num).Close();
                MessageBox.Show("注册成功，请重新启动软件");
                Close();
            }
            else
            {
                MessageBox.Show("注册码错误");
            }
        }
    }
}
