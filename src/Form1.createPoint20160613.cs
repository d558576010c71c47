/*
 * Copies a caller's grid data source onto this form's grid, then prepares settings in a fixed
 * order: grid initialization, checked INI entries, then text settings from a start number.
 * createPoint20160613 also passes the row range and save path on; bandDgvAndIniSetting stops after
 * setup.
 */
using System.Windows.Forms;

namespace EXCEL转KML高级模式通用版本改版;

public partial class Form1 : Form
{
    /// <summary>
    /// 输入DataSource,内部设置初始化，所有行开始，结束行，输入行数，ini设定，内定文字开始序号
    /// </summary>
    public void createPoint20160613(DataGridView dgv, int startrow, int endrow,string inifile,string savepath, int innertextstartnumber)
    {
        // Later steps read dataGridView1, not dgv, so the binding must come first.
        dataGridView1.DataSource = dgv.DataSource;
        //先设定初始化变数
        initializeSettingFromDataGridView(dataGridView1);
        //再设定IniFile
        readINIFileOnlyChecked(inifile);
        //调整所有字体设定从起始位置
        checkalltextfromnumber(innertextstartnumber);
        //开始建置KML所有点位
        createpoin20160613(startrow, endrow, savepath);
    }
    public void bandDgvAndIniSetting(DataGridView dgv, string inifile, int innertextstartnumber)
    {
        dataGridView1.DataSource = dgv.DataSource;
        //先设定初始化变数
        initializeSettingFromDataGridView(dataGridView1);
        //再设定IniFile
        readINIFileOnlyChecked(inifile);
        //调整所有字体设定从起始位置
        checkalltextfromnumber(innertextstartnumber);
    }
}
