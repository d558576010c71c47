/*
 * Turns the rows of dataGridView1 into KML placemarks that each place a 3D model, and provides a
 * few latitude/longitude helpers. Both CreatModelButton_Click overloads follow the same path: read
 * the settings from the form controls into shared fields, then build one placemark per usable row
 * with km.creat3dplacemark and collect the model and texture files in modelist. Next they write a
 * temporary .kml, zip it together with those files into a .kmz beside it, and delete the .kml. The
 * two CreatModelStyleAndData2015105 overloads build the same placemark text but return it, and
 * they put the referenced files in the shared pics list for the caller to package. Every entry
 * point first resets the shared string and list fields, so a run never carries over the previous
 * run's placemarks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1
    {

        /// <summary>
        /// Button handler that asks the user for a .kml path and writes a .kmz holding the model
        /// placemarks, the referenced model files and the optional default textures.
        /// </summary>
        public void CreatModelButton_Click(object sender, EventArgs e)
        {//模型转KMZ
           // When cantuse is set, the user gets a message box and nothing else runs, so no field
           // is changed and the button stays enabled.
           if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }

            // The button stays disabled while the grid is read and the archive is written. It is
            // enabled again at the end whether the save dialog was accepted or cancelled.
            CreatModelButton.Enabled = false;

            // Convert.ToInt32 throws FormatException when either text box holds text that is not a
            // whole number, including an empty box.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // textBox6 holds a 1-based row number. Here it is made 0-based, and the row loop below
            // subtracts one more. For example, entering 3 gives LonLatStartRow 2, and the loop
            // starts at grid index 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;

            // Column positions are combo box indices, so the combo items must be in the same order
            // as the grid columns. An index of -1 (nothing selected) would make the cell lookups
            // below fail.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;




            // The icon, label and line style indices are copied into shared fields here, but this
            // method never reads them again. Other code in the class may use them.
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
            // This is the grid column that holds each row's heading value. It is used only when
            // the heading combo's text is not "未选定".
            modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;


            // Every shared buffer is cleared first, so placemarks and file paths from an earlier
            // run cannot leak into this KMZ.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";
            modelist.Clear();
            modelcollection = "";

            // An empty shared-model path falls back to model/SUPreview2.dae under the application
            // folder. Later steps rely on this path, for example to locate the default textures.
            if (ShareModePathtextBox2.Text == "")
            {
                ShareModePathtextBox2.Text = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "model" + System.IO.Path.DirectorySeparatorChar + "SUPreview2.dae";
            }

            // Each checked item's index is stored as a string. The lists are presumably column
            // numbers for names, descriptions and pictures, and creatpointname reads them when it
            // names each placemark.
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


            // Rows are scanned from the chosen start row to the end of the grid. A start index
            // below zero (textBox6 set to 1 or less) would make the first cell lookup throw.
            for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
            {
                // Rows whose longitude cell is null or only whitespace are skipped. This is how
                // blank or trailing rows are left out.
                if (dataGridView1[LongitudeColumn, k].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, k].Value.ToString().Trim() != "")
                    {
                        // A row whose model cell reads "未选定" gets no placemark, even when it has
                        // coordinates.
                        if (dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString() != "未选定")
                        {
                            // In shared mode every placemark points at the same model file. Its
                            // full path enters modelist only once, and the placemark refers to the
                            // bare file name.
                            if (isShare3dModel)
                            {

                                modelforldertemp = System.IO.Path.GetFileName(ShareModePathtextBox2.Text);
                                // The Contains check keeps the shared model path in the archive
                                // list only once, however many rows use it. A blank path is never
                                // added.
                                if (!modelist.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                {
                                    modelist.Add(ShareModePathtextBox2.Text);
                                }
                            }
                            else
                            {
                                // In per-row mode the model path is the source folder plus the
                                // cell text. For example, a folder of D:\m and a cell of a.dae
                                // give D:\m\a.dae.
                                modelforldertemp = ModelSourceFoldertextBox2.Text + System.IO.Path.DirectorySeparatorChar + dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString();
                                // Paths are added once each, so rows that share a model file add
                                // it to the archive only once. A blank cell still yields a
                                // placemark but adds no file.
                                if (!modelist.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString().Trim() != "")
                                {
                                    modelist.Add(modelforldertemp);

                                }


                                // Only the file name is kept for the placemark. Zipping with an
                                // empty archive folder puts every file at the KMZ root, where this
                                // bare name resolves.
                                modelforldertemp = System.IO.Path.GetFileName(modelforldertemp);

                            }

                            // The placemark name comes from creatpointname for this row, and the
                            // literal suffix 模型 is added when the placemark is created.
                            plackname = creatpointname(k);

                            // The combo's displayed text is checked, not its index. When no
                            // heading column is chosen, or the row's heading cell is empty, the
                            // heading falls back to "0".
                            if (modelHeadingcomboBox2.Text != "未选定")
                            {
                                if (dataGridView1[modelHeadingIndex, k].Value.ToString() != "")
                                {
                                    modelHeadingText = dataGridView1[modelHeadingIndex, k].Value.ToString();
                                }
                                else
                                {
                                    modelHeadingText = "0";
                                }
                            }
                            else
                            {
                                modelHeadingText = "0";
                            }
                            // The coordinate format buttons are checked in order and the first
                            // checked one wins. The degree-minute-second style goes through dmf2d
                            // and the dfmne style through PTKdmf2d. Otherwise the cell text is
                            // passed through unchanged as decimal degrees.
                            if (rB_dmsStyle.Checked)
                            {
                                // The coordinate string is longitude first, then latitude, joined
                                // by a comma. This is the same order as KML coordinates.
                                modellatlon = dmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, k].Value.ToString());
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                            }
                            else if (rb_dfmne.Checked)
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, k].Value.ToString()), modelHeadingText);
                            }
                            else
                            {
                                // Plain cell text is used as is, so the values must already be
                                // decimal degrees in a form the KML reader accepts.
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, k].Value.ToString() + "," + dataGridView1[LatitudeColumn, k].Value.ToString(), modelHeadingText);
                            }
                        }


                    }
                }



            }


            // Choosing Cancel skips all file output. The placemarks built above are then discarded
            // at the next run's reset.
            saveFileDialog1.Filter = @"KML文件|*.kml";
            if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string savepath = saveFileDialog1.FileName;
                // The extension test is case-sensitive. For example, a name ending in .KML becomes
                // .KML.kml.
                if (System.IO.Path.GetExtension(savepath) != @".kml")
                    savepath += @".kml";
                // The document name is the chosen file name without its extension, followed by a
                // literal closing name tag. For the result to be well-formed, km.modekmlhead has
                // to end inside an open name element.
                string colle = km.modekmlhead + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + modelcollection + km.modekmlend;

                // The KML is written as UTF-8 so that Chinese placemark names survive.
                File.WriteAllText(savepath, colle, System.Text.Encoding.UTF8);
                // The KML file is added to the archive list last, after every model path, so it is
                // zipped with them.
                modelist.Add(savepath);
                // The default textures texture0.png to texture4.png are expected next to the
                // shared model file. They are added without an existence check, whichever model
                // mode is active.
                if (chkboxModelDefault.Checked)
                {
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture0.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture1.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture2.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture3.png"));
                    modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture4.png"));
                }
                else
                {

                }

                // The archive uses UTF-8 for entry names so that non-ASCII file names are kept.
                Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.UTF8);
                IEnumerable<string> namelist = modelist.OfType<string>();
                // An empty archive path puts all files flat at the KMZ root, even files that came
                // from different folders.
                zip.AddFiles(namelist, "");
                // The .kmz is written next to the .kml with the same base name. For example,
                // site.kml gives site.kmz.
                zip.Save(Path.ChangeExtension(savepath, ".kmz"));

                // The temporary .kml is deleted only after the archive has been saved, so its copy
                // inside the KMZ is the only one left.
                File.Delete(savepath);
                modelist.Clear();
                namelist = modelist.OfType<string>();


            }

            CreatModelButton.Enabled = true;

        }
        /// <summary>
        /// //3dmodel2015年10月05日
        /// </summary>
        /// <param name="toweroffsetx"></param>
        /// <param name="toweroffsety"></param>
        /// <returns></returns>
        public string CreatModelStyleAndData2015105(double toweroffsetx,double toweroffsety)
        {//模型转KMZ
            // Builds the model placemarks without writing a file. It returns their concatenated
            // text, or null with a message when cantuse is set. Referenced model and texture paths
            // go into pics, which this method never clears, so the caller decides when that list
            // starts empty. In decimal-degree mode the offsets are subtracted from each point.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
             return null;
            }
            else
            {
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                // This uses the same 1-based to 0-based start-row conversion as the button
                // handler. The loop below begins at LonLatStartRow - 1.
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
                modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;


                // Only the placemark buffers and modelist are reset. pics is not reset, so
                // repeated calls keep adding to it.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                description = "";
                yyfg = "";
                kmldata = "";
                IconSyle = "";
                plackname = "";
                modelist.Clear();
                modelcollection = "";

                // An empty shared-model path is given the same default as in the button handler:
                // model/SUPreview2.dae under the application folder.
                if (ShareModePathtextBox2.Text == "")
                {
                    ShareModePathtextBox2.Text = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "model" + System.IO.Path.DirectorySeparatorChar + "SUPreview2.dae";
                }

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




                // Unlike the button handler, this loop does not check the model column for "未选定".
                // Every row with a non-blank longitude yields a placemark.
                for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
                {
                    if (dataGridView1[LongitudeColumn, k].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, k].Value.ToString().Trim() != "")
                        {
                            if (isShare3dModel)
                            {

                                modelforldertemp = System.IO.Path.GetFileName(ShareModePathtextBox2.Text);
                                // The shared model path is added to pics once. That list holds the
                                // files a caller is expected to package with the returned KML
                                // text.
                                if (!pics.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                {
                                    pics.Add(ShareModePathtextBox2.Text);
                                }
                            }
                            else
                            {
                                modelforldertemp = ModelSourceFoldertextBox2.Text + System.IO.Path.DirectorySeparatorChar + dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString();
                                // In per-row mode each distinct model path is added once. A blank
                                // model cell adds no file but still produces a placemark.
                                if (!pics.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString().Trim() != "")
                                {
                                    pics.Add(modelforldertemp);

                                }


                                modelforldertemp = System.IO.Path.GetFileName(modelforldertemp);

                            }

                            // Placemark naming and the heading fallback to "0" below work the same
                            // way as in the button handler.
                            plackname = creatpointname(k);

                            if (modelHeadingcomboBox2.Text != "未选定")
                            {
                                if (dataGridView1[modelHeadingIndex, k].Value.ToString() != "")
                                {
                                    modelHeadingText = dataGridView1[modelHeadingIndex, k].Value.ToString();
                                }
                                else
                                {
                                    modelHeadingText = "0";
                                }
                            }
                            else
                            {
                                modelHeadingText = "0";
                            }
                            if (rB_dmsStyle.Checked)
                            {
                                modellatlon = dmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, k].Value.ToString());
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                            }
                            else if (rb_dfmne.Checked)
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, k].Value.ToString()), modelHeadingText);
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, RTKdmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, k].Value.ToString()), modelHeadingText);
                            }
                            else
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, (Convert.ToDouble(dataGridView1[LongitudeColumn, k].Value) - toweroffsetx).ToString() + "," + (Convert.ToDouble(dataGridView1[LatitudeColumn, k].Value) - toweroffsety).ToString(), modelHeadingText);
                            }
                        }


                    }



                }

                // When the default-model box is checked, the five default textures from the shared
                // model's folder go into pics without an existence check.
                if (chkboxModelDefault.Checked)
                {
                    savepathsplit = ShareModePathtextBox2.Text.Split('\\');
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture0.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture1.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture2.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture3.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture4.png"));
                }
                else
                {

                }


                // The result is only the placemark elements. Wrapping them in the KML header and
                // footer is left to the caller.
                return modelcollection;


            }

        }
        /// <summary>
        /// //模型转KMZ
        /// </summary>
        /// <returns></returns>
        public string CreatModelStyleAndData2015105()
        {//模型转KMZ
            // This is the same as the offset overload, but decimal-degree cells are passed through
            // as text with no offset. It also returns null with a message when cantuse is set.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return null;
            }
            else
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
                modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;


                // As in the other overload, pics is left alone, so paths added by earlier calls
                // remain in it.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                description = "";
                yyfg = "";
                kmldata = "";
                IconSyle = "";
                plackname = "";
                modelist.Clear();
                modelcollection = "";

                if (ShareModePathtextBox2.Text == "")
                {
                    ShareModePathtextBox2.Text = Application.StartupPath + System.IO.Path.DirectorySeparatorChar + "model" + System.IO.Path.DirectorySeparatorChar + "SUPreview2.dae";
                }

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




                // Every row with a non-blank longitude produces a placemark. There is no "未选定"
                // check on the model column.
                for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
                {
                    if (dataGridView1[LongitudeColumn, k].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, k].Value.ToString().Trim() != "")
                        {
                            if (isShare3dModel)
                            {

                                modelforldertemp = System.IO.Path.GetFileName(ShareModePathtextBox2.Text);
                                // Model paths are collected once each into pics, not modelist, for
                                // the caller to package.
                                if (!pics.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                {
                                    pics.Add(ShareModePathtextBox2.Text);
                                }
                            }
                            else
                            {
                                modelforldertemp = ModelSourceFoldertextBox2.Text + System.IO.Path.DirectorySeparatorChar + dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString();
                                if (!pics.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString().Trim() != "")
                                {
                                    pics.Add(modelforldertemp);

                                }


                                modelforldertemp = System.IO.Path.GetFileName(modelforldertemp);

                            }

                            plackname = creatpointname(k);

                            if (modelHeadingcomboBox2.Text != "未选定")
                            {
                                if (dataGridView1[modelHeadingIndex, k].Value.ToString() != "")
                                {
                                    modelHeadingText = dataGridView1[modelHeadingIndex, k].Value.ToString();
                                }
                                else
                                {
                                    modelHeadingText = "0";
                                }
                            }
                            else
                            {
                                modelHeadingText = "0";
                            }
                            // The coordinate format order is the same as in the offset overload:
                            // dmf2d, then PTKdmf2d, then RTKdmf2d, then raw text.
                            if (rB_dmsStyle.Checked)
                            {
                                modellatlon = dmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, k].Value.ToString());
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                            }
                            else if (rb_dfmne.Checked)
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, k].Value.ToString()), modelHeadingText);
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, RTKdmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, k].Value.ToString()), modelHeadingText);
                            }
                            else
                            {
                                // The raw cell text is joined as longitude,latitude without
                                // parsing, so cell formatting reaches the KML unchanged.
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, k].Value.ToString() + "," + dataGridView1[LatitudeColumn, k].Value.ToString(), modelHeadingText);
                            }
                        }


                    }



                }

                // The five default textures from the shared model's folder are appended to pics
                // when the default-model box is checked.
                if (chkboxModelDefault.Checked)
                {
                    savepathsplit = ShareModePathtextBox2.Text.Split('\\');
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture0.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture1.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture2.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture3.png"));
                    pics.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture4.png"));
                }
                else
                {

                }


                return modelcollection;


            }

        }


        /// <summary>
        /// Converts degrees to radians. For example, 180 gives π.
        /// </summary>
        private static double rad(double d)
        {
            return d * Math.PI / 180.0;
        }

        /// <summary>
        /// ////计算经纬度之间距离
        /// </summary>
        /// <param name="lat1"></param>
        /// <param name="lng1"></param>
        /// <param name="lat2"></param>
        /// <param name="lng2"></param>
        /// <returns></returns>
        public double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {

            // Great-circle distance by the haversine formula. The result is in whatever unit
            // EARTH_RADIUS uses and is rounded to five decimal places.
            double radLat1 = rad(lat1);



            double radLat2 = rad(lat2);



            // a is the latitude difference and b the longitude difference, both in radians. Only
            // their halves enter the formula, so the order of the two points does not change the
            // result.
            double a = radLat1 - radLat2;



            double b = rad(lng1) - rad(lng2);



            // This is the central angle between the points. For example, (0,0) to (0,1) gives a =
            // 0 and b ≈ -0.017453, and the angle is ≈ 0.017453 rad, which is one degree.
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));



            // The angle in radians is scaled by the sphere radius to give an arc length.
            result = result * EARTH_RADIUS;



            // Rounds to five decimal places. For example, 1.2345678 becomes 1.23457.
            result = Math.Round(result * 100000) / 100000;



            return result;



        }

        /// <summary>
        /// //经纬度线上扩展距离求经纬度
        /// </summary>
        /// <param name="distance"></param>
        /// <param name="logLatPtStr"></param>
        /// <param name="angle"></param>
        /// <returns></returns>
        private string ConvertDistanceToLogLat(float distance, string logLatPtStr, double angle)
        {
            // Moves a point given as "(lon,lat)" by a distance along a bearing. One degree of
            // latitude is treated as 111 units (roughly kilometres), and a degree of longitude
            // shrinks by the cosine of the latitude. The result is "lon,lat" with no altitude.
            string strLogLat = null;
            string[] logLatPtArry = logLatPtStr.Split(',');
            double ptLogX = Convert.ToDouble(logLatPtArry[0].Replace("(", ""));
            double ptLogY = Convert.ToDouble(logLatPtArry[1].Replace(")", ""));

            // The east component is sin(angle). For example, at latitude 60, distance 1.11 and
            // angle 90 give a divisor of 111 × 0.5 = 55.5, so longitude grows by 0.02. Near ±90°
            // latitude the divisor approaches zero.
            double logX = ptLogX + (distance * (Math.Sin(angle * Math.PI / 180)) / (111 * Math.Cos(ptLogY * Math.PI / 180)));
            // The north component is cos(angle), so angle 0 means due north. For example, a
            // distance of 1.11 adds 0.01 to the latitude.
            double logY = ptLogY + (distance * (Math.Cos(angle * Math.PI / 180)) / 111);
            return logX.ToString() + "," + logY.ToString();


        }
        //DFM格式经纬度扩展形成经纬度
        private string ConvertDistanceToLogLat(float distance, string logPtStr, string LatPtStr, double angle, bool isdfm)
        {
            // This is the same offset calculation for separate longitude and latitude strings.
            // When isdfm is true, both strings are first converted with dmf2d. The result has ",0"
            // added as altitude, so it can be used directly as a KML coordinate.
            string strLogLat = null;
            if (isdfm)
            {
                double ptLogX = Convert.ToDouble(dmf2d(logPtStr));
                double ptLogY = Convert.ToDouble(dmf2d(LatPtStr));

                // The formula is the same as in the single-string overload. Longitude moves by
                // distance·sin/(111·cos lat) and latitude by distance·cos/111.
                double logX = ptLogX + (distance * (Math.Sin(angle * Math.PI / 180)) / (111 * Math.Cos(ptLogY * Math.PI / 180)));
                double logY = ptLogY + (distance * (Math.Cos(angle * Math.PI / 180)) / 111);
                return logX.ToString() + "," + logY.ToString() + ",0";
            }
            else
            {
                double ptLogX = Convert.ToDouble(logPtStr);
                double ptLogY = Convert.ToDouble(LatPtStr);

                double logX = ptLogX + (distance * (Math.Sin(angle * Math.PI / 180)) / (111 * Math.Cos(ptLogY * Math.PI / 180)));
                double logY = ptLogY + (distance * (Math.Cos(angle * Math.PI / 180)) / 111);
                return logX.ToString() + "," + logY.ToString() + ",0";
            }
        }
        //将经纬度转成所有格式
        private string ConvertLogLatToString(double lon)
        {
            // Formats decimal degrees as degrees, minutes and seconds by splitting the number's
            // text at the decimal point. For example, 30.51 gives 30°30′36″. A value with no
            // fraction after the minutes step, such as 30.5, gives 30°30′ with no seconds part.
            string mstr = null;
            string aa = lon.ToString();
            string[] aa1 = aa.Split('.');
            mstr = mstr + aa1[0] + "°";
            // The fractional degrees times 60 give minutes. For example, 30.51 leaves 0.51, which
            // gives 30.6 minutes.
            double bb = (lon - Convert.ToDouble(aa1[0])) * 60;

            string[] bb1 = bb.ToString().Split('.');
            mstr = mstr + bb1[0] + "′";
            if (bb1.Length > 1)
            {
                // The leftover fraction of a minute times 60, rounded to a whole number, gives
                // seconds. For example, 0.6 minutes gives 36. A fraction just under one minute can
                // round to 60.
                double cc = Math.Round((bb - Convert.ToDouble(bb1[0])) * 60, 0);
                mstr = mstr + cc.ToString() + "″";
            }
            return mstr;


        }


        /// <summary>
        /// Same as the dialog-driven handler, but writes to a path the caller supplies and does not
        /// fall back to a default shared-model path. Texture files are chosen by model mode: the
        /// shared model's folder in shared mode, otherwise the model source folder, and only for
        /// files that exist there.
        /// </summary>
        public void CreatModelButton_Click(object sender, EventArgs e, string savepath)
        {//模型转KMZ
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }

            // The button is disabled during the work and enabled again at the end. This overload
            // has no cancel path.
            CreatModelButton.Enabled = false;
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
            modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;


            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";
            modelist.Clear();
            // All shared buffers are reset, so only this run's placemarks and files go into the
            // archive.
            modelcollection = "";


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




            // The row scan, placemark naming, heading fallback and coordinate formats match the
            // dialog-driven handler. This overload has no RTKdmf2d branch and no offsets.
            for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
            {
                if (dataGridView1[LongitudeColumn, k].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, k].Value.ToString().Trim() != "")
                    {
                        // Rows whose model cell reads "未选定" are skipped here, as in the
                        // dialog-driven handler.
                        if (dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString() != "未选定")
                        {
                            if (isShare3dModel)
                            {

                                modelforldertemp = System.IO.Path.GetFileName(ShareModePathtextBox2.Text);
                                if (!modelist.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                {
                                    modelist.Add(ShareModePathtextBox2.Text);
                                }
                            }
                            else
                            {
                                modelforldertemp = ModelSourceFoldertextBox2.Text + System.IO.Path.DirectorySeparatorChar + dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString();
                                if (!modelist.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, k].Value.ToString().Trim() != "")
                                {
                                    modelist.Add(modelforldertemp);

                                }


                                // Placemarks refer to the bare file name, because the archive puts
                                // every file at its root.
                                modelforldertemp = System.IO.Path.GetFileName(modelforldertemp);

                            }

                            plackname = creatpointname(k);

                            if (modelHeadingcomboBox2.Text != "未选定")
                            {
                                if (dataGridView1[modelHeadingIndex, k].Value.ToString() != "")
                                {
                                    modelHeadingText = dataGridView1[modelHeadingIndex, k].Value.ToString();
                                }
                                else
                                {
                                    modelHeadingText = "0";
                                }
                            }
                            else
                            {
                                modelHeadingText = "0";
                            }
                            if (rB_dmsStyle.Checked)
                            {
                                modellatlon = dmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, k].Value.ToString());
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                            }
                            else if (rb_dfmne.Checked)
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, k].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, k].Value.ToString()), modelHeadingText);
                            }
                            else
                            {
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, k].Value.ToString() + "," + dataGridView1[LatitudeColumn, k].Value.ToString(), modelHeadingText);
                            }
                        }


                    }
                }



            }
            // The caller's path gets .kml added when its extension is not exactly .kml. The check
            // is case-sensitive.
            if (System.IO.Path.GetExtension(savepath) != @".kml")
                savepath += @".kml";
            // The document name is taken from the adjusted save path without its extension. The
            // header, placemarks and footer are joined as in the dialog-driven handler.
            string colle = km.modekmlhead + System.IO.Path.GetFileNameWithoutExtension(savepath) + "</name>" + modelcollection + km.modekmlend;

            File.WriteAllText(savepath, colle, System.Text.Encoding.UTF8);

            // The temporary KML is added to the archive list after all model files.
            modelist.Add(savepath);
            savepathsplit = ShareModePathtextBox2.Text.Split('\\');
            // In shared mode the five default textures are taken from the shared model's folder
            // without an existence check.
            if (isShare3dModel)
            {
                savepathsplit = ShareModePathtextBox2.Text.Split('\\');
                modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture0.png"));
                modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture1.png"));
                modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture2.png"));
                modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture3.png"));
                modelist.Add(Path.Combine(Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture4.png"));
            }
            else
            {
                // In per-row mode each default texture is added only when it exists in the model
                // source folder, so missing textures are simply left out.
                if (File.Exists(Path.Combine(ModelSourceFoldertextBox2.Text, "texture0.png"))) modelist.Add(Path.Combine(ModelSourceFoldertextBox2.Text, "texture0.png"));
                if (File.Exists(Path.Combine(ModelSourceFoldertextBox2.Text, "texture1.png"))) modelist.Add(Path.Combine(ModelSourceFoldertextBox2.Text, "texture1.png"));
                if (File.Exists(Path.Combine(ModelSourceFoldertextBox2.Text, "texture2.png"))) modelist.Add(Path.Combine(ModelSourceFoldertextBox2.Text, "texture2.png"));
                if (File.Exists(Path.Combine(ModelSourceFoldertextBox2.Text, "texture3.png"))) modelist.Add(Path.Combine(ModelSourceFoldertextBox2.Text, "texture3.png"));
                if (File.Exists(Path.Combine(ModelSourceFoldertextBox2.Text, "texture4.png"))) modelist.Add(Path.Combine(ModelSourceFoldertextBox2.Text, "texture4.png"));
            }


            // The archive entries are written with UTF-8 names, all at the archive root.
            Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile(System.Text.Encoding.UTF8);
            IEnumerable<string> namelist = modelist.OfType<string>();
            zip.AddFiles(namelist, "");
            // The .kmz takes the .kml's path with its extension changed, so both files sit side by
            // side until the delete below.
            zip.Save(Path.ChangeExtension(savepath, ".kmz"));

            // The temporary KML is removed after the archive is saved, and the file list is
            // cleared for the next run.
            File.Delete(savepath);
            modelist.Clear();
            namelist = modelist.OfType<string>();

            CreatModelButton.Enabled = true;

        }




    }
}
