// 关于窗口：软件名称与注册信息（本机机器码及注册方法）。
using System.Drawing;
using System.Windows.Forms;

namespace KML处理专家
{
    public class 关于 : Form
    {
        public 关于()
        {
            Text = "关于";
            ClientSize = new Size(420, 190);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Label label1 = new Label { Name = "label1", Text = "EXCEL转KML高级模式通用版本", Font = new Font(Font.FontFamily, 12, FontStyle.Bold), Location = new Point(12, 12), AutoSize = true };
            Label label2 = new Label { Name = "label2", Text = "机器码：", Location = new Point(12, 50), AutoSize = true };
            TextBox textBox1 = new TextBox { Name = "textBox1", ReadOnly = true, Text = new photo2kml.SoftReg().GetMNum(), Location = new Point(80, 47), Width = 320 };
            Label label3 = new Label
            {
                Name = "label3",
                Text = "注册方法：把上面的机器码发给软件作者，获得注册码；试用次数用完后，在弹出的注册窗口中输入注册码，注册成功后重新启动软件。",
                Location = new Point(12, 85),
                Size = new Size(396, 50)
            };
            Button button1 = new Button { Name = "button1", Text = "确定", Location = new Point(333, 150) };
            button1.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { label1, label2, textBox1, label3, button1 });
            AcceptButton = button1;
        }
    }
}
