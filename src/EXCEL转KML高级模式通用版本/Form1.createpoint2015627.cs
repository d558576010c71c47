/*
 * Turns the rows of dataGridView1 into KML placemarks. Columns picked in the form's combo boxes
 * and checked lists supply the coordinates, the name, an HTML description, pictures and each icon
 * and label style attribute. Each usable row is added to two text buffers at once: kmldata is
 * built with creatpointinnerpictureforkmz and kmldata2 with creatpointinnerpicture, while the
 * row's style XML is gathered in IconSyle. When a category column is chosen, consecutive rows with
 * the same category value are wrapped in a named Folder. The first buffer is written to the .kml
 * path and zipped with every path in pics into a .kmz beside it, and then the .kml is overwritten
 * with the second buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using Exif;
using GMap.NET.MapProviders;
using ICSharpCode.SharpZipLib;
using Ionic.Zip;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Office = Microsoft.Office.Interop.Excel;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        #region 创建kml文件
        /// <summary>
        /// Every setting comes from form controls read at call time. savefilename names the output
        /// .kml, but the Document's name element comes from saveFileDialog1.FileName, so the two
        /// must name the same file for the name to match. The text buffers, style string and column
        /// lists are form fields that are cleared near the start of each run.
        /// </summary>
        public void createpoint2015627(string savefilename)
        {
            // When cantuse is false, only a message box is shown; execution continues and the
            // conversion still runs.
            if (!cantuse)
            {
                System.Windows.Forms.MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }
            // button3 stays disabled while the export runs. It is re-enabled on each early return
            // below and after both branches finish.
            button3.Enabled = false;
            // Convert.ToInt32 throws FormatException if the text box holds anything but an
            // integer, and this happens before any output is produced.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);//是否有列名标识
            // textBox6 holds a 1-based row number, and the row loops subtract one more. Entering 3
            // gives LonLatStartRow 2 and a first processed grid row index of 1. The entry must be
            // at least 2, because 1 would make the first index -1, which the grid indexer rejects.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // A longitude and a latitude column are both mandatory. Choosing "无" for either stops
            // here with a message and re-enables button3, before any column index or buffer is
            // touched.
            if (LongitudeColumncomboBox1.Text == "无")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true; return;
            }
            else if (LatitudeColumncomboBox1.Text == "无")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return;
            }
            else
            {
                // Each combo box's SelectedIndex is used directly as a dataGridView1 column index
                // further down, so the combo items must follow the grid's column order. The icon
                // and label style boxes are indexed only after their Text has been checked against
                // "无".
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
                // kindtag is the category column whose values decide the Folder grouping when
                // comboBox1kindtag is not set to "无".
                kindtag = comboBox1kindtag.SelectedIndex;
                // Clears the per-run column lists and text buffers so a repeated export starts
                // from empty strings. IconSyle must start empty, because per-row styles are
                // appended to it rather than assigned.
                pointnamearray.Clear(); pointdescriptionarray.Clear(); pointpicturearray.Clear(); targetexcellist.Clear(); htmltablelist.Clear();
                description = ""; yyfg = ""; kmldata = ""; kmldata2 = ""; IconSyle = ""; plackname = "";
                // Each checked list stores the indexes of its checked items as strings. The row
                // loops turn them back into grid column indexes with Convert.ToInt32, so item i of
                // each list must correspond to grid column i.
                for (int i = 0; i < IconNameColumns.Items.Count; i++)
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                // These columns become the "header:value" pairs in each placemark's description.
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
                // The cell text of these columns is passed through Excel2Html, and the returned
                // markup is appended to each description.
                for (int j = 0; j < checkedListBoxTable.Items.Count; j++)
                {
                    if (checkedListBoxTable.GetItemChecked(j))
                    {
                        htmltablelist.Add(j.ToString());
                    }
                }
                for (int i = 0; i < targetexcelname.Items.Count; i++)
                {
                    if (targetexcelname.GetItemChecked(i))
                    {

                        targetexcellist.Add(i.ToString());
                    }
                }
                // With a category column chosen, rows are grouped into Folders by that column's
                // value. Otherwise the else branch puts every placemark straight into the
                // Document.
                if (comboBox1kindtag.Text != "无")
                {
                    // The first folder takes its name from the category cell of the first data
                    // row, which is the same row the loop starts at.
                    temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                    // pointcolect2 collects the finished folders for the standalone kmldata2
                    // variant. It mirrors the form field pointcolect, which collects them for the
                    // archive variant.
                    System.Text.StringBuilder pointcolect2 = new System.Text.StringBuilder();
                    // This grouped loop stops before the last grid row, whereas the ungrouped loop
                    // below includes it.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                    {
                        // A row whose category equals temp1 joins the current folder, and any
                        // other value closes the folder in the else branch. Grouping works on
                        // runs, so rows should be sorted by category: the sequence A, A, B, A
                        // produces three folders, two of them named A.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            // Only the longitude cell is tested for null. The latitude cell and
                            // every other cell read for this row must hold values.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                // Rows whose trimmed coordinate text is blank get no placemark.
                                // However, the style block after this if sits only inside the null
                                // test, so such rows still resolve styles and add them to
                                // IconSyle.
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // plackname serves both as the placemark name and as the
                                    // prefix of this row's style ids.
                                    plackname = creatpointname(i);
                                    // yyfg is the style id written into the placemark, and it must
                                    // match an id produced in the style block below. It is "ABC"
                                    // for the shared style and plackname+i+"号塔" for a highlight
                                    // pair; with checkBoxXmlStyle it is read from the
                                    // comboBoxPairStyletag column instead. For example, plackname
                                    // "P" at row 5 gives "P5号塔".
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
                                            // Without highlight mode the placemark points straight
                                            // at the row's normal style id, e.g. "P5号塔正常".
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        yyfg = "ABC";
                                    }
                                    // Both buffers get the same name prefix. They differ only in
                                    // the picture markup that follows cadathead.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;//name
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;//name
                                    // Each checked description column adds one fragment. A header
                                    // "Height" with cell "30" gives "<hr>Height:30</hr>", and the
                                    // fragments are concatenated in the order of the checked list.
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":"
                                        + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int j = 0; j < htmltablelist.Count; j++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                    }
                                    // The advertisement text is appended unless isreg is true and
                                    // checkBox1 is checked. Unregistered runs always get it, and
                                    // so do registered runs with checkBox1 cleared.
                                    if (!isreg)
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
                                    // The coordinate format follows the first checked box among
                                    // checkBox5DMS, PTKcheckBox5 and RTKcheckBox5, each converting
                                    // both values with its own helper. With none checked, the cell
                                    // text goes out unchanged. Longitude always comes first, then
                                    // a comma, then latitude, which is the order KML coordinates
                                    // use.
                                    if (checkBox5DMS.Checked)
                                    {
                                        // kmldata takes creatpointinnerpictureforkmz(i) for the
                                        // archive copy, and kmldata2 takes
                                        // creatpointinnerpicture(i) for the standalone file. The
                                        // rest of the two lines is identical.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (PTKcheckBox5.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (RTKcheckBox5.Checked)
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
                                // description is cleared here, after it has been used, so the next
                                // row starts empty. This line also runs for rows skipped by the
                                // blank-coordinate test, whose description was never built.
                                description = "";
                                // Each style attribute below follows the same rule. With its combo
                                // box at "无", the value comes from the form control: a button
                                // colour, a numeric box or an icon's tag. Otherwise it comes from
                                // the row's cell, falling back to the form control when the
                                // trimmed cell is blank.
                                if (NormalIconColorcomboBox7.Text == "无")
                                {
                                    // ToHexColor turns the button's BackColor into the colour
                                    // string passed to the style builders.
                                    NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 checked, the cell holds a level number
                                        // that getColorFromLevelNumber maps to a colour. Otherwise
                                        // the cell text is used as the colour itself.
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
                                        NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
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
                                        // With checkBox6 checked, the icon scale is derived as
                                        // base + cell / numericUpDown8 * numericUpDown6, with
                                        // division and multiplication done first. For base 1.0,
                                        // cell 50, numericUpDown8 100 and numericUpDown6 2, that
                                        // is 1.0 + 0.5 * 2 = 2.0. decimal.Parse throws
                                        // FormatException on non-numeric text, and a zero
                                        // numericUpDown8 throws DivideByZeroException.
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
                                        // Under checkBox6 a blank cell gives scale "0.0" rather
                                        // than the base scale, so rows without a value get a
                                        // zero-scaled icon.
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
                                    // The default icon href is read from the Tag of NormalIcon's
                                    // BackgroundImage, so that image and its Tag must be set
                                    // before exporting.
                                    NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                    }
                                }
                                if (NormalLabelColorcomboBox1.Text == "无")
                                {
                                    NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
                                    }
                                }
                                if (NormalLabelScalcomboBox3.Text == "无")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // Under checkBox6 the label scale cell only acts as a switch.
                                    // Any non-blank value, such as "12", gives the base
                                    // NormalLabelScale, and a blank cell gives "0.0".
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
                                        // Without checkBox6 the trimmed cell text is used when
                                        // present, and the base label scale otherwise.
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }
                                }
                                // The highlight colour, scale, icon and label values follow the
                                // same "无"/cell/default rule as the normal ones, but have no
                                // level-number or derived-scale variants. Their cell text is used
                                // as it stands.
                                if (HighlightIconColorcomboBox9.Text == "无")
                                {
                                    HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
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
                                    HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                    }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "无")
                                {
                                    HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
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
                                // With ShareIconCheckedBox checked, a single style with id "ABC"
                                // is built from the form defaults only. It is assigned rather than
                                // appended, so IconSyle ends up holding one shared style however
                                // many rows there are, and the per-row values resolved above are
                                // not used. Placemarks refer to "ABC" only when IsShareIconMode
                                // was set for yyfg, which is a separate flag from this check box.
                                if (ShareIconCheckedBox.Checked)

                                {
                                    // Highlight mode passes both the normal and the highlight
                                    // defaults, while the other call passes only the normal set.
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor),
                                     NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(),
                                      ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor),
                                      HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor),
                                        NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(),
                                        ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        // In generated mode each row appends three entries under
                                        // ids built from plackname and the row index. For
                                        // plackname "P" at row 5 these are
                                        // creatzdyiconfrom("P5号塔"), the normal style "P5号塔正常" and
                                        // the highlight style "P5号塔高亮", and yyfg "P5号塔" points at
                                        // the first.
                                        if (!checkBoxXmlStyle.Checked)
                                        {
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔")
                                   + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                                   creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // With checkBoxXmlStyle the cells already hold style
                                            // XML. Each of the three cells is appended only if
                                            // IconSyle does not yet contain its text, so rows
                                            // sharing a style add it once. Because the test is a
                                            // substring check, a cell whose text already appears
                                            // inside a longer block is skipped as well.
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
                                        // appended, under the same id given to yyfg.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A category change closes the current folder: both buffers are
                            // wrapped in a Folder named after temp1 and moved into their
                            // collectors, and temp1 takes the new value. The buffers are set to
                            // null, and since C# concatenation treats null as empty, the next row
                            // starts a fresh folder. i-- makes the loop's i++ revisit this row,
                            // which now matches temp1. Tracing categories A, A, B: rows 0 and 1
                            // fill A, row 2 closes A, and row 2 is then revisited and opens B.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata); kmldata = null;
                            pointcolect2.Append(kmldata2); kmldata2 = null;
                            i--;
                        }
                    }


                    // After the loop the last open folder is closed the same way. With no matching
                    // data rows this still yields one Folder named after the first category cell.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                    pointcolect2.Append(kmldata2);
                    // kmldata3 is the archive variant built from pointcolect, and kmldata2 is
                    // rebuilt as the standalone variant from pointcolect2. Both place all of
                    // IconSyle ahead of the folders inside the Document.
                    kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)
                    + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect2.ToString() + "</Document></kml>";
                    // The extension test is case-sensitive, so "out.KML" becomes "out.KML.kml".
                    if (Path.GetExtension(savefilename)!= ".kml")
                    {
                        savefilename = savefilename + ".kml";
                    }

                    // The archive variant is written first so that it can be zipped as a file. It
                    // is then deleted, and the same path is reused for the standalone variant.
                    File.WriteAllText(savefilename, kmldata3);
                    // The .kml path is added to pics so that it goes into the archive together
                    // with the files already listed there.
                    pics.Add(savefilename);
                    ZipFile zipFile = new ZipFile();
                    IEnumerable<string> filenames = pics.OfType<string>();
                    // AddFiles places every listed file in one "files" folder inside the archive,
                    // dropping their original directories. The archive is saved beside the .kml
                    // with the .kmz extension, so out.kml becomes out.kmz. OfType<string> keeps
                    // only the string entries of pics.
                    zipFile.AddFiles(filenames, "files");
                    zipFile.Save(Path.ChangeExtension(savefilename, ".kmz"));

                    // Once the .kmz is saved, the temporary .kml is deleted and rewritten with
                    // kmldata2. The result on disk is the .kmz plus a standalone .kml of the same
                    // base name.
                    File.Delete(savefilename);
                    File.WriteAllText(savefilename, kmldata2);
                    // pics is emptied so the next export does not add this run's files to its
                    // archive.
                    pics.Clear();
                    filenames = pics.OfType<string>();
                }
                else
                {
                    // Without a category column there are no Folders and every placemark goes
                    // straight into the Document. This loop runs through the last grid row, where
                    // a null longitude cell is skipped by the test below.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                // The steps per row match the grouped branch: name, style id,
                                // description, coordinates, then style resolution and the IconSyle
                                // entries.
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
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;//name
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;//name
                                // The description fragments accumulate in the shared description
                                // field, which is reset only after the style block finishes with
                                // the row.
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":"
                                    + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";

                                }
                                for (int j = 0; j < htmltablelist.Count; j++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                }
                                // This is the same advertisement rule as in the grouped branch;
                                // only isreg together with a checked checkBox1 leaves it out.
                                if (!isreg)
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

                                // The same order of precedence applies here: DMS, then PTK, then
                                // RTK, then raw text.
                                if (checkBox5DMS.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (PTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (RTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                }

                            // This reset runs for every row with a non-null longitude, including
                            // rows dropped by the blank-coordinate test.
                            description = "";
                            if (NormalIconColorcomboBox7.Text == "无")
                            {
                                NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                {
                                    // checkBox5 switches the cell between a level number and a
                                    // literal colour, as in the grouped branch.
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
                                    NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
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
                                        // The same derived scale applies: for base 0.8, cell 30,
                                        // numericUpDown8 60 and numericUpDown6 1, the result is
                                        // 0.8 + 0.5 * 1 = 1.3.
                                        NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        // Here the cell text is trimmed before being used as the
                                        // scale.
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
                                NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                                }
                                else
                                {
                                    NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (NormalLabelColorcomboBox1.Text == "无")
                            {
                                NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                {
                                    NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                }
                                else
                                {
                                    NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
                                }
                            }
                            if (NormalLabelScalcomboBox3.Text == "无")
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                            else
                            {
                                // Under checkBox6 a non-blank label cell again yields the base
                                // NormalLabelScale and a blank one yields "0.0"; the cell's own
                                // value is not read.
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
                                HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                {
                                    HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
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
                                HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                {
                                    HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (HighlightLabelColorcomboBox11.Text == "无")
                            {
                                HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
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
                            // The shared style is reassigned on every row, so only the last
                            // assignment stays in IconSyle, and it is built from form defaults
                            // alone.
                            if (ShareIconCheckedBox.Checked)

                            {
                                if (isHightlightMode)
                                {
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor),
                                 NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(),
                                  ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor),
                                  HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor),
                                    NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(),
                                    ToHexColor(NormalLabelColorbutton8.BackColor),
                                    NormalLabelScale.Value.ToString());
                                }
                            }
                            else
                            {
                                if (isHightlightMode)
                                {
                                    if (!checkBoxXmlStyle.Checked)
                                    {
                                        // Per-row ids combine plackname with the row index, and
                                        // the placemark's yyfg was set to the first of these three
                                        // ids.
                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔")
                               + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) +
                               creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {
                                        // Style XML cells are de-duplicated by a substring test
                                        // against everything appended so far.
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
                                    // Only the normal style is added, and yyfg already holds its
                                    // id.
                                    IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }
                            }
                        }
                    }
                    // The placemark buffers follow the styles directly in the Document, with no
                    // Folder wrapping.
                    kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)
                    + "</name>" + IconSyle + kmldata + "</Document></kml>";
                    kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)
                  + "</name>" + IconSyle + kmldata2 + "</Document></kml>";
                    // As in the grouped branch, a missing or differently cased extension gets
                    // ".kml" appended.
                    if (Path.GetExtension(savefilename) != ".kml")
                    {
                        savefilename = savefilename + ".kml";
                    }
                    // The archive variant is written, zipped with pics into the .kmz, deleted, and
                    // replaced by the standalone variant at the same path.
                    File.WriteAllText(savefilename, kmldata);
                    pics.Add(savefilename);
                    ZipFile zipFile = new ZipFile();
                    IEnumerable<string> filenames = pics.OfType<string>();
                    zipFile.AddFiles(filenames, "files");
                    // Path.ChangeExtension swaps the extension only, so the .kmz lands in the same
                    // directory as the .kml.
                    zipFile.Save(Path.ChangeExtension(savefilename, ".kmz"));
                    File.Delete(savefilename);
                    File.WriteAllText(savefilename, kmldata2);
                    // Clearing pics keeps this run's files out of the next archive.
                    pics.Clear();
                    filenames = pics.OfType<string>();
                }
                // This re-enables the button only when the export finishes normally; the early
                // returns re-enable it themselves.
                button3.Enabled = true;


            }
        }
        #endregion
    }

}
