/*
 * Reads an Excel sheet into dataGridView1 and turns its rows into KML text: point placemarks with
 * icon styles, or line placemarks with line styles. openxlsbuttonclic loads the sheet, appends an
 * extra "无" column and fills every column selector with the grid headers in column order, so a
 * selector's index is also a grid column index. button3_Click (points) and createlinesegmentnew
 * (lines) copy those selected indices and the checked name, description and picture columns into
 * shared fields. They then walk the rows from the start row in textBox6 and join markup fragments
 * held in fields defined elsewhere. The result is written to a .kml file chosen through
 * saveFileDialog1, with all styles placed before the placemarks. Both builders need the sheet
 * loaded and the selectors filled first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using System.Data.SqlClient;
using System.Data;
using Microsoft.Win32;
using System.IO;
using OpenExcel;
using System.ServiceModel;

using System.ServiceModel.Description;
using Ionic.Zip;

using System.Management;
using 大地坐标解算基站扇区坐标生成2014._4._12;

using 大奇地图10._0;
using GMap.NET.MapProviders;
using GMap.NET.WindowsForms;
using GMap.NET;
using GMap.NET.WindowsForms.Markers;
using 智能SRTM区域提取;
using ACCESS连接类;
using XmlExplorer.Controls;
using Excel = Microsoft.Office.Interop.Excel;
using ExcelApp = Microsoft.Office.Interop.Excel.Application;
using 大奇地图10._0.API;
using System.Xml.Serialization;
namespace EXCEL转KML高级模式通用版本高尔夫
{
    public partial class Form1 : Form
    {
        public void openxlsbuttonclic(string xlsname)
        {
            // The list is emptied before the load so entries from an earlier file do not stay.
            listBox1.Items.Clear();
            openFileDialog1.Filter = "EXCEL文件|*.xls";
            // Binds the sheet to dataGridView1 as a DataTable; the next line adds a column named
            // "无" to that table, so the grid always has one more column than the sheet.
            GetDataFromExcelWithAppointSheetName(xlsname);
            (dataGridView1.DataSource as DataTable).Columns.Add("无");


            // Every selector is emptied before refilling; otherwise the headers of each newly
            // opened file would be appended after the old ones and the indices would no longer
            // match grid columns.
            NormalIconScalcomboBox6.Items.Clear();
            NormalIconColorcomboBox7.Items.Clear();
            NormalIconHrefcomboBox5.Items.Clear();
            NormalLabelColorcomboBox1.Items.Clear();
            NormalLabelScalcomboBox3.Items.Clear();
            NormalLineColorcomboBox13.Items.Clear();
            NormalLineColorcomboBox13.Items.Clear();
            NormalLineScalecomboBox12.Items.Clear();
            //**********************************//
            HighlightIconColorcomboBox9.Items.Clear();
            HighlightIconHrefcomboBox4.Items.Clear();
            HighlightIconScalecomboBox8.Items.Clear();
            HighlightLabelColorcomboBox11.Items.Clear();
            HighlightLabelScalecomboBox10.Items.Clear();
            HighlightLineColorcomboBox15.Items.Clear();
            //**********************************/
            HightlightLineScalecomboBox14.Items.Clear();


            // The polygon selectors are cleared and refilled like the others, but nothing in this
            // method picks a default for them.
            comboBox1PolygonName.Items.Clear();
            comboBox1PolygonDes.Items.Clear();
            comboBox2PolygonOuter.Items.Clear();
            comboBox3PolygonOutColor.Items.Clear();
            comboBox4PolygonAltitude.Items.Clear();
            comboBox5PolyonLineWidth.Items.Clear();
            comboBox6PolorFillColor.Items.Clear();

            // Coordinate selectors used by the point and line builders; comboBox1LonLatarray names
            // a column that holds a whole coordinate string per row.
            LatitudeColumncomboBox1.Items.Clear(); //纬度
            LongitudeColumncomboBox1.Items.Clear(); //经度
            comboBox1LonLatarray.Items.Clear(); //提取
            comboBoxLineHight.Items.Clear();
            comboBox1LineMode.Items.Clear(); //换行依据
            LatitudeColumncomboBox2.Items.Clear();
            LongitudeColumncomboBox2.Items.Clear();
            IconNameColumns.Items.Clear();
            IconInnerTextColumns.Items.Clear();
            IconInnerImageColumns.Items.Clear();
            ModelColumnscomboBox1.Items.Clear();
            targetexcelname.Items.Clear();

            // Selectors for radius, height, azimuth, half-power angle and tilt are refilled the
            // same way, with no default picked here.
            comboBox1半径.Items.Clear();
            comboBox2高度.Items.Clear();
            comboBox3方向角.Items.Clear();
            comboBox4半功率角.Items.Clear();
            comboBox5倾角.Items.Clear();
            // Adds each header to all selectors in the same order, so item i of any selector
            // stands for grid column i. button3_Click and createlinesegmentnew depend on this and
            // pass SelectedIndex straight to the grid indexer.
            for (int i = 0; i < dataGridView1.Columns.Count; i++)
            {
                // DatagridViewHeadText is not cleared in this method, so opening another file
                // appends its headers after those already stored.
                DatagridViewHeadText.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                //正常图标scale
                NormalIconScalcomboBox6.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());


                //正常图标颜色
                NormalIconColorcomboBox7.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                //正常图标url
                NormalIconHrefcomboBox5.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //正常文字颜色
                NormalLabelColorcomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                //正常文字大小
                NormalLabelScalcomboBox3.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                //正常线颜色
                NormalLineColorcomboBox13.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                //正常线宽度
                NormalLineScalecomboBox12.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //正常线的高度
                comboBoxLineHight.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                // The line-mode selector gets the same header list; createlinesegmentnew reads its
                // index as the column that holds each row's altitude mode.
                comboBox1LineMode.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //***************************************************************************************/
                //高亮图标颜色
                HighlightIconColorcomboBox9.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //高亮图标url
                HighlightIconHrefcomboBox4.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //高亮图标scale
                HighlightIconScalecomboBox8.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //高亮文字颜色 
                HighlightLabelColorcomboBox11.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //高亮文字scale 
                HighlightLabelScalecomboBox10.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                //高亮线颜色
                HighlightLineColorcomboBox15.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                //**********************************************************************************//

                //高亮线scale
                HightlightLineScalecomboBox14.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                // Latitude and longitude selectors for the start point of a line or for a single
                // point.
                LatitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                LongitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox1LonLatarray.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                // Second coordinate pair: in row-based line mode these give the end point of each
                // segment.
                LatitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                LongitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                // Checked-list boxes; the builders read which items are checked, not which item is
                // selected.
                IconNameColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                IconInnerTextColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                IconInnerImageColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                targetexcelname.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                // The model selector is filled here and later given the "无" default.
                ModelColumnscomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox1PolygonName.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox1PolygonDes.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox2PolygonOuter.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox3PolygonOutColor.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox4PolygonAltitude.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox5PolyonLineWidth.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox6PolorFillColor.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                comboBox1半径.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox2高度.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox3方向角.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox4半功率角.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                comboBox5倾角.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
            }
            //**************************************/经纬度
            LatitudeColumncomboBox1.SelectedIndex = (dataGridView1.Columns.Count - 1);
            // Count - 1 is the appended "无" column. With a 5-column sheet the grid has 6 columns,
            // so index 5 is selected and every style or coordinate selector starts on the added
            // column until the user picks a real one.
            LongitudeColumncomboBox1.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //***************普通图标*******************/
            //图标颜色
            NormalIconColorcomboBox7.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //图标url
            NormalIconHrefcomboBox5.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //图标Scale
            NormalIconScalcomboBox6.SelectedIndex = (dataGridView1.Columns.Count - 1);

            //正常文字颜色
            NormalLabelColorcomboBox1.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //正常文字大小
            NormalLabelScalcomboBox3.SelectedIndex = (dataGridView1.Columns.Count - 1);

            //*****************************高亮图标*************************************/
            //当选中时的颜色
            HighlightIconColorcomboBox9.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //高亮图标路径
            HighlightIconHrefcomboBox4.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //图标大小
            HighlightIconScalecomboBox8.SelectedIndex = (dataGridView1.Columns.Count - 1);

            //高亮文字颜色
            HighlightLabelColorcomboBox11.SelectedIndex = (dataGridView1.Columns.Count - 1);

            //高亮文字大小
            HighlightLabelScalecomboBox10.SelectedIndex = (dataGridView1.Columns.Count - 1);

            //正常线颜色
            NormalLineColorcomboBox13.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //正常线宽度
            NormalLineScalecomboBox12.SelectedIndex = (dataGridView1.Columns.Count - 1);

            //高亮线颜色
            HighlightLineColorcomboBox15.SelectedIndex = (dataGridView1.Columns.Count - 1);
            //高亮线宽度
            HightlightLineScalecomboBox14.SelectedIndex = (dataGridView1.Columns.Count - 1);

            // Only these selectors get the "无" default; the line-height, line-mode, second
            // coordinate and polygon selectors stay unselected (index -1).
            ModelColumnscomboBox1.SelectedIndex = (dataGridView1.Columns.Count - 1);
            // Set only after the grid and all selectors are filled.
            isXlsFileOpen = true;
        }
        /// <summary>
        /// Loads a sheet and adds the "无" column, as openxlsbuttonclic does, but leaves the
        /// selectors as they are, so they may still list headers from an earlier file.
        /// </summary>
        public void openxls(string filepath)
        {
            GetDataFromExcelWithAppointSheetName(filepath);
            //datasource绑定
            (dataGridView1.DataSource as DataTable).Columns.Add("无");
        }


        //打开特定sheet

        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            // Reloads from the file path in the filename field, using the position of the
            // double-clicked entry as the sheet index.
            GetDataFromExcelWithAppointSheetName(filename, listBox1.SelectedIndex);

        }


        #region 根据字段创建图标文件

        /// <summary>
        /// Builds a placemark name by joining, with no separator, the cell text of every checked
        /// name column in row hang. Columns are taken in checked-list order, so cells "A" and "12"
        /// give "A12"; with no columns checked the name is empty.
        /// </summary>
        public string creatpointname(int hang)
        {
            string name = "";
            for (int i = 0; i < pointnamearray.Count; i++)
            {
                // pointnamearray holds column indices as strings, so each is converted back to int
                // before indexing the grid.
                name += dataGridView1[Convert.ToInt32(pointnamearray[i]), hang].Value.ToString();
            }
            return name;
        }

        /// <summary>
        /// Same as the single-argument overload, but puts split before every part and then removes
        /// the first character. With split "-" and cells "A","12" the text "-A-12" becomes "A-12".
        /// Only one character is removed, so this gives a clean result only for a one-character
        /// split; with no name columns checked the text is empty and Remove(0, 1) throws.
        /// </summary>
        public string creatpointname(int hang, string split)
        {
            string name = "";
            for (int i = 0; i < pointnamearray.Count; i++)
            {
                name = name + split + dataGridView1[Convert.ToInt32(pointnamearray[i]), hang].Value.ToString();
            }

            return name.Remove(0, 1);
        }

        /// <summary>
        /// Wraps each checked description column's cell from row hang in &lt;hr&gt;…&lt;/hr&gt;,
        /// preceded by the cell at column i of row TablehasLonStart - 1 and a colon. The i here is
        /// the loop position in pointdescriptionarray, not the selected column index.
        /// </summary>
        public string creatdescriptiontxt(int hang)
        {
            string name = "";
            for (int i = 0; i < pointdescriptionarray.Count; i++)
            {
                name += "<hr>" + dataGridView1[i, TablehasLonStart - 1] + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), hang].Value.ToString() + "</hr>";
            }
            return name;
        }
        /// <summary>
        /// Puts each checked picture column's cell text between the imghead and imgend fragments,
        /// one after another in checked order; with nothing checked it returns an empty string.
        /// </summary>
        public string creatpointinnerpicture(int hang)
        {
            string innerpic = "";
            for (int i = 0; i < pointpicturearray.Count; i++)
            {
                innerpic = innerpic + imghead + dataGridView1[Convert.ToInt32(pointpicturearray[i]), hang].Value.ToString() + imgend;
            }
            return innerpic;

        }

        /// <summary>
        /// Builds a KML StyleMap whose normal pair points to #id正常 and whose highlight pair points
        /// to #id高亮. Those two Style ids must exist in the same document, which button3_Click
        /// ensures by calling creatzdyplacemarkstyle with the same suffixes right after this.
        /// </summary>
        public string creatzdyiconfrom(string id)
        {
            //<StyleMap id="红塔">


            //  <Pair>
            //     <key>normal</key>
            //    <styleUrl>#红塔正常</styleUrl>
            //  </Pair>


            // <Pair>
            //   <key>highlight</key>
            //    <styleUrl>#红塔高亮</styleUrl>
            //   </Pair>
            //</StyleMap>
            string zidingyi = "";

            // The opening fragment and the normal styleUrl prefix come from iconhead and
            // iconnormalhead; only the highlight half and the closing tags are written inline.
            zidingyi = iconhead + id + iconnormalhead + id + "正常</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#" + id + "高亮</styleUrl></Pair></StyleMap>";
            return zidingyi;

        }
        /// <summary>
        /// Builds one Style element from the icon colour, icon scale, icon href, label colour and
        /// label scale, in that argument order. Each value is inserted as text with no checking, so
        /// it must already be valid KML (for example an aabbggrr colour).
        /// </summary>
        public string creatzdyplacemarkstyle(string id, string iconcolor, string iconsize, string iconsrc, string icontxtcolor, string iconnamesize)
        {
            string zidingyi = "";
            zidingyi = "<Style id=\"" + id + concolor + iconcolor + "</color><scale>" + iconsize + coniconhref + iconsrc + connamecolor + icontxtcolor + "</color><scale>" + iconnamesize + conplacemarkend;
            return zidingyi;
        }
        /// <summary>
        /// Builds a Style that carries only an id and an icon url, placed between the yszj and ysw
        /// fragments.
        /// </summary>
        public string creaticonstyle(string id, string url)
        {
            string zidingyi = "";
            zidingyi = "<Style id=\"" + id + yszj + url + ysw;
            return zidingyi;

        }

        /// <summary>
        /// Builds a Style holding only a LineStyle with the given colour and width, like the sample
        /// in the comment below.
        /// </summary>
        public string creatzdylinestyle(string id, string linecolor, string linewidth)
        {
            string zidingyi = "";
            //               <Style id="C22">
            //    <LineStyle>
            //         <color>7fffaa55</color>
            //         <width>4</width>
            //    </LineStyle>
            //          </Style>
            zidingyi = zidingyi + "<Style id=\"" + id + lineconcolor + linecolor + lineconwidth + linewidth + linestyleend;

            return zidingyi;
        }
        #endregion


        #region  打点

        /// <summary>
        /// Builds the point KML. It copies the selector indices into fields, collects the checked
        /// columns and adds one placemark per row that has coordinates. Each row also gets its own
        /// styles unless shared-icon mode is on, and the file is written only if the save dialog is
        /// confirmed.
        /// </summary>
        public void button3_Click(object sender, EventArgs e)
        {
            // The button stays disabled while the document is built and is enabled again once the
            // dialog is closed.
            button3.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);//决定了从第几行开始是真正的数据表格内容
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1; //尤其容易出错，为了兼容数据与表格的序列问题
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//经度
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//纬度
            // Each style field holds a grid column index, so every row can carry its own colour,
            // scale and icon href.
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
            // The column lists and text buffers are fields, so they are reset here; otherwise a
            // second click would repeat the names, descriptions and placemarks from the previous
            // run.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";

            //提取文件名****************
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                // The position i is stored as a string; because item i is grid column i, this is
                // the column index creatpointname later converts back.
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            //提取说明*****************
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());
                }
            }
            //提取图片******************
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());
                }
            }
            //提取导出字段
            for (int i = 0; i < targetexcelname.Items.Count; i++)
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    targetexcellist.Add(i.ToString());
                }
            }
            // Rows start at LonLatStartRow - 1, which is textBox6 minus 2: entering 3 gives
            // LonLatStartRow 2 and a first grid row index of 1.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {
                // A row gets a placemark only if its longitude cell is not null and both
                // coordinate cells hold non-blank text after trimming.
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        plackname = creatpointname(i);

                        // yyfg is the style id the placemark refers to. In highlight mode it names
                        // the StyleMap (name+"号塔"); otherwise it names the normal Style directly
                        // (name+"号塔正常"). In shared mode every placemark refers to "ABC".
                        if (!IsShareIconMode)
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
                        else//共享图标
                        {
                            yyfg = "ABC";
                        }

                        // Points are appended with +=, so kmldata grows by one placemark per row
                        // that qualifies.
                        kmldata += conplacemarkname + plackname + condescriptiontxt;
                        for (int m = 0; m < pointdescriptionarray.Count; m++)
                        {
                            // Each checked description column adds "<hr>header:value</hr>", with
                            // the label taken from the grid column header and the value from the
                            // current row.
                            description = description + "<hr>" + dataGridView1.Columns[(Convert.ToInt32(pointdescriptionarray[m]))].HeaderCell.Value.ToString() + ":" + dataGridView1[(Convert.ToInt32(pointdescriptionarray[m])), i].Value.ToString() + "</hr>";
                        }
                        // The advertisement text is added unless isreg is true and checkBox1 is
                        // checked.
                        if (!isreg)
                        {
                            description = description + Environment.NewLine + advertisement;
                        }
                        else
                        {
                            if (!checkBox1.Checked)
                            {
                                description = description + Environment.NewLine + advertisement;
                            }
                        }

                        // One placemark: the picture markup, a <br> and the description go between
                        // cadathead and cadatend, followed by the style id and then the
                        // coordinates as "longitude,latitude" taken from the selected columns.
                        kmldata += cadathead + creatpointinnerpicture(i) + @"<br>" + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj; //厉害

                        // Cleared so the next row's description starts empty, since description is
                        // a field that each row appends to.
                        description = "";
                        if (!IsShareIconMode)
                        {
                            if (isHightlightMode)
                            {
                                // Highlight mode needs three pieces per row: the StyleMap and the
                                // normal and highlight Styles it points to, each filled from that
                                // row's colour, scale and href cells.
                                IconSyle += creatzdyiconfrom(plackname + "号塔")
                                + creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, i].Value.ToString(), dataGridView1[NormalIconScal, i].Value.ToString(), dataGridView1[NormalIconHref, i].Value.ToString(), dataGridView1[NormalLabelColor, i].Value.ToString(), dataGridView1[NormalLabelScal, i].Value.ToString())
                                + creatzdyplacemarkstyle(plackname + "号塔高亮", dataGridView1[HighlightIconColor, i].Value.ToString(), dataGridView1[HighlightIconScale, i].Value.ToString(), dataGridView1[HighlightIconHref, i].Value.ToString(), dataGridView1[HighlightLabelColor, i].Value.ToString(), dataGridView1[HighlightLabelScale, i].Value.ToString());

                            }
                            else
                            {
                                // Without highlight mode, only the normal Style is emitted,
                                // matching the "号塔正常" id set in yyfg above.
                                IconSyle += creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, i].Value.ToString(), dataGridView1[NormalIconScal, i].Value.ToString(), dataGridView1[NormalIconHref, i].Value.ToString(), dataGridView1[NormalLabelColor, i].Value.ToString(), dataGridView1[NormalLabelScal, i].Value.ToString());
                            }
                        }
                    }
                }

                // This runs once per row, outside the coordinate checks, and assigns rather than
                // appends. IconSyle therefore ends up holding one "ABC" style built from the
                // button colours, numeric scales and the icon images' Tag text.
                if (IsShareIconMode)
                {
                    if (isHightlightMode)
                    {

                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                    }
                    else
                    {
                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                    }
                }

            }

            // If the dialog is cancelled nothing is written and the built text is discarded.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {

                // The document name is the chosen file name without its extension. Styles come
                // before the placemarks that refer to them.
                kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                string abc = saveFileDialog1.FileName;
                // The comparison is case-sensitive, so "a.KML" becomes "a.KML.kml".
                if (Path.GetExtension(abc) != ".kml")
                {
                    abc += ".kml";

                }
                File.WriteAllText(abc, kmldata);
            }
            button3.Enabled = true;
        }
        #endregion
        #region 连线
        /// <summary>
        /// Builds the line KML. Up to three modes can add placemarks to linecolcet: consecutive
        /// rows (isSameColumn), one coordinate-string column per row (isinsamexls), and start and
        /// end columns in the same row (isSameRow). The styles are then built and the file is
        /// written through saveFileDialog1.
        /// </summary>
        public void createlinesegmentnew(string savefilename)
        {
            button4.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);//决定了从第几行开始是真正的数据表格内容
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1; //尤其容易出错，为了兼容数据与表格的序列问题
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//经度
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//纬度
            // The end point of each segment in row-based mode comes from the second pair of
            // coordinate selectors.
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
            LineHight = comboBoxLineHight.SelectedIndex;
            // LonLatColumn holds the column with a whole coordinate string per row, and
            // LineHightMode the column holding each row's altitudeMode text.
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            // Both buffers are reset; linecolcet collects the placemarks and linestyletxt collects
            // the styles.
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            //提取说明*****************
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());
                }
            }
            //提取图片******************
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());
                }
            }
            // This local shadows the description field, so the point builder's description is not
            // affected. It starts with the advertisement when isreg is false.
            var description = "";
            if (!isreg)
            {
                description += advertisement;
            }
            //普通模式
            if (isSameColumn)
            {
                #region Sameicone
                // Joins row i to row i+1, so the last i is RowCount - 3. With RowCount 10, the
                // final segment joins rows 7 and 8.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // The null check applies to row i, but the non-blank check applies to row
                        // i+1, the end point of the segment.
                        if (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                        {
                            string startname = creatpointname(i);
                            string endname = creatpointname(i + 1);
                            //不能仅仅有起始节点名称还需要有整体路径的名称

                            kmldata = conplacemarkname + startname + "到" + endname + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            // kmldata holds only the current segment; linecolcet keeps every
                            // segment built so far.
                            linecolcet += kmldata;
                        }
                    }
                }
                #endregion
            }
            //高级模式可以单独选取，以及多列
            if (isinsamexls)
            {
                #region IsSameicon
                // Each row is a complete line whose coordinates come from a single cell, so no
                // neighbouring row is needed.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                        {
                            for (int n = 0; n < pointdescriptionarray.Count; n++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[(Convert.ToInt32(pointdescriptionarray[n]))].HeaderCell.Value.ToString() + ":" + dataGridView1[(Convert.ToInt32(pointdescriptionarray[n])), i].Value.ToString() + "</hr>";
                            }
                            // Each row gets its own style id "linestyle"+row index, filled from
                            // that row's normal and highlight colour and width cells; the styleUrl
                            // on the next line uses the same id.
                            linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), dataGridView1[NormalLineColor, i].Value.ToString(), dataGridView1[NormalLineScale, i].Value.ToString(), dataGridView1[HighlightLineColor, i].Value.ToString(), dataGridView1[HighlightLineScale, i].Value.ToString());
                            // The altitude mode comes from the row's LineHightMode cell and the
                            // coordinate text is copied as-is from LonLatColumn.
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + dataGridView1[LineHightMode, i].Value.ToString() + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            linecolcet += kmldata;

                        }
                    }
                    // Reset after every row, whether or not a line was emitted, so descriptions do
                    // not carry over from one row to the next.
                    description = "";

                }

                #endregion
            }
                #region IsSameRow
                // This mode runs independently of the two above. Each row joins its start columns
                // to its end columns, both at the height from LineHightNumbericUpdown.
                if (isSameRow)
                {
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                //不能仅仅有起始节点名称还需要有整体路径的名称

                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                                linecolcet += kmldata;
                            }
                        }
                    }
                }
                #endregion
                // This assigns rather than appends, so when either shared mode is on, the single
                // "lineshare" style replaces any per-row styles built above.
                if (isSameColumn || isSameRow)
                {
                    // The colours come from the buttons' BackColor through ToHexColor and the
                    // widths from the numeric controls, so all shared lines look the same.
                    linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                }

                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string abc = saveFileDialog1.FileName;
                    if (Path.GetExtension(abc) != ".kml")
                    {
                        abc += ".kml";
                    }
                    // Styles are written before the line placemarks, between the same document
                    // header and closing tags that the point builder uses.
                    File.WriteAllText(abc, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
                }
                // Enabled again whether or not a file was saved.
                button4.Enabled = true;

        }
        #endregion

    }
}
