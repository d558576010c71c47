/*
 * Turns the rows of a grid loaded from a spreadsheet into KML text for points and lines.
 * createpointreturn walks the grid from a start row and returns style XML followed by point
 * placemarks. It takes names, description columns and style values from the columns picked in the
 * form's combo and checked-list boxes, or builds one shared style from the form's buttons and
 * spinners. createline2015627 builds line placemarks in up to three modes chosen by flags:
 * consecutive rows, a whole coordinate list in one cell, or a start and end pair on each row. It
 * then wraps styles and placemarks in a KML document and writes it to disk. Both methods keep
 * their working state in the form's fields and reset the buffers they use at the start of each
 * call.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using ExcelAccess;
using 读取EXCEL;
using 表格类型选择;

using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.XSSF.Model;
using 大奇地图10._0;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using EarthLib;
using System.ServiceModel;
using DZJW;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        public int TablehasLonStart;
        /// <summary>
        /// Holds the 1-based start row typed in textBox6, minus one. Both methods begin their loops
        /// at LonLatStartRow-1, so typing 3 gives LonLatStartRow 2 and the first row read is grid
        /// index 1.
        /// </summary>
        public int LonLatStartRow;
       

        /// <summary>
        /// These fields hold combo SelectedIndex values that are used directly as DataGridView
        /// column indices, so each combo must list the grid columns in grid order. An unselected
        /// combo gives -1, which the grid indexer rejects with ArgumentOutOfRangeException.
        /// </summary>
        public int LongitudeColumn;
        public int LatitudeColumn;
        public int NormalIconColor;
        public int NormalIconScal;
        public int HighlightIconColor;
        public int HighlightLabelColor;
        public int NormalIconHref;
        public int HighlightIconHref;
        public int NormalLabelScal;
        public int HighlightIconScale;
        public int NormalLabelColor;
        public int HighlightLabelScale;
        /// <summary>
        /// Grid column whose single cell holds a whole coordinate list for one line; it is used
        /// when isinsamexls is set.
        /// </summary>
        public int LonLatColumn;

        /// <summary>
        /// Only its FileName is read here, to become the KML Document name; the output path itself
        /// comes from the savepath argument.
        /// </summary>
        public SaveFileDialog saveFileDialog1;
        /// <summary>
        /// Disabled at the start of createline2015627, and that method does not enable it again.
        /// </summary>
        public System.Windows.Forms.Button button4;
        public System.Windows.Forms.DataGridView dataGridView1;
       
        /// <summary>
        /// Each style combo's SelectedIndex names the grid column that holds a per-row icon, label
        /// or line value. For the line values, choosing the item whose text is 无 makes
        /// createline2015627 use the matching fixed control instead.
        /// </summary>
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

        /// <summary>
        /// Fixed-value controls. Button BackColors become KML colours through ToHexColor, spinner
        /// Values become scales or heights, and the icon buttons' BackgroundImage.Tag string
        /// becomes the icon href. They feed the shared point style and the 无 fallbacks for lines.
        /// </summary>
        public System.Windows.Forms.Button NormalIcon;
        public System.Windows.Forms.NumericUpDown NormalIconScale;
        public System.Windows.Forms.NumericUpDown NormalLabelScale;
        public System.Windows.Forms.Button HiglightIcon;
        public System.Windows.Forms.NumericUpDown HiglightIconScal;
        public System.Windows.Forms.Button HiglightIconColorButton;
        public System.Windows.Forms.NumericUpDown HiglightLabelScal;
        public System.Windows.Forms.Button HiglightLabelColorbutton;

        /// <summary>
        /// Its Text is written verbatim into altitudeMode for consecutive-row lines, and it is the
        /// fallback mode for the other line modes.
        /// </summary>
        public System.Windows.Forms.ComboBox LineModecomboBox1;
        /// <summary>
        /// Its Value is the altitude of every vertex in consecutive-row mode and the fallback
        /// height in the other line modes.
        /// </summary>
        public System.Windows.Forms.NumericUpDown LineHightNumbericUpdown;
        public System.Windows.Forms.Button NormalIconColorButton8;
        public System.Windows.Forms.Button NormalLabelColorbutton8;
        public System.Windows.Forms.NumericUpDown HighlighLineScalnumericUpDown8;
        public System.Windows.Forms.Button HighLightLineColorbutton9;
        public System.Windows.Forms.NumericUpDown NormalLineScalnumericUpDown6;
        public System.Windows.Forms.Button NormalLineColorButton8;

      

        /// <summary>
        /// The indices of checked items in these lists are taken as grid column indices for
        /// picture, description and name content, stored as strings in the matching ArrayLists.
        /// </summary>
        public System.Windows.Forms.CheckedListBox IconInnerImageColumns;
        public System.Windows.Forms.CheckedListBox IconInnerTextColumns;
        public System.Windows.Forms.CheckedListBox IconNameColumns;
        public System.Windows.Forms.TextBox textBox6;
        public System.Windows.Forms.TextBox textBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox1;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox1;
        public System.Windows.Forms.CheckBox checkBox1;
        public System.Windows.Forms.ComboBox LatitudeColumncomboBox2;
        public System.Windows.Forms.ComboBox LongitudeColumncomboBox2;
        public System.Windows.Forms.CheckedListBox targetexcelname;
        /// <summary>
        /// Column whose non-blank cell marks a row as a link start when isconnectotherline is
        /// checked.
        /// </summary>
        public System.Windows.Forms.ComboBox targetexcelnamecomboBox1;
        public System.Windows.Forms.CheckBox isconnectotherline;
        /// <summary>
        /// Column indices for the coordinate-list cell, the per-row height and the per-row altitude
        /// mode; for height and mode, a Text of 无 selects the fixed control instead.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBox1LonLatarray;
        public System.Windows.Forms.ComboBox comboBoxLineHight;
        public System.Windows.Forms.ComboBox comboBox1LineMode;
        /// <summary>
        /// Coordinate format flags: when set, cell text is passed through dmf2d, PTKdmf2d or
        /// RTKdmf2d before output. The priority among these flags differs per line mode, as noted
        /// in each block.
        /// </summary>
        public System.Windows.Forms.CheckBox checkBox5DMS;
        public System.Windows.Forms.CheckBox PTKcheckBox5;
        public System.Windows.Forms.CheckBox RTKcheckBox5;

        /// <summary>
        /// Used when checkBoxXmlStyle is checked. These are the column indices of the style id and
        /// of three cells holding ready-made style XML (pair, normal, highlight) that is copied
        /// into the output.
        /// </summary>
        public System.Windows.Forms.ComboBox comboBoxPairStyletag;
        public System.Windows.Forms.ComboBox comboBoxNormalStyrl;
        public System.Windows.Forms.ComboBox comboBoxHightligtStyle;
        public System.Windows.Forms.ComboBox comboBoxPairStyle;
        public System.Windows.Forms.CheckBox checkBoxXmlStyle;

        /// <summary>
        /// Each list holds checked column indices as strings. They are cleared and refilled at the
        /// start of each build and parsed back with Convert.ToInt32 where used.
        /// </summary>
        public ArrayList pointnamearray = new ArrayList();//kml名称栏
        
        public ArrayList pointdescriptionarray = new ArrayList();//说明栏
        public ArrayList pointpicturearray = new ArrayList();//图片栏
        
        public ArrayList targetexcellist = new ArrayList();
        /// <summary>
        /// Start coordinates and trimmed tag of rows marked in the link column, filled during
        /// createpointreturn. That method clears the other lists at its start but adds to these
        /// without clearing them, so entries build up across calls.
        /// </summary>
        private ArrayList startlon = new ArrayList();
        private ArrayList startlat = new ArrayList();
        private ArrayList xlsnametag = new ArrayList();
        
        /// <summary>
        /// Style builder that is dereferenced for the shared point style and for every line style,
        /// so it must be non-null before those paths run.
        /// </summary>
        private 读取EXCEL.creatsimplepointarray cr;//获得点文银组合对象
        /// <summary>
        /// When true, every point uses one style with id ABC built from the fixed controls. When
        /// false, each point gets its own style ids, derived from its name, with values read from
        /// its row.
        /// </summary>
        public  bool IsShareIconMode = false;
        private bool sameicon = false;//都一样的图标读入
        /// <summary>
        /// Point fragments are joined in this order: conplacemarkname, name, condescriptiontxt,
        /// cadathead, picture and text HTML, cadatend, style id, yyyy, lon,lat, qjzbsj. cadatend
        /// closes the CDATA and the description and opens styleUrl with #, and qjzbsj fixes the
        /// altitude at 0.
        /// </summary>
        public const string cadathead = "<![CDATA[";
        public const string cadatend = " ]]></description><styleUrl>#";
        public const string yyyy = "</styleUrl><Point><coordinates>";
        public const string conplacemarkname = "<Placemark><name>";
        public const string condescriptiontxt = "</name><description>";
        public const string qjzbsj = ",0</coordinates></Point></Placemark>";
        /// <summary>
        /// Document header that ends inside an open name element, so the caller must append the
        /// name, &lt;/name&gt;, the body and &lt;/Document&gt;&lt;/kml&gt;.
        /// </summary>
        public const string kmlstartconname = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><kml xmlns=\"http://www.opengis.net/kml/2.2\" xmlns:gx=\"http://www.google.com/kml/ext/2.2\" xmlns:kml=\"http://www.opengis.net/kml/2.2\" xmlns:atom=\"http://www.w3.org/2005/Atom\"><Document><name>";
        public string plackname="";
        /// <summary>
        /// When false, the advertisement text is appended to point descriptions and seeds the line
        /// descriptions.
        /// </summary>
        public  bool isreg=false;//软件是否注册
        /// <summary>
        /// Gate for createline2015627: while it is false, the method shows a message and returns
        /// without writing anything.
        /// </summary>
        public  bool cantuse = false;
        /// <summary>
        /// Appended to descriptions when the software is unregistered; in point mode it is also
        /// appended when registered but checkBox1 is unchecked.
        /// </summary>
        public const string advertisement="软件作者：示例软件工作室，官方网站：http://www.sample-studio.example/  示例地理信息系统,QQ群：示例软件1（群号：100000001）（群号：100000002）（群号：100000003）";
        public bool isok = false;
        /// <summary>
        /// linecolcet collects line placemarks, linestyletxt collects the style XML written before
        /// them, and linestyleurl holds the current row's style id in coordinate-list mode.
        /// </summary>
        public string linecolcet = "";
        public string linestyletxt = "";
        public string linestyleurl = "";

        /// <summary>
        /// Grid column indices for line colour, scale, height and altitude mode, each taken from
        /// its combo's SelectedIndex.
        /// </summary>
        public int NormalLineColor;
        public int NormalLineScale;
        public int HighlightLineColor;
        public int HighlightLineScale;
        public int LineHight;
        public int LineHightMode;
        #region 数据库用的变量
        /// <summary>
        /// Selects paired normal and highlight styles per point instead of a single normal style.
        /// </summary>
        public bool isHightlightMode=false;
        /// <summary>
        /// Resolved per-row line values as text, taken from a grid cell or, when the combo reads 无,
        /// from the fallback control. They are overwritten for every row.
        /// </summary>
        public string NormalLineColord = "";
        public string NormalLineScaled = "";
        public string HighlightLineColord = "";
        public string HighlightLineScaled = "";
        public string LineHightd = "";
        public string LineHightModed = "";
        /// <summary>
        /// Working buffers for the point builder, reset at the start of createpointreturn.
        /// </summary>
        private string description = "aa";
        private string yyfg = "aa";
        /// <summary>
        /// LineString fragments are joined as desctiptionconid, style id, conattiduemode, mode,
        /// linemodend, coordinates, lineplaceend; tessellate is fixed at 1.
        /// </summary>
        public const string desctiptionconid = "</description><styleUrl>#";
        public const string conattiduemode="</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>";
        public const string linemodend = "</altitudeMode><coordinates>";
        public const string lineplaceend = "</coordinates></LineString></Placemark>";
        
        /// <summary>
        /// IconSyle collects point style XML and kmldata collects placemark XML. createpointreturn
        /// returns them joined, with styles first.
        /// </summary>
        private string IconSyle = "";
        private string kmldata = "";
        #endregion
        /// <summary>
        /// 创建点
        /// </summary>
        /// <returns></returns>
        public string createpointreturn()
        {
            isok = false;
            // Convert.ToInt32 throws FormatException on non-numeric box text before any list or
            // buffer is cleared.
            TablehasLonStart = System.Convert.ToInt32(textBox1.Text);
            LonLatStartRow = System.Convert.ToInt32(textBox6.Text)-1;
           
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;

            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;

            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;

            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;


            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
            


            // Lists and buffers are emptied so each call builds its output from scratch; startlon,
            // startlat and xlsnametag are not among them.
            this.pointnamearray.Clear();//钢管塔名称栏
            
            this.pointdescriptionarray.Clear();
            this.pointpicturearray.Clear();
            
            targetexcellist.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";
            // Records the index of each checked item, so a checked third entry adds "2".
            for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i) == true)
                {
                    this.pointnamearray.Add(i.ToString());
                }
            }

            for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i) == true)
                {
                    this.pointdescriptionarray.Add(i.ToString());
                }
            }
             
            for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i) == true)
                {
                    this.pointpicturearray.Add(i.ToString());
                }
            }
            
            for (int i = 0; i < this.targetexcelname.Items.Count; i++)
            {
                if (targetexcelname.GetItemChecked(i) == true)
                {
                    targetexcellist.Add(i.ToString());
                }
            }
            

            // Walks every grid row from LonLatStartRow-1 to RowCount-1. Rows whose longitude cell
            // is null add no point.
            for (int i =LonLatStartRow-1; i < this.dataGridView1.RowCount; i++)
            {
                // Link mode: a row with a non-blank value in the chosen link column records its
                // start coordinates and trimmed tag, whether or not the row also becomes a point.
                if (isconnectotherline.Checked == true)
                {
                    if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value != null)
                    {
                        if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                        {
                            startlon.Add(dataGridView1[LongitudeColumn, i].Value.ToString());
                            startlat.Add(dataGridView1[LatitudeColumn, i].Value.ToString());
                            this.xlsnametag.Add(dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim());
                        }

                    }
                }


                // A point is emitted only when the longitude cell is non-null and both trimmed
                // coordinate texts are non-empty. A row failing this adds no placemark and no
                // per-row style.
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {


                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {


                        // The result of creatpointname(i) becomes the placemark name and the base
                        // of this point's style ids.
                        plackname = creatpointname(i);
                        // Chooses the styleUrl target. For example, name 12 gives 12号塔 in
                        // highlight mode (the id passed to creatzdyiconfrom below) or 12号塔正常
                        // otherwise, matching the ids built for this row. Shared mode always uses
                        // ABC.
                        if (IsShareIconMode == false)
                        {
                            if (isHightlightMode)
                            {
                                yyfg = plackname + "号塔";
                            }
                            else
                            {
                                yyfg = plackname + "号塔正常";
                            }
                            
                            
                            
                        }
                        else
                        {
                            yyfg = "ABC";
                        }

                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;


                        // Each checked description column adds <hr>Header:Value</hr> for this row;
                        // for example, header Height with value 30 gives <hr>Height:30</hr>.
                        for (int k = 0; k < pointdescriptionarray.Count; k++)
                        {
                            description = description + "<hr>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() + ":" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                        }

                        // The advertisement follows a CRLF. It is added when unregistered, and
                        // when registered only if checkBox1 is unchecked.
                        if (isreg == false)
                        {
                            description = description + "\r\n" + advertisement;

                        }
                        else
                        {
                            if (checkBox1.Checked == false)
                            {
                                description = description + "\r\n" + advertisement;
                            }
                        }
                        // Picture HTML from creatpointinnerpicture comes before the text inside
                        // the CDATA block, followed by the style id.
                        kmldata = kmldata + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy;
                        // Coordinates are written as the raw cell text in lon,lat order with
                        // altitude 0 from qjzbsj; no DMS, PTK or RTK conversion happens for
                        // points.
                        kmldata = kmldata + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                        // Clearing the field here keeps this row's description out of the next
                        // placemark.
                        description = "";
                        // Per-point styles are appended to IconSyle, so two points with the same
                        // name produce two styles with the same id.
                        if (IsShareIconMode == false)
                        {
                            if (isHightlightMode)
                            {
                                // Highlight mode emits creatzdyiconfrom for the id the placemark
                                // references, plus a 号塔正常 style and a 号塔高亮 style. Each takes icon
                                // colour, scale and href and label colour and scale from this
                                // row's cells.
                                IconSyle = IconSyle + creatzdyiconfrom(plackname + "号塔") + creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, i].Value.ToString(), dataGridView1[NormalIconScal, i].Value.ToString(), dataGridView1[NormalIconHref, i].Value.ToString(), dataGridView1[NormalLabelColor, i].Value.ToString(), dataGridView1[NormalLabelScal, i].Value.ToString()) + creatzdyplacemarkstyle(plackname + "号塔高亮", dataGridView1[HighlightIconColor, i].Value.ToString(), dataGridView1[HighlightIconScale, i].Value.ToString(), dataGridView1[HighlightIconHref, i].Value.ToString(), dataGridView1[HighlightLabelColor, i].Value.ToString(), dataGridView1[HighlightLabelScale, i].Value.ToString());


                            }
                            else
                            {
                                // Normal-only mode emits one style per point, whose id equals the
                                // placemark's styleUrl target.
                                IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, i].Value.ToString(), dataGridView1[NormalIconScal, i].Value.ToString(), dataGridView1[NormalIconHref, i].Value.ToString(), dataGridView1[NormalLabelColor, i].Value.ToString(), dataGridView1[NormalLabelScal, i].Value.ToString());
                            
                            }
                        }
                    }
                }

                // Shared mode reassigns IconSyle rather than appending to it, so after the loop it
                // holds exactly one ABC style built from the fixed controls. This runs for every
                // row, and if the loop body never executes, IconSyle stays empty.
                if (IsShareIconMode == true)
                {
                    if (isHightlightMode)
                    {
                        // The highlight variant passes the normal and then the highlight icon
                        // colour, scale, href, label colour and label scale. The hrefs come from
                        // the icon buttons' BackgroundImage.Tag, which must be set.
                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                            
                    }
                    else
                    {
                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                            
                    }
                }
            }


           
            // The returned text has no KML header or Document wrapper, and the styles precede the
            // placemarks.
            return IconSyle + kmldata;
            
        }
        /// <summary>
        /// 颜色换算成十六进制
        /// </summary>
        /// <param name="color"></param>       
        /// <returns></returns>
        private string ToHexColor(Color color)
        {
            // Builds a KML aabbggrr colour: alpha is fixed at ff, then blue, green and red follow,
            // each zero-padded to two lowercase hex digits. For example, R 255, G 0, B 0 gives
            // ff0000ff, and R 10, G 20, B 30 gives ff1e140a.
            string A = Convert.ToString(255, 16);
            if (A.Length == 1) { A = "0" + A; }
            string R = Convert.ToString(color.R, 16);
            if (R.Length == 1) { R = "0" + R; }
            string G = Convert.ToString(color.G, 16);
            if (G.Length == 1) { G = "0" + G; }
            string B = Convert.ToString(color.B, 16);
            if (B.Length == 1) { B = "0" + B; }
            string strHexColor = A + B + G + R;
            return strHexColor;

        }

        /// <summary>
        /// Same layout, but alpha comes from a 0–100 opacity percentage using integer division. 50
        /// gives 255*50/100 = 127 = 7f, 0 gives 00 after padding, and 100 gives ff; values above
        /// 100 produce more than two alpha digits.
        /// </summary>
        private string ToHexColor(Color color,int opacitypercent)
        {
            string A = Convert.ToString((255 * opacitypercent/100), 16);//不透明度xx%
           
            if (A.Length == 1) { A = "0" + A; }
            string R = Convert.ToString(color.R, 16);
            if (R.Length == 1) { R = "0" + R; }
            string G = Convert.ToString(color.G, 16);
            if (G.Length == 1) { G = "0" + G; }
            string B = Convert.ToString(color.B, 16);
            if (B.Length == 1) { B = "0" + B; }
            string strHexColor = A + B + G + R;
            return strHexColor;

        }
       


        private void textBox20_TextChanged(object sender, EventArgs e)
        {

        }

        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }
        /// <summary>
        /// End coordinate columns for same-row mode, where each row draws one segment.
        /// </summary>
        public int endLongitudeColumn;
        public int endLatitudeColumn;

        /// <summary>
        /// Line-mode flags. Each one enables its own block in createline2015627 and they are
        /// checked independently, so several flags set at once append all their placemarks. With
        /// none set, the method writes a document with no lines.
        /// </summary>
        private bool isinsamexls = false;
        private bool isSameColumn = false;
        private bool isSameRow = false;
        //单一颜色的连接线20150627模式
        public void createline2015627(string savepath)
        {
            // While cantuse is false, the method returns here before touching any field or file.
            if (cantuse == false)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }

            // Disabled before parsing, so a FormatException from the text boxes below also leaves
            // it disabled.
            button4.Enabled = false;
            TablehasLonStart = System.Convert.ToInt32(textBox1.Text);
            LonLatStartRow = System.Convert.ToInt32(textBox6.Text)-1;
           
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
            endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex;
            endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;

            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;

            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;

            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;


            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
            
            // Line-specific column indices for height, coordinate list and altitude mode, read
            // from the combos' SelectedIndex.
            LineHight = comboBoxLineHight.SelectedIndex;
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;

            this.pointnamearray.Clear();//钢管塔名称栏
           
            this.pointdescriptionarray.Clear();
            this.pointpicturearray.Clear();
            // Buffers are cleared per call so that a second save does not repeat earlier lines.
            kmldata = "";//在当次里面要清空一次
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;//图标都一样
            for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i) == true)
                {
                    this.pointnamearray.Add(i.ToString());
                }
            }



            for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i) == true)
                {
                    this.pointdescriptionarray.Add(i.ToString());
                }
            }
             
            for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i) == true)
                {
                    this.pointpicturearray.Add(i.ToString());
                }
            }
             
             

            

            // This local description hides the field. The advertisement set here is overwritten by
            // per-row resets in the consecutive-row and same-row blocks; only the coordinate-list
            // block, which sets it again for each row, keeps it.
            string description = "";
            if (isreg == false)
            {
                description = description + advertisement;

            }
            // Consecutive-row mode joins each row i to row i+1, and all segments share the
            // lineshare style. The bound RowCount-2 stops at i = RowCount-3; for example, 10 rows
            // starting at index 1 give segments 1→2 through 7→8.
            if (isSameColumn)
            {
                for (int i = LonLatStartRow-1; i < this.dataGridView1.RowCount - 2; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // The segment is drawn when row i has a non-null longitude and row i+1 has
                        // non-blank coordinates; row i's own coordinates are not checked for
                        // blanks.
                        if (dataGridView1[LongitudeColumn, i+1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i+1].Value.ToString().Trim() != "")
                        {
                            description = "";
                            // The description columns are read from the start row i only.
                            for (int p = 0; p < pointdescriptionarray.Count; p++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[p])].HeaderCell.Value.ToString() + ":" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[p]), i].Value.ToString() + "</hr>";
                            }

                            // Format priority here is DMS, then PTK, then RTK, then raw text. The
                            // name is the start name, 到, then the end name, and both vertices use
                            // LineHightNumbericUpdown as altitude, written as lon,lat,alt pairs
                            // separated by a space.
                            if (this.checkBox5DMS.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() +
                                " " + dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            }
                            else if (this.PTKcheckBox5.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() +
                                " " + PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                              
                            }
                            else if (this.RTKcheckBox5.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() +
                                " " + RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                               
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() +
                                " " + dataGridView1[LongitudeColumn, i+1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i+1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                              
                            }

                            // Each segment replaces kmldata and is then appended to linecolcet.
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // Coordinate-list mode draws one line per row whose LonLatColumn cell is non-blank,
            // and that cell supplies the whole coordinate list.
            if (this.isinsamexls)
            {
                for (int i = LonLatStartRow-1; i < this.dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                        {
                            // Set again for each row: empty when registered, the advertisement
                            // otherwise, before the description columns are added.
                            description = isreg ? "" : advertisement;
                            for (int p = 0; p < pointdescriptionarray.Count; p++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[p])].HeaderCell.Value.ToString() + ":" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[p]), i].Value.ToString() + "</hr>";
                            }
                            // Each style value comes from the fixed control when its combo reads
                            // 无, otherwise from this row's cell in the chosen column. Colours
                            // taken from buttons go through ToHexColor.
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
                            if (comboBoxLineHight.Text == "无")
                            {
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
                            // Generated style mode builds one style per row with id linestyle+i
                            // (row 4 gives linestyle4) from the four resolved values through
                            // creatlinearraystyle.
                            if (checkBoxXmlStyle.Checked == false)
                            {
                                //linestyle
                                linestyleurl = "linestyle" + i.ToString();
                                linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                            }
                            else
                            {
                                // Spreadsheet XML mode takes the style id from a cell and copies
                                // each of the three style XML cells only once. Contains is a
                                // substring test, so text already present anywhere in
                                // linestyletxt, even inside a longer entry, is not added again.
                                linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                if (linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()) == false)
                                {
                                    linestyletxt = linestyletxt + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                }
                                if (linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()) == false)
                                {
                                    linestyletxt = linestyletxt + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                }
                                if (linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()) == false)
                                {
                                    linestyletxt = linestyletxt + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                }
                            }
                            // Here an unchecked DMS box writes the cell text as is, whatever the
                            // PTK and RTK boxes say. With DMS checked, the order is PTK, then RTK,
                            // then dmf2d.
                            if (this.checkBox5DMS.Checked == false)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            }
                            else if (this.PTKcheckBox5.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            else if (this.RTKcheckBox5.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }

                            // Height substitution turns every ,0 sequence in the assembled
                            // placemark into a comma plus LineHightd. For example, 116.1,39.9,0
                            // with height 30 becomes 116.1,39.9,30; the replace runs over the
                            // whole placemark text, including the name and description.
                            kmldata = kmldata.Replace(",0", "," + LineHightd);
                            linecolcet = linecolcet + kmldata;

                        }
                    }
                }
            }
            // Same-row mode draws one two-vertex line per row, from the start columns to the end
            // columns, with both vertices at height LineHightd.
            if (isSameRow)
            {
                for (int i =LonLatStartRow-1; i < this.dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // Only the start coordinates are checked for blanks; the end cells are
                        // read directly.
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            // Reset for each row, so the advertisement never appears in this mode.
                            description = "";
                            for (int p = 0; p < pointdescriptionarray.Count; p++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[p])].HeaderCell.Value.ToString() + ":" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[p]), i].Value.ToString() + "</hr>";
                            }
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
                            if (comboBoxLineHight.Text == "无")
                            {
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
                            //linestyle
                            linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                     
                            // The styleUrl below points at linestyle+i, the id of the style just
                            // appended for this row. The format is raw text when DMS is unchecked;
                            // otherwise the order is RTK, then PTK, then dmf2d.
                            if (this.checkBox5DMS.Checked == false)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd +
                                " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightd + lineplaceend;
                            }
                            else if (this.RTKcheckBox5.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd +
                                " " + RTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            else if (this.PTKcheckBox5.Checked == true)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd +
                                " " + PTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd +
                                " " + dmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            description = "";
                          
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }

            // Runs after all blocks. In consecutive-row mode, linestyletxt is assigned rather than
            // appended: it becomes the single lineshare style built from the fixed controls, which
            // discards any styles the other blocks built.
            if (isSameColumn)
            {
           linestyletxt= cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                
            }
            // The extension test is case-sensitive: a.kml stays as it is, a.KML becomes a.KML.kml,
            // and a name without an extension gains .kml.
            if (Path.GetExtension(savepath)!=".kml")
            {
                savepath=savepath+".kml";
            }
            // The Document name is the dialog's file name without extension rather than
            // savepath's. File.WriteAllText creates or overwrites the file, with styles written
            // before the line placemarks.
            System.IO.File.WriteAllText(savepath, (kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>"));
        }


    }
}
