/*
 * Converts the rows of dataGridView1 into KML placemarks and packs them, together with the local
 * icon files they reference, into a KMZ archive chosen through saveFileDialog1. The handler first
 * copies the column choices from the combo boxes and checked lists into form fields. It then sums
 * the segment lengths along the rows into starttoenddistance, and only after that writes
 * placemarks, because the per-point "distance to end" text depends on that total. Each placemark's
 * style reference (yyfg) has to match an id that the style step appends to IconSyle, and every
 * local icon path collected in pics becomes a "files/" entry of the archive. When a kind column is
 * chosen, placemarks are grouped into one Folder per consecutive run of equal values; otherwise
 * they are written as one flat list with altitude and distance text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Linq;
using MyPinYin;
using Ionic.Zip;


namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        
        /// <summary>
        /// Runs the whole conversion on the UI thread. The try/finally turns button3 back on
        /// however the method exits. That includes a FormatException from Convert.ToInt32 or
        /// decimal.Parse below, which still propagates out of the handler after the finally block
        /// runs.
        /// </summary>
        public void button3_Click(object sender, EventArgs e)
        {
            // The notice is informational only. Nothing returns here, so an unregistered user
            // still goes through the full conversion below.
            if (cantuse) { MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息"); }
            // Disabled before the work starts, so a second click cannot begin another run while
            // this one is filling the shared form fields. The finally block at the end turns it
            // back on.
            button3.Enabled = false;
            try
            {
            // Convert.ToInt32 throws FormatException on empty or non-numeric text, which skips
            // everything below. The finally block still restores the button.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The typed row number is stored minus one, and every loop below starts at
            // LonLatStartRow - 1, so the first grid index read is the typed number minus two.
            // Typing 3 gives LonLatStartRow 2, and the loops begin at grid row 1. Typing 1 gives a
            // start index of -1, and the grid indexer rejects that with an exception.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;

            // "未选定" is the text these combo boxes show when no column has been chosen. Without
            // both a longitude and a latitude column, the message is shown, the button is
            // re-enabled and the whole conversion branch is skipped.
            if (LongitudeColumncomboBox1.Text == "未选定") { MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！"); button3.Enabled = true; }
            else if (LatitudeColumncomboBox1.Text == "未选定") { button3.Enabled = true; MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！"); }
            else
            {
                // Each SelectedIndex is used directly as a dataGridView1 column index, so item n
                // of every selector stands for grid column n. Longitude and latitude are read on
                // every row that is converted.
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                // The altitude index is used only in the flat-list mode, and only when AltcomBox
                // does not show "未选定". The grouped mode ignores it.
                AltColumn = AltcomBox.SelectedIndex;
                // The icon and label indices select per-row override columns. Each is read only
                // after its combo box text has been checked against "未选定", so an unselected box
                // never reaches the grid indexer through these fields.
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
                // kindtag is the column whose values split the placemarks into folders. It is read
                // only when comboBox1kindtag does not show "未选定".
                kindtag = comboBox1kindtag.SelectedIndex;
                // The lists and string accumulators are form fields that keep their contents
                // between clicks. Without this reset, a second run would repeat the first run's
                // placemarks, descriptions and styles. pics is not cleared here; it is emptied
                // after a saved run.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                targetexcellist.Clear();
                htmltablelist.Clear();
                // kmldata collects placemark XML built with creatpointinnerpictureforkmz. kmldata2
                // collects the same placemarks built with creatpointinnerpicture. IconSyle
                // collects style definitions, and pointcolect collects the closed Folder blocks of
                // the grouped mode.
                description = ""; yyfg = ""; kmldata = ""; kmldata2 = ""; IconSyle = ""; plackname = ""; pointcolect.Clear();
                // starttoenddistance has to start at zero because the total-length loop adds to it
                // rather than assigning it.
                distanceList.Clear(); linedistance = 0.0; starttoenddistance = 0.0;

                // Each checked position i is stored as its text form and turned back into a column
                // number with Convert.ToInt32 when used, so position i of these lists stands for
                // grid column i. Checked columns keep their list order, which is also the order in
                // which their values appear in each description.
                for (int i = 0; i < IconNameColumns.Items.Count; i++)//提取名称点
                { if (IconNameColumns.GetItemChecked(i)) { pointnamearray.Add(i.ToString()); } }
                // Columns checked here supply the header and value pairs of each placemark
                // description.
                for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)//提取叶子点
                { if (IconInnerTextColumns.GetItemChecked(i)) { pointdescriptionarray.Add(i.ToString()); } }
                // Columns checked here are read by the picture helpers
                // creatpointinnerpictureforkmz and creatpointinnerpicture through the shared
                // pointpicturearray field.
                for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)//提取图片点
                { if (IconInnerImageColumns.GetItemChecked(i)) { pointpicturearray.Add(i.ToString()); } }
                // Cells of the columns checked here are passed through Excel2Html, and the result
                // is appended after the description fields.
                for (int i = 0; i < checkedListBoxTable.Items.Count; i++)//提取表格
                { if (checkedListBoxTable.GetItemChecked(i)) { htmltablelist.Add(i.ToString()); } }
                for (int i = 0; i < targetexcelname.Items.Count; i++)//转换哪些Excel文件名
                { if (targetexcelname.GetItemChecked(i)) { targetexcellist.Add(i.ToString()); } }

                distanceList.Clear(); linedistance = 0.0;
                // Sums the length of the line through the rows before any placemark is written,
                // because the per-point "distance to end" text needs this total. A segment from
                // row i to row i+1 counts only when both rows have non-blank longitude and
                // latitude. For rows A, B and C all filled, the total is AB + BC. If B is blank,
                // neither AB nor BC is counted. The flat-list loop applies the same rule, so its
                // partial sums stay consistent with this total.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)//计算总长度
                {
                    // Rows whose longitude cell holds no value at all are skipped entirely and
                    // break the line into separate pieces.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            if (rB_dmsStyle.Checked)
                            {
                                // Convert.ToString turns a null cell into an empty string, so an
                                // empty next row fails this test instead of throwing. The i <
                                // RowCount - 1 bound keeps i + 1 inside the grid.
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance = starttoenddistance + linedistance;
                                }
                            }
                            else if (rb_dfmne.Checked)
                            {
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    // Same segment rule, with each cell converted through PTKdmf2d
                                    // before parsing.
                                    linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance = starttoenddistance + linedistance;
                                }
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    // Same segment rule, with each cell converted through RTKdmf2d
                                    // before parsing.
                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance = starttoenddistance + linedistance;
                                }
                            }
                            else
                            {
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    // With no format radio button checked, the cell text is parsed
                                    // directly as a decimal number of degrees.
                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                    starttoenddistance = starttoenddistance + linedistance;
                                }
                            }
                    }
                }

                // distanceList is emptied again so that the flat-list pass below starts its
                // start-distance sums from the first counted segment.
                distanceList.Clear(); linedistance = 0.0;
                //从这里开始计算累距
                if (comboBox1kindtag.Text != "未选定")
                {
                    //有区分类型的
                    //首先确定当前数据表第一个"kindtag"的值
                    temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                    // The grouped pass visits rows from the start index up to, but not including,
                    // the final grid row. temp1 holds the tag of the group being filled. Groups
                    // follow consecutive runs, so tags A, A, B, A produce three folders (A, B, A),
                    // not two.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                    {
                        // Tags are compared as raw cell text, so "A" and "A " start different
                        // groups.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)//如果kindtag的值相同
                        {
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // The name from creatpointname goes into the placemark text.
                                    // With the row index appended, the same name also forms the
                                    // style ids, so two rows that return the same name still get
                                    // distinct ids. For example, row 5 named X gives X5号塔.
                                    plackname = creatpointname(i);//获取名称
                                    // yyfg is the style reference written into this placemark and
                                    // must equal an id that the style step puts into IconSyle. The
                                    // options are "ABC" for shared icons, plackname + i + "号塔" for
                                    // the highlight pair, plackname + i + "号塔正常" for a normal-only
                                    // style, or, in XML mode, the id text held in the
                                    // comboBoxPairStyletag column. This choice reads
                                    // IsShareIconMode, whereas the style step reads
                                    // ShareIconCheckedBox.Checked.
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
                                        { yyfg = plackname + i.ToString() + "号塔正常"; }
                                    }
                                    else
                                    { yyfg = "ABC"; }
                                    // Placemark text is assembled by concatenating fixed fragments
                                    // (conplacemarkname, condescriptiontxt, cadathead, cadatend,
                                    // yyyy, qjzbsj) around the row values. The order is: name,
                                    // then description between cadathead and cadatend, then yyfg,
                                    // then the coordinates.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    // kmldata2 gets the same opening as kmldata. The two differ
                                    // only in which picture helper fills the description below.
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    for (int ii = 0; ii < pointdescriptionarray.Count; ii++)
                                    {
                                        // In grouped mode, each checked column becomes an <hr>
                                        // element holding "header:value". The flat-list mode
                                        // further down uses HTML table rows instead.
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ii])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ii]), i].Value.ToString() + "</hr>";
                                    }
                                    //提取表格
                                    for (int jj = 0; jj < htmltablelist.Count; jj++)
                                    {
                                        // The Excel2Html output for each checked table column
                                        // follows the field list in checked order.
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[jj]), i].Value.ToString());
                                    }
                                    // The advertisement text is appended for unregistered copies,
                                    // and for registered copies unless checkBox1 is ticked.
                                    if (!isreg) { description = description + Environment.NewLine + advertisement; }//广告链接
                                    else { if (!checkBox1.Checked) { description = description + Environment.NewLine + advertisement; } }//广告链接

                                    // The converter matches the one used for the distance total.
                                    // Coordinates are written longitude first, then latitude,
                                    // which is the order KML uses. Grouped mode closes each
                                    // placemark with qjzbsj, so it uses neither the altitude
                                    // column nor the distance text that the flat mode adds.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // kmldata receives the creatpointinnerpictureforkmz markup
                                        // and kmldata2 the creatpointinnerpicture markup; the rest
                                        // of the two lines is identical.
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
                                // description is a form field shared across rows, so it is emptied
                                // after every row. It sits outside the coordinate check, and the
                                // style step below likewise runs for every row whose longitude
                                // cell is non-null, even when its coordinate text is blank.
                                description = "";
                                //设置图标
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    // Every style value below follows one pattern. When its combo
                                    // box shows "未选定", the value comes from the matching control:
                                    // a button BackColor through ToHexColor, a NumericUpDown
                                    // Value, or a picture box image Tag. Otherwise the row's cell
                                    // is used, falling back to the same control when the cell is
                                    // blank.
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 ticked, the icon colour column holds a
                                        // level number that getColorFromLevelNumber maps to a
                                        // colour. Otherwise the cell text is used as the colour
                                        // unchanged.
                                        if (checkBox5.Checked)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }
                                        else { NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString(); }
                                    }
                                    else
                                    { NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor); }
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
                                            // With checkBox6 ticked, icon size grows linearly with
                                            // the cell value: NormalIconScale plus (cell /
                                            // numericUpDown8) times numericUpDown6. For a base of
                                            // 1, a cell of 50, numericUpDown8 at 100 and
                                            // numericUpDown6 at 2, the scale is 1 + 0.5 × 2 = 2.
                                            // decimal.Parse throws on non-numeric text, and
                                            // numericUpDown8 at 0 throws DivideByZeroException.
                                            NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                        }
                                        else { NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString(); }
                                    }
                                    else { if (checkBox6.Checked) { NormalIconScald = "0.0"; } else { NormalIconScald = NormalIconScale.Value.ToString(); } }
                                }
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The KML refers to each icon as "files/" plus its file name,
                                    // while the full local path goes into pics. At save time pics
                                    // is zipped into the archive's "files" folder, so
                                    // C:\icons\red.png becomes both the href files/red.png and the
                                    // entry files/red.png. The Contains test keeps each path once.
                                    NormalIconHrefd = "files/" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString())) { pics.Add(NormalIcon.BackgroundImage.Tag.ToString()); }
                                }
                                else
                                {
                                    // A non-blank cell supplies this row's icon path. A blank cell
                                    // falls back to the NormalIcon image path.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = "files/" + Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString())) { pics.Add(dataGridView1[NormalIconHref, i].Value.ToString()); }

                                    }
                                    else
                                    {
                                        NormalIconHrefd = "files/" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString())) { pics.Add(NormalIcon.BackgroundImage.Tag.ToString()); }
                                    }
                                }
                                // Label colours take the cell text directly, with no level-number
                                // mapping.
                                if (NormalLabelColorcomboBox1.Text == "未选定")
                                { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); }
                                else { if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "") { NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString(); } else { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); } }
                                // Under checkBox6 the label scale works as on/off: a row with a
                                // value gets the default NormalLabelScale, and a blank row gets
                                // "0.0". Without checkBox6, the trimmed cell is used, or the
                                // default when the cell is blank.
                                if (NormalLabelScalcomboBox3.Text == "未选定") { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                                else { if (checkBox6.Checked) { if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "") { NormalLabelScald = NormalLabelScale.Value.ToString(); } else { NormalLabelScald = "0.0"; } } else { NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString(); } }
                                // Highlight settings follow the same fallback pattern, without the
                                // level-colour and size-scaling options.
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); }
                                else { if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "") { HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString(); } else { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); } }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                { HighlightIconScaled = HiglightIconScal.Value.ToString(); }
                                else { if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "") { HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString(); } else { HighlightIconScaled = HiglightIconScal.Value.ToString(); } }
                                // The highlight icon path is stored as "files/" plus the file
                                // name, and its full path is added to pics, so it is packed next
                                // to the normal icons.
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = "files/" + Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString())) { pics.Add(HiglightIcon.BackgroundImage.Tag.ToString()); }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = "files/" + Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString())) { pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString()); }

                                    }
                                    else { HighlightIconHrefd = "files/" + Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString()); if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString())) { pics.Add(HiglightIcon.BackgroundImage.Tag.ToString()); } }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); }
                                else { if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "") { HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString(); } else { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
                                { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); }
                                else { if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "") { HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString(); } else { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } }
                                // With shared icons, IconSyle is replaced rather than appended on
                                // every row. Only one "ABC" definition remains, built from the
                                // control defaults plus the icon hrefs of the last processed row.
                                // In highlight mode, cr.creatpointarraystyle receives both normal
                                // and highlight settings; otherwise cr.creatzdyplacemarkstyle
                                // receives only the normal ones.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        //如果是配对高亮模式并且共享图标模式勾选了，会按下行生成
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        //自定义名称模式并且共享图标模式勾选了，会按下行生成
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    //没有共享选项的情况
                                    if (isHightlightMode)
                                    {
                                        // Without XML mode, every row appends its own three
                                        // definitions: one from creatzdyiconfrom named plackname +
                                        // i + "号塔", a normal style "…号塔正常" and a highlight style
                                        // "…号塔高亮". IconSyle therefore grows with the row count,
                                        // and these ids are the ones yyfg refers to.
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            //普通点的自定义图标模式，生成个性化图标配对
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            //XML模式下会按照XML模式生成自带的类型字符
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString(); }
                                            // In XML mode, the pair, normal and highlight style
                                            // columns hold ready-made style text that is appended
                                            // verbatim. Each Contains test skips text already
                                            // present anywhere in IconSyle, so rows sharing a
                                            // style add it once. The pair text comes from the
                                            // comboBoxPairStyle column, while yyfg comes from
                                            // comboBoxPairStyletag.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString(); }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString(); }
                                        }
                                    }
                                    else
                                    { IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald); }
                                }
                            }
                        }
                        else
                        {
                            // A tag that differs from temp1 closes the current group. kmldata is
                            // wrapped in a Folder named after the old tag and moved into
                            // pointcolect, and the new tag becomes temp1. For tags A, A, B, the
                            // first two placemarks end up in Folder A and the third starts the new
                            // kmldata.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            // Setting kmldata to null is enough to start the next group, because
                            // C# string concatenation treats null as empty.
                            kmldata = null;
                            // From here, the row that opened the new group goes through the same
                            // steps as the same-group branch above. The two copies produce the
                            // same markup only as long as they are kept identical.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    plackname = creatpointname(i);//获取名称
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
                                        { yyfg = plackname + i.ToString() + "号塔正常"; }
                                    }
                                    else
                                    { yyfg = "ABC"; }
                                    // This placemark becomes the first one inside the new folder,
                                    // because kmldata was just reset.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    for (int ii = 0; ii < pointdescriptionarray.Count; ii++)
                                    {
                                        // Same "header:value" <hr> format as in the same-group
                                        // branch.
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ii])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ii]), i].Value.ToString() + "</hr>";
                                    }
                                    //提取表格
                                    for (int jj = 0; jj < htmltablelist.Count; jj++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[jj]), i].Value.ToString());
                                    }
                                    // Same advertisement rule: unregistered, or registered with
                                    // checkBox1 unticked.
                                    if (!isreg) { description = description + Environment.NewLine + advertisement; }//广告链接
                                    else { if (!checkBox1.Checked) { description = description + Environment.NewLine + advertisement; } }//广告链接

                                    // The format radio buttons again pick the converter, keeping
                                    // the new group's coordinates consistent with the rest of the
                                    // file.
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
                                // Cleared here so the next row's description does not start with
                                // this row's fields.
                                description = "";
                                //设置图标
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
                                        else { NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString(); }
                                    }
                                    else
                                    { NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor); }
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
                                            // Same linear size formula. numericUpDown8 at 0 throws
                                            // here as well.
                                            NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                        }
                                        else { NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString(); }
                                    }
                                    else { if (checkBox6.Checked) { NormalIconScald = "0.0"; } else { NormalIconScald = NormalIconScale.Value.ToString(); } }
                                }
                                // The icon path is recorded in pics the same way, so icons first
                                // seen in a later group are still packed.
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    NormalIconHrefd = "files/" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString())) { pics.Add(NormalIcon.BackgroundImage.Tag.ToString()); }
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = "files/" + Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString()); if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString())) { pics.Add(dataGridView1[NormalIconHref, i].Value.ToString()); }

                                    }
                                    else { NormalIconHrefd = "files/" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString()); if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString())) { pics.Add(NormalIcon.BackgroundImage.Tag.ToString()); } }
                                }
                                if (NormalLabelColorcomboBox1.Text == "未选定")
                                { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); }
                                else { if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "") { NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString(); } else { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); } }
                                if (NormalLabelScalcomboBox3.Text == "未选定") { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                                else { if (checkBox6.Checked) { if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "") { NormalLabelScald = NormalLabelScale.Value.ToString(); } else { NormalLabelScald = "0.0"; } } else { NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString(); } }
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); }
                                else { if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "") { HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString(); } else { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); } }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                { HighlightIconScaled = HiglightIconScal.Value.ToString(); }
                                else { if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "") { HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString(); } else { HighlightIconScaled = HiglightIconScal.Value.ToString(); } }
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = "files/" + Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString()); if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString())) { pics.Add(HiglightIcon.BackgroundImage.Tag.ToString()); }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = "files/" + Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString()); if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString())) { pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString()); }
                                    }
                                    else { HighlightIconHrefd = "files/" + Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString()); if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString())) { pics.Add(HiglightIcon.BackgroundImage.Tag.ToString()); } }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); }
                                else { if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "") { HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString(); } else { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
                                { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); }
                                else { if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "") { HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString(); } else { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } }
                                // Shared mode again replaces IconSyle, so the single "ABC"
                                // definition follows the most recent row.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        //如果是配对高亮模式并且共享图标模式勾选了，会按下行生成
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        //自定义名称模式并且共享图标模式勾选了，会按下行生成
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    //没有共享选项的情况
                                    if (isHightlightMode)
                                    {
                                        // Per-row style ids are again built from plackname plus
                                        // the row index, matching the yyfg value set for this row.
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            //普通点的自定义图标模式，生成个性化图标配对
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            //XML模式下会按照XML模式生成自带的类型字符
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString(); }
                                            // The XML style text is deduplicated by the same
                                            // substring test.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString(); }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString(); }
                                        }
                                    }
                                    else
                                    { IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald); }
                                }
                            }
                        }
                    }
                    // The loop ends without a tag change for the last run, so its Folder is closed
                    // here. Without these two lines, the final group would be missing from the
                    // file.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                    // Cancelling the dialog writes nothing, but the completion message below still
                    // appears.
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // The document is the header fragment kmlstartconname, the chosen file
                        // name without its extension as the document name, every style definition,
                        // then every Folder. kmldata2 is assigned the same text.
                        kmldata3 = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        kmldata2 = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        string tempfilename = saveFileDialog1.FileName;
                        // The extension test is case-sensitive, so "route.KML" becomes
                        // "route.KML.kml", while "route" becomes "route.kml".
                        if (System.IO.Path.GetExtension(tempfilename) != ".kml") { tempfilename = tempfilename + ".kml"; }
                        File.WriteAllText(tempfilename, kmldata3, Encoding.UTF8);
                        // Passing UTF-8 to the ZipFile constructor sets the encoding of the entry
                        // names in the archive.
                        Ionic.Zip.ZipFile zipsave = new Ionic.Zip.ZipFile(Encoding.UTF8);
                        pics = DedupStringList(pics);//去重，改成只打包第一个出现的，完成后把照片添加到kml压缩
                        // OfType yields the stored paths as the IEnumerable<string> that AddFiles
                        // accepts. AddFiles puts each file into the archive's "files" directory,
                        // which matches the "files/" hrefs.
                        IEnumerable<string> myenum = pics.OfType<string>();
                        zipsave.AddFiles(myenum, "files");
                        // The KML goes to the archive root. ChangeExtension then names the KMZ
                        // after the KML, so D:\out\route.kml becomes D:\out\route.kmz, and the
                        // plain .kml is deleted once the archive is saved.
                        zipsave.AddFile(tempfilename, "");
                        zipsave.Save(System.IO.Path.ChangeExtension(tempfilename, ".kmz"));
                        File.Delete(tempfilename);
                        //添加了加载网络链接图标的方法需要解压缩
                        unzip(Path.ChangeExtension(tempfilename, ".kmz"), Path.GetDirectoryName(tempfilename) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(tempfilename));
                        // Emptied after a saved run so that this run's icon paths are not packed
                        // into the next archive.
                        pics.Clear();
                    }
                    button3.Enabled = true;

                }
                else
                {
                    // The flat mode visits every row through the last one and writes placemarks
                    // into kmldata only. No Folders are created and pointcolect is not used.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                plackname = creatpointname(i);//获取名称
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
                                    { yyfg = plackname + i.ToString() + "号塔正常"; }
                                }
                                else
                                { yyfg = "ABC"; }
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                for (int ii = 0; ii < pointdescriptionarray.Count; ii++)
                                {
                                    // Description fields become a two-column HTML table, with the
                                    // header in the first cell and the value in the second. The
                                    // table wrapper is added even when no column is checked.
                                    description = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ii])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ii]), i].Value.ToString() + "</td></tr>";
                                }
                                description = "<table border=\"1\">" + description + "</table>";
                                //提取表格
                                for (int jj = 0; jj < htmltablelist.Count; jj++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[jj]), i].Value.ToString());
                                }
                                if (!isreg) { description = description + Environment.NewLine + advertisement; }//广告链接
                                else { if (!checkBox1.Checked) { description = description + Environment.NewLine + advertisement; } }//广告链接


                                // altText closes each placemark. With no altitude column the
                                // height is 0; otherwise the row's altitude cell becomes the third
                                // coordinate. comboBox2's text becomes the altitudeMode. For
                                // example, longitude 116.3, latitude 39.9 and altitude 50 give
                                // "116.3,39.9,50".
                                if (AltcomBox.Text == "未选定")
                                {
                                    altText = ",0" + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                else
                                {
                                    altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                if (rB_dmsStyle.Checked)
                                {
                                    /////////计算点间距离START
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        // distanceList holds one entry per counted segment so far.
                                        // The inner loop sums all but the newest, giving the
                                        // distance from the first point to row i. With segments of
                                        // 100 m and 200 m, the first point gets 0 from the start
                                        // and 300 − 0 = 300 to the end, and the second point gets
                                        // 100 and 200. fulldistance is reset after each use
                                        // because it is a field that is added to, not assigned.
                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int dst = 0; dst < distanceList.Count - 1; dst++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[dst];
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            // The distance lines go in front of the description.
                                            // The last point, or any point whose next row is
                                            // blank, gets no distance text.
                                            description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0.0;
                                    }
                                    /////////计算点间距离END
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    /////////计算点间距离START
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        // Same start and remaining-distance bookkeeping, with
                                        // PTKdmf2d converting both points.
                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int dst = 0; dst < distanceList.Count - 1; dst++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[dst];
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0.0;
                                    }
                                    /////////计算点间距离END
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    /////////计算点间距离START
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        // Same bookkeeping, with RTKdmf2d converting both points.
                                        linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int dst = 0; dst < distanceList.Count - 1; dst++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[dst];
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0.0;
                                    }
                                    /////////计算点间距离END
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else
                                {
                                    /////////计算点间距离
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        // Same bookkeeping, with the cells parsed as plain decimal
                                        // degrees.
                                        linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                        distanceList.Add(linedistance);
                                        for (int dst = 0; dst < distanceList.Count - 1; dst++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[dst];
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0.0;
                                    }
                                    // Here the coordinates are written as the raw cell text
                                    // followed by altText.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;
                                }
                                // Unlike the grouped mode, this reset sits inside the coordinate
                                // check, so a skipped row leaves description as it was.
                                description = "";
                                //设置图标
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
                                            // Same level-number colour mapping as in the grouped
                                            // mode when checkBox5 is ticked.
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }
                                        else { NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString(); }
                                    }
                                    else
                                    { NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor); }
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
                                            // Same linear size formula. In this mode the direct
                                            // cell value is trimmed before use.
                                            NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                        }
                                        else { NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim(); }
                                    }
                                    else { if (checkBox6.Checked) { NormalIconScald = "0.0"; } else { NormalIconScald = NormalIconScale.Value.ToString(); } }
                                }
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    NormalIconHrefd = "files/" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString())) { pics.Add(NormalIcon.BackgroundImage.Tag.ToString()); }
                                }
                                else
                                {
                                    // In this mode, an href beginning with "http:" or "https:" is
                                    // written unchanged and not added to pics, so that icon is not
                                    // packed. Only non-blank local paths become "files/"
                                    // references.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("http:") && !dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("https:"))
                                    {
                                        NormalIconHrefd = "files/" + Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString())) { pics.Add(dataGridView1[NormalIconHref, i].Value.ToString()); }

                                    }
                                    else if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        // A blank cell falls back to the NormalIcon image path,
                                        // which is packed like any other local icon.
                                        NormalIconHrefd = "files/" + Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString())) { pics.Add(NormalIcon.BackgroundImage.Tag.ToString()); }
                                    }
                                    else { NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString(); }
                                }
                                if (NormalLabelColorcomboBox1.Text == "未选定")
                                { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); }
                                else { if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "") { NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString(); } else { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); } }
                                if (NormalLabelScalcomboBox3.Text == "未选定") { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                                else { if (checkBox6.Checked) { if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "") { NormalLabelScald = NormalLabelScale.Value.ToString(); } else { NormalLabelScald = "0.0"; } } else { NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString(); } }
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); }
                                else { if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "") { HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString(); } else { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); } }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                { HighlightIconScaled = HiglightIconScal.Value.ToString(); }
                                else { if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "") { HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString(); } else { HighlightIconScaled = HiglightIconScal.Value.ToString(); } }
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = "files/" + Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString())) { pics.Add(HiglightIcon.BackgroundImage.Tag.ToString()); }
                                }
                                else
                                {
                                    // The highlight href gets the same web-address test, with the
                                    // cell trimmed before the prefix check.
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("http:") && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("https:"))
                                    {
                                        HighlightIconHrefd = "files/" + Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString())) { pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString()); }
                                    }
                                    else if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() == "") { HighlightIconHrefd = "files/" + Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString()); if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString())) { pics.Add(HiglightIcon.BackgroundImage.Tag.ToString()); } }
                                    else { HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString(); }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); }
                                else { if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "") { HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString(); } else { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
                                { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); }
                                else { if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "") { HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString(); } else { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } }
                                // Shared icons again collapse IconSyle to one "ABC" definition
                                // built from the control defaults.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        //如果是配对高亮模式并且共享图标模式勾选了，会按下行生成
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        //自定义名称模式并且共享图标模式勾选了，会按下行生成
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    //没有共享选项的情况
                                    if (isHightlightMode)
                                    {
                                        // Same per-row style ids as in the grouped mode.
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            //普通点的自定义图标模式，生成个性化图标配对
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            //XML模式下会按照XML模式生成自带的类型字符
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString(); }
                                            // XML style text is deduplicated here by the same
                                            // substring test.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString(); }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            { IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString(); }
                                        }
                                    }
                                    else
                                    { IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald); }
                                }
                            }
                        }
                    }
                    // Unlike the grouped mode's filter, this one lists both .kml and .kmz.
                    saveFileDialog1.Filter = "KML&KMZ文件|*.kml;*.kmz";
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // kmldata is rebuilt in place from the header, the document name, the
                        // styles and all placemarks, so it now holds the whole document.
                        kmldata = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                        string tempfilename = saveFileDialog1.FileName;
                        if (System.IO.Path.GetExtension(tempfilename) != ".kml") { tempfilename = tempfilename + ".kml"; }
                        // The KML is written in the chosen directory under the converted name,
                        // while the KMZ keeps the user's name, because ChangeExtension is applied
                        // to tempfilename and not to tempfilename2.
                        string tempfilename2 = Path.GetDirectoryName(tempfilename) + Path.DirectorySeparatorChar + MyPinYin.PinYinConverter.Get(Path.GetFileName(tempfilename));//再压缩成KMZ之前需要进行二次处理，把临时的KML名称改成拼音首字母，不然SHP等第三方专业做地图软件载入时出问题。
                        File.WriteAllText(tempfilename2, kmldata, Encoding.UTF8);
                        Ionic.Zip.ZipFile zipsave = new Ionic.Zip.ZipFile(Encoding.UTF8);
                        pics = DedupStringList(pics);//去重，改成只打包第一个出现的，完成后把照片添加到kml压缩
                        IEnumerable<string> myenum = pics.OfType<string>();
                        zipsave.AddFiles(myenum, "files");
                        // The converted-name KML is stored at the archive root and deleted after
                        // the archive is saved. No folder is unpacked in this mode, unlike the
                        // grouped mode.
                        zipsave.AddFile(tempfilename2, "");
                        zipsave.Save(System.IO.Path.ChangeExtension(tempfilename, ".kmz"));
                        File.Delete(tempfilename2);
                        // pics is emptied only after a saved run, as in the grouped mode.
                        pics.Clear();
                    }

                }

                // Shown after either mode, including when the save dialog was cancelled.
                MessageBox.Show("已经生成点文件");
                button3.Enabled = true;
            }
            }
            finally
            {
                // Runs even when an exception leaves the handler, so the button does not stay
                // disabled after a failed run.
                button3.Enabled = true;//恢复生成按钮
            }
        }




    }

}
