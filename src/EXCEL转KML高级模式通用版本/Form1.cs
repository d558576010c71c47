/*
 * Builds KML text for point placemarks, and the style definitions they refer to, from the rows of
 * dataGridView1. createPointStyleAndData20151021 first copies combo box, check box and text box
 * settings into form fields and clears the per-run lists and strings. It then walks the rows once
 * to add up the whole path length in starttoenddistance, and walks them a second time to emit each
 * placemark and work out its style values. With a category column chosen, runs of consecutive
 * equal category values become Folder elements; otherwise placemarks are emitted flat, each with
 * optional distance text. It returns IconSyle followed by the placemark text, or null when the run
 * is blocked.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using MouseKeyboardLibrary;
using Microsoft.Office.Interop;
using ImageGlass;
using System.Security.Cryptography;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Checksums;
using GMap.NET.WindowsForms.Markers;
using GMap.NET.WindowsForms;
using GMap.NET;
using GMap.NET.MapProviders;
using ICSharpCode.SharpZipLib.GZip;
using ICSharpCode.SharpZipLib.Tar;
using ICSharpCode.SharpZipLib.BZip2;
using ICSharpCode.SharpZipLib.Core;
using GMap.NET.WindowsForms.ToolTips;
using OpenExcel;
using Exif;
using DXJ.Teresa.GIS;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
    /// <summary>
    /// picwidth and picheight are handed unchanged to creatpointinnerpictureforkmz for every
    /// emitted placemark. The method returns null in three cases: cantuse is set, the longitude
    /// combo box shows "无", or the latitude combo box shows "无". In every other case it returns
    /// style text followed by placemark text. It reads and overwrites many form fields, so calls
    /// are expected to happen one at a time from the UI thread.
    /// </summary>
    public string createPointStyleAndData20151021(int picwidth, int picheight)
        {
            // When cantuse is set, the method shows the registration notice and returns null
            // before it reads any control or touches any field. Callers must therefore handle a
            // null result and not assume that any state was reset.
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
                return null;
            }
            else
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, so both text boxes
                // must hold integers before this runs. LonLatStartRow is one less than the number
                // typed in textBox6, and every row loop below subtracts 1 again. Worked example:
                // typing 3 gives LonLatStartRow 2, so the loops start at grid row index 1.
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
                // The literal "无" is how a combo box says "no column chosen". Both coordinate
                // columns are required, so either one set to "无" stops the run. button3 is
                // re-enabled before returning null so that the user can fix the choice and start
                // again.
                if (LongitudeColumncomboBox1.Text == "无")
                {
                    MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                    button3.Enabled = true;
                    return null;
                }
                else if (LatitudeColumncomboBox1.Text == "无")
                {
                    button3.Enabled=true;
                    MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                    return null;
                }
                else
                {
#region 设置初始值

                    //这里加一些属性
                    LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                    // Each SelectedIndex is used later as a dataGridView1 column index, so item i
                    // of every one of these combo boxes must stand for grid column i. The Text ==
                    // "无" checks further down guard the places where a column is read. Other
                    // values are taken as they are, so a combo box with nothing selected gives -1
                    // as the column index.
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
                    // kindtag is the column whose value groups placemarks into folders. It is only
                    // used when comboBox1kindtag does not show "无".
                    kindtag = comboBox1kindtag.SelectedIndex;
                    // The lists and strings are emptied here because everything below appends to
                    // them with Add or +=. Without this step, a second run would repeat the first
                    // run's columns and placemarks. pics, pointcolect and starttoenddistance are
                    // not reset in this method.
                    pointnamearray.Clear();
                    pointdescriptionarray.Clear();
                    pointpicturearray.Clear();
                    targetexcellist.Clear();
                    htmltablelist.Clear();
                    description = "";
                    yyfg = "";
                    kmldata = "";
                    kmldata2 = "";
                    IconSyle = "";
                    plackname = "";

#endregion


#region 测试一下与编辑部分分不相干的参数，如果出错会后面没法运行，当然编辑了会后面就没法看了。

                    // The index of each checked item is stored as a string and turned back into a
                    // column index with Convert.ToInt32 when it is used. Checked items in
                    // IconNameColumns feed pointnamearray, IconInnerTextColumns feeds the
                    // description columns, and IconInnerImageColumns feeds pointpicturearray.
                    for (int i = 0; i < IconNameColumns.Items.Count; i++)
                    {
                        if (IconNameColumns.GetItemChecked(i))
                        {
                            pointnamearray.Add(i.ToString());

                        }
                    }


                    for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
                    {
                        if (IconInnerTextColumns.GetItemChecked(i))
                        {
                            pointdescriptionarray.Add(i.ToString());

                        }
                    }

                    for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
                    {
                        if (IconInnerImageColumns.GetItemChecked(i))
                        {
                            pointpicturearray.Add(i.ToString());

                        }
                    }

                   //处理需要引用为附表表格中的数据
                    for (int i = 0; (i < checkedListBoxTable.Items.Count); i++)
                    {

                        if (checkedListBoxTable.GetItemChecked(i))
                        {
                            // Columns checked here are read once per emitted row, and each cell's
                            // text is passed through Excel2Html and appended to that placemark's
                            // description.
                            htmltablelist.Add(i.ToString());
                        }

                    }

                    // The target workbook choices are collected in the same way, as strings of
                    // item indexes, into targetexcellist.
                    for (int i = 0; (i < targetexcelname.Items.Count); i++)
                    {

                        if (targetexcelname.GetItemChecked(i))
                        {
                            targetexcellist.Add(i.ToString());
                        }

                    }

#endregion
                    //开始计算正式的数据,如何计算类数据，以及是否为所有数据类型

                    distanceList.Clear();
                    // This is the first pass. It only adds segment lengths into
                    // starttoenddistance, and it has to finish before the placemark pass, because
                    // the flat branch prints "distance to end" as starttoenddistance minus the
                    // distance already covered.
                    linedistance = 0.0d;

                    // The loop covers grid rows from LonLatStartRow-1 to the last row. Only a null
                    // longitude cell is skipped at this level. Blank cells are filtered by the
                    // next check.
                    for (int i2 = (LonLatStartRow-1); i2 < dataGridView1.RowCount; i2++)
                    {

                        if (dataGridView1[LongitudeColumn, i2].Value != null)
                        {
                            // Both coordinates are compared after trimming, so a cell that holds
                            // only spaces counts as empty and adds no segment.
                            if ((dataGridView1[LongitudeColumn, i2].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i2].Value.ToString().Trim() != ""))
                            {

                                // The four branches differ only in how a cell is turned into a
                                // number. checkBox5DMS uses dmf2d, PTKcheckBox5 uses PTKdmf2d,
                                // RTKcheckBox5 uses RTKdmf2d, and the last branch parses the raw
                                // text. The first checked box in that order wins, and the
                                // placemark pass checks them in the same order, so both passes
                                // convert coordinates the same way.
                                if (checkBox5DMS.Checked)
                                {
                                    // The row-count test comes first, and && stops early, so the
                                    // row i2+1 is only indexed when it exists. A segment is
                                    // measured only when the next row also has both coordinates. A
                                    // row with a blank coordinate therefore breaks the chain, and
                                    // no length is counted across it.
                                    if ((i2 < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != ""))
                                    {
                                        //临时添加计算里程的代码,开始

                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString())));
                                        // GetDistance takes latitude first and then longitude for
                                        // each of the two points, which is the reverse of the
                                        // longitude,latitude order written into the KML
                                        // coordinates. Each measured segment is added to
                                        // starttoenddistance. The flat branch later labels these
                                        // values in metres.
                                        starttoenddistance += linedistance;

                                        //临时添加计算里程的代码,结束


                                    }
                                   
                                }
                                else if (PTKcheckBox5.Checked)
                                {
                                    if ((i2 < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != ""))
                                    {
                                        //临时添加计算里程的代码,开始

                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString())));
                                        starttoenddistance += linedistance;

                                        //临时添加计算里程的代码,结束


                                    }
                                }
                                else if (RTKcheckBox5.Checked)
                                {
                                    // This does the same segment measurement, but the cells go
                                    // through RTKdmf2d.
                                    if ((i2 < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != ""))
                                    {
                                        //临时添加计算里程的代码,开始

                                        linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString())));
                                        starttoenddistance += linedistance;

                                        //临时添加计算里程的代码,结束


                                    }
                                }
                                else
                                {
                                    if ((i2 < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != ""))
                                    {
                                        //临时添加计算里程的代码,开始

                                        linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i2].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i2].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString()));
                                        starttoenddistance += linedistance;

                                        //临时添加计算里程的代码,结束


                                    }
                                }
                                            }
                        }
                    }
                    // distanceList is emptied again, so during the placemark pass it holds only
                    // the segments added by the flat branch, in row order. Its count is what the
                    // running "distance from start" sum depends on.
                    distanceList.Clear();
                    linedistance = 0.0d;

                    // A category column other than "无" selects the grouped branch, which wraps
                    // consecutive rows with the same kindtag value in one Folder. The else branch,
                    // further down, emits placemarks without folders and with distance text.
                    if (comboBox1kindtag.Text != "无")
                    {
                        // The first group key is read from grid row index 1, whatever start row
                        // was typed. The folder name for the first run of rows comes from that
                        // cell.
                        temp1 = dataGridView1[kindtag, 1].Value.ToString();
                        // This loop stops before the last grid row, while the flat branch's loop
                        // includes it.
                        for (int i3 = (LonLatStartRow - 1); i3 < dataGridView1.RowCount - 1; i3++)
                        {
                            // Keys are compared as untrimmed text, so "A" and "A " count as
                            // different groups. Rows that match the current key are appended to
                            // kmldata. A new key goes to the else branch, which closes the current
                            // folder first.
                            if (dataGridView1[kindtag, i3].Value.ToString() == temp1)
                            {
                                if (dataGridView1[LongitudeColumn, i3].Value != null)
                                {


                                    // Only rows with both coordinates get a placemark. The style
                                    // block after this if still runs for any row whose longitude
                                    // cell is not null, even when the coordinates are blank.
                                    if ((dataGridView1[LongitudeColumn, i3].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i3].Value.ToString().Trim() != ""))
                                    {
                                        plackname = creatpointname(i3);

                                        // yyfg receives the same id that the style block gives to
                                        // this row's style, so the placemark and its style match.
                                        // Worked example: plackname "P" at row 5 gives "P5号塔" in
                                        // highlight mode and "P5号塔正常" otherwise. In shared-icon
                                        // mode it gives "ABC", and in XML style mode it takes the
                                        // cell from the comboBoxPairStyletag column. The choice
                                        // follows IsShareIconMode here, but
                                        // ShareIconCheckedBox.Checked decides the style block.
                                        if (!IsShareIconMode)
                                        {
                                            if (isHightlightMode)
                                            {
                                                if (checkBoxXmlStyle.Checked)
                                                {
                                                    yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i3].Value.ToString();
                                                }
                                                else
                                                {
                                                    yyfg = plackname + i3.ToString() + "号塔";
                                                }
                                            }
                                            else
                                            {
                                                yyfg = plackname + i3.ToString() + "号塔正常";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = "ABC";
                                        }


                                        // kmldata and kmldata2 receive the same prefix. They
                                        // differ only in the picture part: kmldata uses
                                        // creatpointinnerpictureforkmz with picwidth and
                                        // picheight, and kmldata2 uses creatpointinnerpicture.
                                        kmldata += conplacemarkname + plackname + condescriptiontxt;
                                        kmldata2 += conplacemarkname + plackname + condescriptiontxt;

                                        //处理 HTML部分


                                        for (int j = 0; j < pointdescriptionarray.Count; j++)
                                        {
                                            // In this branch every checked description column adds
                                            // "<hr>" + header + ":" + value + "</hr>". Worked
                                            // example: a column headed Height holding 30 adds
                                            // "<hr>Height:30</hr>". With no columns checked,
                                            // description stays empty until the table and
                                            // advertisement steps below.
                                            description = description + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i3].Value.ToString() + "</hr>";

                                        }

                                        //处理HTML数据集中部分
                                        for (int i = 0; i < htmltablelist.Count; i++)
                                        {
                                            // Each checked table column's cell text goes through
                                            // Excel2Html, and the result is appended after the
                                            // header/value lines, in the order the columns were
                                            // checked.
                                            description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[i]), i3].Value.ToString());
                                        }




                                        // Unregistered runs always get the advertisement appended.
                                        // Registered runs get it unless checkBox1 is checked.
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

                                        //处理HTML部分结束



                                        if (checkBox5DMS.Checked)
                                        {
                                            // Coordinates are written longitude first, then a
                                            // comma, then latitude, which is the order KML uses.
                                            // They use the same conversion as the first pass, so
                                            // the printed points and the measured path come from
                                            // the same numbers.
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                        }
                                        else if (PTKcheckBox5.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;

                                        }
                                        else if (RTKcheckBox5.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;

                                        }
                                        else
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i3].Value.ToString() + "," + dataGridView1[LatitudeColumn, i3].Value.ToString() + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i3].Value.ToString() + "," + dataGridView1[LatitudeColumn, i3].Value.ToString() + qjzbsj;

                                        }
                                    }

                                    // description is cleared for each row that has a non-null
                                    // longitude. Because each placemark's description is built
                                    // with +=, leaving this out would carry the previous row's
                                    // text into the next placemark.
                                    description = "";

                                    //设置PlackMark的图标风格部分
                                    if (NormalIconColorcomboBox7.Text == "无")
                                    {
                                        // Every style value below follows the same rule. If the
                                        // combo box shows "无", the default comes from a control (a
                                        // button's BackColor through ToHexColor, or a
                                        // NumericUpDown value). Otherwise the value comes from
                                        // this row's cell, and a blank cell falls back to the
                                        // control default.
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconColor, i3].Value.ToString().Trim() != "")
                                        {
                                            // With checkBox5 checked, the cell is passed to
                                            // getColorFromLevelNumber instead of being used as a
                                            // colour directly. Only the normal icon colour gets
                                            // this treatment.
                                            if (checkBox5.Checked)
                                            {
                                                NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i3].Value.ToString());

                                            }
                                            else
                                            {
                                                NormalIconColord = dataGridView1[NormalIconColor, i3].Value.ToString();
                                            }

                                        }
                                        else
                                        {
                                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                        }
                                    }

                                    // The icon scale is kept as a string because it is
                                    // concatenated straight into style text. NumericUpDown.Value
                                    // is a decimal, so its ToString follows the current culture's
                                    // decimal separator.
                                    if (NormalIconScalcomboBox6.Text == "无")
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconScal, i3].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox6.Checked)
                                            {
                                                // With checkBox6 checked, the cell is read as a
                                                // decimal and scaled proportionally: base + cell /
                                                // numericUpDown8 * numericUpDown6. Division and
                                                // multiplication run left to right before the
                                                // addition. Worked example: base 1.0, cell 50,
                                                // numericUpDown8 100 and numericUpDown6 2 give 1.0 +
                                                // 50/100*2 = 2.0. numericUpDown8 at zero makes the
                                                // decimal division throw DivideByZeroException.
                                                NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i3].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                            }
                                            else
                                            {
                                                NormalIconScald = dataGridView1[NormalIconScal, i3].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // In proportional mode a blank cell gives "0.0"
                                            // instead of the default scale. Without proportional
                                            // mode it gives NormalIconScale's value.
                                            if (checkBox6.Checked)
                                            {
                                                NormalIconScald = "0.0";
                                            }
                                            else
                                            {
                                                NormalIconScald = NormalIconScale.Value.ToString();
                                            }
                                        }
                                    }

                                    // The icon image path is kept in the image's Tag, and only its
                                    // file name goes into the style. Worked example:
                                    // "icons\\red.png" becomes "red.png". The full path is kept in
                                    // pics.
                                    if (NormalIconHrefcomboBox5.Text == "无")
                                    {
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        // pics collects each distinct icon path once, checked with
                                        // Contains before Add, so a path used by many rows appears
                                        // in the list a single time. This method adds to pics but
                                        // never clears it.
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                        }
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconHref, i3].Value.ToString().Trim() != "")
                                        {
                                            NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i3].Value.ToString());
                                            if (!pics.Contains(dataGridView1[NormalIconHref, i3].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[NormalIconHref, i3].Value.ToString());

                                            }
                                        }
                                        else
                                        {
                                            NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                            }
                                        }
                                    }

                                    //设置PlackMark的标签图例部分

                                    if (NormalLabelColorcomboBox1.Text == "无")
                                    {
                                        // Label colours have no level mapping. A non-blank cell is
                                        // used as it stands.
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalLabelColor, i3].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelColord = dataGridView1[NormalLabelColor, i3].Value.ToString();
                                        }
                                        else
                                        {
                                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                        }
                                    }

                                    // The label scale has its own fallback when the combo box is
                                    // set.
                                    if (NormalLabelScalcomboBox3.Text == "无")
                                    {
                                        NormalLabelScald = NormalLabelScale.Value.ToString();
                                    }
                                    else
                                    {
                                        // With checkBox6 checked, the label scale cell acts only
                                        // as an on/off flag. A non-blank cell gives the default
                                        // NormalLabelScale and a blank one gives "0.0". The cell's
                                        // number is not used.
                                        if (checkBox6.Checked)
                                        {
                                            if (dataGridView1[NormalLabelScal, i3].Value.ToString().Trim() != "")
                                            {
                                                NormalLabelScald = NormalLabelScale.Value.ToString();
                                            }
                                            else
                                            {
                                                NormalLabelScald = "0.0";
                                            }
                                        }
                                        else
                                        {
                                            // Without proportional mode, the trimmed cell text is
                                            // used when present, otherwise NormalLabelScale.
                                            NormalLabelScald = dataGridView1[NormalLabelScal, i3].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i3].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                        }


                                    }



                                    // Highlight colours and scales use the plain cell-or-default
                                    // rule, with no level mapping and no proportional scaling.
                                    if (HighlightIconColorcomboBox9.Text == "无")
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconColor, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconColord = dataGridView1[HighlightIconColor, i3].Value.ToString();

                                        }
                                        else
                                        {
                                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                        }
                                    }

                                    // The highlight icon scale comes from HiglightIconScal when
                                    // "无" is chosen or the cell is blank.
                                    if (HighlightIconScalecomboBox8.Text == "无")
                                    {
                                        HighlightIconScaled = HiglightIconScal.Value.ToString();
                                    }
                                    else
                                    {

                                        if (dataGridView1[HighlightIconScale, i3].Value.ToString().Trim() != "")
                                        {

                                            HighlightIconScaled = dataGridView1[HighlightIconScale, i3].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconScaled = HiglightIconScal.Value.ToString();
                                        }
                                    }

                                    // The highlight icon path is handled like the normal one: the
                                    // file name goes into HighlightIconHrefd and the full path
                                    // goes into pics once.
                                    if (HighlightIconHrefcomboBox4.Text == "无")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                        }
                                    }
                                    else
                                    {

                                        if (dataGridView1[HighlightIconHref, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i3].Value.ToString());
                                            if (!pics.Contains(dataGridView1[HighlightIconHref, i3].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[HighlightIconHref, i3].Value.ToString());

                                            }
                                        }
                                        else
                                        {
                                            HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                            }
                                        }
                                    }

                                    if (HighlightLabelColorcomboBox11.Text == "无")
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightLabelColor, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelColord = dataGridView1[HighlightLabelColor, i3].Value.ToString();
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
                                        if (dataGridView1[HighlightLabelScale, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, i3].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                        }
                                    }

                                    // Shared-icon mode assigns IconSyle with =, not +=, on every
                                    // row. Only the last row's call result remains, so a single
                                    // "ABC" definition is emitted. It is built from control
                                    // defaults only, so per-row cells have no effect on it.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
                                            // In this branch the shared style receives the full
                                            // path from each icon's Tag, while the flat branch
                                            // passes the file names held in NormalIconHrefd and
                                            // HighlightIconHrefd.
                                            IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                        }
                                        else
                                        {
                                            IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());

                                        }
                                    }
                                    else
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (!checkBoxXmlStyle.Checked)
                                            {
                                                // In highlight mode every row adds three definitions
                                                // to IconSyle through creatzdyiconfrom and two
                                                // creatzdyplacemarkstyle calls. Their ids are
                                                // name+row+"号塔", the same id with "正常" appended, and
                                                // the same id with "高亮" appended. Nothing is
                                                // removed, so IconSyle grows by one such set per
                                                // row.
                                                IconSyle += creatzdyiconfrom(plackname + i3.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i3.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i3.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                            }
                                            else
                                            {


                                                // In XML style mode, ready-made style text is copied
                                                // from three grid columns. A fragment is appended
                                                // only if IconSyle does not already contain it as a
                                                // substring, so rows that repeat a style add it
                                                // once. A fragment that happens to appear inside
                                                // earlier text is also skipped.
                                                if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i3].Value.ToString()))
                                                {
                                                    IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i3].Value.ToString();
                                                }
                                                if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i3].Value.ToString()))
                                                {
                                                    IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i3].Value.ToString();
                                                }
                                                if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i3].Value.ToString()))
                                                {
                                                    IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i3].Value.ToString();
                                                }
                                            }

                                        }
                                        else
                                        {
                                          IconSyle += creatzdyplacemarkstyle(plackname + i3.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }
                                    }




                                }


                            }
                            else
                            {
                                // A key change closes the group. The rows gathered so far are
                                // wrapped as "<Folder><name>" + old key + "</name>" ...
                                // "</Folder>" and appended to pointcolect. Worked example: keys A,
                                // A, B close a folder named A holding two placemarks when the B
                                // row is reached.
                                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";


                                // The key is updated before the current row is processed, so the
                                // row that triggered the change opens the new group.
                                temp1 = dataGridView1[kindtag, i3].Value.ToString();
                                pointcolect.Append(kmldata);
                                // Setting kmldata to null works because C# string concatenation
                                // treats null as an empty string, so the next += starts a fresh
                                // group.
                                kmldata = null;

                                if (dataGridView1[LongitudeColumn, i3].Value != null)
                                {


                                    if ((dataGridView1[LongitudeColumn, i3].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i3].Value.ToString().Trim() != ""))
                                    {




                                        // From here to the end of this else branch, the code
                                        // processes the first row of the new group with the same
                                        // steps as the matching-row path above. A change to one
                                        // copy must be made in the other as well, or the first row
                                        // of each folder will differ from the rest.
                                        plackname = creatpointname(i3);

                                        if (!IsShareIconMode)
                                        {
                                            if (isHightlightMode)
                                            {
                                                if (checkBoxXmlStyle.Checked)
                                                {
                                                    yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i3].Value.ToString();
                                                }
                                                else
                                                {
                                                    yyfg = plackname + i3.ToString() + "号塔";
                                                }
                                            }
                                            else
                                            {
                                                yyfg = plackname + i3.ToString() + "号塔正常";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = "ABC";
                                        }


                                        kmldata += conplacemarkname + plackname + condescriptiontxt;
                                        kmldata2 += conplacemarkname + plackname + condescriptiontxt;

                                        //处理 HTML部分


                                        for (int j = 0; j < pointdescriptionarray.Count; j++)
                                        {
                                            description = description + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i3].Value.ToString() + "</hr>";

                                        }

                                        //处理HTML数据集中部分
                                        for (int i = 0; i < htmltablelist.Count; i++)
                                        {
                                            description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[i]), i3].Value.ToString());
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

                                        //处理HTML部分结束



                                        if (checkBox5DMS.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                        }
                                        else if (PTKcheckBox5.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;

                                        }
                                        else if (RTKcheckBox5.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i3].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i3].Value.ToString()) + qjzbsj;

                                        }
                                        else
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i3, picwidth, picheight) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i3].Value.ToString() + "," + dataGridView1[LatitudeColumn, i3].Value.ToString() + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i3) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i3].Value.ToString() + "," + dataGridView1[LatitudeColumn, i3].Value.ToString() + qjzbsj;

                                        }
                                    }

                                    // This reset belongs to the group-opening row. Its placement
                                    // matches the one on the matching-row path.
                                    description = "";

                                    //设置PlackMark的图标风格部分
                                    if (NormalIconColorcomboBox7.Text == "无")
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconColor, i3].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox5.Checked)
                                            {
                                                NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i3].Value.ToString());

                                            }
                                            else
                                            {
                                                NormalIconColord = dataGridView1[NormalIconColor, i3].Value.ToString();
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
                                        if (dataGridView1[NormalIconScal, i3].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox6.Checked)
                                            {
                                                // This uses the same proportional icon-scale formula
                                                // as the matching-row path, with the same non-zero
                                                // requirement on numericUpDown8.
                                                NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i3].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                            }
                                            else
                                            {
                                                NormalIconScald = dataGridView1[NormalIconScal, i3].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (checkBox6.Checked)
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
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                        }
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconHref, i3].Value.ToString().Trim() != "")
                                        {
                                            NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i3].Value.ToString());
                                            if (!pics.Contains(dataGridView1[NormalIconHref, i3].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[NormalIconHref, i3].Value.ToString());

                                            }
                                        }
                                        else
                                        {
                                            NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                            }
                                        }
                                    }

                                    //设置PlackMark的标签图例部分

                                    if (NormalLabelColorcomboBox1.Text == "无")
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalLabelColor, i3].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelColord = dataGridView1[NormalLabelColor, i3].Value.ToString();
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
                                        if (checkBox6.Checked)
                                        {
                                            if (dataGridView1[NormalLabelScal, i3].Value.ToString().Trim() != "")
                                            {
                                                NormalLabelScald = NormalLabelScale.Value.ToString();
                                            }
                                            else
                                            {
                                                NormalLabelScald = "0.0";
                                            }
                                        }
                                        else
                                        {
                                            NormalLabelScald = dataGridView1[NormalLabelScal, i3].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i3].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                        }


                                    }


                                    if (HighlightIconColorcomboBox9.Text == "无")
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconColor, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconColord = dataGridView1[HighlightIconColor, i3].Value.ToString();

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

                                        if (dataGridView1[HighlightIconScale, i3].Value.ToString().Trim() != "")
                                        {

                                            HighlightIconScaled = dataGridView1[HighlightIconScale, i3].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconScaled = HiglightIconScal.Value.ToString();
                                        }
                                    }

                                    if (HighlightIconHrefcomboBox4.Text == "无")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                        }
                                    }
                                    else
                                    {

                                        if (dataGridView1[HighlightIconHref, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i3].Value.ToString());
                                            if (!pics.Contains(dataGridView1[HighlightIconHref, i3].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[HighlightIconHref, i3].Value.ToString());

                                            }
                                        }
                                        else
                                        {
                                            HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                            }
                                        }
                                    }

                                    if (HighlightLabelColorcomboBox11.Text == "无")
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightLabelColor, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelColord = dataGridView1[HighlightLabelColor, i3].Value.ToString();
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
                                        if (dataGridView1[HighlightLabelScale, i3].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, i3].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                        }
                                    }

                                    // As on the matching-row path, shared-icon mode overwrites
                                    // IconSyle here rather than appending to it.
                                    if (ShareIconCheckedBox.Checked)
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
                                    else
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (!checkBoxXmlStyle.Checked)
                                            {
                                                IconSyle += creatzdyiconfrom(plackname + i3.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i3.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i3.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                            }
                                            else
                                            {


                                                if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i3].Value.ToString()))
                                                {
                                                    IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i3].Value.ToString();
                                                }
                                                if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i3].Value.ToString()))
                                                {
                                                    IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i3].Value.ToString();
                                                }
                                                if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i3].Value.ToString()))
                                                {
                                                    IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i3].Value.ToString();
                                                }
                                            }

                                        }
                                        else
                                        {
                                            IconSyle += creatzdyplacemarkstyle(plackname + i3.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }

                                    }
                                }

                            }
                        }
                        // The last open group is closed after the loop. With no rows in it, the
                        // result is an empty Folder that still carries the key.
                        kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                        pointcolect.Append(kmldata);
                        // The grouped result is the style text followed by every folder collected
                        // in pointcolect. kmldata2 is overwritten with that result, so its per-row
                        // text is not part of the return. pointcolect is only appended to in this
                        // method.
                        kmldata2 = IconSyle + pointcolect.ToString();
                        return kmldata2;

                    }
                    else
                    {

                        // The flat branch includes the last grid row, unlike the grouped loop. It
                        // writes placemarks only to kmldata.
                        for (int i = (LonLatStartRow-1); i < dataGridView1.RowCount; i++)
                        {

                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                                {
                                    plackname = creatpointname(i);

                                    if (!IsShareIconMode)
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)
                                            {
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                            }
                                            else
                                            {
                                                yyfg = plackname + i.ToString() + "号塔";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        yyfg = "ABC";
                                    }


                                    kmldata += conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 += conplacemarkname + plackname + condescriptiontxt;

                                    //处理 HTML部分


                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        // Here the description is a table row per checked column.
                                        // Worked example: Height = 30 gives
                                        // "<tr><td>Height</td><td>30</td></tr>".
                                        description = description + "<tr><td>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";

                                    }
                                    // The rows are wrapped in one bordered table. With no
                                    // description columns checked this still gives an empty
                                    // "<table border=\"1\"></table>".
                                    description = "<table border=\"1\">" + description + "</table>";

                                    //处理HTML数据集中部分
                                    for (int j = 0; j < htmltablelist.Count; j++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                    }




                                    // In the flat branch only a line break is appended in these
                                    // cases. The advertisement text is not added here.
                                    if (!isreg)
                                    {
                                        description = description + Environment.NewLine;

                                    }
                                    else
                                    {
                                        if (!checkBox1.Checked)
                                        {
                                            description = description + Environment.NewLine;

                                        }
                                    }

                                    //处理HTML部分结束



                                    if (checkBox5DMS.Checked)
                                    {
                                        // The segment to the next row is measured only when that
                                        // row exists and has both coordinates, which is the same
                                        // condition the first pass used. As a result, the measured
                                        // segments line up with the ones summed into
                                        // starttoenddistance.
                                        if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                        {
                                            //临时添加计算里程的代码,开始

                                            linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            // distanceList gains one entry per measured segment,
                                            // in row order. Its last entry is the segment that
                                            // leaves the current point.
                                            distanceList.Add(linedistance);
                                            // Summing every entry except the last gives the
                                            // distance from the first point to the current one.
                                            // Worked example: segments 100, 250 and 80 give, at
                                            // the third point, 80 to the next point, 350 from the
                                            // start, and starttoenddistance - 350 remaining.
                                            for (int f = 0; f < (distanceList.Count - 1); f++)
                                            {
                                                fulldistance += (Double)distanceList[f];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                // When distance_checkBox is checked, the three
                                                // distances in metres are placed in front of the
                                                // table and Excel2Html text. A row with no
                                                // measurable next segment gets no distance text.
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            // fulldistance is zeroed after each use because it is
                                            // a field, and the next row re-sums distanceList from
                                            // the start.
                                            fulldistance = 0.0d;
                                            //临时添加计算里程的代码,结束


                                        }
                                        // The flat branch builds only kmldata, with the sized
                                        // picture variant, and uses the same coordinate conversion
                                        // as the distance code above.
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i, picwidth, picheight) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (PTKcheckBox5.Checked)
                                    {
                                        if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                        {
                                            //临时添加计算里程的代码,开始

                                            linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            for (int f = 0; f < (distanceList.Count - 1); f++)
                                            {
                                                fulldistance += (Double)distanceList[f];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            fulldistance = 0.0d;
                                            //临时添加计算里程的代码,结束


                                        }
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i, picwidth, picheight) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                    }
                                    else if (RTKcheckBox5.Checked)
                                    {
                                        if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                        {
                                            //临时添加计算里程的代码,开始

                                            linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            for (int f = 0; f < (distanceList.Count - 1); f++)
                                            {
                                                fulldistance += (Double)distanceList[f];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            fulldistance = 0.0d;
                                            //临时添加计算里程的代码,结束


                                        }
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i, picwidth, picheight) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                    }
                                    else
                                    {
                                        if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                        {
                                            //临时添加计算里程的代码,开始

                                            linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                            distanceList.Add(linedistance);
                                            for (int f = 0; f < (distanceList.Count - 1); f++)
                                            {
                                                fulldistance += (Double)distanceList[f];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            fulldistance = 0.0d;
                                            //临时添加计算里程的代码,结束


                                        }
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i, picwidth, picheight) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }

                                // In the flat branch the style block sits inside the non-blank
                                // coordinate check, so rows with blank coordinates produce no
                                // style. In the grouped branch, rows with blank coordinates still
                                // reach the style block when their longitude cell is not null.
                                description = "";

                                //设置PlackMark的图标风格部分
                                if (NormalIconColorcomboBox7.Text == "无")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox5.Checked)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());

                                        }
                                        else
                                        {
                                            NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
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
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            // Only this branch trims the icon scale cell before
                                            // using it. The grouped branch copies the cell text as
                                            // it is.
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim();
                                        }

                                    }
                                    else
                                    {
                                        if (checkBox6.Checked)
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
                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                    }
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());

                                        }
                                    }
                                    else
                                    {
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                        }
                                    }
                                }

                                //设置PlackMark的标签图例部分

                                if (NormalLabelColorcomboBox1.Text == "无")
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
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
                                    if (checkBox6.Checked)
                                    {
                                        if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelScald = NormalLabelScale.Value.ToString();
                                        }
                                        else
                                        {
                                            NormalLabelScald = "0.0";
                                        }
                                    }
                                    else
                                    {
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }


                                }



                                if (HighlightIconColorcomboBox9.Text == "无")
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();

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

                                    if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "")
                                    {

                                        HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconScaled = HiglightIconScal.Value.ToString();
                                    }
                                }

                                if (HighlightIconHrefcomboBox4.Text == "无")
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                    }
                                }
                                else
                                {

                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());

                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                        }
                                    }
                                }

                                if (HighlightLabelColorcomboBox11.Text == "无")
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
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
                                    if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                    }
                                }

                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        // Here the shared style gets the file names in
                                        // NormalIconHrefd and HighlightIconHrefd, taken from the
                                        // last processed row. The grouped branch passes the full
                                        // Tag paths instead.
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());

                                    }
                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            // Each row adds its own pair style plus normal and
                                            // highlight definitions, using the same ids written
                                            // into yyfg above.
                                            IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                        }
                                        else
                                        {


                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                            }
                                        }

                                    }
                                    else
                                    {
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                                }
                            }



                        }

                        // The flat result is all style text followed by all placemarks, with no
                        // Folder wrapping.
                        return IconSyle + kmldata;
                    }

                }


            }

        }
    }
}
