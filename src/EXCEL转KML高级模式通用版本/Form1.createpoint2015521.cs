/*
 * Builds KML point placemarks from the rows of dataGridView1 and writes them twice: once packed
 * into a .kmz archive and once as a plain .kml file. createpoint2015521 reads its column choices
 * from the form's combo boxes and checked lists. It then walks the grid and appends each row that
 * has coordinates to two parallel strings: kmldata, whose picture part comes from
 * creatpointinnerpictureforkmz, and kmldata2, whose picture part comes from
 * creatpointinnerpicture. Meanwhile IconSyle collects the style definitions that the placemarks
 * refer to by id. When a category column is chosen, runs of rows sharing one category value are
 * wrapped in named folders. Most shared Form1 fields are reset at the start, but pointcolect and
 * pics are not, and pics is cleared only after the archive is saved.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Office.Interop.Excel;
using OxyPlot.WindowsForms;
using OxyPlot;
using OxyPlot.Series;
using System.Data.SQLite;
using System.Security.Cryptography;
using STROOP;
using ICSharpCode.SharpZipLib.Zip;
using MouseKeyboardLibrary;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Reflection;
using OpenExcel;
using System.Linq;
using System.Collections.Concurrent;
using Exif;

using NPOI.HSSF.UserModel;

using NPOI.SS.UserModel;

using NPOI.XSSF.UserModel;
using minevan;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

using NPOI.SS.Formula.Eval;

using ExcelDataReader;
using NPOI.SS.Formula.Functions;
using NPOI.SS.Formula.PTG;
using System.Security.Policy;
using NPOI.SS.Formula;



using System.Net.NetworkInformation;
using Ping = System.Net.NetworkInformation.Ping;
using System.Net.Http;
using NPOI.XSSF.Streaming.Values;

using System.Runtime.InteropServices.ComTypes;
using SQLiteHelperTestApp.SQLiteHelprTest.SQLite.Common;
using NPOI.OpenXmlFormats.Dml;
using NPOI.OpenXmlFormats.Dml.WordProcessing;
using GMap.NET.MapProviders;
using System.CodeDom;
using System.Management;
using System.Windows.Forms.Design;
using System.ServiceModel.Configuration;
using Ionic.Zip;
using GMap.NET.Internals;
using GMap.NET.WindowsForms.ToolTips;
using System.Xml.Serialization;

using XmlExplorer;
using MethodInvoker = System.Windows.Forms.MethodInvoker;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using SOLDAVIK.GIS.GlobalGPS;
using SOLDAVIK.GIS.WGS84转CGCS;
using SOLDAVIK.GIS.WGS84转CGCS2000;
using SOLDAVIK.GIS.基站大地坐标生成2014;
using SOLDAVIK.GIS.大奇地图控件;
using SOLDAVIK.GIS.智能SRTM区域提取;
using NPOI.HSSF.Record.Chart;
using EXCEL转KML7;
using SOLDAVIK.GIS.GlobalPostion;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using System.Reflection;
using System.Management;
using Microsoft.Win32;
using ACCESS连接类;
using OpenExcel.Properties;

using System.Net.Http;
using Microsoft.TeamFoundation.Common;
using Japanizer;
using System.Runtime.InteropServices.ComTypes;
using System.Data.SQLite;
using System.Data.Entity;
using System.Windows.Forms;

using System.Collections.Concurrent;

using OpenExcel.Properties;
using NPOI.SS.Formula.Eval;
using Gif.Components;
using NPOI.Util.Collections;
using NPOI.HPSF;
using MenuItem = System.Windows.Forms.MenuItem;
using NPOI.XWPF.UserModel;
using NPOI.SS.Util;
using LiteDB;
using Microsoft.VisualBasic.FileIO;


namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {


        /// <summary>
        /// Takes the output path as savefilename; a name not ending in ".kml" gets ".kml" appended
        /// before writing. It ends early, writing nothing, when the longitude or latitude combo
        /// shows "无". Otherwise it produces a .kmz beside a .kml of the same base name, both built
        /// from the same grid rows and style settings.
        /// </summary>
        public void createpoint2015521(String savefilename)
        {
            // Convert.ToInt32 throws FormatException if either text box holds non-numeric text.
            // textBox6 holds a 1-based row number, and the loops below subtract one more. For
            // example, textBox6 = "3" gives LonLatStartRow = 2, and scanning starts at grid row
            // index 1. So textBox6 must be at least 2, or index -1 is read.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;


            // Both coordinate columns are required. Each early exit re-enables button3 before
            // returning, so the button is usable again without any file being written.
            if (LongitudeColumncomboBox1.Text == "无")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
                return;
            }
            if (LatitudeColumncomboBox1.Text == "无")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return;
            }
            // Each SelectedIndex is used directly as a dataGridView1 column index below, so the
            // item order in these combos has to follow the grid's column order. An attribute whose
            // combo text is "无" never has its index used to read a cell.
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
            kindtag = comboBox1kindtag.SelectedIndex;
            // The lists, the accumulating strings and the style text are emptied so that rows from
            // an earlier run do not leak into this output. pointcolect is appended to later
            // without being cleared here.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            kmldata2 = "";
            IconSyle = "";
            plackname = "";

            // Only the item positions of checked entries are kept, as strings; later code turns
            // them back into column indexes with Convert.ToInt32. So each list's item k must stand
            // for grid column k.
            for (int k = 0; k < IconNameColumns.Items.Count; k++)
            {
                if (IconNameColumns.GetItemChecked(k))
                {
                    pointnamearray.Add(k.ToString());
                }
            }
            for (int globaltdk = 0; globaltdk < IconInnerTextColumns.Items.Count; globaltdk++)
            {
                if (IconInnerTextColumns.GetItemChecked(globaltdk))
                {
                    pointdescriptionarray.Add(globaltdk.ToString());

                }
            }
            for (int globaltdk = 0; globaltdk < IconInnerImageColumns.Items.Count; globaltdk++)
            {
                if (IconInnerImageColumns.GetItemChecked(globaltdk))
                {
                    pointpicturearray.Add(globaltdk.ToString());

                }
            }
            for (int globaltdk = 0; globaltdk < targetexcelname.Items.Count; globaltdk++)
            {
                if (targetexcelname.GetItemChecked(globaltdk))
                {
                    targetexcellist.Add(globaltdk.ToString());

                }
            }
            // Folder mode is chosen when a category column is set. Rows are grouped by comparing
            // each row's category value with the current group's value, so only consecutive rows
            // with equal values share a folder. A value that appears again after another value
            // starts a second folder with the same name.
            if (comboBox1kindtag.Text != "无")  //定义文件夹分类
            {
                // The first group's name is read from the first scanned row. That cell must be
                // non-null, or ToString throws.
                temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                string kmlfolders2 = "";
                // The upper bound stops before the grid's last row (RowCount - 1 is excluded),
                // while the flat branch below scans up to RowCount - 1 inclusive.
                for (int row = LonLatStartRow - 1; row < dataGridView1.RowCount - 1; row++)
                {
                    // Rows whose category matches the current group are turned into placemarks. A
                    // differing value goes to the else branch, which closes the folder and
                    // re-enters this row.
                    if (dataGridView1[kindtag, row].Value.ToString() == temp1)
                    {
                        // Only the longitude cell is checked for null. The latitude cell and every
                        // attribute cell read below with Value.ToString() must hold a value, or a
                        // NullReferenceException is thrown.
                        if (dataGridView1[LongitudeColumn, row].Value != null)  //DataGridView是这样调用单元格的值的
                        {
                            // Rows whose longitude or latitude is blank after trimming get no
                            // placemark, but in this branch they still reach the style code below.
                            if (dataGridView1[LongitudeColumn, row].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, row].Value.ToString().Trim() != "")
                            {
                                plackname = creatpointname(row);
                                // yyfg is the style id that the placemark refers to. In shared
                                // mode every placemark uses "ABC". Otherwise the id is built from
                                // name plus row index: with plackname "A" and row 5 it is "A5号塔"
                                // in highlight mode or "A5号塔正常" without it, matching the ids that
                                // IconSyle gets further down.
                                if (!IsShareIconMode)
                                {
                                    if (isHightlightMode)
                                    {
                                        yyfg = plackname + row.ToString() + "号塔";
                                    }
                                    else
                                    {
                                        yyfg = plackname + row.ToString() + "号塔正常";
                                    }

                                }
                                else
                                {
                                    yyfg = "ABC";
                                }
                                // Both output strings receive the same placemark opening; they
                                // differ only in which picture builder fills the body.
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                // Each checked description column adds one "<hr>header:value</hr>"
                                // piece. For example, header "高度" and cell "30" give
                                // "<hr>高度:30</hr>". The order follows the checked-list order, not
                                // the grid order of checking.
                                for (int cp = 0; cp < pointdescriptionarray.Count; cp++)
                                {
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[cp])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[cp]), row].Value.ToString() + "</hr>";
                                }
                                // The advertisement text is appended unless isreg is true and
                                // checkBox1 is checked; every other combination, including an
                                // unregistered run with checkBox1 checked, appends it.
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


                                //处理图片
                                if (checkBox5DMS.Checked)
                                {
                                    // Coordinates are written longitude first, then a comma, then
                                    // latitude. Conversion is chosen by the first checked box in
                                    // the order DMS, PTK, RTK, so with DMS checked the other two
                                    // are ignored. Each converter gets the raw cell text.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                }
                                else if (PTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                }
                                else if (RTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                }
                                else
                                {
                                    // With no conversion box checked, the cell text is copied as
                                    // is, without trimming, so surrounding spaces reach the
                                    // coordinates.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                                }
                            }
                            // description is emptied here, after both strings have used it, so the
                            // next row starts fresh. In this branch the style code that follows
                            // runs for every row whose longitude cell is non-null, including rows
                            // skipped above for blank coordinates.
                            description = "";
                            //处理顺序是这样，如果图标颜色是0，则获取normalicon的背景颜色作为默认的值
                            if (NormalIconColorcomboBox7.Text == "无") //默认取normaliconcolor为默认值，
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, row].Value.ToString().Trim() != "")
                                {
                                    // With checkBox5 checked, the cell is treated as a level
                                    // number and mapped through getColorFromLevelNumber. Otherwise
                                    // the cell text is used verbatim as the colour, untrimmed even
                                    // though the emptiness test trims it.
                                    if (checkBox5.Checked)
                                    {
                                        NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, row].Value.ToString());
                                    }
                                    else
                                    {
                                        NormalIconColord = dataGridView1[NormalIconColor, row].Value.ToString();
                                    }
                                }
                                else
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                            }
                            if (NormalIconScalcomboBox6.Text == "无")
                            {
                                NormalIconScald = NormalIconScale.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconScal, row].Value.ToString().Trim() != "")
                                {
                                    // With checkBox6 checked, the icon scale grows with the cell
                                    // value: default + cell / numericUpDown8 * numericUpDown6.
                                    // Division and multiplication bind before the addition. For
                                    // example, default 1, cell 50, numericUpDown8 100 and
                                    // numericUpDown6 2 give 1 + 0.5 * 2 = 2.
                                    if (checkBox6.Checked)
                                    {
                                        // decimal.Parse throws on non-numeric cell text. A zero in
                                        // numericUpDown8 makes the decimal division throw
                                        // DivideByZeroException.
                                        NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, row].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        // Without checkBox6 the cell's content is not used at all;
                                        // only its non-emptiness picked this branch, and the
                                        // default scale is written.
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                                else
                                {
                                    // In scaling mode an empty cell gives scale "0.0" rather than
                                    // the default value.
                                    if (checkBox6.Checked)  //没填写的话那就设置为0,这里没考虑normalscale小于0的情形！
                                    {
                                        NormalIconScald = "0.0";
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                            }
                            if (NormalIconHrefcomboBox5.Text == "无")
                            {
                                // The default icon link is the Tag of NormalIcon's background
                                // image. That image and its Tag must both be set, or ToString
                                // throws.
                                NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, row].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = dataGridView1[NormalIconHref, row].Value.ToString();
                                }
                                else
                                {
                                    NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (NormalLabelColorcomboBox1.Text == "无")
                            {
                                NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalLabelColor, row].Value.ToString().Trim() != "")
                                {
                                    NormalLabelColord = dataGridView1[NormalLabelColor, row].Value.ToString();
                                }
                                else
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                            }
                            if (NormalLabelScalcomboBox3.Text == "无")
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                            else
                            {
                                // With checkBox6 checked the label scale never comes from the
                                // cell: a filled cell gives the default value and an empty cell
                                // gives "0.0". Without checkBox6 the trimmed cell text is used, or
                                // the default when it is empty.
                                if (checkBox6.Checked)
                                {
                                    if (dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelScald = NormalLabelScale.Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelScald = "0.0"; //你如果把normalscale设置小于0的话处理不了这种可变部分，MagicNumber！
                                    }
                                }
                                else
                                {
                                    NormalLabelScald = dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, row].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                }
                            }
                            // The highlight colour, scale, icon and label settings use the plain
                            // cell-or-default rule, with no level mapping and no proportional
                            // scaling.
                            if (HighlightIconColorcomboBox9.Text == "无")
                            {
                                HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconColor, row].Value.ToString().Trim() != "")
                                {
                                    HighlightIconColord = dataGridView1[HighlightIconColor, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                            }
                            if (HighlightIconScalecomboBox8.Text == "无")
                            {
                                HighlightIconScaled = HiglightIconScal.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconScale, row].Value.ToString().Trim() != "")
                                {
                                    HighlightIconScaled = dataGridView1[HighlightIconScale, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();
                                }
                            }
                            if (HighlightIconHrefcomboBox4.Text == "无")
                            {
                                HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconHref, row].Value.ToString().Trim() != "")
                                {
                                    HighlightIconHrefd = dataGridView1[HighlightIconHref, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (HighlightLabelColorcomboBox11.Text == "无")
                            {
                                HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelColor, row].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelColord = dataGridView1[HighlightLabelColor, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                            }
                            if (HighlightLabelScalecomboBox10.Text == "无")
                            {
                                HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelScale, row].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelScaled = dataGridView1[HighlightLabelScale, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                }
                            }
                            // In shared-icon mode IconSyle is overwritten on each row with one
                            // style named "ABC", built only from the default controls; the per-row
                            // values resolved above are not used. Placemarks refer to "ABC" only
                            // when IsShareIconMode is set, a separate flag from this checkbox.
                            if (ShareIconCheckedBox.Checked)  //分享图标模式下，那么不用管name，直接设置一套样式，生成时调用即可
                            {
                                if (isHightlightMode)
                                {
                                    // creatpointarraystyle receives both the normal and the
                                    // highlight defaults, whereas creatzdyplacemarkstyle below
                                    // receives only the normal set.
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                            NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                            NormalLabelScale.Value.ToString());
                                }


                            }
                            else
                            {  //在这里升级drawpoint类型，增加高亮功能的存在，则在名称后添加高亮标识
                                // Without shared icons, each row appends its own styles, so
                                // IconSyle grows by one entry per row (three pieces each in
                                // highlight mode). The ids include the row index to keep rows with
                                // the same name apart.
                                if (isHightlightMode)
                                {
                                    // creatzdyiconfrom gets the bare id that placemarks use in
                                    // highlight mode. The two styles it is joined with carry the
                                    // suffixes "正常" and "高亮". For plackname "A" and row 5 the
                                    // pieces are "A5号塔", "A5号塔正常" and "A5号塔高亮".
                                    IconSyle = IconSyle + creatzdyiconfrom(plackname + row.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                }
                                else
                                {
                                    // Without highlight mode only the "正常" style is added; its id
                                    // equals the yyfg value the placemark carries.
                                    IconSyle += creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }

                        }
                    }
                    else///最特殊的情况考虑，对比上一行和这一列
                    {

                        // The category changed, so the placemarks gathered so far are closed into
                        // a folder named after the old category. The KMZ text goes into
                        // pointcolect and the plain text into kmlfolders2.
                        kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                        kmlfolders2 += "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                        // This row's category becomes the new group name, so the next folder is
                        // labelled with it.
                        temp1 = dataGridView1[kindtag, row].Value.ToString();
                        pointcolect.Append(kmldata);
                        // Setting kmldata to null works because string concatenation treats null
                        // as empty, so the next append starts a fresh folder body.
                        kmldata = null;
                        kmldata2 = "";
                        // The row is stepped back so that the loop's increment returns to this
                        // same row, which is then handled as the first member of the new group.
                        row--;

                    }

                }
                // The loop never closes the final group, so it is wrapped and appended here. With
                // no rows scanned at all, this still adds one folder, possibly empty.
                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                pointcolect.Append(kmldata);
                // The KMZ document is named after savefilename without its extension and is made
                // of the fixed header, all styles, then every folder from pointcolect.
                kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                // The plain document gathers the folders closed during the loop from kmlfolders2,
                // then adds the final group's folder built directly from kmldata2.
                kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + IconSyle + kmlfolders2 + "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>" + "</Document></kml>";

                // The comparison is case-sensitive, so "out.KML" becomes "out.KML.kml"; "out"
                // becomes "out.kml".
                if (Path.GetExtension(savefilename) != ".kml")
                {
                    savefilename += ".kml";
                }
                // The KMZ variant is written first to the .kml path, because the archive is built
                // from files on disk.
                File.WriteAllText(savefilename, kmldata3);

                // The KML file is added to pics, next to whatever pics already holds, and every
                // path in the list goes into the archive.
                pics.Add(savefilename);
                Ionic.Zip.ZipFile w = new Ionic.Zip.ZipFile();
                var z = pics.OfType<string>();
                // AddFiles puts every listed file under a "files" folder inside the archive,
                // whatever its directory on disk.
                w.AddFiles(z, "files");
                // The archive takes the same base name with a .kmz extension; for "out.kml" it is
                // "out.kmz".
                w.Save(Path.ChangeExtension(savefilename, ".kmz"));
                // The temporary KMZ-flavoured .kml is removed, then the same path is reused for
                // the plain variant.
                File.Delete(savefilename);

                File.WriteAllText(savefilename, kmldata2);
                // Emptying pics here stops this run's files from being packed into the next
                // archive.
                pics.Clear();
                z = pics.OfType<string>();



            }
            else
            {
                // Without a category column, every row from the start row through the last grid
                // row goes into one flat list, with no folders.
                for (int row = LonLatStartRow - 1; row < dataGridView1.RowCount; row++)
                {
                    // As in folder mode, only the longitude cell is checked for null; latitude and
                    // attribute cells must hold values.
                    if (dataGridView1[LongitudeColumn, row].Value != null)  //DataGridView是这样调用单元格的值的
                    {
                        if (dataGridView1[LongitudeColumn, row].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, row].Value.ToString().Trim() != "")
                        {
                            // Name, style id, description and coordinate handling are the same as
                            // in folder mode.
                            plackname = creatpointname(row);
                            if (!IsShareIconMode)
                            {
                                if (isHightlightMode)
                                {
                                    yyfg = plackname + row.ToString() + "号塔";
                                }
                                else
                                {
                                    yyfg = plackname + row.ToString() + "号塔正常";
                                }

                            }
                            else
                            {
                                yyfg = "ABC";
                            }
                            kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                            kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                            for (int cp = 0; cp < pointdescriptionarray.Count; cp++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[cp])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[cp]), row].Value.ToString() + "</hr>";
                            }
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

                            // The conversion priority is again DMS, then PTK, then RTK, then raw
                            // text.
                            if (checkBox5DMS.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) +description+ cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) +description+ cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                            }
                            else
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) +description+ cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                            }
                            // In this branch, the description reset and all style resolution sit
                            // inside the coordinate check, so a row with blank coordinates adds no
                            // style entry.
                            description = "";
                            //处理顺序是这样，如果图标颜色是0，则获取normalicon的背景颜色作为默认的值
                            if (NormalIconColorcomboBox7.Text == "无") //默认取normaliconcolor为默认值，
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, row].Value.ToString().Trim() != "")
                                {
                                    if (checkBox5.Checked)
                                    {
                                        NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, row].Value.ToString());
                                    }
                                    else
                                    {
                                        NormalIconColord = dataGridView1[NormalIconColor, row].Value.ToString();
                                    }
                                }
                                else
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                            }
                            // Same proportional scaling as in folder mode: default + cell /
                            // numericUpDown8 * numericUpDown6.
                            if (NormalIconScalcomboBox6.Text == "无")
                            {
                                NormalIconScald = NormalIconScale.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconScal, row].Value.ToString().Trim() != "")
                                {
                                    if (checkBox6.Checked)
                                    {
                                        // A zero in numericUpDown8 throws DivideByZeroException,
                                        // and non-numeric cell text makes decimal.Parse throw.
                                        NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, row].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                                else
                                {
                                    if (checkBox6.Checked)  //没填写的话那就设置为0,这里没考虑normalscale小于0的情形！
                                    {
                                        NormalIconScald = "0.0";
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                            }
                            if (NormalIconHrefcomboBox5.Text == "无")
                            {
                                NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, row].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = dataGridView1[NormalIconHref, row].Value.ToString();
                                }
                                else
                                {
                                    NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (NormalLabelColorcomboBox1.Text == "无")
                            {
                                NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalLabelColor, row].Value.ToString().Trim() != "")
                                {
                                    NormalLabelColord = dataGridView1[NormalLabelColor, row].Value.ToString();
                                }
                                else
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                            }
                            if (NormalLabelScalcomboBox3.Text == "无")
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                            else
                            {
                                // The label scale follows the same rule as in folder mode: with
                                // checkBox6 checked, a filled cell gives the default value and an
                                // empty cell gives "0.0".
                                if (checkBox6.Checked)
                                {
                                    if (dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelScald = NormalLabelScale.Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelScald = "0.0"; //你如果把normalscale设置小于0的话处理不了这种可变部分，MagicNumber！
                                    }
                                }
                                else
                                {
                                    NormalLabelScald = dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, row].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                }
                            }
                            if (HighlightIconColorcomboBox9.Text == "无")
                            {
                                HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconColor, row].Value.ToString().Trim() != "")
                                {
                                    HighlightIconColord = dataGridView1[HighlightIconColor, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                            }
                            if (HighlightIconScalecomboBox8.Text == "无")
                            {
                                HighlightIconScaled = HiglightIconScal.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconScale, row].Value.ToString().Trim() != "")
                                {
                                    HighlightIconScaled = dataGridView1[HighlightIconScale, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();
                                }
                            }
                            if (HighlightIconHrefcomboBox4.Text == "无")
                            {
                                HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconHref, row].Value.ToString().Trim() != "")
                                {
                                    HighlightIconHrefd = dataGridView1[HighlightIconHref, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (HighlightLabelColorcomboBox11.Text == "无")
                            {
                                HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelColor, row].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelColord = dataGridView1[HighlightLabelColor, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                            }
                            if (HighlightLabelScalecomboBox10.Text == "无")
                            {
                                HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelScale, row].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelScaled = dataGridView1[HighlightLabelScale, row].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                }
                            }
                            // Shared mode again replaces IconSyle with the single "ABC" style on
                            // each row, using only the default controls.
                            if (ShareIconCheckedBox.Checked)  //分享图标模式下，那么不用管name，直接设置一套样式，生成时调用即可
                            {
                                if (isHightlightMode)
                                {
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                            NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                            NormalLabelScale.Value.ToString());
                                }


                            }
                            else
                            {  //在这里升级drawpoint类型，增加高亮功能的存在，则在名称后添加高亮标识
                                // Per-row style ids again combine name and row index, so they stay
                                // unique across the flat list.
                                if (isHightlightMode)
                                {
                                    IconSyle = IconSyle + creatzdyiconfrom(plackname + row.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                }
                                else
                                {
                                    IconSyle += creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }

                        }
                    }
                }
                // Changing the filter only affects the next time the dialog is shown; the writes
                // below use savefilename.
                saveFileDialog1.Filter = "KML或KMZ文件|*.kml";

                // Here the document name comes from saveFileDialog1.FileName rather than from
                // savefilename, so the two can differ when a path is passed in without using the
                // dialog.
                kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata2 + "</Document></kml>";
                // The same case-sensitive extension check as in folder mode.
                if (Path.GetExtension(savefilename) != ".kml")
                {
                    savefilename += ".kml";
                }
                // In flat mode kmldata itself holds the finished KMZ document, which is written to
                // the .kml path so it can be zipped.
                File.WriteAllText(savefilename, kmldata);

                // As in folder mode, the KML file joins the paths already in pics, and every path
                // in the list is packed under "files" in the archive.
                pics.Add(savefilename);
                Ionic.Zip.ZipFile w = new Ionic.Zip.ZipFile();
                var z = pics.OfType<string>();
                w.AddFiles(z, "files");
                w.Save(Path.ChangeExtension(savefilename, ".kmz"));
                // The temporary file is deleted and the path is then reused for the plain document
                // that links to local pictures.
                File.Delete(savefilename);

                File.WriteAllText(savefilename, kmldata2);
                pics.Clear();
                // pics is emptied after saving so the next export starts with no leftover files.
                z = pics.OfType<string>();
            }
        }
#pragma warning restore CS1998
    }
}
