/*
 * Declares a private nested enum inside Form1 listing three altitude mode names.
 */
using System.Windows.Forms;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        enum LineMode
        {
            clampToSeaFloor,
            relativeToGround,
            relativeToSeaFloor
        }

    }
}
