// 读取EXCEL.Form2：只由未接线的 button1_Click 创建并显示的空窗体。
using System.Windows.Forms;

namespace 读取EXCEL
{
    public class Form2 : Form
    {
    }
}
