/*
 * Turns rows of dataGridView1 into KML point placemarks and writes them to disk as a .kml file, a
 * .kmz archive, or both. Each builder reads column choices from the form's combo boxes and checked
 * list boxes, walks the grid from the chosen start row, and appends placemark text and style
 * blocks to shared string fields (kmldata, kmldata2, IconSyle, description). It then wraps that
 * text in the document header and footer. The pics list holds the paths zipped together with the
 * written .kml, after which the .kml is deleted. Because these fields live on the form, each
 * export overwrites the text left by the previous one.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Concurrent;
using System.Windows.Forms;
using System.Text;
using System.Data.OleDb;
using System.Data.SqlClient;
using ACCESS连接类;
using Ionic.Zip;
using ImageGlass;
using System.Drawing.Imaging;
using System.Media;



namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Produces only a .kmz. The KML body comes from createPointStyleAndData20151021 and is
        /// written to a .kml at savefilename. That file is zipped at the archive root together with
        /// every path in pics, and the .kml is then deleted. Zip errors are caught and shown rather
        /// than thrown.
        /// </summary>
        public void createpoint20151021(string savefilename)
        {
            pics.Clear();
            string pointstylsanddesdata;
            // The restriction notice is informational only; execution continues to the conversion
            // whether or not cantuse is set.
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }
            // pics was cleared just before this call, so any paths it holds at zip time, other
            // than the .kml added below, were added during createPointStyleAndData20151021.
            pointstylsanddesdata = createPointStyleAndData20151021();
            StringBuilder mya = new StringBuilder();
            // The appended literal closes a name element, so kmlstartconname must leave one open.
            // The name comes from saveFileDialog1.FileName rather than savefilename, so the two
            // can differ if the caller passes another path.
            mya.Append(kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>");
            mya.Append(pointstylsanddesdata);
            mya.Append(@"</Document></kml>");
            // The extension check is case-sensitive: "out" becomes "out.kml", and "out.KML"
            // becomes "out.KML.kml".
            if (System.IO.Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";

            }
            // WriteAllText replaces any existing file at that path.
            File.WriteAllText(savefilename, mya.ToString());
            // Adding the .kml to pics puts it into the archive alongside whatever attachments were
            // collected.
            pics.Add(savefilename);
            ZipFile mykmz = new ZipFile();
            // Duplicates are removed so each path is added to the archive once.
            pics = DedupStringList(pics);
            // OfType keeps only string elements, giving the IEnumerable<string> that AddFiles
            // takes.
            var mylist = pics.OfType<string>();
            try
            {
                // The empty directory argument places every file at the archive root, flattening
                // whatever folders the source paths came from.
                mykmz.AddFiles(mylist, "");
                // ChangeExtension swaps the extension in place, so "C:\out\a.kml" is saved as
                // "C:\out\a.kmz" in the same folder.
                mykmz.Save(System.IO.Path.ChangeExtension(savefilename, ".kmz"));
                // The .kml is deleted only after Save returns. If AddFiles or Save throws, the
                // catch shows the exception text and the .kml stays on disk.
                File.Delete(savefilename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            // pics is emptied whether or not zipping succeeded, so the next export starts with no
            // leftover attachments.
            pics.Clear();
            mylist = pics.OfType<string>();
        }




        /// <summary>
        /// Builds every placemark twice in one pass. kmldata takes its pictures from
        /// creatpointinnerpictureforkmz and goes into the archive. kmldata2 takes them from
        /// creatpointinnerpicture and is left as the loose .kml. For each mapped style column, a
        /// blank cell in a row falls back to the form's default control value.
        /// </summary>
        public void createpoint2015107(string savefilename)
        {
            // button3 stays disabled while the export runs. It is re-enabled on either validation
            // failure and at the end of a completed export.
            button3.Enabled = false;
            // Convert.ToInt32 throws FormatException on non-numeric text, before any shared field
            // is reset.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The loop below starts at LonLatStartRow - 1, which is two less than the number in
            // textBox6. For example, an entry of 3 gives LonLatStartRow 2 and a first grid row
            // index of 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // 未选定 is the placeholder entry for no column chosen. Both coordinate columns must be
            // picked before anything is reset or written.
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
            }
            else if (LatitudeColumncomboBox1.Text == "未选定")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
            }
            else
            {
                // Combo box item positions are used directly as grid column indices, so the combo
                // items must list the grid columns in the same order.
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
                // These lists and strings are fields shared with the other builders. Resetting
                // them here keeps text from an earlier export out of this one.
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
                // Each checked item's position is stored as a string and later parsed back with
                // Convert.ToInt32 as a column index, so the checked lists must also mirror the
                // grid's column order.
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

                for (int i = 0; i < targetexcelname.Items.Count; i++)
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }
                }


                // A row whose longitude cell value is null, such as an empty trailing row, is
                // skipped by the check below.
                for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {

                        // Both coordinates must be non-blank after trimming. A row that has only
                        // one of them gets no placemark and no style.
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            plackname = creatpointname(i);
                            // yyfg is the style reference written into the placemark. With name
                            // "A" at row index 5, highlight mode gives "A5号塔" and normal mode
                            // gives "A5号塔正常", matching the ids built for that row further down.
                            // Shared mode points every placemark at the single "ABC" style.
                            if (!IsShareIconMode)
                            {
                                if (isHightlightMode)
                                {
                                    yyfg = plackname + @i + @"号塔";
                                }
                                else
                                {
                                    yyfg = plackname + @i + @"号塔正常";
                                }
                            }
                            else
                            {
                                yyfg = "ABC";
                            }
                            // Both bodies get the same opening here; they differ only in the
                            // picture text added below.
                            kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                            kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;



                            // Each checked description column adds one header:value pair. For
                            // example, header "Height" with cell "30" adds "<hr>Height:30</hr>". A
                            // null header or cell value throws NullReferenceException.
                            for (int n = 0; n < pointdescriptionarray.Count; n++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[n])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[n]), i].Value.ToString() + "</hr>";
                            }
                            // The advertisement line is appended unless the copy is registered and
                            // checkBox1 is checked.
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



                            // The radio buttons pick how cell text becomes coordinates: dmf2d,
                            // PTKdmf2d, RTKdmf2d, or the raw text when none of them is checked. In
                            // every branch longitude is written before latitude, the order KML
                            // coordinates use.
                            if (rB_dmsStyle.Checked)
                            {
                                // The same conversion runs twice per coordinate, once for each
                                // body.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            }
                            else if (rb_dfmne.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                            }
                            else
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                            };




                            // description accumulates across the loop, so it must be cleared here
                            // or the next row would inherit this row's text.
                            description = "";

                            // Each of the ten style values below follows the same rule. 未选定 means
                            // use the form control's default. Otherwise the value is taken from
                            // this row's cell, falling back to the default when that cell is blank
                            // after trimming. A null cell value throws.
                            if (NormalIconColorcomboBox7.Text == "未选定")
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                {
                                    NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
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
                                    NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                }
                                else
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                            }
                            if (NormalIconHrefcomboBox5.Text == "未选定")
                            {
                                // The default href is the Tag of the icon control's background
                                // image, so that image must carry a non-null Tag.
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
                            if (NormalLabelScalcomboBox3.Text == "未选定")
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "")
                                {
                                    NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString();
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



                            // Style generation is keyed on ShareIconCheckedBox and
                            // HighlightModeCheckedBox, while yyfg above is keyed on
                            // IsShareIconMode and isHightlightMode. Placemark references only
                            // match the generated ids when these agree.
                            if (ShareIconCheckedBox.Checked)
                            {
                                if (HighlightModeCheckedBox.Checked)
                                {
                                    // Shared mode assigns rather than appends, so every qualifying
                                    // row rewrites the same single ABC style. That style is built
                                    // only from form defaults, and per-row cell values play no
                                    // part in it.
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                }
                            }
                            else
                            {
                                if (HighlightModeCheckedBox.Checked)
                                {
                                    // Per-row mode appends a creatzdyiconfrom entry plus a normal
                                    // and a highlight style. Their ids include the row index, so
                                    // rows with equal names still get distinct ids. For example,
                                    // name "A" at index 5 yields "A5号塔", "A5号塔正常" and "A5号塔高亮".
                                    IconSyle = IconSyle +
                                              creatzdyiconfrom(plackname + @i + @"号塔")
                                               + creatzdyplacemarkstyle(plackname + @i + @"号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + @i + @"号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                }
                                else
                                {

                                    IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + @i + @"号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }



                        }
                    }
                }
                // Styles go between the document name and the placemarks. If no row qualified,
                // IconSyle is still empty, so both documents hold only the header and footer.
                kmldata = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + @"</Document></kml>";
                kmldata2 = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata2 + @"</Document></kml>";
                // Same case-sensitive extension rule as createpoint20151021.
                if (System.IO.Path.GetExtension(savefilename) != ".kml")
                {
                    savefilename = savefilename + ".kml";

                }
                // The order matters. kmldata must be on disk under savefilename when the archive
                // is saved, and kmldata2 may only replace it afterwards.
                File.WriteAllText(savefilename, kmldata);
                pics.Add(savefilename);
                ZipFile mykmz = new ZipFile();
                // pics is not cleared or deduplicated before this point, so everything it holds
                // now is zipped.
                var captures2 = pics.OfType<string>();
                // Every file, the KML included, goes under a files folder inside the archive,
                // unlike the root placement used by createpoint20151021. There is no try/catch
                // here, so a zip failure propagates to the caller before the .kml is rewritten.
                mykmz.AddFiles(captures2, @"files");
                mykmz.Save(System.IO.Path.ChangeExtension(savefilename, ".kmz"));
                File.Delete(savefilename);
                // The loose .kml left on disk is the kmldata2 version, whose pictures come from
                // creatpointinnerpicture.
                File.WriteAllText(savefilename, kmldata2);
                // Clearing pics keeps these attachments out of the next export.
                pics.Clear();
                captures2 = pics.OfType<string>();
                button3.Enabled = true;
            }
        }

        /// <summary>
        /// Builds one body and writes only a .kml, without zipping or deleting anything. isok is
        /// false throughout and becomes true only after the write returns. Unlike
        /// createpoint2015107, it does not check that coordinate columns were chosen, and blank
        /// style cells are used as they are. When isconnectotherline is checked, it also records
        /// names and coordinates into lists for later use.
        /// </summary>
        public void createpoint(string savefilename)
        {
            isok = false;
            // The form title is set to the requested path before any .kml extension is added.
            this.Text = savefilename;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // As in createpoint2015107, the loop starts at LonLatStartRow - 1, two less than the
            // number in textBox6.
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
            // Resetting these shared lists and strings keeps the previous export's placemarks,
            // styles and descriptions out of this one.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";
            // Checked positions are stored as strings and parsed back to grid column indices
            // later, so each checked list must follow the grid's column order.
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

            for (int i = 0; i < targetexcelname.Items.Count; i++)
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    targetexcellist.Add(i.ToString());
                }
            }
            // With linking on, this file's name and the first data row's coordinates are appended
            // to firstxlsname, firstlon and firstlat. The method only appends to these lists, so
            // they grow across calls. That row is read without a null or blank check, so a null
            // cell there throws.
            if (isconnectotherline.Checked)
            {
                firstxlsname.Add(System.IO.Path.GetFileNameWithoutExtension(savefilename).Trim());
                firstlon.Add(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
                firstlat.Add(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
            }

            for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
            {
                // For each row with a non-blank target name, the raw longitude and latitude text
                // and the trimmed name are appended to startlon, startlat and xlsnametag. Each is
                // added at the same position, keeping the three lists parallel. This runs before
                // and apart from the placemark check, so a row with blank coordinates is still
                // recorded.
                if (isconnectotherline.Checked)
                {
                    // The selected position of targetexcelnamecomboBox1 is used as the grid column
                    // holding the target name.
                    if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value != null)
                    {

                        if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                        {
                            startlon.Add(dataGridView1[LongitudeColumn, i].Value.ToString());
                            startlat.Add(dataGridView1[LatitudeColumn, i].Value.ToString());
                            xlsnametag.Add(dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim());
                        }

                    }
                }
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {

                    // Both coordinates must be non-blank after trimming for a placemark to be
                    // written.
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        plackname = creatpointname(i);
                        // The row index is not part of the id here: name "A" gives "A号塔" or
                        // "A号塔正常". Rows sharing a name therefore share one id, and their style
                        // blocks are emitted again for each such row.
                        if (!IsShareIconMode)
                        {
                            if (isHightlightMode)
                            {
                                yyfg = plackname + @"号塔";
                            }
                            else
                            {
                                yyfg = plackname + @"号塔正常";
                            }
                        }
                        else
                        {
                            yyfg = "ABC";
                        }
                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                        kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;



                        // Same description rule as createpoint2015107: one <hr>header:value</hr>
                        // pair per checked column. The advertisement follows unless the copy is
                        // registered and checkBox1 is checked.
                        for (int n = 0; n < pointdescriptionarray.Count; n++)
                        {
                            description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[n])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[n]), i].Value.ToString() + "</hr>";
                        }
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



                        // Coordinate conversion is chosen as in createpoint2015107. Only kmldata,
                        // whose pictures come from creatpointinnerpictureforkmz, is written out at
                        // the end.
                        if (rB_dmsStyle.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else if (rb_dfmne.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                        }
                        else if (rbDMSLikeDStyle.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + @"," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                        }
                        else
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                        };




                        // Cleared so the next row's description starts empty.
                        description = "";

                        // When a column is mapped, the cell text is taken with no blank fallback,
                        // so an empty cell yields an empty style value. A null cell throws.
                        if (NormalIconColorcomboBox7.Text == "未选定")
                        {
                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                        }
                        else
                        {
                            NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                        }
                        if (NormalIconScalcomboBox6.Text == "未选定")
                        {
                            NormalIconScald = NormalIconScale.Value.ToString();
                        }
                        else
                        {
                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                        }
                        if (NormalIconHrefcomboBox5.Text == "未选定")
                        {
                            NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                        }
                        else
                        {
                            NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                        }
                        if (NormalLabelColorcomboBox1.Text == "未选定")
                        {
                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                        }
                        else
                        {
                            NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                        }
                        if (NormalLabelScalcomboBox3.Text == "未选定")
                        {
                            NormalLabelScald = NormalLabelScale.Value.ToString();
                        }
                        else
                        {
                            NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString();
                        }

                        if (HighlightIconColorcomboBox9.Text == "未选定")
                        {
                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                        }
                        else
                        {
                            HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                        }
                        if (HighlightIconScalecomboBox8.Text == "未选定")
                        {
                            HighlightIconScaled = HiglightIconScal.Value.ToString();
                        }
                        else
                        {
                            HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString();
                        }
                        if (HighlightIconHrefcomboBox4.Text == "未选定")
                        {
                            HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                        }
                        else
                        {
                            HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                        }
                        if (HighlightLabelColorcomboBox11.Text == "未选定")
                        {
                            HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                        }
                        else
                        {
                            HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                        }
                        if (HighlightLabelScalecomboBox10.Text == "未选定")
                        {
                            HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                        }
                        else
                        {
                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                        }



                        // Style choice here uses the same IsShareIconMode and isHightlightMode
                        // fields as yyfg, so placemark references and style ids stay consistent.
                        if (!IsShareIconMode)
                        {
                            if (isHightlightMode)
                            {
                                IconSyle = IconSyle +
                                          creatzdyiconfrom(plackname + @"号塔")
                                           + creatzdyplacemarkstyle(plackname + @"号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + @"号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                            }
                            else
                            {

                                IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + @"号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                            }
                        }



                    }
                }
                // The shared style is reassigned after every visited row, qualifying or not,
                // leaving one ABC block built from form defaults. If the loop runs no rows at all,
                // IconSyle stays empty.
                if (IsShareIconMode)
                {
                    if (isHightlightMode)
                    {
                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                    }
                    else
                    {
                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                    }
                }
            }
            // The document name again comes from saveFileDialog1.FileName, and the styles precede
            // the placemarks.
            kmldata = kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + @"</Document></kml>";

            // Case-sensitive extension check, as in the other builders.
            if (System.IO.Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";

            }
            // Replaces any existing file. Nothing is zipped here, so pics is neither read nor
            // cleared.
            File.WriteAllText(savefilename, kmldata);
            // Set only after the write returns, so a caller can read isok to tell whether the
            // whole export completed without an exception.
            isok = true;
        }
    }
}
