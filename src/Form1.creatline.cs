/*
 * Turns rows of the form's data grid into KML line placemarks and writes them to a .kml file.
 * button4_Click copies its settings from the form's controls into shared fields. It then runs up
 * to three independent builders, chosen by the isSameColumn, isinsamexls and isSameRow flags: one
 * joins each row to the next row, one takes a whole coordinate string from a single cell, and one
 * joins start and end columns on the same row. Each builder appends placemark text to linecolcet
 * and style text to linestyletxt. Coordinate cells go through dmf2d, PTKdmf2d or RTKdmf2d when the
 * matching radio button is checked. creatline instead writes one polyline through every filled row
 * to a path given by the caller.
 */
using System;
using System.Windows.Forms;
using System.IO;
using Microsoft.Office.Interop.Excel;
using 读取EXCEL;
using ACCESS连接类;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// The temporary distance column is added first and removed near the end, and the
        /// unregistered path below also removes it. Removal uses Count - 2 because the column was
        /// inserted at the old Count - 1. Example: with 5 columns the new one goes in at index 4,
        /// the grid then has 6 columns, and 6 - 2 = 4 points back at it.
        /// </summary>
        public void button4_Click(object sender, EventArgs e)
        {
            System.Windows.Forms.DataGridViewTextBoxColumn newColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            System.Windows.Forms.DataGridView _this = this.dataGridView1;
            // _this, ExcelView and dataGridView1 all refer to one grid, and newColumn and
            // resultColumn to one column, so a write through any of these names lands in the same
            // place.
            DataGridView ExcelView = _this;
            DataGridViewTextBoxColumn resultColumn = newColumn;
            resultColumn.HeaderText = "当前点与下一点距离";
            // Inserting before the last column keeps the existing last column last. The new
            // column's Index is read later as the cell to write for each segment length.
            _this.Columns.Insert(_this.Columns.Count-1, resultColumn);
            // The column already exists at this point, so the early return has to take it out
            // again before leaving.
            if (cantuse == true)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                _this.Columns.RemoveAt(_this.Columns.Count - 2);
                MessageBox.Show("已经生成");
                return;
            }
            // The button stays disabled while the KML is built and the save dialog is open, and is
            // re-enabled after the save step.
            button4.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // LonLatStartRow is the typed row number minus one, and the loops below start one row
            // further back, at LonLatStartRow - 1. Entering 3 gives LonLatStartRow 2 and a first
            // grid row index of 1. Convert.ToInt32 throws if the text is not an integer.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) -1;
            // Each SelectedIndex is later used directly as a grid column index, so the code takes
            // the Nth item of each combo box to mean the Nth grid column.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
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
            // The line color, width, height and altitude-mode indexes are read per row only when
            // the matching combo box text is not 未选定. Otherwise the builders take a button color,
            // a numeric box value or the LineModecomboBox1 text.
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            LineHight = comboBoxLineHight.SelectedIndex;
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            // kmldata holds one placemark at a time, linecolcet gathers every placemark and
            // linestyletxt gathers style XML. They are fields, so they are cleared here to keep an
            // earlier run's text out of this file.
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            string kmldescription;
            // Each checked item's position is stored as a string and turned back into a column
            // index with Convert.ToInt32 where it is used, so item i of each checked list stands
            // for grid column i.
            for (int i = 0; i < IconNameColumns.Items.Count; i++)// 添加目标
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());

                }

            }

            // The columns checked here become the header/value entries of each placemark's
            // description.
            for (int i = 0; i <  IconInnerTextColumns.Items.Count; i++)// 添加目标
            {
                if ( IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());

                }

            }

            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)// 添加目标
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());

                }

            }

            kmldescription = "";
            // Unregistered runs start the description with the advertisement text. Each builder
            // below sets kmldescription afresh for every row it handles.
            if (isreg == false)
            {
                kmldescription = kmldescription + advertisement;
            }

            // Row-to-next-row mode: each usable row i is joined to row i + 1 as a two-point
            // LineString. All these segments point to #lineshare, the one style assigned after the
            // loops.
            if (isSameColumn)
            {
                // The bound RowCount - 2 keeps i + 1 at or below RowCount - 2, so the grid's final
                // row is never read. With 10 grid rows, i runs up to 7 and the last segment joins
                // rows 7 and 8.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                {
                    // A segment is made only when row i's longitude cell holds a value and both
                    // coordinates of row i + 1 are non-blank. Row i's latitude is not tested here.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                            dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                        {
                            // The description is rebuilt for each segment from the row-i values of
                            // every checked description column, with column headers as labels.
                            kmldescription = "";
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                kmldescription = kmldescription + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                            }
                            kmldescription = "<table border=\"1\">" + kmldescription + "</table>";
                     
                            // With no height column chosen, both ends get the numeric box height.
                            // Otherwise each end takes its own row's height, so a segment can
                            // slope from row i to row i + 1.
                            if (comboBoxLineHight.Text == "未选定")
                            {
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                                LineHightd1 = LineHightd;
                            }
                            else
                            {
                                LineHightd = dataGridView1[LineHight, i].Value.ToString();
                                LineHightd1 = dataGridView1[LineHight, i + 1].Value.ToString();
                            }
                            // The checked radio button decides how coordinate cells are read:
                            // dmf2d here, PTKdmf2d or RTKdmf2d in the next two branches, and the
                            // raw cell text when none is checked. Each branch uses one function
                            // for both the distance and the written coordinates, so the two agree.
                            if (rB_dmsStyle.Checked)
                            {
                                // GetDistance takes latitude before longitude for each point,
                                // while the KML coordinates below are written longitude first, as
                                // KML requires. The result is rounded to two decimals and placed
                                // in meters ahead of the table, so 1234.5678 shows as 1234.57.
                                kmldescription = "这条线大概长约:" +
                                                 Math.Round(GetDistance(
                                                  Convert.ToDouble(dmf2d(
                                                       dataGridView1[LatitudeColumn, i].Value.ToString())),
                                                    Convert.ToDouble(dmf2d(
                                                          dataGridView1[LongitudeColumn, i].Value.ToString())),
                                                    Convert.ToDouble(dmf2d(
                                                         dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                                    Convert.ToDouble(dmf2d(
                                                          dataGridView1[LongitudeColumn, i + 1].Value.ToString()))) , 2).ToString()
                                 + "米" + kmldescription;
                                // The same rounded distance goes into the temporary column at row
                                // i. A row gets a value only when a segment starts at it, and
                                // these values are what the optional .xls export carries.
                                ExcelView[newColumn.Index, i].Value = Math.Round(GetDistance(
                              Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
                                Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())),
                                Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2).ToString();
                                // The trailing "]]>" closes a CDATA section, so the picture
                                // markup, the length text and the HTML table sit in the
                                // description as raw markup.
                                kmldescription = cadathead + creatpointinnerpicture(i) + kmldescription + "]]>";
                                // The placemark is named after both endpoints joined by 到. Its
                                // coordinates are two space-separated lon,lat,height tuples, the
                                // first for row i and the second for row i + 1.
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + kmldescription
                                + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend
                                + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " "
                                + dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                            }
                            else if (rb_dfmne.Checked)
                            {
                                // The same steps as the branch above, with PTKdmf2d doing the
                                // conversion. Here the CDATA wrapping comes before the grid write,
                                // which changes nothing because neither step reads the other's
                                // result.
                                kmldescription = "这条线大概长约:" +
                                           Math.Round(GetDistance(
                                            Convert.ToDouble(PTKdmf2d(
                                                 dataGridView1[LatitudeColumn, i].Value.ToString())),
                                              Convert.ToDouble(PTKdmf2d(
                                                    dataGridView1[LongitudeColumn, i].Value.ToString())),
                                              Convert.ToDouble(PTKdmf2d(
                                                   dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                              Convert.ToDouble(PTKdmf2d(
                                                    dataGridView1[LongitudeColumn, i + 1].Value.ToString()))) , 2).ToString()
                           + "米" + kmldescription;
                                kmldescription = cadathead + creatpointinnerpicture(i) + kmldescription + "]]>";
                                ExcelView[newColumn.Index, i].Value = Math.Round(GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2).ToString();
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + kmldescription
                                + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend
                                + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " "
                                + PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                // The same steps again, with RTKdmf2d doing the conversion.
                                kmldescription = "这条线大概长约:" +
                                                       Math.Round(GetDistance(
                                                         Convert.ToDouble(RTKdmf2d(
                                                             dataGridView1[LatitudeColumn, i].Value.ToString())),
                                                         Convert.ToDouble(RTKdmf2d(
                                                                 dataGridView1[LongitudeColumn, i].Value.ToString())),
                                                          Convert.ToDouble(RTKdmf2d(
                                                             dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                                         Convert.ToDouble(RTKdmf2d(
                                                                 dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2).ToString()
                                      + "米" + kmldescription;
                                kmldescription = cadathead + creatpointinnerpicture(i) + kmldescription + "]]>";
                                ExcelView[newColumn.Index, i].Value = Math.Round(GetDistance(
                                           Convert.ToDouble(RTKdmf2d(
                                               dataGridView1[LatitudeColumn, i].Value.ToString())),
                                           Convert.ToDouble(RTKdmf2d(
                                                   dataGridView1[LongitudeColumn, i].Value.ToString())),
                                            Convert.ToDouble(RTKdmf2d(
                                               dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                           Convert.ToDouble(RTKdmf2d(
                                                   dataGridView1[LongitudeColumn, i + 1].Value.ToString()))),2).ToString();
                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + kmldescription
                                + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend
                                + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " "
                                + RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                            }
                            else
                            {
                                kmldescription = "这条线大概长约:" +
                                                 Math.Round(GetDistance(
                                                      Convert.ToDouble(   dataGridView1[LatitudeColumn, i].Value.ToString()),
                                                    Convert.ToDouble(   dataGridView1[LongitudeColumn, i].Value.ToString()),
                                                    Convert.ToDouble(   dataGridView1[LatitudeColumn, i + 1].Value.ToString()),
                                                    Convert.ToDouble(   dataGridView1[LongitudeColumn, i + 1].Value.ToString())), 2).ToString()
                                 + "米" + kmldescription;
                                kmldescription = cadathead + creatpointinnerpicture(i) + kmldescription + "]]>";
                                ExcelView[newColumn.Index, i].Value = Math.Round(GetDistance(
                                              Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()),
                                                Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()),
                                                Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()),
                                                Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString())), 2).ToString();

                                kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + kmldescription
                                + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend
                                + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " "
                                + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightd1 + lineplaceend;
                            }
                            // Segments are appended in row order to linecolcet, which all three
                            // modes share.
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }

            // Single-cell mode: each row's LonLatColumn cell already holds a whole coordinate
            // list. That text is passed through the chosen conversion as one string and becomes
            // one placemark per row.
            if (isinsamexls)
            {
                // Unlike the first mode, this loop runs to the last grid row and checks the cell
                // for null before reading its text.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                        {
                            kmldescription = "";
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                kmldescription = kmldescription + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                            }
                            // This mode adds no distance and no picture; the table goes straight
                            // into the CDATA block.
                            kmldescription = cadathead + "<table border=\"1\">" + kmldescription + "</table>]]>";

                            #region "线的色彩"

                            // With no color column chosen, ToHexColor turns the button's back
                            // color into the color string. Otherwise the row's cell text is used
                            // as it stands.
                            if (NormalLineColorcomboBox13.Text == "未选定")
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                            }
                           
                            if (NormalLineScalecomboBox12.Text == "未选定")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                            }
                          
                            if (HighlightLineColorcomboBox15.Text == "未选定")
                            {
                                HighlightLineColord = ToHexColor( HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();
                              
                            }
                            if ( HightlightLineScalecomboBox14.Text == "未选定")
                            {
                                HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else
                            {
                                HighlightLineScaled =  dataGridView1[HighlightLineScale, i].Value.ToString();
                            }
                            // Height and altitude mode follow the same rule as the colors: the
                            // numeric box or the LineModecomboBox1 text when no column is chosen,
                            // else the row's own cell.
                            if (comboBoxLineHight.Text == "未选定")
                            {
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            {
                                LineHightd =dataGridView1[LineHight,i] .Value.ToString();
                             
                            }

                            if (comboBox1LineMode.Text == "未选定")
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else
                            {
                                LineHightModed =dataGridView1[LineHightMode,i].Value.ToString();
                             
                            }
                            // Without checkBoxXmlStyle, every row gets its own generated style
                            // whose id is linestyle plus the row index, for example linestyle4 for
                            // row 4.
                            if (!checkBoxXmlStyle.Checked)
                            {
                                linestyleurl = "linestyle" + i.ToString();
                                linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);

                            }
                            else
                            {
                                // With checkBoxXmlStyle, the style URL comes from one grid column
                                // and the style XML from three more. Each piece is appended only
                                // when linestyletxt does not already contain it as a substring, so
                                // rows sharing a style add it once.
                                linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                {
                                    linestyletxt = linestyletxt + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                {
                                    linestyletxt = linestyletxt + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                {
                                    linestyletxt = linestyletxt + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                }
                            }
                            // The format choice is the same as in the first mode but tested in a
                            // different order. None checked gives raw text, then PTKdmf2d, then
                            // RTKdmf2d, and dmf2d is the fallback when only rB_dmsStyle is
                            // checked.
                            if (!rB_dmsStyle.Checked && !rbDMSLikeDStyle.Checked && !rb_dfmne.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            }
                           else if (rb_dfmne.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            else if (  rbDMSLikeDStyle.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + desctiptionconid + linestyleurl + conattiduemode +LineHightModed + linemodend + RTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                            }

                            // Only this mode passes the finished placemark through
                            // ReplaceZeroAltitude, together with the row's height.
                            kmldata = ReplaceZeroAltitude(kmldata, LineHightd);

                            #endregion
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }

            // Same-row mode: start and end coordinates come from four columns of one row, giving
            // one two-point line per row.
            if (isSameRow)
            {
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount ; i++)
                {
                    // A row is used when its start longitude is non-null and both start
                    // coordinates are non-blank. The end columns are not checked before they are
                    // read.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            kmldescription = "";
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                // Description entries here are header:value pairs, each wrapped in
                                // hr tags, instead of table rows.
                                kmldescription = kmldescription + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                            }
                            kmldescription = cadathead + kmldescription + "]]>";

                            #region "线的色彩"

                            if (NormalLineColorcomboBox13.Text == "未选定")
                            {
                                NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                            }
                            else
                            {
                                NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                            }

                            if (NormalLineScalecomboBox12.Text == "未选定")
                            {
                                NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                            }

                            if (HighlightLineColorcomboBox15.Text == "未选定")
                            {
                                HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                            }
                            else
                            {
                                HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();

                            }
                            if (HightlightLineScalecomboBox14.Text == "未选定")
                            {
                                HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                            }
                            else
                            {
                                HighlightLineScaled = dataGridView1[HighlightLineScale, i].Value.ToString();
                            }

                            if (comboBoxLineHight.Text == "未选定")
                            {
                                LineHightd = LineHightNumbericUpdown.Value.ToString();
                            }
                            else
                            {
                                LineHightd = dataGridView1[LineHight, i].Value.ToString();

                            }

                            if (comboBox1LineMode.Text == "未选定")
                            {
                                LineHightModed = LineModecomboBox1.Text;
                            }
                            else
                            {
                                LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();

                            }
                            // This mode always generates a per-row style; checkBoxXmlStyle is not
                            // read here.
                            linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                            if (!rB_dmsStyle.Checked && !rbDMSLikeDStyle.Checked && !rb_dfmne.Checked)
                            {
                                // Both ends use the row's single LineHightd, so every line in this
                                // mode is level.
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend
                                          + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " "
                                          + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightd + lineplaceend;
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend
                                     + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " "
                                     + RTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            else if (rb_dfmne.Checked)
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend
                           + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " "
                           + PTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            else
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + kmldescription + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend
                                + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " "
                                + dmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                            }
                            #endregion
                            kmldescription = "";
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // The shared #lineshare style is assigned, not appended. When isSameColumn is set, any
            // style text gathered in this run by the other two modes is replaced by this one
            // style.
            if (isSameColumn)
            {
                linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor) .ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor),
                HighlighLineScalnumericUpDown8.Value.ToString());
            }

            saveFileDialog1.Filter = "KML文件|*.kml";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string filenme = saveFileDialog1.FileName;
                // The extension check is case-sensitive, so a name ending in .KML gets .kml added
                // after it.
                if (Path.GetExtension(filenme) != ".kml")
                {
                    filenme = filenme + ".kml";
                }
                // The file is the header text, the document name, all style text, then all
                // placemarks, closed by the Document and kml end tags. The document name comes
                // from the dialog's FileName as chosen, before any .kml is appended.
                System.IO.File.WriteAllText(filenme, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");

                // The export runs while the temporary distance column is still in the grid, so its
                // values reach the .xls file. Path.ChangeExtension replaces the final extension
                // with .xls.
                if (exportDistExcelChk.Checked)
                {
                    this.ExportExcel(Path.ChangeExtension(filenme, ".xls"), ExcelView);
                }
            }
            // A cancelled dialog skips the write but still reaches this point, so the button is
            // re-enabled, the temporary column removed and the done message shown.
            button4.Enabled = true;

            _this.Columns.RemoveAt(_this.Columns.Count - 2);

            MessageBox.Show("已经生成");
        }

        /// <summary>
        /// Writes one polyline through every usable row to savefilename. It uses the raw coordinate
        /// text with no format conversion and one height taken from the numeric box. It resets the
        /// same shared fields as button4_Click but adds no distance column and does not read the
        /// mode flags.
        /// </summary>
        public void creatline(string  savefilename)
        {
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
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
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            for (int i = 0; i < IconNameColumns.Items.Count; i++)// 添加目标
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());

                }

            }

            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)// 添加目标
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());

                }

            }

            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)// 添加目标
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());

                }

            }

            kmldata = "";
            linecolcet = "";
            linestyletxt = "";

            string kmllinelist,kmldescription;
            kmllinelist = "";
            kmldescription = "";
            // Here the advertisement stays in the description, because nothing below resets
            // kmldescription.
            if (isreg == false)
            {
                kmldescription = kmldescription + advertisement;
            }

          
                // Rows from LonLatStartRow - 1 to RowCount - 2 are read. Each row whose two
                // coordinates are non-blank adds one lon,lat,height tuple followed by CRLF, which
                // KML accepts as whitespace between tuples. Blank rows are skipped, so the line
                // goes straight on to the next filled row.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount-1; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                        dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        kmllinelist = kmllinelist + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + 
                            dataGridView1[LatitudeColumn, i].Value.ToString()+","+LineHightNumbericUpdown.Value.ToString()+"\r\n" ;
                    }
                }
                // One style with the id ABC, built from the two button colors and the two numeric
                // widths, serves the single placemark.
                linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor),
              HighlighLineScalnumericUpDown8.Value.ToString());
                // The placemark name comes from saveFileDialog1.FileName, while the document name
                // below comes from savefilename. The two match only when the caller passes the
                // dialog's path.
                kmldata = conplacemarkname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + condescriptiontxt + kmldescription
                    + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"
                    + LineModecomboBox1.Text + linemodend + kmllinelist + lineplaceend;
            // The same case-sensitive extension check as in button4_Click.
            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            // Unlike button4_Click, the document name is taken from savefilename after .kml may
            // have been appended. For example, track.KML becomes track.KML.kml and gives the
            // document name track.KML.
            System.IO.File.WriteAllText(savefilename, kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" +
                linestyletxt + kmldata+"</Document></kml>");
        
        
        }

    }
}
