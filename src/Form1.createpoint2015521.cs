/*
 * Builds KML point placemarks from the rows of dataGridView1 and writes two files next to
 * savefilename: a .kmz archive holding one KML text plus the paths listed in pics, and a loose
 * .kml holding a second text. The form's combo boxes and checked lists are first copied into
 * fields. Then each row with coordinates adds a placemark to both texts and, in per-row style
 * mode, its own style entries to IconSyle. When a category column is chosen, each run of
 * consecutive rows with equal category values is wrapped in a Folder; otherwise the placemarks sit
 * directly in the document. The two texts differ only in the picture helper that feeds the
 * description: creatpointinnerpictureforkmz for the archive and creatpointinnerpicture for the
 * loose file.
 */
using System;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using NPOI.SS.UserModel;
using ImageGlass.ThumbBar;
using Ionic.Zip;
using Ionic;
using System.Diagnostics;
using Process = System.Diagnostics.Process;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// savefilename may come with or without the .kml extension, and the same base path also
        /// names the .kmz. Nothing is returned: the results are the two files on disk or, on bad
        /// input, a message box. The method reads form controls throughout, so it belongs on the UI
        /// thread.
        /// </summary>
        public void createpoint2015521(string savefilename)
        {
            // Convert.ToInt32 throws FormatException on non-numeric box text before any validation
            // message appears. TablehasLonStart is set here but not read again in this method.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // Both row loops start at index LonLatStartRow - 1, which is two below the typed
            // number. Typing 3 gives LonLatStartRow 2 and a first scanned row index of 1, while
            // any typed value below 2 gives a negative start index.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Longitude is checked before latitude, so only one message shows even if both are
            // unset. button3 is re-enabled so the user can try again, and no file is written on
            // this path.
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
            }
            else if (LatitudeColumncomboBox1.Text == "未选定")
            {
                // Latitude gets the same early exit, and neither exit touches any file or field
                // used for output.
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
            }
            else
            {
                // Each SelectedIndex is used below directly as a dataGridView1 column index, so
                // the item order of every combo box must match the grid's column order. A combo
                // box reading 未选定 is never read through its index, because each later use checks
                // its Text first.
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
                kindtag = comboBox1kindtag.SelectedIndex;
                // Every step below appends to description, kmldata, kmldata2 and IconSyle, so
                // these are emptied here to keep text from an earlier export out of this one.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                targetexcellist.Clear();
                description = "";
                yyfg = "";
                kmldata = "";
                kmldata2 = "";
                IconSyle = "";
                plackname = "";
                // The positions of checked items are stored as strings and parsed back with
                // Convert.ToInt32 where they are used, so checked item i is taken to mean grid
                // column i.
                for (int i = 0; i < IconNameColumns.Items.Count; i++)
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                // pointdescriptionarray is the only one of these lists read within this method; it
                // drives the description fragments built for each row.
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
                // targetexcellist is filled the same way but is not read in this method.
                for (int i = 0; i < targetexcelname.Items.Count; i++)
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }
                }

                // A chosen category column switches to grouped output: rows are scanned in grid
                // order and each run of consecutive rows sharing one category value becomes a
                // Folder named after that value. Grouping never looks back, so category values A,
                // A, B, A give three folders: A, B and then A again.
                if (comboBox1kindtag.Text != "未选定")
                {
                    // temp1, the name of the open folder, is seeded from grid row 1 regardless of
                    // the start row. If the first scanned row carries a different value, the
                    // mismatch branch at once closes a folder named after row 1's value with no
                    // placemarks in it.
                    temp1 = dataGridView1[kindtag, 1].Value.ToString();
                    // pointcolect2 collects the folders for the loose .kml, while the field
                    // pointcolect collects the folders for the archived text.
                    System.Text.StringBuilder pointcolect2 = new System.Text.StringBuilder();
                    // The loop stops one row short of RowCount, so the grid's last row is never
                    // read in this branch, whereas the ungrouped loop further down runs through
                    // RowCount - 1.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount-1; i++)
                    {
                        // The category cell is converted with ToString without a null check, so
                        // every scanned row needs a non-null category cell.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            // Only rows with a non-null longitude cell enter this block, and a
                            // null cell skips both the placemark and the style steps for that row.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                // A blank coordinate skips the placemark, but the style steps
                                // after this inner block still run. So in grouped mode a row with
                                // empty coordinates adds a style to IconSyle without a placemark
                                // that uses it.
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {

                                    // plackname is the visible placemark name from creatpointname,
                                    // and it also prefixes every per-row style id built below.
                                    plackname = creatpointname(i);
                                    // yyfg is the style id this placemark refers to, and it must
                                    // match an id created in the style section further down.
                                    // Highlight mode uses plackname + row index + 号塔, the id
                                    // handed to creatzdyiconfrom, and normal mode uses plackname +
                                    // row index + 号塔正常. For plackname A at row 5 in highlight mode
                                    // that is A5号塔, and the row index keeps ids unique when names
                                    // repeat.
                                    if (!IsShareIconMode)
                                    {
                                        if (isHightlightMode)
                                        {
                                            yyfg = plackname + i.ToString() + "号塔";
                                        }
                                        else
                                        {
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        // This choice follows IsShareIconMode, while the style
                                        // section decides by ShareIconCheckedBox.Checked. The two
                                        // must agree, or placemarks point at ABC while only
                                        // per-row ids are defined, or the reverse.
                                        yyfg = "ABC";
                                    }
                                    // Both texts get the same placemark opening; they part only at
                                    // the picture helper in the coordinate step.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    // Each checked description column adds one fragment of header
                                    // text, a colon and the cell text between hr tags: header
                                    // Height with cell 30 gives <hr>Height:30</hr>. Fragments
                                    // follow checked-list order, and a null header or cell value
                                    // would throw at ToString.
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    // advertisement is appended unless isreg is true and checkBox1
                                    // is checked; the nested ifs amount to that one condition.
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
                                    // The radio buttons are tested in a fixed order and the first
                                    // checked one picks the converter applied to both cells; with
                                    // none checked the cell text goes out unchanged. Longitude is
                                    // written before latitude, the order KML coordinates use, and
                                    // no altitude is added.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // The two lines differ only in the picture helper:
                                        // creatpointinnerpictureforkmz feeds kmldata, which ends
                                        // up in the .kmz, and creatpointinnerpicture feeds
                                        // kmldata2, the loose .kml.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rb_dfmne.Checked)
                                    {
                                        // PTKdmf2d handles each axis separately, and whatever
                                        // string it returns is inserted verbatim between yyyy and
                                        // qjzbsj.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rbDMSLikeDStyle.Checked)
                                    {
                                        // RTKdmf2d is applied the same way, once to the longitude
                                        // text and once to the latitude text.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        // The raw cell text is used as it is, so surrounding
                                        // spaces are kept; only the emptiness test above trims.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }
                                // description must be emptied before the next row appends to it.
                                // It sits outside the blank-coordinate check, so it also runs for
                                // rows that produced no placemark.
                                description = "";
                                // Each style attribute below resolves the same way. 未选定 in the
                                // combo box means the form's default control value; otherwise the
                                // row's cell is used if it is non-blank after trimming, else the
                                // default again. The results land in NormalIconColord and its
                                // sibling fields, which the per-row style call reads at the end of
                                // the row.
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    // ToHexColor converts the button's BackColor, so the colour
                                    // shown on that button is the default icon colour.
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 checked the cell text goes through
                                        // getColorFromLevelNumber; unchecked, the cell text itself
                                        // becomes the colour value.
                                        if (checkBox5.Checked)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }
                                        else
                                        { NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString(); }

                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }

                                }
                                // The icon scale column takes effect only when checkBox6 is
                                // checked; unchecked, every row gets the spinner value even though
                                // a column is chosen.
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
                                            // The scale grows linearly from the spinner base as
                                            // base + cell / numericUpDown8 * numericUpDown6, with
                                            // the division and multiplication done before the
                                            // addition. Base 1, cell 50, numericUpDown8 100 and
                                            // numericUpDown6 2 give 1 + 0.5 * 2 = 2. Decimal.Parse
                                            // throws on non-numeric cells, a numericUpDown8 value
                                            // of 0 throws DivideByZeroException, and ToString uses
                                            // the current culture.
                                            NormalIconScald = (NormalIconScale.Value + Decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString(); ;
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }

                                    }
                                    else
                                    {
                                        // With checkBox6 checked, a blank cell gives scale 0.0
                                        // instead of the spinner default, so that row's icon gets
                                        // zero size.
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        { NormalIconScald = NormalIconScale.Value.ToString(); }

                                    }

                                }
                                // The default icon path is the Tag of NormalIcon's background
                                // image, so that image and its Tag must both be set before export.
                                if (NormalIconHrefcomboBox5.Text == "未选定")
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
                                // The label colour cell text is taken verbatim; unlike the icon
                                // colour, it has no checkbox variant.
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

                                // The label scale column never supplies a number. With checkBox6
                                // checked, a non-blank cell keeps the spinner value and a blank
                                // one gives 0.0, so the column works as an on/off switch per row;
                                // unchecked, the column is ignored.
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
                                        NormalLabelScald = NormalLabelScale.Value.ToString();
                                    }
                                }
                                // The highlight attributes follow the plain rule with no checkbox
                                // variants: the cell text if non-blank, else the button or spinner
                                // default.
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
                                // The highlight icon scale cell is copied as text without parsing,
                                // unlike the computed normal icon scale.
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
                                // The default highlight icon path comes from the Tag of
                                // HiglightIcon's background image.
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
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
                                // Shared mode assigns IconSyle instead of appending, so after the
                                // loop it holds one definition with id ABC, rebuilt each row from
                                // form defaults only. The per-row values resolved above go unused
                                // in this mode.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        // Highlight mode passes both the normal and the highlight
                                        // defaults to creatpointarraystyle, while normal mode
                                        // passes only the normal set to creatzdyplacemarkstyle.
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
                                    HiglightLabelScal.Value.ToString()
                                    );
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC",
                                    ToHexColor(NormalIconColorButton8.BackColor),
                                    NormalIconScale.Value.ToString(),
                                    NormalIcon.BackgroundImage.Tag.ToString(),
                                    ToHexColor(NormalLabelColorbutton8.BackColor),
                                    NormalLabelScale.Value.ToString()
                                    );
                                    }

                                }
                                else
                                {
                                    // Per-row mode appends. In highlight mode each row adds three
                                    // pieces: creatzdyiconfrom with id name+index+号塔, the normal
                                    // style name+index+号塔正常, and the highlight style
                                    // name+index+号塔高亮. So 100 rows reaching this step add 300
                                    // pieces.
                                    if (isHightlightMode)
                                    {

                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常",
                                          NormalIconColord,
                                          NormalIconScald,
                                          NormalIconHrefd,
                                          NormalLabelColord,
                                          NormalLabelScald
                                          ) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮",
                                          HighlightIconColord,
                                          HighlightIconScaled,
                                          HighlightIconHrefd,
                                          HighlightLabelColord,
                                          HighlightLabelScaled
                                          );
                                    }
                                    else
                                    {
                                        // Normal mode adds only the 号塔正常 style, which is the id
                                        // yyfg chose for this mode.
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常",
                                          NormalIconColord,
                                          NormalIconScald,
                                          NormalIconHrefd,
                                          NormalLabelColord,
                                          NormalLabelScald
                                          );
                                    }

                                }
                            }
                        }
                        else
                        {
                            // A category change closes the current run: its placemarks are wrapped
                            // in a Folder named after the old value and appended to both builders.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";

                            // temp1 takes the new value and the per-folder strings are emptied;
                            // null concatenates as an empty string. i-- makes the loop revisit
                            // this same row, so it becomes the first placemark of the new folder
                            // instead of being skipped.
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            pointcolect2.Append(kmldata2);
                            kmldata = null;
                            kmldata2 = null;
                            i--;
                        }
                    }
                    // After the loop, the last open run is closed the same way; even if no row was
                    // scanned, one empty folder named temp1 is still emitted.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                    pointcolect.Append(kmldata);
                    pointcolect2.Append(kmldata2);

                    #region 生成KML并输出KML

                        // The document is built as the header, the document name, all style
                        // definitions, the folders and then the closing tags. kmlstartconname has
                        // to leave a name element open, since only the closing name tag is
                        // appended, and the name is the save path's file name without its
                        // extension.
                        kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + IconSyle + pointcolect2.ToString() + "</Document></kml>";
                        // The comparison is case-sensitive: x.kml stays as it is, while x.KML
                        // becomes x.KML.kml.
                        if (Path.GetExtension(savefilename) != ".kml")
                        {
                            savefilename = savefilename + ".kml";
                        }
                    
                        // The archive variant is written to the .kml path first because the zip is
                        // built from files on disk.
                        File.WriteAllText(savefilename, kmldata3);

                        // The just-written .kml joins whatever paths pics already holds.
                        pics.Add(savefilename);

                        // A new archive object is made for each export, and entries added to it
                        // are only queued until Save.
                        ZipFile w = new ZipFile();
                        // OfType<string> passes on only the string entries of pics, so any element
                        // of another type stays out of the archive.
                        var files = pics.OfType<string>();

                        // Every queued file is stored under a files folder inside the archive,
                        // keeping only its file name.
                        w.AddFiles(files, "files");


                        // Save reads the queued files' contents, so the .kml must still exist at
                        // this point; the archive lands beside it with a .kmz extension.
                        w.Save(Path.ChangeExtension(savefilename, ".kmz"));
                        // The archive variant is then removed and the loose variant written under
                        // the same name. The user ends with x.kmz, holding kmldata3 and the pics
                        // entries, and x.kml, holding kmldata2.
                        File.Delete(savefilename);
                        File.WriteAllText(savefilename, kmldata2);
                        // pics is emptied so that the next export starts without these paths.
                        pics.Clear();
                        files = pics.OfType<string>();

                    #endregion
                }
                else
                {
                    #region
                    // In ungrouped output the loop runs through the grid's last row and skips any
                    // row whose longitude or latitude cell is null or blank.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null && dataGridView1[LatitudeColumn, i].Value != null)
                        {
                            // Here the style steps sit inside the blank check, so a row without
                            // coordinates adds neither a placemark nor a style.
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                // This uses the same id scheme as the grouped branch: row 12 named
                                // B refers to B12号塔 in highlight mode, B12号塔正常 in normal mode and
                                // ABC in shared mode.
                                plackname = creatpointname(i);
                                if (!IsShareIconMode)
                                {
                                    if (isHightlightMode)
                                    {
                                        yyfg = plackname + i.ToString() + "号塔";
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
                                // The header comes from the grid's column header cell and the
                                // value from this row, in checked-list order.
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                }

                                // As before, only a run with isreg true and checkBox1 checked
                                // leaves out the advertisement.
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

                                // Each converter sees the raw text of one axis at a time, and the
                                // output pair is longitude, then latitude.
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
                                    // With no format radio checked, the cell text is written
                                    // unconverted, including any spaces around it.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                }
                                // Emptied per row, because the next row's fragments are appended
                                // to this field.
                                description = "";
                                // Style resolution repeats the grouped branch step for step. A
                                // change to one copy needs the same change in the other to keep
                                // the two output modes consistent.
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
                                        { NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString(); }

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
                                            // Another trace: base 0.5, cell 20, numericUpDown8 40
                                            // and numericUpDown6 1 give 0.5 + 20 / 40 * 1 = 1.
                                            NormalIconScald = (NormalIconScale.Value + Decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString(); ;
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }

                                    }
                                    else
                                    {
                                        // A blank cell with checkBox6 checked gives 0.0 here as
                                        // well, not the spinner value.
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        { NormalIconScald = NormalIconScale.Value.ToString(); }

                                    }

                                }
                                if (NormalIconHrefcomboBox5.Text == "未选定")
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

                                // As above, the label column only switches between the spinner
                                // value and 0.0, and only when checkBox6 is checked.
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
                                        NormalLabelScald = NormalLabelScale.Value.ToString();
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
                                // The shared definition is reassigned on every row, so only the
                                // last assignment survives, and it is built from form defaults
                                // alone.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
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
                                    HiglightLabelScal.Value.ToString()
                                    );
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC",
                                    ToHexColor(NormalIconColorButton8.BackColor),
                                    NormalIconScale.Value.ToString(),
                                    NormalIcon.BackgroundImage.Tag.ToString(),
                                    ToHexColor(NormalLabelColorbutton8.BackColor),
                                    NormalLabelScale.Value.ToString()
                                    );
                                    }

                                }
                                else
                                {
                                    // IconSyle grows by repeated string concatenation, with three
                                    // pieces per row in highlight mode and one in normal mode.
                                    if (isHightlightMode)
                                    {

                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常",
                                          NormalIconColord,
                                          NormalIconScald,
                                          NormalIconHrefd,
                                          NormalLabelColord,
                                          NormalLabelScald
                                          ) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮",
                                          HighlightIconColord,
                                          HighlightIconScaled,
                                          HighlightIconHrefd,
                                          HighlightLabelColord,
                                          HighlightLabelScaled
                                          );
                                    }
                                    else
                                    {
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常",
                                          NormalIconColord,
                                          NormalIconScald,
                                          NormalIconHrefd,
                                          NormalLabelColord,
                                          NormalLabelScald
                                          );
                                    }

                                }
                            }
                        }
                    }
                    // Setting the filter here does not affect this export; it only matters the
                    // next time saveFileDialog1 is shown.
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                        // The document name here comes from saveFileDialog1.FileName, not from
                        // savefilename as in the grouped branch. The placemarks follow the styles
                        // directly, with no folders.
                        kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                        kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata2 + "</Document></kml>";
                        // The extension check is case-sensitive here too: any path not ending in
                        // lowercase .kml gets .kml appended.
                        if (Path.GetExtension(savefilename) != ".kml")
                        {
                            savefilename = savefilename + ".kml";
                        }
                        // The archive variant goes to disk first, because the zip below reads its
                        // contents from the file.
                        File.WriteAllText(savefilename, kmldata);

                        pics.Add(savefilename);

                        ZipFile w = new ZipFile();
                        var files = pics.OfType<string>();

                        w.AddFiles(files, "files");


                        // The .kmz is saved beside the .kml; Save reads the queued files, so they
                        // must still exist.
                        w.Save(Path.ChangeExtension(savefilename, ".kmz"));

                        // The archive variant is deleted and the loose variant written in its
                        // place under the same .kml name.
                        File.Delete(savefilename);
                        File.WriteAllText(savefilename, kmldata2);
                        // pics is cleared so that later exports do not pack these paths again.
                        pics.Clear();
                        files = pics.OfType<string>();

                    #endregion
                }
            }

        }



    }
}
