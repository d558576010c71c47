/*
 * Builds a point KML document from the rows loaded in dataGridView1 and packs it into a KMZ. Form
 * controls drive the output: combo boxes give the columns for coordinates, altitude, category and
 * icon or label styling, and checked list boxes give the name, description, picture and table
 * columns. A first pass sums the distances between consecutive coordinate rows. Then either rows
 * are grouped into <Folder> elements by the kindtag column, or one placemark is written per row
 * with altitude, cumulative distances and optional gisconvert exports. Both paths build their text
 * in shared form fields that are reset first and grow row by row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using EXCEL转KML高级模式通用版本改版;
using KML处理专家;
using Microsoft.Office.Interop.Excel;
using Excel = Microsoft.Office.Interop.Excel;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// savepath is the chosen output path; any extension other than ".kml" gets ".kml"
        /// appended, and the KMZ reuses that base. Nothing here catches exceptions, so a bad cell
        /// value, a missing icon file or a failed write ends the run at that point.
        /// </summary>
        public void CreatePoint20170711(string savepath)
        {
            // With widths 300 and 200 the concatenation gives the text "width="300" height="200,
            // which opens with a quote and has no closing quote after the height.
            picWH = "\"width=\"" + PicW_numericUpDown16.Value.ToString() + "\" height=\"" + PicH_numericUpDown17.Value.ToString();//这个是网页displayscale故意指定的。
            // The decimal from the spinner is truncated toward zero by the int cast, so 1024.7
            // becomes 1024. It is captured once into a field before any row is processed.
            ThumbnailMaxImageLength = (int)ThumbnailMaxImageLength_num.Value;
            // icons holds full paths of default icon images already queued for the archive. It is
            // emptied per run, while pics is emptied only after a branch finishes packing.
            icons.Clear();

            // Passing Encoding.UTF8 makes DotNetZip encode entry names in UTF-8, so file names
            // with Chinese characters keep their text inside the KMZ.
            Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(Encoding.UTF8);
            // This only shows a notice; execution continues into the export below whether or not
            // cantuse is set.
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }
            // The export button is disabled for the run and re-enabled on each path below that
            // returns normally, including both validation failures.
            button3.Enabled = false;

            // Convert.ToInt32 throws FormatException on text that is not an integer, and this
            // happens before the column checks run.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // One is subtracted here and each loop subtracts one more, so the first grid row
            // visited is the entered number minus two. For example, "3" gives LonLatStartRow 2 and
            // the first visited row index 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // The text "未选定" is the placeholder these combos show when no column is picked. Both
            // longitude and latitude must be chosen, or nothing is generated.
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
            }
            else if (LatitudeColumncomboBox1.Text == "未选定")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
            }
            else
            {
                // Each SelectedIndex is used directly as a dataGridView1 column index, so the
                // combo items must follow the grid's column order. Most of these indexes are read
                // only where the matching combo text is not the placeholder.
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                AltColumn = AltcomBox.SelectedIndex;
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
                // kindtag selects the category column used to split placemarks into folders.
                kindtag = comboBox1kindtag.SelectedIndex;
                // These fields persist on the form between runs and are only ever appended to
                // below. Clearing them here keeps placemarks, styles and distances from an earlier
                // export out of this one.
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
                pointcolect.Clear();
                plackname = "";
                distanceList.Clear();
                linedistance = 0;
                starttoenddistance = 0;
                // Each checked list box lists the grid columns in order, so a checked item's
                // position is stored as a string and converted back with Convert.ToInt32 when
                // cells are read.
                for (int i = 0; i < IconNameColumns.Items.Count; i++)//点名称添加器
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                // Columns checked here become the label and value pairs of each point's
                // description.
                for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)//点描述框内文本添加器
                {
                    if (IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }
                }
                // Positions of columns holding picture references are collected here, with the
                // same position-as-string encoding.
                for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)//点描述框内照片添加器
                {
                    if (IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }
                }
                // Each checked column's cell text is later passed to Excel2Html and the result is
                // appended to the description.
                for (int i = 0; i < checkedListBoxTable.Items.Count; i++)//点描述框内表格添加器
                {
                    if (checkedListBoxTable.GetItemChecked(i))
                    {
                        htmltablelist.Add(i.ToString());
                    }
                }
                // Checked workbook entries are recorded by position in the same string form.
                for (int i = 0; i < targetexcelname.Items.Count; i++)//需要转换的Excel表格添加器
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }
                }

                // linedistance is reset because the pass below assigns it pairwise and
                // starttoenddistance must start at zero as set above.
                distanceList.Clear();
                linedistance = 0;
                // This pass computes the route's total length before any placemark is written, so
                // each point can later report its remaining distance. With three filled rows 100
                // and 150 apart, starttoenddistance ends at 250.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)//获取起点到终点的总距离
                {
                    // A row counts only if its longitude cell is non-null and both its coordinates
                    // and the next row's coordinates have non-blank text. Any other row adds
                    // nothing to the total.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            if (rB_dmsStyle.Checked)
                            {
                                // This guard keeps i + 1 inside the grid, so the last row never
                                // starts a segment.
                                if (i < dataGridView1.RowCount - 1)
                                {
                                    // Convert.ToString returns an empty string for a null cell
                                    // value, so a null next cell is treated like a blank one
                                    // instead of throwing.
                                    if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        // GetDistance takes latitude before longitude for each
                                        // point, which is the reverse of the lon,lat order written
                                        // into the coordinates.
                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        // Only the running total matters here; linedistance is
                                        // overwritten by every segment.
                                        starttoenddistance += linedistance;
                                    }

                                }
                            }
                            else if (rb_dfmne.Checked)
                            {
                                // This is the same segment logic, with cells parsed through
                                // PTKdmf2d.
                                if (i < dataGridView1.RowCount - 1)
                                {
                                    if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        starttoenddistance += linedistance;
                                    }

                                }
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                // This is the same segment logic, with cells parsed through
                                // RTKdmf2d.
                                if (i < dataGridView1.RowCount - 1)
                                {
                                    if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        starttoenddistance += linedistance;
                                    }

                                }
                            }
                            else
                            {
                                if (i < dataGridView1.RowCount - 1)
                                {
                                    if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                        starttoenddistance += linedistance;
                                    }

                                }
                            }



                        }
                    }
                }
                // Clearing distanceList and linedistance again leaves both empty for the per-point
                // distance work in the flat branch.
                distanceList.Clear();
                linedistance = 0;
                #region 有分类字段的赛选并转换
                // When a category column is chosen, placemarks are grouped into one <Folder> per
                // run of equal category values and packed with the grouped layout.
                if (comboBox1kindtag.Text != "未选定")
                {
                    // temp1 starts as the category of the first visited row and always holds the
                    // category of the folder currently being filled.
                    temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                    // The upper bound is RowCount - 1, so this branch visits rows up to index
                    // RowCount - 2.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                    {
                        // Rows must be sorted by category, because a new folder is opened whenever
                        // the value changes. Categories A, A, B, A produce three folders: A with
                        // two points, B with one, and A with one.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)//.Value是另一种形式,设置排序列，些代码实现同excel分类，但未进行全nullstring异常检测
                        {
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // creatpointname(i) gives the placemark name. The same text,
                                    // with the row index appended, also forms the style ids
                                    // generated for this row further down.
                                    plackname = creatpointname(i);

                                    // yyfg is the style reference for this placemark. It must
                                    // match an id that is emitted into IconSyle below: "ABC" in
                                    // shared mode, or plackname + i followed by "号塔" or "号塔正常" per
                                    // row. For plackname "A" at row 5 that is "A5号塔".
                                    if (!IsShareIconMode)
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)
                                            {
                                                // With checkBoxXmlStyle checked, the reference comes
                                                // straight from a grid column, and the style text
                                                // itself is taken from other columns below.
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
                                        // This pairs with the shared style that is always given
                                        // the id "ABC" when ShareIconCheckedBox is checked.
                                        // IsShareIconMode and that checkbox need to agree, or the
                                        // reference names a style that is never written.
                                        yyfg = "ABC";
                                    }
                                    // kmldata and kmldata2 are built in parallel. They differ only
                                    // in the picture markup, which comes from
                                    // creatpointinnerpictureforkmz or creatpointinnerpicture.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    // In grouped output each description column becomes an <hr>
                                    // line holding the column header, a colon and the cell value.
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    // Each checked table column's cell is converted to HTML and
                                    // appended after the text lines.
                                    for (int k = 0; k < htmltablelist.Count; k++)
                                    {
                                        description = description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[k]), i].Value.ToString());
                                    }
                                    // The advertisement is appended unless isreg is true and
                                    // checkBox1 is checked; every other combination adds it.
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
                                    // Coordinates are written as longitude then latitude,
                                    // converted with the same parser the distance pass used.
                                    // Grouped placemarks end with qjzbsj, with no altitude taken
                                    // from the grid.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rb_dfmne.Checked)
                                    {
                                        // This is the PTKdmf2d variant of the same placemark text.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rbDMSLikeDStyle.Checked)
                                    {
                                        // This is the RTKdmf2d variant of the same placemark text.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        // Raw cell text is copied into the coordinates here, so it
                                        // must already be decimal degrees using '.'.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }
                                //kml文件描述信息在标注常规站点的地方赋空
                                description = "";
                                // The style values below are computed for every row with a
                                // non-null longitude cell, even when its coordinate text is blank
                                // and no placemark was written. Each value falls back to a form
                                // default when its combo shows the placeholder or its cell is
                                // blank.
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = ToHexColor(this.NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox5.Checked)
                                        {
                                            // With checkBox5 checked, the cell holds a level
                                            // number that getColorFromLevelNumber maps to a
                                            // colour. Otherwise the cell text is used as the
                                            // colour as it stands.
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }
                                        else
                                        {
                                            NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(this.NormalIconColorButton8.BackColor);
                                    }

                                }
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox6.Checked)
                                        {
                                            // This scales the icon by the cell value. With a base
                                            // of 1.0, cell 50, numericUpDown8 at 100 and
                                            // numericUpDown6 at 2, the result is 1.0 + 50 / 100 ×
                                            // 2 = 2.0. Decimal.Parse throws on non-numeric text,
                                            // and a zero in numericUpDown8 throws
                                            // DivideByZeroException.
                                            NormalIconScald = (NormalIconScale.Value + (Decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                        }


                                    }
                                    else
                                    {
                                        if (checkBox6.Checked)
                                        {
                                            // In proportional mode a blank cell gives a scale of
                                            // "0.0" instead of the default.
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }

                                    }

                                }
                                // Only the file name goes into the style href, while the full path
                                // is queued in pics. In this branch every pics entry is zipped at
                                // the archive root, where the bare name resolves.
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The default icon's source path is read from the Tag of
                                    // NormalIcon's background image, so that Tag must hold a file
                                    // path.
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
                                        // The Contains check keeps each image path from being
                                        // queued more than once while rows are processed.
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
                                // A label colour cell is used as written when non-blank; otherwise
                                // the button's colour is converted with ToHexColor.
                                if (NormalLabelColorcomboBox1.Text == "未选定")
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
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // With checkBox6 checked, a non-blank label-scale cell only
                                    // switches the label to the NormalLabelScale default, and a
                                    // blank cell gives "0.0". The cell's value itself is not used.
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
                                        // Without proportional mode, the trimmed cell text is
                                        // used, or the default when it is blank.
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }


                                }
                                // Highlight colour and scale follow the same rule: the cell value
                                // when non-blank, otherwise the form default.
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    HighlightIconColord = ToHexColor(this.HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(this.HiglightIconColorButton.BackColor);
                                    }

                                }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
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
                                // Unlike the normal icon, the default highlight icon is added to
                                // the archive immediately. icons records its path so AddFile is
                                // not called twice for the same file.
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        // An empty directory argument puts the entry at the
                                        // archive root, matching the bare file name used as the
                                        // href.
                                        zip.AddFile(HiglightIcon.BackgroundImage.Tag.ToString(), "");
                                        icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }


                                }
                                else
                                {
                                    // A highlight icon named in the grid is queued in pics like
                                    // the normal icons and is packed at the end.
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

                                        if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            zip.AddFile(HiglightIcon.BackgroundImage.Tag.ToString(), "");
                                            icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }
                                // Highlight label colour and scale use the same cell-or-default
                                // fallback as the other highlight values.
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                {
                                    HighlightLabelColord = ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                    }

                                }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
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



                                // In shared mode IconSyle is replaced on every row, not appended.
                                // One "ABC" style therefore remains, built from form defaults but
                                // carrying the hrefs resolved for the last row that reached this
                                // step.
                                if (ShareIconCheckedBox.Checked)
                                {

                                    if (isHightlightMode)
                                    {
                                        // The cr helper builds a style carrying both normal and
                                        // highlight settings; without highlight mode only the
                                        // normal style is built.
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(this.NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(this.NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(this.HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(this.HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                    }
                                    else
                                    {

                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(this.NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(this.NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }

                                }
                                else
                                {
                                    // Without sharing, each row appends its own styles, so
                                    // IconSyle grows by one set for every styled row.
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            // This emits three pieces for one row: the id "号塔"
                                            // referenced by the placemark, then the styles "号塔正常"
                                            // and "号塔高亮" that carry the resolved normal and
                                            // highlight values.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                        }
                                        else
                                        {
                                            // In XML-style mode the three columns hold ready-made
                                            // style text. Each piece is appended only if IconSyle
                                            // does not already contain it, so rows sharing a style
                                            // add it once.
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
                                        // Without highlight mode only the "号塔正常" style is emitted,
                                        // matching the yyfg reference used for that case.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }

                                }

                            }
                        }
                        else
                        {
                            // A category change closes the folder collected so far under the old
                            // category name and adds it to pointcolect before the current row is
                            // processed.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            // temp1 moves to the new category so that following rows with the same
                            // value join the folder opened here.
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            // Concatenating null behaves like an empty string in C#, so the next
                            // append starts the new folder's content from nothing.
                            kmldata = null;
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // From here to the end of this block the code repeats the
                                    // same-category path for the first row of a new folder. The
                                    // two copies must be changed together.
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

                                    // Description lines use the same <hr> format as in the
                                    // same-category path.
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int k = 0; k < htmltablelist.Count; k++)
                                    {
                                        description = description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[k]), i].Value.ToString());
                                    }

                                    // This is the same advertisement rule as above.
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
                                    // This is the same coordinate dispatch as above, ending with
                                    // qjzbsj.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rb_dfmne.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rbDMSLikeDStyle.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }
                                //kml文件描述信息在标注常规站点的地方赋空
                                description = "";
                                // The style resolution repeats the same-category path step for
                                // step.
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = ToHexColor(this.NormalIconColorButton8.BackColor);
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
                                        NormalIconColord = ToHexColor(this.NormalIconColorButton8.BackColor);
                                    }

                                }
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox6.Checked)
                                        {
                                            // The proportional scale formula is the same as above.
                                            NormalIconScald = (NormalIconScale.Value + (Decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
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
                                // Normal icon paths again go into pics with bare-file-name hrefs.
                                if (NormalIconHrefcomboBox5.Text == "未选定")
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
                                if (NormalLabelColorcomboBox1.Text == "未选定")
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
                                if (NormalLabelScalcomboBox3.Text == "未选定")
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
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    HighlightIconColord = ToHexColor(this.HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(this.HiglightIconColorButton.BackColor);
                                    }

                                }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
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
                                // The default highlight icon is again added at once to the archive
                                // root, guarded by icons.
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        zip.AddFile(HiglightIcon.BackgroundImage.Tag.ToString(), "");
                                        icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());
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

                                        if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            zip.AddFile(HiglightIcon.BackgroundImage.Tag.ToString(), "");
                                            icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                {
                                    HighlightLabelColord = ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                    }

                                }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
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
                                // Shared and per-row style emission repeat the rules of the
                                // same-category path.
                                if (ShareIconCheckedBox.Checked)
                                {

                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(this.NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(this.NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(this.HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(this.HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                    }
                                    else
                                    {

                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(this.NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(this.NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }

                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                        }
                                        else
                                        {
                                            // Style XML from grid columns is again deduplicated by
                                            // a text containment check against IconSyle.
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
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }




                                }

                            }
                        }

                    }
                    // After the loop the last open folder has not been closed yet, so it is
                    // wrapped and appended here.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    // The document name comes from saveFileDialog1.FileName, not from savepath,
                    // followed by every collected style and then every folder.
                    kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    // The extension check is case-sensitive. "route" becomes "route.kml", while
                    // "route.KML" becomes "route.KML.kml".
                    if (Path.GetExtension(savepath) != ".kml")
                    {
                        savepath = savepath + ".kml";
                    }
                    File.WriteAllText(savepath, kmldata3, Encoding.UTF8);
                    // The KML file is queued with the images so that it lands inside the archive.
                    pics.Add(savepath);
                    // DedupStringList is applied before zipping, and its result replaces pics.
                    pics = DedupStringList(pics);

                    IEnumerable<string> strings1 = pics.OfType<string>();

                    // Everything in pics is stored at the archive root, matching the bare file
                    // names written as hrefs in this branch.
                    zip.AddFiles(strings1, "");

                    // The KMZ takes the KML's base name, so "route.kml" is packed into
                    // "route.kmz".
                    zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                    // Only the KMZ remains after this delete, until the unzip below writes its
                    // contents out again.
                    File.Delete(savepath);
                    // The archive is extracted into a folder named after the file, next to it;
                    // "D:\out\route.kmz" extracts into "D:\out\route".
                    unzip(Path.ChangeExtension(savepath, ".kmz"), Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath));
                    // pics is emptied so the next export starts without this run's files.
                    pics.Clear();
                    button3.Enabled = true;
                }
                #endregion
                else
                {
                    // Without a category, this loop runs to the last grid row and writes one
                    // placemark per row, with altitude and per-point distances.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {

                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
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
                                // Only kmldata is completed in this branch; kmldata2 receives the
                                // placemark opening text but is not finished here.
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    // Each description column becomes one table row holding the
                                    // header and the cell value.
                                    description = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                                }
                                // The rows are wrapped in a bordered table before the HTML tables
                                // and the advertisement are appended.
                                description = "<table border=\"1\">" + description + "</table>";
                                for (int k = 0; k < htmltablelist.Count; k++)
                                {
                                    description = description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[k]), i].Value.ToString());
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
                                // altText closes the coordinates with the altitude and sets
                                // altitudeMode from comboBox2. With altitude cell "35" and mode
                                // "absolute" it gives
                                // ",35</coordinates><altitudeMode>absolute</altitudeMode></Point></Placemark>".
                                // Without an altitude column the altitude is 0.
                                if (AltcomBox.Text == "未选定")
                                {
                                    altText = ",0</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                else
                                {
                                    altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                // distanceList gains one entry per completed segment, and
                                // fulldistance sums all but the newest entry, giving the distance
                                // from the start to this point. With segments 100 and 150, the
                                // first point reports 0 from the start and 250 to the end, and the
                                // second reports 100 and 150.
                                if (rB_dmsStyle.Checked)
                                {
                                    if (i < dataGridView1.RowCount - 1)
                                    {
                                        if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            for (int m = 0; m < distanceList.Count - 1; m++)
                                            {
                                                fulldistance += (double)distanceList[m];
                                            }
                                            // The distance text goes before the description, so it
                                            // appears first in the balloon. It is only added for
                                            // points that begin a segment.
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }
                                            // fulldistance is reset after every use because it is
                                            // recomputed from distanceList for each point.
                                            fulldistance = 0;
                                        }
                                    }
                                    // Coordinates here end with altText instead of qjzbsj, so the
                                    // altitude and altitudeMode enter the point.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    // This is the same distance bookkeeping, with PTKdmf2d
                                    // parsing.
                                    if (i < dataGridView1.RowCount - 1)
                                    {
                                        if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            for (int m = 0; m < distanceList.Count - 1; m++)
                                            {
                                                fulldistance += (double)distanceList[m];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }
                                            fulldistance = 0;
                                        }
                                    }
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    // This is the same distance bookkeeping, with RTKdmf2d
                                    // parsing.
                                    if (i < dataGridView1.RowCount - 1)
                                    {
                                        if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            for (int m = 0; m < distanceList.Count - 1; m++)
                                            {
                                                fulldistance += (double)distanceList[m];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }
                                            fulldistance = 0;
                                        }
                                    }
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else
                                {
                                    // This is the same distance bookkeeping for plain decimal
                                    // degrees.
                                    if (i < dataGridView1.RowCount - 1)
                                    {
                                        if (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                            distanceList.Add(linedistance);
                                            for (int m = 0; m < distanceList.Count - 1; m++)
                                            {
                                                fulldistance += (double)distanceList[m];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }
                                            fulldistance = 0;
                                        }
                                    }
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;
                                }

                                //kml文件描述信息在标注常规站点的地方赋空
                                description = "";
                                // The style values resolve the same way as in the grouped branch,
                                // except for how icon hrefs are bundled.
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = ToHexColor(this.NormalIconColorButton8.BackColor);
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
                                        NormalIconColord = ToHexColor(this.NormalIconColorButton8.BackColor);
                                    }
                                }
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = (NormalIconScale.Value + (Decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            // This branch trims the raw scale cell, while the
                                            // grouped branch copies it untrimmed.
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
                                // The default normal icon goes into icons, which are zipped at the
                                // archive root, so the bare file name serves as its href.
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!icons.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        icons.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // A non-blank cell that does not start with "http:" or
                                    // "https:" is a local path. It is queued in pics and
                                    // referenced as "files/" plus the file name, because pics are
                                    // zipped into a "files" folder.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("http:") && !dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("https:"))
                                    {
                                        NormalIconHrefd = "files/" + Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
                                        }


                                    }
                                    else if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        // A blank cell falls back to the default icon at the
                                        // archive root.
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());

                                        if (!icons.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            icons.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // A web address is written unchanged as the href and
                                        // nothing is added to the archive for it.
                                        NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                                    }

                                }
                                if (NormalLabelColorcomboBox1.Text == "未选定")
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
                                if (NormalLabelScalcomboBox3.Text == "未选定")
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
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    HighlightIconColord = ToHexColor(this.HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(this.HiglightIconColorButton.BackColor);
                                    }

                                }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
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
                                // The default highlight icon is recorded in icons and zipped at
                                // the end, not added immediately as in the grouped branch.
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }


                                }
                                else
                                {
                                    // The highlight href applies the same three cases, but trims
                                    // the cell before checking for "http:" and "https:".
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("http:") && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("https:"))
                                    {
                                        HighlightIconHrefd = "files/" + Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }

                                    }
                                    else if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());

                                        if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                    }

                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                {
                                    HighlightLabelColord = ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                    }

                                }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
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
                                // Shared and per-row style emission follow the same rules as in
                                // the grouped branch.
                                if (ShareIconCheckedBox.Checked)
                                {

                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(this.NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(this.NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(this.HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(this.HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                    }
                                    else
                                    {

                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(this.NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(this.NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }

                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);

                                        }
                                        else
                                        {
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
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }




                                }

                            }
                        }

                    }

                    // The filter and the file name prepared here affect the next use of
                    // saveFileDialog1; this export already has its savepath.
                    saveFileDialog1.Filter = "KML&KMZ文件|*.kml;*.kmz";  //如果不添加，会用excel文件名
                    saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(textBox4.Text);
                    // The document name in this branch is taken from savepath, and all collected
                    // styles come before the placemarks.
                    kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(savepath) + "</name>" + IconSyle + kmldata + "</Document></kml>";

                    if (Path.GetExtension(savepath) != ".kml")
                    {
                        savepath = savepath + ".kml";
                    }
                    // This .kml stays on disk next to the KMZ.
                    File.WriteAllText(savepath, kmldata, Encoding.UTF8);
                    // The name returned by MyPinYin.PinYinConverter.Get is used below as a file
                    // name and as a folder name.
                    string pinyinShortName = MyPinYin.PinYinConverter.Get(Path.GetFileName(savepath));
                    string zhFilePath = Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + pinyinShortName;
                    // A second copy under the converted name is what goes into the KMZ. If the
                    // converted name equals the original, both paths are the same file and the
                    // delete at the end removes the only .kml.
                    File.WriteAllText(zhFilePath, kmldata, Encoding.UTF8);
                    // The copy in gisTemp is the source file for every format conversion below.
                    File.WriteAllText(gisTemp + Path.DirectorySeparatorChar + pinyinShortName, kmldata, Encoding.UTF8);
                    // All six output folders are created whether or not any conversion box is
                    // checked; Directory.CreateDirectory also does nothing if a folder exists.
                    targetShpFolder = convertPathShpPoint + Path.DirectorySeparatorChar + pinyinShortName;

                    if (!Directory.Exists(targetShpFolder))
                    {
                        Directory.CreateDirectory(targetShpFolder);
                    }
                    targetCadFolder = convertPathCadPoint + Path.DirectorySeparatorChar + pinyinShortName;

                    if (!Directory.Exists(targetCadFolder))
                    {
                        Directory.CreateDirectory(targetCadFolder);
                    }
                    targetKmlFolder = convertPathKmlPoint + Path.DirectorySeparatorChar + pinyinShortName;

                    if (!Directory.Exists(targetKmlFolder))
                    {
                        Directory.CreateDirectory(targetKmlFolder);
                    }
                    targetGmlFolder = convertPathGmlPoint + Path.DirectorySeparatorChar + pinyinShortName;

                    if (!Directory.Exists(targetGmlFolder))
                    {
                        Directory.CreateDirectory(targetGmlFolder);
                    }
                    targetGpxFolder = convertPathGpxPoint + Path.DirectorySeparatorChar + pinyinShortName;

                    if (!Directory.Exists(targetGpxFolder))
                    {
                        Directory.CreateDirectory(targetGpxFolder);
                    }
                    targetMapinfoFolder = convertPathMapinfoPoint + Path.DirectorySeparatorChar + pinyinShortName;

                    if (!Directory.Exists(targetMapinfoFolder))
                    {
                        Directory.CreateDirectory(targetMapinfoFolder);
                    }
                    // Each checked box converts the gisTemp copy. For example, a converted name
                    // "lujing.kml" gives the output path "<folder>\lujing.shp".
                    if (checkBox8.Checked)
                    {
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.shp), Path.ChangeExtension(targetShpFolder + Path.DirectorySeparatorChar + pinyinShortName, ".shp"), gisTemp + Path.DirectorySeparatorChar + pinyinShortName);
                        // After the conversion the output folder is passed to MoveGisFolder with a
                        // destination beside savepath, named after the file plus a format suffix.
                        MoveGisFolder(targetShpFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + "Shp文件");
                    }
                    if (checkBox9.Checked)
                    {
                        // DXF output follows the same steps, with a "CAD文件" suffix on the
                        // destination.
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.dxf), Path.ChangeExtension(targetCadFolder + Path.DirectorySeparatorChar + pinyinShortName, ".dxf"), gisTemp + Path.DirectorySeparatorChar + pinyinShortName);
                        MoveGisFolder(targetCadFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + "CAD文件");
                    }
                    if (checkBox10.Checked)
                    {
                        // GML output follows the same steps, with a "GML文件" suffix.
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gml), Path.ChangeExtension(targetGmlFolder + Path.DirectorySeparatorChar + pinyinShortName, ".gml"), gisTemp + Path.DirectorySeparatorChar + pinyinShortName);
                        MoveGisFolder(targetGmlFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + "GML文件");
                    }
                    if (checkBox11.Checked)
                    {
                        // GPX output follows the same steps, with a "Gpx文件" suffix.
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gpx), Path.ChangeExtension(targetGpxFolder + Path.DirectorySeparatorChar + pinyinShortName, ".gpx"), gisTemp + Path.DirectorySeparatorChar + pinyinShortName);
                        MoveGisFolder(targetGpxFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + "Gpx文件");
                    }
                    if (checkBox12.Checked)
                    {
                        // MapInfo output is written as ".tab", with a "Mapinfo文件" suffix.
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.mapinfo), Path.ChangeExtension(targetMapinfoFolder + Path.DirectorySeparatorChar + pinyinShortName, ".tab"), gisTemp + Path.DirectorySeparatorChar + pinyinShortName);
                        MoveGisFolder(targetMapinfoFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + "Mapinfo文件");
                    }



                    // pics is deduplicated before zipping, so each local image path is passed to
                    // AddFiles only once.
                    pics = DedupStringList(pics);

                    IEnumerable<string> strings1 = pics.OfType<string>();

                    IEnumerable<string> strings2 = icons.OfType<string>();

                    // Local images go under "files" in the archive, matching the "files/" hrefs
                    // written for grid-supplied icons.
                    zip.AddFiles(strings1, "files");
                    // Default icons go to the archive root, matching their bare file-name hrefs.
                    zip.AddFiles(strings2, "");
                    // The KML copy under the converted name is placed at the archive root.
                    zip.AddFile(zhFilePath, "");
                    // The KMZ shares savepath's base name, for example "route.kml" next to
                    // "route.kmz".
                    zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                    // The converted-name copy is removed once it is inside the archive, while the
                    // gisTemp copy stays.
                    File.Delete(zhFilePath);
                    pics.Clear();
                }
                // Both branches reach this message; the grouped branch has already re-enabled the
                // button, so enabling it again changes nothing.
                MessageBox.Show("已经生成点文件");
                button3.Enabled = true;
            }

        }
    }
}
