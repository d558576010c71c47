using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using 解析GPS数据专家;
using EXIF;
using Ionic.Zip;//引用了压缩解压缩组件
using 基站写入kml.互联网坐标测量类;
using System.Net.Mail;
using System.Net.Mime;
using 大奇地图10._0;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.Internals;
using 一百度坐标加经度和纬度计算方位角;

using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using NPOI.HSSF.Util;
using 读取EXCEL;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.XSSF;
using NPOI.SS.Formula.Functions;
using 解析SLT数据;
using 基站扇区kml全套处理2015;
using System.Drawing.Imaging;
using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using SQLiteHelperTestApp;
using 基站扇区kml全套处理2015.坐标转换;
using 地球坐标转换;
using KML处理专家;
using 智能SRTM区域提取;
using Excel处理专家;

using System.Management;

namespace EXCEL转KML高级模式通用版本高尔夫
{
    public partial class Form1 : Form
    {
        #region 本程序字符串
        public string filename;//设置可以打开的excel文件
        private int TablehasLonStart;//如果此值大于0就是起始列不为0的情况    //积分型变量
        public bool isXlsFileOpen = false;
        public System.Collections.ArrayList DatagridViewHeadText = new System.Collections.ArrayList();//EXCEL表格的头信息
        private int LonLatStartRow;//数据信息起始行    //积分型变量
        private int LongitudeColumn;//经度所在列    //积分型变量
        private int LatitudeColumn;//纬度所在列    //积分型变量
        private int NormalIconColor;//正常模式图标标志颜色所在列    //积分型变量
        private int NormalIconScal;//正常模式图标标志比例大小所标所在列    //积分型变量
        private int HighlightIconColor;//高亮模式图标颜色所在列    //积分型变量
        private int HighlightLabelColor;//高亮模式文字颜色所在列    //积分型变量
        private int NormalIconHref;//正常模式图标所在列    //积分型变量
        private int HighlightIconHref;//高亮模式图标所在列    //积分型变量
        private int NormalLabelScal;//正常模式文字比例大小所在列    //积分型变量
        private int HighlightIconScale;//高亮模式图标比例大小所在列    //积分型变量
        private int dbntplz;//对不规则数据生成kml的字段       //积分型变量
        private int NormalLabelColor;//正常模式文字颜色所在列    //积分型变量
        private int HighlightLabelScale;//高亮模式文字比例大小所在列    //积分型变量
        private int LonLatColumn;//经纬度对所在的行    //积分型变量
        private int NormalLineColorColumn;//正常模式线颜色所在列    //积分型变量
        private int NormalLineScaleColumn;//正常模式线比例大小所在列    //积分型变量
        private int HightlightLineColorColumn;//高亮模式线颜色所在列    //积分型变量
        private int HightlightScaleColumn;//高亮模式线比例大小所在列    //积分型变量
        private ArrayList firstlon = new ArrayList();
        private ArrayList firstlat = new ArrayList();
        private ArrayList firstxlsname = new ArrayList();
        private ArrayList startlon = new ArrayList();
        private ArrayList startlat = new ArrayList();
        private ArrayList xlsnametag = new ArrayList();
        public ArrayList pointnamearray = new ArrayList();
        public ArrayList pointdescriptionarray = new ArrayList();//右键弹出显示内容数组
        public ArrayList pointpicturearray = new ArrayList();
        public ArrayList targetexcellist = new ArrayList();
        public const string imghead = "<img src=\"";//文件路径头部
        public const string imgend = "\">";//文件路径尾部
        private 读取EXCEL.creatsimplepointarray cr = new 读取EXCEL.creatsimplepointarray();
        //正常模式图标生成  
        public const string iconhead = "<StyleMap id=\"";//正常模式图标生成第一部分
        public const string iconnormalhead = "\"><Pair><key>normal</key><styleUrl>#";//正常模式图标生成第二部分
        public const string iconunnormalhead = "</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#";
        public const string iconend = "</styleUrl></Pair></StyleMap>";
        //高亮模式图标生成
        public const string conid = "<Style id=\"";//高亮模式图标生成第一部分
        public const string concolor = "\"><IconStyle><color>"; //高亮模式图标生成第二部分
        public const string conscale = "</color><scale>";//高亮模式图标生成第三部分
        public const string coniconhref = "</scale><Icon><href>";//高亮模式图标生成第四部分
        public const string connamecolor = "</href></Icon><hotSpot x=\"20\" y=\"2\" xunits=\"pixels\" yunits=\"pixels\"/></IconStyle><LabelStyle><color>";//高亮模式图标生成第五部分
        public const string conplacenamescale= "</color><scale>";//高亮模式图标生成第六部分
        public const string conplacemarkend= "</scale></LabelStyle></Style>";
        public const string yst= "<Style id=\"";//一样的图标只显示一个生成第一部分
        public const string yszj = "\"><IconStyle><scale>1.1</scale><Icon><href>";//一样的图标只显示一个生成第二部分
        public const string ysw = "</href></Icon></IconStyle></Style>";//一样的图标只显示一个生成第三部分
        
        private string description;//描述信息
        private string yyfg;//描述信息
        private string IconSyle;//一定模式下图标所在类型
        private int aa=0;

        //高亮模式图标生成描述
        //转义属性值
        public const string cadathead = "<![CDATA[";//转义属性值第一部分
        public const string cadatend = " ]]></description><styleUrl>#";//转义属性值第二部分
        public const string yyyy = "</styleUrl><Point><coordinates>";//转义属性值第三部分
        //转义属性值
        private string kmldata;
        //转义属性值正常
        public const string conplacemarkname="<Placemark><name>";//转义属性值第一部分
        public const string condescriptiontxt= "</name><description>";//转义属性值第二部分
        //高亮模式图标生成
        //总数值
        public const string qjzbsj = ",0</coordinates></Point></Placemark>";//总数值(结尾数值)
        public const string kmlend = "</Document></kml>";//总数值(结尾数值)
        public const string kmlstart = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>KmlFile</name>";//总数值(开始数值)
        public const string kmlstartconname = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>";//kml文件信息模式是(开始数值)
        public const string kmldchead = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>KmlFile</name>";//默认模式
        //生成地标部分
        public string plackname;//地标分名字
        #endregion
        public const string advertisement = "软件作者：示例软件工作室，官方网站：http://www.kmltools.example/  示例地理信息系统,QQ群：示例软件1（群号：100000001）（群号：100000002）（群号：100000003）";//本软件的广告信息
        public  bool isok=false;
        int  index=0;
        #region 线信息
        public  string linemode;//模式
        public  string  linecolcet;
        public string linestyletxt;
        public int NormalLineColor;//正常模式
        public int NormalLineScale;//正常模式
        public int HighlightLineColor;//高亮模式
        public int HighlightLineScale;//高亮
        public int LineHight;//高度线列
        public int LineHightMode;//高度模式线列
        public const string desctiptionconid = "</description><styleUrl>#";//联合判定第一部分
        public const  string conattiduemode= "</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>";//联合判定第二部分
        public const string linemodend = "</altitudeMode><coordinates>";//联合判定第三部分
        public const string lineplaceend = "</coordinates></LineString></Placemark>";
        public const string lineend = "</Document></kml>";//总数值(结尾数值)
        public const string lineconcolor = "\"><LineStyle><color>";//线样式颜色部分
        public const string lineconwidth = "</color><width>";//线样式宽度部分
        public const string linestyleend = "</width></LineStyle></Style>";//线样式结尾
        public const string conlineid = "<Style id=\"";//线样式头部
        #endregion
        #region 多边形
        public int endLongitudeColumn;//截止经线列
        public int endLatitudeColumn;//截止纬度列
        #endregion
        #region 发布为线文件的东西
        private EARTHLib.ApplicationGE ge = null;
        private int gehandle = 0;
        private IntPtr gehandle1 = new IntPtr(0);
        #endregion
        private int columncount;
        private string modelforldertemp;
        private string modelforlder;
        private string modelcollection;
        private int xlscount=0;

        #region 固定模式下设置

        private int PolygonNameColumn;
        private int PolygonDescrtionColumn;
        private int PolygonOuterCoordnateColumn;
        private int PolygonOuterLineColor;
        private int PolygonOuterLineWidth;
        private int PolygonFillColor;
        private int PolygonAltitude;
        #endregion
        #region 音阻仿真定向天线坐标生成类

        public int x;
        public int y;
        public int h;
        public int ang;
        public int theta;
        public int downtile;
        public int h_end;
        private string coordsector;
        #endregion

        public bool IsShareIconMode = true;
        private bool sameicon = true;
        private GMap.NET.PureProjection projection = GMap.NET.Projections.MercatorProjection.Instance;
        private GMap.NET.PointLatLng p1 = new GMap.NET.PointLatLng();
        private GMap.NET.PointLatLng p2 = new GMap.NET.PointLatLng();
        public bool isreg = false;
        public bool cantuse = false;
        private photo2kml.SoftReg sr = new photo2kml.SoftReg();
        private Microsoft.Win32.RegistryKey retkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey("SOFTWARE", true).CreateSubKey("soldetro").CreateSubKey("soldetro.INI");
        private bool is2 = false;
        private bool is3 = false;
        private EARTHLib.ViewExtentsGE geview = new EARTHLib.ViewExtentsGEClass();
        private EARTHLib.CameraInfoGE camera = new EARTHLib.CameraInfoGEClass();
        private EARTHLib.CameraInfoGE c2 = new EARTHLib.CameraInfoGEClass();
        private KML处理专家.KML转换类 km = new KML处理专家.KML转换类();
        public bool isHightlightMode = true;
        private bool isShare3dModel = true;
        private bool isSameColumn = true;
        private bool isSameRow = false;
        private bool isinsamexls = false;
        public int r = 0;
        private KML处理专家.ScreenCapture scp = new KML处理专家.ScreenCapture();

        #region 界面控件
        public System.Windows.Forms.DataGridView dataGridView1;
        public System.Windows.Forms.OpenFileDialog openFileDialog1;
        public System.Windows.Forms.Button button2;
        public System.Windows.Forms.ListBox listBox1;
        public System.Windows.Forms.Button button3;
        public System.Windows.Forms.SaveFileDialog saveFileDialog1;
        public System.Windows.Forms.Button button4;
        public System.Windows.Forms.Button button5;
        public System.Windows.Forms.Button button6;
        public System.Windows.Forms.Button button7;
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
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.CheckBox checkBox4;
        public System.Windows.Forms.RadioButton radioButton1isinsamexls;
        public System.Windows.Forms.ComboBox comboBox1LonLatarray;
        public System.Windows.Forms.Label label11;
        public System.Windows.Forms.Label label12;
        public System.Windows.Forms.ComboBox comboBoxLineHight;
        public System.Windows.Forms.Label label13;
        public System.Windows.Forms.ComboBox comboBox1LineMode;
        private System.Windows.Forms.Button button18;
        private System.Windows.Forms.TabPage tabPage14;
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
        private System.Windows.Forms.TabPage tabPage15;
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
        private System.Windows.Forms.CheckBox checkBox5基站扇区;
        private System.Windows.Forms.Button button19;
        private System.Windows.Forms.TabPage tabPage16;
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
        private System.Windows.Forms.CheckBox fixedcheckBox5;
        private System.Windows.Forms.Button button20;
        private System.Windows.Forms.Timer timer1;
        private System.ComponentModel.IContainer components;
        #endregion

        public Form1()
        {
            InitializeComponent(); 
        }
        private void button1_Click(object sender, EventArgs e)
        {
            if (is2 == true||is3==true) {
                读取EXCEL.Form2 f = new 读取EXCEL.Form2();
                f.Show();
            }
            else
            {
                MessageBox.Show("此功能是中级版本功能，必须购买中级版本才能使用");
            }
           
        }
        private void GetDataFromExcelWithAppointSheetName(string Path)
        {
            string strSql = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + Path + ";" + "Extended Properties=Excel 8.0;";
            System.Data.OleDb.OleDbConnection myConn = new System.Data.OleDb.OleDbConnection(strSql);
            myConn.Open();
            System.Data.DataTable m_Table = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });
            string[] m_SheetName = new string[m_Table.Rows.Count];
            for (int i = 0; i < m_Table.Rows.Count; i++)
            {
                m_SheetName[i] = m_Table.Rows[i]["TABLE_NAME"].ToString();
                listBox1.Items.Add(m_SheetName[i]);
            }
            System.Data.OleDb.OleDbDataAdapter myCommand = null;
            System.Data.DataTable m_Tablemodel = new System.Data.DataTable();
            string strExce2 = "";
            strExce2 = "select * from [" + m_SheetName[0] + "]";
            myCommand = new System.Data.OleDb.OleDbDataAdapter(strExce2, strSql);
            m_Tablemodel = new System.Data.DataTable();
            myCommand.Fill(m_Tablemodel);
            this.dataGridView1.DataSource = m_Tablemodel;
        }
        private void GetDataFromExcelWithAppointSheetName(string Path, int i)
        {
            string strSql = "Provider=Microsoft.Jet.OLEDB.4.0;" + "Data Source=" + Path + ";" + "Extended Properties=Excel 8.0;";
            System.Data.OleDb.OleDbConnection myConn = new System.Data.OleDb.OleDbConnection(strSql);
            myConn.Open();
            System.Data.DataTable m_Table = myConn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });
            string[] m_SheetName = new string[m_Table.Rows.Count];
            for (int j = 0; j < m_Table.Rows.Count; j++)
            {
                m_SheetName[j] = m_Table.Rows[j]["TABLE_NAME"].ToString();
            }
            System.Data.OleDb.OleDbDataAdapter myCommand = null;
            System.Data.DataTable m_Tablemodel = new System.Data.DataTable();
            string strExce2 = "";
             strExce2 = "select * from [" + m_SheetName[i] + "]";
            myCommand = new System.Data.OleDb.OleDbDataAdapter(strExce2, strSql);
            m_Tablemodel = new System.Data.DataTable();
            myCommand.Fill(m_Tablemodel);
            this.dataGridView1.DataSource = m_Tablemodel;
        }
      public void button2_Click(object sender, EventArgs e)
      {
          openxlsbuttonclic();
      }
      public void openxlsbuttonclic()
      {   
          listBox1.Items.Clear();
          openFileDialog1.Filter = "EXCEL文件|*.xls";
          if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
          {
              filename = openFileDialog1.FileName;
              GetDataFromExcelWithAppointSheetName(filename);
              ((System.Data.DataTable)dataGridView1.DataSource).Columns.Add("无");
              NormalIconScalcomboBox6.Items.Clear(); NormalIconColorcomboBox7.Items.Clear(); NormalIconHrefcomboBox5.Items.Clear();
              NormalLabelColorcomboBox1.Items.Clear(); NormalLabelScalcomboBox3.Items.Clear(); NormalLineColorcomboBox13.Items.Clear(); NormalLineColorcomboBox13.Items.Clear();
              NormalLineScalecomboBox12.Items.Clear(); HighlightIconColorcomboBox9.Items.Clear(); HighlightIconHrefcomboBox4.Items.Clear();
              HighlightIconScalecomboBox8.Items.Clear(); HighlightLabelColorcomboBox11.Items.Clear();HighlightLabelScalecomboBox10.Items.Clear();
              HighlightLineColorcomboBox15.Items.Clear(); HightlightLineScalecomboBox14.Items.Clear();
              comboBox1PolygonName.Items.Clear(); comboBox1PolygonDes.Items.Clear(); comboBox2PolygonOuter.Items.Clear(); comboBox3PolygonOutColor.Items.Clear();
              comboBox4PolygonAltitude.Items.Clear(); comboBox5PolyonLineWidth.Items.Clear(); comboBox6PolorFillColor.Items.Clear();
              LatitudeColumncomboBox1.Items.Clear(); LongitudeColumncomboBox1.Items.Clear(); comboBox1LonLatarray.Items.Clear();
              comboBoxLineHight.Items.Clear(); comboBox1LineMode.Items.Clear(); LatitudeColumncomboBox2.Items.Clear(); LongitudeColumncomboBox2.Items.Clear();
             IconNameColumns.Items.Clear(); IconInnerTextColumns.Items.Clear(); IconInnerImageColumns.Items.Clear(); ModelColumnscomboBox1.Items.Clear();
             targetexcelname.Items.Clear();
             comboBox1半径.Items.Clear(); comboBox2高度.Items.Clear(); comboBox3方向角.Items.Clear(); comboBox4半功率角.Items.Clear(); comboBox5倾角.Items.Clear();

              for (int i = 0; i < dataGridView1.Columns.Count; i++)
              {                    
                  DatagridViewHeadText.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalIconScalcomboBox6.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalIconColorcomboBox7.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalIconHrefcomboBox5.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalLabelColorcomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalLabelScalcomboBox3.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalLineColorcomboBox13.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  NormalLineScalecomboBox12.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBoxLineHight.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBox1LineMode.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HighlightIconColorcomboBox9.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HighlightIconHrefcomboBox4.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HighlightIconScalecomboBox8.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HighlightLabelColorcomboBox11.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HighlightLabelScalecomboBox10.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HighlightLineColorcomboBox15.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  HightlightLineScalecomboBox14.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  LatitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  LongitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBox1LonLatarray.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  LatitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  LongitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  IconNameColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  IconInnerTextColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  IconInnerImageColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  targetexcelname.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  ModelColumnscomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  //多边形选项
                  comboBox1PolygonName.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多边形名字
                  comboBox1PolygonDes.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多边形描述
                  comboBox2PolygonOuter.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多边形外部线坐标
                  comboBox3PolygonOutColor.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多边形外部线颜色
                  comboBox4PolygonAltitude.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多边形拔高
                  comboBox5PolyonLineWidth.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多多边形线宽度
                  comboBox6PolorFillColor.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());//多边形填充色
                //天线仿真
                  comboBox1半径.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBox2高度.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBox3方向角.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBox4半功率角.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  comboBox5倾角.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                  
              }
              LatitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
              LongitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
              NormalIconColorcomboBox7.SelectedIndex = dataGridView1.Columns.Count - 1;
              NormalIconHrefcomboBox5.SelectedIndex = dataGridView1.Columns.Count - 1;
              NormalIconScalcomboBox6.SelectedIndex = dataGridView1.Columns.Count-1;
              NormalLabelColorcomboBox1.SelectedIndex = dataGridView1.Columns.Count-1;
              NormalLabelScalcomboBox3.SelectedIndex =dataGridView1.Columns.Count-1;
              HighlightIconColorcomboBox9.SelectedIndex = dataGridView1.Columns.Count-1;
              HighlightIconHrefcomboBox4.SelectedIndex = dataGridView1.Columns.Count-1;
              HighlightIconScalecomboBox8.SelectedIndex =dataGridView1.Columns.Count-1;
              HighlightLabelColorcomboBox11.SelectedIndex = dataGridView1.Columns.Count-1;
              HighlightLabelScalecomboBox10.SelectedIndex =dataGridView1.Columns.Count-1;
              NormalLineColorcomboBox13.SelectedIndex = dataGridView1.Columns.Count-1;
              NormalLineScalecomboBox12.SelectedIndex =dataGridView1.Columns.Count-1;
              HighlightLineColorcomboBox15.SelectedIndex = dataGridView1.Columns.Count-1;
              HightlightLineScalecomboBox14.SelectedIndex =dataGridView1.Columns.Count-1;
              ModelColumnscomboBox1.SelectedIndex =dataGridView1.Columns.Count-1;
              isXlsFileOpen = true;
          }

      }
    }
}
