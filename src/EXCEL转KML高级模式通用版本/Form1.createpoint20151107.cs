/*
 * Converts the rows of dataGridView1 into a KML document of point placemarks and packs it, with
 * every icon file it references, into a KMZ archive beside the chosen save path.
 * createpoint20151107 checks that coordinate columns are chosen, copies combo-box selections into
 * form fields, resets per-run state, then totals the route length in one pass. When a grouping
 * column is chosen, runs of equal values become named Folder elements in pointcolect and the
 * archive is also extracted. Otherwise all placemarks go straight into kmldata, with altitude and
 * per-point distance text. For each row it appends placemark text, collects icon paths in pics and
 * style XML in IconSyle.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data.Odbc;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Management;
using System.Linq;
using System.Web;
using Ionic.Zip;
using System.Drawing.Imaging;
using ACCESS连接类;
using System.Xml.XPath;
using System.Collections;

using System.Drawing.Drawing2D;
using System.Reflection.Emit;
using ImageGlass;
using System.Diagnostics.Tracing;
using System.Runtime.ConstrainedExecution;

using System.Security.Cryptography;

using NPOI.SS.Util;
using NPOI.XSSF.UserModel;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        public void createpoint20151107()
        {
            // Disabled for the whole run so the conversion cannot be started a second time while
            // it works; each return path below, including the two validation failures, turns it
            // back on.
            button3.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // One is subtracted here and the row loops subtract one more, so the first grid row
            // read has index textBox6 minus 2; for example, entering 3 makes the loops start at
            // row index 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Both coordinate columns are mandatory: if either combo box still shows "无" (none),
            // the user is told to choose longitude and latitude columns and nothing is converted
            // or written.
            if (this.LongitudeColumncomboBox1.Text == "无")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
                return;
            }
            else if (this.LatitudeColumncomboBox1.Text == "无")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return;
            }
            else
            {
                // From here on each SelectedIndex is used directly as a dataGridView1 column
                // index. Apart from the two coordinate columns checked above, each of these
                // indexes is only read from the grid inside a branch where its combo box text is
                // not "无", so the position of the "无" option itself is never used to address a
                // column.
                LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
                AltColumn = AltcomBox.SelectedIndex;
                NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
                NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
                // The icon href index is used both to name the icon in the KML and to find the
                // file that is packed into the archive, so the chosen column must hold file paths.
                NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
                HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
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
                // kindtag selects the grouping column; whether grouping happens at all is decided
                // later from comboBox1kindtag.Text, not from this index.
                kindtag = comboBox1kindtag.SelectedIndex;

                // These lists, strings and totals are form fields that outlive a single run, so
                // they are emptied first; otherwise a second conversion would inherit the previous
                // run's chosen columns, half-built KML text and route length.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                targetexcellist.Clear();
                htmltablelist.Clear();
                description = "";
                yyfg = ""; kmldata = ""; kmldata2 = "";
                IconSyle = "";
                plackname = "";
                distanceList.Clear();
                linedistance = 0;
                starttoenddistance = 0;
                // Each checked item's position j is stored as a string, later turned back into an
                // int with Convert.ToInt32 and used as a dataGridView1 column index, so the items
                // of these checked list boxes have to stay in the same order as the grid's
                // columns.
                for (int j = 0; j < IconNameColumns.Items.Count; j++)
                {
                    if (this.IconNameColumns.GetItemChecked(j))
                    {
                        pointnamearray.Add(j.ToString());
                    }
                }
                // Checked text columns supply the header:value lines of each point's description,
                // in column order.
                for (int j = 0; j < IconInnerTextColumns.Items.Count; j++)
                {
                    if (this.IconInnerTextColumns.GetItemChecked(j))
                    {
                        pointdescriptionarray.Add(j.ToString());
                    }
                }
                // Checked picture columns are gathered here; the row's picture text itself is
                // produced by creatpointinnerpictureforkmz.
                for (int j = 0; j < IconInnerImageColumns.Items.Count; j++)
                {
                    if (this.IconInnerImageColumns.GetItemChecked(j))
                    {
                        pointpicturearray.Add(j.ToString());
                    }
                }
                // Columns whose cells are passed through Excel2Html and appended to each point's
                // description after the text columns.
                for (int j = 0; j < this.checkedListBoxTable.Items.Count; j++)
                {
                    if (this.checkedListBoxTable.GetItemChecked(j))
                    {
                        htmltablelist.Add(j.ToString());
                    }
                }
                // The target workbook selections are recorded in targetexcellist.
                for (int j = 0; j < this.targetexcelname.Items.Count; j++)
                {
                    if (this.targetexcelname.GetItemChecked(j))
                    {
                        targetexcellist.Add(j.ToString());
                    }
                }
                distanceList.Clear();
                linedistance = 0;
                // First pass: only totals the route length into starttoenddistance, which the
                // ungrouped path later uses to report the distance left to the end. A segment is
                // counted between row i and row i+1 only when both have non-empty longitude and
                // latitude, so a blank row splits the route and its neighbours are not joined
                // across it. Example: three consecutive points 100 m and 200 m apart give
                // starttoenddistance = 300.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if ((dataGridView1[LongitudeColumn, i].Value != null))
                    {
                        if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                        {
                            // The coordinate format checkboxes are tested in a fixed order:
                            // checkBox5DMS first, then PTKcheckBox5, then RTKcheckBox5, and only
                            // if none is checked are the cells read as plain numbers. The same
                            // order, with the same converter for each box, is repeated in every
                            // path below, so a change to one place must be made in all of them.
                            if (checkBox5DMS.Checked)
                            {
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                {
                                    // GetDistance takes latitude before longitude for each of the
                                    // two points, the reverse of the longitude,latitude order used
                                    // when coordinates are written into the KML.
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance += linedistance;
                                }
                            }
                            else
                            {
                                if (PTKcheckBox5.Checked)
                                {
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        starttoenddistance += linedistance;
                                    }
                                }
                                else
                                {
                                    if (RTKcheckBox5.Checked)
                                    {
                                        if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            starttoenddistance += linedistance;
                                        }
                                    }
                                    else
                                    {
                                        if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                        {
                                            linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                            starttoenddistance += linedistance;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // distanceList and linedistance are reset so the per-row distances built in the
                // ungrouped path start from nothing; starttoenddistance is left holding the total
                // from the pass above.
                distanceList.Clear();
                linedistance = 0;
                // Grouped path: placemarks are gathered into Folder elements named after the
                // grouping column's value. Only runs of consecutive rows with the same value share
                // a folder; for example kind values A, A, B, B, A give three folders named A (2
                // points), B (2 points) and A (1 point), in that order.
                if (comboBox1kindtag.Text != "无")
                {
                    // temp1 holds the name of the folder currently being filled; it starts as the
                    // grouping value of grid row index 1 and is switched whenever a row with a
                    // different value is met.
                    temp1 = dataGridView1[kindtag, 1].Value.ToString();
                    // This loop stops one short of RowCount, so the grid's final row is not read
                    // in the grouped path, whereas the ungrouped loop below runs up to RowCount.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                    {
                        // Rows whose value equals temp1 are added to the open folder; any other
                        // value first closes that folder in the else branch further down.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            if ((dataGridView1[LongitudeColumn, i].Value != null))
                            {
                                if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                                {
                                    // plackname is the placemark name returned by creatpointname
                                    // for this row; it is also the prefix of this row's style ids.
                                    plackname = creatpointname(i);

                                    // yyfg is the style reference written into the placemark and
                                    // must match an id in IconSyle. Shared mode uses the single id
                                    // "ABC"; with highlighting it is plackname + row index + "号塔",
                                    // or the text of the comboBoxPairStyletag column when XML
                                    // styles are used; without highlighting it is the "…号塔正常"
                                    // normal style. Example: name A on row 5 gives A5号塔. The
                                    // reference follows IsShareIconMode while the style block
                                    // below follows ShareIconCheckedBox.Checked, so the two need
                                    // to agree.
                                    if (!IsShareIconMode)//常规样式
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)//自定义样式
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
                                    // The placemark is built by concatenating the form's fixed
                                    // fragments around the row's values: name, then a description
                                    // made of the picture text, the column lines and tables, then
                                    // the style reference, then the coordinates as
                                    // longitude,latitude (KML's order), and finally qjzbsj.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    // Each chosen text column adds one "<hr>header:value</hr>"
                                    // entry using the grid's column header text; for example a
                                    // column headed Height holding 35 adds "<hr>Height:35</hr>".
                                    for (int m = 0; m < pointdescriptionarray.Count; m++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[m])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[m]), i].Value.ToString() + "</hr>";
                                    }

                                    for (int v = 0; v < htmltablelist.Count; v++)
                                    {
                                        // Each checked table column's cell text is handed to
                                        // Excel2Html and the result appended after the
                                        // header:value entries.
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[v]), i].Value.ToString());
                                    }
                                    // The advertisement text is appended for unregistered use
                                    // (isreg false), and for registered use unless checkBox1 is
                                    // checked; only registered use with checkBox1 checked leaves
                                    // it out.
                                    if (!isreg) //非注册用户
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                    else
                                    {
                                        if (!checkBox1.Checked)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;
                                        }
                                    }

                                    // kmldata receives the text from creatpointinnerpictureforkmz;
                                    // it is kmldata that is wrapped into folders and saved below.
                                    if (checkBox5DMS.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        if (PTKcheckBox5.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                        {
                                            if (RTKcheckBox5.Checked)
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
                                    }
                                }

                                // Cleared here, outside the coordinate check, so the next row's
                                // description never starts with this row's text.
                                description = "";
                                // The blocks below resolve this row's style values with one rule:
                                // when the property's combo box is "无", use the form control; when
                                // a column is chosen and the cell is non-empty, use the cell; when
                                // the cell is empty, fall back to the control. Colours come from a
                                // button's BackColor through ToHexColor and sizes from a numeric
                                // control.
                                if (this.NormalIconColorcomboBox7.Text == "无")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 checked, the cell is treated as a level
                                        // number and getColorFromLevelNumber turns it into the
                                        // colour; otherwise the cell text is used as the colour as
                                        // it stands.
                                        if (this.checkBox5.Checked)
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
                                        // With checkBox6 checked the cell is scaled into the icon
                                        // size: NormalIconScale + cell / numericUpDown8 *
                                        // numericUpDown6, in decimal, with division and
                                        // multiplication done before the addition. Example: base
                                        // 1, cell 50, numericUpDown8 100, numericUpDown6 2 gives 1
                                        // + 50 / 100 * 2 = 2. The cell must parse with
                                        // decimal.Parse, and a numericUpDown8 of zero raises
                                        // DivideByZeroException.
                                        if (this.checkBox6.Checked)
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
                                        // In the scaled mode an empty cell gives a size of 0.0
                                        // instead of the default; in the plain mode it falls back
                                        // to NormalIconScale.
                                        if (this.checkBox6.Checked)
                                        {
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {

                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }
                                    }
                                }

                                // Icon references keep only the file name because every collected
                                // file is added to the root of the KMZ archive, while the full
                                // path goes into pics so the file can be packed. The Contains
                                // check keeps each path once. The icon control's
                                // BackgroundImage.Tag is read as the path of the default icon
                                // file.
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
                                    // A non-empty href cell is taken as a file path: its name goes
                                    // into the style and the whole path into pics, so the file
                                    // must exist when the archive is built.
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
                                        // An empty href cell falls back to the default icon, which
                                        // is then packed as well.
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }

                                // Label colour: unlike the icon colour, a non-empty cell is used
                                // directly, with no level-number conversion.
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
                                    // With checkBox6 checked the label cell's content is not used
                                    // as a size: a non-empty cell gives NormalLabelScale and an
                                    // empty one gives 0.0. Without it, the trimmed cell is the
                                    // size and an empty cell falls back to NormalLabelScale.
                                    if (this.checkBox6.Checked)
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

                                // The highlight colour, size, icon and label blocks follow the
                                // same fallback rule, but with no level-number or checkBox6
                                // handling: a non-empty cell is used verbatim.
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

                                // Highlight icon files are collected into pics the same way as the
                                // normal icon, so both sets end up in the archive.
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

                                // The highlight label colour falls back to
                                // HiglightLabelColorbutton when the cell is empty.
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

                                // The highlight label size falls back to HiglightLabelScal when
                                // the cell is empty.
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
                                // Shared icons: IconSyle is replaced, not appended to, on every
                                // row, and here it is built only from form controls, so what
                                // remains is the text of the last row's call, carrying the id
                                // "ABC" that every placemark references. With highlighting the
                                // style comes from cr.creatpointarraystyle, otherwise from
                                // cr.creatzdyplacemarkstyle.
                                if (ShareIconCheckedBox.Checked)//共用图标
                                {
                                    if (isHightlightMode)
                                    {
                                        // In the grouped path the full icon paths from the
                                        // controls' Tag are passed, not the file names resolved
                                        // for the row.
                                        IconSyle = cr.creatpointarraystyle("ABC",
                                        ToHexColor(NormalIconColorButton8.BackColor),
                                        NormalIconScale.Value.ToString(),
                                        NormalIcon.BackgroundImage.Tag.ToString(),
                                        ToHexColor(NormalLabelColorbutton8.BackColor),
                                        NormalLabelScale.Value.ToString(),
                                        ToHexColor(HiglightIconColorButton.BackColor),
                                        HiglightIconScal.Value.ToString(),
                                        HiglightIcon.BackgroundImage.Tag.ToString(),
                                        ToHexColor(HiglightLabelColorbutton.BackColor),
                                        HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle(
                                            "ABC",
                                            ToHexColor(NormalIconColorButton8.BackColor),
                                            NormalIconScale.Value.ToString(),
                                            NormalIcon.BackgroundImage.Tag.ToString(),
                                            ToHexColor(NormalLabelColorbutton8.BackColor),
                                            NormalLabelScale.Value.ToString());
                                    }
                                }
                                else//独立图标
                                {
                                    // Independent icons: every row appends its own styles to
                                    // IconSyle. Without XML styles that is three pieces whose ids
                                    // are built from plackname and row index i: the
                                    // creatzdyiconfrom pair "…号塔", a normal style "…号塔正常" and a
                                    // highlight style "…号塔高亮". Example: name A on row 5 adds ids
                                    // A5号塔, A5号塔正常 and A5号塔高亮, and the placemark refers to A5号塔.
                                    if (isHightlightMode)//有高亮
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // With XML styles, the three chosen columns hold
                                            // ready-made style text for the pair, normal and
                                            // highlight states. Each piece is appended only if
                                            // IconSyle does not already contain that exact text,
                                            // so rows sharing a style add it once; the check is a
                                            // plain substring search over everything gathered so
                                            // far.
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
                                        // Without highlighting only the normal style is appended,
                                        // matching the "…号塔正常" reference chosen for yyfg above.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The current row starts a new group: the placemarks gathered so far
                            // are wrapped in a Folder named temp1 and appended to pointcolect
                            // before temp1 takes the new value; swapping these two steps would
                            // name each folder after the group that follows it.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            // Setting kmldata to null empties it, since C# string concatenation
                            // treats null as an empty string, so the next placemark starts the new
                            // folder's contents.
                            kmldata = null;

                            // From here to the end of this branch the row is processed exactly as
                            // in the same-group branch above: name, style reference, placemark
                            // text, style values and IconSyle. The two copies must be edited
                            // together.
                            if ((dataGridView1[LongitudeColumn, i].Value != null))
                            {
                                if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                                {
                                    plackname = creatpointname(i);

                                    if (!IsShareIconMode)//常规样式
                                    {
                                        if (isHightlightMode)
                                        {
                                            // Same style reference rule as above: XML-style id
                                            // from the comboBoxPairStyletag column, otherwise the
                                            // id built from plackname and the row index.
                                            if (checkBoxXmlStyle.Checked)//自定义样式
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
                                    for (int m = 0; m < pointdescriptionarray.Count; m++)
                                    {
                                        // Same header:value entries as in the first branch, so the
                                        // first row of a new folder has the same description
                                        // layout as the rest.
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[m])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[m]), i].Value.ToString() + "</hr>";
                                    }

                                    for (int v = 0; v < htmltablelist.Count; v++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[v]), i].Value.ToString());
                                    }
                                    // Same advertisement rule as above: left out only for
                                    // registered use with checkBox1 checked.
                                    if (!isreg) //非注册用户
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                    else
                                    {
                                        if (!checkBox1.Checked)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;
                                        }
                                    }

                                    // Same coordinate converter order as everywhere else:
                                    // checkBox5DMS, then PTKcheckBox5, then RTKcheckBox5, then
                                    // plain values.
                                    if (checkBox5DMS.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        if (PTKcheckBox5.Checked)
                                        {
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        }
                                        else
                                        {
                                            if (RTKcheckBox5.Checked)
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
                                    }
                                }

                                // As in the first branch, cleared so the next row starts with an
                                // empty description.
                                description = "";
                                if (this.NormalIconColorcomboBox7.Text == "无")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (this.checkBox5.Checked)
                                        {
                                            // Level-number colour mapping, as in the first branch.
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
                                        if (this.checkBox6.Checked)
                                        {
                                            // Same scaled-size formula as the first branch; for
                                            // example base 0.5, cell 10, numericUpDown8 20,
                                            // numericUpDown6 1 gives 0.5 + 10 / 20 * 1 = 1.0.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }

                                        else
                                        {

                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (this.checkBox6.Checked)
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
                                        // The row's icon file name goes into the style and its
                                        // full path into pics.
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

                                if (NormalLabelColorcomboBox1.Text == "无")
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {

                                        // The label colour cell is used as written.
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
                                    if (this.checkBox6.Checked)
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
                                        // The trimmed cell gives the label size, or
                                        // NormalLabelScale when the cell is empty.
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
                                        // The highlight size cell is used as written.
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
                                        // Highlight icon file handling mirrors the normal icon
                                        // above.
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
                                if (ShareIconCheckedBox.Checked)//共用图标
                                {
                                    if (isHightlightMode)
                                    {
                                        // Shared style rebuilt from the form controls, identical
                                        // on every row of this path.
                                        IconSyle = cr.creatpointarraystyle("ABC",
                                        ToHexColor(NormalIconColorButton8.BackColor),
                                        NormalIconScale.Value.ToString(),
                                        NormalIcon.BackgroundImage.Tag.ToString(),
                                        ToHexColor(NormalLabelColorbutton8.BackColor),
                                        NormalLabelScale.Value.ToString(),
                                        ToHexColor(HiglightIconColorButton.BackColor),
                                        HiglightIconScal.Value.ToString(),
                                        HiglightIcon.BackgroundImage.Tag.ToString(),
                                        ToHexColor(HiglightLabelColorbutton.BackColor),
                                        HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle(
                                            "ABC",
                                            ToHexColor(NormalIconColorButton8.BackColor),
                                            NormalIconScale.Value.ToString(),
                                            NormalIcon.BackgroundImage.Tag.ToString(),
                                            ToHexColor(NormalLabelColorbutton8.BackColor),
                                            NormalLabelScale.Value.ToString());
                                    }
                                }
                                else//独立图标
                                {
                                    if (isHightlightMode)//如果有高亮
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            // Independent styles per row, with the same ids as in
                                            // the first branch.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // Style texts from the XML columns are appended only
                                            // once each, by the same substring check as above.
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
                    // Closes the last group after the loop; without this the final run of rows
                    // would never reach pointcolect. A group is written even when none of its rows
                    // had coordinates, giving a Folder holding only its name.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    // The grouped path offers only the .kml filter; the name chosen still ends up
                    // as a .kmz archive plus an extracted folder.
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // The document is the fixed header kmlstartconname, the save file name
                        // without extension as the document name, all gathered styles, then the
                        // folders, then the closing tags, so styles come before the placemarks
                        // that reference them.
                        kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + @"</Document></kml>";
                        kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + @"</Document></kml>";
                        string filename = saveFileDialog1.FileName;
                        // The comparison is exact and case-sensitive, so any other extension,
                        // ".KML" included, keeps its text and gets ".kml" appended; for example
                        // route.txt is written as route.txt.kml and packed as route.txt.kmz.
                        if (Path.GetExtension(filename) != ".kml")
                        {
                            filename = filename + ".kml";
                        }
                        // The plain KML is written to disk first because the archive is built from
                        // files; its path is then added to pics so it is packed alongside the
                        // icons.
                        File.WriteAllText(filename, kmldata3);
                        pics.Add(filename);
                        ZipFile zipFile = new ZipFile();
                        pics = DedupStringList(pics);
                        IEnumerable<string> list = pics.OfType<string>();

                        // AddFiles with an empty directory path places every file at the archive
                        // root, which is why the icon references were reduced to file names with
                        // Path.GetFileName.
                        zipFile.AddFiles(list, "");
                        zipFile.Save(System.IO.Path.ChangeExtension(filename, ".kmz"));
                        // The .kml is removed once the .kmz exists, so only the archive remains
                        // beside the chosen path.
                        File.Delete(filename);
                        // Grouped path only: the new archive is then extracted into a folder named
                        // after the file next to it; for example out\line.kml is zipped to
                        // out\line.kmz and extracted into out\line.
                        unzip(Path.ChangeExtension(filename, ".kmz"), Path.GetDirectoryName(filename) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filename));
                        // pics is emptied only after a save, so the next successful run collects
                        // icon paths from the start.
                        pics.Clear();
                    }

                    button3.Enabled = true;
                }
                else
                {
                    // Ungrouped path: every row from the start index to the last grid row with
                    // coordinates becomes a placemark appended directly to kmldata; no folders are
                    // made and the archive is not extracted afterwards.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if ((dataGridView1[LongitudeColumn, i].Value != null))
                        {
                            if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                            {
                                plackname = creatpointname(i);

                                if (!IsShareIconMode)//常规样式
                                {
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked)//自定义样式
                                        {
                                            // Style reference chosen exactly as in the grouped
                                            // path.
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
                                // Same placemark prefix as the grouped path, built from the fixed
                                // fragments and plackname.
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                for (int m = 0; m < pointdescriptionarray.Count; m++)
                                {
                                    // Same header:value description entries as the grouped path.
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[m])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[m]), i].Value.ToString() + "</hr>";
                                }

                                for (int v = 0; v < htmltablelist.Count; v++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[v]), i].Value.ToString());
                                }
                                // Same advertisement rule as the grouped path.
                                if (!isreg) //非注册用户
                                {
                                    description = description + System.Environment.NewLine + advertisement;
                                }
                                else
                                {
                                    if (!checkBox1.Checked)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                }
                                // Only this path writes altitude: "0" when AltcomBox is "无",
                                // otherwise the row's cell, followed by the altitudeMode text
                                // taken from comboBox2. The grouped path closes placemarks with
                                // qjzbsj instead, so AltcomBox and comboBox2 are not read there.
                                if (AltcomBox.Text == "无")
                                {
                                    altText = @",0</coordinates><altitudeMode>" + comboBox2.Text + @"</altitudeMode></Point></Placemark>";
                                }
                                else
                                {
                                    altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                // A row gets distance text only when the following row also has
                                // coordinates; the last point of a run gets none.
                                if (checkBox5DMS.Checked)
                                {
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        // distanceList gets the segment from this row to the next,
                                        // and the loop sums every entry except that newest one,
                                        // giving the distance already covered up to this point.
                                        // Example with segments 100, 200 and 150 m: the rows
                                        // report 0, 100 and 300 from the start, and
                                        // starttoenddistance (450) minus that gives 450, 350 and
                                        // 150 to the end.
                                        distanceList.Add(linedistance);
                                        for (int j = 0; j < distanceList.Count - 1; j++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[j];
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            // The distance text is put in front of the description
                                            // built so far, so it appears above the column
                                            // entries; the values are written with
                                            // double.ToString() and are not rounded.
                                            description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        // fulldistance is a form field summed afresh for each row,
                                        // so it goes back to 0 here; otherwise each row's sum
                                        // would be added onto the previous one.
                                        fulldistance = 0;
                                    }
                                    // Placemark with the same layout as the grouped path but
                                    // closed with altText, so the altitude follows
                                    // longitude,latitude inside the coordinates.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                }
                                else
                                {
                                    if (PTKcheckBox5.Checked)
                                    {
                                        if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                        {
                                            // Same distance steps as the checkBox5DMS branch, with
                                            // coordinates converted by PTKdmf2d.
                                            linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                            distanceList.Add(linedistance);
                                            for (int j = 0; j < distanceList.Count - 1; j++)
                                            {
                                                fulldistance = fulldistance + (double)distanceList[j];
                                            }
                                            if (distance_checkBox.Checked)
                                            {
                                                description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                            }
                                            fulldistance = 0;
                                        }
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                                    }
                                    else
                                    {
                                        if (RTKcheckBox5.Checked)
                                        {
                                            if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                            {
                                                // Same distance steps, with coordinates converted by
                                                // RTKdmf2d.
                                                linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                                distanceList.Add(linedistance);
                                                for (int j = 0; j < distanceList.Count - 1; j++)
                                                {
                                                    fulldistance = fulldistance + (double)distanceList[j];
                                                }
                                                if (distance_checkBox.Checked)
                                                {
                                                    description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                                }
                                                fulldistance = 0;
                                            }
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;
                                        }
                                        else
                                        {
                                            if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                                            {
                                                linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                                distanceList.Add(linedistance);
                                                for (int j = 0; j < distanceList.Count - 1; j++)
                                                {
                                                    fulldistance = fulldistance + (double)distanceList[j];
                                                }
                                                if (distance_checkBox.Checked)
                                                {
                                                    description = "距离下一点" + linedistance.ToString() + "米" + Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                                }
                                                fulldistance = 0;
                                            }
                                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;
                                        }
                                    }
                                }

                                // Cleared before the style blocks so the next row does not inherit
                                // this row's distance and column text.
                                description = "";

                                // Style resolution from here follows the same fallback rules as
                                // the grouped path.
                                if (this.NormalIconColorcomboBox7.Text == "无")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (this.checkBox5.Checked)
                                        {
                                            // Level-number colour mapping when checkBox5 is
                                            // checked.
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
                                    // NormalIconScale is the default size when no size column is
                                    // chosen.
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (this.checkBox6.Checked)
                                        {
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {

                                            // In this path the plain size cell is trimmed before
                                            // use.
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim(); ;
                                        }
                                    }
                                    else
                                    {
                                        if (this.checkBox6.Checked)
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
                                        // Row icon file name into the style, full path into pics
                                        // for packing.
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

                                if (NormalLabelColorcomboBox1.Text == "无")
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {

                                        // Label colour cell used as written, no level mapping.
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
                                    if (this.checkBox6.Checked)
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
                                        // Trimmed label size cell, or NormalLabelScale when empty.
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
                                        // Highlight colour cell used as written.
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
                                    // Default highlight icon packed and referenced by file name.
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

                                        // Highlight label colour cell used as written.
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

                                        // Highlight label size cell used as written.
                                        HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                    }
                                }
                                // As in the grouped path IconSyle is replaced on each row, but
                                // here the style receives NormalIconHrefd and HighlightIconHrefd,
                                // the file names resolved for the current row, so the shared style
                                // ends up with the icons of the last row that had coordinates.
                                if (ShareIconCheckedBox.Checked)//共用图标
                                {
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC",
                                        ToHexColor(NormalIconColorButton8.BackColor),
                                        NormalIconScale.Value.ToString(),
                                        NormalIconHrefd,
                                        ToHexColor(NormalLabelColorbutton8.BackColor),
                                        NormalLabelScale.Value.ToString(),
                                        ToHexColor(HiglightIconColorButton.BackColor),
                                        HiglightIconScal.Value.ToString(),
                                        HighlightIconHrefd,
                                        ToHexColor(HiglightLabelColorbutton.BackColor),
                                        HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        // Without highlighting a single shared style with id "ABC"
                                        // is produced from cr.creatzdyplacemarkstyle.
                                        IconSyle = cr.creatzdyplacemarkstyle(
                                            "ABC",
                                            ToHexColor(NormalIconColorButton8.BackColor),
                                            NormalIconScale.Value.ToString(),
                                            NormalIconHrefd,
                                            ToHexColor(NormalLabelColorbutton8.BackColor),
                                            NormalLabelScale.Value.ToString());
                                    }
                                }
                                else//独立图标
                                {
                                    if (isHightlightMode)//如果有高亮
                                    {
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            // Independent styles per row with the same id scheme
                                            // as the grouped path, matching the yyfg reference
                                            // written into this row's placemark.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // XML style texts are appended once each by the same
                                            // substring check as above.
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
                                        // Normal-only style per row when highlighting is off.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                    }
                    // This filter lists both .kml and .kmz; the extension handling below is the
                    // same as in the grouped path.
                    saveFileDialog1.Filter = "KML&KMZ文件|*.kml;*.kmz";//添加指定的文件过滤器
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)//返回对话框是否被确认(单击确定或OK按钮)
                    {
                        // Same document layout as the grouped path, with kmldata's placemarks in
                        // place of the folders.
                        kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + @"</Document></kml>";
                        string filename = saveFileDialog1.FileName;
                        if (Path.GetExtension(filename) != ".kml")
                        {
                            filename = filename + ".kml";
                        }
                        // Written to disk so the archive can be built from it; its path joins the
                        // icon paths in pics.
                        File.WriteAllText(filename, kmldata);
                        pics.Add(filename);
                        ZipFile zipFile = new ZipFile();
                        // DedupStringList runs before zipping, so each path is handed to AddFiles
                        // once.
                        pics = DedupStringList(pics);
                        IEnumerable<string> list = pics.OfType<string>();

                        // All files go to the archive root, matching the bare file names used as
                        // icon references.
                        zipFile.AddFiles(list, "");
                        zipFile.Save(System.IO.Path.ChangeExtension(filename, ".kmz"));
                        // No extraction in this path: only the .kmz is left.
                        File.Delete(filename);
                        pics.Clear();
                    }
                }
                // Re-enables the button at the end of both paths, whether or not a file was saved.
                button3.Enabled = true;
            }
        }
    }
}
