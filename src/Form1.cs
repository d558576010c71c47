/*
 * Holds the form state and the helpers that the KML export reads. Loaders bring an Excel sheet or
 * CSV into dataGridView1 through OLE DB (ACE or Jet), ODBC, CsvHelper or NPOIExcelHelper.
 * initializeSettingFromDataGridView then refills every column chooser with the grid headers in
 * column order, so a chooser's SelectedIndex equals a grid column index. The export turns checked
 * indexes into names, description HTML, image markup and style XML through the builders here. It
 * converts coordinates with dmf2d, PTKdmf2d or RTKdmf2d, so a file has to be loaded before any
 * export.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using System.Windows;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        private KML处理专家.AutoSizeFormClass asc = new KML处理专家.AutoSizeFormClass();

        /// <summary>
        /// Set to true at the end of initializeSettingFromDataGridView, once the choosers match the
        /// loaded table.
        /// </summary>
        public Boolean isXlsFileOpen = false;
        /// <summary>
        /// Header texts of the loaded grid in column order, rebuilt on every
        /// initializeSettingFromDataGridView call.
        /// </summary>
        public System.Collections.ArrayList DatagridViewHeadText = new System.Collections.ArrayList();


        /// <summary>
        /// Full paths of icon and thumbnail images gathered during export. Callers test Contains
        /// before Add, so each path is stored once for as long as the form lives.
        /// </summary>
        System.Collections.ArrayList pics = new System.Collections.ArrayList();
        System.Collections.ArrayList icons = new System.Collections.ArrayList();
        GetImageThumbnail.ImagesDIY imageThumbnail = new GetImageThumbnail.ImagesDIY();

        ImageGlass.ThumbBar.ThumbnailCreation myThumbnail = new ImageGlass.ThumbBar.ThumbnailCreation();

        /// <summary>
        /// Image tag prefix for generated thumbnails. The src points into a relative files/ folder,
        /// and the inline style caps the width at 1500 px, the same value as
        /// ThumbnailMaxImageLength.
        /// </summary>
        private string imghead3 = "<img style=\"max-width:1500px;\" src=\"files/";     

        /// <summary>
        /// 点名称数组
        /// </summary>
        public System.Collections.ArrayList pointnamearray = new System.Collections.ArrayList();

        /// <summary>
        /// 点描述数组
        /// </summary>
        public System.Collections.ArrayList pointdescriptionarray = new System.Collections.ArrayList();

        /// <summary>
        /// 点图片数组
        /// </summary>
        public System.Collections.ArrayList pointpicturearray = new System.Collections.ArrayList();

        /// <summary>
        /// Like the lists above, this list and htmltablelist hold grid column indexes as strings.
        /// </summary>
        public System.Collections.ArrayList targetexcellist = new System.Collections.ArrayList();

        public System.Collections.ArrayList htmltablelist = new System.Collections.ArrayList();

        /// <summary>
        /// 共用图标判别
        /// </summary>
        public Boolean IsShareIconMode = true;

        /// <summary>
        /// Collects one Folder element per kind-tag group during the grouped export.
        /// </summary>
        private System.Text.StringBuilder pointcolect = new StringBuilder();



        /// <summary>
        /// Leg distances of the flat export, stored as boxed doubles and read back with a (Double)
        /// cast.
        /// </summary>
        private System.Collections.ArrayList distanceList = new System.Collections.ArrayList();

        string altText = "";



        //经纬度数组临时文件，公用文件变量
        private System.Collections.ArrayList firstlon = new System.Collections.ArrayList();

        private System.Collections.ArrayList firstlat = new System.Collections.ArrayList();

        private System.Collections.ArrayList firstxlsname = new System.Collections.ArrayList();

        private System.Collections.ArrayList startlon = new System.Collections.ArrayList();

        private System.Collections.ArrayList startlat = new System.Collections.ArrayList();

        private System.Collections.ArrayList xlsnametag = new System.Collections.ArrayList();

        /// <summary>
        /// Builder the export uses for the shared "ABC" style sets.
        /// </summary>
        private 读取EXCEL.creatsimplepointarray cr = new 读取EXCEL.creatsimplepointarray();

        private Boolean sameicon = true;

        /// <summary>
        /// isreg controls whether descriptions get the advertisement text; cantuse blocks the point
        /// export entirely.
        /// </summary>
        public Boolean isreg = false;
        public Boolean cantuse = false;

        photo2kml.SoftReg sr = new photo2kml.SoftReg();
        /// <summary>
        /// Runs when the form is constructed. CreateSubKey opens each level under HKEY_CURRENT_USER
        /// or creates it if missing, so instantiating the form writes to the registry.
        /// </summary>
        Microsoft.Win32.RegistryKey retkey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey("SOFTWARE").CreateSubKey("txzdqrj").CreateSubKey("txzdqrj.INI");

        /// <summary>
        /// is2 or is3 unlocks the secondary form opened by button1.
        /// </summary>
        private Boolean is2 = false;

        private Boolean is3 = false;

        private Boolean is1 = false;


        private string usbserailnumberstring = "53F722F54E4A5ACF43687215";

        public string[] usbserailnumberList = new string[]{
            "001CC0EC34F5AD316B317BCA",
            "21001503130002200359",
            "6",
            "001A4D5F1A5CBEC129193E4F",
            "F3B9ECC2",
            "000AEB5DB7AABEC095BA102B",
            "05679D62",
            "B80B4E04",
            "D4EF2868",
            "1BB532A4",
            "0C3C405C",
            "0C490313",
            "BB1EDCEA",
			"10C0FD18",
            "B9B4C7FD",
            "66E21F24",
            "2041E8BF",
			"3F0E7B8600C331CE4A5773F5",
            "0350015120001399",
            "53F722F54E4A5ACF43687215",
            "07B70480589D1CB4",
			"50E5495131F71F1089440765",
			"C5003C20DA79430000000014",
			"1210051104D3",
			"20131230001636C",
			"4C530001090105122374",
			"4C530001080105121523",
			"4C530001200105122372",
			"4C530001300105122262",
			"4C530001250105122373",
			"4C530001010105122380",
			"4C531001540105122250",
			"4C530001030105122374",
			"4C530001290105122371",
			"4C530001270105122261",
			"4C531001370105122252",
			"4C531001360105122251",
			"4C531001500105122251",
			"4C530001100105122374",
			"4C531001340105122252",
			"041403000006CA55",
			"030000F200012532",
			"510831690",
			"12F8B80A",
			"00000011A6FCE422"
        };




        KML处理专家.KML转换类 km = new KML处理专家.KML转换类();

        System.Collections.ArrayList modelist = new System.Collections.ArrayList();//存储模型文件列表


        /// <summary>
        /// true makes the export emit StyleMaps with a normal and a highlight style; false emits
        /// only normal styles.
        /// </summary>
        public Boolean isHightlightMode = true; //默认为高级模式

        private Boolean isShare3dModel = true;

        private Boolean isSameColumn = true;

        private Boolean isSameRow = false;

        private Boolean isinsamexls = false;

        private Boolean isSameColumAndName = false;

        private string tempkmlline = "";

        /// <summary>
        /// Column index of the grouping tag, copied from comboBox1kindtag by the export.
        /// </summary>
        private int kindtag = 0;

        public System.Collections.Generic.List<PointF> p = new System.Collections.Generic.List<PointF>();

        private System.Text.StringBuilder linecolectbuilder = new System.Text.StringBuilder();

        private System.Text.StringBuilder linefolder = new System.Text.StringBuilder();

        private System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection();
        private DataTable dtdatabase = new System.Data.DataTable();
        private DataTable dtexcel = new System.Data.DataTable();
        private DataTable dt1 = new System.Data.DataTable();

        

        private string linepointarray = "";



        private string linedesctition = "";//线路的描述

        private string linepointarray1 = "";

        private string linepointarray2 = "";



        /// <summary>
        /// Value assigned to myThumbnail.MaxImageLength before each KMZ image pass.
        /// </summary>
        private int ThumbnailMaxImageLength = 1500;

        KML处理专家.ogr2ogr gisconvert = new KML处理专家.ogr2ogr();

        KML处理专家.DgvToDgvChangeProj dgvChangeProj = new KML处理专家.DgvToDgvChangeProj();

        private int rB2clicktime = 0;

        private int rB3clicktime = 0;

        public System.ComponentModel.IContainer components = null;

        /// <summary>
        /// All field initializers, including the registry key, run before InitializeComponent
        /// creates the controls.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
        }




        /// <summary>
        /// Opens 读取EXCEL.Form2 without blocking only when is2 or is3 is set; otherwise it only
        /// shows a message.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            if (is2 || is3)
            {
                Form f2 = new 读取EXCEL.Form2();
                f2.Show();
            }
            else
            {
                MessageBox.Show("此功能是中级版本功能，必须购买中级版本才能使用");
            }
        }
 

        #region openxls

        /// <summary>
        /// 读取指定excel文件中第一个工作表中的内容
        /// </summary>
        /// <param name="Path">excel文件路径</param>
        public void GetDataFromExcelWithAppointSheetName(string Path)
        {
            // ACE OLE DB reads both .xls and .xlsx. HDR=YES turns the first sheet row into column
            // names, and IMEX=1 reads mixed-type columns as text, so coordinates arrive as
            // strings. The path is inserted into the connection string as given.
            string strConn = "Provider=Microsoft.Ace.OleDb.12.0;data source=" + Path + ";Extended Properties='Excel 12.0; HDR=YES; IMEX=1'";
            OleDbConnection OleConn = new OleDbConnection(strConn);//创建OleDbConnection对象
            OleConn.Open();

            //查询数据库中所有的表格 行集
            DataTable Tablenamelst = OleConn.GetOleDbSchemaTable
                (System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });

            //创建一个数组保存表名  
            string[] Tablename = new string[Tablenamelst.Rows.Count];

            //遍历表格行集中的表名
            for (int i = 0; i < Tablenamelst.Rows.Count; i++)
            {
                Tablename[i] = Tablenamelst.Rows[i]["TABLE_NAME"].ToString();
                // Sheet names are appended to listBox1 without clearing it. openxlsbuttonclic and
                // openxlsAndInitialize clear the list before calling.
                listBox1.Items.Add(Tablename[i]);

            }
            OleConn.Close();
            OleDbDataAdapter dataadapter = null;
            System.Data.DataTable dt = new System.Data.DataTable();
            // Only the first table in the schema list is loaded. A workbook with no tables leaves
            // Tablename empty, and Tablename[0] then throws IndexOutOfRangeException. The adapter
            // opens its own connection from strConn, which is why the schema connection can be
            // closed first.
            string sql = "select * from [" + Tablename[0] + "]";
            dataadapter = new OleDbDataAdapter(sql, strConn);
            dataadapter.Fill(dt);

            // A blank row is appended after the data. The grouped export's loop bound of RowCount
            // - 1 leaves this last grid row out.
            dt.Rows.Add();
            dataGridView1.DataSource = dt;
        }


        /// <summary>
        /// 读取指定excel文件中第一个工作表中的内容
        /// </summary>
        /// <param name="Path">excel文件路径</param>
        /// <param name="dgv">显示数据的表格</param>
        public void GetDataFromExcelWithAppointSheetName(string Path, DataGridView dgv)
        {
            // Same load as the overload above, but binds the result to the given grid; sheet names
            // still go to listBox1.
            string strConn = "Provider=Microsoft.Ace.OleDb.12.0;data source=" + Path + ";Extended Properties='Excel 12.0; HDR=YES; IMEX=1'";
            OleDbConnection OleConn = new OleDbConnection(strConn);//创建OleDbConnection对象
            OleConn.Open();

            //查询数据库中所有的表格 行集
            DataTable Tablenamelst = OleConn.GetOleDbSchemaTable
                (System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });

            //创建一个数组保存表名  
            string[] Tablename = new string[Tablenamelst.Rows.Count];

            //遍历表格行集中的表名
            for (int i = 0; i < Tablenamelst.Rows.Count; i++)
            {
                Tablename[i] = Tablenamelst.Rows[i]["TABLE_NAME"].ToString();
                listBox1.Items.Add(Tablename[i]);

            }
            OleConn.Close();
            OleDbDataAdapter dataadapter = null;
            System.Data.DataTable dt = new DataTable();
            string sql = "select * from [" + Tablename[0] + "]";
            dataadapter = new OleDbDataAdapter(sql, strConn);
            dataadapter.Fill(dt);

            dt.Rows.Add();
            dgv.DataSource = dt;
        }

        /// <summary>
        /// 读取CSV文件，数据不变形
        /// </summary>
        /// <param name="pCsvpath"></param>
        public DataTable getCsvData(string pCsvpath)
        {
            try
            {
                // The Jet text driver treats a folder as the database and each file as a table.
                // The connection therefore points at the CSV's parent directory, and the query
                // names the file. Any failure is shown in a message box and null is returned.
                DataTable OleDataTable = new DataTable();
                OleDbConnection OleConn = new OleDbConnection();
                OleDbCommand OleCmd = new OleDbCommand();
                OleDbDataAdapter OleDaExcel = new OleDbDataAdapter();

                //Extended Properties结尾，如果是多个，请用;隔开
                OleConn.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;" +
                    "Data Source=" + Directory.GetParent(pCsvpath) +
                    ";Extended Properties='text;HDR=YES;FMT=Delimited;'";
                // 建立链接：
                OleConn.Open();
                System.Data.DataTable schemaTable = OleConn.GetSchema("Tables");

                System.Data.DataTable columnsTable = OleConn.GetSchema("Columns");
                OleCmd.Connection = OleConn;

                //获取数据源的表定义元数据                       
                DataTable Tablenamelst = OleConn.GetOleDbSchemaTable
                    (System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });

                //创建一个数组保存表名
                string[] Tablename = new string[Tablenamelst.Rows.Count];

                //遍历表格行集中的表名
                for (int i = 0; i < Tablenamelst.Rows.Count; i++)
                {
                    Tablename[i] = Tablenamelst.Rows[i]["TABLE_NAME"].ToString();

                }

                //提取表格名
                string sql = "select * from [" + Path.GetFileName(pCsvpath) + "]";

                OleCmd.CommandText = sql;

                OleDaExcel.SelectCommand = OleCmd;
                OleDaExcel.Fill(OleDataTable);

                //给DataGridView1设定数据源
                dataGridView1.DataSource = OleDataTable;
                return OleDataTable;
            }
            catch (System.Exception ex)
            {
                MessageBox.Show(ex.ToString());

                return null;
            }


        }
        /// <summary>
        /// 读csv文件。
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <param name="fileName">文件名，必须加上.csv后缀</param>
        public System.Data.DataSet GetDataSetFromCSV(string filePath, string fileName)
        {
            // ODBC text-driver variant: Dbq is the folder and the file name is the table. Any "]"
            // in the name is doubled so the bracketed identifier stays valid.
            string connStr = "Driver={Microsoft Text Driver (*.txt; *.csv)};Dbq=";

            connStr = connStr + filePath;

            connStr = connStr + ";Extensions=asc,csv,tab,txt;";


            System.Data.Odbc.OdbcConnection conn = new System.Data.Odbc.OdbcConnection(connStr);
            DataSet ds = new DataSet();
            string strExcel = "select * from [" + fileName.Replace("]", "]]") + "]";

            System.Data.Odbc.OdbcDataAdapter adapter = new System.Data.Odbc.OdbcDataAdapter(strExcel, conn);
            adapter.Fill(ds);

            dataGridView1.DataSource = ds.Tables[0];
            return ds;
        }

        /// <summary>  
        /// 读取CSV文件并显示到表格  
        /// </summary>  
        private void GetDataFromCSV(string Path)
        {
            // Parsing is left to CsvHelper.OpenCSV; a blank row is appended, as in the Excel
            // loaders.
            System.Data.DataTable dt = new System.Data.DataTable();


            dt = DotNet.Utilities.CsvHelper.OpenCSV(Path);


            dt.Rows.Add();
            dataGridView1.DataSource = dt;

        }






        /// <summary>
        /// Loads the sheet at position i in the schema list, as chosen by double-clicking listBox1.
        /// Unlike the first-sheet loaders, it neither lists sheets nor appends a blank row. An i of
        /// -1 (nothing selected) throws IndexOutOfRangeException.
        /// </summary>
        private void GetDataFromExcelWithAppointSheetName(string Path, int i)
        {
            string strConn = "Provider=Microsoft.Ace.OleDb.12.0;data source=" + Path + ";Extended Properties='Excel 12.0; HDR=YES; IMEX=1'";
            OleDbConnection OleConn = new OleDbConnection(strConn);//创建OleDbConnection对象
            OleConn.Open();

            //查询数据库中所有的表格 行集
            DataTable Tablenamelst = OleConn.GetOleDbSchemaTable
                (System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });

            //创建一个数组保存表名  
            string[] Tablename = new string[Tablenamelst.Rows.Count];

            //遍历表格行集中的表名
            for (int j = 0; j < Tablenamelst.Rows.Count; j++)
            {
                Tablename[j] = Tablenamelst.Rows[j]["TABLE_NAME"].ToString();
            }
            OleDbDataAdapter dataadapter = null;
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "select * from [" + Tablename[i] + "]";
            dataadapter = new OleDbDataAdapter(sql, strConn);
            dt = new DataTable();
            dataadapter.Fill(dt);
            OleConn.Close();

            dataGridView1.DataSource = dt;
        }

        public DataTable GetDataFromExcelWithAppointSheetNameReturnDataTable(string Path, int i)
        {
            // Jet 4.0 with Excel 8.0 reads only the older .xls format. The table is returned
            // instead of being bound to a grid.
            string strConn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path + ";Extended Properties=Excel 8.0;";
            OleDbConnection OleConn = new OleDbConnection(strConn);//创建OleDbConnection对象
            OleConn.Open();

            //查询数据库中所有的表格 行集
            DataTable Tablenamelst = OleConn.GetOleDbSchemaTable
                (System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });

            //创建一个数组保存表名  
            string[] Tablename = new string[Tablenamelst.Rows.Count];

            //遍历表格行集中的表名
            for (int j = 0; j < Tablenamelst.Rows.Count; j++)
            {
                Tablename[j] = Tablenamelst.Rows[j]["TABLE_NAME"].ToString();
            }
            OleDbDataAdapter dataadapter = null;
            System.Data.DataTable dt = new System.Data.DataTable();
            string sql = "select * from [" + Tablename[i] + "]";
            dataadapter = new OleDbDataAdapter(sql, strConn);
            dt = new DataTable();
            dataadapter.Fill(dt);
            OleConn.Close();

            return dt;
      
        }
        #endregion

        public void button2_Click(object sender, EventArgs e)
        {
            // Cancelling the dialog or picking an unsupported extension gives null, and nothing
            // changes. Otherwise a blank row is appended and the choosers are rebuilt for the new
            // columns.
            System.Data.DataTable dt = openXlsUseNPOI();
            if (dt == null)
            {
                return;
            }
            dt.Rows.Add(dt.NewRow());
            dataGridView1.DataSource = dt;
            initializeSettingFromDataGridView(dataGridView1);
        }


        public void initializeSettingFromDataGridView(DataGridView dgv)
        {


            // An empty "未选定" column is added once, at the end. The choosers later default to the
            // last index, so each starts on this column, whose empty cells make the export fall
            // back to form defaults. Coordinate choosers left on it produce no placemarks, because
            // every coordinate is then blank.
            if (!((DataTable)dgv.DataSource).Columns.Contains("未选定"))
            {
                ((DataTable)dgv.DataSource).Columns.Add("未选定");
                dgv.DataSource = ((DataTable)dgv.DataSource).Copy();//Mono 的表格不显示绑定后新加的列
            }

            //清空列表

            NormalIconScalcomboBox6.Items.Clear();
            NormalIconColorcomboBox7.Items.Clear();
            NormalIconHrefcomboBox5.Items.Clear();


            NormalLabelColorcomboBox1.Items.Clear();
            NormalLabelScalcomboBox3.Items.Clear();
            NormalLineColorcomboBox13.Items.Clear();
            NormalLineColorcomboBox13.Items.Clear();
            NormalLineScalecomboBox12.Items.Clear();


            HighlightIconColorcomboBox9.Items.Clear();
            HighlightIconHrefcomboBox4.Items.Clear();
            HighlightIconScalecomboBox8.Items.Clear();

            HighlightLabelColorcomboBox11.Items.Clear();
            HighlightLabelScalecomboBox10.Items.Clear();
            HighlightLineColorcomboBox15.Items.Clear();
            HightlightLineScalecomboBox14.Items.Clear();

            comboBox1PolygonName.Items.Clear();
            comboBox1PolygonDes.Items.Clear();
            comboBox2PolygonOuter.Items.Clear();
            comboBox3PolygonOutColor.Items.Clear();
            comboBox4PolygonAltitude.Items.Clear();
            comboBox5PolyonLineWidth.Items.Clear();
            comboBox6PolorFillColor.Items.Clear();
            comboBox1kindtag.Items.Clear();

            comboBoxPairStyle.Items.Clear();
            comboBoxNormalStyrl.Items.Clear();
            comboBoxHightligtStyle.Items.Clear();
            comboBoxPairStyletag.Items.Clear();

            LatitudeColumncomboBox1.Items.Clear();
            LongitudeColumncomboBox1.Items.Clear();
            AltcomBox.Items.Clear();
            comboBox1LonLatarray.Items.Clear();
            comboBoxLineHight.Items.Clear();
            comboBox1LineMode.Items.Clear();

            LatitudeColumncomboBox2.Items.Clear();
            LongitudeColumncomboBox2.Items.Clear();

            IconNameColumns.Items.Clear();
            IconInnerTextColumns.Items.Clear();
            IconInnerImageColumns.Items.Clear();
            ModelColumnscomboBox1.Items.Clear();
            modelHeadingcomboBox2.Items.Clear();
            checkedListBoxTable.Items.Clear();
            targetexcelname.Items.Clear();

            comboBox1.Items.Clear();
            comboBox1半径.Items.Clear();
            comboBox2高度.Items.Clear();
            comboBox3方向角.Items.Clear();
            comboBox4半功率角.Items.Clear();
            comboBox5倾角.Items.Clear();
            checkedListBox2.Items.Clear();
            // Header texts are rebuilt from scratch so they match the newly bound columns.
            DatagridViewHeadText.Clear();
            //dvg中所有的列组合到同一个下拉菜单
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                DatagridViewHeadText.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                //创建在地图上显⺬图标
                NormalIconScalcomboBox6.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                NormalIconColorcomboBox7.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                NormalIconHrefcomboBox5.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //创建在地图上显⺬标签
                NormalLabelColorcomboBox1.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                NormalLabelScalcomboBox3.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //创建在地图上显⺬的曲折线
                NormalLineColorcomboBox13.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                NormalLineScalecomboBox12.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBoxLineHight.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox1LineMode.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //高亮模式
                //创建高亮图标

                HighlightIconColorcomboBox9.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                HighlightIconHrefcomboBox4.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                HighlightIconScalecomboBox8.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //创建高亮标签
                HighlightLabelColorcomboBox11.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                HighlightLabelScalecomboBox10.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //创建高亮曲折线
                HighlightLineColorcomboBox15.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                HightlightLineScalecomboBox14.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //经纬度位置
                LatitudeColumncomboBox1.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                LongitudeColumncomboBox1.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                AltcomBox.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox1LonLatarray.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                LatitudeColumncomboBox2.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                LongitudeColumncomboBox2.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //名称
                IconNameColumns.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                //显示内容
                IconInnerTextColumns.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                //显示内容复选框
                checkedListBox2.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                //图片位置
                IconInnerImageColumns.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                targetexcelname.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                ModelColumnscomboBox1.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                checkedListBoxTable.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                comboBoxPairStyle.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBoxNormalStyrl.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBoxHightligtStyle.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBoxPairStyletag.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                //多边形
                comboBox1PolygonName.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox1PolygonDes.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox2PolygonOuter.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox3PolygonOutColor.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox4PolygonAltitude.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox5PolyonLineWidth.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox6PolorFillColor.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox1半径.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox2高度.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox3方向角.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox4半功率角.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox5倾角.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());

                comboBox1kindtag.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
                comboBox1.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());



                modelHeadingcomboBox2.Items.Add(dgv.Columns[i].HeaderCell.Value.ToString());
            }
            //赋默认值

            LatitudeColumncomboBox1.SelectedIndex = dgv.Columns.Count - 1;
            LongitudeColumncomboBox1.SelectedIndex = dgv.Columns.Count - 1;
            NormalIconColorcomboBox7.SelectedIndex = dgv.Columns.Count - 1;
            NormalIconHrefcomboBox5.SelectedIndex = dgv.Columns.Count - 1;
            NormalIconScalcomboBox6.SelectedIndex = dgv.Columns.Count - 1;
            NormalLabelColorcomboBox1.SelectedIndex = dgv.Columns.Count - 1;
            NormalLabelScalcomboBox3.SelectedIndex = dgv.Columns.Count - 1;
            HighlightIconColorcomboBox9.SelectedIndex = dgv.Columns.Count - 1;
            HighlightIconHrefcomboBox4.SelectedIndex = dgv.Columns.Count - 1;
            HighlightIconScalecomboBox8.SelectedIndex = dgv.Columns.Count - 1;
            HighlightLabelColorcomboBox11.SelectedIndex = dgv.Columns.Count - 1;
            HighlightLabelScalecomboBox10.SelectedIndex = dgv.Columns.Count - 1;
            NormalLineColorcomboBox13.SelectedIndex = dgv.Columns.Count - 1;
            NormalLineScalecomboBox12.SelectedIndex = dgv.Columns.Count - 1;
            HighlightLineColorcomboBox15.SelectedIndex = dgv.Columns.Count - 1;
            HightlightLineScalecomboBox14.SelectedIndex = dgv.Columns.Count - 1;

            ModelColumnscomboBox1.SelectedIndex = dgv.Columns.Count - 1;
            modelHeadingcomboBox2.SelectedIndex = dgv.Columns.Count - 1;

            isXlsFileOpen = true;
        }



        /// <summary>
        /// Clears the sheet list and asks for a file. On OK it stores the path in filename, which
        /// listBox1_DoubleClick reuses, loads the first sheet through ACE and rebuilds the
        /// choosers; cancelling does nothing.
        /// </summary>
        public void openxlsbuttonclic()
        {
            listBox1.Items.Clear();
            //导入2003版和2007版本的EXCEL      .xlsx
            openFileDialog1.Filter = "2003版excel文件&2007版本excel文件|*.xls;*.xlsx|CSV文件|*.csv";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                filename = openFileDialog1.FileName;
                textBox4.Text = filename;

                GetDataFromExcelWithAppointSheetName(filename);

                initializeSettingFromDataGridView(dataGridView1);
            }
        }

        public DataTable openXlsUseNPOI()
        {

            //导入2003版和2007版本的EXCEL      .xlsx
            openFileDialog1.Filter = "2003版excel文件&2007版本excel文件|*.xls;*.xlsx|CSV文件|*.csv";
            // EndsWith is case-sensitive, so a name with an upper-case extension such as .XLS is
            // treated like a cancel and null is returned. If Import throws, Import2007 is tried,
            // and an exception from that call reaches the caller.
            if ((openFileDialog1.ShowDialog() == DialogResult.OK) &&
                (openFileDialog1.FileName.EndsWith(".xls") || openFileDialog1.FileName.EndsWith(".xlsx")
                || openFileDialog1.FileName.EndsWith(".csv")))
            {
                //打开任意版本的EXCEL表格
                try
                {
                    textBox4.Text = openFileDialog1.FileName;
                    return NPOIExcelHelper.Import(openFileDialog1.FileName);
                }
                catch
                {
                    textBox4.Text = openFileDialog1.FileName;
                    return NPOIExcelHelper.Import2007(openFileDialog1.FileName);
                }
            }
            else
            {
                return null;
            }
        }


        /// <summary>
        /// Same sequence as openxlsbuttonclic for a known path, without a dialog.
        /// </summary>
        public void openxlsAndInitialize(string xlsname)
        {
            listBox1.Items.Clear();


            GetDataFromExcelWithAppointSheetName(xlsname);

            initializeSettingFromDataGridView(dataGridView1);
        }

        /// <summary>
        /// Loads the first sheet and adds the "未选定" column without rebuilding the choosers. Copy
        /// rebinds the grid so it shows the new column, as in initializeSettingFromDataGridView.
        /// </summary>
        public void openxls(string filepath)
        {
            GetDataFromExcelWithAppointSheetName(filepath);

            //给dataGridView1添加未选定列

            ((DataTable)dataGridView1.DataSource).Columns.Add("未选定");
            dataGridView1.DataSource = ((DataTable)dataGridView1.DataSource).Copy();
        }

        public void opencsv(string filepath)
        {
            // The ODBC loader needs the folder and the bare file name separately, so the path is
            // split here.
            GetDataSetFromCSV(Directory.GetParent(filepath).ToString(), Path.GetFileName(filepath));

            ((DataTable)dataGridView1.DataSource).Columns.Add("未选定");
            dataGridView1.DataSource = ((DataTable)dataGridView1.DataSource).Copy();
        }

        /// <summary>
        /// 当双击sheet时更新datagridview
        /// </summary>
        /// <param name="sender"> </param>
        /// <param name="e"> </param>
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            GetDataFromExcelWithAppointSheetName(filename, listBox1.SelectedIndex);
            initializeSettingFromDataGridView(dataGridView1);
        }


        /// <summary>
        /// 构造KML文档点名称字符串。
        /// </summary>
        /// <param name="hang">行数编码</param>
        /// <returns></returns>
        public string creatpointname(int hang)
        {
            // Cells of the checked name columns are joined in list order with no separator, then
            // XML-escaped so &, <, > and quotes become entities. Example: "N" and "12" give "N12",
            // and "A&B" becomes "A&amp;B".
            string s = "";

            for (int i = 0; i < pointnamearray.Count; i++)
                s = s + dataGridView1[System.Convert.ToInt32(pointnamearray[i]), hang].Value.ToString();

            return System.Security.SecurityElement.Escape(s);
        }


        /// <summary>
        /// 构造KML文档属性面板里面的内容，支持多个字段类別叠加，而且是按照excel的顺序排列
        /// </summary>
        /// <param name="hang"></param>
        /// <returns></returns>
        public string creatdescriptiontxt(int hang)
        {
            // Each value's label comes from grid row TablehasLonStart - 1 rather than from the
            // column header, and neither label nor value is escaped.
            string s = "";

            for (int i = 0; i < pointdescriptionarray.Count; i++)
            {
                s = s + "<hr>" + System.Convert.ToString(this.dataGridView1[System.Convert.ToInt32(pointdescriptionarray[i]), this.TablehasLonStart - 1].Value) + ":" +
                    this.dataGridView1[System.Convert.ToInt32(pointdescriptionarray[i]), hang].Value.ToString() + "</hr>";
            }

            return s;
        }





        #region//处理图片的方式

        /// <summary>
        /// 生成一个placemark下面的图片在属性面板中的路径
        /// </summary>
        /// <param name="hang"></param>
        /// <returns></returns>

        public string creatpointinnerpicture(int hang)
        {
            // Raw cell paths are wrapped in imghead and imgend, one image per checked picture
            // column, without checking that the files exist.
            string s = "";
            for (int i = 0; i < pointpicturearray.Count; i++)
            {
                s = s + imghead + this.dataGridView1[System.Convert.ToInt32(pointpicturearray[i]), hang].Value.ToString() + imgend;
            }

            return s;
        }

        public string creatpointinnerpictureforkmz(int hang)
        {
            // Existing local files that don't start with "http:" and whose original path is not
            // yet in pics are shrunk into a thumbnail folder beside the image. Everything else is
            // referenced by its path with backslashes turned into slashes. Example: D:\img\a.jpg
            // yields a file in D:\img\thumbnail\, named from the converted name plus
            // "thumbnail.jpg".
            myThumbnail.MaxImageLength = ThumbnailMaxImageLength;
            string s = "";
            for (int i = 0; i < pointpicturearray.Count; i++)
            {
                string imgpath = this.dataGridView1[System.Convert.ToInt32(pointpicturearray[i]), hang].Value.ToString();
                if (!pics.Contains(imgpath) && !imgpath.StartsWith("http:") && imgpath.Trim() != "" && File.Exists(imgpath))
                {

                    string directory = Path.GetDirectoryName(imgpath);

                    // CreateDirectory does nothing when the folder already exists, so repeated
                    // exports reuse it.
                    Directory.CreateDirectory(directory + Path.DirectorySeparatorChar.ToString() + "thumbnail");
                    // The thumbnail name is the pinyin converter's form of the file name with '#'
                    // removed and lower-cased, plus "thumbnail.jpg". The next statement rebuilds
                    // the same expression, so the two must stay identical.
                    myThumbnail.StoreThumbnail(imgpath, Path.GetDirectoryName(imgpath) + Path.DirectorySeparatorChar.ToString() + "thumbnail" + Path.DirectorySeparatorChar.ToString() +
                        MyPinYin.PinYinConverter.Get(Path.GetFileNameWithoutExtension(imgpath)).Replace("#", "").ToLower() + "thumbnail.jpg", true);



                    imgpath = Path.GetDirectoryName(imgpath) + Path.DirectorySeparatorChar.ToString() + "thumbnail" +
                        Path.DirectorySeparatorChar.ToString() + MyPinYin.PinYinConverter.Get(Path.GetFileNameWithoutExtension(imgpath)).Replace("#", "").ToLower()
                        + "thumbnail.jpg";

                    // The thumbnail path, not the original, is what goes into pics.
                    pics.Add(imgpath);

                    // Only the file name goes into the tag, matching the files/ prefix of
                    // imghead3; the picWH field sits between the name and imgend.
                    imgpath = this.imghead3 + Path.GetFileName(imgpath) + picWH + imgend;

                    s = s + imgpath;

                }
                else
                {
                    s = s + imghead + imgpath.Replace("\\", "/") + imgend;
                }

            }

            return s;

        }

        #endregion

        public string creatzdyiconfrom(string id)
        {
            string s = "";
            // Builds a StyleMap whose normal pair ends with the styleUrl id + "正常" and whose
            // highlight pair points to "#" + id + "高亮". The export creates Styles with exactly
            // these ids; for example, "A15号塔" references "A15号塔正常" and "A15号塔高亮".
            s = iconhead + id + iconnormalhead + id +
                "正常</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#" + id + "高亮</styleUrl></Pair></StyleMap>";

            return s;
        }

        public string creatzdyplacemarkstyle(string id, string iconcolor, string iconsize, string iconsrc, string icontxtcolor, string iconnamesize)
        {
            string s = "";

            // Fills one Style with icon color, icon scale and icon href, then label color and
            // label scale. The fixed XML between them comes from the concolor, coniconhref,
            // connamecolor and conplacemarkend fields, and the values are inserted without
            // escaping.
            s = "<Style id=\"" + id + concolor + iconcolor + "</color><scale>" + iconsize + coniconhref + iconsrc + connamecolor + icontxtcolor + "</color><scale>" + iconnamesize + conplacemarkend;


            return s;
        }

        #region define icon style from ZDY
        public string creaticonstyle(string id, string url)
        {

            string s = "";
            // Wraps a single icon URL into a Style with the given id, using the yszj and ysw
            // fields around it.
            s = "<Style id=\"" + id + yszj + url + ysw;

            return s;
        }



        public string creatzdylinestyle(string id, string linecolor, string linewidth)
        {
            string s = "";

            // Line Style with color and width, framed by the lineconcolor, lineconwidth and
            // linestyleend fields.
            s = s + "<Style id=\"" + id + lineconcolor + linecolor + lineconwidth + linewidth + linestyleend;

            return s;
        }
        #endregion


        #region 度分秒与度 互换算法
        public string dmf2d(string dmf)
        {
            //118°40′10.01″   
            string d;
            string f;
            double fff;
            double mmm;
            // Example: "118°40′10.01″" splits into "118" and "40′10.01″", giving minutes "40" and
            // seconds "10.01", so the result is 118 + 40/60 + 10.01/3600 ≈ 118.669447. Exactly one
            // '°' is required; otherwise null is returned.
            string[] dd = dmf.Split('°');

            if (dd.Length == 2)
            {
                d = dd[0];
                f = dd[1];

                // Minutes may end with ′ or an ASCII apostrophe. mm[1] is read before the try
                // block, so text without a minute marker throws IndexOutOfRangeException instead
                // of returning null.
                char[] ff = { '′', '\'', '\'' };
                string[] mm = f.Split(ff);
                string m1 = mm[1].Replace("″", "");
                m1 = m1.Replace("\"", "");
                m1 = m1.Replace("″", "");
                m1 = m1.Replace("\"", "");

                // Numbers are parsed with the current culture, and a parse failure returns null.
                // The result is kept in the ddd field rather than a local.
                try
                {
                    fff = System.Convert.ToDouble(d);
                    mmm = System.Convert.ToDouble(mm[0]);
                    ddd = System.Convert.ToDouble(m1);
                    ddd = fff + mmm / 60 + ddd / 3600;
                }
                catch
                { return null; }
                return ddd.ToString();
            }

            else
                return null;
        }

        public string PTKdmf2d(string dmf)
        {
            //118:40:10.01N   
            string d;
            string f;
            string m;
            double ddd;
            double fff;
            double mmm;
            string[] dd = dmf.Split(':');

            if (dd.Length == 3)
            {
                d = dd[0];
                f = dd[1];
                m = dd[2];
                m = m.Replace("N", null);
                m = m.Replace("E", null);
                fff = System.Convert.ToDouble(d);
                mmm = System.Convert.ToDouble(f);
                ddd = System.Convert.ToDouble(m);
                ddd = fff + mmm / 60 + ddd / 3600;
                return ddd.ToString();
            }

            else
                return null;
        }

        /// <summary>
        /// 纯数字GPS坐标格式（度.分秒，格式是220.463040221，116.369937274）转换为度
        /// </summary>
        /// <param name="dmf"></param>
        /// <returns></returns>
        public string RTKdmf2d(string dmf)
        {
            //220.463040221，116.369937274

            string d;
            string f;
            string m;
            double ddd;
            double fff;
            double mmm;

            // Example: "220.463040221" gives degrees "220" and minutes "46", and the remaining
            // digits "3040221" become seconds "30.40221". The result is 220 + 46/60 +
            // 30.40221/3600 ≈ 220.775112. At least four digits after the point are needed or
            // Substring/Insert throw, and text without exactly one '.' returns null.
            string[] dd = dmf.Split('.');

            if (dd.Length == 2)
            {
                d = dd[0];
                f = dd[1].Substring(0, 2);
                m = dd[1].Substring(2, dd[1].Length - 2);
                m = m.Insert(2, ".");
                if (f.StartsWith("0"))
                {
                    f = f.Substring(1, f.Length - 1);
                }

                if (m.StartsWith("0"))
                {
                    m = m.Substring(1, m.Length - 1);
                }

                fff = System.Convert.ToDouble(d);
                mmm = System.Convert.ToDouble(f);
                ddd = System.Convert.ToDouble(m);
                ddd = fff + mmm / 60 + ddd / 3600;
                return ddd.ToString();
            }

            else
                return null;
        }
        #endregion



        public string getColorFromLevelNumber(string s)
        {
            // Thresholds are tested from the highest down, so the first level reached decides the
            // color. With levels 10, 20, 30 and 40, a value of 25 gives orange and 45 gives red.
            // Values below level 1 return null, and decimal.Parse throws on non-numeric text.
            decimal a = decimal.Parse(s);

            if (a >= this.Level4numericUpDown6.Value)
            {
                return ToHexColor(Color.Red);
            }

            else if (a >= this.Level3numericUpDown8.Value)
            {
                return ToHexColor(Color.Yellow);
            }
            else if (a >= this.Level2numericUpDown10.Value)
            {
                return ToHexColor(Color.Orange);
            }

            else if (a >= this.Level1numericUpDown9.Value)
            {
                return ToHexColor(Color.Blue);
            }
            else
            {
                return null;
            }
        }
    }
}
