/*
 * Reads grid rows and form settings into one KML LineString file, gates features at load, and
 * saves or restores control settings through an INI file. Both button5_Click overloads copy column
 * choices from combo boxes and checked lists into shared fields. They then join each row's
 * longitude, latitude and height into a coordinate list, wrap it in a line style and placemark,
 * and write the file. Form1_Load enables buttons from registry subkeys or a matching USB serial,
 * or else runs a launch counter that sets cantuse, which both handlers check first. savetoini and
 * readfromini walk the control tree recursively and must agree on section names, keys and value
 * formats.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EXCEL转KML高级模式通用版本 {
    /// <summary>
    /// Form1 的摘要说明。
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form

    {
        /// <summary>
        /// Overload that writes straight to the given savefile path with no dialog. Unlike the
        /// two-argument handler, it adds no description table, and every point takes its height
        /// from LineHightNumbericUpdown.
        /// </summary>
        public void button5_Click ( object sender ,System.EventArgs e  ,string  savefile)
        {
            // cantuse is set in Form1_Load once the launch counter reaches 30, and is cleared
            // there when a listed USB serial matches.
            if (cantuse)
            {
                System.Windows.Forms.MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }

            // The button is disabled while the file is built and enabled again only at the end, so
            // an exception along the way leaves it disabled.
            button5.Enabled = false;
            //判断起使行
             TablehasLonStart = Convert.ToInt32(textBox1.Text); ;//判断起使行，0表示起使行，1表示起使行每行有起始经纬度，2表示下一文件有经纬度

                #region 初使化参数
                // textBox6 holds a 1-based row number and is stored 0-based. For example, "3"
                // gives LonLatStartRow 2, and the coordinate loop below then starts at grid index
                // LonLatStartRow - 1 = 1.
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;//经纬度起使行

            //列位置
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//经度列位置
            // Each SelectedIndex is stored directly as a dataGridView1 column index, so combo
            // items must be in the same order as the grid columns. A combo with nothing selected
            // yields -1.
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//纬度列位置

            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;//正常状态下图标颜色列位置
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;//正常状态下图标比例列位置
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;//正常状态下图标形状列位置
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;//高亮状态下图标颜色列位置
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;//高亮状态下图标比例列位置
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;//高亮状态下图标形状列位置
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;// 正常状态下标签比例列位置
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;//正常状态下标签颜色列位置

            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;//高亮状态下标签比例列位置
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;//高亮状态下标签颜色列位置

            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;//正常状态下线颜色列位置
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;//正常状态下线比例列位置

            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;//高亮状态下线颜色列位置
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;//高亮状态下线比例列位置

            // The three index lists are shared fields, so they are emptied first; otherwise a
            // second click would append to the previous run's selections.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();

            // Each checked item's position is stored as a string, and the other overload parses it
            // back with Convert.ToInt32. For example, with items 0 and 2 checked, pointnamearray
            // becomes ["0","2"].
            for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
            {
                if (this.IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }

            }
            for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
            {
                if (this.IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());
                }

            }
            for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
            {
                if (this.IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());
                }

            }


            #endregion

            // These shared string fields are cleared on each run so that nothing from a previous
            // generation is carried into the new file.
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";

            string linecoordinates = "";
            string linedescription = "";
            // When isreg is false, the advertisement text comes first in the line's description.
            if (!isreg)
            {
                linedescription += advertisement;
            }
            // The route text names its endpoints by passing grid indexes LonLatStartRow - 1 and
            // RowCount - 3 to creatpointname.
            linedescription = linedescription + "这是" + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + "的线路";

            #region 正常线，生成端头
            // Rows from LonLatStartRow - 1 up to RowCount - 2 are visited, which leaves out the
            // grid's last row. A row is skipped when its longitude or latitude cell trims to
            // empty, so blank rows leave no gap in the line.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
            {
                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")

                {
                    // Only one conversion is applied, checked in this order: DMS, then PTK, then
                    // RTK, else the cell text unchanged. Each point becomes "lon,lat,height" plus
                    // CRLF. For example, cells 116.3 and 39.9 with a height of 10 give
                    // "116.3,39.9,10".
                    if (checkBox5DMS.Checked)
                    {
                        linecoordinates = linecoordinates + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                    }
                    else
                    {
                        if (PTKcheckBox5.Checked)
                        {
                            linecoordinates = linecoordinates + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                        }
                        else
                        {
                            if (RTKcheckBox5.Checked)
                            {
                                linecoordinates = linecoordinates + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                            }
                            else
                            {
                                linecoordinates = linecoordinates + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                        }
                    }


                }
            }
            // The style id "ABC" must match the "#ABC" styleUrl written into the placemark below,
            // or the line loses its normal and highlight colours and widths.
            linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), this.NormalLineScalnumericUpDown6.Value.ToString(), this.ToHexColor(this.HighLightLineColorbutton9.BackColor), this.HighlighLineScalnumericUpDown8.Value.ToString());

            #endregion

            #region 生成KML端头和线
            this.saveFileDialog1.Filter = "KML文件|*.kml";//指定文件的后缀名是kml

            // The placemark is assembled in a fixed order: name, description (route text plus
            // textBox2), styleUrl, then a LineString with tessellate 1 and the altitude mode taken
            // from LineModecomboBox1's text, then the coordinates. The linemodend and lineplaceend
            // fields supply the closing tags between and after these parts.
            kmldata = conplacemarkname + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + condescriptiontxt + linedescription + textBox2.Text + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text
                + linemodend + linecoordinates + lineplaceend;
            #endregion
            // The extension check is case-sensitive. A path such as "route.KML" becomes
            // "route.KML.kml", while "route" becomes "route.kml".
            if (System.IO.Path.GetExtension(savefile) != ".kml")
            {
                savefile = savefile + ".kml";
            }
            // The KML Document name is the file name without its extension. File.WriteAllText
            // replaces any existing file.
            System.IO.File.WriteAllText(savefile, kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(savefile) + "</name>" + linestyletxt + kmldata + "</Document></kml>");

            button5.Enabled = true;
        }
        /// <summary>
        /// Dialog-driven version. It also builds an HTML table from the checked description columns
        /// and can take each point's height from a grid column.
        /// </summary>
        public void button5_Click(object sender, System.EventArgs e)
        {
            if (cantuse)
            {
                System.Windows.Forms.MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // Disabled for the whole run and re-enabled once the save step has finished or
                // been cancelled.
                button5.Enabled = false;
                //判断起使行
                TablehasLonStart = Convert.ToInt32(textBox1.Text); ;//判断起使行，0表示起使行，1表示起使行每行有起始经纬度，2表示下一文件有经纬度

                #region 初使化参数
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;//经纬度起使行

                //列位置
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//经度列位置
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//纬度列位置

                NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;//正常状态下图标颜色列位置
                NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;//正常状态下图标比例列位置
                NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;//正常状态下图标形状列位置
                HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;//高亮状态下图标颜色列位置
                HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;//高亮状态下图标比例列位置
                HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;//高亮状态下图标形状列位置
                NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;// 正常状态下标签比例列位置
                NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;//正常状态下标签颜色列位置

                HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;//高亮状态下标签比例列位置
                HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;//高亮状态下标签颜色列位置

                NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;//正常状态下线颜色列位置
                NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;//正常状态下线比例列位置

                HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;//高亮状态下线颜色列位置
                HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;//高亮状态下线比例列位置

                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();

                for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
                {
                    if (this.IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }

                }
                for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
                {
                    if (this.IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }

                }
                for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
                {
                    if (this.IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }

                }


                #endregion

                kmldata = "";
                linecolcet = "";
                linestyletxt = "";

                string linecoordinates = "";
                string linedescription = "";
                if (!isreg)
                {
                    linedescription += advertisement;
                }
                linedescription = linedescription + "这是" + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + "的线路";

                #region 描述加数据
                // Adds one table row per checked description column. Each row pairs the column's
                // header text with that column's cell at row aa, so every row of the table comes
                // from that single grid row.
                for (int j = 0; j < pointdescriptionarray.Count; j++)
                {
                    linedescription = linedescription + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), aa].Value.ToString() + "</td></tr>";

                }

                // The table wraps everything built so far, so the advertisement and route text end
                // up inside the table tag, ahead of the first row.
                linedescription = "<table border=\"1\">" + linedescription + "</table>";


                #endregion

                #region 正常线，生成端头
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        // The height source is chosen for each row. When comboBoxLineHight shows
                        // "无", the fixed numeric value is used; otherwise the cell in column
                        // LineHight of the same row is used, so rows can differ in height.
                        if (comboBoxLineHight.Text == "无")
                        {
                            LineHightd = LineHightNumbericUpdown.Value.ToString();
                        }
                        else
                        {
                            LineHightd = dataGridView1[LineHight, i].Value.ToString();
                        }
                        // Same conversion order as the one-path overload: DMS, then PTK, then RTK,
                        // else the cell text unchanged, with the chosen height as the third value.
                        if (checkBox5DMS.Checked)
                        {
                            linecoordinates = linecoordinates + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + "\r\n";
                        }
                        else
                        {
                            if (PTKcheckBox5.Checked)
                            {
                                linecoordinates = linecoordinates + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + "\r\n";

                            }
                            else
                            {
                                if (RTKcheckBox5.Checked)
                                {
                                    linecoordinates = linecoordinates + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + "\r\n";

                                }
                                else
                                {
                                    linecoordinates = linecoordinates + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + "\r\n";
                                }
                            }
                        }


                    }
                }
                linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), this.NormalLineScalnumericUpDown6.Value.ToString(), this.ToHexColor(this.HighLightLineColorbutton9.BackColor), this.HighlighLineScalnumericUpDown8.Value.ToString());

                #endregion

                #region 生成KML端头和线
                this.saveFileDialog1.Filter = "KML文件|*.kml";//指定文件的后缀名是kml

                // The placemark is built and written only when the user confirms the dialog. On
                // cancel nothing is written and kmldata stays empty.
                if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    kmldata = conplacemarkname + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + condescriptiontxt + linedescription + textBox2.Text + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text
                        + linemodend + linecoordinates + lineplaceend;
                    // The saved path may gain ".kml", but the Document name is taken from the
                    // dialog's original FileName. For example, "a.txt" is saved as "a.txt.kml"
                    // with the name "a".
                    string savepath = this.saveFileDialog1.FileName;
                    if (System.IO.Path.GetExtension(savepath) != ".kml")
                    {
                        savepath = savepath + ".kml";
                    }
                    System.IO.File.WriteAllText(savepath, kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
                }

                #endregion

                button5.Enabled = true;
            }
            System.Windows.Forms.MessageBox.Show("已经生成");
        }
        private void Form1_Load(object sender, System.EventArgs e)
        {
            // All feature buttons start disabled; the registry and USB checks below are the only
            // code here that enables them again.
            button4.Enabled = false;
            button5.Enabled = false;
            button6.Enabled = false;
            button7.Enabled = false;
            button16.Enabled = false;
            button17.Enabled = false;
            button18.Enabled = false;
            button19.Enabled = false;
            CreatModelButton.Enabled = false;
            chkboxModelDefault.Checked = true;
            //判断注册表
            foreach (string item in retkey.GetSubKeyNames())
            {
                // Each subkey name under retkey is compared with the sr.GetRNum1 values for "3",
                // "2" and "1". A "3" match enables all nine buttons, "2" enables four and "1"
                // enables three. Matches only ever enable buttons, so the widest match wins.
                if (item == sr.GetRNum1("3"))
                {
                    isreg = true;
                    this.button4.Enabled = true;
                    this.button5.Enabled = true;
                    this.button6.Enabled = true;
                    this.button7.Enabled = true;
                    this.button16.Enabled = true;
                    this.button17.Enabled = true;
                    this.button18.Enabled = true;
                    this.button19.Enabled = true;
                    CreatModelButton.Enabled = true;
                }
                if (item == sr.GetRNum1("2"))
                {
                    isreg = true;
                    this.button4.Enabled = true;
                    this.button5.Enabled = true;
                    this.button18.Enabled = true;
                    this.button19.Enabled = true;

                }
                if (item == sr.GetRNum1("1"))
                {
                    isreg = true;
                    this.button4.Enabled = true;
                    this.button5.Enabled = true;
                    this.button18.Enabled = true;

                }
            }

            // Each serial returned by matchDriveLetterWithSerial is compared with every entry in
            // usbserailnumberList. Any match sets isreg, clears cantuse and enables all nine
            // buttons.
            WindowsFormsApplication7.GetUSBSerailNumber myUSBSerailNumber = new WindowsFormsApplication7.GetUSBSerailNumber();
            List<string> mylistUSBSerailNumber = myUSBSerailNumber.matchDriveLetterWithSerial();
            foreach (string item in mylistUSBSerailNumber)
            {
                foreach (string s in usbserailnumberList)
                {
                    if (item.Equals(s))
                    {
                        isreg = true;
                        cantuse = false;
                        this.button4.Enabled = true;
                        this.button5.Enabled = true;
                        this.button6.Enabled = true;
                        this.button7.Enabled = true;
                        this.button16.Enabled = true;
                        this.button17.Enabled = true;
                        this.button18.Enabled = true;
                        this.button19.Enabled = true;
                        CreatModelButton.Enabled = true;
                    }
                }
            }



            //存在U盘
            if (isreg)
            {
                // Registered users see only the welcome message and skip the launch counter
                // entirely.
                System.Windows.Forms.MessageBox.Show("欢迎使用天下之大奇软件,软件文件夹内带详细说明书,或不清楚,请参看软件说明书");
            }

            //不注册

            else
            {
                int i;
                // Registry.GetValue returns null when the key does not exist. The (int) cast then
                // throws, and the catch creates the value as a DWord 0.
                try
                {
                    //尝试读取已使用次数
                    i = (int)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\" + @"SOFTWARE\yanxianluqugaochen", "cs", 0);
                    System.Windows.Forms.MessageBox.Show("您已经使用了" + i + "次！", "信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                }
                catch
                {
                    //返回对象为空时，说明这个位置还没有写过数据，赋给i一个0
                    System.Windows.Forms.MessageBox.Show("欢迎使用本软件！", "信息", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    i = 0;
                    Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\" + @"SOFTWARE\yanxianluqugaochen", "cs", i, Microsoft.Win32.RegistryValueKind.DWord);
                }
                // The value is read again so that i holds the stored count on both paths,
                // including right after the catch has created it.
                i = (int)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\" + @"SOFTWARE\yanxianluqugaochen", "cs", 0);

                // Stored counts 0 through 29 are each raised by one. The first launch reads 0 and
                // writes 1, and the 31st reads 30 and reaches the else branch, so 30 launches are
                // counted before the block.
                if (i < 30)//如果小于30，增加使用次数
                {
                    int j = i + 1;
                    Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\" + @"SOFTWARE\yanxianluqugaochen", "cs", j);
                }
                else
                {
                    // The counter is no longer raised from here on, so every later launch lands in
                    // this branch and sets cantuse again.
                    cantuse = true;
                    System.Windows.Forms.DialogResult d = System.Windows.Forms.MessageBox.Show("试用次数已到！您是否需要注册？", "信息", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information);

                    if (d == System.Windows.Forms.DialogResult.Yes)
                    {
                        // The user's Yes answer opens photo2kml.Form2 modally; loading continues
                        // only after it closes.
                        photo2kml.Form2 f2 = new photo2kml.Form2();
                        f2.ShowDialog();
                    }
                    else
                    {
                        System.Windows.Forms.MessageBox.Show("很抱歉，你使用的功能有限制，有你的支持，我们才能开发出更强大的软件,感谢长久以来对我们关注，你还可以继续使用部分功能！");
                    }

                }
            }

            // The default pushpin icons load from the 图标\pushpin folder under the startup path.
            // Image.FromFile throws if a file is missing, which stops the rest of the load.
            this.NormalIcon.BackgroundImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.   Application.StartupPath + "\\图标" + "\\pushpin", "ylw-pushpin.png"));

            // The Tag keeps the full icon path; savetoini writes it to the INI, and readfromini
            // rebuilds the path from it.
            this.NormalIcon.BackgroundImage.Tag = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath + "\\图标" + "\\pushpin", "ylw-pushpin.png");


            this.HiglightIcon.BackgroundImage = System.Drawing.Image.FromFile(System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath + "\\图标" + "\\pushpin", "red-pushpin.png"));
            this.HiglightIcon.BackgroundImage.Tag = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath + "\\图标" + "\\pushpin", "red-pushpin.png");


            //重影时用
            CheckForIllegalCrossThreadCalls = false;//这是最主要的。强行修复
            // A second pass over the same subkeys records each match in is3, is2 and is1
            // separately, without changing any buttons.
            foreach (string item in retkey.GetSubKeyNames())
            {
                if (item == sr.GetRNum1("3"))
                {
                    is3 = true;
                }
                if (item == sr.GetRNum1("2"))
                {
                    is2 = true;
                }
                if (item == sr.GetRNum1("1"))
                {
                    is1 = true;
                }
            }
        }
        /// <summary>
        /// 保存参数设置到INI文件
        /// </summary>
        /// <param name="cls"></param>
        /// <param name="iniFilePath"></param>
        public void savetoini(System.Windows.Forms.Control cls, string iniFilePath)
        {
            // Every call, including each recursive one, opens a new INIClass on the same file. As
            // a result, the fixed entries written before the control loop are written again for
            // each container visited, always with the same values.
            读取EXCEL.INIClass ini = new 读取EXCEL.INIClass(iniFilePath);
            // Colours are stored as signed ARGB integers, and readfromini reads them back with
            // Convert.ToInt32 and Color.FromArgb. For example, opaque red is stored as -65536.
            ini.IniWriteValue("color", NormalIconColorButton8.Name, NormalIconColorButton8.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", NormalLabelColorbutton8.Name, NormalLabelColorbutton8.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", HiglightLabelColorbutton.Name, HiglightLabelColorbutton.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", HiglightIconColorButton.Name, HiglightIconColorButton.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", NormalLineColorButton8.Name, NormalLineColorButton8.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", HighLightLineColorbutton9.Name, HighLightLineColorbutton9.BackColor.ToArgb().ToString());

            ini.IniWriteValue("color", button20.Name, button20.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", button21.Name, button21.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", button22.Name, button22.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", button23.Name, button23.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", button24.Name, button24.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", button25.Name, button25.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", button26.Name, button26.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", pfillcolorbutton20.Name, pfillcolorbutton20.BackColor.ToArgb().ToString());
            ini.IniWriteValue("color", outerlinecolorbutton21.Name, outerlinecolorbutton21.BackColor.ToArgb().ToString());


            // bool.ToString writes "True" or "False", and readfromini checks radio buttons against
            // "True" exactly. Only these four radio buttons are saved; the recursive walk below
            // writes none.
            ini.IniWriteValue("radiobutton", InSameColumnradioButton.Name, InSameColumnradioButton.Checked.ToString());
            ini.IniWriteValue("radiobutton", InSameRowradioButton2.Name, InSameRowradioButton2.Checked.ToString());
            ini.IniWriteValue("radiobutton", radioButton1isinsamexls.Name, radioButton1isinsamexls.Checked.ToString());
            ini.IniWriteValue("radiobutton", InSameColumnradioButtonAndName.Name, InSameColumnradioButtonAndName.Checked.ToString());
            
            // The full icon path is written, but readfromini uses only its last two path segments.
            ini.IniWriteValue("normalicon", "tag", this.NormalIcon.BackgroundImage.Tag.ToString());
            ini.IniWriteValue("higlighticon", "tag", this.HiglightIcon.BackgroundImage.Tag.ToString());
            // Header texts are keyed 0, 1, 2 and so on. The count stored next, though, is the
            // number of items in the longitude combo, not the number of headers.
            for (int i = 0; i < DatagridViewHeadText.Count; i++)
            {
                ini.IniWriteValue("datacolumn", i.ToString(), DatagridViewHeadText[i].ToString());
            }
            ini.IniWriteValue("datacolumncount", "count", this.LongitudeColumncomboBox1.Items.Count.ToString());
            // Containers are entered recursively so that controls nested in panels, group boxes
            // and tabs are saved too.
            foreach (System.Windows.Forms.Control item in cls.Controls)
            {
                if (item.HasChildren)
                {
                    savetoini(item, iniFilePath);
                    // A NumericUpDown has its own child controls, so it takes the HasChildren
                    // branch and needs this check here as well.
                    if (item.GetType() == typeof(System.Windows.Forms.NumericUpDown))
                    {
                        System.Windows.Forms.NumericUpDown nm = item as System.Windows.Forms.NumericUpDown;
                        ini.IniWriteValue("numberupdow", nm.Name, nm.Value.ToString());
                    }
                }
                else
                {
                    // Exact GetType comparisons are used, so subclasses of these control types are
                    // not saved.
                    if (item.GetType() == typeof(System.Windows.Forms.NumericUpDown))
                    {
                        System.Windows.Forms.NumericUpDown nm = item as System.Windows.Forms.NumericUpDown;
                        ini.IniWriteValue("numberupdow", nm.Name, nm.Value.ToString());
                    }
                    if (item.GetType() == typeof(System.Windows.Forms.ComboBox))
                    {

                        System.Windows.Forms.ComboBox cb = item as System.Windows.Forms.ComboBox;
                        // A combo showing "无" is saved as -1, which readfromini treats as "leave
                        // unselected".
                        if (cb.Text != "无")
                        {
                            ini.IniWriteValue("combox", cb.Name, cb.SelectedIndex.ToString());
                        }
                        else
                        {
                            ini.IniWriteValue("combox", cb.Name, "-1");
                        }
                        // Only the longitude combo's item texts are saved, and readfromini refills
                        // every column combo and checked list box from this one list.
                        if (cb == this.LongitudeColumncomboBox1)
                        {
                            ini.IniWriteValue("comboxcount", "count", cb.Items.Count.ToString());
                            for (int i = 0; i < cb.Items.Count; i++)
                            {
                                ini.IniWriteValue("comboxtext", i.ToString(), cb.Items[i].ToString());
                            }
                        }



                    }

                    if (item.GetType() == typeof(System.Windows.Forms.TextBox))
                    {
                        System.Windows.Forms.TextBox tb = item as System.Windows.Forms.TextBox;
                        ini.IniWriteValue("textbox", tb.Name, tb.Text);
                    }
                    if (item.GetType() == typeof(System.Windows.Forms.CheckedListBox))//列表
                    {
                        string chklisttxt = "";
                        System.Windows.Forms.CheckedListBox chklist = item as System.Windows.Forms.CheckedListBox;
                        // Checked positions are joined with a trailing comma. For example, items 0
                        // and 2 give "0,2,", and an empty string means none are checked.
                        for (int i = 0; i < chklist.Items.Count; i++)
                        {
                            if (chklist.GetItemChecked(i))
                            {
                                chklisttxt = chklisttxt + i.ToString() + ",";
                            }
                        }
                        ini.IniWriteValue("checkedlistbox", chklist.Name, chklisttxt.ToString());
                    }
                    // Lowercase "true" and "false" are written, matching the exact "true" test in
                    // readfromini.
                    if (item.GetType() == typeof(System.Windows.Forms.CheckBox))//复选框
                    {
                        System.Windows.Forms.CheckBox cb = item as System.Windows.Forms.CheckBox;
                        if (cb.Checked)
                        {
                            ini.IniWriteValue("checkbox", cb.Name, "true");
                        }
                        else
                        {
                            ini.IniWriteValue("checkbox", cb.Name, "false");
                        }
                    }
                }



            }

        }
        /// <summary>
        /// 从INI加载参数到程序
        /// </summary>
        /// <param name="cls"></param>
        /// <param name="iniFilePath1"></param>
        public void readfromini(System.Windows.Forms.Control cls, string iniFilePath1)
        {
            // Settings load in a fixed order: colours, icons, the column count, then the recursive
            // control walk. Every colour key must hold an integer string, because Convert.ToInt32
            // throws on anything else.
            读取EXCEL.INIClass ini = new 读取EXCEL.INIClass(iniFilePath1);
            NormalIconColorButton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", NormalIconColorButton8.Name)));
            NormalLabelColorbutton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", NormalLabelColorbutton8.Name)));
            HiglightLabelColorbutton.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", HiglightLabelColorbutton.Name)));

            HiglightIconColorButton.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", HiglightIconColorButton.Name)));
            NormalLineColorButton8.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", NormalLineColorButton8.Name)));
            HighLightLineColorbutton9.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", HighLightLineColorbutton9.Name)));
            pfillcolorbutton20.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", pfillcolorbutton20.Name)));
            outerlinecolorbutton21.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", outerlinecolorbutton21.Name)));

            this.button20.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button20.Name)));
            this.button21.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button21.Name)));
            this.button22.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button22.Name)));
            this.button23.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button23.Name)));
            this.button24.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button24.Name)));
            this.button25.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button25.Name)));
            this.button26.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", button26.Name)));



            // The saved icon path is split on both kinds of slash, and only its folder and file
            // name are kept, then rebuilt under the current startup path. For example,
            // "D:\app\图标\pushpin\ylw-pushpin.png" becomes StartupPath\图标\pushpin\ylw-pushpin.png.
            string[] aa = ini.IniReadValue("normalicon", "tag").Split(new char[] { '\\', '/' });
            this.NormalIcon.BackgroundImage = Image.FromFile(System.Windows.Forms.Application.StartupPath + "\\图标\\" + aa[aa.Length - 2] + "\\" + aa[aa.Length - 1]);
            string[] bb = ini.IniReadValue("higlighticon", "tag").Split(new char[] { '\\', '/' });
            this.HiglightIcon.BackgroundImage = Image.FromFile(System.Windows.Forms.Application.StartupPath + "\\图标\\" + bb[bb.Length - 2] + "\\" + bb[bb.Length - 1]);


            this.NormalIcon.BackgroundImage.Tag = System.Windows.Forms.Application.StartupPath + "\\图标\\" + aa[aa.Length - 2] + "\\" + aa[aa.Length - 1];
            this.HiglightIcon.BackgroundImage.Tag = System.Windows.Forms.Application.StartupPath + "\\图标\\" + bb[bb.Length - 2] + "\\" + bb[bb.Length - 1];
            // columncount fixes how many item texts every column combo and checked list box is
            // refilled with below.
            columncount = Convert.ToInt32(ini.IniReadValue("datacolumncount", "count"));
            // As in savetoini, each recursive call also repeats the colour, icon and count steps
            // above for its container.
            foreach (System.Windows.Forms.Control item in cls.Controls)
            {
              

                if (item.HasChildren)
                {
                    readfromini(item, iniFilePath1);
                    // A NumericUpDown is restored only when its entry is not blank. The text is
                    // parsed with Convert.ToDecimal, which uses the current culture.
                    if (item.GetType() == typeof(System.Windows.Forms.NumericUpDown))
                    {
                        System.Windows.Forms.NumericUpDown nm = item as System.Windows.Forms.NumericUpDown;
                        if (ini.IniReadValue("numberupdow", nm.Name).Trim() != "")
                        {
                            nm.Value = Convert.ToDecimal(ini.IniReadValue("numberupdow", nm.Name));
                        }

                    }
                }
                else
                {
                    if (item.GetType() == typeof(System.Windows.Forms.ComboBox))
                    {

                        System.Windows.Forms.ComboBox cb = item as System.Windows.Forms.ComboBox;

                        // Items are cleared first, so any selection is lost and SelectedIndex is
                        // -1 until it is set again below.
                        cb.Items.Clear();


                        for (int i = 0; i < columncount; i++)
                        {
                            // These four named combos receive the five KML altitude modes instead
                            // of column names. Clearing on every pass leaves exactly five items,
                            // but when columncount is 0 the loop never runs and they stay empty.
                            if (cb.Name != "LineModecomboBox1" && cb.Name != "polygonHeightModecomboBox1"&&cb.Name!= "comboBox1LineMode"&&cb.Name != "comboBox2")
                            {
                                cb.Items.Add(ini.IniReadValue("comboxtext", i.ToString()));
                            }
                            else
                            {
                                cb.Items.Clear();
                                string [] item1= { "clampToGround", "relativeToSeaFloor", "clampToSeaFloor", "relativeToGround", "absolute" };
                                foreach(string s in item1)
                                {
                                    cb.Items.Add(s);
                                }
                            }
                              
                        }

                        // A saved selection is restored only when the combo has more than one item
                        // and the entry is neither "-1" nor blank, so a one-item combo stays
                        // unselected.
                        if (cb.Items.Count > 1)
                        {
                            if (ini.IniReadValue("combox", cb.Name) != "-1" && ini.IniReadValue("combox", cb.Name).Trim() != "")
                            {
                                cb.SelectedIndex = Convert.ToInt32(ini.IniReadValue("combox", cb.Name));
                            }
                        }


                    }
                    if (item.GetType() == typeof(System.Windows.Forms.TextBox))
                    {

                        System.Windows.Forms.TextBox tb = item as System.Windows.Forms.TextBox;
                        // Every TextBox is restored this way, including textBox1 and textBox6,
                        // which button5_Click parses as integers.
                        tb.Text = ini.IniReadValue("textbox", tb.Name);

                    }
                    if (item.GetType() == typeof(System.Windows.Forms.CheckedListBox))//列表
                    {

                        System.Windows.Forms.CheckedListBox chklist = item as System.Windows.Forms.CheckedListBox;
                        // Each checked list is refilled with the same column names as the combos,
                        // then checked from its saved index string.
                        chklist.Items.Clear();
                        for (int i = 0; i < columncount; i++)
                        {

                            chklist.Items.Add(ini.IniReadValue("comboxtext", i.ToString()));
                        }

                        string[] chklisttxt = null;
                        // Splitting "0,2," gives "0", "2" and an empty string, so items 0 and 2
                        // are checked. The empty string matches no index.
                        chklisttxt = ini.IniReadValue("checkedlistbox", chklist.Name).Split(new char[] { ',' });
                        for (int i = 0; i < chklist.Items.Count; i++)
                        {
                            if (chklisttxt.Contains(i.ToString()))
                            {
                                chklist.SetItemChecked(i, true);
                            }
                        }
                    }
                    if (item.GetType() == typeof(System.Windows.Forms.CheckBox))//复选框
                    {
                        System.Windows.Forms.CheckBox cb = item as System.Windows.Forms.CheckBox;
                        // Only an exact lowercase "true" checks the box; any other value,
                        // including a blank one, unchecks it.
                        if (ini.IniReadValue("checkbox", cb.Name) == "true")
                        {
                            cb.Checked = true;
                        }
                        else
                        {
                            cb.Checked = false;
                        }
                    }
                    if (item.GetType() == typeof(System.Windows.Forms.RadioButton))//单选框
                    {
                        System.Windows.Forms.RadioButton rb = item as System.Windows.Forms.RadioButton;
                        // The test is against "True" with a capital T, as written by bool.ToString
                        // in savetoini.
                        if (ini.IniReadValue("radiobutton", rb.Name) == "True")
                        {
                            rb.Checked = true;
                        }
                        else
                        {
                            rb.Checked = false;
                        }
                    }
                }
            }

            //如果没有导入预览模型，那么初使化模型的文件位置
            if (chkboxModelDefault.Checked)
            {
                // This runs after the walk, so a checked default box (possibly just restored from
                // the INI) replaces any loaded ShareModePathtextBox2 text with
                // model\SUPreview2.dae under the startup path.
                this.ShareModePathtextBox2.Text = System.Windows.Forms.Application.StartupPath + System.IO.Path.DirectorySeparatorChar.ToString() + "model" + System.IO.Path.DirectorySeparatorChar.ToString() + "SUPreview2.dae";
            }

        }
    }
}
