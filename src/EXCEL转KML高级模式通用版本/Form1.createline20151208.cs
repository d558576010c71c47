/*
 * Turns rows of dataGridView1 into a KML document of LineString placemarks, writes it to disk and
 * returns the same text. createline20151208 first copies combo box indexes and text box values
 * into the fields below and collects the checked columns into three ArrayLists. It then runs up to
 * three independent blocks, chosen by isSameColumn, isinsamexls and isSameRow. Each block appends
 * placemark XML to linecolcet and style XML to linestyletxt, converting coordinates with dmf2d,
 * PTKdmf2d or RTKdmf2d when a check box asks for it. Finally the header, styles and placemarks are
 * joined and closed.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop;
using System.IO;
using System.Data.SqlClient;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using EXCEL转KML高级模式通用版本;
using comDll;
using Interop.EARTHLib;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using 读取EXCEL;
using 大地坐标解算基站扇区坐标生成2014._4._12;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        public int TablehasLonStart = 0;//基站表格 第一行从经度开始
        /// <summary>
        /// Zero-based form of the row typed in textBox6. The loops start one row earlier still, at
        /// LonLatStartRow - 1, so typing 2 gives 1 here and a first scanned grid row of 0.
        /// </summary>
        public int LonLatStartRow = 0;//经纬度的第几行开始，从0开始,0代表第一行
        /// <summary>
        /// LongitudeColumn and LatitudeColumn are grid column indexes taken straight from the
        /// SelectedIndex of the first longitude and latitude combo boxes. In the paired-row mode
        /// they hold the start point of each segment.
        /// </summary>
        public int LongitudeColumn = 0;
        public int LatitudeColumn = 0;
        public int NormalIconColor = 0;
        public int NormalIconScal = 0;
        public int HighlightIconColor = 0;
        public int HighlightLabelColor = 0;
        public int NormalIconHref = 0;
        public int HighlightIconHref = 0;
        public int NormalLabelScal = 0;
        public int HighlightIconScale = 0;
        public int NormalLabelColor = 0;
        public int HighlightLabelScale = 0;
        /// <summary>
        /// Grid column holding a whole coordinate list in one cell. It is read only in the
        /// isinsamexls mode, where that text becomes the placemark coordinates after the optional
        /// conversion and height rewrite.
        /// </summary>
        public int LonLatColumn = 0;//经纬度组合在一起的时候
        string description = "";
        /// <summary>
        /// Holds the placemark currently being built. Each block overwrites it for every row and
        /// then appends it to linecolcet.
        /// </summary>
        string kmldata = "";//拼接的tbi
        //不变的数据
        public const string conplacemarkname = "<Placemark><name>";
        /// <summary>
        /// Placemark text is assembled in this order: conplacemarkname, name, condescriptiontxt,
        /// description table, styleUrl opening, style id, altitude mode opening, mode text,
        /// linemodend, coordinates, lineplaceend. The adjacent-rows and paired-row blocks write
        /// part of the styleUrl section as inline literals instead of desctiptionconid.
        /// </summary>
        public const string condescriptiontxt = "</name><description>";
        /// <summary>
        /// Holds the XML declaration, the kml root with its namespaces, the Document and an open
        /// name element. The write at the end of the method supplies the name text, closes it and
        /// appends the styles, the placemarks and the closing Document and kml tags.
        /// </summary>
        public const string kmlstartconname = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>";
        public const string advertisement = "软件作者：示例软件工作室，官方网站：http://www.vendor.example/  地理信息系统,QQ群：示例软件群1（群号：100000001）（群号：100000002）（群号：100000003）";
        //线
        public string linecolcet = "";
        public string linestyletxt = "";
        public string linestyleurl = "";
        //线
        public int NormalLineColor = 0;
        public int NormalLineScale = 0;
        public int HighlightLineColor = 0;
        public int HighlightLineScale = 0;
        public int LineHight = 0;
        public int LineHightMode = 0;
        /// <summary>
        /// Resolved per-row strings. Each is filled either from a grid cell or, when its combo box
        /// shows 无, from the matching button color or numeric control, and is then passed to
        /// creatlinearraystyle or written into the placemark.
        /// </summary>
        public string NormalLineColord = "";
        public string NormalLineScaled = "";
        public string HighlightLineColord = "";
        public string HighlightLineScaled = "";
        public string LineHightd = "";
        /// <summary>
        /// Only the adjacent-rows mode fills this. There the end point of a segment takes the
        /// height of row i + 1, or the same fixed value as the start when no height column is
        /// chosen.
        /// </summary>
        public string LineHightd1 = "";//下一组数据的 线高度
        public string LineHightModed = "";
        public const string desctiptionconid = "</description><styleUrl>#";
        public const string conattiduemode = "</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>";
        public const string linemodend = "</altitudeMode><coordinates>";
        public const string lineplaceend = "</coordinates></LineString></Placemark>";

        /// <summary>
        /// Second longitude and latitude column pair for the isSameRow mode, where one row carries
        /// both ends of a segment.
        /// </summary>
        public int endLongitudeColumn = 0;
        public int endLatitudeColumn = 0;

        public System.Windows.Forms.DataGridView dataGridView1;
        public System.Windows.Forms.SaveFileDialog saveFileDialog1;

        public System.Windows.Forms.ComboBox NormalIconHrefcomboBox5;
        public System.Windows.Forms.ComboBox NormalIconScalcomboBox6;

        public System.Windows.Forms.ComboBox NormalIconColorcomboBox7;
        public System.Windows.Forms.ComboBox NormalLabelScalcomboBox3;
        public System.Windows.Forms.ComboBox NormalLabelColorcomboBox1;
        public System.Windows.Forms.ComboBox HighlightIconHrefcomboBox4;
        public System.Windows.Forms.ComboBox HighlightIconScalecomboBox8;
        public System.Windows.Forms.ComboBox HighlightIconColorcomboBox9;
        public System.Windows.Forms.ComboBox HighlightLabelScalecomboBox10;
        public System.Windows.Forms.ComboBox HighlightLabelColorcomboBox11;
        public System.Windows.Forms.ComboBox HightlightLineScalecomboBox14;
        public System.Windows.Forms.ComboBox HighlightLineColorcomboBox15;
        public System.Windows.Forms.ComboBox NormalLineScalecomboBox12;
        public System.Windows.Forms.ComboBox NormalLineColorcomboBox13;
        public System.Windows.Forms.ComboBox LineModecomboBox1;
        public System.Windows.Forms.NumericUpDown LineHightNumbericUpdown;
        public System.Windows.Forms.NumericUpDown HighlighLineScalnumericUpDown8;
        public System.Windows.Forms.Button HighLightLineColorbutton9;
        public System.Windows.Forms.NumericUpDown NormalLineScalnumericUpDown6;
        public System.Windows.Forms.Button NormalLineColorButton8;
        /// <summary>
        /// The checked item positions in these lists are stored as grid column indexes, so the item
        /// order must match the grid column order.
        /// </summary>
        public System.Windows.Forms.CheckedListBox IconInnerImageColumns;
        public System.Windows.Forms.CheckedListBox IconInnerTextColumns;
        public System.Windows.Forms.CheckedListBox IconNameColumns;
        public System.Windows.Forms.TextBox textBox6;
        public System.Windows.Forms.TextBox textBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox1;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox2;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox2;
        public System.Windows.Forms.ComboBox comboBox1LonLatarray;
        public System.Windows.Forms.ComboBox comboBoxLineHight;
        public System.Windows.Forms.ComboBox comboBox1LineMode;
        /// <summary>
        /// Coordinate format switches. Their precedence differs between the three modes, as noted
        /// at each block.
        /// </summary>
        public System.Windows.Forms.CheckBox checkBox5DMS;
        public System.Windows.Forms.CheckBox PTKcheckBox5;
        public System.Windows.Forms.CheckBox RTKcheckBox5;


        /// <summary>
        /// These are read only when checkBoxXmlStyle is checked in the single-cell mode.
        /// comboBoxPairStyletag picks the column holding each row's style id, and the other three
        /// pick columns whose cells already hold style XML text.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBoxPairStyletag;
        public System.Windows.Forms.ComboBox comboBoxNormalStyrl;
        public System.Windows.Forms.ComboBox comboBoxHightligtStyle;
        public System.Windows.Forms.ComboBox comboBoxPairStyle;
        public System.Windows.Forms.CheckBox checkBoxXmlStyle;






        /// <summary>
        /// Column indexes stored as strings; they are turned back into ints with Convert.ToInt32
        /// wherever a cell is read.
        /// </summary>
        public System.Collections.ArrayList pointnamearray;
        public System.Collections.ArrayList pointdescriptionarray;
        public System.Collections.ArrayList pointpicturearray;
        /// <summary>
        /// Its creatlinearraystyle is called with a style id, a normal color, a normal scale, a
        /// highlight color and a highlight scale. The returned text is appended to, or assigned to,
        /// linestyletxt.
        /// </summary>
        private 读取EXCEL.creatsimplepointarray cr;
        bool sameicon = true;//代表是否使用相同的图标
        public bool isreg = false;//判断是否注册
        /// <summary>
        /// isSameColumn, isSameRow and isinsamexls are read but not assigned in this method. Each
        /// enables its own block, and because the blocks are separate if statements, more than one
        /// can add placemarks to the same file.
        /// </summary>
        bool isSameColumn = false;//判断线是否相邻
        bool isSameRow = false;
        bool isinsamexls =false;
        /// <summary>
        /// 生成线的方法  升级
        /// </summary>
        /// <param name="savepath"></param>
        /// <returns></returns>
        public string createline20151208(string savepath)
        {
            //获取点的相应信息对应点组成很标准 从索引0,开始
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // Convert.ToInt32 throws FormatException if textBox1 or textBox6 does not hold an
            // integer. textBox6 is one-based: typing 2 gives LonLatStartRow 1, and every loop
            // below then starts at row 0.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;//经纬度列的起始坐标是0 
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            ///线的高度和类型
            LineHight = comboBoxLineHight.SelectedIndex;
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            pointnamearray.Clear(); //清空数组，防止重复叠加数据
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            // Resetting the accumulators makes each call produce a complete file on its own.
            // Without this, a second export would repeat the first export's placemarks and styles.
            kmldata = "";//清空数据
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            string descriptiontxt;
            // Each checked position becomes a column index string. For example, checking items 0
            // and 3 gives "0" and "3", so the descriptions show grid columns 0 and 3 with their
            // header text.
            for (int j = 0; j < IconNameColumns.Items.Count; j++)//导入点名字的列
            {
                if (IconNameColumns.GetItemChecked(j) == true)
                {
                    pointnamearray.Add(j.ToString());
                }
            }

            for (int k = 0; k < IconInnerTextColumns.Items.Count; k++)//增加点的描述的列
            {
                if (IconInnerTextColumns.GetItemChecked(k) == true)
                {
                    pointdescriptionarray.Add(k.ToString());
                }
            }

            for (int l = 0; l < IconInnerImageColumns.Items.Count; l++)//增加点的图片显示的列
            {
                if (IconInnerImageColumns.GetItemChecked(l) == true)
                {
                    pointpicturearray.Add(l.ToString());
                }
            }
            descriptiontxt = "";
            if (!isreg)
            {
                descriptiontxt += advertisement;
            }
            // Adjacent-rows mode: every point row is joined to the next row by one segment, so N
            // consecutive filled rows give N-1 placemarks. All of them share the lineshare style
            // built after the loops.
            if (isSameColumn)//线列与其他一列
            {
               
                // The bound RowCount - 2 keeps i + 1 inside the grid; with RowCount 5, the last
                // pair is rows 2 and 3. A row starts a segment only if its longitude cell is
                // non-null and the next row has non-blank longitude and latitude, so a blank row
                // splits the chain.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)//一条线需要2个点
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)//代表此单元格不为空
                    {
                        if (dataGridView1[LongitudeColumn, i+1].Value != null && dataGridView1[LatitudeColumn, i+1].Value != null && dataGridView1[LongitudeColumn, i+1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i+1].Value.ToString().Trim() != "")//代表此单元格不为空
                        {
                            // The description is rebuilt for each segment from row i only; the
                            // values of row i + 1 do not appear in it.
                            descriptiontxt = "";//一条线的描述
                            for (int ij = 0; ij < pointdescriptionarray.Count; ij++)
                            {
                                // SecurityElement.Escape turns XML markup characters into
                                // entities, and Convert.ToString maps a null header or cell to an
                                // empty string, so each table row is well-formed text.
                                descriptiontxt += "<tr><td>" + System.Security.SecurityElement.Escape(Convert.ToString(dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ij])].HeaderCell.Value)) + "</td><td>" + System.Security.SecurityElement.Escape(Convert.ToString(dataGridView1[Convert.ToInt32(pointdescriptionarray[ij]), i].Value)) + "</td></tr>";
                            }
                            descriptiontxt = "<table border=\"1\">" + descriptiontxt + "</table>";
                            //高度的确定
                            if (comboBoxLineHight.Text == "无")
                            {
                                // With 无 selected, both ends take the numeric control's height.
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                                LineHightd1 = LineHightd;
                            }
                            else
                            {
                                // Otherwise, row i gives the start height and row i + 1 gives the
                                // end height, read from the same grid column.
                                LineHightd = dataGridView1[LineHight, i].Value.ToString();
                                LineHightd1 = dataGridView1[LineHight, i + 1].Value.ToString();
                            }
                            //增加点的样式风格
                            if (checkBox5DMS.Checked)//度分秒形式
                            {
                                // Precedence here is DMS, then PTK, then RTK, then plain decimals.
                                // The length prefix comes from GetDistance, called with latitude
                                // before longitude for each end. The same converted values go into
                                // the coordinates as longitude,latitude,height tuples separated by
                                // a space, the order KML expects.
                                descriptiontxt = "这条线大概长约:" + GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))) + "米" + descriptiontxt;
                                // The name joins both rows' point names with 到. The style is fixed
                                // to #lineshare, and the altitude mode is the text of
                                // LineModecomboBox1 for every segment.
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                descriptiontxt = "这条线大概长约:" + GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))) + "米" + descriptiontxt;
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                descriptiontxt = "这条线大概长约:" + GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))) + "米" + descriptiontxt;
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                            }
                            else
                            {
                                descriptiontxt = "这条线大概长约:" + GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString())) + "米" + descriptiontxt;
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightd1 + lineplaceend;
                            }
                             
                            // Appended once per segment; nothing is written to disk until all
                            // blocks have finished.
                            linecolcet += kmldata;
                        }
                    }
                }
            }

            // Single-cell mode: each row whose LonLatColumn cell is non-blank becomes one
            // placemark. Its coordinates are that cell's whole text, and its style is resolved per
            // row.
            if (isinsamexls)
            {
                // This loop runs up to RowCount itself rather than RowCount - 2, because each row
                // stands alone and no next row is read.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)//代表此单元格不为空
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "" )//代表此单元格不为空
                        {
                            descriptiontxt = "";//一条线的描述
                            for (int ij = 0; ij < pointdescriptionarray.Count; ij++)
                            {
                                // Header and cell text are concatenated here with ToString and no
                                // escaping, unlike the adjacent-rows block.
                                descriptiontxt += "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ij])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ij]), i].Value.ToString() + "</td></tr>";
                            }
                            descriptiontxt = "<table border=\"1\">" + descriptiontxt + "</table>";

                            // Each of the four style values uses its control when the combo box
                            // shows 无, and otherwise uses the row's cell in the column whose index
                            // was stored at the top of the method. ToHexColor is applied to the
                            // button's BackColor.
                            if (NormalLineColorcomboBox13.Text == "无")
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                            }
                            if (NormalLineScalecomboBox12.Text == "无")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                            }
                            if (HighlightLineColorcomboBox15.Text == "无")
                            {
                                HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();
                            }
                            if (HightlightLineScalecomboBox14.Text == "无")
                            {
                                HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else
                            {
                                HighlightLineScaled = dataGridView1[HighlightLineScale, i].Value.ToString();
                            }
                             //高度的确定
                            if (comboBoxLineHight.Text == "无")
                            {
                                // There is one height per row here; it is later substituted into
                                // each ",0" of the placemark text.
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            {
                                LineHightd = dataGridView1[LineHight, i].Value.ToString();
                            }
                          
                            // The altitude mode falls back to the LineModecomboBox1 text when
                            // comboBox1LineMode shows 无. Otherwise it comes from the row's cell,
                            // and that text lands verbatim inside altitudeMode.
                            if (comboBox1LineMode.Text == "无")
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else
                            {
                                LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();
                            }
                            // Without XML styles, each row gets its own generated style id made of
                            // linestyle plus the row index; for example, row 7 gives linestyle7,
                            // matching the styleUrl written below.
                            if (!checkBoxXmlStyle.Checked)
                            {
                                linestyleurl = "linestyle" + i.ToString();
                                linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled,
                                                                    HighlightLineColord, HighlightLineScaled);
                            }
                            else
                            {
                                // XML style mode: the row's id cell becomes the styleUrl after the
                                // # in desctiptionconid. Each of the three style cells is appended
                                // only if linestyletxt does not already contain its text, so rows
                                // sharing a style emit it once. An empty cell is never appended,
                                // because every string contains the empty string.
                                linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                               
                                if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))//如果不包含就拼接
                                {
                                    linestyletxt += dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))//如果不包含就拼接
                                {
                                    linestyletxt += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))//如果不包含就拼接
                                {
                                    linestyletxt += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                }
                            }
                            // Precedence here is PTK, then RTK, then DMS through dmf2d. The raw
                            // text is copied only when no box is checked.
                            if (!checkBox5DMS.Checked && !PTKcheckBox5.Checked && !RTKcheckBox5.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            // Every ",0" substring in the whole placemark text is replaced with
                            // the row height. For example, coordinates "10.5,20.5,0 11.5,20.5,0"
                            // with height 50 become "10.5,20.5,50 11.5,20.5,50".
                            kmldata = kmldata.Replace(",0", "," + LineHightd);
                            linecolcet += kmldata;
                        }
                    }
                }
            }
            // Paired-row mode: each row holds both ends, the start in LongitudeColumn and
            // LatitudeColumn and the end in endLongitudeColumn and endLatitudeColumn. Each such
            // row becomes one two-point segment with its own style.
            if (isSameRow)
            {
                // Like the single-cell mode, this scans up to RowCount. Style ids follow grid row
                // indexes rather than the count of placemarks, so skipped rows leave gaps in the
                // numbering.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)//计算这条线的样式解析   
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)//代表此单元格不为空
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")//代表此单元格不为空
                        {
                            descriptiontxt = "";//一条线的描述
                            for (int ij = 0; ij < pointdescriptionarray.Count; ij++)
                            {
                                descriptiontxt += "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ij])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ij]), i].Value.ToString() + "</td></tr>";
                            }

                            descriptiontxt = "<table border=\"1\">" + descriptiontxt + "</table>";

                            // Style values resolve as in the single-cell block, but here the style
                            // is always generated; checkBoxXmlStyle is not consulted.
                            if (NormalLineColorcomboBox13.Text == "无")
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                            }
                            if (NormalLineScalecomboBox12.Text == "无")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                            }
                            if (HighlightLineColorcomboBox15.Text == "无")
                            {
                                HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();
                            }

                            if (HightlightLineScalecomboBox14.Text == "无")
                            {
                                HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else
                            {
                                HighlightLineScaled = dataGridView1[HighlightLineScale, i].Value.ToString();
                            }
                            //高度的确定
                            if (comboBoxLineHight.Text == "无")
                            {
                                // Both ends of the segment share this one height, unlike in the
                                // adjacent-rows mode.
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            {
                                LineHightd = dataGridView1[LineHight, i].Value.ToString();
                            }
                      
                            if (comboBox1LineMode.Text == "无")
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else
                            {
                                LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();
                            }

                            // Appended for every emitted row, so each #linestyle id written into a
                            // placemark below has a matching definition.
                            linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled,
                                                                    HighlightLineColord, HighlightLineScaled);
                            // Precedence here is RTK, then PTK, then DMS through dmf2d. The raw
                            // text is used only when no box is checked.
                            if (!checkBox5DMS.Checked && !PTKcheckBox5.Checked && !RTKcheckBox5.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightd + lineplaceend;
                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode +  LineHightModed + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            descriptiontxt = "";

                            
                            linecolcet += kmldata;
                        }
                    }
                }
            }


            // This runs after all blocks and assigns rather than appends. The single lineshare
            // style, built from the button colors and numeric scales, therefore replaces any style
            // text the other two blocks added to linestyletxt in the same call.
            if (isSameColumn)
            {
                linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(),
                                                                        ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            }

            // The extension check is case-sensitive: "out" becomes "out.kml", but "out.KML"
            // becomes "out.KML.kml".
            if (Path.GetExtension(savepath) != ".kml")
            {
                savepath += ".kml";
            }
            // The name shown inside the KML comes from saveFileDialog1.FileName, even when
            // savepath differs. File.WriteAllText writes UTF-8 without a byte order mark, matching
            // the declared encoding, and overwrites any existing file.
            File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>"+linestyletxt + linecolcet + "</Document></kml>");
            // Returns the same text that was written, rebuilt from the same fields.
            return kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>";
        }

    }

}
