/*
 * Turns rows of the form's data grid into KML line placemarks and writes them, with their styles,
 * to a .kml file; it also exports the grid to an Excel workbook through Office interop.
 * createline2015627noxmlheader first copies the user's choices from text boxes, combo boxes and
 * checked lists into form fields. It then runs up to three independent layout branches, chosen by
 * the isSameColumn, isinsamexls and isSameRow flags, and each branch appends placemark text to
 * linecolcet and style text to linestyletxt. Coordinates pass through dmf2d, PTKdmf2d or RTKdmf2d,
 * depending on which format radio button is checked, or are copied unchanged. ExportExcel copies
 * header texts and cell values one cell at a time into a new worksheet and saves a copy of it.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using 读取EXCEL;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 经纬度起始行
        /// </summary>


        /// <summary>
        /// 储存列号信息用的临时变量，使用时赋予该值。
        /// </summary>













        /// <summary>
        /// 每一个placemark下的description内容，跟着placemark命令放在全局kmldata
        /// </summary>





























        /// <summary>
        /// 标注图标链接
        /// </summary>

        /// <summary>
        /// 标注图标尺寸
        /// </summary>



        /// <summary>
        /// 标注文字颜色
        /// </summary>







































        /// <summary>
        /// 选定的所有行的所有列的图标信息全部相同。
        /// </summary>




        #region 由行列生成线" <Placemark><name></name><description><hr></hr></description><styleUrl>#conform1529</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>clampedToGround</altitudeMode><coordinates>111.124752,23.358077,0 113.533379,23.12188,0</coordinates></LineString></Placemark>"

        /// <summary>
        /// 创建线
        /// </summary>
        /// <returns>创建成功的kml线专段内容</returns>
        public string createline2015627noxmlheader(string savepath)
        {
            // button4 is disabled on entry, and nothing in this method turns it back on.
            button4.Enabled = false;
            // Convert.ToInt32 throws a FormatException on text that is not an integer, so a bad
            // entry stops the method before any output is built or written.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The typed row number is reduced by one here, and the loops below subtract one more.
            // For example, "3" gives LonLatStartRow 2, so the first grid row index read is 1,
            // which is the grid's second row.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Each SelectedIndex is used directly as a dataGridView1 column index below, so item n
            // of a column combo stands for grid column n. An empty selection gives -1.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            //标注图标比例
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;

            // The line colour, width, height and mode indexes are only used as grid columns in the
            // per-row branches, and only when the matching combo's text is not "未选定".
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            LineHight = comboBoxLineHight.SelectedIndex;
            // LonLatColumn is the column that holds a whole coordinate string per row, used by the
            // isinsamexls branch.
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;

            // The lists are cleared before they are refilled, so that indexes from an earlier run
            // are not added again.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();

            //清空placemark
            kmldata = "";
            // linecolcet collects every placemark and linestyletxt collects every style across
            // rows. Both are reset here so that a second call does not repeat earlier output.
            // kmldata only ever holds the placemark currently being built.
            linecolcet = "";
            linestyletxt = "";
            //初始化
            sameicon = true;

            // The indexes of checked items are stored as strings and turned back into column
            // numbers with Convert.ToInt32 when they are read. Checked item x therefore means grid
            // column x.
            for (int x = 0; x < IconNameColumns.Items.Count; x++)
            {
                if (IconNameColumns.GetItemChecked(x))
                {
                    pointnamearray.Add(x.ToString());
                }
            }

            // The checked description columns decide which header:value pairs go into each
            // placemark's description.
            for (int y = 0; y < IconInnerTextColumns.Items.Count; y++)
            {
                if (IconInnerTextColumns.GetItemChecked(y))
                {
                    pointdescriptionarray.Add(y.ToString());
                }
            }

            // The picture columns are collected the same way but are not read anywhere in this
            // method.
            for (int y = 0; y < IconInnerImageColumns.Items.Count; y++)
            {
                if (IconInnerImageColumns.GetItemChecked(y))
                {
                    pointpicturearray.Add(y.ToString());
                }
            }
            //开始生成单个描述
            string description = "";

            //如果两个值在同一列上
            if (isSameColumn)
            {
                //经度和纬度在同一列,不考虑是否在同一个excel表格中
                for (int b = LonLatStartRow - 1; b < dataGridView1.RowCount - 2; b++)
                {
                    // Only the start longitude cell of row b is tested for null before the
                    // following lines call ToString on row b and row b+1.
                    if (dataGridView1[LongitudeColumn, b].Value != null)
                    {
                        // Consecutive rows are paired: row b is the start and row b+1 is the end.
                        // For example, valid rows 4, 5 and 6 give the segments 4→5 and 5→6, so
                        // each inner row ends one segment and starts the next. The loop bound
                        // stops b at RowCount-3, so b+1 never goes past RowCount-2.
                        if (dataGridView1[LongitudeColumn, b + 1].Value.ToString().Trim() != ""
                            && dataGridView1[LatitudeColumn, b + 1].Value.ToString().Trim() != "")
                        //如果开始位置经度和结束位置经度都不为空
                        {
                            // The description is rebuilt for each segment and comes only from the
                            // start row b.
                            description = "";
                            for (int mm = 0; mm < pointdescriptionarray.Count; mm++)
                            {
                                // Each description column adds "<hr>Header:value</hr>". For
                                // example, a header "Len" with the cell value 12 adds
                                // "<hr>Len:12</hr>".
                                description = description
                                              + "<hr>"
                                              + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[mm])].HeaderCell.Value.ToString()
                                              + ":"
                                              + dataGridView1[Convert.ToInt32(pointdescriptionarray[mm]), b].Value.ToString() + "</hr>";
                            }

                            // The name is the start point's name, then 到, then the end point's
                            // name. All four coordinate values go through dmf2d. Both ends take
                            // their altitude from LineHightNumbericUpdown, not from a per-row
                            // column. Every segment refers to the shared #lineshare style, which
                            // is defined after the loops.
                            if (rB_dmsStyle.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(b)
                                          + "到"
                                          + creatpointname(b + 1) + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#lineshare</styleUrl>" +
                                          "<LineString><tessellate>1</tessellate><altitudeMode>"
                                          + LineModecomboBox1.Text + linemodend
                                          + dmf2d(dataGridView1[LongitudeColumn, b].Value.ToString()) + ","
                                          + dmf2d(dataGridView1[LatitudeColumn, b].Value.ToString()) + ","
                                          + LineHightNumbericUpdown.Value + " "
                                          + dmf2d(dataGridView1[LongitudeColumn, b + 1].Value.ToString()) + ","
                                          + dmf2d(dataGridView1[LatitudeColumn, b + 1].Value.ToString()) + ","
                                          + LineHightNumbericUpdown.Value + lineplaceend;
                            }
                            else if (rb_dfmne.Checked)
                            {
                                // The same placemark is built here, with PTKdmf2d converting each
                                // coordinate value.
                                kmldata = conplacemarkname + creatpointname(b)
                                          + "到"
                                          + creatpointname(b + 1) + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#lineshare</styleUrl>" +
                                          "<LineString><tessellate>1</tessellate><altitudeMode>"
                                          + LineModecomboBox1.Text + linemodend
                                          + PTKdmf2d(dataGridView1[LongitudeColumn, b].Value.ToString()) + ","
                                          + PTKdmf2d(dataGridView1[LatitudeColumn, b].Value.ToString()) + ","
                                          + LineHightNumbericUpdown.Value + " "
                                          + PTKdmf2d(dataGridView1[LongitudeColumn, b + 1].Value.ToString()) + ","
                                          + PTKdmf2d(dataGridView1[LatitudeColumn, b + 1].Value.ToString()) + ","
                                          + LineHightNumbericUpdown.Value + lineplaceend;
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                // The same placemark is built here, with RTKdmf2d converting each
                                // coordinate value.
                                kmldata = conplacemarkname + creatpointname(b)
                                          + "到"
                                          + creatpointname(b + 1) + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#lineshare</styleUrl>" +
                                          "<LineString><tessellate>1</tessellate><altitudeMode>"
                                          + LineModecomboBox1.Text + linemodend
                                          + RTKdmf2d(dataGridView1[LongitudeColumn, b].Value.ToString()) + ","
                                          + RTKdmf2d(dataGridView1[LatitudeColumn, b].Value.ToString()) + ","
                                          + LineHightNumbericUpdown.Value + " "
                                          + RTKdmf2d(dataGridView1[LongitudeColumn, b + 1].Value.ToString()) + ","
                                          + RTKdmf2d(dataGridView1[LatitudeColumn, b + 1].Value.ToString()) + ","
                                          + LineHightNumbericUpdown.Value + lineplaceend;
                            }
                            else
                            {
                                // With no format radio checked, the cell text is copied into the
                                // coordinates unchanged.
                                kmldata = conplacemarkname + creatpointname(b)
                                          + "到"
                                          + creatpointname(b + 1) + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#lineshare</styleUrl>" +
                                          "<LineString><tessellate>1</tessellate><altitudeMode>"
                                          + LineModecomboBox1.Text + linemodend
                                          + dataGridView1[LongitudeColumn, b].Value.ToString() + ","
                                          + dataGridView1[LatitudeColumn, b].Value.ToString() + ","
                                          + LineHightNumbericUpdown.Value + " "
                                          + dataGridView1[LongitudeColumn, b + 1].Value.ToString() + ","
                                          + dataGridView1[LatitudeColumn, b + 1].Value.ToString() + ","
                                          + LineHightNumbericUpdown.Value + lineplaceend;
                            }
                            // Appending here is what keeps each segment, because kmldata is
                            // overwritten on the next pass.
                            linecolcet += kmldata;
                        }
                    }
                }
            }

            //如果坐标串在同一列单元格中
            if (isinsamexls)
            {
                // Unlike the paired-row branch, this loop runs to the last grid row, because each
                // row forms a line on its own.
                for (int dd = LonLatStartRow - 1; dd < dataGridView1.RowCount; dd++)
                {
                    // Rows whose coordinate cell is null or blank are skipped without output.
                    if (dataGridView1[LonLatColumn, dd].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, dd].Value.ToString().Trim() != "")
                        {
                            description = "";
                            for (int ss = 0; ss < pointdescriptionarray.Count; ss++)
                            {
                                description = description
                                              + "<hr>"
                                              + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ss])].HeaderCell.Value.ToString() + ":" +
                                              dataGridView1[Convert.ToInt32(pointdescriptionarray[ss]), dd].Value.ToString()
                                              + "</hr>";
                            }
                            // Only this branch wraps the description: cadathead goes before it and
                            // "]]>" after it. "]]>" is the XML CDATA terminator. The other two
                            // branches leave the description bare.
                            description = cadathead + description + "]]>";

                            // The "未选定" entry means the value comes from a form control. Here the
                            // colour button's BackColor is turned into text by ToHexColor. Any
                            // other entry names the grid column that holds this row's own value.
                            // The next five checks follow the same rule.
                            if (NormalLineColorcomboBox13.Text == "未选定")
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor);
                            }
                            else
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, dd].Value.ToString();
                            }
                            if (NormalLineScalecomboBox12.Text == "未选定")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, dd].Value.ToString();
                            }
                            if (HighlightLineColorcomboBox15.Text == "未选定")
                            {
                                HighlightLineColord =
                                    ToHexColor(HighLightLineColorbutton9.BackColor);
                            }
                            else
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor,
                                    dd].Value.ToString();
                            }
                            if (HightlightLineScalecomboBox14.Text == "未选定")
                            {
                                HighlightLineScaled =
                                    HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else
                            {
                                HighlightLineScaled = dataGridView1[HighlightLineScale, dd].Value.ToString();
                            }
                            // LineHightd is not written into the coordinates in this branch. It is
                            // passed to ReplaceZeroAltitude once the placemark is built.
                            if (comboBoxLineHight.Text == "未选定")
                            {
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            {
                                LineHightd = dataGridView1[LineHight, dd].Value.ToString();
                            }
                            // The altitude mode comes from the row's cell or from
                            // LineModecomboBox1, and it is placed between conattiduemode and
                            // linemodend.
                            if (comboBox1LineMode.Text == "未选定")
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else
                            {
                                LineHightModed = dataGridView1[LineHightMode, dd].Value.ToString();
                            }
                            // With XML styles off, each row gets its own generated style whose id
                            // is "linestyle" plus the row index. For example, row 7 gets
                            // "linestyle7", and the placemark refers to that same id.
                            if (!checkBoxXmlStyle.Checked)
                            {
                                linestyleurl = "linestyle" + dd.ToString();
                                linestyletxt = linestyletxt
                                               + cr.creatlinearraystyle("linestyle" + dd.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord,
                                                   HighlightLineScaled);
                            }
                            else
                            {
                                // With XML styles on, the style id is read from the row's cell.
                                // The pair, normal and highlight style fragments come ready-made
                                // from three other columns.
                                linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, dd].Value.ToString();
                                // Each fragment is appended only if the whole accumulated style
                                // text does not already contain it. Because this is a substring
                                // test, rows that share a fragment emit it once, and a fragment
                                // that appears inside earlier text is not added again.
                                if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, dd].Value.ToString()))
                                {
                                    linestyletxt = linestyletxt
                                                   +
                                                   dataGridView1[comboBoxPairStyle.SelectedIndex, dd].Value
                                                       .ToString();
                                }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, dd].Value.ToString()))
                                {
                                    linestyletxt = linestyletxt
                                                   +
                                                   dataGridView1[comboBoxNormalStyrl.SelectedIndex, dd].Value
                                                       .ToString();
                                }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, dd].Value.ToString()))
                                {
                                    linestyletxt = linestyletxt
                                                   +
                                                   dataGridView1[comboBoxHightligtStyle.SelectedIndex, dd].Value
                                                       .ToString();
                                }
                            }
                            // The whole coordinate string from one cell goes through a single
                            // converter call. With no format radio checked, it is copied
                            // unchanged.
                            if (!rB_dmsStyle.Checked && !rb_dfmne.Checked && !rbDMSLikeDStyle.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(dd)
                                          + condescriptiontxt
                                          + description
                                          + desctiptionconid + linestyleurl
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + dataGridView1[LonLatColumn, dd].Value.ToString() + lineplaceend;
                            }
                            else if (rb_dfmne.Checked)
                            {
                                // The PTKdmf2d variant follows.
                                kmldata = conplacemarkname + creatpointname(dd)
                                          + condescriptiontxt
                                          + description
                                          + desctiptionconid + linestyleurl
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + PTKdmf2d(dataGridView1[LonLatColumn, dd].Value.ToString()) +
                                          lineplaceend;
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                // The RTKdmf2d variant follows.
                                kmldata = conplacemarkname + creatpointname(dd)
                                          + condescriptiontxt
                                          + description
                                          + desctiptionconid + linestyleurl
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + RTKdmf2d(dataGridView1[LonLatColumn, dd].Value.ToString()) +
                                          lineplaceend;
                            }
                            else
                            {
                                // This else is reached only when rB_dmsStyle is checked, so dmf2d
                                // is used.
                                kmldata = conplacemarkname + creatpointname(dd)
                                          + condescriptiontxt
                                          + description
                                          + desctiptionconid + linestyleurl
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + dmf2d(dataGridView1[LonLatColumn, dd].Value.ToString()) + lineplaceend;
                            }
                            // The finished placemark text and the row's height are passed to
                            // ReplaceZeroAltitude before the placemark is appended. Only this
                            // branch makes that call, and it runs after the coordinate conversion.
                            kmldata = ReplaceZeroAltitude(kmldata, LineHightd);
                            linecolcet += kmldata;
                        }
                    }
                }
            }

            //如果表格是行结构的话
            if (isSameRow)
            {
                // In the row layout, each row holds both ends of one line, so the loop runs to the
                // last row and does not read the next row.
                for (int c = LonLatStartRow - 1; c < dataGridView1.RowCount; c++)
                {
                    if (dataGridView1[LongitudeColumn, c].Value != null)
                    {
                        // Only the start longitude and latitude are tested for blanks. The end
                        // columns are read as they are.
                        if (dataGridView1[LongitudeColumn, c].Value.ToString().Trim() != ""
                            && dataGridView1[LatitudeColumn, c].Value.ToString().Trim() != "")
                        //如果开始位置经度和结束位置经度都不为空
                        {
                            description = "";
                            for (int ff = 0; ff < pointdescriptionarray.Count; ff++)
                            {
                                description = description
                                              + "<hr>"
                                              + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ff])].HeaderCell.Value.ToString()
                                              + ":"
                                              + dataGridView1[Convert.ToInt32(pointdescriptionarray[ff]), c].Value.ToString() + "</hr>";
                            }
                            // The same "未选定" defaulting as in the single-cell branch decides each
                            // style and height value for row c.
                            if (NormalLineColorcomboBox13.Text == "未选定")
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor);
                            }
                            else
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, c].Value.ToString();
                            }
                            if (NormalLineScalecomboBox12.Text == "未选定")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, c].Value.ToString();
                            }
                            if (HighlightLineColorcomboBox15.Text == "未选定")
                            {
                                HighlightLineColord =
                                    ToHexColor(HighLightLineColorbutton9.BackColor);
                            }
                            else
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor,
                                    c].Value.ToString();
                            }
                            if (HightlightLineScalecomboBox14.Text == "未选定")
                            {
                                HighlightLineScaled =
                                    HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else
                            {
                                HighlightLineScaled = dataGridView1[HighlightLineScale, c].Value.ToString();
                            }
                            if (comboBoxLineHight.Text == "未选定")
                            {
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            {
                                LineHightd = dataGridView1[LineHight, c].Value.ToString();
                            }
                            if (comboBox1LineMode.Text == "未选定")
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else
                            {
                                LineHightModed = dataGridView1[LineHightMode, c].Value.ToString();
                            }
                            // This branch always appends a generated per-row style. Its id
                            // "linestyle"+c must match the "#linestyle"+c styleUrl written below,
                            // so if one is changed the other must be changed too.
                            linestyletxt = linestyletxt +
                                           cr.creatlinearraystyle("linestyle" + c.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                            // The checks are in a different order from the other branches, but the
                            // mapping is the same: none checked copies the text unchanged,
                            // rbDMSLikeDStyle uses RTKdmf2d, rb_dfmne uses PTKdmf2d and
                            // rB_dmsStyle uses dmf2d.
                            if (!rB_dmsStyle.Checked && !rbDMSLikeDStyle.Checked && !rb_dfmne.Checked)
                            {
                                // Both the start point and the end point use the row's LineHightd
                                // as their altitude.
                                kmldata = conplacemarkname + creatpointname(c)
                                          + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#linestyle" + c.ToString()
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + dataGridView1[LongitudeColumn, c].Value.ToString() + ","
                                          + dataGridView1[LatitudeColumn, c].Value.ToString() + ","
                                          + LineHightd + " "
                                          + dataGridView1[endLongitudeColumn, c].Value.ToString() + ","
                                          + dataGridView1[endLatitudeColumn, c].Value.ToString() + ","
                                          + LineHightd + lineplaceend;
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                // The RTKdmf2d variant converts the start and end coordinates one
                                // value at a time.
                                kmldata = conplacemarkname + creatpointname(c)
                                          + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#linestyle" + c.ToString()
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + RTKdmf2d(dataGridView1[LongitudeColumn, c].Value.ToString()) + ","
                                          + RTKdmf2d(dataGridView1[LatitudeColumn, c].Value.ToString()) + ","
                                          + LineHightd + " "
                                          + RTKdmf2d(dataGridView1[endLongitudeColumn,
                                                        c].Value.ToString())
                                          + ","
                                          + RTKdmf2d(dataGridView1[endLatitudeColumn,
                                                        c].Value.ToString()) + ","
                                          + LineHightd + lineplaceend;
                            }
                            else if (rb_dfmne.Checked)
                            {
                                // The PTKdmf2d variant follows.
                                kmldata = conplacemarkname + creatpointname(c)
                                          + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#linestyle" + c.ToString()
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + PTKdmf2d(dataGridView1[LongitudeColumn, c].Value.ToString()) + ","
                                          + PTKdmf2d(dataGridView1[LatitudeColumn, c].Value.ToString()) + ","
                                          + LineHightd + " "
                                          + PTKdmf2d(dataGridView1[endLongitudeColumn,
                                                        c].Value.ToString())
                                          + ","
                                          + PTKdmf2d(dataGridView1[endLatitudeColumn,
                                                        c].Value.ToString()) + ","
                                          + LineHightd + lineplaceend;
                            }
                            else
                            {
                                // This else is reached only when rB_dmsStyle is checked, so dmf2d
                                // is used.
                                kmldata = conplacemarkname + creatpointname(c)
                                          + condescriptiontxt
                                          + description
                                          + "</description><styleUrl>#linestyle" + c.ToString()
                                          + conattiduemode
                                          + LineHightModed + linemodend
                                          + dmf2d(dataGridView1[LongitudeColumn, c].Value.ToString()) + ","
                                          + dmf2d(dataGridView1[LatitudeColumn, c].Value.ToString()) + ","
                                          + LineHightd + " "
                                          + dmf2d(dataGridView1[endLongitudeColumn, c].Value.ToString()) + ","
                                          + dmf2d(dataGridView1[endLatitudeColumn, c].Value.ToString()) + ","
                                          + LineHightd + lineplaceend;
                            }
                            // The description is cleared here as well as at the start of each row.
                            description = "";
                            linecolcet += kmldata;
                        }
                    }
                }
            }



            //如果选择的是同行通用则添加通用的样式数据
            if (isSameColumn)
            {
                // This is an assignment, not an append. It drops any per-row styles the other
                // branches built in this call and keeps only the "lineshare" style that the
                // paired-row placemarks refer to. That style is built from the form's default
                // colour and width controls.
                linestyletxt = cr.creatlinearraystyle("lineshare",
                    ToHexColor(NormalLineColorButton8.BackColor), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor),
                    HighlighLineScalnumericUpDown8.Value.ToString());
            }

            // GetExtension includes the dot and the comparison is case-sensitive. For example,
            // "route" becomes "route.kml", while "route.KML" becomes "route.KML.kml".
            if (Path.GetExtension(savepath) != ".kml")
            {
                savepath += ".kml";
            }

            // The document name comes from saveFileDialog1.FileName without its extension, not
            // from savepath. Styles are written before the placemarks, then "</Document>" closes
            // the document. WriteAllText overwrites any existing file.
            File.WriteAllText(savepath, kmlstartconnameNoXmlHeader +
                                                  Path.GetFileNameWithoutExtension(
                                                      saveFileDialog1.FileName)
                                                  + "</name>"
                                                  + linestyletxt + linecolcet + "</Document>");
            // The returned text holds only the styles and placemarks, without the header, name or
            // closing tag.
            return linestyletxt + linecolcet;
        }

        /// <summary>
        /// 导出EXCEL
        /// </summary>
        private void ExportExcel(string saveFileName, DataGridView myDGV)
        {

            // A name without the exact ".xls" ending gets it added. For example, "data" becomes
            // "data.xls".
            if (!saveFileName.EndsWith(".xls"))
            {
                saveFileName += ".xls";
            }
            // This starts an Excel instance through COM interop, so Excel must be installed on the
            // machine.
            Microsoft.Office.Interop.Excel.Application xlApp = new Microsoft.Office.Interop.Excel.Application();
            if (xlApp == null)
            {
                MessageBox.Show("未选定法创建Excel对象，可能您的机子未安装Excel");
            }
            else
            {
                Workbooks workbooks = xlApp.Workbooks;
                // The xlWBATWorksheet template creates a workbook with a single worksheet.
                Microsoft.Office.Interop.Excel.Workbook workbook = workbooks.Add(XlWBATemplate.xlWBATWorksheet);
                // Excel collections are 1-based, so index 1 is that first and only sheet.
                Worksheet worksheet = (Worksheet)workbook.Worksheets[1];
                //写入标题
                for (int i = 0; i < myDGV.ColumnCount; i++)
                {
                    // The header texts fill sheet row 1, and grid column i goes to sheet column
                    // i+1.
                    worksheet.Cells[1, i + 1] = myDGV.Columns[i].HeaderText;
                }
                //写入数值
                for (int r = 0; r < myDGV.Rows.Count; r++)
                {
                    // Grid row r is written to sheet row r+2, so grid row 0 lands directly under
                    // the header row.
                    for (int i = 0; i < myDGV.ColumnCount; i++)
                    {
                        // Null cells are skipped and stay empty in the sheet.
                        if (myDGV[i, r].Value != null)
                        {
                            // In string-typed columns, a leading apostrophe makes Excel keep the
                            // value as text, so leading zeros or long digit strings are not turned
                            // into numbers. Excel does not show the apostrophe in the cell.
                            if (myDGV[i, r].ValueType == typeof(string))
                            {
                                worksheet.Cells[r + 2, i + 1] = "'" + myDGV[i, r].Value.ToString();
                            }
                            else
                            {
                                // Other values are written as their ToString text, and Excel may
                                // interpret that text as a number or a date.
                                worksheet.Cells[r + 2, i + 1] = myDGV[i, r].Value.ToString();
                            }
                        }
                    }
                    // DoEvents after each row lets the form repaint and handle input during a long
                    // export.
                    System.Windows.Forms.Application.DoEvents();
                }
                if (saveFileName != "")
                {
                    try
                    {
                        // Marking the workbook as saved keeps Quit from prompting. SaveCopyAs
                        // writes the file without changing the workbook's own path.
                        workbook.Saved = true;
                        workbook.SaveCopyAs(saveFileName);
                    }
                    catch (Exception ex)
                    {
                        // Errors such as the target file being held open elsewhere are shown here
                        // and are not rethrown.
                        MessageBox.Show("导出文件时出错,文件可能正被打开！\n" + ex.Message);
                    }
                }
                // Quit closes the Excel instance, and the forced collection that follows lets the
                // runtime release its COM wrappers for the Excel objects.
                xlApp.Quit();
                GC.Collect();
                // The message shows saveFileDialog1.FileName with ".xls" added, not saveFileName
                // itself, and it is shown after the save attempt whether or not the save
                // succeeded.
                MessageBox.Show("文件： " + saveFileDialog1.FileName + ".xls 保存成功", "信息提示",
                  System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
            }

        }
        #endregion
    }
}
