/*
 * Builds KML line documents from the rows of dataGridView1, using column choices and style
 * settings read from the form's controls. button4_Click copies those control settings into fields
 * and turns the selected description columns into HTML. It then runs one or more row layouts
 * chosen by isSameColumn, isinsamexls and isSameRow. These layouts append Placemark XML to
 * linecolcet and style XML to linestyletxt, and the result is written to a .kml file chosen in a
 * save dialog. While that runs, a temporary distance column is added to the grid and removed again
 * at the end, so an optional Excel export can include it. creatline makes a single LineString
 * through every row and writes it to a path the caller gives, without showing a dialog.
 */
using Microsoft.Win32;
using MouseKeyboardLibrary;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections;
using System.Data.OleDb;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using 大奇地图;
using 读取EXCEL;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Opens a CDATA section so the HTML tables in descriptions are not read as KML markup;
        /// each builder closes it with a literal "]]&gt;".
        /// </summary>
        public const string cadathead = "<![CDATA[";
        public const string conplacemarkname = "<Placemark><name>";
        public const string condescriptiontxt = "</name><description>";
        /// <summary>
        /// Document header ending in an open &lt;name&gt; tag; the saved file name without
        /// extension is written next, then "&lt;/name&gt;".
        /// </summary>
        public const string kmlstartconname = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>";
        /// <summary>
        /// Added to the description text when isreg is not true, and used as the whole description
        /// in creatline.
        /// </summary>
        public const string advertisement = "软件作者：示例软件工作室，官方网站：http://www.mapsoft.example/  示例地理信息系统,QQ群：示例软件1（群号：100000001）（群号：100000002）（群号：100000003）";
        /// <summary>
        /// Concatenated Placemark XML for every exported row; cleared at the start of each export
        /// and written after the styles.
        /// </summary>
        public string linecolcet;
        /// <summary>
        /// Style XML written between the document name and the placemarks; per-row layouts append
        /// to it, while the shared layouts assign it.
        /// </summary>
        public string linestyletxt;
        /// <summary>
        /// Style id referenced by the current row's placemark in the single-cell coordinate layout.
        /// </summary>
        public string linestyleurl;
        /// <summary>
        /// Column indices taken from combo box SelectedIndex values; they are used as grid column
        /// indexes only when the matching combo text is not "无".
        /// </summary>
        public int NormalLineColor;
        public int NormalLineScale;
        public int HighlightLineColor;
        public int HighlightLineScale;
        public int LineHight;
        public int LineHightMode;
        /// <summary>
        /// Per-row values after resolution: either the value from the grid cell or the value from
        /// the fallback control.
        /// </summary>
        public string NormalLineColord;
        public string NormalLineScaled;
        public string HighlightLineColord;
        public string HighlightLineScaled;
        /// <summary>
        /// Height written for the start point; LineHightd1 is the end-point height and is only set
        /// in the consecutive-row layout.
        /// </summary>
        public string LineHightd;
        public string LineHightd1;
        public string LineHightModed;
        /// <summary>
        /// Fragments that follow the description, in this order: style reference, altitude mode,
        /// the coordinates opening, then the closing of LineString and Placemark.
        /// </summary>
        public const string desctiptionconid = "</description><styleUrl>#";
        public const string conattiduemode = "</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>";
        public const string linemodend = "</altitudeMode><coordinates>";
        public const string lineplaceend = "</coordinates></LineString></Placemark>";
        private int aa;
        /// <summary>
        /// Copied from the controls at the start of each export, so they reflect the form's state
        /// at the moment of the click.
        /// </summary>
        public int TablehasLonStart, LonLatStartRow, LongitudeColumn, LatitudeColumn,
            NormalIconColor, NormalIconScal, HighlightIconColor, HighlightLabelColor,
            NormalIconHref, HighlightIconHref,NormalLabelScal, HighlightIconScale, NormalLabelColor,
            HighlightLabelScale, LonLatColumn;
        /// <summary>
        /// Columns that hold the end point when the start and the end of a line are in the same
        /// row.
        /// </summary>
        public int endLongitudeColumn, endLatitudeColumn;
        public int r;
        /// <summary>
        /// kmldata holds the XML of the placemark currently being built before it is appended to
        /// linecolcet.
        /// </summary>
        private string description, kmldata;
        public DataGridView dataGridView1;
        public SaveFileDialog saveFileDialog1;
        public Button button4;
        public ComboBox NormalIconHrefcomboBox5, NormalIconScalcomboBox6, NormalIconColorcomboBox7, NormalLabelScalcomboBox3,
            NormalLabelColorcomboBox1, HighlightIconHrefcomboBox4, HighlightIconScalecomboBox8, HighlightIconColorcomboBox9,
            HighlightLabelScalecomboBox10, HighlightLabelColorcomboBox11, HightlightLineScalecomboBox14,
            HighlightLineColorcomboBox15, NormalLineScalecomboBox12, NormalLineColorcomboBox13, LineModecomboBox1;
        public NumericUpDown LineHightNumbericUpdown, HighlighLineScalnumericUpDown8, NormalLineScalnumericUpDown6;
        public Button HighLightLineColorbutton9, NormalLineColorButton8;
        public CheckedListBox IconInnerImageColumns, IconInnerTextColumns, IconNameColumns;
        public TextBox  textBox6, textBox1;
        public ComboBox LatitudeColumncomboBox1, LongitudeColumncomboBox1, LatitudeColumncomboBox2, LongitudeColumncomboBox2,comboBox1LonLatarray,comboBoxLineHight,comboBox1LineMode;//纬度列选择,经度列选择,结束纬度列选择,结束经度列选择,,线条高度选择
        public CheckBox checkBox5DMS,PTKcheckBox5,RTKcheckBox5;
        public ComboBox comboBoxPairStyletag, comboBoxNormalStyrl, comboBoxHightligtStyle, comboBoxPairStyle;
        public CheckBox checkBoxXmlStyle;
        private CheckBox exportDistExcelChk;
        /// <summary>
        /// Each entry is a column index stored as a string and turned back into an int with
        /// Convert.ToInt32 when a cell is read.
        /// </summary>
        public ArrayList pointnamearray, pointdescriptionarray, pointpicturearray;//记录名称列，描述列，图片列
        private creatsimplepointarray cr;
        
        /// <summary>
        /// Layout flags; each is tested on its own, so more than one layout can add placemarks to
        /// the same export.
        /// </summary>
        private bool sameicon, isSameColumn, isSameRow,isinsamexls;
        public bool isreg, cantuse;
        /// <summary>
        /// Generates the KML for the layouts that are switched on, asks for a save path and writes
        /// the file. It also fills a temporary per-row distance column and can export the grid with
        /// that column to an .xls file.
        /// </summary>
        public void button4_Click(object sender, EventArgs e)
        {
            DataGridView dgv = dataGridView1;
            // The distance column is inserted before the current last column; ci keeps its index
            // so distances can be written into it and so it can be removed later by Count - 2.
            DataGridViewTextBoxColumn c = new DataGridViewTextBoxColumn();
            int ci = dgv.Columns.Count - 1;
            c.HeaderText = "当前点与下一点距离";
            dgv.Columns.Insert(ci, c);
            // Restricted path: the temporary column is removed straight away and the method
            // returns without building or saving anything.
            if (cantuse)
            {
                System.Windows.Forms.MessageBox.Show("限止使用此功能,注册后才能使用");
                dgv.Columns.RemoveAt(dgv.Columns.Count - 2);
                System.Windows.Forms.MessageBox.Show("已经生成");
                return;
            }
            // The button is disabled until the save step finishes, which blocks a second click
            // while the grid holds the temporary column.
            button4.Enabled = false;
            TablehasLonStart =Convert.ToInt32(textBox1.Text);
            // The stored row is one less than the typed value, and the loops start one lower
            // again; for example, typing 3 gives LonLatStartRow 2 and a first row index of 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex ;
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex ;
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
            LineHight = comboBoxLineHight.SelectedIndex;
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            // The lists are shared fields that are reused between clicks, so they are emptied
            // before they are filled again from the checked items.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            // Collects the index of every checked item; these indexes are used directly as grid
            // column indexes later on.
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());//如果当前列有被选择，则添加当前列数到数组中
                }
            }
            for (int g = 0; g < IconInnerTextColumns.Items.Count; g++)
            {
                if (IconInnerTextColumns.GetItemChecked(g))
                {
                    pointdescriptionarray.Add(g.ToString());//如果当前列有被选择，则添加当前列数到数组中
                }
            }
            //图片列数
            for (int k = 0; k < IconInnerImageColumns.Items.Count; k++)
            {
                if (IconInnerImageColumns.GetItemChecked(k))
                {
                    pointpicturearray.Add(k.ToString());//如果当前列有被选择，则添加当前列数到数组中
                }
            }
            string lbnames,F;
            F = "";
            // The advertisement is put into F here, but each layout assigns F again before
            // building its description.
            if (isreg !=true )
            {
                F = F + advertisement;
            }

            // Consecutive-row layout: each row is joined to the next one by a two-point line, and
            // all of these lines share the style "lineshare".
            if (isSameColumn)//所有标记都在同一列，说明经度和纬度在两列，标记没有结束点的经纬度
            {
                // The upper bound stops at RowCount - 3, so the last pair uses row RowCount - 2 as
                // its end point and row RowCount - 1 is never read.
                for (int r = LonLatStartRow - 1; r < dataGridView1.RowCount - 2; r++)
                {
                    // Only the start longitude is tested for null; the next row's longitude and
                    // latitude are read with ToString and must be non-empty for a line to be made.
                    if (dataGridView1[LongitudeColumn, r].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, r + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, r + 1].Value.ToString().Trim() != "")
                        {
                            F = "";
                            // Builds an HTML table with one row per selected description column:
                            // the column's header text in the first cell and this row's value in
                            // the second.
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                F = F + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), r].Value.ToString() + "</td></tr>";
                            }
                            F = "<table border=\"1\">" + F + "</table>";
                            // With "无" both ends use the numeric up-down height; otherwise the
                            // start height comes from row r and the end height from row r + 1 of
                            // the chosen column.
                            if (comboBoxLineHight.Text == "无")
                            {
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                                LineHightd1 = LineHightd;
                            }
                            else {LineHightd = dataGridView1[LineHight, r].Value.ToString();
                                LineHightd1 = dataGridView1[LineHight, r + 1].Value.ToString();
                            }
                             
                             // Coordinate format is chosen in this order: DMS checkbox, then PTK,
                             // then RTK, then plain decimal cells; the matching converter is
                             // applied to all four coordinates before GetDistance, which takes
                             // latitude before longitude.
                             if (checkBox5DMS.Checked)
                            {
                            

                                // The label holds the distance rounded to 2 decimals with a "米"
                                // suffix, followed by the description table. The same value is
                                // worked out again and stored in the distance cell of row r.
                                lbnames ="这条线大概长约:"+ Math.Round(GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()))),2).ToString()+"米"+ F;
                                dgv[ci, r].Value = Math.Round(GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()))), 2).ToString();
                                // Picture HTML from creatpointinnerpicture(r) comes before the
                                // distance label inside the CDATA block.
                                lbnames = cadathead + creatpointinnerpicture(r) + lbnames + "]]>";
                                // The placemark is named "<name of r>到<name of r+1>". Its
                                // coordinates are written as "lon,lat,height lon,lat,height",
                                // taking the start from row r and the end from row r + 1.
                                kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + lbnames + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend; 
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                lbnames = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()))), 2).ToString() + "米" + F;
                                dgv[ci, r].Value = Math.Round(GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()))), 2).ToString();
                               
                                lbnames = cadathead + creatpointinnerpicture(r) + lbnames + "]]>";
                                kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + lbnames + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend; 
                            }
                            else if (RTKcheckBox5.Checked)
                            {


                                lbnames = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()))), 2).ToString() + "米" + F;
                                dgv[ci, r].Value = Math.Round(GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()))), 2).ToString();
                                lbnames = cadathead + creatpointinnerpicture(r) + lbnames + "]]>";
                                kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + lbnames + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[LongitudeColumn, r + 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, r + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend; 
                            }
                            else
                            {
                                
                                lbnames = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, r + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, r + 1].Value.ToString())), 2).ToString() + "米" + F;
                                dgv[ci, r].Value = Math.Round(GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, r + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, r + 1].Value.ToString())),2).ToString();
                                lbnames = cadathead + creatpointinnerpicture(r) + lbnames + "]]>";
                                kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + lbnames + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, r].Value.ToString() + "," + dataGridView1[LatitudeColumn, r].Value.ToString() + "," + LineHightd + " " + dataGridView1[LongitudeColumn, r + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, r + 1].Value.ToString()+","+ LineHightd1 + lineplaceend;
                            }
                            // Each finished pair is appended, so the placemarks appear in row
                            // order.
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // Single-cell layout: one grid cell holds a row's whole coordinate string, and each
            // row becomes its own line.
            if(isinsamexls )
            { 
                // The loop runs up to the last row, because each line reads only its own row.
                for (int r = LonLatStartRow - 1; r < dataGridView1.RowCount; r++)
                {
                    if (dataGridView1[LonLatColumn, r].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, r].Value.ToString().Trim() != "")
                        {
                            // The HTML table is rebuilt for each row from that row's values in the
                            // selected description columns.
                            F = "";
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                F = F + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), r].Value.ToString() + "</td></tr>";
                            }
                            F = "<table border=\"1\">" + F + "</table>";
                            // For each style value, "无" means the value from the form control is
                            // used; any other choice reads the value from the selected column in
                            // this row.
                            if (NormalLineColorcomboBox13.Text == "无")//如果默认线条颜色选无则用默认颜色选择器选择的
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else { NormalLineColord = dataGridView1[NormalLineColor, r].Value.ToString(); }
                            if (NormalLineScalecomboBox12.Text == "无")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else { NormalLineScaled = dataGridView1[NormalLineScale, r].Value.ToString(); }

                            if (HighlightLineColorcomboBox15.Text == "无")
                            {
                                HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else { HighlightLineColord = dataGridView1[HighlightLineColor, r].Value.ToString(); }

                            if (HightlightLineScalecomboBox14.Text == "无")
                            {
                                HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else { HighlightLineScaled = dataGridView1[HighlightLineScale, r].Value.ToString(); }

                            if (comboBoxLineHight.Text == "无")
                            {

                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            { LineHightd = dataGridView1[LineHight, r].Value.ToString(); }

                            // The altitude mode is the text of LineModecomboBox1 when "无" is
                            // chosen; otherwise it is the cell text from the chosen mode column.
                            if (comboBox1LineMode.Text == "无")
                            { LineHightModed = LineModecomboBox1.Text; }
                            else { LineHightModed = dataGridView1[LineHightMode, r].Value.ToString(); }
                            // Without XML styles, each row gets its own style id "linestyle<r>",
                            // built from the four resolved values.
                            if (!checkBoxXmlStyle.Checked )
                            {
                                linestyleurl = "linestyle" + r.ToString();
                                linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + r.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                            }
                            else
                            {
                                // With XML styles, the style id comes from a tag column, and raw
                                // style XML from three columns is appended.
                                linestyleurl =   dataGridView1[comboBoxPairStyletag.SelectedIndex, r].Value.ToString();
                                // A style snippet is appended only if linestyletxt does not
                                // already contain it, so rows that repeat the same snippet add it
                                // only once.
                                if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, r].Value.ToString())) { linestyletxt = linestyletxt+ dataGridView1[comboBoxPairStyle.SelectedIndex, r].Value.ToString(); }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, r].Value.ToString())) { linestyletxt = linestyletxt + dataGridView1[comboBoxNormalStyrl.SelectedIndex, r].Value.ToString(); }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, r].Value.ToString())) { linestyletxt = linestyletxt + dataGridView1[comboBoxHightligtStyle.SelectedIndex, r].Value.ToString(); }
                            }
                            // When DMS is not checked the cell text is used as it is. When DMS is
                            // checked, the PTK converter is used if PTK is checked, then RTK, and
                            // otherwise dmf2d; the chosen converter is applied to both the
                            // coordinate cell and the altitude mode text.
                            if(!checkBox5DMS.Checked )
                            kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + cadathead + F + "]]>" + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, r].Value.ToString() + lineplaceend;
                            else if (PTKcheckBox5.Checked )
                                kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + cadathead + F + "]]>" + desctiptionconid + linestyleurl + conattiduemode + PTKdmf2d(LineHightModed) + linemodend + PTKdmf2d(dataGridView1[LonLatColumn, r].Value.ToString()) + lineplaceend;
                            else if (RTKcheckBox5.Checked)
                                kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + cadathead + F + "]]>" + desctiptionconid + linestyleurl + conattiduemode + RTKdmf2d(LineHightModed) + linemodend + RTKdmf2d(dataGridView1[LonLatColumn, r].Value.ToString()) + lineplaceend;
                            else
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + cadathead + F + "]]>" + desctiptionconid + linestyleurl + conattiduemode +dmf2d(LineHightModed) + linemodend + dmf2d(dataGridView1[LonLatColumn, r].Value.ToString()) + lineplaceend;
                            // The split is made at the last "</altitudeMode><coordinates>" so the
                            // replacement below touches only the coordinates and the closing tags.
                            int coordstart = kmldata.LastIndexOf(linemodend);
                            // Every ",0" followed by whitespace or "<" becomes "," plus the row
                            // height. For example, "1.5,2.5,0 1.6,2.6,0</coordinates>" with height
                            // 30 becomes "1.5,2.5,30 1.6,2.6,30</coordinates>"; any field that is
                            // exactly 0 in that position is replaced too.
                            kmldata = kmldata.Substring(0, coordstart) + Regex.Replace(kmldata.Substring(coordstart), ",0(?=\\s|<)", "," + LineHightd);//替换文本
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            
            }
            // Same-row layout: each row's start columns and end columns make one two-point line
            // with a style of its own.
            if (isSameRow)//起点与终点在同一行
            {
                for (int r = LonLatStartRow - 1; r < dataGridView1.RowCount; r++)
                {
                    if (dataGridView1[LongitudeColumn, r].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, r].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, r].Value.ToString().Trim() != "")//如果这些行的起始点经度和纬度不为空
                        {
                            F = "";
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                // Here the description uses "<hr>" segments of "header:value" that
                                // are not wrapped in CDATA, unlike the other layouts.
                                F = F + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), r].Value.ToString() + "</hr>";
                            }

                            if (NormalLineColorcomboBox13.Text == "无")//如果默认线条颜色选无则用默认颜色选择器选择的
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else { NormalLineColord = dataGridView1[NormalLineColor, r].Value.ToString(); }
                            if (NormalLineScalecomboBox12.Text == "无")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else { NormalLineScaled = dataGridView1[NormalLineScale, r].Value.ToString(); }

                            if (HighlightLineColorcomboBox15.Text == "无")
                            {
                                HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else { HighlightLineColord = dataGridView1[HighlightLineColor, r].Value.ToString(); }

                            if (HightlightLineScalecomboBox14.Text == "无")
                            {
                                HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else { HighlightLineScaled = dataGridView1[HighlightLineScale, r].Value.ToString(); }

                            if (comboBoxLineHight.Text == "无")
                            {

                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            { LineHightd = dataGridView1[LineHight, r].Value.ToString(); }

                            if (comboBox1LineMode.Text == "无")
                            { LineHightModed = LineModecomboBox1.Text;}
                            else { LineHightModed = dataGridView1[LineHightMode, r].Value.ToString(); }

                            // A style "linestyle<r>" is always appended for the row, and the
                            // placemark refers to it through "#linestyle" plus r.
                            linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + r.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                                // Plain cells are used only when none of the three format boxes is
                                // checked; otherwise the order is RTK, PTK, then dmf2d. Both ends
                                // use the same height, LineHightd.
                                if (!checkBox5DMS.Checked && !RTKcheckBox5.Checked && !PTKcheckBox5.Checked)
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + F + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + dataGridView1[LongitudeColumn, r].Value.ToString() + "," + dataGridView1[LatitudeColumn, r].Value.ToString() + "," + LineHightd + " " + dataGridView1[endLongitudeColumn, r].Value.ToString() + "," + dataGridView1[endLatitudeColumn, r].Value.ToString() + "," + LineHightd + lineplaceend;
                                else if (RTKcheckBox5.Checked)
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + F + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[endLongitudeColumn, r].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, r].Value.ToString()) + "," + LineHightd + lineplaceend;
                                else if (PTKcheckBox5.Checked)
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + F + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[endLongitudeColumn, r].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, r].Value.ToString()) + "," + LineHightd + lineplaceend;
                                else
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + F + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[endLongitudeColumn, r].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, r].Value.ToString()) + "," + LineHightd + lineplaceend;
                                // F is cleared after use, but it is built again at the start of
                                // each row anyway.
                                F = "";
                                linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // The shared style is assigned rather than appended, so any per-row styles built by
            // the other layouts in this click are replaced.
            if (isSameColumn)//所有线都是一组类型
            {
                // The "lineshare" style takes its colours from the two colour buttons and its
                // widths from the two numeric up-downs.
                linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            }
            this.saveFileDialog1.Filter = "KML文件|*.kml";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string savefilename = saveFileDialog1.FileName;
                // The comparison is case-sensitive, so "route.KML" is saved as "route.KML.kml".
                if (Path.GetExtension(savefilename) != ".kml")
                {
                    savefilename = savefilename + ".kml";
                }
                // The file is laid out as header, document name, styles, placemarks and closing
                // tags; the name comes from the dialog's FileName without its extension.
                System.IO.File.WriteAllText(savefilename, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
                //导出与KML同名的Excel表格，包含距离列
                if (exportDistExcelChk.Checked)
                {
                    // The .xls file gets the same base name and is written while the distance
                    // column is still in the grid, so the exported table includes the distances.
                    ExportExcel(Path.ChangeExtension(savefilename, ".xls"), dgv);
                }
               
            }
            // The temporary column is removed and the completion message is shown even if the save
            // dialog was cancelled.
            button4.Enabled = true;
            dgv.Columns.RemoveAt(dgv.Columns.Count - 2);
            System.Windows.Forms.MessageBox.Show("已经生成");

        }

         /// <summary>
         /// 创建线条
         /// </summary>
        public void creatline(string savefilename)
        {

            // Only the start columns and the style settings are read here; the end columns, height
            // column and mode column are not used by this method.
            TablehasLonStart =Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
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
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            for (int g = 0; g < IconInnerTextColumns.Items.Count; g++)
            {
                if (IconInnerTextColumns.GetItemChecked(g))
                {
                    pointdescriptionarray.Add(g.ToString());
                }
            }
            //图片列数
            for (int k = 0; k < IconInnerImageColumns.Items.Count; k++)
            {
                if (IconInnerImageColumns.GetItemChecked(k))
                {
                    pointpicturearray.Add(k.ToString());
                }
            }
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            // cor collects the vertex text for the single LineString; b is its description.
            string cor = "", b;
            if (isreg != true)
            {
                b = advertisement;
            }
            else { b = ""; }

            // Rows from LonLatStartRow - 1 up to RowCount - 2 are read; a row whose longitude or
            // latitude is blank after trimming is skipped.
            for (int r = LonLatStartRow - 1; r < dataGridView1.RowCount - 1; r++)
            {
                if (dataGridView1[LongitudeColumn, r].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, r].Value.ToString().Trim() != "")
                {
                    // Each vertex is written as "lon,lat,height" followed by a line break, and
                    // every vertex uses the numeric up-down height; for example, with height 10 a
                    // row gives "113.2,23.1,10".
                    cor = cor + dataGridView1[LongitudeColumn, r].Value.ToString() + "," + dataGridView1[LatitudeColumn, r].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                }
            }
            // One style with id "ABC" is built from the colour buttons and the width up-downs, and
            // the placemark refers to it.
            linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            // The placemark name comes from saveFileDialog1.FileName, not from the savefilename
            // parameter, so it reflects the dialog's last value.
            kmldata = conplacemarkname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + condescriptiontxt + b + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + cor + lineplaceend;
            // As in button4_Click, ".kml" is appended unless the extension already matches
            // exactly.
            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            // The document name here is taken from the adjusted savefilename, while the placemark
            // name above comes from the dialog.
            System.IO.File.WriteAllText(savefilename, kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
        }
       
    }
}
