/*
 * Turns the rows of dataGridView1 into a point KMZ. After checking that longitude and latitude
 * columns are chosen, it copies the combo selections into form fields, clears the shared buffers
 * and sums the segment lengths between consecutive rows. Each row with coordinates becomes a
 * Placemark string built from grid cells or from the form's default controls. Style XML
 * accumulates in IconSyle and icon file paths collect in pics. With a kind column chosen, runs of
 * equal kind values become Folder elements; otherwise placemarks go straight into the document
 * with an altitude. The KML is written, zipped with the icons into a .kmz, and the .kml is
 * deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using System.Collections;
using System.Data.OleDb;
using System.Drawing.Drawing2D;
using Ionic.Zip;
using EXCEL转KML高级模式通用版本改版;
using System.Drawing.Imaging;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        #region 创建点图数据
        /// <summary>
        /// Reads all its settings from the form's controls rather than from parameters. savepath is
        /// the target file; it gets ".kml" appended unless it already ends that way, and the
        /// archive takes the same name with ".kmz". Both coordinate columns must be chosen before
        /// anything else runs, and each normal exit re-enables button3. Cells are read with
        /// Value.ToString(), so the longitude cell is the only one checked for null; a null cell in
        /// any other column this method reads throws NullReferenceException.
        /// </summary>
        public void createpoint20151213(string savepath)
        {
            // Convert.ToInt32 throws FormatException on text that is not a whole number, so both
            // boxes must hold integers before any work starts. This method stores TablehasLonStart
            // but does not read it again.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // Every row loop below starts at LonLatStartRow - 1, which is two less than the number
            // typed. Example: textBox6 = 3 gives LonLatStartRow 2 and a first grid row index of 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // A combo whose text is "未选定" has no column chosen. Without both a longitude and a
            // latitude column nothing can be placed, so the method shows a message, re-enables
            // button3 and returns without touching any buffer, list or file.
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                // Re-enabling button3 here lets the user pick the column and start again; nothing
                // has been cleared or written at this point.
                button3.Enabled = true;
            }
            else
                if (LatitudeColumncomboBox1.Text == "未选定")
                {
                    button3.Enabled = true;
                    MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                }
                else
                {
                    // Each SelectedIndex is used directly as a dataGridView1 column index, so the
                    // entries of these combos must line up one to one with the grid's columns. A
                    // combo with nothing selected gives -1; the style columns are only read
                    // further down when the matching combo's text is not "未选定".
                    LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                    LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                    // AltColumn is read only in the flat path and only when AltcomBox is not
                    // "未选定"; the grouped path ends every placemark with qjzbsj and never reads it.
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
                    // kindtag is the grouping column. Whether grouping happens at all is decided
                    // later by comboBox1kindtag.Text, not by this index.
                    kindtag = comboBox1kindtag.SelectedIndex;
                    // Reset the per-run buffers. They are form fields that the row loops extend
                    // with +=, so without this a second run would keep the previous run's
                    // placemarks, styles and description text in front of the new ones. pics is
                    // not cleared here; it is emptied after each archive is saved.
                    pointnamearray.Clear();
                    pointdescriptionarray.Clear();
                    pointpicturearray.Clear();
                    targetexcellist.Clear();
                    htmltablelist.Clear();
                    // description, yyfg, kmldata, kmldata2 and IconSyle must start empty because
                    // the loops grow them in place; kmldata3 is assigned whole at the end and
                    // needs no reset.
                    description = "";
                    yyfg = "";
                    kmldata = "";
                    kmldata2 = "";
                    IconSyle = "";
                    // pointcolect collects finished Folder elements in grouped mode; plackname
                    // always holds the name of the most recently built placemark.
                    pointcolect.Clear();
                    plackname = "";
                    // starttoenddistance must be zero here because the pre-pass below only adds to
                    // it; it then stays fixed for the whole placemark loop.
                    distanceList.Clear();
                    linedistance = 0;
                    starttoenddistance = 0;
                    // The indices of ticked items are stored as strings. Where this method reads
                    // pointdescriptionarray and htmltablelist, it turns them back into numbers
                    // with Convert.ToInt32 and uses them as grid column indices. Example: ticking
                    // items 0 and 3 gives ["0", "3"] and reads columns 0 and 3.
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
                    // Columns ticked in checkedListBoxTable have their cell text run through
                    // Excel2Html and appended to each placemark's description.
                    for (int i = 0; i < checkedListBoxTable.Items.Count; i++)
                    {
                        if (checkedListBoxTable.GetItemChecked(i))
                        {
                            htmltablelist.Add(i.ToString());
                        }
                    }
                    // targetexcellist is filled the same way from targetexcelname, using k as the
                    // item index.
                    for (int k = 0; k < targetexcelname.Items.Count; k++)
                    {
                        if (targetexcelname.GetItemChecked(k))
                        {
                            targetexcellist.Add(k.ToString());
                        }
                    }
                    // Reset again just before the pre-pass so the per-segment figures start from
                    // an empty list.
                    distanceList.Clear();
                    linedistance = 0;
                    // Pre-pass that sums the whole route length into starttoenddistance. It has to
                    // finish before any placemark is written, because each placemark's label shows
                    // the distance still to go. It runs only when distance_checkBox is ticked, so
                    // with the box clear the total stays 0.
                    if (distance_checkBox.Checked)
                    {
                        // A segment is counted only when row i and row i + 1 both have non-blank
                        // coordinates, so a blank row splits the route and the gap across it adds
                        // nothing. Example: rows A, B, blank, C add only the A-to-B segment. A
                        // null longitude cell skips the row; a null latitude cell beside a filled
                        // longitude cell throws.
                        for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // The coordinate format is chosen by radio button in a fixed
                                    // order: rB_dmsStyle converts with dmf2d, rb_dfmne with
                                    // PTKdmf2d, rbDMSLikeDStyle with RTKdmf2d, and otherwise the
                                    // cell text is parsed directly. The same order is repeated
                                    // wherever coordinates are read, so the pre-pass, the labels
                                    // and the written coordinates all use one format.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // The i < RowCount - 1 test keeps the i + 1 read inside
                                        // the grid. Convert.ToString turns a null neighbour cell
                                        // into an empty string, so a null next row counts as blank
                                        // instead of throwing.
                                        if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                        {
                                            // GetDistance takes latitude before longitude for each
                                            // point, the reverse of the longitude,latitude order
                                            // written into the KML coordinates. Its result is
                                            // added to the running total.
                                            linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            starttoenddistance += linedistance;
                                        }
                                    }
                                    else
                                        if (rb_dfmne.Checked)
                                        {
                                            if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                            {
                                                linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                                starttoenddistance += linedistance;
                                            }
                                        }
                                        else
                                            if (rbDMSLikeDStyle.Checked)
                                            {
                                                // Same again with RTKdmf2d as the converter.
                                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                                {
                                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                                    starttoenddistance += linedistance;
                                                }
                                            }
                                            else
                                            {
                                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                                {
                                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                                    starttoenddistance += linedistance;
                                                }
                                            }

                                }
                            }
                        }
                        // The list and the last segment are cleared so the flat loop can rebuild
                        // per-row figures from scratch; only starttoenddistance carries over.
                        distanceList.Clear();
                        linedistance = 0;
                    }
                    // Grouped mode: a kind column is chosen, and consecutive rows with the same
                    // kind value go into one Folder named after that value. Grouping follows row
                    // order, not distinct values: kinds A, A, B, A produce three folders, named A,
                    // B and A.
                    if (comboBox1kindtag.Text != "未选定")
                    {
                        // temp1 holds the kind of the group being filled. Seeding it from the
                        // first data row means that row starts the first folder instead of closing
                        // an empty one.
                        temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                        // This loop stops at RowCount - 1, one grid row earlier than the pre-pass
                        // and the flat loop, so the grid's last row is not turned into a placemark
                        // here.
                        for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                        {
                            // Same kind as the open folder: the row's placemark is appended to
                            // kmldata. The else branch below closes the folder first and then
                            // builds the row in almost the same way.
                            if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                            {
                                // Only a null longitude cell skips the row entirely. The
                                // blank-coordinate test below skips just the placemark; the style
                                // section after it still runs for the row.
                                if (dataGridView1[LongitudeColumn, i].Value != null)
                                {
                                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                    {
                                        // plackname comes from creatpointname. It is both the
                                        // placemark's visible name and the prefix of the per-row
                                        // style ids, which also carry the row index, so two rows
                                        // with the same name still get distinct ids: name P at row
                                        // 5 gives the id P5号塔.
                                        plackname = creatpointname(i);
                                        // yyfg is the style reference written into the placemark.
                                        // With IsShareIconMode it is the fixed id "ABC", the id
                                        // the shared-style branch below passes to cr. Otherwise it
                                        // names this row's own style: the pair id in highlight
                                        // mode, the normal id without it, or in XML-style mode the
                                        // text of a grid column.
                                        if (!IsShareIconMode)
                                        {
                                            if (isHightlightMode)
                                            {
                                                if (checkBoxXmlStyle.Checked)
                                                {
                                                    // In XML-style mode the reference is the
                                                    // comboBoxPairStyletag column's cell text, written
                                                    // as it stands.
                                                    yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                                }
                                                else
                                                {
                                                    yyfg = plackname + i.ToString() + "号塔";
                                                }
                                            }
                                            else
                                            {
                                                // Without highlight mode the reference names the
                                                // normal style alone, the same id the style section
                                                // below creates for this row.
                                                yyfg = plackname + i.ToString() + "号塔正常";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = "ABC";
                                        }
                                        // The placemark is assembled by string concatenation from
                                        // the form's fragment fields and the row's values.
                                        // kmldata2 receives the same text, except that its picture
                                        // HTML comes from creatpointinnerpicture instead of
                                        // creatpointinnerpictureforkmz.
                                        kmldata += conplacemarkname + plackname + condescriptiontxt;
                                        kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                        // Each chosen description column adds one table row of
                                        // header text and cell text to description. The collected
                                        // rows are then wrapped in a bordered table. description
                                        // is a field, so it is cleared after the row; otherwise
                                        // the next placemark would carry this row's table too.
                                        for (int j = 0; j < pointdescriptionarray.Count; j++)
                                        {
                                            description += "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                                        }
                                        description = "<table border=\"1\">" + description + "</table>";
                                        // Columns ticked in checkedListBoxTable follow the table,
                                        // each cell converted by Excel2Html.
                                        for (int j = 0; j < htmltablelist.Count; j++)
                                        {
                                            description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                        }
                                        // The advertisement text is appended whenever isreg is
                                        // false, and when isreg is true only if checkBox1 is
                                        // unticked.
                                        if (!isreg)
                                        {
                                            description += Environment.NewLine + advertisement;
                                        }
                                        else
                                        {
                                            if (!checkBox1.Checked)
                                            {
                                                description += Environment.NewLine + advertisement;
                                            }
                                        }
                                        // Coordinates go out longitude first, then latitude, as
                                        // KML requires, converted by the same radio-button choice
                                        // as in the pre-pass. qjzbsj follows, so the grouped path
                                        // writes no altitude column.
                                        if (rB_dmsStyle.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                            if (rb_dfmne.Checked)
                                            {
                                                kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                                kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            }
                                            else
                                                if (rbDMSLikeDStyle.Checked)
                                                {
                                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                                }
                                                else
                                                {
                                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                                }
                                    }
                                    // Everything from here to the style append runs for every row
                                    // whose longitude cell is non-null, even if the coordinate
                                    // check above skipped its placemark. Each style value follows
                                    // one rule: if its combo reads "未选定", the form control's value
                                    // is used; otherwise the row's cell is used when it is not
                                    // blank, falling back to the control when it is.
                                    description = "";
                                    if (NormalIconColorcomboBox7.Text == "未选定")
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                        {
                                            // With checkBox5 ticked the cell holds a level number
                                            // that getColorFromLevelNumber maps to a colour
                                            // string; otherwise the cell text is taken as the
                                            // colour as it is.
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
                                    // Normal icon scale: the NormalIconScale control, or the row's
                                    // cell, whose meaning depends on checkBox6.
                                    if (NormalIconScalcomboBox6.Text == "未选定")
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                        {
                                            // With checkBox6 ticked the cell is a magnitude added
                                            // to the base scale: NormalIconScale + cell /
                                            // numericUpDown8 * numericUpDown6, evaluated left to
                                            // right in decimal. Example: base 1, cell 50,
                                            // numericUpDown8 100 and numericUpDown6 2 give 1 + 0.5
                                            // * 2 = 2. decimal.Parse throws on non-numeric text,
                                            // and numericUpDown8 at 0 throws
                                            // DivideByZeroException.
                                            if (checkBox6.Checked)
                                            {
                                                NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                            }
                                            else
                                            {
                                                NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // In this mode a blank cell gives scale 0.0 instead of
                                            // the base value; with checkBox6 clear it gives the
                                            // base value.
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
                                    // The style refers to the icon by file name only, while the
                                    // full path goes into pics. The archive later stores every
                                    // pics entry at its root, so the bare name in the KML matches
                                    // the packed file. The default icon's path is read from the
                                    // BackgroundImage's Tag, which therefore must be set.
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
                                        // In grouped mode a non-blank cell is taken as a local
                                        // path without checking that it exists: its file name goes
                                        // into the style and the full text into pics for packing.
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
                                    // Label colour: the cell text, or the button's colour through
                                    // ToHexColor. Unlike the icon colour there is no level-number
                                    // mapping.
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
                                        // With checkBox6 ticked the label scale cell acts only as
                                        // a switch: any non-blank value gives the base
                                        // NormalLabelScale, a blank one gives 0.0. The cell's own
                                        // number is not used.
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
                                            // Without checkBox6 the trimmed cell text is the label
                                            // scale, or the base control value when the cell is
                                            // blank.
                                            NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                        }
                                    }
                                    // The highlight values follow the plain rule: no checkBox5
                                    // colour mapping and no checkBox6 offset.
                                    if (HighlightIconColorcomboBox9.Text == "未选定")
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
                                    // The highlight icon path is handled like the normal one: bare
                                    // file name into the style, full path into pics once.
                                    if (HighlightIconHrefcomboBox4.Text == "未选定")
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
                                    if (HighlightLabelColorcomboBox11.Text == "未选定")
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
                                    // Highlight label scale is the cell text as it stands, or
                                    // HiglightLabelScal when blank or when no column is chosen.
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
                                    // ShareIconCheckedBox replaces IconSyle with one style under
                                    // the id "ABC", built from the form controls and the current
                                    // hrefs. Because it is reassigned for every row, after the
                                    // loop it holds the style made for the last row handled.
                                    // Without the box, each row appends its own styles.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
                                            // creatpointarraystyle receives the normal icon
                                            // colour, scale, href, label colour and label scale,
                                            // then the five highlight values in the same order.
                                            IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                        }
                                        else
                                        {
                                            // Without highlight mode only the normal set is
                                            // passed, to cr.creatzdyplacemarkstyle.
                                            IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (isHightlightMode)
                                        {
                                            // Generated styles: creatzdyiconfrom receives the id
                                            // that yyfg references in highlight mode, and the two
                                            // creatzdyplacemarkstyle calls get the normal and
                                            // highlight ids, built from the same prefix with the
                                            // 正常 and 高亮 suffixes. These ids must match the yyfg
                                            // text built above, or placemarks would point at
                                            // styles that do not exist.
                                            if (!checkBoxXmlStyle.Checked)
                                            {
                                                IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                            }
                                            else
                                            {
                                                // XML-style mode: three grid columns hold ready-made
                                                // style XML. Each is appended only if IconSyle does
                                                // not already contain that exact text, so rows
                                                // sharing a style add it once. The test is a
                                                // substring search, so a snippet that already
                                                // appears inside an earlier one is skipped as well.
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
                                            // Without highlight mode only the normal style is
                                            // written, under the id that yyfg references.
                                            IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Kind changed: the finished group's placemarks are wrapped in a
                                // Folder named after the old kind and appended to pointcolect, and
                                // only then does temp1 move to the new kind. Setting kmldata to
                                // null is enough to empty it, because string concatenation treats
                                // null as an empty string.
                                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                                temp1 = dataGridView1[kindtag, i].Value.ToString();
                                pointcolect.Append(kmldata);
                                kmldata = null;
                                if (dataGridView1[LongitudeColumn, i].Value != null)
                                {
                                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                    {
                                        // From here the new row is handled as in the same-kind
                                        // branch, with one difference: description columns are
                                        // written as <hr> header:value pieces instead of rows of a
                                        // bordered table.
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
                                        // kmldata now starts the new group with this row's
                                        // placemark; kmldata2 keeps growing across groups without
                                        // folders.
                                        kmldata += conplacemarkname + plackname + condescriptiontxt;
                                        kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                        // Each chosen column adds an <hr> piece holding the header
                                        // text, a colon and the cell text.
                                        for (int j = 0; j < pointdescriptionarray.Count; j++)
                                        {
                                            description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                        }
                                        // HTML tables from checkedListBoxTable columns and the
                                        // advertisement rule are the same as for the other rows.
                                        for (int j = 0; j < htmltablelist.Count; j++)
                                        {
                                            description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                        }
                                        if (!isreg)
                                        {
                                            description += Environment.NewLine + advertisement;
                                        }
                                        else
                                        {
                                            if (!checkBox1.Checked)
                                            {
                                                description += Environment.NewLine + advertisement;
                                            }
                                        }
                                        // Coordinates are converted and written exactly as in the
                                        // same-kind branch, again closed by qjzbsj.
                                        if (rB_dmsStyle.Checked)
                                        {
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                            if (rb_dfmne.Checked)
                                            {
                                                kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                                kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            }
                                            else
                                                if (rbDMSLikeDStyle.Checked)
                                                {
                                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                                }
                                                else
                                                {
                                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                                }
                                    }
                                    // The style values for the first row of the new group are
                                    // resolved by the same rules and the same fallbacks as above.
                                    description = "";
                                    if (NormalIconColorcomboBox7.Text == "未选定")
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
                                                // Same offset formula as above: base scale plus cell
                                                // divided by numericUpDown8 times numericUpDown6.
                                                NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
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
                                    // Icon hrefs are resolved and collected into pics exactly as
                                    // in the same-kind branch.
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
                                    if (HighlightIconHrefcomboBox4.Text == "未选定")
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
                                    if (HighlightLabelColorcomboBox11.Text == "未选定")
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
                                    // As above: a shared "ABC" style replaces IconSyle, otherwise
                                    // the row's own styles are appended.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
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
                        // After the loop the last open group is still in kmldata, so it is wrapped
                        // and appended here. The document then holds the styles first and every
                        // folder after them in row order, and its name is the save file's base
                        // name.
                        kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                        pointcolect.Append(kmldata);
                        kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(savepath) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        // The extension test is case-sensitive: "route.KML" becomes
                        // "route.KML.kml", and "route.kmz" becomes "route.kmz.kml".
                        if (Path.GetExtension(savepath)!=".kml")
                        {
                            savepath +=  ".kml";
                        }
                        // File.WriteAllText writes UTF-8 text without a byte order mark and
                        // replaces any existing file of that name.
                        File.WriteAllText(savepath, kmldata3);
                        // The KML itself joins pics so it is packed alongside the icons.
                        pics.Add(savepath);
                        ZipFile zip = new ZipFile();
                        // DedupStringList removes repeated paths, and OfType<string> yields the
                        // string entries as a typed sequence for AddFiles. The empty directory
                        // argument places every file at the archive root, which is why the styles
                        // refer to icons by bare file name.
                        pics = DedupStringList(pics);
                        IEnumerable<string> SubtractList = pics.OfType<string>();
                        zip.AddFiles(SubtractList, "");
                        // Path.ChangeExtension turns "D:\out\route.kml" into "D:\out\route.kmz".
                        // The .kml is deleted once the archive exists, so only the .kmz remains
                        // beside it.
                        zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                        File.Delete(savepath);
                        // The archive is then extracted by unzip into a folder named after the
                        // base name beside it, for "D:\out\route.kml" the folder "D:\out\route".
                        unzip(Path.ChangeExtension(savepath, ".kmz"), Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath));
                        // pics is cleared only after the archive is saved, so the icon list does
                        // not carry into the next run.
                        pics.Clear();
                        button3.Enabled = true;
                    }
                    else
                    {
                        // Flat mode: no kind column, so every placemark goes straight into
                        // kmldata. Unlike grouped mode, this loop runs to the last grid row,
                        // writes an altitude and adds the distance labels.
                        for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // Name and style reference are chosen by the same rules as in
                                    // grouped mode.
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
                                    // Only kmldata is written to the file here; kmldata2 receives
                                    // the opening fragment as in grouped mode.
                                    kmldata += conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description += "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                                    }
                                    // As in grouped mode, description columns become rows of a
                                    // bordered table, followed by any Excel2Html tables.
                                    description = "<table border=\"1\">" + description + "</table>";
                                    for (int j = 0; j < htmltablelist.Count; j++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                    }
                                    // In this path the advertisement is added only when isreg is
                                    // true and checkBox1 is unticked; with isreg false nothing is
                                    // added.
                                    if (!isreg)
                                    {
                                    }
                                    else
                                    {
                                        if (!checkBox1.Checked)
                                        {
                                            description += Environment.NewLine + advertisement;
                                        }
                                    }
                                    // altText adds the altitude and closes the coordinates, the
                                    // Point and the Placemark. The altitude is 0 when no altitude
                                    // column is chosen and the row's cell text otherwise, and
                                    // altitudeMode takes comboBox2's text as it stands. Example: a
                                    // cell of 35 with comboBox2 reading absolute gives
                                    // ",35</coordinates><altitudeMode>absolute</altitudeMode></Point></Placemark>".
                                    if (AltcomBox.Text == "未选定")
                                    {
                                        altText = @",0</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                    }
                                    else
                                    {
                                        altText = @"," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                    }
                                    // Per-row distance figures. linedistance is the segment from
                                    // this row to the next one. It is added to distanceList, and
                                    // fulldistance sums every entry except the one just added,
                                    // which is the distance from the start to this row.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            // Example with segments of 100, 200 and 300 and
                                            // starttoenddistance 600: the rows show next/from
                                            // start/to end as 100/0/600, 200/100/500 and
                                            // 300/300/300. The last figure is starttoenddistance -
                                            // fulldistance, so it still includes the segment
                                            // leaving this row.
                                            for (int j = 0; j < distanceList.Count - 1; j++)
                                            {
                                                fulldistance += (double)distanceList[j];
                                            }
                                            // Distances are computed whether or not
                                            // distance_checkBox is ticked, but the text goes in
                                            // front of the description only when it is. The last
                                            // row with coordinates, or one followed by a blank
                                            // row, skips this block and gets no distance text.
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }
                                            // fulldistance is zeroed after each use because the
                                            // loop above rebuilds it from the whole list every
                                            // time.
                                            fulldistance = 0;
                                        }
                                        // Flat-mode placemarks use the kmz picture HTML and end
                                        // with altText instead of qjzbsj.
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                    }
                                    else
                                        if (rb_dfmne.Checked)
                                        {
                                            // Same distance steps with PTKdmf2d converting the
                                            // cells; the written coordinates use the same
                                            // converter.
                                            if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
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
                                                fulldistance = 0;
                                            }
                                            kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                        }
                                        else
                                            if (rbDMSLikeDStyle.Checked)
                                            {
                                                // Same distance steps with RTKdmf2d.
                                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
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
                                                    fulldistance = 0;
                                                }
                                                kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                            }
                                            else
                                            {
                                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                                {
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
                                                    fulldistance = 0;
                                                }
                                                kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;
                                            }
                                // Clearing description here keeps this row's distance text and
                                // table out of the next placemark. Unlike grouped mode, this and
                                // all the style code below sit inside the coordinate check, so
                                // rows with blank coordinates add no style.
                                description = "";
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox5.Checked)
                                        {
                                            // Level-number colour mapping applies here too when
                                            // checkBox5 is ticked.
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
                                            // Same offset formula as in grouped mode;
                                            // numericUpDown8 at 0 throws here too.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            // The cell scale is trimmed here, while the grouped
                                            // paths copy it untrimmed.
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
                                // Icon hrefs from cells are checked before being packed in this
                                // path, unlike in grouped mode.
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
                                    // A cell path is packed only if it is not blank, does not
                                    // start with "http:" or "file", and names an existing file.
                                    // Then the KML uses its file name and pics gets the full path.
                                    // Example: an existing "C:\icons\a.png" becomes "a.png" in the
                                    // style plus a pics entry.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("http:") && !dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("file") && File.Exists(dataGridView1[NormalIconHref, i].Value.ToString()))
                                    {
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                        if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() == "")
                                        {
                                            NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                            }
                                        }
                                        else
                                        {
                                            // Any other value, such as a web address or a local
                                            // path that does not exist, is written into the style
                                            // as it stands and nothing is added to pics.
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
                                // Same label-scale switch as in grouped mode: with checkBox6
                                // ticked a non-blank cell gives the base scale and a blank one
                                // gives 0.0.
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
                                // Highlight colour and scale use the plain cell-or-control rule.
                                if (HighlightIconColorcomboBox9.Text == "未选定")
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
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // Same three-way test for the highlight icon, except that the
                                    // prefix checks here run on the trimmed text.
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("http:") && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("file") && File.Exists(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                    {
                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                        if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() == "")
                                        {
                                            HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                            }
                                        }
                                        else
                                        {
                                            // A web address or a missing file goes into the
                                            // highlight style unchanged and is not packed.
                                            HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                        }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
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
                                // Style output as in grouped mode: a shared "ABC" style replaces
                                // IconSyle, or each row appends its own.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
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
                                            IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // In XML-style mode repeated snippets are skipped by
                                            // the same substring test.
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
                        // Flat mode wraps the styles and all placemarks in one document with no
                        // folders, named after the save file's base name.
                        kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(savepath) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                        // Same case-sensitive extension test as in grouped mode.
                        if (Path.GetExtension(savepath)!=".kml")
                        {
                            savepath += ".kml";
                        }
                        File.WriteAllText(savepath, kmldata);
                        // The KML joins the deduplicated icon paths and everything is packed at
                        // the archive root.
                        pics.Add(savepath);
                        ZipFile zip = new ZipFile();
                        pics = DedupStringList(pics);
                        IEnumerable<string> SubtractList = pics.OfType<string>();
                        zip.AddFiles(SubtractList, "");
                        // If saving the .kmz throws for any reason, the archive is saved again
                        // under the base name followed by DateTime.Now.ToString() with "/", ":"
                        // and spaces removed. The Delete call is skipped in that case, so the .kml
                        // stays on disk. Unlike grouped mode, the archive is not extracted
                        // afterwards.
                        try
                        {
                            zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                            File.Delete(savepath);
                        }
                        catch
                        {
                            // Any characters the current culture puts in the date and time other
                            // than "/", ":" and spaces stay in the file name; an exception from
                            // this second Save is not caught.
                            zip.Save(Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + System.DateTime.Now.ToString().Replace("/", "").Replace(":", "").Replace(" ", "").Trim() + ".kmz");
                        }
                        // pics is emptied after the save in this path as well.
                        pics.Clear();
                    }
                    // Reached after both the grouped and the flat path, so button3 is enabled
                    // again after a finished run; in grouped mode it was already set above.
                    button3.Enabled = true;
                }
        }
        #endregion
    }
}
