/*
 * Turns the rows of dataGridView1 into KML placemark text plus the style definitions those
 * placemarks reference. The grid columns used for each part come from the form's combo boxes and
 * checked lists. It first checks the usage restriction and the longitude and latitude selections,
 * copies every column choice into form fields and empties the shared lists and strings. It then
 * sums the lengths of the segments between consecutive rows that have coordinates into
 * starttoenddistance. When a kind column is chosen, each run of consecutive rows with the same
 * kind value is wrapped in one Folder and collected in pointcolect. Otherwise every row becomes a
 * placemark whose description can carry distance to the next point, from the start and to the end.
 * For each placemark, icon and label colours, scales and icon files come from the row's cells, or
 * from the form's default controls when a column is unmapped or a cell is blank, and icon paths
 * are gathered in pics.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using ACCESS连接类;
using Microsoft.Office.Interop.Excel;//系统需要添加引用Excel类;
using Excel = Microsoft.Office.Interop.Excel;//系统需要添加引用Excel类;
using ICSharpCode.SharpZipLib.Zip;
using NPOI;
using DataTable = System.Data.DataTable;
using Interop = Microsoft.Office.Interop;
using System.Data.SqlClient;
using System.Security.Cryptography;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Returns null on each early exit (usage restriction, missing longitude column, missing
        /// latitude column) and otherwise the style text followed by the placemark text. It reads
        /// WinForms controls and dataGridView1 directly, so it has to run on the thread that owns
        /// the form. It leaves its intermediate results in form fields such as kmldata, IconSyle,
        /// pics and pointcolect, which other members of Form1 can see after the call.
        /// </summary>
        public string createPointStyleAndData20151021()
        {
            // Tested before anything else, so a restricted run changes no field or list; the
            // caller receives null and has to treat that as no output.
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
                return null;
            }
            else
            {
                // Convert.ToInt32 throws FormatException when the box is empty or holds text that
                // is not an integer, and that happens before the column checks below can show
                // their messages.
                TablehasLonStart = System.Convert.ToInt32(textBox1.Text);
                // The entered row number is made zero-based here, and every row loop below starts
                // one row earlier still, at LonLatStartRow - 1. Typing 3 gives LonLatStartRow 2,
                // so the loops begin at grid row index 1.
                LonLatStartRow = System.Convert.ToInt32(textBox6.Text) - 1;

                // 未选定 is the combo entry meaning nothing is selected, and the test compares the
                // displayed Text with that exact string. Both coordinate columns are required
                // because every placemark and every distance below reads them.
                if (LongitudeColumncomboBox1.Text == "未选定")
                {
                    MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                    // button3 is enabled again before the early return so it can be pressed once
                    // the columns have been chosen.
                    button3.Enabled = true;
                    return null;
                }
                else if (LatitudeColumncomboBox1.Text == "未选定")
                {
                    button3.Enabled = true;
                    MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                    return null;
                }
                else
                {
                    // From here on SelectedIndex is used as a dataGridView1 column index, so each
                    // combo has to list the grid columns in the same order as the grid.
                    // Convert.ToInt32 on an int returns it unchanged, and an empty selection gives
                    // -1.
                    LongitudeColumn = System.Convert.ToInt32(LongitudeColumncomboBox1.SelectedIndex);

                    LatitudeColumn = System.Convert.ToInt32(LatitudeColumncomboBox1.SelectedIndex);

                    // The style column indices are captured even for combos left at 未选定. The
                    // per-row code reads a cell with one of these indices only after checking that
                    // the matching combo's Text is not 未选定.
                    NormalIconColor = System.Convert.ToInt32(NormalIconColorcomboBox7.SelectedIndex);

                    NormalIconScal = System.Convert.ToInt32(NormalIconScalcomboBox6.SelectedIndex);

                    NormalIconHref = System.Convert.ToInt32(NormalIconHrefcomboBox5.SelectedIndex);

                    HighlightIconColor = System.Convert.ToInt32(HighlightIconColorcomboBox9.SelectedIndex);

                    HighlightIconScale = System.Convert.ToInt32(HighlightIconScalecomboBox8.SelectedIndex);

                    HighlightIconHref = System.Convert.ToInt32(HighlightIconHrefcomboBox4.SelectedIndex);

                    NormalLabelScal = System.Convert.ToInt32(NormalLabelScalcomboBox3.SelectedIndex);

                    NormalLabelColor = System.Convert.ToInt32(NormalLabelColorcomboBox1.SelectedIndex);

                    HighlightLabelScale = System.Convert.ToInt32(HighlightLabelScalecomboBox10.SelectedIndex);

                    HighlightLabelColor = System.Convert.ToInt32(HighlightLabelColorcomboBox11.SelectedIndex);

                    NormalLineColor = System.Convert.ToInt32(NormalLineColorcomboBox13.SelectedIndex);

                    NormalLineScale = System.Convert.ToInt32(NormalLineScalecomboBox12.SelectedIndex);

                    HighlightLineColor = System.Convert.ToInt32(HighlightLineColorcomboBox15.SelectedIndex);

                    HighlightLineScale = System.Convert.ToInt32(HightlightLineScalecomboBox14.SelectedIndex);

                    // kindtag is the column whose values split the rows into folders. It is read
                    // only when comboBox1kindtag shows something other than 未选定.
                    kindtag = System.Convert.ToInt32(comboBox1kindtag.SelectedIndex);

                    // These lists are refilled from the checked list boxes just below, so emptying
                    // them first keeps the selections of a previous run out of this one.
                    pointnamearray.Clear();
                    pointdescriptionarray.Clear();
                    pointpicturearray.Clear();
                    targetexcellist.Clear();
                    htmltablelist.Clear();

                    // kmldata, kmldata2, IconSyle and description are all grown with + or +=
                    // further down, so they have to start empty here. plackname and yyfg are
                    // reassigned for each row.
                    description = "";
                    yyfg = "";
                    kmldata = "";
                    kmldata2 = "";
                    IconSyle = "";
                    plackname = "";

                    // Each checked position is stored as a string and parsed back with
                    // Convert.ToInt32 when it is used as a column index, so list position e has to
                    // be grid column e. With items 0 to 4 and items 1 and 3 checked,
                    // pointnamearray ends up holding "1" and "3".
                    for (int e = 0; e < IconNameColumns.Items.Count; e++)
                    {
                        if (IconNameColumns.GetItemChecked(e))
                        {
                            pointnamearray.Add(e.ToString());
                        }
                    }

                    //按列表的顺序，插入字符串时，要考虑到列序号的正确性
                    for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
                    {
                        if (IconInnerTextColumns.GetItemChecked(i))
                        {
                            pointdescriptionarray.Add(i.ToString());
                        }
                    }

                    for (int m = 0; m < IconInnerImageColumns.Items.Count; m++)
                    {
                        if (IconInnerImageColumns.GetItemChecked(m))
                        {
                            pointpicturearray.Add(m.ToString());
                        }
                    }

                    // For each row, the cell of every column collected here is passed through
                    // Excel2Html and the result is appended after the header-and-value lines of
                    // the description.
                    for (int s = 0; s < checkedListBoxTable.Items.Count; s++)
                    {
                        if (checkedListBoxTable.GetItemChecked(s))
                        {
                            htmltablelist.Add(s.ToString());
                        }
                    }

                    for (int w = 0; w < targetexcelname.Items.Count; w++)
                    {
                        if (targetexcelname.GetItemChecked(w))
                        {
                            targetexcellist.Add(w.ToString());
                        }
                    }

                    // distanceList receives one segment length per point in the ungrouped output.
                    // It starts empty so that the from-start sums count only this run's segments.
                    distanceList.Clear();
                    linedistance = 0d;

                    // First pass: adds the length of every segment between two consecutive rows
                    // that both have coordinates onto starttoenddistance, which the ungrouped
                    // branch later uses for the distance to the end. A row followed by a blank row
                    // adds nothing, so no segment bridges a gap. For rows A, B and C with
                    // coordinates the total gains d(A,B) plus d(B,C); if B is blank, nothing is
                    // added for these three rows.
                    for (int am = LonLatStartRow - 1; am < dataGridView1.RowCount; am++)
                    {
                        // Only the longitude cell is tested for null; both coordinates are then
                        // tested for blank text after trimming.
                        if (dataGridView1[LongitudeColumn, am].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, am].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, am].Value.ToString().Trim() != "")
                            {
                                if (rB_dmsStyle.Checked)
                                {
                                    // am < RowCount - 1 keeps the am + 1 read inside the grid.
                                    // Convert.ToString on a null cell returns an empty string, so
                                    // a null cell in the next row counts as blank instead of
                                    // throwing.
                                    if (am < dataGridView1.RowCount - 1 && System.Convert.ToString(dataGridView1[LongitudeColumn, am + 1].Value).Trim() != "" && System.Convert.ToString(dataGridView1[LatitudeColumn, am + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, am].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, am].Value.ToString())),
                                            System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, am + 1].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, am + 1].Value.ToString())));
                                        // linedistance is overwritten for every segment, so only
                                        // the running total in starttoenddistance carries a result
                                        // out of this loop.
                                        starttoenddistance += linedistance;
                                    }
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    // Same segment test and sum, with PTKdmf2d converting all four
                                    // coordinates of the pair.
                                    if (am < dataGridView1.RowCount - 1 && System.Convert.ToString(dataGridView1[LongitudeColumn, am + 1].Value).Trim() != "" && System.Convert.ToString(dataGridView1[LatitudeColumn, am + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, am].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, am].Value.ToString())),
                                            System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, am + 1].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, am + 1].Value.ToString())));
                                        starttoenddistance += linedistance;
                                    }
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    // Same segment test and sum, with RTKdmf2d converting all four
                                    // coordinates of the pair.
                                    if (am < dataGridView1.RowCount - 1 && System.Convert.ToString(dataGridView1[LongitudeColumn, am + 1].Value).Trim() != "" && System.Convert.ToString(dataGridView1[LatitudeColumn, am + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, am].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, am].Value.ToString())),
                                            System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, am + 1].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, am + 1].Value.ToString())));
                                        starttoenddistance += linedistance;
                                    }
                                }
                                else
                                {
                                    if (am < dataGridView1.RowCount - 1 && System.Convert.ToString(dataGridView1[LongitudeColumn, am + 1].Value).Trim() != "" && System.Convert.ToString(dataGridView1[LatitudeColumn, am + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(dataGridView1[LatitudeColumn, am].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, am].Value.ToString()),
                                            System.Convert.ToDouble(dataGridView1[LatitudeColumn, am + 1].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, am + 1].Value.ToString()));
                                        starttoenddistance += linedistance;
                                    }
                                }
                            }
                        }
                    }

                    // Leaves distanceList empty and linedistance at zero for the per-row loops
                    // below; only starttoenddistance keeps a result from the first pass.
                    distanceList.Clear();
                    linedistance = 0d;

                    // Grouping branch: rows are walked in order, and each run of consecutive rows
                    // with the same kind value becomes one Folder named after that value. A value
                    // that returns after a change starts a new folder, so kinds A, A, B, B, A give
                    // three folders: A with two rows, B with two rows, then A again with one row.
                    if (comboBox1kindtag.Text != "未选定")
                    {
                        // temp1 holds the name of the folder currently being filled. It is seeded
                        // from the kind cell of grid row 1, whatever start row was entered.
                        temp1 = dataGridView1[kindtag, 1].Value.ToString();

                        // The bound is RowCount - 1, so this branch does not visit the last grid
                        // row; the ungrouped loop further down runs up to RowCount.
                        for (int cx = LonLatStartRow - 1; cx < dataGridView1.RowCount - 1; cx++)
                        {
                            // Plain string equality: values that differ only in case or in
                            // surrounding spaces count as different kinds and end the folder.
                            if (dataGridView1[kindtag, cx].Value.ToString() == temp1)
                            {
                                if (dataGridView1[LongitudeColumn, cx].Value != null)
                                {
                                    if (dataGridView1[LongitudeColumn, cx].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, cx].Value.ToString().Trim() != "")
                                    {
                                        // plackname is the placemark name and also the prefix of
                                        // the per-row style ids built further down, so it has to
                                        // be set before yyfg is computed.
                                        plackname = creatpointname(cx);

                                        // yyfg is the style id written into this placemark, and it
                                        // has to match an id placed in IconSyle. In per-row
                                        // highlight mode, a name N1 on row 5 gives N15号塔, the id
                                        // passed to creatzdyiconfrom below. In normal-only mode it
                                        // gives N15号塔正常, the id passed to creatzdyplacemarkstyle.
                                        // Changing the spelling here without changing it there
                                        // leaves placemarks pointing at ids that are never
                                        // defined.
                                        if (!IsShareIconMode)
                                        {
                                            if (isHightlightMode)
                                            {
                                                if (checkBoxXmlStyle.Checked)
                                                {
                                                    // With checkBoxXmlStyle checked, the id is taken as
                                                    // text from the column chosen in
                                                    // comboBoxPairStyletag. The matching style text
                                                    // comes from other columns, which are appended to
                                                    // IconSyle below.
                                                    yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, cx].Value.ToString();
                                                }
                                                else
                                                {
                                                    yyfg = plackname + cx.ToString() + "号塔";
                                                }
                                            }
                                            else
                                            {
                                                yyfg = plackname + cx.ToString() + "号塔正常";
                                            }
                                        }
                                        else
                                        {
                                            // ABC is the id passed to cr when ShareIconCheckedBox
                                            // is checked. yyfg follows IsShareIconMode while the
                                            // style code follows ShareIconCheckedBox.Checked, so
                                            // the two settings have to agree for this id to be
                                            // defined.
                                            yyfg = "ABC";
                                        }

                                        // kmldata holds the text of the folder currently open and
                                        // is the part that reaches the return value. kmldata2
                                        // receives the same placemark pieces.
                                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;

                                        kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                                        // Adds one line per checked description column, labelled
                                        // with the grid header: header Height and cell 30 give
                                        // <hr>Height:30</hr>. A null header or a null cell value
                                        // makes ToString throw.
                                        for (int de = 0; de < pointdescriptionarray.Count; de++)
                                        {
                                            description = description + "<hr>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[de])].HeaderCell.Value.ToString() +
                                                ":" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[de]), cx].Value.ToString() + "</hr>";
                                        }

                                        // Each column checked in checkedListBoxTable adds the
                                        // Excel2Html result for this row's cell after the
                                        // header-and-value lines.
                                        for (int dg = 0; dg < htmltablelist.Count; dg++)
                                        {
                                            description += Excel2Html(dataGridView1[System.Convert.ToInt32(htmltablelist[dg]), cx].Value.ToString());
                                        }

                                        // The advertisement text is appended when the program is
                                        // not registered, and also when it is registered but
                                        // checkBox1 is unchecked. It is left out only when isreg
                                        // is true and checkBox1 is checked.
                                        if (isreg == false)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;
                                        }
                                        else
                                        {
                                            if (checkBox1.Checked == false)
                                            {
                                                description = description + System.Environment.NewLine + advertisement;
                                            }
                                        }

                                        // Placemark layout: the header pieces, this row's picture
                                        // text, the description, cadatend, the style id, yyyy,
                                        // then longitude, a comma and latitude, and finally
                                        // qjzbsj. KML expects longitude first, which is why the
                                        // longitude column is converted and written before the
                                        // latitude column.
                                        if (rB_dmsStyle.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + dmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;

                                            // kmldata2 repeats the same pieces, except that it
                                            // uses creatpointinnerpicture(cx) where kmldata uses
                                            // creatpointinnerpictureforkmz(cx).
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + dmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;
                                        }
                                        else if (rb_dfmne.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + PTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + PTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;
                                        }
                                        else if (rbDMSLikeDStyle.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + RTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + RTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                        {
                                            // Without a conversion option the coordinate cells are
                                            // copied into the output as typed, with no numeric
                                            // parse, so whatever text they hold becomes the
                                            // coordinates.
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, cx].Value.ToString()
                                                + "," + dataGridView1[LatitudeColumn, cx].Value.ToString() + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, cx].Value.ToString()
                                                + "," + dataGridView1[LatitudeColumn, cx].Value.ToString() + qjzbsj;
                                        }
                                    }

                                    // Clearing description here keeps the next placemark from
                                    // inheriting this one's lines. This line and the style
                                    // resolution below sit outside the blank-coordinate test, so
                                    // they also run for a row whose longitude cell is non-null but
                                    // whose coordinates are blank.
                                    description = "";

                                    // Every style value follows the same fallback. With its combo
                                    // at 未选定 the form's default control supplies the value;
                                    // otherwise the row's cell does, and a blank cell falls back
                                    // to the default control again.
                                    if (NormalIconColorcomboBox7.Text == "未选定")
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconColor, cx].Value.ToString().Trim() != "")
                                        {
                                            // With checkBox5 checked, the cell is passed to
                                            // getColorFromLevelNumber and its result becomes the
                                            // icon colour; with it unchecked, the cell text is
                                            // used as the colour as it stands.
                                            if (checkBox5.Checked)
                                            {
                                                NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, cx].Value.ToString());
                                            }
                                            else
                                            {
                                                // No format check is made here, so any non-blank
                                                // text in the colour column goes into the style
                                                // unchanged.
                                                NormalIconColord = dataGridView1[NormalIconColor, cx].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                        }
                                    }

                                    // Icon scale has three sources: the NormalIconScale control,
                                    // the raw cell text, or, with checkBox6 checked, a value
                                    // scaled from the cell.
                                    if (NormalIconScalcomboBox6.Text == "未选定")
                                    {
                                        NormalIconScald = System.Convert.ToString(NormalIconScale.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconScal, cx].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox6.Checked)
                                            {
                                                // Scaled size = NormalIconScale + cell /
                                                // numericUpDown8 * numericUpDown6, computed in
                                                // decimal. With NormalIconScale 1, cell 50,
                                                // numericUpDown8 100 and numericUpDown6 2 the result
                                                // is 1 + 0.5 * 2 = 2. decimal.Parse throws on a
                                                // non-numeric cell, and a zero numericUpDown8 throws
                                                // DivideByZeroException.
                                                NormalIconScald = System.Convert.ToString(NormalIconScale.Value + ((decimal.Parse(dataGridView1[NormalIconScal, cx].Value.ToString())) / numericUpDown8.Value) * (numericUpDown6.Value));
                                            }
                                            else
                                            {
                                                NormalIconScald = dataGridView1[NormalIconScal, cx].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if (checkBox6.Checked)
                                            {
                                                // With checkBox6 checked, a blank cell gives scale
                                                // 0.0 rather than the default, so a row without a
                                                // value gets a zero-size icon instead of the normal
                                                // one.
                                                NormalIconScald = "0.0";
                                            }
                                            else
                                            {
                                                NormalIconScald = System.Convert.ToString(NormalIconScale.Value);
                                            }
                                        }
                                    }

                                    // The style receives only the file name, while pics keeps the
                                    // full path once. With a Tag of D:\img\a.png the style gets
                                    // a.png, and pics gains D:\img\a.png unless it already holds
                                    // that path.
                                    if (NormalIconHrefcomboBox5.Text == "未选定")
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        // pics is not emptied in this method, so a path added by
                                        // an earlier run is found by Contains and not added again.
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // A non-blank cell is treated as an icon path. Two
                                        // different paths that end in the same file name produce
                                        // the same href in the style.
                                        if (dataGridView1[NormalIconHref, cx].Value.ToString().Trim() != "")
                                        {
                                            NormalIconHrefd = System.IO.Path.GetFileName(dataGridView1[NormalIconHref, cx].Value.ToString());
                                            if (!pics.Contains(dataGridView1[NormalIconHref, cx].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[NormalIconHref, cx].Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                            }
                                        }
                                    }

                                    // Label colour has no level mapping. The cell text is used as
                                    // it stands, or the button's colour through ToHexColor when
                                    // the combo is unset or the cell is blank.
                                    if (NormalLabelColorcomboBox1.Text == "未选定")
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalLabelColor, cx].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelColord = dataGridView1[NormalLabelColor, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                        }
                                    }

                                    // Label scale reads the NormalLabelScale control in every case
                                    // except one: checkBox6 checked with a blank cell, which gives
                                    // 0.0.
                                    if (NormalLabelScalcomboBox3.Text == "未选定")
                                    {
                                        NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                    }
                                    else
                                    {
                                        // When checkBox6 is checked, the mapped cell only acts as
                                        // a presence flag: any non-blank value gives the
                                        // NormalLabelScale control's value and a blank gives 0.0.
                                        // When it is unchecked, the control's value is used
                                        // whatever the cell holds, so the number in the cell never
                                        // reaches the output.
                                        if (checkBox6.Checked)
                                        {
                                            if (dataGridView1[NormalLabelScal, cx].Value.ToString().Trim() != "")
                                            {
                                                NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                            }
                                            else
                                            {
                                                NormalLabelScald = "0.0";
                                            }
                                        }
                                        else
                                        {
                                            NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                        }
                                    }

                                    // Highlight colours and scales take the cell text directly.
                                    // Neither the level mapping of checkBox5 nor the scaling of
                                    // checkBox6 applies to them.
                                    if (HighlightIconColorcomboBox9.Text == "未选定")
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconColor, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconColord = dataGridView1[HighlightIconColor, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                        }
                                    }

                                    // A blank highlight-scale cell falls back to the
                                    // HiglightIconScal control, not to 0.0 as the checkBox6 rule
                                    // does for normal icons.
                                    if (HighlightIconScalecomboBox8.Text == "未选定")
                                    {
                                        HighlightIconScaled = System.Convert.ToString(HiglightIconScal.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconScale, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconScaled = dataGridView1[HighlightIconScale, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconScaled = System.Convert.ToString(HiglightIconScal.Value);
                                        }
                                    }

                                    // Highlight icons go into the same pics list as normal icons,
                                    // so an image used for both is stored once.
                                    if (HighlightIconHrefcomboBox4.Text == "未选定")
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconHref, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconHrefd = System.IO.Path.GetFileName(dataGridView1[HighlightIconHref, cx].Value.ToString());
                                            if (!pics.Contains(dataGridView1[HighlightIconHref, cx].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[HighlightIconHref, cx].Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                            if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                            {
                                                pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                            }
                                        }
                                    }

                                    // Highlight label colour follows the plain fallback: the cell
                                    // text, or HiglightLabelColorbutton's colour when the combo is
                                    // unset or the cell is blank.
                                    if (HighlightLabelColorcomboBox11.Text == "未选定")
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightLabelColor, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelColord = dataGridView1[HighlightLabelColor, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                        }
                                    }

                                    if (HighlightLabelScalecomboBox10.Text == "未选定")
                                    {
                                        HighlightLabelScaled = System.Convert.ToString(HiglightLabelScal.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightLabelScale, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelScaled = System.Convert.ToString(HiglightLabelScal.Value);
                                        }
                                    }

                                    // In shared mode IconSyle is replaced rather than appended on
                                    // every row, so it ends up holding a single style block with
                                    // id ABC built from the form's default controls. The per-row
                                    // values resolved above are not used in this path.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
                                            // This call passes the full paths stored in the icons'
                                            // Tag values as hrefs, not the file names held in
                                            // NormalIconHrefd and HighlightIconHrefd.
                                            IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                                                                               ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                        }
                                        else
                                        {
                                            // Without highlight mode only the normal set of
                                            // default values goes into the shared ABC style.
                                            IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // Per-row mode appends style text for every placemark, so
                                        // IconSyle grows with the number of rows.
                                        if (isHightlightMode)
                                        {
                                            if (!(checkBoxXmlStyle.Checked))
                                            {
                                                // Builds three ids from plackname and the row
                                                // number: N15号塔 for creatzdyiconfrom, then N15号塔正常
                                                // and N15号塔高亮 for the two creatzdyplacemarkstyle
                                                // calls. The first of these receives the normal
                                                // values resolved above and the second receives the
                                                // highlight values.
                                                IconSyle = IconSyle + creatzdyiconfrom(plackname + cx.ToString() + "号塔") +
                                                    creatzdyplacemarkstyle(plackname + cx.ToString() + "号塔" + "正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                                    creatzdyplacemarkstyle(plackname + cx.ToString() + "号塔" + "高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                            }
                                            else
                                            {
                                                // With checkBoxXmlStyle checked, the three style
                                                // columns hold ready-made style text. Each snippet
                                                // is appended only if IconSyle does not already
                                                // contain it, so rows that share a style add it
                                                // once. The test is a substring match, so a snippet
                                                // that appears inside longer text already present is
                                                // skipped as well.
                                                if (!(IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, cx].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, cx].Value.ToString();
                                                }

                                                if (!(IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, cx].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, cx].Value.ToString();
                                                }
                                                if (!(IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, cx].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, cx].Value.ToString();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Normal-only mode needs one style per row, under the
                                            // N15号塔正常 form of id that yyfg points at.
                                            IconSyle += creatzdyplacemarkstyle(plackname + cx.ToString() + "号塔" + "正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // A change of kind closes the open folder under the previous
                                // kind's name, temp1, before temp1 moves on. The kind text is
                                // placed in the name element as it stands.
                                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";

                                // The order matters: updating temp1 before the wrap above would
                                // label the closed folder with the new kind.
                                temp1 = dataGridView1[kindtag, cx].Value.ToString();

                                // The finished folder moves into pointcolect and kmldata is set to
                                // null. The next + concatenation treats null as an empty string,
                                // so the new folder's body starts with this row's placemark.
                                pointcolect.Append(kmldata);
                                kmldata = null;

                                if (dataGridView1[LongitudeColumn, cx].Value != null)
                                {
                                    if (dataGridView1[LongitudeColumn, cx].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, cx].Value.ToString().Trim() != "")
                                    {
                                        // This row becomes the first member of the new folder. It
                                        // goes through the same name, style id, description and
                                        // coordinate rules as a row that matched temp1.
                                        plackname = creatpointname(cx);

                                        if (!IsShareIconMode)
                                        {
                                            if (isHightlightMode)
                                            {
                                                if (checkBoxXmlStyle.Checked)
                                                {
                                                    yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, cx].Value.ToString();
                                                }
                                                else
                                                {
                                                    yyfg = plackname + cx.ToString() + "号塔";
                                                }
                                            }
                                            else
                                            {
                                                yyfg = plackname + cx.ToString() + "号塔正常";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = "ABC";
                                        }

                                        // kmldata was set to null just above, so this
                                        // concatenation starts the new folder's body, while
                                        // kmldata2 keeps accumulating across folders.
                                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;

                                        kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                                        // The description lines are built from scratch for this
                                        // row, since description was emptied after the previous
                                        // placemark.
                                        for (int ff = 0; ff < pointdescriptionarray.Count; ff++)
                                        {
                                            description = description + "<hr>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[ff])].HeaderCell.Value.ToString()
                                                + ":" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[ff]), cx].Value.ToString() + "</hr>";
                                        }

                                        for (int fh = 0; fh < htmltablelist.Count; fh++)
                                        {
                                            description += Excel2Html(dataGridView1[System.Convert.ToInt32(htmltablelist[fh]), cx].Value.ToString());
                                        }

                                        // Same advertisement rule as rows inside an unchanged
                                        // folder: it is left out only when the program is
                                        // registered and checkBox1 is checked.
                                        if (isreg == false)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;
                                        }
                                        else
                                        {
                                            if (checkBox1.Checked == false)
                                            {
                                                description = description + System.Environment.NewLine + advertisement;
                                            }
                                        }

                                        // The coordinates use the same conversion radio buttons as
                                        // the first pass, with longitude written before latitude.
                                        if (rB_dmsStyle.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + dmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + dmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;
                                        }
                                        else if (rb_dfmne.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + PTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + PTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;
                                        }
                                        else if (rbDMSLikeDStyle.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + RTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, cx].Value.ToString())
                                                + "," + RTKdmf2d(dataGridView1[LatitudeColumn, cx].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(cx) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, cx].Value.ToString()
                                                + "," + dataGridView1[LatitudeColumn, cx].Value.ToString() + qjzbsj;

                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(cx) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, cx].Value.ToString()
                                                + "," + dataGridView1[LatitudeColumn, cx].Value.ToString() + qjzbsj;
                                        }
                                    }

                                    // Style values for the row that opened the folder are resolved
                                    // exactly as for rows that continue one. This again includes
                                    // rows with a non-null but blank longitude cell.
                                    description = "";

                                    if (NormalIconColorcomboBox7.Text == "未选定")
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                    else
                                    {
                                        // A blank colour cell falls back to
                                        // NormalIconColorButton8, so a folder's first row without
                                        // a colour still gets the default.
                                        if (dataGridView1[NormalIconColor, cx].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox5.Checked)
                                            {
                                                NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, cx].Value.ToString());
                                            }
                                            else
                                            {
                                                NormalIconColord = dataGridView1[NormalIconColor, cx].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                        }
                                    }

                                    if (NormalIconScalcomboBox6.Text == "未选定")
                                    {
                                        NormalIconScald = System.Convert.ToString(NormalIconScale.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconScal, cx].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox6.Checked)
                                            {
                                                // Same scaling formula: NormalIconScale 0.5, cell
                                                // 20, numericUpDown8 10 and numericUpDown6 1.5 give
                                                // 0.5 + 2 * 1.5 = 3.5.
                                                NormalIconScald = System.Convert.ToString(NormalIconScale.Value + ((decimal.Parse(dataGridView1[NormalIconScal, cx].Value.ToString())) / numericUpDown8.Value) * (numericUpDown6.Value));
                                            }
                                            else
                                            {
                                                NormalIconScald = dataGridView1[NormalIconScal, cx].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // A blank cell with checkBox6 checked gives 0.0 here
                                            // too, matching the rows inside an unchanged folder.
                                            if (checkBox6.Checked)
                                            {
                                                NormalIconScald = "0.0";
                                            }
                                            else
                                            {
                                                NormalIconScald = System.Convert.ToString(NormalIconScale.Value);
                                            }
                                        }
                                    }

                                    if (NormalIconHrefcomboBox5.Text == "未选定")
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // The path in the cell is added to pics in full, while
                                        // only its file name reaches the style.
                                        if (dataGridView1[NormalIconHref, cx].Value.ToString().Trim() != "")
                                        {
                                            NormalIconHrefd = System.IO.Path.GetFileName(dataGridView1[NormalIconHref, cx].Value.ToString());
                                            if (!pics.Contains(dataGridView1[NormalIconHref, cx].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[NormalIconHref, cx].Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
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
                                        if (dataGridView1[NormalLabelColor, cx].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelColord = dataGridView1[NormalLabelColor, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                        }
                                    }

                                    if (NormalLabelScalcomboBox3.Text == "未选定")
                                    {
                                        NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                    }
                                    else
                                    {
                                        // The label-scale cell again only decides between the
                                        // NormalLabelScale control's value and 0.0.
                                        if (checkBox6.Checked)
                                        {
                                            if (dataGridView1[NormalLabelScal, cx].Value.ToString().Trim() != "")
                                            {
                                                NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                            }
                                            else
                                            {
                                                NormalLabelScald = "0.0";
                                            }
                                        }
                                        else
                                        {
                                            NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                        }
                                    }

                                    if (HighlightIconColorcomboBox9.Text == "未选定")
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                    else
                                    {
                                        // The highlight icon colour cell is used as text with no
                                        // level mapping, as for rows that continue a folder.
                                        if (dataGridView1[HighlightIconColor, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconColord = dataGridView1[HighlightIconColor, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                        }
                                    }

                                    if (HighlightIconScalecomboBox8.Text == "未选定")
                                    {
                                        HighlightIconScaled = System.Convert.ToString(HiglightIconScal.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconScale, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconScaled = dataGridView1[HighlightIconScale, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconScaled = System.Convert.ToString(HiglightIconScal.Value);
                                        }
                                    }

                                    if (HighlightIconHrefcomboBox4.Text == "未选定")
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // The highlight icon path also goes into pics once, so
                                        // folder changes do not add duplicate paths.
                                        if (dataGridView1[HighlightIconHref, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconHrefd = System.IO.Path.GetFileName(dataGridView1[HighlightIconHref, cx].Value.ToString());
                                            if (!pics.Contains(dataGridView1[HighlightIconHref, cx].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[HighlightIconHref, cx].Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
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
                                        if (dataGridView1[HighlightLabelColor, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelColord = dataGridView1[HighlightLabelColor, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                        }
                                    }

                                    if (HighlightLabelScalecomboBox10.Text == "未选定")
                                    {
                                        HighlightLabelScaled = System.Convert.ToString(HiglightLabelScal.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightLabelScale, cx].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, cx].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelScaled = System.Convert.ToString(HiglightLabelScal.Value);
                                        }
                                    }

                                    // In shared mode this again replaces IconSyle, so starting a
                                    // new folder does not add another style block.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
                                            IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                                                                               ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                        }
                                        else
                                        {
                                            // The shared normal-only style also passes the full
                                            // Tag path, the same as the call made for rows that
                                            // continue a folder.
                                            IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (!(checkBoxXmlStyle.Checked))
                                            {
                                                // The folder's first row uses its own grid row
                                                // number in its ids, so ids are tied to grid rows,
                                                // not to folders.
                                                IconSyle = IconSyle + creatzdyiconfrom(plackname + cx.ToString() + "号塔") +
                                                    creatzdyplacemarkstyle(plackname + cx.ToString() + "号塔" + "正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                                    creatzdyplacemarkstyle(plackname + cx.ToString() + "号塔" + "高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                            }
                                            else
                                            {
                                                // The substring check works across folder
                                                // boundaries, because IconSyle is never reset
                                                // between folders.
                                                if (!(IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, cx].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, cx].Value.ToString();
                                                }

                                                if (!(IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, cx].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, cx].Value.ToString();
                                                }
                                                if (!(IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, cx].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, cx].Value.ToString();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Only the normal style is added, under the id that
                                            // yyfg was given for this row.
                                            IconSyle += creatzdyplacemarkstyle(plackname + cx.ToString() + "号塔" + "正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }
                                    }
                                }
                            }
                        }

                        // Closes the last open folder after the loop. If the loop visits no rows,
                        // kmldata is still empty and an empty folder named after temp1 is
                        // produced.
                        kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";

                        // Every folder, including this last one, is now in pointcolect in row
                        // order.
                        pointcolect.Append(kmldata);

                        // kmldata2 is reassigned here, so the returned text is the accumulated
                        // styles followed by every folder in pointcolect.
                        kmldata2 = IconSyle + pointcolect.ToString();
                        return kmldata2;
                    }
                    else
                    {
                        // Ungrouped branch: every row with coordinates becomes a placemark placed
                        // directly in kmldata, with no folders, and the loop runs up to the last
                        // grid row.
                        for (int gw = LonLatStartRow - 1; gw < dataGridView1.RowCount; gw++)
                        {
                            if (dataGridView1[LongitudeColumn, gw].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, gw].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, gw].Value.ToString().Trim() != "")
                                {
                                    // The name is set first because it feeds both yyfg and the
                                    // per-row style ids further down.
                                    plackname = creatpointname(gw);

                                    // Same style-id choice as the grouping branch: ABC in shared
                                    // mode, the id from comboBoxPairStyletag's column with
                                    // checkBoxXmlStyle, or the name plus row number plus 号塔 or
                                    // 号塔正常.
                                    if (!IsShareIconMode)
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)
                                            {
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, gw].Value.ToString();
                                            }
                                            else
                                            {
                                                yyfg = plackname + gw.ToString() + "号塔";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = plackname + gw.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        yyfg = "ABC";
                                    }

                                    // The placemark header is written before the description is
                                    // built, so the description follows the name in the output.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;

                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                                    // Here the description is an HTML table rather than hr lines:
                                    // header Height and cell 30 give the row
                                    // <tr><td>Height</td><td>30</td></tr>.
                                    for (int hc = 0; hc < pointdescriptionarray.Count; hc++)
                                    {
                                        description = description + "<tr><td>" + dataGridView1.Columns[System.Convert.ToInt32(pointdescriptionarray[hc])].HeaderCell.Value.ToString() +
                                            "</td><td>" + dataGridView1[System.Convert.ToInt32(pointdescriptionarray[hc]), gw].Value.ToString() + "</td></tr>";
                                    }

                                    // The table wrapper is added even when no description column
                                    // is checked, giving an empty bordered table.
                                    description = "<table border=\"1\">" + description + "</table>";

                                    // The Excel2Html output comes after the table, not inside it.
                                    for (int he = 0; he < htmltablelist.Count; he++)
                                    {
                                        description += Excel2Html(dataGridView1[System.Convert.ToInt32(htmltablelist[he]), gw].Value.ToString());
                                    }

                                    // In this branch only a line break is appended, with no
                                    // advertisement. It is skipped only when the program is
                                    // registered and checkBox1 is checked.
                                    if (isreg == false)
                                    {
                                        description = description + System.Environment.NewLine;
                                    }
                                    else
                                    {
                                        if (checkBox1.Checked == false)
                                        {
                                            description = description + System.Environment.NewLine;
                                        }
                                    }

                                    // Each point whose next row also has coordinates gets its
                                    // segment length added to distanceList. The distance figures
                                    // come from that list together with starttoenddistance from
                                    // the first pass.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // The same next-row test as in the first pass decides
                                        // which points get distance figures, so the last point of
                                        // a run gets none.
                                        if (gw < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, gw + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, gw + 1].Value.ToString().Trim() != "")
                                        {
                                            linedistance = GetDistance(System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, gw].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, gw].Value.ToString())),
                                                System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, gw + 1].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, gw + 1].Value.ToString())));
                                            // distanceList grows by one entry per point that has a
                                            // next point, in row order.
                                            distanceList.Add(linedistance);

                                            // fulldistance sums every entry except the one just
                                            // added, which is the distance from the first point to
                                            // this one. With segments 100, 200 and 300 between
                                            // four points, the second point gets 100 from the
                                            // start and 600 - 100 = 500 to the end, and the third
                                            // gets 300 and 300.
                                            for (int hk = 0; hk < distanceList.Count - 1; hk++)
                                            {
                                                fulldistance += (double)distanceList[hk];
                                            }

                                            // The distance lines go in front of the table,
                                            // labelled in metres: to the next point, from the
                                            // start, and the distance still left to the end, which
                                            // includes the current segment.
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine
                                                    + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            // fulldistance is reset after each point, so the next
                                            // point recomputes it from distanceList instead of
                                            // adding onto an old sum.
                                            fulldistance = 0d;
                                        }

                                        // Only the KMZ picture variant is written in this branch,
                                        // and the longitude again comes before the latitude.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(gw) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, gw].Value.ToString())
                                            + "," + dmf2d(dataGridView1[LatitudeColumn, gw].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rb_dfmne.Checked)
                                    {
                                        // Same distance steps using PTKdmf2d. The first pass used
                                        // the same conversion, so the distance to the end
                                        // subtracts figures computed the same way.
                                        if (gw < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, gw + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, gw + 1].Value.ToString().Trim() != "")
                                        {
                                            linedistance = GetDistance(System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, gw].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, gw].Value.ToString())),
                                                System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, gw + 1].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, gw + 1].Value.ToString())));
                                            distanceList.Add(linedistance);

                                            for (int hq = 0; hq < distanceList.Count - 1; hq++)
                                            {
                                                fulldistance += (double)distanceList[hq];
                                            }

                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine
                                                    + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            fulldistance = 0d;
                                        }

                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(gw) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, gw].Value.ToString())
                                            + "," + PTKdmf2d(dataGridView1[LatitudeColumn, gw].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rbDMSLikeDStyle.Checked)
                                    {
                                        // Same distance steps using RTKdmf2d for every coordinate
                                        // of the pair.
                                        if (gw < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, gw + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, gw + 1].Value.ToString().Trim() != "")
                                        {
                                            linedistance = GetDistance(System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, gw].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, gw].Value.ToString())),
                                                System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, gw + 1].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, gw + 1].Value.ToString())));
                                            distanceList.Add(linedistance);

                                            for (int hv = 0; hv < distanceList.Count - 1; hv++)
                                            {
                                                fulldistance += (double)distanceList[hv];
                                            }

                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine
                                                    + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            fulldistance = 0d;
                                        }

                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(gw) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, gw].Value.ToString())
                                            + "," + RTKdmf2d(dataGridView1[LatitudeColumn, gw].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        if (gw < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, gw + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, gw + 1].Value.ToString().Trim() != "")
                                        {
                                            linedistance = GetDistance(System.Convert.ToDouble(dataGridView1[LatitudeColumn, gw].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, gw].Value.ToString()),
                                                System.Convert.ToDouble(dataGridView1[LatitudeColumn, gw + 1].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, gw + 1].Value.ToString()));
                                            distanceList.Add(linedistance);

                                            for (int hz = 0; hz < distanceList.Count - 1; hz++)
                                            {
                                                fulldistance += (double)distanceList[hz];
                                            }

                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine
                                                    + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }

                                            fulldistance = 0d;
                                        }

                                        // The coordinates are copied as typed, as in the other
                                        // branches.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(gw) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, gw].Value.ToString()
                                            + "," + dataGridView1[LatitudeColumn, gw].Value.ToString() + qjzbsj;
                                    }

                                    // Unlike the grouping branch, this reset and the style code
                                    // below sit inside the non-blank test, so only rows that
                                    // produced a placemark add styles.
                                    description = "";

                                    // Same fallback chain as the grouping branch: the default
                                    // control when the combo is at 未选定 or the cell is blank,
                                    // otherwise the cell.
                                    if (NormalIconColorcomboBox7.Text == "未选定")
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconColor, gw].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox5.Checked)
                                            {
                                                NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, gw].Value.ToString());
                                            }
                                            else
                                            {
                                                NormalIconColord = dataGridView1[NormalIconColor, gw].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                        }
                                    }

                                    if (NormalIconScalcomboBox6.Text == "未选定")
                                    {
                                        NormalIconScald = System.Convert.ToString(NormalIconScale.Value);
                                    }
                                    else
                                    {
                                        // The checkBox6 scaling and the 0.0 rule for blank cells
                                        // apply in this branch as well.
                                        if (dataGridView1[NormalIconScal, gw].Value.ToString().Trim() != "")
                                        {
                                            if (checkBox6.Checked)
                                            {
                                                // With NormalIconScale 1.2, cell 5, numericUpDown8
                                                // 10 and numericUpDown6 0.8 the result is 1.2 + 0.5
                                                // * 0.8 = 1.6. A zero numericUpDown8 throws
                                                // DivideByZeroException.
                                                NormalIconScald = System.Convert.ToString(NormalIconScale.Value + ((decimal.Parse(dataGridView1[NormalIconScal, gw].Value.ToString())) / numericUpDown8.Value) * (numericUpDown6.Value));
                                            }
                                            else
                                            {
                                                // In this branch the raw cell is trimmed before use,
                                                // so spaces around the number do not reach the
                                                // style.
                                                NormalIconScald = dataGridView1[NormalIconScal, gw].Value.ToString().Trim();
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
                                                NormalIconScald = System.Convert.ToString(NormalIconScale.Value);
                                            }
                                        }
                                    }

                                    // The icon file name goes to the style and the full path goes
                                    // into pics once, the same as in the grouping branch.
                                    if (NormalIconHrefcomboBox5.Text == "未选定")
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (dataGridView1[NormalIconHref, gw].Value.ToString().Trim() != "")
                                        {
                                            // Path.GetFileName keeps only the part after the last
                                            // directory separator, so a plain file name in the
                                            // cell passes through unchanged.
                                            NormalIconHrefd = System.IO.Path.GetFileName(dataGridView1[NormalIconHref, gw].Value.ToString());
                                            if (!pics.Contains(dataGridView1[NormalIconHref, gw].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[NormalIconHref, gw].Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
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
                                        // The label colour cell is used as text with no
                                        // conversion.
                                        if (dataGridView1[NormalLabelColor, gw].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelColord = dataGridView1[NormalLabelColor, gw].Value.ToString();
                                        }
                                        else
                                        {
                                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                        }
                                    }

                                    if (NormalLabelScalcomboBox3.Text == "未选定")
                                    {
                                        NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                    }
                                    else
                                    {
                                        // The label-scale cell only picks between the
                                        // NormalLabelScale control's value and 0.0 when checkBox6
                                        // is checked.
                                        if (checkBox6.Checked)
                                        {
                                            if (dataGridView1[NormalLabelScal, gw].Value.ToString().Trim() != "")
                                            {
                                                NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                            }
                                            else
                                            {
                                                NormalLabelScald = "0.0";
                                            }
                                        }
                                        else
                                        {
                                            NormalLabelScald = System.Convert.ToString(NormalLabelScale.Value);
                                        }
                                    }

                                    if (HighlightIconColorcomboBox9.Text == "未选定")
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                    else
                                    {
                                        // Highlight values take the cell text directly, with no
                                        // scaling or level mapping.
                                        if (dataGridView1[HighlightIconColor, gw].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconColord = dataGridView1[HighlightIconColor, gw].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                        }
                                    }

                                    if (HighlightIconScalecomboBox8.Text == "未选定")
                                    {
                                        HighlightIconScaled = System.Convert.ToString(HiglightIconScal.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconScale, gw].Value.ToString().Trim() != "")
                                        {
                                            HighlightIconScaled = dataGridView1[HighlightIconScale, gw].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightIconScaled = System.Convert.ToString(HiglightIconScal.Value);
                                        }
                                    }

                                    if (HighlightIconHrefcomboBox4.Text == "未选定")
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightIconHref, gw].Value.ToString().Trim() != "")
                                        {
                                            // Highlight icon paths share pics with the normal
                                            // icons, so each distinct path appears once.
                                            HighlightIconHrefd = System.IO.Path.GetFileName(dataGridView1[HighlightIconHref, gw].Value.ToString());
                                            if (!pics.Contains(dataGridView1[HighlightIconHref, gw].Value.ToString()))
                                            {
                                                pics.Add(dataGridView1[HighlightIconHref, gw].Value.ToString());
                                            }
                                        }
                                        else
                                        {
                                            HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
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
                                        if (dataGridView1[HighlightLabelColor, gw].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelColord = dataGridView1[HighlightLabelColor, gw].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                        }
                                    }

                                    if (HighlightLabelScalecomboBox10.Text == "未选定")
                                    {
                                        HighlightLabelScaled = System.Convert.ToString(HiglightLabelScal.Value);
                                    }
                                    else
                                    {
                                        if (dataGridView1[HighlightLabelScale, gw].Value.ToString().Trim() != "")
                                        {
                                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, gw].Value.ToString();
                                        }
                                        else
                                        {
                                            HighlightLabelScaled = System.Convert.ToString(HiglightLabelScal.Value);
                                        }
                                    }

                                    // In shared mode IconSyle is replaced on every row, so only
                                    // the style built for the last placemark remains.
                                    if (ShareIconCheckedBox.Checked)
                                    {
                                        if (isHightlightMode)
                                        {
                                            // This branch passes NormalIconHrefd and
                                            // HighlightIconHrefd, the file names resolved for the
                                            // current row, instead of the Tag paths. The shared
                                            // style therefore follows the icon choice of the last
                                            // row processed.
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
                                        // Per-row styles here use the same id spellings as yyfg
                                        // above, built from the gw row number.
                                        if (isHightlightMode)
                                        {
                                            if (!(checkBoxXmlStyle.Checked))
                                            {
                                                // For a name N1 on row 7 this yields N17号塔, N17号塔正常
                                                // and N17号塔高亮.
                                                IconSyle = IconSyle + creatzdyiconfrom(plackname + gw.ToString() + "号塔") +
                                                    creatzdyplacemarkstyle(plackname + gw.ToString() + "号塔" + "正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                                    creatzdyplacemarkstyle(plackname + gw.ToString() + "号塔" + "高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                            }
                                            else
                                            {
                                                // The substring test keeps each ready-made style
                                                // snippet from the columns once across the whole
                                                // run.
                                                if (!(IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, gw].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, gw].Value.ToString();
                                                }

                                                if (!(IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, gw].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, gw].Value.ToString();
                                                }
                                                if (!(IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, gw].Value.ToString())))
                                                {
                                                    IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, gw].Value.ToString();
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Normal-only mode adds one style per placemark under
                                            // the 号塔正常 id.
                                            IconSyle += creatzdyplacemarkstyle(plackname + gw.ToString() + "号塔" + "正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                        }
                                    }
                                }
                            }
                        }

                        // Returns the styles first and the placemarks after them; this branch does
                        // not use pointcolect.
                        return IconSyle + kmldata;
                    }
                }
            }
        }
    }
}
