/*
 * Declares the shared state of the partial Form1 class: the Windows Forms controls in its region,
 * integer settings paired with string fields, working strings and numbers, and constant KML
 * fragments. Each fragment stops exactly where a value has to be inserted. A KML element is
 * therefore formed by alternating fragments and values in a fixed order, as traced in the comments
 * below. Every non-const field is an instance field reachable from every method of Form1, so
 * whatever one method leaves in it is what the next one reads. Fields without an initializer start
 * as null, 0, 0.0 or false.
 */
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office;
using System.Security.Policy;
using NPOI.HPSF;
using System.Resources;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using System.Security.Cryptography;
using System.Security;
using System.Data.OleDb;
using System.Management;
using System.Diagnostics.Eventing.Reader;
using System.Drawing.Imaging;
using NPOI.SS.UserModel;
using NPOI.HSSF.Util;
using NPOI.Util;
using System.Data.SqlClient;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        #region 自动生成的
        /// <summary>
        /// The full System.Windows.Forms names keep these declarations unambiguous, since
        /// Microsoft.Office.Interop.Excel is also imported and declares types with the same short
        /// names, such as Button, Label and CheckBox. Each control field stays null until an
        /// instance is assigned to it, so code reading a control must run after the controls are
        /// created.
        /// </summary>
        public System.Windows.Forms.DataGridView dataGridView1;
        public System.Windows.Forms.Button button2;
        public System.Windows.Forms.ListBox listBox1;
        public System.Windows.Forms.Button button3;
        public System.Windows.Forms.SaveFileDialog saveFileDialog1;
        public System.Windows.Forms.Button button4;
        public System.Windows.Forms.Button button5;
        public System.Windows.Forms.Button button6;
        public System.Windows.Forms.Button button7;
        /// <summary>
        /// From here the Normal and Highlight settings come in matching sets for icon, label and
        /// line, the same two cases that the StyleMap fragments further down write as its normal
        /// and highlight keys.
        /// </summary>
        public System.Windows.Forms.TabControl NormaltabControl1;
        public System.Windows.Forms.TabPage tabPage1;
        public System.Windows.Forms.GroupBox groupBox2;
        public System.Windows.Forms.Label label25;
        public System.Windows.Forms.ComboBox NormalIconHrefcomboBox5;
        public System.Windows.Forms.ComboBox NormalIconScalcomboBox6;
        public System.Windows.Forms.Label label26;
        public System.Windows.Forms.Label label27;
        public System.Windows.Forms.ComboBox NormalIconColorcomboBox7;
        public System.Windows.Forms.GroupBox groupBox1;
        public System.Windows.Forms.ComboBox NormalLabelScalcomboBox3;
        public System.Windows.Forms.Label label24;
        public System.Windows.Forms.Label label29;
        public System.Windows.Forms.ComboBox NormalLabelColorcomboBox1;
        public System.Windows.Forms.TabPage tabPage2;
        public System.Windows.Forms.GroupBox groupBox3;
        public System.Windows.Forms.Label label28;
        public System.Windows.Forms.ComboBox HighlightIconHrefcomboBox4;
        public System.Windows.Forms.ComboBox HighlightIconScalecomboBox8;
        public System.Windows.Forms.Label label30;
        public System.Windows.Forms.Label label31;
        public System.Windows.Forms.ComboBox HighlightIconColorcomboBox9;
        public System.Windows.Forms.GroupBox groupBox4;
        public System.Windows.Forms.ComboBox HighlightLabelScalecomboBox10;
        public System.Windows.Forms.Label label32;
        public System.Windows.Forms.Label label33;
        public System.Windows.Forms.ComboBox HighlightLabelColorcomboBox11;
        public System.Windows.Forms.TabPage tabPage3;
        public System.Windows.Forms.GroupBox groupBox6;
        public System.Windows.Forms.ComboBox HightlightLineScalecomboBox14;
        public System.Windows.Forms.Label label36;
        public System.Windows.Forms.Label label37;
        public System.Windows.Forms.ComboBox HighlightLineColorcomboBox15;
        public System.Windows.Forms.GroupBox groupBox5;
        public System.Windows.Forms.ComboBox NormalLineScalecomboBox12;
        public System.Windows.Forms.Label label34;
        public System.Windows.Forms.Label label35;
        public System.Windows.Forms.ComboBox NormalLineColorcomboBox13;
        public System.Windows.Forms.TabControl tabControl1;
        public System.Windows.Forms.TabPage tabPage4;
        /// <summary>
        /// A second group of icon, label and line settings follows, using NumericUpDown fields for
        /// scales and Button fields named for colors, beside the ComboBox fields above; the two
        /// groups are separate fields holding separate values.
        /// </summary>
        public System.Windows.Forms.Button NormalIcon;
        public System.Windows.Forms.GroupBox groupBox7;
        public System.Windows.Forms.Label label22;
        public System.Windows.Forms.Label label23;
        public System.Windows.Forms.Label label38;
        public System.Windows.Forms.NumericUpDown numericUpDown3;
        public System.Windows.Forms.NumericUpDown NormalIconScale;
        public System.Windows.Forms.GroupBox groupBox8;
        public System.Windows.Forms.Label label39;
        public System.Windows.Forms.Label label40;
        public System.Windows.Forms.Label label41;
        public System.Windows.Forms.NumericUpDown numericUpDown2;
        public System.Windows.Forms.NumericUpDown NormalLabelScale;
        public System.Windows.Forms.TabPage tabPage5;
        public System.Windows.Forms.Button HiglightIcon;
        public System.Windows.Forms.GroupBox groupBox9;
        public System.Windows.Forms.Label label42;
        public System.Windows.Forms.Label label43;
        public System.Windows.Forms.Label label44;
        public System.Windows.Forms.NumericUpDown numericUpDown5;
        public System.Windows.Forms.NumericUpDown HiglightIconScal;
        public System.Windows.Forms.Button HiglightIconColorButton;
        public System.Windows.Forms.GroupBox groupBox10;
        public System.Windows.Forms.Label label45;
        public System.Windows.Forms.Label label46;
        public System.Windows.Forms.Label label47;
        public System.Windows.Forms.NumericUpDown numericUpDown7;
        public System.Windows.Forms.NumericUpDown HiglightLabelScal;
        public System.Windows.Forms.Button HiglightLabelColorbutton;
        public System.Windows.Forms.TabPage tabPage6;
        public System.Windows.Forms.Label label48;
        public System.Windows.Forms.ComboBox LineModecomboBox1;
        public System.Windows.Forms.NumericUpDown LineHightNumbericUpdown;
        public System.Windows.Forms.Label label49;
        public System.Windows.Forms.GroupBox groupBox11;
        public System.Windows.Forms.Label label50;
        public System.Windows.Forms.Label label51;
        public System.Windows.Forms.Label label52;
        public System.Windows.Forms.NumericUpDown numericUpDown4;
        public System.Windows.Forms.GroupBox groupBox12;
        public System.Windows.Forms.Label label53;
        public System.Windows.Forms.Label label54;
        public System.Windows.Forms.Label label55;
        public System.Windows.Forms.NumericUpDown numericUpDown1;
        public System.Windows.Forms.Button NormalIconColorButton8;
        public System.Windows.Forms.Button NormalLabelColorbutton8;
        public System.Windows.Forms.NumericUpDown HighlighLineScalnumericUpDown8;
        public System.Windows.Forms.Button HighLightLineColorbutton9;
        public System.Windows.Forms.NumericUpDown NormalLineScalnumericUpDown6;
        public System.Windows.Forms.Button NormalLineColorButton8;
        public System.Windows.Forms.CheckBox ShareIconCheckedBox;
        /// <summary>
        /// As a single field, one ColorDialog can be reused by every color Button; its Color
        /// property keeps the last chosen value between ShowDialog calls, so reopening it starts
        /// from the previous choice.
        /// </summary>
        public System.Windows.Forms.ColorDialog colorDialog1;
        public System.Windows.Forms.TabPage tabPage10;
        public System.Windows.Forms.Label label7;
        public System.Windows.Forms.CheckedListBox IconInnerImageColumns;
        public System.Windows.Forms.TabPage tabPage9;
        public System.Windows.Forms.CheckedListBox IconInnerTextColumns;
        public System.Windows.Forms.Label label5;
        public System.Windows.Forms.TabPage tabPage8;
        public System.Windows.Forms.Label label2;
        public System.Windows.Forms.CheckedListBox IconNameColumns;
        public System.Windows.Forms.TabPage tabPage7;
        public System.Windows.Forms.Label label6;
        public System.Windows.Forms.Label label1;
        public System.Windows.Forms.TextBox textBox6;
        public System.Windows.Forms.TextBox textBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox1;
        public System.Windows.Forms.Label label4;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox1;
        public System.Windows.Forms.Label label3;
        public System.Windows.Forms.TabControl tabControl2;
        public System.Windows.Forms.TabPage tabPage11;
        public System.Windows.Forms.GroupBox groupBox14;
        public System.Windows.Forms.GroupBox groupBox13;
        public System.Windows.Forms.TextBox ModelSourceFoldertextBox2;
        public System.Windows.Forms.Button button8;
        public System.Windows.Forms.Label label8;
        public System.Windows.Forms.ComboBox ModelColumnscomboBox1;
        public System.Windows.Forms.Button CreatModelButton;
        public System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        public System.Windows.Forms.GroupBox groupBox15;
        public System.Windows.Forms.GroupBox groupBox16;
        public System.Windows.Forms.CheckBox HighlightModeCheckedBox;
        public System.Windows.Forms.TabPage tabPage12;
        public System.Windows.Forms.TextBox ShareModePathtextBox2;
        public System.Windows.Forms.Button button9;
        public System.Windows.Forms.CheckBox ShareModelcheckBox1;
        public System.Windows.Forms.Button button11;
        public System.Windows.Forms.Button button10;
        public System.Windows.Forms.Button button12;
        public System.Windows.Forms.Button button13;
        public System.Windows.Forms.Button button14;
        public System.Windows.Forms.Button button15;
        public System.Windows.Forms.Button button1;
        public System.Windows.Forms.CheckBox checkBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox2;
        public System.Windows.Forms.Label label9;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox2;
        public System.Windows.Forms.Label label10;
        public System.Windows.Forms.RadioButton InSameRowradioButton2;
        public System.Windows.Forms.RadioButton InSameColumnradioButton;
        public System.Windows.Forms.Button button16;
        public System.Windows.Forms.Button button17;
        public System.Windows.Forms.TabPage tabPage13;
        public System.Windows.Forms.CheckedListBox targetexcelname;
        public System.Windows.Forms.Label targetexcelnamelabel11;
        public System.Windows.Forms.ComboBox targetexcelnamecomboBox1;
        public System.Windows.Forms.CheckBox isconnectotherline;
        public System.Windows.Forms.CheckBox checkBox2;
        public System.Windows.Forms.CheckBox checkBox3;
        public System.Windows.Forms.CheckBox checkBox4;
        public System.Windows.Forms.RadioButton radioButton1isinsamexls;
        public System.Windows.Forms.ComboBox comboBox1LonLatarray;
        public System.Windows.Forms.Label label11;
        public System.Windows.Forms.Label label12;
        public System.Windows.Forms.ComboBox comboBoxLineHight;
        public System.Windows.Forms.Label label13;
        public System.Windows.Forms.ComboBox comboBox1LineMode;
        public System.Windows.Forms.Button button18;
        public System.Windows.Forms.TabPage tabPage14;
        public System.Windows.Forms.ComboBox comboBox1PolygonDes;
        public System.Windows.Forms.Label label15;
        public System.Windows.Forms.Label label14;
        public System.Windows.Forms.ComboBox comboBox1PolygonName;
        public System.Windows.Forms.ComboBox comboBox4PolygonAltitude;
        public System.Windows.Forms.Label label18;
        public System.Windows.Forms.ComboBox comboBox5PolyonLineWidth;
        public System.Windows.Forms.Label label19;
        public System.Windows.Forms.ComboBox comboBox3PolygonOutColor;
        public System.Windows.Forms.Label label17;
        public System.Windows.Forms.Label label16;
        public System.Windows.Forms.ComboBox comboBox2PolygonOuter;
        public System.Windows.Forms.ComboBox comboBox6PolorFillColor;
        public System.Windows.Forms.Label label20;
        public System.Windows.Forms.TabPage tabPage15;
        /// <summary>
        /// Identifiers like this one contain Chinese characters, which C# accepts as letters; every
        /// reference must match them character for character, including the mix of Latin and
        /// Chinese parts.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBox5倾角;
        public System.Windows.Forms.Label label59;
        public System.Windows.Forms.ComboBox comboBox1半径;
        public System.Windows.Forms.Label label21;
        public System.Windows.Forms.ComboBox comboBox2高度;
        public System.Windows.Forms.Label label56;
        public System.Windows.Forms.ComboBox comboBox3方向角;
        public System.Windows.Forms.Label label57;
        public System.Windows.Forms.ComboBox comboBox4半功率角;
        public System.Windows.Forms.Label label58;
        public System.Windows.Forms.Button button19;
        public System.Windows.Forms.TabPage tabPage16;
        public System.Windows.Forms.NumericUpDown polygonheightnumericUpDown8;
        public System.Windows.Forms.Label label64;
        public System.Windows.Forms.Label label63;
        public System.Windows.Forms.ComboBox polygonHeightModecomboBox1;
        public System.Windows.Forms.Label label62;
        public System.Windows.Forms.NumericUpDown outerlinescalenumericUpDown6;
        public System.Windows.Forms.Button outerlinecolorbutton21;
        public System.Windows.Forms.Label label61;
        public System.Windows.Forms.Button pfillcolorbutton20;
        public System.Windows.Forms.Label label60;
        public System.Windows.Forms.CheckBox fixedcheckBox5;
        public System.Windows.Forms.Label label65;
        public System.Windows.Forms.CheckBox checkBox5基站重复;
        public System.Windows.Forms.TabPage tabPage17;
        public System.Windows.Forms.Label label66;
        public System.Windows.Forms.Label label67;
        public System.Windows.Forms.Label label68;
        public System.Windows.Forms.Label label69;
        public System.Windows.Forms.TextBox textBox5默认方向角;
        public System.Windows.Forms.TextBox textBox4默认倾角;
        public System.Windows.Forms.TextBox textBox3默认功率角;
        public System.Windows.Forms.TextBox textBox2默认半径;
        public System.Windows.Forms.TextBox textBox默认高度;
        public System.Windows.Forms.Label label70;
        public System.Windows.Forms.RadioButton InSameColumnradioButtonAndName;
        public System.Windows.Forms.Label label71;
        public System.Windows.Forms.TextBox textBox2;
        /// <summary>
        /// Fields declared private, as here, are reachable only inside Form1, while the public ones
        /// around them can be read and set from outside the form; the region mixes both.
        /// </summary>
        private System.Windows.Forms.TabPage tabPage18;
        private System.Windows.Forms.GroupBox groupBox17;
        public System.Windows.Forms.Label label72;
        public System.Windows.Forms.NumericUpDown Level4numericUpDown6;
        private System.Windows.Forms.Label label73;
        public System.Windows.Forms.Label label76;
        public System.Windows.Forms.Label label75;
        public System.Windows.Forms.Label label74;
        public System.Windows.Forms.NumericUpDown Level1numericUpDown9;
        private System.Windows.Forms.Label label78;
        public System.Windows.Forms.NumericUpDown Level2numericUpDown10;
        private System.Windows.Forms.Label label79;
        public System.Windows.Forms.NumericUpDown Level3numericUpDown8;
        private System.Windows.Forms.Label label77;
        public System.Windows.Forms.CheckBox checkBox5;
        private System.Windows.Forms.GroupBox groupBox18;
        public System.Windows.Forms.CheckBox checkBox6;
        public System.Windows.Forms.NumericUpDown numericUpDown6;
        public System.Windows.Forms.Label label82;
        public System.Windows.Forms.Label label81;
        public System.Windows.Forms.Label label80;
        public System.Windows.Forms.NumericUpDown numericUpDown8;
        private System.Windows.Forms.TabPage tabPage19;
        public System.Windows.Forms.ComboBox comboBox1kindtag;
        public System.Windows.Forms.Label label83;
        private System.Windows.Forms.TabPage tabPage20;
        private System.Windows.Forms.GroupBox groupBox19;
        public System.Windows.Forms.CheckBox checkBox7;
        private System.Windows.Forms.Label label84;
        private System.Windows.Forms.Label label85;
        private System.Windows.Forms.Label label86;
        private System.Windows.Forms.Label label90;
        private System.Windows.Forms.Label label96;
        private System.Windows.Forms.Label label94;
        private System.Windows.Forms.Label label92;
        private System.Windows.Forms.TabPage tabPage21;
        private System.Windows.Forms.Button button28;
        public System.Windows.Forms.ComboBox comboBox1database;
        private System.Windows.Forms.Label label87;
        private System.Windows.Forms.CheckedListBox checkedListBox1database;
        private System.Windows.Forms.Label label88;
        public System.Windows.Forms.ComboBox comboBox1name;
        public System.Windows.Forms.Label label93;
        public System.Windows.Forms.ComboBox comboBox1;
        public System.Windows.Forms.Label label95;
        private System.Windows.Forms.Button button29;
        private System.Windows.Forms.TabPage tabPage22;
        private System.Windows.Forms.CheckedListBox checkedListBox1;
        private System.Windows.Forms.Label label97;
        private System.Windows.Forms.Label label98;
        public System.Windows.Forms.ComboBox comboBox3;
        private System.Windows.Forms.Button button30;
        private System.Windows.Forms.Label label99;
        private System.Windows.Forms.TextBox textBox3SQL;
        private System.Windows.Forms.Button button31;
        private System.Windows.Forms.Label label89;
        private System.Windows.Forms.Label label91;
        private System.Windows.Forms.Label label100;
        private System.Windows.Forms.TabPage tabPage23;
        public System.Windows.Forms.Button button32;
        public System.Windows.Forms.Button button33;
        public System.Windows.Forms.CheckedListBox checkedListBoxTable;
        public System.Windows.Forms.Label label101;
        private System.Windows.Forms.TabPage tabPage24;
        private System.Windows.Forms.Label label105;
        public System.Windows.Forms.ComboBox comboBoxPairStyletag;
        private System.Windows.Forms.Label label104;
        private System.Windows.Forms.Label label103;
        private System.Windows.Forms.Label label102;
        public System.Windows.Forms.ComboBox comboBoxNormalStyrl;
        public System.Windows.Forms.ComboBox comboBoxHightligtStyle;
        public System.Windows.Forms.ComboBox comboBoxPairStyle;
        public System.Windows.Forms.CheckBox checkBoxXmlStyle;
        public System.Windows.Forms.ComboBox modelHeadingcomboBox2;
        public System.Windows.Forms.Label label106;
        private System.Windows.Forms.Button button34;
        private System.Windows.Forms.Button button35;
        private System.Windows.Forms.TextBox textBox3;
        private System.Windows.Forms.TabPage tabPage25;
        public System.Windows.Forms.Button thirdline;
        public System.Windows.Forms.Button secondline;
        public System.Windows.Forms.Button firstline;
        private System.Windows.Forms.Label label107;
        public System.Windows.Forms.Label label110;
        public System.Windows.Forms.NumericUpDown line3HeightnumericUpDown18;
        public System.Windows.Forms.NumericUpDown line2HeightnumericUpDown17;
        public System.Windows.Forms.Label label109;
        public System.Windows.Forms.NumericUpDown line1HeightnumericUpDown16;
        public System.Windows.Forms.Label label108;
        private System.Windows.Forms.CheckBox chkboxModelDefault;
        private System.Windows.Forms.Button button36;
        public System.Windows.Forms.CheckBox distance_checkBox;
        public System.Windows.Forms.ComboBox AltcomBox;
        public System.Windows.Forms.Label label111;
        public System.Windows.Forms.Label label112;
        public System.Windows.Forms.ComboBox comboBox2;
        private System.Windows.Forms.Button button37;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.CheckBox exportDistExcelChk;
        /// <summary>
        /// The menu items below are plain fields like the other controls; a ToolStripMenuItem does
        /// nothing when clicked until a Click handler is attached to it.
        /// </summary>
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem 文件ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打开ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成点ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成线ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成线段ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成多边形ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成基站ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成三维架空线路ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 设置ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 读取ini脚本ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 保存ini脚本ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 批量生成ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 打开模板表ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 帮助ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 软件注册ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 以此模板批量生成ToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl3;
        private System.Windows.Forms.TabPage tabPage26;
        private System.Windows.Forms.TabPage tabPage27;
        private System.Windows.Forms.Label label113;
        private System.Windows.Forms.TextBox textBox4;
        private System.Windows.Forms.ToolStripMenuItem 查看ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 缓存目录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 生成目录ToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl4;
        private System.Windows.Forms.TabPage tabPage28;
        private System.Windows.Forms.TabPage tabPage29;
        private System.Windows.Forms.RadioButton rb_dfmne;
        private System.Windows.Forms.RadioButton rbDMSLikeDStyle;
        private System.Windows.Forms.RadioButton rB_dmsStyle;
        private System.Windows.Forms.RadioButton radioButton1;
        private System.Windows.Forms.ToolStripMenuItem 查看生成的AotoCad文件目录ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 查看生成的Shp文件目录ToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPage30;
        private System.Windows.Forms.CheckBox checkBox12;
        private System.Windows.Forms.CheckBox checkBox11;
        private System.Windows.Forms.CheckBox checkBox10;
        private System.Windows.Forms.CheckBox checkBox9;
        private System.Windows.Forms.CheckBox checkBox8;
        private System.Windows.Forms.CheckBox checkBox13;
        private System.Windows.Forms.ToolStripMenuItem 一键生成点线ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 一键生成点线段ToolStripMenuItem;
        private System.Windows.Forms.TabPage tabPage31;
        private System.Windows.Forms.RadioButton radioButton3;
        private System.Windows.Forms.RadioButton radioButton2;
        public System.Windows.Forms.Button button38;
        public System.Windows.Forms.Button button39;
        public System.Windows.Forms.CheckedListBox checkedListBox2;
        public System.Windows.Forms.Label label114;
        private System.Windows.Forms.ToolStripMenuItem 一键生成点线段模型ToolStripMenuItem;
        private System.Windows.Forms.CheckBox checkBox14;
        private System.Windows.Forms.CheckBox checkBox15;
        private System.Windows.Forms.CheckBox isCreatePointChk;
        private System.Windows.Forms.ToolStripMenuItem 工具ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem kmlexcel相互转换ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem gPS相片转谷歌ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem world文档ToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem 测试ToolStripMenuItem;
        private System.Windows.Forms.NumericUpDown PicH_numericUpDown17;
        private System.Windows.Forms.NumericUpDown PicW_numericUpDown16;
        private System.Windows.Forms.Label label116;
        private System.Windows.Forms.Label label115;
        private System.Windows.Forms.GroupBox groupBox20;
        private System.Windows.Forms.Label label117;
        /// <summary>
        /// These last two use the short names NumericUpDown and ToolStripMenuItem; they compile
        /// because among the imported namespaces those names resolve only to System.Windows.Forms.
        /// </summary>
        private NumericUpDown ThumbnailMaxImageLength_num;
        private ToolStripMenuItem 批量生成ToolStripMenuItem1;
        

        private string picWH;
                #endregion


        public string filename;
        public int TablehasLonStart;
        public int LonLatStartRow;
        /// <summary>
        /// Several int fields share one declaration on this line and the next two; each is a
        /// separate field starting at 0.
        /// </summary>
        public int LongitudeColumn; public int LatitudeColumn; public int AltColumn; public int NormalIconColor; public int NormalIconScal; public int HighlightIconColor;
        public int HighlightLabelColor; public int NormalIconHref; public int HighlightIconHref; public int NormalLabelScal; public int HighlightIconScale; public int dbntplz;
        public int NormalLabelColor; public int HighlightLabelScale;
        public int LonLatColumn; 
        public int NormalLineColorColumn; 
        public int NormalLineScaleColumn; 
        public int HightlightLineColorColumn; 
        public int HightlightScaleColumn;
        /// <summary>
        /// Most names from the int lines reappear here with a trailing d, for example
        /// NormalIconColor and NormalIconColord. The two members of a pair are separate storage of
        /// different types, so assigning one leaves the other at its old value, null at first.
        /// </summary>
        public string NormalIconColord; 
        public string NormalIconScald; 
        public string HighlightIconColord; 
        public string HighlightLabelColord; 
        public string NormalIconHrefd;
        public string HighlightIconHrefd;
        public string NormalLabelScald; 
        public string HighlightIconScaled; 
        public string dbntplzd; 
        public string NormalLabelColord;
        public string HighlightLabelScaled;
        public string LonLatColumnd; 
        public string NormalLineColorColumnd;
        public string NormalLineScaleColumnd; 
        public string HightlightLineColorColumnd; 
        public string HightlightScaleColumnd;
        public const string imghead = "<img  src=\"file:///";//带有文件路径的图片头
        public const string imgend = "\">";//图片结尾
        /// <summary>
        /// imghead2 ends in a dot, so the appended value should begin with a slash: imghead2 +
        /// "/pics/a.jpg" + imgend gives src="./pics/a.jpg", while appending "pics/a.jpg" would
        /// yield ".pics/a.jpg".
        /// </summary>
        public const string imghead2 = "<img  src=\".";//不带路径的头
        /// <summary>
        /// StyleMap fragments go in this order: iconhead + mapId + iconnormalhead + normalStyleId +
        /// iconunnormalhead + highlightStyleId + iconend. With ids m1, n1 and h1 that yields
        /// &lt;StyleMap
        /// id="m1"&gt;&lt;Pair&gt;&lt;key&gt;normal&lt;/key&gt;&lt;styleUrl&gt;#n1&lt;/styleUrl&gt;&lt;/Pair&gt;&lt;Pair&gt;&lt;key&gt;highlight&lt;/key&gt;&lt;styleUrl&gt;#h1&lt;/styleUrl&gt;&lt;/Pair&gt;&lt;/StyleMap&gt;.
        /// The # is already in the fragments, so ids are passed bare. Each id must match a Style id
        /// in the same document.
        /// </summary>
        public const string iconhead = "<StyleMap id=\"";//声明styleMap
        public const string iconnormalhead = "\"><Pair><key>normal</key><styleUrl>#";//normal
        public const string iconunnormalhead = "</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#";//unhighlight
        public const string iconend = "</styleUrl></Pair></StyleMap>";//stylemap结尾
        /// <summary>
        /// An icon Style is conid + id + concolor + iconColor + conscale + iconScale + coniconhref
        /// + href + connamecolor + labelColor + conplacenamescale + labelScale + conplacemarkend,
        /// giving one Style with IconStyle and LabelStyle. Leaving out a value leaves that element
        /// empty, and swapping two puts each in the other's element. KML reads each color as eight
        /// hex digits in aabbggrr order, so opaque red is ff0000ff.
        /// </summary>
        public const string conid = "<Style id=\"";//声明 style iD
        public const string concolor = "\"><IconStyle><color>";//图标样式
        public const string conscale = "</color><scale>";//图标比例
        public const string coniconhref = "</scale><Icon><href>";//icon 地址 默认\"http://maps.google.com/mapfiles/kml/paddle/wht-blank.png\"
        /// <summary>
        /// The hotSpot that closes IconStyle is fixed text, so every style built from these
        /// fragments anchors its icon at the same pixel offset.
        /// </summary>
        public const string connamecolor = "</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LabelStyle><color>";//客栈颜色
        public const string conplacenamescale = "</color><scale>";//客栈比例
        public const string conplacemarkend = "</scale></LabelStyle></Style>"; //end
        /// <summary>
        /// yst + id + yszj + href + ysw gives a shorter Style holding only an icon href, with the
        /// scale fixed at 1.1 by the fragment and no color or LabelStyle, so KML defaults apply to
        /// those.
        /// </summary>
        public const string yst = "<Style id=\"";//声明 style iD
        public const string yszj = "\"><IconStyle><scale>1.1</scale><Icon><href>";//图标样式
        public const string ysw = "</href></Icon></IconStyle></Style>";//客栈结束
        /// <summary>
        /// A line Style is conlineid + id + lineconcolor + color + lineconwidth + width +
        /// linestyleend; id l1, color ff00ff00 and width 3 give &lt;Style
        /// id="l1"&gt;&lt;LineStyle&gt;&lt;color&gt;ff00ff00&lt;/color&gt;&lt;width&gt;3&lt;/width&gt;&lt;/LineStyle&gt;&lt;/Style&gt;.
        /// </summary>
        public const string lineconcolor = "\"><LineStyle><color>";
        public const string lineconwidth = "</color><width>";
        public const string linestyleend = "</width></LineStyle></Style>";
        /// <summary>
        /// conlineid holds the same text as conid and yst, so the three are interchangeable as the
        /// opening of a Style.
        /// </summary>
        public const string conlineid = "<Style id=\"";
        /// <summary>
        /// Private string fields and an int; as fields rather than locals they keep whatever was
        /// last assigned across method calls, so a value from an earlier run is still there until
        /// overwritten.
        /// </summary>
        private string description;
        private string yyfg;
        private string IconSyle;
        private string kmldata;
        private string kmldata1;
        private string kmldata2;
        private string kmldata4;
        private string kmldata5;
        private int aa;
        /// <summary>
        /// These placemark pieces are readonly instance fields rather than const, so they are set
        /// at construction and cannot appear in const expressions or switch cases. A point
        /// placemark is conplacemarkname + name + condescriptiontxt + cadathead + descriptionHtml +
        /// cadatend + styleId + yyyy + coordinates + qjzbsj. The CDATA section lets the description
        /// carry raw HTML such as the img tags above. The description must not contain ]]&gt;,
        /// which would end the section early.
        /// </summary>
        public readonly string cadathead = "<![CDATA[";//描述开始
        public readonly string cadatend = " ]]></description><styleUrl>#";//html天津结束
        public readonly string yyyy = "</styleUrl><Point><coordinates>";//经纬度栏头 
        public readonly string conplacemarkname = "<Placemark><name>";//客栈名称头
        public readonly string condescriptiontxt = "</name><description>";// 客栈名称结束
        /// <summary>
        /// qjzbsj supplies the altitude as a literal ,0 before closing the Point, so the value
        /// between yyyy and qjzbsj must be only longitude,latitude in KML order: 116.39,39.91
        /// becomes &lt;coordinates&gt;116.39,39.91,0&lt;/coordinates&gt;, while a value already
        /// carrying an altitude would end with two.
        /// </summary>
        public readonly string qjzbsj = ",0</coordinates></Point></Placemark>";// 经纬度栏结束
        /// <summary>
        /// kmlend closes the Document and kml elements opened by kmlstart, kmldchead or
        /// kmlstartconname, so exactly one such opener must precede it for well-formed XML.
        /// </summary>
        public const string kmlend = "</Document></kml>";//结尾部分
        /// <summary>
        /// kmlstart and kmldchead hold identical text, both naming the Document KmlFile.
        /// </summary>
        public const string kmlstart = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>KmlFile</name>";//点头格式1
        /// <summary>
        /// xmlheader stops after the kml tag and opens no Document, so it pairs with
        /// kmlstartconnameNoXmlHeader: xmlheader + kmlstartconnameNoXmlHeader + name +
        /// "&lt;/name&gt;" equals kmlstartconname + name + "&lt;/name&gt;".
        /// </summary>
        public const string xmlheader = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\">";
        /// <summary>
        /// kmlstartconname ends inside an open name element, so the document name and a closing
        /// &lt;/name&gt; must be appended before anything else, or the file is not well-formed.
        /// </summary>
        public readonly string kmlstartconname = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>";//点头格式2
        public const string kmldchead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>KmlFile</name>";//点头格式2
        public const string kmlstartconnameNoXmlHeader = "<Document><name>";
        public string plackname;//kml文件名
        public string modelHeadingText;
        public readonly string advertisement = "软件作者：示例软件工作室，官方网站：http://www.mapsoft.example/  示例地理信息系统,QQ群：示例软件1（群号：100000001）（群号：100000002）（群号：100000003）";
        public string advertisementtag;//标注


        private double ddd;
        private string linename;
        private double linedistance; private double starttoenddistance; private double fulldistance;
        private double distancetoend;
        public bool isok;
        private string kmldata3;
        private int index;
        public string linemode;
        public string linecolcet;
        public string linestyletxt;
        public string linestyletxt1;
        public string linestyletxt2;
        public string linestyleurl;
        public int NormalLineColor;
        public int NormalLineScale;
        public int HighlightLineColor;
        public int HighlightLineScale;
        public int LineHight;
        public int LineHightMode;
        public int modelHeadingIndex;
        public string NormalLineColord;
        public string NormalLineScaled;
        public string HighlightLineColord;
        public string HighlightLineScaled;
        public string LineHightd;
        public string LineHightd1;
        public string LineHightModed;//线海拔脚本
        /// <summary>
        /// A line placemark continues after its description with desctiptionconid + styleId +
        /// conattiduemode + altitudeMode + linemodend + coordinates + lineplaceend. Unlike
        /// cadatend, desctiptionconid has no ]]&gt;, so a description that opened a CDATA section
        /// must close it before this fragment. Coordinates are whitespace-separated tuples, e.g.
        /// 116.39,39.91,0 116.40,39.92,0 for a two-point line.
        /// </summary>
        public const string desctiptionconid = "</description><styleUrl>#";//结尾部分
        /// <summary>
        /// The value between conattiduemode and linemodend must be a KML altitudeMode keyword such
        /// as clampToGround, relativeToGround or absolute; the tessellate 1 in this fragment makes
        /// a ground-clamped line follow the terrain.
        /// </summary>
        public const string conattiduemode = "</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>";//高度模式
        public const string linemodend = "</altitudeMode><coordinates>";//延伸
        public const string lineplaceend = "</coordinates></LineString></Placemark>";//最后一个placemark结束
        /// <summary>
        /// lineend holds the same text as kmlend, closing the Document and kml elements the same
        /// way.
        /// </summary>
        public const string lineend = "</Document></kml>";//结尾
        public int endLongitudeColumn; public int endLatitudeColumn;
        private string firstdescription;
        /// <summary>
        /// Five lines of six path strings each. Within a line there is one field per name part Shp,
        /// Cad, Mapinfo, Gml, Kml and Gpx in that order. The lines differ by trailing part: none,
        /// Point, Line, LineSegment and Polygon. All thirty start as null.
        /// </summary>
        public string convertPathShp, convertPathCad, convertPathMapinfo, convertPathGml, convertPathKml, convertPathGpx;
        public string convertPathShpPoint, convertPathCadPoint, convertPathMapinfoPoint, convertPathGmlPoint, convertPathKmlPoint, convertPathGpxPoint;
        public string convertPathShpLine, convertPathCadLine, convertPathMapinfoLine, convertPathGmlLine, convertPathKmlLine, convertPathGpxLine;
        public string convertPathShpLineSegment,convertPathCadLineSegment ,convertPathMapinfoLineSegment,convertPathGmlLineSegment ,convertPathKmlLineSegment ,convertPathGpxLineSegment;
        public string convertPathShpPolygon, convertPathCadPolygon, convertPathMapinfoPolygon, convertPathGmlPolygon, convertPathKmlPolygon, convertPathGpxPolygon;

        /// <summary>
        /// Six target folder strings, one per name part, listed in the order Shp, Cad, Kml, Gml,
        /// Mapinfo, Gpx, which differs from the order of the convertPath lines above.
        /// </summary>
        public string targetShpFolder,targetCadFolder,targetKmlFolder,targetGmlFolder,targetMapinfoFolder,targetGpxFolder;
        private int columncount;
        private string modelforldertemp;
        private string modelforlder;
        private string modelcollection;
        private string modellatlon;
        private string[] savepathsplit;
        /// <summary>
        /// Earth radius in metres, the WGS 84 equatorial value; a central angle in radians times
        /// this gives arc length in metres, e.g. 1 degree = 0.0174533 rad gives about 111319.5 m.
        /// </summary>
        private const double EARTH_RADIUS = 6378137.0;//地球半径

        //多边形的变量

        private int PolygonNameColumn; private int PolygonDescrtionColumn; private int PolygonOuterCoordnateColumn; private int PolygonOuterLineColor; private int PolygonOuterLineWidth;private int PolygonFillColor;
        private int PolygonAltitude;

        public string PolygonNameColumnd; public string PolygonDescrtionColumnd; public string PolygonOuterCoordnateColumnd; public string PolygonOuterLineColord; 
        public string PolygonOuterLineWidthd;public string PolygonFillColord;
        public string PolygonAltituded;
        public int x; public int y; public int h; public int r; public int ang; public int theta; public int downtile; public int h_end;
        public double h_default; public double r_default; public double ang_default; public double theta_default; public double downtile_default; public double h_end_default;

        public string polygoncoordnates;
        public string temp1, temp2;
        public string tempfolder1, tempfolder2, tempfolder3, tempfolder4;

        public float pointarray;//30个坐标点为一组
        public int pointcount;//点的计数器

        private string coordsector;//扇区坐标字符串
        private string coordsector1, coordsector2;
        private string datapath;//数据文件夹路径
        private string tempname;
        /// <summary>
        /// dr and drnew are single DataRow references shared by every method. A DataRow belongs to
        /// the DataTable that created it, so adding it to a different table throws
        /// ArgumentException. Rows for another table are made with that table's NewRow or copied in
        /// with ImportRow.
        /// </summary>
        private DataRow dr, drnew;//临时DataRow
        private  string[] datashema;
        /// <summary>
        /// Coordinates held as strings keep their text exactly as given; any arithmetic or numeric
        /// comparison on them needs parsing first, and parsing with a culture that uses a comma
        /// decimal separator reads a point differently.
        /// </summary>
        private string newLon;
        private string newlat;
        private string oldLon;
        private string oldLat;
        private string newLonLat;



        private string gisTemp;
        private string convertPath;

        /// <summary>
        /// distDGV is declared outside the region of control fields as a second DataGridView
        /// besides dataGridView1, and is null until something creates it.
        /// </summary>
        private DataGridView distDGV;
    }
}
