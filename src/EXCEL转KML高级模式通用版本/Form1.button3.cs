/*
 * Turns the rows shown in dataGridView1 into a KML point document and packs it into a KMZ archive
 * together with each local icon image it refers to. button3_Click first checks that longitude and
 * latitude columns are chosen, copies combo and checked-list selections into form fields as grid
 * column indexes, and sums the route length between consecutive valid rows. It then takes one of
 * two paths: when a kind column is chosen, placemarks are grouped into KML folders by runs of
 * equal kind values; otherwise they are written flat, with altitude and optional distance notes.
 * Each row's style values come from grid cells or fall back to the form's default controls, and
 * the style XML in IconSyle is built alongside the placemarks. Icon paths collect in pics, which
 * is zipped with the written KML once the save dialog is confirmed and which this method empties
 * only after such a save.
 */
using System;
using System.Drawing;
using System.Management;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using Ionic.Zip;
using System.Linq;
using GMap.NET.MapProviders;
using System.Drawing.Imaging;
using File = System.IO.File;
using Directory = System.IO.Directory;
using Path = System.IO.Path;
using GMap.NET;
using GMap.NET.WindowsForms;
using GMap.NET.WindowsForms.Markers;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Runs the whole conversion on the UI thread in one pass. Everything it builds (kmldata,
        /// IconSyle, pointcolect, description, distanceList, pics and the resolved style values)
        /// lives in form fields rather than locals, so a later click depends on the resets done
        /// below. The button is disabled while the work runs, so a second click cannot start a run
        /// that writes to the same fields.
        /// </summary>
        public void button3_Click(object sender, EventArgs e)
        {
            
            if (cantuse)
            {
                // The notice is modal and the method goes on after it is closed, so the checks and
                // the conversion below still follow.
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }

            // Disabled before any grid access. The two validation failures below and the end of
            // the run both turn it back on.
            button3.Enabled = false;
            // Convert.ToInt32 throws FormatException for non-numeric text in either box, before
            // any validation message can be shown. TablehasLonStart is only stored here.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // LonLatStartRow keeps the typed row number minus one, and every loop below starts at
            // LonLatStartRow - 1. A text of 3 therefore starts reading at grid row index 1. A text
            // of 1 gives index -1, which the DataGridView indexer rejects with
            // ArgumentOutOfRangeException.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Both coordinate columns are required. Choosing the "无" entry in either combo ends
            // the run here with a message and re-enables the button, and the fields left from the
            // previous run stay untouched because the resets happen only in the else branch.
            if (LongitudeColumncomboBox1.Text == "无")
            {

                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;

            }
            else if (LatitudeColumncomboBox1.Text == "无")
            {
                // Same outcome as the longitude check, reached only when longitude is set and
                // latitude is not.
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");

            }

            else
            {
                // Each SelectedIndex is used directly as the column index in dataGridView1[column,
                // row] below. The combos' item order therefore has to match the grid's column
                // order for these indexes to point at the intended cells.
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                // AltColumn is read only on the flat path, and only when AltcomBox does not show
                // "无".
                AltColumn = AltcomBox.SelectedIndex;

                // Style column indexes. Every use below pairs one of these with a test of the same
                // combo's Text against "无", which picks the default control instead of a cell. The
                // index is therefore only read when a real column is selected.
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
                // kindtag picks the column whose value groups rows into folders. It is read only
                // on the grouped path, which is chosen when comboBox1kindtag does not show "无".
                kindtag = comboBox1kindtag.SelectedIndex;

                // Resets the per-run collections and text buffers so a second click does not
                // append to the previous document. pics is not reset here: this method empties it
                // only after a confirmed save.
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
                // pointcolect receives each closed <Folder> block in order. Its text is spliced
                // between IconSyle and the closing tags when the grouped file is written.
                pointcolect.Clear();

                // distanceList holds one segment length for each row that has a valid successor.
                // The flat path sums it to get each point's distance from the start.
                distanceList.Clear();
                linedistance = 0;

                // Recomputed by the first pass below, then read by the flat path to derive how far
                // each point is from the end.
                starttoenddistance = 0;


                //开始解析文件
                for (int i = 0; i < IconNameColumns.Items.Count; i++)
                {
                    // The index i of each checked item is stored as a string and later turned back
                    // into grid column i with Convert.ToInt32. Item i of each checked list must
                    // therefore stand for grid column i.
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }

                }

                // Columns whose header text and cell value go into each placemark's description,
                // in list order.
                for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
                {
                    if (IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }

                }

                // Same index-as-string scheme for the image columns.
                for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
                {
                    if (IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }

                }

                // Columns whose cell text is passed through Excel2Html and appended after the
                // description of each placemark.
                for (int i = 0; i < checkedListBoxTable.Items.Count; i++)
                {
                    if (checkedListBoxTable.GetItemChecked(i))
                    {
                        htmltablelist.Add(i.ToString());
                    }
                }

                // Same index-as-string scheme for targetexcelname.
                for (int i = 0; i < targetexcelname.Items.Count; i++)
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }

                }

              

                distanceList.Clear();
                linedistance = 0;

                // First pass: adds GetDistance between each valid row and the next one into
                // starttoenddistance. A segment counts only when rows i and i+1 both have
                // non-blank longitude and latitude, so a blank row breaks the chain. Rows A, B, C
                // with 100 and 50 between them give 150. Rows A, blank, C give 0.
                for (int i = (LonLatStartRow - 1); i < dataGridView1.RowCount; i++)
                {
                    // A null longitude cell skips the row. Otherwise both coordinate texts must be
                    // non-blank after trimming for the row to count.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                            dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {

                            if (checkBox5DMS.Checked)
                            {
                                // i < RowCount - 1 is tested first and && short-circuits, so row i
                                // + 1 is indexed only when it exists. The last row therefore never
                                // adds a segment.
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
                                        Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                    Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    // Running total over all segments. The flat path later
                                    // subtracts the distance covered up to a point to get the
                                    // distance left.
                                    starttoenddistance = starttoenddistance + linedistance;


                                }

                            }

                            else if (PTKcheckBox5.Checked)
                            {
                                // Same segment rule as the DMS branch, with PTKdmf2d converting
                                // each cell.
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
                                        Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                    Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance = starttoenddistance + linedistance;

                                }
                            }

                            else if(RTKcheckBox5.Checked)
                            {
                                // Same segment rule again, with RTKdmf2d converting each cell.
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
                                        Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
                                    Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance = starttoenddistance + linedistance;

                                }
                            }

                            else
                            {

                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()),
                                        Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()),
                                    Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                    starttoenddistance = starttoenddistance + linedistance;

                                }
                            }

                        }

                    }
                }


                // Cleared again so that the flat path's per-row distanceList starts empty after
                // the first pass.
                distanceList.Clear();
                linedistance = 0;


                // Grouped path: placemarks go into KML folders named by the kind column. A folder
                // is closed whenever a row's kind differs from the open folder's, so grouping
                // follows runs of equal values, not distinct values. Kinds A, A, B, A give three
                // folders named A, B and A. Rows need to be sorted by kind to get one folder per
                // kind.
                if (comboBox1kindtag.Text != "无")
                {
                    // temp1 starts as the kind of the first row read, so the first folder is named
                    // after that row's value.
                    temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                    // The loop ends at RowCount - 1, so the grid's last row is never read on this
                    // path. The flat path below reads every row.
                    for (int i = (LonLatStartRow - 1); i < dataGridView1.RowCount - 1; i++)
                    {
                        // The row has the same kind as the open folder, so its placemark is
                        // appended to kmldata, which holds that folder's content until the kind
                        // changes.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            // A null longitude cell skips the whole row, styles included. Blank
                            // coordinate text skips only the placemark, because the style
                            // resolution below sits outside the blank-text test.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // creatpointname builds the placemark name for row i. The same
                                    // name is also the prefix of this row's generated style ids.
                                    plackname = creatpointname(i);
                                    // yyfg is the style id written into this placemark, and it
                                    // must equal an id that ends up in IconSyle. IsShareIconMode
                                    // chooses the id here, while ShareIconCheckedBox chooses which
                                    // styles are generated below. The two must agree, or
                                    // placemarks refer to ids that are never emitted.
                                    if (!IsShareIconMode)
                                    {
                                        if (isHightlightMode)
                                        {
                                            // With the XML-style box checked, the id is copied
                                            // verbatim from the comboBoxPairStyletag column. It
                                            // has to match an id inside the XML text appended to
                                            // IconSyle from the comboBoxPairStyle column.
                                            if (checkBoxXmlStyle.Checked)
                                            {
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                            }
                                            else
                                            {
                                                // Generated ids add the row index to the name, so
                                                // rows with equal names still get distinct ids. Name
                                                // P at row 7 gives "P7号塔" for the pair, "P7号塔正常" for
                                                // the normal style and "P7号塔高亮" for the highlight
                                                // style.
                                                yyfg = plackname + i.ToString() + "号塔";

                                            }
                                        }
                                        else
                                        {
                                            // Without highlight mode, the placemark refers
                                            // straight to the row's normal style id, which is the
                                            // only style generated for it below.
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        // The fixed id "ABC" matches the single shared style
                                        // created with that id further down.
                                        yyfg = "ABC";

                                    }

                                    // kmldata and kmldata2 get the same placemark text except for
                                    // the picture part: kmldata uses creatpointinnerpictureforkmz
                                    // and kmldata2 uses creatpointinnerpicture. Only kmldata moves
                                    // into the folder blocks that reach the written file.
                                    kmldata += conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                    // Grouped descriptions list each chosen column as
                                    // "<hr>header:value</hr>" using the grid header's text. The
                                    // flat path builds an HTML table instead. Convert.ToInt32
                                    // turns the stored index back into the column number.
                                    for (int iii = 0; iii < pointdescriptionarray.Count; iii++)
                                    {
                                        description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[iii])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[iii]), i].Value.ToString() + "</hr>";
                                    }

                                    // The cell text of each chosen table column is converted by
                                    // Excel2Html and appended after the header/value lines.
                                    for (int iii = 0; iii < htmltablelist.Count; iii++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[iii]), i].Value.ToString());

                                    }

                                    // The advertisement line is appended unless the copy is
                                    // registered and checkBox1 is checked. Both conditions are
                                    // needed to leave it out.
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

                                    // Coordinates are written longitude first, then a comma, then
                                    // latitude, as KML orders them, using the same format
                                    // precedence as the first pass. yyfg sits between cadatend and
                                    // yyyy, and qjzbsj follows the latitude.
                                    if (checkBox5DMS.Checked)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }

                                    else if (PTKcheckBox5.Checked)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (RTKcheckBox5.Checked)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        // With no conversion box checked, the cell text is copied
                                        // without trimming. Spaces around the number reach the KML
                                        // as typed, even though the blank test above trimmed them.
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }

                                // Reset for every row that reaches this point, including rows
                                // whose coordinate text was blank, so one row's description never
                                // carries into the next.
                                description = "";

                                // Each style property below follows one rule. The "无" entry takes
                                // the default control: a color button's BackColor through
                                // ToHexColor, a numeric box's Value, or an icon box's image.
                                // Otherwise the row's cell is used, unless its trimmed text is
                                // blank, in which case the default is used again.
                                if (NormalIconColorcomboBox7.Text == "无")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 checked, the cell is treated as a level
                                        // and mapped to a color by getColorFromLevelNumber.
                                        // Otherwise the cell text is used directly as the color
                                        // string.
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
                                        // With checkBox6 checked, the cell scales the icon:
                                        // default + cell / numericUpDown8 * numericUpDown6.
                                        // Division and multiplication run left to right before the
                                        // addition, so default 1, cell 50, numericUpDown8 100 and
                                        // numericUpDown6 2 give 1 + 0.5 * 2 = 2. decimal.Parse
                                        // uses the current culture and throws on non-numeric text.
                                        // numericUpDown8 at 0 throws DivideByZeroException.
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
                                        // In proportional mode a blank cell gives scale 0.0
                                        // instead of the default, so rows without a value do not
                                        // get the default size.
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
                                // Icon hrefs keep only the file name, while the full path goes
                                // into pics. The paths in pics are zipped at the archive root, so
                                // the KML's relative file name finds the image inside the KMZ. The
                                // pics.Contains check keeps a path from being queued twice.
                                if (NormalIconHrefcomboBox5.Text == "无")
                                {
                                    // The icon box's BackgroundImage.Tag carries the image path. A
                                    // null image or Tag throws NullReferenceException here.
                                    NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }

                                }
                                else
                                {
                                    // A path in the cell is used for this row only. Images with
                                    // the same file name in different folders would produce the
                                    // same href.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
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
                                // Label colors are taken from the cell as written. There is no
                                // level mapping as there is for the icon color.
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
                                    // With checkBox6 checked, the label-scale column acts only as
                                    // a presence flag. Any non-blank cell gives the default label
                                    // scale and a blank one gives 0.0, so the number in the cell
                                    // is not used.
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
                                        // Without checkBox6, the trimmed cell text is used, with
                                        // the default when it is blank.
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }
                                }
                                // The highlight properties follow the same cell-or-default rule,
                                // without the level and proportional modes used for the normal
                                // icon.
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
                                // Same file-name and full-path split as for the normal icon, so
                                // the highlight image is also packed into the KMZ.
                                if (HighlightIconHrefcomboBox4.Text == "无")
                                {
                                    HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {

                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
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
                                // With ShareIconCheckedBox checked, IconSyle is replaced rather
                                // than appended on every row, with one style whose id is "ABC".
                                // Its colors and scales come from the default controls, but its
                                // hrefs come from this row's resolution. The last row that reaches
                                // this step therefore decides which icon files the shared style
                                // uses.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        // Without highlight mode, the shared style has only the
                                        // normal half, built by the cr helper instead of the
                                        // form's own creatzdyplacemarkstyle.
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString()); ;
                                    }
                                }
                                else
                                {
                                    // Per-row styles are appended, so IconSyle grows by one or
                                    // three style blocks per row. The ids built from name plus row
                                    // index keep them apart.
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            // creatzdyiconfrom receives the same pair id that yyfg
                                            // uses for this row. The two creatzdyplacemarkstyle
                                            // calls receive the normal and highlight ids together
                                            // with the values resolved above.
                                            IconSyle += (creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled));
                                        }
                                        else
                                        {
                                            // XML-style mode copies ready-made style text from
                                            // three grid columns. A fragment is skipped when
                                            // IconSyle already contains it as a substring, which
                                            // drops repeats across rows. An empty cell is never
                                            // appended, because every string contains the empty
                                            // string.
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
                                        // Normal-only mode appends just the style whose id matches
                                        // the "号塔正常" id given to yyfg above.
                                        IconSyle += (creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald));
                                    }
                                }

                            }
                        }

                        else
                        {
                            // The kind has changed. The open folder is closed under the previous
                            // kind's name and queued in pointcolect before temp1 moves to the new
                            // kind.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            temp1 = dataGridView1[kindtag, i].Value.ToString();

                            pointcolect.Append(kmldata);

                            // Setting kmldata to null is enough to start the next folder. String
                            // concatenation treats null as empty, so the += below yields just the
                            // new placemark.
                            kmldata = null;

                            // From here the row is handled like a row that matches the open
                            // folder, so the row that starts a new kind becomes that folder's
                            // first placemark.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // The name and style-id choice is the same as for a row
                                    // matching the open folder.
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

                                    // The placemark text goes into the emptied kmldata, so it
                                    // opens the new folder. kmldata2 keeps growing across folders.
                                    kmldata += conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                    for (int iii = 0; iii < pointdescriptionarray.Count; iii++)
                                    {
                                        description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[iii])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[iii]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int iii = 0; iii < htmltablelist.Count; iii++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[iii]), i].Value.ToString());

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

                                    if (checkBox5DMS.Checked)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }

                                    else if (PTKcheckBox5.Checked)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }

                                    else if (RTKcheckBox5.Checked)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                        + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;

                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy
                                        + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }

                                // Reset here too, covering rows whose coordinate text was blank.
                                description = "";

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
                                            // Same proportional formula as before. It runs once
                                            // per row, so a non-numeric cell in the scale column
                                            // stops the run with an exception at that row.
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
                                // pics keeps growing across folders. It holds each distinct path
                                // once for the whole run, not once per folder.
                                if (NormalIconHrefcomboBox5.Text == "无")
                                {
                                    NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }


                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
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
                                    HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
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
                                // In shared mode each row still overwrites IconSyle, so a folder
                                // change does not affect which shared style survives.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString()); ;
                                    }
                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            // Ids include the grid row index, which is unique
                                            // across folders, so a folder change cannot make two
                                            // rows share an id.
                                            IconSyle += (creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled));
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
                                        IconSyle += (creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald));

                                    }
                                }

                            }
                        }
                    }

                    // Closes the last open folder after the loop. Without this, the final run of
                    // kinds would never reach pointcolect. temp1 now holds the last kind seen.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";

                    pointcolect.Append(kmldata);

                    // This path lists only *.kml files in the dialog, although the result ends up
                    // as a .kmz.
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {

                        // The document name is the chosen file name without its extension.
                        // IconSyle comes before all folders, so the styles precede every placemark
                        // that refers to them. kmldata3 is what gets written. kmldata2 is
                        // assembled the same way.
                        kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";


                        string targetfullname = saveFileDialog1.FileName;



                        // The extension test is case-sensitive. "route.kml" is kept, while
                        // "route.KML" becomes "route.KML.kml". The KMZ name is derived from this
                        // adjusted name.
                        if (System.IO.Path.GetExtension(targetfullname) != ".kml")
                            targetfullname += ".kml";

                        // The KML is written to disk only so it can be added to the archive. It is
                        // deleted again once the KMZ is saved.
                        File.WriteAllText(targetfullname, kmldata3);


                        // The KML joins pics so it is zipped at the root next to the images.
                        // DedupStringList removes repeated paths before AddFiles.
                        pics.Add(targetfullname);
                        ZipFile zip = new ZipFile();

                        pics = DedupStringList(pics);
                        IEnumerable<string> items2 = pics.OfType<string>();
                        // The empty directory argument puts each file at the archive root under
                        // its bare file name, which the file-name-only hrefs above depend on.
                        zip.AddFiles(items2, "");


                        // ChangeExtension turns "route.kml" into "route.kmz" in the same folder.
                        zip.Save(System.IO.Path.ChangeExtension(targetfullname, ".kmz"));

                        // Only the loose KML is removed. The images listed in pics stay where they
                        // were.
                        File.Delete(targetfullname);

                        // unzip expands the new KMZ into a folder beside it named after the file,
                        // so maps\route.kml leads to the folder maps\route.
                        unzip(System.IO.Path.ChangeExtension(targetfullname, ".kmz"), System.IO.Path.GetDirectoryName(targetfullname) + System.IO.Path.DirectorySeparatorChar + System.IO.Path.GetFileNameWithoutExtension(targetfullname));

                        // Cleared after the archive is saved. If the dialog is cancelled, the
                        // paths gathered in this run stay in pics for the next click.
                        pics.Clear();
                    }
                    // The grouped path re-enables the button here. Control then falls through to
                    // the shared message below, which enables it again.
                    button3.Enabled = true;
                }

                else
                {
                    // Flat path: every row from the start row to the last grid row becomes one
                    // placemark directly in the document, with altitude and, optionally, distance
                    // notes. Style resolution sits inside the blank-coordinate test here, so rows
                    // with blank coordinates produce neither a placemark nor styles.
                    for (int i = (LonLatStartRow - 1); i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                                dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                // The name and style-id choice follows the same rules as on the
                                // grouped path.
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

                                // Only kmldata reaches the file on this path. kmldata2 receives
                                // just the name prefix.
                                kmldata += conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                for (int iii = 0; iii < pointdescriptionarray.Count; iii++)
                                {
                                    // Flat descriptions are table rows of header and value. With
                                    // no columns chosen, the result is an empty bordered table.
                                    description += "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[iii])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[iii]), i].Value.ToString() + "</td></tr>";
                                }

                                // The table is wrapped before the Excel2Html text and the
                                // advertisement are appended, so those follow the table.
                                description = "<table border=\"1\">" + description + "</table>";

                                for (int iii = 0; iii < htmltablelist.Count; iii++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[iii]), i].Value.ToString());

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

                                // altText closes the placemark. The altitude is 0 when no altitude
                                // column is chosen, otherwise the cell text as is, and comboBox2's
                                // text becomes the altitudeMode value. A cell of 35 with mode
                                // absolute gives
                                // ",35</coordinates><altitudeMode>absolute</altitudeMode></Point></Placemark>".
                                if (AltcomBox.Text == "无")
                                {
                                    altText = ",0</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                else
                                {
                                    altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                // The distance notes use the same coordinate format precedence as
                                // the placemark text written after them.
                                if (checkBox5DMS.Checked)
                                {
                                    // A row gets distance figures only when the next row exists
                                    // and has both coordinates. Otherwise no note is added, which
                                    // is always the case for the last grid row.
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
   Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
   Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        // distanceList grows by one segment per row with a valid
                                        // successor, and the sum of all entries except the newest
                                        // is the distance from the first point to this one. For
                                        // segments 100 and 50 over rows A, B, C: at A the list is
                                        // [100] and the sum is 0, at B it is [100, 50] and the sum
                                        // is 100, and C adds nothing.
                                        distanceList.Add(linedistance);

                                        for (int j = 0; j < distanceList.Count - 1; j++)
                                        {
                                            fulldistance += (double)distanceList[j];
                                        }

                                        // The note is placed before the description. The distance
                                        // to the end is the first pass's total minus the distance
                                        // covered so far, so with a total of 150, row B shows 50
                                        // left. The values use default double formatting with no
                                        // rounding.
                                        if (distance_checkBox.Checked)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }

                                        // Reset so the next row sums distanceList from zero again.
                                        // The sum is rebuilt from the whole list on every row.
                                        fulldistance = 0;
                                    }

                                    // The note must already be in description at this point,
                                    // because description is concatenated here and cleared right
                                    // after.
                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                    + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                                }

                                else if (PTKcheckBox5.Checked)
                                {
                                    // Same distance and note handling, with PTKdmf2d converting
                                    // the cells.
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
   Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
   Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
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

                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                    + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }

                                else if (RTKcheckBox5.Checked)
                                {
                                    // Same distance and note handling, with RTKdmf2d converting
                                    // the cells.
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())),
   Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())),
   Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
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

                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                    + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }

                                else
                                {
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                                    dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()),
Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()),
Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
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

                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy
                                    + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;
                                }

                                // Cleared before the style steps so the next row's description
                                // starts empty.
                                description = "";

                                // Style values are resolved with the same cell-or-default rules as
                                // on the grouped path.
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
                                            // Unlike the grouped path, the scale text copied from
                                            // the cell is trimmed here.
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
                                    NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }

                                }
                                else
                                {
                                    // Cells that start with http: or https: are used as the href
                                    // unchanged and are not added to pics, so remote icons stay
                                    // outside the KMZ. Any other non-blank text is treated as a
                                    // local file path. The prefix test is case-sensitive and runs
                                    // on the untrimmed text.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "" &&
                                        dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("http:") == false &&
                                        dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("https:") == false)
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
                                        }

                                    }
                                    else if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }

                                    else
                                    {
                                        // The remote address is kept whole, not reduced to a file
                                        // name, so the KML points at it directly.
                                        NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                                    }
                                }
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
                                    HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {

                                    // Here the prefix test runs on the trimmed text, while a
                                    // remote href is stored from the untrimmed cell.
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "" && dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("http:") == false && dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("https:") == false)
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }
                                    }
                                    else if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }

                                    else
                                    {
                                        HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();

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
                                // Shared-style and per-row style building match the grouped path.
                                // Because this runs only for rows with coordinates, the shared
                                // hrefs come from the last such row.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString()); ;
                                    }
                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            IconSyle += (creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled));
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
                                        IconSyle += (creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald));

                                    }
                                }

                            }

                        }

                    }

                    // This dialog lists both .kml and .kmz files. A chosen .kmz name still gets
                    // .kml appended below before the KMZ name is derived, so route.kmz becomes
                    // route.kmz.kml and the archive is saved as route.kmz.kmz.
                    saveFileDialog1.Filter = "KML&KMZ文件|*.kml;*.kmz";
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // kmldata is reused for the whole document: the header with the file name,
                        // then all styles, then every placemark.
                        kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>"
                            + IconSyle
                            + kmldata
                            + "</Document></kml>";

                        string targetfullname = saveFileDialog1.FileName;

                        if (System.IO.Path.GetExtension(targetfullname) != ".kml")
                            targetfullname += ".kml";

                        // The KML is written in the chosen folder under the name returned by
                        // MyPinYin.PinYinConverter.Get for the chosen file name. That is the name
                        // the KML entry gets inside the archive, while the KMZ keeps the chosen
                        // name.
                        string targetpath = Path.GetDirectoryName(targetfullname) + System.IO.Path.DirectorySeparatorChar + MyPinYin.PinYinConverter.Get(Path.GetFileName(targetfullname));
                        File.WriteAllText(targetpath, kmldata);


                        // The converted-name KML joins the icon paths so AddFiles places it at the
                        // archive root next to them.
                        pics.Add(targetpath);
                        ZipFile zip = new ZipFile();

                        pics = DedupStringList(pics);
                        IEnumerable<string> items2 = pics.OfType<string>();
                        zip.AddFiles(items2, "");


                        // The KMZ is saved beside the chosen name. This path does not expand it
                        // into a folder.
                        zip.Save(System.IO.Path.ChangeExtension(targetfullname, ".kmz"));

                        // Deletes the converted-name KML, the same path that was written and
                        // zipped.
                        File.Delete(targetpath);

                        // Emptied after the save, as on the grouped path.
                        pics.Clear();
                    }

                }


                // Shown on both paths once the work ends, including when the save dialog was
                // cancelled.
                MessageBox.Show("已经生成点文件");

                // Re-enables the button for the next run.
                button3.Enabled = true;
            }
        }
    }
}
