/*
 * Turns the rows loaded in dataGridView1 into KML placemarks, using column choices and style
 * defaults read from the form's controls, then writes a .kmz archive and a .kml file side by side.
 * The method first copies combo box indices into shared fields and collects the indices of checked
 * columns. It then walks the grid row by row, appending placemark text to two parallel strings and
 * style text to IconSyle. When a kind column is chosen, runs of rows with equal kind values are
 * wrapped in Folder elements; otherwise placemarks stay flat and the returned string holds styles
 * and placemarks without any document wrapper. Whatever paths pics holds are zipped under a files
 * folder together with the archive's KML, and pics is emptied afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 //excel转换至kml程序
    {
        #region 曾用于提取发往各地kml中共享的style标签
        /// <summary>
        /// Reads every setting from form controls, so it has to run on the UI thread; savefilename
        /// may get .kml appended before use, and what the returned string holds depends on which
        /// branch ran.
        /// </summary>
        public string createpoint2015627noxmlheader(string savefilename)
        {
            // When cantuse is false, only a message is shown and the conversion still goes on.
            if (cantuse == false)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }
            // button3 stays disabled until one of the two early returns, or the normal end of the
            // method, enables it again.
            button3.Enabled = false;
            // Non-numeric text in these boxes makes Convert.ToInt32 throw before any file is
            // written, and by then button3 has already been disabled.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // LonLatStartRow is one less than the number typed, and both row loops start one lower
            // again at LonLatStartRow - 1. For example, typing 3 gives LonLatStartRow 2 and a
            // first scanned grid row index of 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // 未选定 is the placeholder text these combo boxes show when no column is chosen;
            // throughout the method it selects the form's own control value instead of a grid
            // column.
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
                // With no longitude column chosen, the method returns an empty string without
                // touching any file.
                return "";
            }
            else if (LatitudeColumncomboBox1.Text == "未选定")
            {
                // button3 is enabled again before returning, so the user can fix the latitude
                // choice and retry.
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return "";
            }
            else
            {
                // /根据用户选择设置数据
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                // Each SelectedIndex is later used directly as a dataGridView1 column index, so
                // the items of these combo boxes have to line up with the grid's column order.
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
                kindtag = this.comboBox1kindtag.SelectedIndex;
                // The column lists are reset so a repeated run does not reuse the previous run's
                // column choices.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                targetexcellist.Clear();
                htmltablelist.Clear();
                // description, yyfg, kmldata, kmldata2, IconSyle and plackname are form fields
                // shared with other members, and they are rebuilt from empty on every call.
                description = "";
                yyfg = "";
                kmldata = "";
                kmldata2 = "";
                IconSyle = "";
                plackname = "";
                //得到点名
                for (int k = 0; k < IconNameColumns.Items.Count; k++)
                {
                    // Only checked positions are kept, stored as index strings and turned back
                    // into column indices with Convert.ToInt32 when they are used, so item k is
                    // read as grid column k.
                    if (IconNameColumns.GetItemChecked(k))
                    {
                        pointnamearray.Add(k.ToString());
                    }
                }
                //得到所有点内的文本信息
                for (int k = 0; k < IconInnerTextColumns.Items.Count; k++)
                {
                    if (IconInnerTextColumns.GetItemChecked(k))
                    {
                        pointdescriptionarray.Add(k.ToString());
                    }
                }
                //得到所有点内的要显示的图片所在的列
                for (int k = 0; k < IconInnerImageColumns.Items.Count; k++)
                {
                    if (IconInnerImageColumns.GetItemChecked(k))
                    {
                        pointpicturearray.Add(k.ToString());
                    }
                }
                //得到要向后拓展显示的html表信息
                for (int k = 0; k < checkedListBoxTable.Items.Count; k++)
                {
                    if (checkedListBoxTable.GetItemChecked(k))
                    {
                        // Each checked column here has its cell text passed to Excel2Html for
                        // every placemark.
                        htmltablelist.Add(k.ToString());
                    }
                }
                //得到当前表格中按照选定的文件进行生成要转换的excel文件列
                for (int k = 0; k < targetexcelname.Items.Count; k++)
                {
                    if (targetexcelname.GetItemChecked(k))
                    {
                        targetexcellist.Add(k.ToString());
                    }
                }
                // With a kind column chosen, rows are grouped into one Folder per run of equal
                // kind values; otherwise the else branch further down emits a flat list of
                // placemarks.
                if (comboBox1kindtag.Text != "未选定")
                {
                    // The first folder's name comes from grid row 1, not from the first scanned
                    // row. If the first scanned row holds a different kind, the mismatch path
                    // closes a Folder with no placemarks under row 1's name before the real first
                    // group starts.
                    temp1 = dataGridView1[kindtag, 1].Value.ToString();
                    // pointcolect2 gathers closed folders for the loose KML, while the archive's
                    // folders go into the pointcolect field.
                    string pointcolect2 = "";
                    // The upper bound RowCount - 1 leaves out the grid's last row, whereas the
                    // ungrouped loop below runs through RowCount.
                    for (int i = (LonLatStartRow - 1); i < (dataGridView1.RowCount - 1); i++)
                    {
                        // Rows are grouped only while they stay contiguous, so a kind value that
                        // reappears after another kind starts a second Folder with the same name.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            // Only the longitude cell is checked for null; a null latitude or
                            // chosen style cell in a scanned row makes ToString throw
                            // NullReferenceException.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                // Rows whose longitude or latitude text is blank after trimming
                                // get no placemark.
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // plackname is the placemark name for row i and also forms
                                    // part of the per-row style ids built further down.
                                    plackname = creatpointname(i);
                                    // yyfg is the style id the placemark refers to, and it has to
                                    // match an id written into IconSyle below. IsShareIconMode
                                    // decides it here, while the style block reads
                                    // ShareIconCheckedBox.Checked, so the two flags need to agree
                                    // for the reference to find its style.
                                    if (IsShareIconMode == false)
                                    {
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked == false)
                                            {
                                                // Example: if creatpointname returns P and i is 7,
                                                // the id is P7号塔, the same string later passed to
                                                // creatzdyiconfrom for this row; including i keeps
                                                // ids distinct when two rows share a name.
                                                yyfg = plackname + i.ToString() + "号塔";
                                            }
                                            else
                                            {
                                                // With the XML style option, the id is read as-is
                                                // from the column picked in comboBoxPairStyletag.
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                            }
                                        }
                                        else
                                        {
                                            // Without highlight mode, the placemark points at the
                                            // normal style alone, named with the 号塔正常 suffix that
                                            // creatzdyplacemarkstyle receives below.
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        // ABC is the id given to the single shared style built
                                        // through cr further down.
                                        yyfg = "ABC";
                                    }
                                    // kmldata and kmldata2 receive the same fragments for each row
                                    // and differ only in picture markup: kmldata, which goes into
                                    // the archive, uses creatpointinnerpictureforkmz, and
                                    // kmldata2, the loose file, uses creatpointinnerpicture.
                                    kmldata += conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                    for (int k = 0; k < pointdescriptionarray.Count; k++)
                                    {
                                        // Each checked text column adds its header and this row's
                                        // value. For example, header Height and value 30 give
                                        // <hr>Height:30</hr>. A null header or cell makes ToString
                                        // throw.
                                        description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int k = 0; k < htmltablelist.Count; k++)
                                    {
                                        // Each checked table column passes the row's cell text to
                                        // Excel2Html and appends whatever markup it returns.
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[k]), i].Value.ToString());
                                    }

                                    // advertisement is appended unless the copy is registered
                                    // (isreg) and checkBox1 is checked; both conditions must hold
                                    // for it to be left out.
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
                                    // The coordinate converter is chosen by the radio buttons in
                                    // the order dmf2d, PTKdmf2d, RTKdmf2d, and the cell text is
                                    // used unchanged when none of them is checked. Longitude is
                                    // written before latitude, which is the order KML coordinates
                                    // use.
                                    if (this.rB_dmsStyle.Checked == true)
                                    {
                                        // Both strings join cadathead, picture markup,
                                        // description, cadatend, yyfg, yyyy, the coordinate pair
                                        // and qjzbsj in this order. Any change to one line has to
                                        // be repeated in its partner line, in the other
                                        // radio-button cases and in the ungrouped branch.
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (this.rb_dfmne.Checked == true)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (this.rbDMSLikeDStyle.Checked == true)
                                    {
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        // Here the raw cell text goes into the coordinate pair, so
                                        // it has to be in a form KML already accepts, such as
                                        // decimal degrees.
                                        kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + (dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + (dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + (dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + (dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    // description is emptied so the next placemark starts without
                                    // this row's text.
                                    description = "";
                                }
                                // Each style attribute below follows one rule. If its combo box
                                // shows 未选定, the form's control value is used. Otherwise the row's
                                // cell is used when it is not blank, and the control value is the
                                // fallback for a blank cell.
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = this.ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox5.Checked == true)
                                        {
                                            // With checkBox5 checked, the cell holds a level
                                            // number that getColorFromLevelNumber maps to a
                                            // colour, rather than a colour written out.
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }
                                        else
                                        {
                                            // Without checkBox5, the cell text is passed on as the
                                            // colour unchanged.
                                            NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        NormalIconColord = this.ToHexColor(NormalIconColorButton8.BackColor);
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
                                            // Scaled mode uses decimal arithmetic: NormalIconScale
                                            // + cell / numericUpDown8 * numericUpDown6, with
                                            // division and multiplication done first. Example:
                                            // base 1, cell 50, numericUpDown8 100 and
                                            // numericUpDown6 2 give 1 + 0.5 * 2 = 2. A non-numeric
                                            // cell makes decimal.Parse throw, and numericUpDown8
                                            // at 0 throws DivideByZeroException.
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
                                            // In scaled mode a blank cell gives scale 0.0 instead
                                            // of the form default, so such rows get a zero-sized
                                            // icon.
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }
                                    }
                                }
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The icon path is the Tag of the preview control's
                                    // BackgroundImage; a null image or Tag makes this line throw.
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
                                    // ToHexColor turns the button's BackColor into the colour text
                                    // placed in the style.
                                    NormalLabelColord = this.ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = this.ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                }
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // With checkBox6 checked, the label cell acts only as a
                                    // switch: a non-blank cell gives the form's label scale and a
                                    // blank one gives 0.0, and the cell's numeric value is never
                                    // read.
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
                                        // Without checkBox6, the trimmed cell text becomes the
                                        // label scale, falling back to the form value when the
                                        // cell is blank.
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }
                                }
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    // The highlight attributes use the same 未选定, then cell, then
                                    // fallback rule, without the level-number or scaling options.
                                    HighlightIconColord = this.ToHexColor(HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = this.ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                {
                                    HighlightIconScaled = this.HiglightIconScal.Value.ToString();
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
                                    HighlightLabelColord = this.ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = this.ToHexColor(HiglightLabelColorbutton.BackColor);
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
                                //填充style数据
                                if (ShareIconCheckedBox.Checked)
                                {
                                    // With shared icons, one style with the id ABC, built through
                                    // cr from the form's controls, serves every placemark; the
                                    // per-row values resolved above do not go into it.
                                    if (isHightlightMode)
                                    {
                                        // IconSyle is assigned, not appended, so rebuilding it on
                                        // every row still leaves exactly one shared style;
                                        // creatpointarraystyle takes both the normal and the
                                        // highlight settings.
                                        IconSyle = cr.creatpointarraystyle("ABC", this.ToHexColor(NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HiglightIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    // Per-row mode appends styles named after plackname and i,
                                    // matching the yyfg id chosen earlier for the same row.
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            // Three entries are appended per row: creatzdyiconfrom
                                            // for the P7号塔-style id, then the normal (号塔正常) and
                                            // highlight (号塔高亮) styles built from the values
                                            // resolved above.
                                            IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald)
                                        + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // These three cells hold ready-made style markup, and
                                            // each is appended only when IconSyle does not already
                                            // contain that text. Contains is a substring test, so
                                            // a cell whose text appears anywhere inside earlier
                                            // markup is skipped as well.
                                            if (IconSyle.Contains(dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString()) == false)
                                            {
                                                IconSyle += dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            }
                                            if (IconSyle.Contains(dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()) == false)
                                            {
                                                IconSyle += dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                            }
                                            if (IconSyle.Contains(dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()) == false)
                                            {
                                                IconSyle += dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Without highlight mode, only the normal style is added,
                                        // under the 号塔正常 id the placemark refers to.
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The kind has changed, so the finished group's placemarks are wrapped
                            // in a Folder named after temp1 and moved out of kmldata and kmldata2
                            // before the new group starts.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            pointcolect2 += "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                            // temp1 now holds the new group's kind, which later rows are compared
                            // against.
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            // Setting the accumulators to null does not affect the next +=,
                            // because C# string concatenation treats null as an empty string.
                            kmldata = null;
                            kmldata2 = null;
                            // i-- makes the loop visit this row again; now that temp1 equals its
                            // kind, it is handled as the first row of the new group instead of
                            // being dropped. Trace: for kinds A, A, B, at B the A folder closes,
                            // temp1 becomes B, and the B row is processed on the repeat pass.
                            i--;
                        }
                    }
                    // The loop never sees a change after the last group, so that group's Folder is
                    // closed here. With no scanned rows, this still produces one empty Folder
                    // named after row 1's kind.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    pointcolect2 += "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                    // The archive document and the loose document share kmlstartconname, the name
                    // element and IconSyle. The document name comes from saveFileDialog1.FileName,
                    // not from the savefilename argument.
                    kmldata3 = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    kmldata2 = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect2 + "</Document></kml>";
                    // The comparison is case-sensitive, so a name ending in .KML gets .kml
                    // appended as well.
                    if (System.IO.Path.GetExtension(savefilename) != ".kml")
                    {
                        savefilename += ".kml";
                    }
                    // The archive version (kmldata3) is first written to the target path so that
                    // it can be zipped.
                    File.WriteAllText(savefilename, kmldata3);
                    // Adding the KML to pics puts it into the archive together with whatever
                    // picture paths pics already holds.
                    pics.Add(savefilename);
                    ZipFile kmzfile = new ZipFile();
                    // OfType<string>() keeps only the string entries of pics as the archive's file
                    // list.
                    var stringpicstr = (IEnumerable<string>)pics.OfType<string>();
                    // DotNetZip's AddFiles places every listed file under the files folder inside
                    // the archive, replacing each file's own directory path.
                    kmzfile.AddFiles(stringpicstr, "files");//向第二个参数所在路径下添加一系列的文件
                    // The archive takes the KML's base name with a .kmz extension, in the same
                    // directory.
                    kmzfile.Save(System.IO.Path.ChangeExtension(savefilename, ".kmz"));
                    // The temporary archive KML is removed and replaced by the loose version at
                    // the same path, leaving a .kml and a .kmz side by side.
                    File.Delete(savefilename);
                    // File.WriteAllText overwrites whatever is at this path, creating the file if
                    // needed.
                    File.WriteAllText(savefilename, kmldata2);
                    // pics is emptied so the next conversion does not add this run's files again.
                    pics.Clear();
                    stringpicstr = (IEnumerable<string>)pics.OfType<string>();
                }//没有分组字段
                else
                {
                    // Flat mode has no Folder wrapping, and the loop runs through the last grid
                    // row, one row further than the grouped loop.
                    for (int i = (LonLatStartRow - 1); i < (dataGridView1.RowCount); i++)
                    {
                        // As in the grouped branch, a null longitude cell skips the row, and the
                        // latitude, style and text cells of scanned rows are assumed non-null.
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            // Blank coordinate text skips the row, and in this branch the style
                            // attributes below are resolved only for rows that produce a
                            // placemark.
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                plackname = creatpointname(i);
                                // The style id is chosen as in the grouped branch and has to match
                                // the ids appended to IconSyle below.
                                if (IsShareIconMode == false)
                                {
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            yyfg = plackname + i.ToString() + "号塔";
                                        }
                                        else
                                        {
                                            yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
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
                                // The placemark text is built as in the grouped branch, with
                                // kmldata taking the archive picture markup and kmldata2 the
                                // loose-file markup.
                                kmldata += conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 += conplacemarkname + plackname + condescriptiontxt;
                                for (int k = 0; k < pointdescriptionarray.Count; k++)
                                {
                                    description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                                }
                                for (int k = 0; k < htmltablelist.Count; k++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[k]), i].Value.ToString());
                                }

                                // advertisement is left out only when the copy is registered and
                                // checkBox1 is checked.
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
                                // Same converter choice and longitude-then-latitude order as the
                                // grouped branch; keep the two branches in step when changing
                                // either one.
                                if (rB_dmsStyle.Checked == true)
                                {
                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (rb_dfmne.Checked == true)
                                {
                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (this.rbDMSLikeDStyle.Checked == true)
                                {
                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else
                                {
                                    kmldata += cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + (dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + (dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 += cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + (dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + (dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                // Clearing description before the style block keeps this row's
                                // text out of the next placemark.
                                description = "";
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = this.ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox5.Checked == true)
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
                                        NormalIconColord = this.ToHexColor(NormalIconColorButton8.BackColor);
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
                                            // Same scaled formula as the grouped branch,
                                            // NormalIconScale + cell / numericUpDown8 *
                                            // numericUpDown6, with the same exceptions for
                                            // non-numeric cells and a zero numericUpDown8.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            // The cell text is trimmed before being used as the
                                            // icon scale.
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
                                    NormalLabelColord = this.ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = this.ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                }
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // With checkBox6 checked, a non-blank label cell yields the
                                    // form's label scale and a blank one yields 0.0.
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
                                // The highlight attributes below resolve the same way as in the
                                // grouped branch.
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    HighlightIconColord = this.ToHexColor(HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = this.ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                {
                                    HighlightIconScaled = this.HiglightIconScal.Value.ToString();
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
                                    HighlightLabelColord = this.ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = this.ToHexColor(HiglightLabelColorbutton.BackColor);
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
                                //填充style数据
                                if (ShareIconCheckedBox.Checked)
                                {
                                    // One shared ABC style, rebuilt and reassigned on every row,
                                    // so IconSyle ends with a single copy.
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", this.ToHexColor(NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HiglightIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            // Appends the pair style and its normal and highlight
                                            // styles for this row, named with plackname and i to
                                            // match yyfg.
                                            IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald)
                                                  + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else//默认用key选择的pair标记已经包含了normal，high对，当然二者选一即可，值就是一个。
                                        {
                                            //加入对1Source，2Source1这种的保重，用contain加限制的方法
                                            if (IconSyle.Contains(dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString()) == false)
                                            {
                                                // An empty cell is never appended, because
                                                // IconSyle.Contains("") is true for any string.
                                                IconSyle += dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            }
                                            if (IconSyle.Contains(dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()) == false)
                                            {
                                                IconSyle += dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                            }
                                            if (IconSyle.Contains(dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()) == false)
                                            {
                                                IconSyle += dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Only the normal style is appended when highlight mode is
                                        // off.
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                    }

                    // The flat-mode result is the collected style markup followed by the
                    // placemarks, with no XML declaration, Document or kml element around it; this
                    // fragment is also what goes into the archive below.
                    kmldata = IconSyle + kmldata;
                    // The loose file starts with kmlstartconnameNoXmlHeader, the file name and
                    // IconSyle, and ends with </Document>; no closing kml tag is added here.
                    kmldata2 = kmlstartconnameNoXmlHeader + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata2 + "</Document>";
                    if (System.IO.Path.GetExtension(savefilename) != ".kml")
                    {
                        savefilename += ".kml";
                    }
                    // The archive's KML written here holds the bare fragment from kmldata rather
                    // than a full document.
                    File.WriteAllText(savefilename, kmldata);
                    pics.Add(savefilename);
                    // The archive is built from pics plus this KML and saved beside it with a .kmz
                    // extension, after which the loose version replaces the temporary file.
                    ZipFile kmzfile = new ZipFile();
                    var stringpicstr = (IEnumerable<string>)pics.OfType<string>();
                    kmzfile.AddFiles(stringpicstr, "files");//向第二个参数所在路径下添加一系列的文件
                    kmzfile.Save(System.IO.Path.ChangeExtension(savefilename, ".kmz"));
                    File.Delete(savefilename);
                    File.WriteAllText(savefilename, kmldata2);
                    pics.Clear();
                    stringpicstr = (IEnumerable<string>)pics.OfType<string>();
                }
                // Reached after either branch has written its files; an exception earlier in the
                // method leaves button3 disabled.
                button3.Enabled = true;
                // In grouped mode kmldata holds only the last group's Folder string, assigned
                // after the loop. In flat mode it holds the styles-plus-placemarks fragment, and
                // the early returns give an empty string.
                return kmldata;
            }
        }

        #endregion
    }
}
