/*
 * Restores form settings from an INI file, lets the user pick icons and colors, and turns the rows
 * of dataGridView1 into KML placemarks for 3D models. readfrominiOnlyChecked walks the control
 * tree recursively and writes INI values back into colors, icons and input controls. All three
 * model builders follow the same order: copy combo indices and text box numbers into form fields,
 * reset the shared accumulators, collect checked column indices, then append one
 * km.creat3dplacemark string per row that has a longitude. CreatModelButton_Click packs its result
 * into a .kmz file. The CreatModelStyleAndData2015105 overloads return the placemark text instead,
 * and GetDistance computes great-circle distance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Management;
using System.Drawing;
using System.IO;
using System.Linq;   
using System.Windows.Forms;
using KMLPOINTDIALOG;
using 读取EXCEL;


using Point = System.Drawing.Point;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Copies settings from the INI file at iniFilePath1 into cls and every control nested
        /// under it, recursing into any control that has children. The color, icon and column-count
        /// steps at the top run again at every level of the recursion, not once per call from
        /// outside.
        /// </summary>
        public void readfrominiOnlyChecked(Control cls,string iniFilePath1)
        {
            // One reader serves the whole call, and each recursive call creates its own; values
            // are looked up by section name and control Name.
            INIClass ini = new INIClass(iniFilePath1);
            // Each color is stored as a packed ARGB integer under the button's Name in section
            // "color"; a non-numeric value makes Convert.ToInt32 throw before any later setting is
            // restored.
            this.NormalIconColorButton8.BackColor = Color.FromArgb( Convert.ToInt32( ini.IniReadValue("color", this.NormalIconColorButton8.Name)));
            this.NormalLabelColorbutton8.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.NormalLabelColorbutton8.Name)));
            this.HiglightLabelColorbutton.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.HiglightLabelColorbutton.Name)));
            this.HiglightIconColorButton.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.HiglightIconColorButton.Name)));
            this.NormalLineColorButton8.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.NormalLineColorButton8.Name)));
            this.HighLightLineColorbutton9.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.HighLightLineColorbutton9.Name)));
            this.pfillcolorbutton20.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.pfillcolorbutton20.Name)));
            this.outerlinecolorbutton21.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.outerlinecolorbutton21.Name)));

            // The seven numbered buttons follow the same rule as the named color buttons above:
            // their BackColor holds the stored ARGB value.
            this.button20.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button20.Name)));
            this.button21.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button21.Name)));
            this.button22.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button22.Name)));
            this.button23.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button23.Name)));
            this.button24.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button24.Name)));
            this.button25.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button25.Name)));
            this.button26.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", this.button26.Name)));
            // The stored icon path is split on both slash kinds and only the last two segments,
            // the folder and the file, are kept. For example, "x/abc/pin.png" becomes
            // StartupPath\图标\abc\pin.png. The value needs at least two segments, or the index
            // Length - 2 is out of range.
            string[] tempsp = ini.IniReadValue("normalicon", "tag").Split(new char[2] { '\\', '/' });
            // Image.FromFile throws if the rebuilt path does not exist under the program's 图标
            // folder.
            NormalIcon.BackgroundImage = Image.FromFile(Application.StartupPath+"\\图标\\" + tempsp[tempsp.Length - 2] + "\\" + tempsp[tempsp.Length - 1]);
            string[] tempsp2 = ini.IniReadValue("higlighticon", "tag").Split(new char[2] { '\\', '/' });
            HiglightIcon.BackgroundImage = Image.FromFile(Application.StartupPath + "\\图标\\" + tempsp2[tempsp2.Length - 2] + "\\" +  tempsp2[tempsp2.Length - 1]);

            // The full rebuilt path is kept in the image's Tag so that later code can recover the
            // file an icon came from; BackgroundImage must already be set by the lines above.
            NormalIcon.BackgroundImage.Tag = Application.StartupPath + "\\图标\\" + tempsp[tempsp.Length - 2] + "\\" + tempsp[tempsp.Length - 1];
            HiglightIcon.BackgroundImage.Tag = Application.StartupPath + "\\图标\\" + tempsp2[tempsp2.Length - 2] + "\\" + tempsp2[tempsp2.Length - 1];
            // columncount has no fallback, so a missing or non-numeric count throws here.
            this.columncount= Convert.ToInt32(ini.IniReadValue("datacolumncount", "count"));
            foreach (Control cr in cls.Controls)
            {
                // Containers are descended into first. NumericUpDown is handled in this branch
                // because it has child controls of its own, so it never reaches the leaf branch
                // below.
                if (cr.HasChildren == true)
                {
                    readfrominiOnlyChecked(cr, iniFilePath1);
                    if (cr.GetType() == typeof(NumericUpDown))
                    {
                        NumericUpDown cbx = cr as NumericUpDown;
                        // A blank value leaves the control's current Value in place; a value
                        // outside Minimum..Maximum makes the Value setter throw.
                        if (ini.IniReadValue("numberupdow", cbx.Name).Trim() != "")
                        {
                            cbx.Value = Convert.ToDecimal(ini.IniReadValue("numberupdow", cbx.Name));
                        }
                        
                    }
                }




                else
                {
                      
                       
                    if (cr.GetType() == typeof(ComboBox))
                    {
                        ComboBox cbx = cr as ComboBox;

                        // Combo boxes with zero or one item are skipped. A stored "-1" or a blank
                        // value also leaves the current selection unchanged.
                        if (cbx.Items.Count > 1)
                        {
                            if (ini.IniReadValue("combox", cbx.Name)!= "-1"&&ini.IniReadValue("combox", cbx.Name).Trim() !="")
                            {
                                cbx.SelectedIndex = Convert.ToInt32(ini.IniReadValue("combox", cbx.Name));
                            }
                        }
                      
                    }
                    if (cr.GetType() == typeof(TextBox))
                    {
                        TextBox cbx = cr as TextBox;

                        // Text boxes are overwritten with whatever the INI holds, including an
                        // empty string when the key is absent.
                        cbx.Text = ini.IniReadValue("textbox", cbx.Name);
                    }
                    if (cr.GetType() == typeof(CheckedListBox))
                    {
                        CheckedListBox cbx = cr as CheckedListBox;
                        var temp = new String[0];
                        // Checked items are stored as comma-separated item indices; "0,2" checks
                        // items 0 and 2. Items are only ever checked here, never unchecked, so
                        // items already checked stay checked.
                        temp = ini.IniReadValue("checkedlistbox", cbx.Name).Split(new Char[] { ',' });
                        // IconInnerTextColumns is read from the file but never restored by this
                        // method.
                        if (cbx.Name != "IconInnerTextColumns" )
                        {
                            for (int i = 0; i < cbx.Items.Count; i++)
                            {
                                if (temp.Contains((i.ToString())))
                                {
                                    cbx.SetItemChecked(i, true);
                                }
                            }
                        }
                      
                    }
                    if (cr.GetType() == typeof(CheckBox))
                    {
                        CheckBox cbx = cr as CheckBox;
                        // Only the exact lowercase string "true" checks the box; any other value,
                        // including a missing key, unchecks it.
                        if (ini.IniReadValue("checkbox", cbx.Name) == "true")
                        {
                            cbx.Checked = true;
                        }
                        else
                        {
                            cbx.Checked = false;
                        }
                    }
                    if (cr.GetType() == typeof(RadioButton))
                    {
                        RadioButton cbx = cr as RadioButton;
                        // Unlike the check boxes, radio buttons match the capitalised "True";
                        // anything else unchecks the button.
                        if (ini.IniReadValue("radiobutton", cbx.Name) == "True")
                        {
                            cbx.Checked = true;
                        }
                        else
                        {
                            cbx.Checked = false;
                        }
                    }
                }
            }
            // When the default-model option is on, the shared model path is forced to the bundled
            // model\SUPreview2.dae under the startup folder, replacing any text box value restored
            // above.
            if(chkboxModelDefault.Checked == true)
            {
                ShareModePathtextBox2.Text = Application.StartupPath + Path.DirectorySeparatorChar + "model" + Path.DirectorySeparatorChar + "SUPreview2.dae";
                
            }
         
          

        }
        /// <summary>
        /// Saves every control's setting to an INI file the user chooses, through savetoini on the
        /// whole form.
        /// </summary>
        private void button6_Click(object sender, EventArgs e)
        {
            saveFileDialog1.Filter = "INI配置文件|*.ini";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {

                string savefilename = saveFileDialog1.FileName; ;
                // The extension check is case-sensitive, so "a.INI" becomes "a.INI.ini".
                if (Path.GetExtension(savefilename) != ".ini")
                {
                    savefilename = savefilename + ".ini";
                }
                if (File.Exists(savefilename) == true)
                {
                    // The old file is deleted first so the save starts from an empty file and no
                    // keys from the previous settings survive.
                    File.Delete(savefilename);
                    this.savetoini(this, savefilename);



                }
                else
                {
                    this.savetoini(this, savefilename);

                }


            }
            MessageBox.Show("保存设置完成");
        }

        /// <summary>
        /// Prompts for an INI file and restores the full settings through readfromini; nothing
        /// happens if the dialog is cancelled.
        /// </summary>
        public void readINIFile()
        {
            openFileDialog1.Filter = "ini文件|*.ini";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.readfromini(this, openFileDialog1.FileName);
            }
        }
        /// <summary>
        /// Same restore as the prompting overload, but for a path the caller already has.
        /// </summary>
        public void readINIFile(string inifilename)
        {
            this.readfromini(this, inifilename);
        }
         /// <summary>
         /// Restores through readfrominiOnlyChecked, starting at the form itself so that every
         /// control on it is visited.
         /// </summary>
         public void readINIFileOnlyChecked(string inifilename)
        {
            this.readfrominiOnlyChecked(this, inifilename);
        }
        /// <summary>
        /// Button handler for loading settings. It does nothing but show a message while cantuse is
        /// set.
        /// </summary>
        public void button7_Click(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }
            openFileDialog1.Filter = "ini文件|*.ini";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                this.readfromini(this, openFileDialog1.FileName);
            }
        }
        private void NormalLabelColorcomboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Opens the icon picker without blocking, with forma1 pointing back at this form.
        /// NormalIcon is disabled so that a second picker cannot be opened; this method does not
        /// enable it again.
        /// </summary>
        private void NormalIcon_Click(object sender, EventArgs e)
        {
            图标配制 pointicon = new 图标配制();
            pointicon.forma1 = this;
            pointicon.Text = "正常显示时的图标";
            pointicon.Show();
            this.NormalIcon.Enabled = false;
        }

        /// <summary>
        /// Same as NormalIcon_Click, but sets forma4 instead of forma1 and disables HiglightIcon.
        /// </summary>
        private void HiglightIcon_Click(object sender, EventArgs e)
        {

            图标配制 pointicon = new 图标配制();
            pointicon.forma4 = this;
            pointicon.Text = "高亮显示时的图标";
            pointicon.Show();
            this.HiglightIcon.Enabled = false;
        }

        /// <summary>
        /// Reads ShareIconCheckedBox whatever the sender, and mirrors its state into
        /// IsShareIconMode.
        /// </summary>
        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (ShareIconCheckedBox.Checked)
            {
                IsShareIconMode = true;
            }
            else
            {
                IsShareIconMode = false;

            }
        }

        /// <summary>
        /// The chosen color is kept only as the button's BackColor, the same property
        /// readfrominiOnlyChecked fills from the "color" section.
        /// </summary>
        private void NormalLabelColorbutton8_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.NormalLabelColorbutton8.BackColor = this.colorDialog1.Color;
            }
        }

        private void NormalIconColorButton8_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.NormalIconColorButton8.BackColor = this.colorDialog1.Color;
            }

        }

        private void HiglightLabelColorbutton_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.HiglightLabelColorbutton.BackColor = this.colorDialog1.Color;
            }
        }

        private void HiglightIconColorButton_Click(object sender, EventArgs e)
        {
            if (this.colorDialog1.ShowDialog() == DialogResult.OK)
            {
                this.HiglightIconColorButton.BackColor = this.colorDialog1.Color;
            }
        }



        /// <summary>
        /// Builds one model placemark per data row, writes them into a KML file, and zips that file
        /// with every referenced model file into a .kmz next to the chosen path. It shows a message
        /// and returns while cantuse is set.
        /// </summary>
        public void CreatModelButton_Click(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }

            // The button stays disabled until the save step finishes, so the handler cannot be
            // started twice at once.
            CreatModelButton.Enabled = false;
            // Convert.ToInt32 throws on non-numeric text in textBox1 or textBox6.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // LonLatStartRow is one less than the typed number, and the row loop subtracts one
            // more: typing 3 gives LonLatStartRow 2 and the loop starts at grid row 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;
            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
            modelHeadingIndex = this.modelHeadingcomboBox2.SelectedIndex;
            // Every accumulator is reset so that output from an earlier run is not carried into
            // this one.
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

            // An empty shared path falls back to the bundled model\SUPreview2.dae under the
            // startup folder.
            if (ShareModePathtextBox2.Text == "")
            {
                ShareModePathtextBox2.Text = Application.StartupPath+Path.DirectorySeparatorChar + "model" + Path.DirectorySeparatorChar + "SUPreview2.dae";
            }

            // Records the indices of checked columns as strings; with items 0 and 3 checked,
            // pointnamearray holds "0" and "3".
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

            // Rows whose longitude cell is null or blank are skipped. The model, heading and
            // latitude cells of any row that is kept must be non-null, because ToString is called
            // on their values.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {

                if (dataGridView1[LongitudeColumn, i].Value != null)
                {

                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        // A model cell of "无" skips the row, so it gets no placemark and adds no
                        // file.
                        if (dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString()!="无")
                        {
                            // In shared mode every placemark points at the same model, and its
                            // full path goes into modelist once.
                            if (isShare3dModel )
                            {
                                modelforldertemp = Path.GetFileName(ShareModePathtextBox2.Text);
                                if (!modelist.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                {
                                    modelist.Add(ShareModePathtextBox2.Text);

                                }
                              
                               
                            }
                            else
                            {
                                // In per-row mode the path is the source folder plus the row's
                                // cell. For example, folder D:\m and cell a.dae add D:\m\a.dae to
                                // modelist once, and the placemark refers only to a.dae.
                                modelforldertemp = ModelSourceFoldertextBox2.Text+"\\" + dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
                                if (!modelist.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                                {
                                    modelist.Add(modelforldertemp);
                                    
                                }
                                // Only the bare file name is kept because the zip step puts every
                                // file in the archive root, so the KML reference must match that
                                // root name.
                                modelforldertemp = Path.GetFileName(modelforldertemp);
                               
                            }
                            plackname = this.creatpointname(i);
                            // Heading comes from the chosen column unless the combo reads "无"; a
                            // blank cell or no column gives heading "0".
                            if (modelHeadingcomboBox2.Text!= "无")
                            {
                                if (dataGridView1[modelHeadingIndex, i].Value.ToString() != "")
                                {
                                    modelHeadingText = dataGridView1[modelHeadingIndex, i].Value.ToString();
                                }
                                else { modelHeadingText = "0"; }
                               
                            }
                            else { modelHeadingText = "0"; }

                            // DMS input goes through dmf2d and wins over the PTK option when both
                            // boxes are checked. Otherwise PTKdmf2d is used, or else the cell text
                            // is used as it stands. The coordinate string is always "lon,lat".
                            if (checkBox5DMS.Checked)
                            {
                                modellatlon = dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString());
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                            }
                            else if (PTKcheckBox5.Checked)
                            {
                           
                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);
                            }
                            else
                            {

                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, i].Value.ToString() + "," +dataGridView1[LatitudeColumn, i].Value.ToString(), modelHeadingText);
                            }
                        }
                    }
                }
            }
            // Cancelling this dialog discards the collected placemarks and file list; nothing is
            // written.
            saveFileDialog1.Filter = "KML文件|*.kml";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string savefilename = saveFileDialog1.FileName; ;
                if (Path.GetExtension(savefilename) != ".kml")
                {
                    savefilename = savefilename + ".kml";
                }
                // The file's base name is placed between km.modekmlhead and "</name>", so
                // modekmlhead has to end inside an open name element.
                string modelwrite = km.modekmlhead + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)+"</name>" + modelcollection + km.modekmlend;
                System.IO.File.WriteAllText(savefilename, modelwrite);
                // The KML itself joins the zip list so that it lands in the archive with its
                // models.
                modelist.Add(savefilename);
                if (chkboxModelDefault.Checked == true)
                {
                    savepathsplit = ShareModePathtextBox2.Text.Split(new char[1] { '\\' });
                    // The default model's five textures are taken from the folder that holds the
                    // shared model file.
                    modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture0.png");
                    modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture1.png");
                    modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture2.png");
                    modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture3.png");
                    modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture4.png");
                }
                Ionic.Zip.ZipFile zip1 = new Ionic.Zip.ZipFile();
                IEnumerable<String> files = modelist.OfType<string>();
                // An empty archive directory puts every file at the root, so the file names in
                // modelist must be unique.
                zip1.AddFiles(files, "");
                // The .kmz takes the KML's path with only the extension changed, and the plain
                // .kml is then deleted, leaving just the archive.
                zip1.Save((Path.ChangeExtension(savefilename, ".kmz")));
                File.Delete(savefilename);
                modelist.Clear();
                files = modelist.OfType<string>();
            }
            CreatModelButton.Enabled = true;
        }

        /// <summary>
        /// Returns the concatenated model placemarks instead of writing a file, or null while
        /// cantuse is set. Plain decimal coordinates are shifted by the given offsets. Model paths
        /// are collected in pics, which this method adds to but does not clear.
        /// </summary>
        public string CreatModelStyleAndData2015105(double toweroffsetx, double toweroffsety)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return null;
            }
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;
            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
            modelHeadingIndex = this.modelHeadingcomboBox2.SelectedIndex;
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
                ShareModePathtextBox2.Text = Application.StartupPath + Path.DirectorySeparatorChar + "model" + Path.DirectorySeparatorChar + "SUPreview2.dae";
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

            // Unlike CreatModelButton_Click, rows whose model cell is "无" are not skipped here.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {

                if (dataGridView1[LongitudeColumn, i].Value != null)
                {

                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                    {

                        if (isShare3dModel)
                        {
                            modelforldertemp = Path.GetFileName(ShareModePathtextBox2.Text);
                            // The Contains check keeps a model path from entering pics twice, even
                            // when pics already holds paths from an earlier call.
                            if (!pics.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                            {
                                pics.Add(ShareModePathtextBox2.Text);

                            }


                        }
                        else
                        {
                            modelforldertemp = ModelSourceFoldertextBox2.Text + "\\" + dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
                            if (!pics.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                            {
                                pics.Add(modelforldertemp);

                            }
                            modelforldertemp = Path.GetFileName(modelforldertemp);

                        }
                        plackname = this.creatpointname(i);
                        if (modelHeadingcomboBox2.Text != "无")
                        {
                            if (dataGridView1[modelHeadingIndex, i].Value.ToString() != "")
                            {
                                modelHeadingText = dataGridView1[modelHeadingIndex, i].Value.ToString();
                            }
                            else { modelHeadingText = "0"; }

                        }
                        else { modelHeadingText = "0"; }

                        if (checkBox5DMS.Checked)
                        {
                            modellatlon = dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString());
                            modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                        }
                        else if (PTKcheckBox5.Checked)
                        {
                          
                            modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);
                        }
                        else
                        {
                     
                            modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, (Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value) - toweroffsetx).ToString() + "," + (Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value) - toweroffsety).ToString(), modelHeadingText);
                        }

                    }
                }
            }

            // Texture entries are built from the second-to-last segment of the shared path alone.
            // "C:\app\model\SUPreview2.dae" gives "model\texture0.png", a relative path, and these
            // five entries are added without a duplicate check.
            if (chkboxModelDefault.Checked == true)
            {
                savepathsplit = ShareModePathtextBox2.Text.Split(new char[1] { '\\' });
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture0.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture1.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture2.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture3.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture4.png");
            }




            return modelcollection;


        }
        /// <summary>
        /// Same as the offset overload, but plain decimal coordinates are passed through as cell
        /// text with no shift.
        /// </summary>
        public string CreatModelStyleAndData2015105()
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return null;
            }

            
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;
            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
            modelHeadingIndex = this.modelHeadingcomboBox2.SelectedIndex;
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
                ShareModePathtextBox2.Text = Application.StartupPath + Path.DirectorySeparatorChar + "model" + Path.DirectorySeparatorChar + "SUPreview2.dae";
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

            // As in the offset overload, only a blank or null longitude skips a row; a "无" model
            // cell does not.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {

                if (dataGridView1[LongitudeColumn, i].Value != null)
                {

                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        if (isShare3dModel)
                        {
                            modelforldertemp = Path.GetFileName(ShareModePathtextBox2.Text);
                            if (!pics.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                            {
                                pics.Add(ShareModePathtextBox2.Text);

                            }


                        }
                        else
                        {
                            modelforldertemp = ModelSourceFoldertextBox2.Text + "\\" + dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
                            if (!pics.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                            {
                                pics.Add(modelforldertemp);

                            }
                            modelforldertemp = Path.GetFileName(modelforldertemp);

                        }
                        plackname = this.creatpointname(i);
                        if (modelHeadingcomboBox2.Text != "无")
                        {
                            if (dataGridView1[modelHeadingIndex, i].Value.ToString() != "")
                            {
                                modelHeadingText = dataGridView1[modelHeadingIndex, i].Value.ToString();
                            }
                            else { modelHeadingText = "0"; }

                        }
                        else { modelHeadingText = "0"; }

                        if (checkBox5DMS.Checked)
                        {
                            modellatlon = dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString());
                            modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                        }
                        else if (PTKcheckBox5.Checked)
                        {
                           
                            modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);
                        }
                        else
                        {

                            modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString(), modelHeadingText);
                        }

                    }
                }
            }

            // The same relative texture paths as in the offset overload are appended to pics on
            // every call.
            if (chkboxModelDefault.Checked == true)
            {
                savepathsplit = ShareModePathtextBox2.Text.Split(new char[1] { '\\' });
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture0.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture1.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture2.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture3.png");
                pics.Add(savepathsplit[savepathsplit.Length - 2] + "\\texture4.png");
            }


            return modelcollection;

        }

        /// <summary>
        /// Converts degrees to radians; 180 gives π.
        /// </summary>
        private static double rad(double d)
        {
            return d * Math.PI / 180.0;
        }

        /// <summary>
        /// 计算两点位置的距离，返回两点的距离
        /// </summary>
        /// <param name="lat1">第一点纬度</param>
        /// <param name="lng1">第一点经度</param>
        /// <param name="lat2">第二点纬度</param>
        /// <param name="lng2">第二点经度</param>
        public static double GetDistance(double lat1, double lng1, double lat2, double lng2)
        {
            // Uses the haversine formula on the radian values. For two points one degree of
            // latitude apart on the same meridian, b is 0 and the arc is exactly π/180, about
            // 0.0174533, times EARTH_RADIUS.
            double radLat1 = rad(lat1);
            double radLng1 = rad(lng1);
            double radLat2 = rad(lat2);
            double radLng2 = rad(lng2);
            double a = radLat1 - radLat2;
            double b = radLng1 - radLng2;
            double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
            // The result is in whatever unit EARTH_RADIUS is expressed in.
            result = result * EARTH_RADIUS;
            // Rounds to five decimals with Math.Round's default to-even rule: 1.2345678 becomes
            // 123456.78, then 123457, then 1.23457.
            result = Math.Round(result * 100000) / 100000;
            return result;
        }

    }
}
