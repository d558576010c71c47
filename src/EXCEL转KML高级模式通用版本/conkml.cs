/*
 * Turns the rows of dataGridView1 into KML text for point placemarks, together with the icon and
 * label styles those placemarks reference. A single call does several things in order. It reads
 * the column choices and switches from the form's controls. It collects the checked columns of the
 * list boxes. It sums the length of the whole route. Then it walks the rows, either grouped into
 * Folder elements by a kind column or as one flat run. For each row it appends a placemark string
 * to shared Form1 fields and adds a style block to IconSyle, collecting the icon paths it meets in
 * pics. The result is the style text followed by the placemark text, or null when a precondition
 * stops the run.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Data.OleDb;
using WinformsTree;
using interop.EARTHLib;
using System.IO;
using Microsoft.Office.Interop.Excel;
using System.IO.Compression;
using Ionic.Zip;
using 大奇巧图座标延伸工具; using NPOI.HPSF; using System.Diagnostics; using System.Globalization; using System.Text.RegularExpressions; using System.Management; using Microsoft.VisualBasic; using Microsoft.Win32; using GMap.NET.WindowsForms; using 智能SRTM区域提取; using GMap.NET.WindowsForms.Markers; using GMap.NET; using GMap.NET.WindowsForms.ToolTips; using XmlExplorer; using adamhathcock; using GMap.NET.MapProviders;
using DXJ.Teresa.GIS;using Win32;
using NSrtm.Core;
using AppWz7;
using 智能锁库;
using 表格打印;
using XmlUtilitys;
using Server;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns the style text followed by the placemark text for the rows, or null when the
        /// tool is locked or either coordinate column is set to 无. Both null paths return before
        /// any list or row is touched. isThumb only reaches creatpointinnerpictureforkmz, which
        /// feeds kmldata. The returned text is built from kmldata in both the grouped and the flat
        /// branch, so isThumb shapes the picture markup of the result. Callers must expect null and
        /// must not treat it as an empty document.
        /// </summary>
        public string createPointStyleAndData20151021(bool isThumb)
        {
            // cantuse blocks the whole conversion. The notice is shown and null is returned before
            // the text boxes are parsed, so no field is changed on this path.
            if (cantuse == true)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
                return null;
            }
            // Convert.ToInt32 throws FormatException on empty or non-numeric text, so textBox1 and
            // textBox6 must hold whole numbers before the call. TablehasLonStart is stored in a
            // shared field and is not read again in this method.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The start row is stored one below what the user typed, and every row loop below
            // subtracts one again. Typing 3 gives LonLatStartRow 2, and the first row read is
            // index 1. Any value below 2 makes the loops start at a negative row index, which the
            // grid indexer rejects.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // A coordinate column left at 无 (none) ends the run. Longitude is checked first, so at
            // most one message appears per call. button3 is enabled again before returning.
            if (this.LongitudeColumncomboBox1.Text == "无")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
                return null;
            }
            // Same guard for latitude. Here button3 is enabled before the message box rather than
            // after it, so the button is usable while the message is still open.
            if (this.LatitudeColumncomboBox1.Text == "无")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return null;
            }
            // From here on, each combo box's SelectedIndex is cached as a grid column index. The
            // style columns are only used to read cells after the matching box's text has been
            // checked against 无, so an index taken while none is selected is not used to read a
            // cell. The line colour and line scale indices are cached but not read in this method.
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
            // kindtag is the column whose value groups rows into folders. It is only read when
            // comboBox1kindtag's text is not 无.
            kindtag = comboBox1kindtag.SelectedIndex;
          
            // Per-call lists and strings are reset here so a second conversion does not carry over
            // names, descriptions, placemark text or style text from the previous one. plackname
            // and yyfg are reassigned for each row later, so clearing them only matters for rows
            // that are skipped.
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
            // Each checked list box is read by position. The checked item index is stored as a
            // string and turned back into a column index with Convert.ToInt32 when a cell is read.
            // For this to work, the items must stay in the same order as dataGridView1's columns.
            for (int i1 = 0; i1 < IconNameColumns.Items.Count; i1++)
            {
                if (IconNameColumns.GetItemChecked(i1))
                {

                    pointnamearray.Add(i1.ToString());
                }

            }
            // pointdescriptionarray selects the columns whose header and cell value are written
            // into each placemark's description. The grouped branch writes them as <hr> lines and
            // the flat branch as table rows.
            for (int i1 = 0; i1 < IconInnerTextColumns.Items.Count; i1++)
            {
                if (IconInnerTextColumns.GetItemChecked(i1))
                {

                    pointdescriptionarray.Add(i1.ToString());
                }
            }
            // pointpicturearray records the checked image columns. It is not indexed directly in
            // this method body; the picture markup comes from creatpointinnerpictureforkmz and
            // creatpointinnerpicture, which are called with the row index only.
            for (int i1 = 0; i1 < IconInnerImageColumns.Items.Count; i1++)
            {
                if (IconInnerImageColumns.GetItemChecked(i1))
                {

                    pointpicturearray.Add(i1.ToString());

                }
            }
            // htmltablelist holds the columns whose cell text is passed to Excel2Html. The
            // returned markup is appended to the description after the field lines.
            for (int i1 = 0; i1 < checkedListBoxTable.Items.Count; i1++)
            {
                if (checkedListBoxTable.GetItemChecked(i1))
                {
                    htmltablelist.Add(i1.ToString());
                }
            }
            // targetexcellist is rebuilt on each call from the checked items of targetexcelname.
            // Nothing below reads it directly.
            for (int i1 = 0; i1 < targetexcelname.Items.Count; i1++)
            {
                if (targetexcelname.GetItemChecked(i1))
                {
                    targetexcellist.Add(i1.ToString());
                }
            }

            //先算总线距离
            distanceList.Clear();
            // First pass, which totals the whole route. linedistance is only scratch space here.
            // The real result of this loop is what gets added to starttoenddistance.
            linedistance = 0.0;
            // A leg is counted for each row that has both coordinates when the next row also has
            // both. The distance from GetDistance between the two points is added to
            // starttoenddistance. Later, in the flat branch, each point uses that total to report
            // the distance left to the end. Example: three consecutive points with legs of 120 and
            // 80 add 200, in the unit GetDistance returns, which the descriptions later label 米
            // (metres).
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {
                // A row whose longitude cell is null is skipped. Blank text in either coordinate
                // also skips it. The latitude cell is read with Value.ToString(), so it must not
                // be null when the longitude cell is filled.
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        // The coordinate format is picked by the first of three checked boxes, in
                        // this order: checkBox5DMS converts with dmf2d, PTKcheckBox5 with
                        // PTKdmf2d, and RTKcheckBox5 with RTKdmf2d. With none of them checked, the
                        // cell text is parsed as a plain number. The same order is repeated
                        // wherever a coordinate is read, so the distance pass and the placemark
                        // coordinates use the same format.
                        if (checkBox5DMS.Checked)
                        {
                            // The i < RowCount - 1 test keeps the i + 1 lookup inside the grid, so
                            // the last row adds no leg. Convert.ToString turns a null next cell
                            // into an empty string, so a missing next point ends the leg without
                            // throwing in this branch.
                            if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                            {
                                linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                starttoenddistance += linedistance;
                            }

                        }
                        else if (PTKcheckBox5.Checked)
                        {
                            // Unlike the DMS branch, this test reads the next row's cells with
                            // Value.ToString(). Here both next cells must be non-null whenever the
                            // current row has coordinates.
                            if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                            {
                                linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                starttoenddistance += linedistance;
                            }
                        }
                        else if (RTKcheckBox5.Checked)
                        {
                            // RTK format: same leg rule, with RTKdmf2d converting both points
                            // before GetDistance.
                            if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                            {
                                linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                starttoenddistance += linedistance;
                            }
                        }
                        else
                        {
                            if((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i+1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i+1].Value.ToString().Trim() != ""))
                            {
                                linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                starttoenddistance += linedistance;
                            }
                        }
                    }
                }
            }
            // The per-point distance list and the leg value are cleared again after the total
            // pass. This way the placemark loop starts its running sums from an empty list.
            distanceList.Clear();
            linedistance=0.0;
            // Grouped mode. With a kind column chosen, consecutive rows with the same kind value
            // go into one KML Folder named after that value. Grouping follows row order only, so a
            // kind that comes back after a different kind opens a second folder with the same
            // name. This branch writes no distance text into descriptions.
            if (comboBox1kindtag.Text != "无")
            {
                // temp1 holds the kind of the folder currently open. It is seeded from grid row
                // index 1 regardless of the start row, and each row's kind is compared with it as
                // text.
                temp1 = dataGridView1[kindtag, 1].Value.ToString();
                // This loop stops one row before the grid's last row (i < RowCount - 1), unlike
                // the flat loop, which runs to RowCount.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount-1; i++)
                {
                    // A row with the current kind adds to the open folder. Kind cells are read
                    // with Value.ToString(), so a null kind cell inside the range throws.
                    if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                // plackname is the placemark name creatpointname gives for row i.
                                // It is also the prefix of this row's style ids, so two rows with
                                // the same name still get different ids through the row index.
                                plackname = creatpointname(i);
                                // yyfg is the style id written into the placemark after cadatend.
                                // Shared-icon mode uses the fixed id ABC. Highlight mode uses the
                                // pair id name+row+号塔, or the text of the comboBoxPairStyletag
                                // column when XML styles are on. Plain mode uses name+row+号塔正常.
                                // Example: plackname A on row 5 gives the pair id A5号塔. These are
                                // the same strings passed as ids to the style builders further
                                // down.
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

                                // kmldata and kmldata2 get the same name prefix. They differ only
                                // in the picture markup: kmldata uses creatpointinnerpictureforkmz
                                // with isThumb, and kmldata2 uses creatpointinnerpicture. In this
                                // branch, the returned text is assembled from kmldata through
                                // pointcolect.
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                                // Each checked description column adds one fragment of the form
                                // <hr>header:value</hr>, with the header taken from the column's
                                // HeaderCell. A null header or a null cell in a checked column
                                // throws, so every checked column needs a value in every row that
                                // has coordinates.
                                for (int u = 0; u < pointdescriptionarray.Count; u++)
                                {
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[u])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[u]), i].Value.ToString() + "</hr>";
                                }
                                // Excel2Html output is appended after the field lines, so the
                                // tables appear below the header:value lines in the balloon.
                                for (int t = 0; t < htmltablelist.Count; t++)
                                {

                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[t]), i].Value.ToString());
                                }
                                // advertisement is appended when the copy is not registered. It is
                                // also appended when the copy is registered but checkBox1 is
                                // unchecked. Only a registered copy with checkBox1 checked leaves
                                // it out.
                                if (!isreg)
                                {
                                    description = description + Environment.NewLine + advertisement;
                                }
                                else
                                {
                                    if (checkBox1.Checked == false)
                                    {
                                        description = description + Environment.NewLine + advertisement;
                                    }
                                }


                                // The placemark is finished with the description closed by
                                // cadatend, the style id, the constant yyyy, longitude and
                                // latitude joined by a comma, and then qjzbsj. KML coordinates are
                                // written longitude first, so the order here is the reverse of the
                                // GetDistance argument order.
                                if (checkBox5DMS.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i,isThumb) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (PTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (RTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                }
                            }
                            // description is cleared for each row so the next placemark starts
                            // empty. These style steps sit outside the blank-coordinate test, so
                            // they also run for rows whose longitude cell is non-null but whose
                            // coordinates are blank, and such rows still add a style block to
                            // IconSyle.
                            description = "";
                            // Each style value follows one rule. When its combo box is 无, the
                            // control default is used: a button's BackColor through ToHexColor, or
                            // a NumericUpDown value. Otherwise the row's cell is used, falling
                            // back to the default when the cell is blank.
                            if (NormalIconColorcomboBox7.Text == "无")
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                {

                                    // With checkBox5 checked, the cell holds a level number that
                                    // getColorFromLevelNumber maps to a colour string. Otherwise
                                    // the cell text is taken as the colour string just as it is.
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
                                    // The raw scale cell is written to debug listeners only. It
                                    // does not change the output.
                                    Debug.WriteLine(dataGridView1[NormalIconScal, i].Value.ToString());

                                    // Scaled mode adds to the base scale in proportion to the cell
                                    // value. Example: NormalIconScale 1.0, cell 50, numericUpDown8
                                    // 100 and numericUpDown6 2 give 1.0 + 50 / 100 × 2 = 2.0.
                                    // decimal.Parse uses the current culture and throws on
                                    // non-numeric text, and decimal division throws when
                                    // numericUpDown8 is zero.
                                    if (checkBox6.Checked)
                                    {
                                        NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                    }


                                }
                                else
                                {
                                    // In scaled mode a blank cell gives scale 0.0 rather than the
                                    // base scale, so rows without a value get a zero-scale icon.
                                    // Without scaled mode a blank cell falls back to
                                    // NormalIconScale.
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
                            // The href written into the style keeps only the file name from
                            // Path.GetFileName, while pics collects the full source path. Contains
                            // prevents duplicates, so each distinct path appears in pics once
                            // across all rows.
                            if (NormalIconHrefcomboBox5.Text == "无")
                            {
                                // The default icon path comes from NormalIcon.BackgroundImage.Tag.
                                // That picture box must have an image whose Tag is set, or this
                                // line throws.
                                NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                {
                                    pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                }
                            }
                            else
                            {
                                // A path given in the icon column overrides the default for this
                                // row. As with the default, the style gets the file name and pics
                                // gets the full path.
                                if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                    if(!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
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


                            // Label colour follows the same none / cell / default rule, without
                            // the level-number option.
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
                            // The label scale never takes the cell's value. With checkBox6
                            // checked, the cell only decides between NormalLabelScale (cell not
                            // blank) and 0.0 (cell blank). Without checkBox6, NormalLabelScale is
                            // used as it is. Example: NormalLabelScale 1.2 with checkBox6 on and a
                            // blank cell gives 0.0.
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
                                    NormalLabelScald = NormalLabelScale.Value.ToString();

                                }


                            }
                            // The highlight values follow the none / cell / default rule too, but
                            // take the cell text directly, with no level-number mapping and no
                            // scaling.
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
                            // The highlight icon is handled like the normal icon: file name in the
                            // style, full path in pics, and the default read from
                            // HiglightIcon.BackgroundImage.Tag.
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

                            // Highlight label colour: the cell text wins when it is not blank,
                            // otherwise the colour of HiglightLabelColorbutton is used.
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
                            // Highlight label scale takes the cell value as it is, unlike the
                            // normal label scale above, which ignores the value.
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
                            // With ShareIconCheckedBox checked, IconSyle is replaced rather than
                            // appended to. It becomes one style with id ABC built from the control
                            // defaults and the picture boxes' Tag paths, so each row that gets
                            // here rewrites the same single style. In highlight mode
                            // cr.creatpointarraystyle receives both the normal and the highlight
                            // values; otherwise cr.creatzdyplacemarkstyle receives the normal
                            // values only. The per-row values resolved above are not used in this
                            // branch.
                            if (ShareIconCheckedBox.Checked)
                            {
                                if (isHightlightMode)
                                {
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                            ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                }
                            }
                            else
                            {
                                // Per-row styles are appended. Without XML style mode, each row
                                // gets creatzdyiconfrom for the pair id, followed by two styles
                                // with the suffixes 号塔正常 and 号塔高亮. Ids stay distinct through the
                                // row index even when names repeat: rows 3 and 4 both named A
                                // produce A3号塔… and A4号塔….
                                if (isHightlightMode)
                                {

                                    if (!checkBoxXmlStyle.Checked)
                                    {
                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                   creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {
                                        // XML style mode copies ready-made style markup from three
                                        // grid columns. A block is appended only if IconSyle does
                                        // not already contain its text, so rows sharing the same
                                        // markup add it once. The test is a substring match
                                        // against everything gathered so far.
                                        if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex,i].Value.ToString()))
                                        {
                                            IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex,i].Value.ToString();
                                           
                                        }
                                        if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                        {
                                            IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();

                                        }
                                        if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                        {
                                            IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();

                                        }
                                    }
                                }
                                else
                                {
                                    // Without highlight mode only the normal style is produced,
                                    // under the id name+row+号塔正常 that yyfg used above.
                                    IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }
                        }



                    }
                    else
                    {
                                // A change of kind closes the open folder. The gathered placemarks
                                // are wrapped in Folder tags named with the old kind, and then
                                // temp1 moves to the new kind. Example: kinds A, A, B produce a
                                // folder named A with two placemarks when the B row is reached,
                                // and the B row becomes the first placemark of the next folder.
                                // The kind text goes into the name element as it stands.
                                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                                temp1 = dataGridView1[kindtag, i].Value.ToString();

                                // The closed folder is appended to pointcolect. kmldata is then
                                // set to null; C# string concatenation treats null as empty, so
                                // the next append starts the new folder's text from nothing.
                                pointcolect.Append(kmldata);
                                kmldata = null;
                                // The row that changed the kind is not skipped. The steps below
                                // repeat the same-kind path so that this row opens the new folder
                                // with its own placemark and style.
                                if (dataGridView1[LongitudeColumn, i].Value != null)
                                {
                                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                    {
                                        // Same name and style-id choice as in the same-kind path,
                                        // so the first row of a folder gets ids in the same form
                                        // as the rows after it.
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

                                        // Name prefix for both strings. kmldata was just set to
                                        // null, so this concatenation starts the new folder's
                                        // text.
                                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                        kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                                        // Field lines for the description, in the same
                                        // <hr>header:value</hr> form as the same-kind path.
                                        for (int u = 0; u < pointdescriptionarray.Count; u++)
                                        {
                                            description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[u])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[u]), i].Value.ToString() + "</hr>";
                                        }
                                        for (int t = 0; t < htmltablelist.Count; t++)
                                        {

                                            description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[t]), i].Value.ToString());
                                        }
                                        // Same registration rule for the advertisement: it is left
                                        // out only for a registered copy with checkBox1 checked.
                                        if (!isreg)
                                        {
                                            description = description + Environment.NewLine + advertisement;
                                        }
                                        else
                                        {
                                            if (checkBox1.Checked == false)
                                            {
                                                description = description + Environment.NewLine + advertisement;
                                            }
                                        }


                                        // Coordinates are written in the same converter order as
                                        // elsewhere, longitude before latitude, so every placemark
                                        // in a folder uses one format.
                                        if (checkBox5DMS.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i,isThumb) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else if (PTKcheckBox5.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else if (RTKcheckBox5.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        }
                                    }
                                    // Style resolution for the first row of a new folder begins
                                    // here. It uses the same fields as the same-kind path, so the
                                    // values left over from the previous row are overwritten
                                    // before use.
                                    description = "";
                                    // Normal icon colour for this row, with the same level-number
                                    // option controlled by checkBox5.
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
                                            // In this path the raw scale cell is shown in a modal
                                            // message box, so the conversion stops once for each
                                            // such row until the box is closed.
                                            MessageBox.Show(dataGridView1[NormalIconScal, i].Value.ToString());

                                            if (checkBox6.Checked)
                                            {
                                                // Same proportional scale as the same-kind path:
                                                // base + cell / numericUpDown8 × numericUpDown6,
                                                // with the same need for a numeric cell and a
                                                // non-zero divisor.
                                                NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                            }
                                            else
                                            {
                                                NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                            }


                                        }
                                        else
                                        {
                                            // A blank scale cell in scaled mode gives 0.0 here as
                                            // well.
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
                                        // Here the default normal icon href is built as files\
                                        // plus the file name. A path taken from the cell keeps the
                                        // bare file name.
                                        NormalIconHrefd = "files\\" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());

                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // A path from the icon column overrides the default. The
                                        // bare file name goes into the style and the full path
                                        // into pics.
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
                                            // A blank icon cell also falls back to files\ plus the
                                            // default icon's file name, and the default's full
                                            // path is still added to pics once.
                                            NormalIconHrefd = "files\\" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                            }
                                        }

                                    }


                                    // Normal label colour: the none / cell / default rule.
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
                                    // The label scale uses the cell only as a blank-or-not switch
                                    // when checkBox6 is on, as in the same-kind path.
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
                                            NormalLabelScald = NormalLabelScale.Value.ToString();

                                        }


                                    }
                                    // Highlight icon colour and scale below take the cell text
                                    // directly when it is not blank.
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
                                    // In this path the default highlight href is the full Tag path
                                    // rather than a file name, and it is not added to pics.
                                    if (HighlightIconHrefcomboBox4.Text == "无")
                                    {
                                        HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                    }
                                    else
                                    {
                                        // A highlight path from the cell gets the
                                        // file-name-plus-pics treatment, as elsewhere.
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
                                            // A blank highlight cell falls back to the full Tag
                                            // path, again without adding it to pics.
                                            HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();

                                        }
                                    }

                                    // Highlight label colour and scale: the none / cell / default
                                    // rule, with the cell text used as it is.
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
                                    // Shared-icon mode again replaces IconSyle with the single ABC
                                    // style built from the control defaults, discarding any
                                    // per-row styles appended before.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
                                            IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                                    ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                        }
                                        else
                                        {
                                            IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // Per-row highlight styles for the first row of a folder.
                                        // The ids carry the row index, so they do not clash with
                                        // ids from the previous folder.
                                        if (isHightlightMode)
                                        {
                                            if (!checkBoxXmlStyle.Checked)
                                            {
                                                IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                       creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                            }
                                            else
                                            {
                                                // The XML style blocks are deduplicated against all
                                                // of IconSyle, across folders as well, so a block
                                                // already added for an earlier kind is not added
                                                // again.
                                                if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                                {
                                                    IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                                }
                                                if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                                {
                                                    IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();

                                                }
                                                if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                                {
                                                    IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();

                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Normal-only style for this row, under the id yyfg
                                            // used for plain mode.
                                            IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }
                                    }
                                }
                            

                    }
                }
                // After the loop the last open folder is closed and added, because inside the loop
                // a folder is only closed by a change of kind. The return value is IconSyle
                // followed by everything in pointcolect. kmldata2, built alongside, is overwritten
                // with this value.
                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                pointcolect.Append(kmldata);
                kmldata2 = IconSyle + pointcolect.ToString();
                return kmldata2;
            }
            else
            {
                // Flat mode. Every row from the start row to the grid's last row becomes a
                // top-level placemark in kmldata, with no folders. kmldata2 only receives the name
                // prefix here and is not part of the result.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    // A row is skipped when its longitude cell is null, and also when either
                    // coordinate is blank.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            // Placemark name and style id are chosen with the same rules as in the
                            // grouped branch, so a row's id is the same in both modes.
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

                            kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                            kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                            // Here the description is an HTML table, with one row per checked
                            // column holding a header cell and a value cell.
                            for (int u = 0; u < pointdescriptionarray.Count; u++)
                            {
                                description = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[u])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[u]), i].Value.ToString() + "</td></tr>";
                            }
                            // The rows are wrapped in a bordered table even when no column is
                            // checked, which gives an empty table. Excel2Html output follows the
                            // table.
                            description = "<table border=\"1\">" + description + "</table>";
                            for (int t = 0; t < htmltablelist.Count; t++)
                            {

                                description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[t]), i].Value.ToString());
                            }
                            // In this mode only a line break is appended under the registration
                            // rule. The advertisement text is not added.
                            if (!isreg)
                            {
                                description = description + Environment.NewLine;
                            }
                            else
                            {
                                if (checkBox1.Checked == false)
                                {
                                    description = description + Environment.NewLine;
                                }
                            }

                            // Distance text for this point. It is only built when the next row has
                            // both coordinates, so the last point, or any point before a gap, gets
                            // none.
                            if (checkBox5DMS.Checked)
                            {

                                // The next row's cells are read with Value.ToString(), so they
                                // must be non-null whenever this row has coordinates and is not
                                // the last row.
                                if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    // The leg to the next point is appended to distanceList. The
                                    // loop below sums every earlier leg and leaves out the one
                                    // just added, which gives the distance from the first counted
                                    // point to this one. Example with legs 100, 200 and 300 (total
                                    // 600): at the second point distanceList is [100, 200],
                                    // fulldistance is 100, and the remaining distance is 600 − 100
                                    // = 500.
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        // With distance_checkBox checked, three lines are placed
                                        // before the table: the distance to the next point, the
                                        // distance from the start, and the distance left to the
                                        // end, computed as starttoenddistance − fulldistance. The
                                        // numbers use double.ToString with no rounding.
                                        description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                    }

                                    // fulldistance is a scratch sum. It is reset after each use so
                                    // the next row recomputes it from distanceList.
                                    fulldistance = 0.0;
                                   
                                }
                                // The placemark is written whether or not distance text was added,
                                // using dmf2d for both coordinates.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                // PTK format: the same running-distance steps, with PTKdmf2d
                                // converting both points.
                                if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                {
                                    linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                    }

                                    fulldistance = 0.0;


                                }
                                // The PTK placemark is written with PTKdmf2d coordinates,
                                // longitude first.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                // RTK format: the same running-distance steps, with RTKdmf2d
                                // converting both points.
                                if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                                {
                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                    }

                                    fulldistance = 0.0;

                                    
                                }
                                // The RTK placemark is written with RTKdmf2d coordinates,
                                // longitude first.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            }
                            else
                            {
                                if ((i < dataGridView1.RowCount - 1) && (dataGridView1[LongitudeColumn, i+ 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i+ 1].Value.ToString().Trim() != ""))
                                {
                                    // The four values are passed latitude first and then
                                    // longitude, for this point and the next, matching the order
                                    // used in the total pass. The legs therefore add up to
                                    // starttoenddistance.
                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)
                                    {                       
                                        fulldistance += (double)distanceList[j];
                                     }
                                    if (distance_checkBox.Checked)
                                    {
                                        description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                    }

                                    fulldistance = 0.0;
                                    
                                }
                                // The plain-format placemark copies both coordinate cells into the
                                // KML as they stand, so the grid text has to be valid KML number
                                // text.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i, isThumb) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                            }
                            // description is cleared here, after the placemark, so the distance
                            // text and table do not spill into the next row. Style resolution
                            // follows and, as in the grouped branch, also runs for rows with blank
                            // coordinates whose longitude cell is not null.
                            description = "";
                            // Normal icon colour: level-number mapping through checkBox5, direct
                            // cell text, or the button colour as the default.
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
                                // Scale cell handling as before. Here no debug output is written
                                // for the raw value.
                                if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                {
                                    if (checkBox6.Checked)
                                    {
                                        // Proportional scale: base + cell / numericUpDown8 ×
                                        // numericUpDown6. Example: base 0.8, cell 20, divisor 40
                                        // and factor 1 give 0.8 + 0.5 = 1.3.
                                        NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        // In this branch the unscaled cell value is trimmed before
                                        // it is used as the scale text.
                                        NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim();
                                    }


                                }
                                else
                                {
                                    // A blank scale cell gives 0.0 in scaled mode and the base
                                    // scale otherwise.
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
                            // Normal icon href: file name in the style and full path in pics, for
                            // the default, for a cell path, and for the blank-cell fallback alike.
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


                            // Normal label colour: the none / cell / default rule.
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
                            // The label scale ignores the cell's value, using it only as a
                            // blank-or-not switch when checkBox6 is on.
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
                                    NormalLabelScald = NormalLabelScale.Value.ToString();

                                }


                            }
                            // Highlight icon colour: the cell text when not blank, otherwise
                            // HiglightIconColorButton's colour.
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
                            // Highlight icon scale: the cell text when not blank, otherwise
                            // HiglightIconScal.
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
                            // Highlight icon href: file name in the style and full path in pics,
                            // the same as the normal icon in this branch.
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

                            // Highlight label colour and scale: the cell text used as it is,
                            // otherwise the control defaults.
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
                            // Shared-icon mode here passes the per-row hrefs NormalIconHrefd and
                            // HighlightIconHrefd (file names) instead of the picture boxes' Tag
                            // paths. Because IconSyle is replaced for each row that gets here, the
                            // single ABC style ends up with the icon choice of the last such row.
                            if (ShareIconCheckedBox.Checked)
                            {
                                if (isHightlightMode)
                                {
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                            ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                }
                            }
                            else
                            {
                                // Per-row styles are appended in the same forms as in the grouped
                                // branch, keyed by name and row index.
                                if (isHightlightMode)
                                {

                                    if (!checkBoxXmlStyle.Checked)
                                    {
                                        // A pair style and its normal and highlight styles for
                                        // this row, under ids that match yyfg when highlight mode
                                        // is on and XML styles are off.
                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                   creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {
                                        // XML style blocks are added once each, using a substring
                                        // test against all of IconSyle.
                                        if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                        {
                                            IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            
                                        }
                                        if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                        {
                                            IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();

                                        }
                                        if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                        {
                                            IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();

                                        }
                                    }
                                }
                                else
                                {
                                    // Normal-only style under the id name+row+号塔正常.
                                    IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }
                        }



                    }

                }
                // Flat mode returns the styles first and the placemarks after them, with no
                // enclosing Folder.
                return IconSyle + kmldata;
            }
        }

    }
}
