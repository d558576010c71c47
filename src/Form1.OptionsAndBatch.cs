/*
 * Partial Form1 code that turns the user's option choices into form-wide fields, builds the
 * column-picker lists from a template sheet, and batch-converts whole folder trees of .xls or .csv
 * files into KML or KMZ output. The template handler fills every column combo box and checked list
 * from the grid headers, and the batch walkers later read those same controls for each file they
 * load. Each batch walker loads a file into the shared grid, then runs every generator whose
 * checkbox is ticked, and finally recurses into subfolders. The KMZ helpers join generator output,
 * write it as a KML, zip it and remove the KML. The file ends with KML polygon string builders and
 * a polygon centroid calculation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.IO.Ports;
using System.IO;
using System.Collections;
using Microsoft.Office.Interop.Excel;
using System.Data;
using System.Drawing;
using System.Data.OleDb;
using System.Text;
using Microsoft.Office.Interop;
using ICSharpCode.SharpZipLib.Zip;
using System.Runtime.Serialization.Formatters.Binary;
using ImageGlass;
using System.Management;
using System.Data.SqlClient;
using Excel = Microsoft.Office.Interop.Excel;
using Ionic.Zip;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.Util;
using NPOI.XSSF.UserModel;

using System.Data.Sql;

using NPOI;
using NPOI.Util.Collections;

using System.Diagnostics;namespace EXCEL转KML高级模式通用版本改版
{
public partial class Form1 : Form
    {
        #region 定义变量



        #endregion
        /// <summary>
        /// Running count of spreadsheets converted, shown as button16's caption; it is a form
        /// field, so it keeps growing through the recursion and across runs, and nothing here
        /// resets it.
        /// </summary>
        int xlscount = 0;

#region 基本表格控件
        #endregion

        #region 控件选择使用
        


        /// <summary>
        /// Stores the chosen model source folder in modelforlder and mirrors it in the text box; a
        /// cancelled dialog leaves both unchanged.
        /// </summary>
        private void button8_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                modelforlder = folderBrowserDialog1.SelectedPath;
                ModelSourceFoldertextBox2.Text = modelforlder;

            }
        }
        /// <summary>
        /// Keeps isHightlightMode equal to the checkbox state so later generation code can read a
        /// plain bool instead of the control.
        /// </summary>
        private void HighlightModeCheckedBox_CheckedChanged(object sender, EventArgs e)
        {
            if (HighlightModeCheckedBox.Checked)
            {
                isHightlightMode = true;
            }
            else
            {
                isHightlightMode = false;
            }
        }

        /// <summary>
        /// Only the text box receives the chosen .dae path; no field is set here, so consumers must
        /// read ShareModePathtextBox2.Text.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "dae模型|*.dae";
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                ShareModePathtextBox2.Text = openFileDialog1.FileName;
                
            }
        }
        /// <summary>
        /// Mirrors the shared-model checkbox into isShare3dModel.
        /// </summary>
        private void ShareModelcheckBox1_CheckedChanged(object sender, EventArgs e)
        {
            if (ShareModelcheckBox1.Checked)
            {
                isShare3dModel = true;
            }
            else
            {
                isShare3dModel = false;
            }
        }

        /// <summary>
        /// Ticks every column in the icon-name list; with no template loaded the list is empty and
        /// nothing happens.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {
            for (int x = 0; x < this.IconNameColumns.Items.Count; x++)
            {
                IconNameColumns.SetItemChecked(x, Convert.ToBoolean(true));
            }
        }

        /// <summary>
        /// Inverts each item independently, so a list with columns A and C ticked out of A, B, C
        /// ends with only B ticked.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {
            for (int x = 0; x < this.IconNameColumns.Items.Count; x++)
            {
                if (IconNameColumns.GetItemChecked(x))
                {
                    IconNameColumns.SetItemChecked(x, Convert.ToBoolean(false));
                }
                else
                {
                    IconNameColumns.SetItemChecked(x, Convert.ToBoolean(true));
                }
            }
        }

        /// <summary>
        /// Same as checkalltext, ticking every inner-text column.
        /// </summary>
        private void button13_Click(object sender, EventArgs e)
        {
            for (int x = 0; x < this.IconInnerTextColumns.Items.Count; x++)
            {
                IconInnerTextColumns.SetItemChecked(x, Convert.ToBoolean(true));
            }
        }
        /// <summary>
        /// Programmatic form of the check-all inner-text button, for callers outside the UI event.
        /// </summary>
        public void checkalltext()
        {
            for (int x = 0; x < this.IconInnerTextColumns.Items.Count; x++)
            {
                IconInnerTextColumns.SetItemChecked(x, Convert.ToBoolean(true));
            }
        }


        /// <summary>
        /// Ticks inner-text columns from index j to the end, leaving earlier ones as they are; with
        /// 6 items and j = 4, items 4 and 5 are ticked, and a j at or beyond the item count ticks
        /// nothing.
        /// </summary>
        public void checkalltextfromnumber(int j)
        {
            for (int x = j; x < this.IconInnerTextColumns.Items.Count; x++)
            {
                IconInnerTextColumns.SetItemChecked(x, Convert.ToBoolean(true));
            }
        }

        /// <summary>
        /// Inverts each inner-text column's tick, item by item.
        /// </summary>
        private void button12_Click(object sender, EventArgs e)
        {
            for (int x = 0; x < this.IconInnerTextColumns.Items.Count; x++)
            {
                if (IconInnerTextColumns.GetItemChecked(x))
                {
                    IconInnerTextColumns.SetItemChecked(x, Convert.ToBoolean(false));
                }
                else
                {
                    IconInnerTextColumns.SetItemChecked(x, Convert.ToBoolean(true));
                }
            }
        }

        /// <summary>
        /// Ticks every column in the inner-image list.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)
        {
            for (int x = 0; x < this.IconInnerImageColumns.Items.Count; x++)
            {
                IconInnerImageColumns.SetItemChecked(x, Convert.ToBoolean(true));
            }
        }

        /// <summary>
        /// Inverts each inner-image column's tick.
        /// </summary>
        private void button14_Click(object sender, EventArgs e)
        {
            for (int x = 0; x < this.IconInnerImageColumns.Items.Count; x++)
            {
                if (IconInnerImageColumns.GetItemChecked(x))
                {
                    IconInnerImageColumns.SetItemChecked(x, Convert.ToBoolean(false));
                }
                else
                {
                    IconInnerImageColumns.SetItemChecked(x, Convert.ToBoolean(true));
                }
            }
        }

        /// <summary>
        /// Opens the about window modelessly, so the main form stays usable.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            KML处理专家.关于 aboutme = new KML处理专家.关于();
            aboutme.Show();
        }

        private void checkBox1_CheckedChanged_1(object sender, EventArgs e)
        {
            
                if (isreg)
                {
                }
                else
                {
                }
            
        }

        /// <summary>
        /// CheckedChanged fires on the radio button being cleared as well as the one being set, so
        /// each handler of this group assigning Checked keeps its flag in step with the group.
        /// </summary>
        private void InSameColumnradioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (InSameColumnradioButton.Checked)
            {
                isSameColumn = true;
            }
            else
            {
                isSameColumn = false;
            }
        }

        /// <summary>
        /// Mirrors the same-column-and-name radio button into isSameColumAndName.
        /// </summary>
        private void InSameColumnradioButtonAndName_CheckedChanged(object sender, EventArgs e)
        {
            if (InSameColumnradioButtonAndName.Checked)
            {
                isSameColumAndName = true;
            }
            else
            {
                isSameColumAndName = false;
            }
        }

        /// <summary>
        /// Mirrors the same-row radio button into isSameRow.
        /// </summary>
        private void InSameRowradioButton2_CheckedChanged(object sender, EventArgs e)
        {
            if (InSameRowradioButton2.Checked)
            {
                isSameRow = true;
            }
            else
            {
                isSameRow = false;
            }
        }
        /// <summary>
        /// Mirrors the same-workbook radio button into isinsamexls.
        /// </summary>
        private void radioButton1isinsamexls_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton1isinsamexls.Checked)
            {
                isinsamexls = true;
            }
            else
            {
                isinsamexls = false;
            }
        }
        #endregion

        #region 批量填充xls转KML
        /// <summary>
        /// Starts a recursive batch over the chosen folder using the older point generator;
        /// tempkmlline is not cleared here, unlike the menu batch.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                searthxlstokml(folderBrowserDialog1.SelectedPath);
            }
        }
        /// <summary>
        /// Depth-first walk: all files in this folder are handled first, then each subfolder
        /// through a recursive call, so every .xls below the root is processed once.
        /// </summary>
        public void searthxlstokml(string filefoldera)
        {
            DirectoryInfo Dir = new DirectoryInfo(filefoldera);
            // GetFiles without a pattern returns every file; the extension filter below picks the
            // spreadsheets.
            FileInfo[] finfo = Dir.GetFiles();  //找出所有的文件并打开
            Ionic.Zip.ZipFile zipfile = new Ionic.Zip.ZipFile();

            foreach (FileInfo newFile in finfo)
            {
                // Lower-casing makes ".XLS" match too, while ".xlsx" does not end with ".xls" and
                // is skipped.
                if (newFile.FullName.ToLower().EndsWith(".xls"))
                {
                    // openxls loads the file into the shared grid, and every generator below reads
                    // that grid, so it must run first for each file.
                    openxls(newFile.FullName);
                    if (isCreatePointChk.Checked)
                    {
                        createpoint20151213(Path.ChangeExtension(newFile.FullName, ".kml")); //生成新的kml文件
                    }
                    // The record step comes first so this file's points are already in the shared
                    // lists, which grow over the whole run, when createbridge is called for its
                    // folder.
                    if (isconnectotherline.Checked)
                    {
                        recordbridgepoints(newFile.FullName);
                        createbridge(Path.GetDirectoryName(newFile.FullName));
                    }

                    // Outputs sit beside the source, named after it with a suffix; for D:\a\b.xls
                    // this gives D:\a//b线段.kml.
                    if (checkBox4.Checked)
                    {
                        createline20151208(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "线段.kml");
                    }
                    // Besides writing its own line file, each file adds a header-less line
                    // fragment to tempkmlline, which the menu batch later wraps into one combined
                    // KML.
                    if (checkBox3.Checked)
                    {
                        creatline(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "线条.kml");
                        tempkmlline = tempkmlline + createline2015627noxmlheader("");

                    }

                    //生成多层叠加的点线段KML
                    if (checkBox15.Checked)
                {
                    createpointLinesegmentKmz(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "点线段.kml");

                }
                   //生成点线段模型
                    if (checkBox14.Checked)
                    {
                        createpointLinesegmentModelKmz(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "点线段模型.kml");
                    }
                    // Only files that matched the extension are counted, and the caption updates
                    // after each one.
                    xlscount = xlscount + 1;
                    button16.Text = xlscount.ToString();

                }
            } //foreach (文件循环)

            // Subfolders are visited only after this folder's files are done.
            DirectoryInfo[] pppDir = Dir.GetDirectories();
            foreach (DirectoryInfo dir in pppDir)
            {
                searthxlstokml(dir.FullName);
            }





        }
        /// <summary>
        /// Same walk as searthxlstokml, but points and point-line layers use the 20170711
        /// generators; the batch menu item calls this one.
        /// </summary>
        public void searthxlstokml20170711(string filefoldera)
        {
            DirectoryInfo Dir = new DirectoryInfo(filefoldera);
            FileInfo[] finfo = Dir.GetFiles();  //找出所有的文件并打开
            Ionic.Zip.ZipFile zipfile = new Ionic.Zip.ZipFile();

            foreach (FileInfo newFile in finfo)
            {
                if (newFile.FullName.ToLower().EndsWith(".xls"))
                {
                    openxls(newFile.FullName);
                    if (isCreatePointChk.Checked)
                    {
                        // Point KML replaces the extension in place, for example D:\a\b.xls gives
                        // D:\a\b.kml.
                        CreatePoint20170711(Path.ChangeExtension(newFile.FullName, ".kml")); //生成新的kml文件
                    }
                    if (isconnectotherline.Checked)
                    {
                        recordbridgepoints(newFile.FullName);
                        createbridge(Path.GetDirectoryName(newFile.FullName));
                    }

                    if (checkBox4.Checked)
                    {
                        createline20151208(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "线段.kml");
                    }
                    if (checkBox3.Checked)
                    {
                        creatline(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "线条.kml");
                        tempkmlline = tempkmlline + createline2015627noxmlheader("");

                    }

                    //生成多层叠加的点线段KML
                    if (checkBox15.Checked)
                    {
                        // Delegates to createpointLinesegmentKmz, so the layer file is saved as a
                        // .kmz of the same base name.
                        CreatePointAndLineSegment20170711(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "点线段.kml");

                    }
                    //生成点线段模型
                    if (checkBox14.Checked)
                    {
                        createpointLinesegmentModelKmz(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "点线段模型.kml");
                    }
                    xlscount = xlscount + 1;
                    button16.Text = xlscount.ToString();

                }
            } //foreach (文件循环)

            DirectoryInfo[] pppDir = Dir.GetDirectories();
            foreach (DirectoryInfo dir in pppDir)
            {
                searthxlstokml20170711(dir.FullName);
            }





        }
        /// <summary>
        /// 生成多层叠加的点线段KMZ
        /// </summary>
        public void createpointLinesegmentKmz(string savepath)
        {
            // One zip object is handed to each builder before saving, so anything they add to it
            // lands in the same KMZ; point folders come first, then line segments, because C#
            // evaluates the + operands left to right.
            Ionic.Zip.ZipFile z = new Ionic.Zip.ZipFile();
            savekmlinkmz(z, savepath, createPointKmlWithoutXmlHeader2016616(z) + createLineSegmentKmlWithoutXmlHeader2016616(z));
        }
        /// <summary>
        /// 生成点线段模型KMZ
        /// </summary>
        public void createpointLinesegmentModelKmz(string savepath)
        {
            Ionic.Zip.ZipFile z = new Ionic.Zip.ZipFile();
            // Adds the model folders after points and line segments in the same KMZ.
            savekmlinkmz(z, savepath, createPointKmlWithoutXmlHeader2016616(z) + createLineSegmentKmlWithoutXmlHeader2016616(z) + createModelWithoutXmlHeader2016616(z));
        }
        /// <summary>
        /// Alias that keeps the 20170711 naming used by the batch walker.
        /// </summary>
        public void CreatePointAndLineSegment20170711(string savepath)
        {
            createpointLinesegmentKmz(savepath);
        }
        /// <summary>
        /// Wraps kmlfolders in the document header, with the file's base name as the document name,
        /// and in kmlend, then packs the KML into a sibling .kmz.
        /// </summary>
        private void savekmlinkmz(Ionic.Zip.ZipFile z, string savepath, string kmlfolders)
        {
            // For savepath D:\a\b点线段.kml the document name is b点线段.
            File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(savepath) + "</name>" + kmlfolders + kmlend, Encoding.UTF8);
            // An empty directory-in-archive puts the KML at the KMZ root.
            z.AddFile(savepath, "");
            // The archive takes the KML's name with a .kmz extension, so D:\a\b点线段.kml becomes
            // D:\a\b点线段.kmz.
            z.Save(Path.ChangeExtension(savepath, ".kmz"));
            // Deleting only after Save leaves the .kmz as the sole output on disk.
            File.Delete(savepath);
        }
        /// <summary>
        /// 记下本文件的第一个点和指向其它文件的点（同 createpoint），供 createbridge 生成连接线
        /// </summary>
        private void recordbridgepoints(string savefilename)
        {
            // The text box holds a 1-based row number and the grid index used below is one less
            // again; with "3" entered, LonLatStartRow is 2 and reading starts at grid row 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            firstxlsname.Add(Path.GetFileNameWithoutExtension(savefilename).Trim());
            // The first data row's coordinates stand for this file, keyed by its trimmed base name
            // in firstxlsname; the cell must hold a value or ToString throws.
            firstlon.Add(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
            firstlat.Add(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
            // Each row whose target-file column is non-blank adds its coordinates and the named
            // target to three parallel lists, so startlon, startlat and xlsnametag stay
            // index-aligned.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {
                // Null and whitespace-only cells both count as "no link" and are skipped.
                if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value != null && dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                {
                    startlon.Add(dataGridView1[LongitudeColumn, i].Value.ToString());
                    startlat.Add(dataGridView1[LatitudeColumn, i].Value.ToString());
                    xlsnametag.Add(dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim());
                }
            }
        }
        /// <summary>
        /// CSV counterpart of the xls walker: checkBox2 drives points, createbridge runs without
        /// recording bridge points first, and line output does not feed tempkmlline.
        /// </summary>
        public void searthcsvtokml(string filefoldera)
        {
            DirectoryInfo Dir = new DirectoryInfo(filefoldera);
            FileInfo[] finfo = Dir.GetFiles();  //找出所有的文件并打开

            foreach (FileInfo newFile in finfo)
            {
                if (newFile.FullName.ToLower().EndsWith(".csv"))
                {
                    opencsv(newFile.FullName);
                    // Uses createpoint rather than the dated point generators used for
                    // spreadsheets.
                    if (checkBox2.Checked)
                    {
                        createpoint(Path.ChangeExtension(newFile.FullName, ".kml")); //生成新的kml文件
                    }
                    if (isconnectotherline.Checked)
                    {
                        // Unlike the xls walkers, no recordbridgepoints call comes first, so the
                        // bridge step only has whatever the shared lists already hold.
                        createbridge(Path.GetDirectoryName(newFile.FullName));
                    }
                    if (checkBox4.Checked)
                    {
                        createlinesegment(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "线段.kml");
                    }
                    if (checkBox3.Checked)

                    {
                        creatline(Path.GetDirectoryName(newFile.FullName) + "//" + Path.GetFileNameWithoutExtension(newFile.FullName) + "线条.kml");

                    }
                    xlscount = xlscount + 1;
                    button16.Text = xlscount.ToString();

                }
            } //foreach (文件循环)

            DirectoryInfo[] pppDir = Dir.GetDirectories();
            foreach (DirectoryInfo dir in pppDir)
            {
                searthcsvtokml(dir.FullName);
            }





        }








        #endregion


#region 公共控件设置
        /// <summary>
        /// Loads the template file into dataGridView1, then rebuilds every column picker from its
        /// headers, so all pickers share one column order.
        /// </summary>
        private void button17_Click(object sender, EventArgs e)
        {
            // Clears previous results before a new template is chosen.
            listBox1.Items.Clear();
            openFileDialog1.Filter = "EXCEL文件|*.xls|CSV文件|*.csv";
            if (openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The extension test is case-sensitive, so a file ending in ".XLS" loads neither
                // branch.
                filename = openFileDialog1.FileName;
                if (filename.EndsWith(".xls"))
                {
                    GetDataFromExcelWithAppointSheetName(filename);
                }
                else if (filename.EndsWith(".csv"))
                {
                    GetDataSetFromCSV(Directory.GetParent(filename).ToString(), Path.GetFileName(filename));
                }
                //当打开XLS文件时，将字段加入到用作字段选择的combox中
                ((System.Data.DataTable)dataGridView1.DataSource).Columns.Add("未选定");
                // Rebinding to a copy of the table refreshes the grid so it shows the placeholder
                // column added just above.
                dataGridView1.DataSource = ((System.Data.DataTable)dataGridView1.DataSource).Copy();
                NormalIconScalcomboBox6.Items.Clear();
                NormalIconColorcomboBox7.Items.Clear();
                NormalIconHrefcomboBox5.Items.Clear();
                NormalLabelColorcomboBox1.Items.Clear();


                NormalLabelScalcomboBox3.Items.Clear();
                NormalLineColorcomboBox13.Items.Clear();
                NormalLineColorcomboBox13.Items.Clear();
                NormalLineScalecomboBox12.Items.Clear();
                HighlightIconColorcomboBox9.Items.Clear();
                HighlightIconHrefcomboBox4.Items.Clear();
                HighlightIconScalecomboBox8.Items.Clear();
                HighlightLabelColorcomboBox11.Items.Clear();
                HighlightLabelScalecomboBox10.Items.Clear();
                HighlightLineColorcomboBox15.Items.Clear();
                HightlightLineScalecomboBox14.Items.Clear();
                targetexcelnamecomboBox1.Items.Clear();
                LatitudeColumncomboBox1.Items.Clear();
                LongitudeColumncomboBox1.Items.Clear();
                LatitudeColumncomboBox2.Items.Clear();
                LongitudeColumncomboBox2.Items.Clear();
                IconNameColumns.Items.Clear();
                IconInnerTextColumns.Items.Clear();
                checkedListBox2.Items.Clear();
                DatagridViewHeadText.Clear();
                IconInnerImageColumns.Items.Clear();
                
                ModelColumnscomboBox1.Items.Clear();
                 // Each picker gets the same header list, so a SelectedIndex in any of them equals
                 // the grid column index the generators read.
                 for (int i = 0; i < dataGridView1.Columns.Count; i++) //加入区域三的信息比较
                {
                    // DatagridViewHeadText is refilled in the same order, keeping it index-aligned
                    // with the pickers.
                    DatagridViewHeadText.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    NormalIconScalcomboBox6.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    NormalIconColorcomboBox7.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    NormalIconHrefcomboBox5.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    NormalLabelColorcomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    NormalLabelScalcomboBox3.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    NormalLineColorcomboBox13.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    NormalLineScalecomboBox12.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    HighlightIconColorcomboBox9.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    HighlightIconHrefcomboBox4.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    HighlightIconScalecomboBox8.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    HighlightLabelColorcomboBox11.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    HighlightLabelScalecomboBox10.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    HighlightLineColorcomboBox15.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    HightlightLineScalecomboBox14.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    targetexcelnamecomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    LatitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    LongitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    LatitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    LongitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    IconNameColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    IconInnerTextColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    checkedListBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    IconInnerImageColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    ModelColumnscomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                }
                   
                // Count - 1 is the appended placeholder column, so each picker starts at
                // "unselected"; a 5-column sheet has 6 grid columns and selects index 5.
                LatitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count-1;  //纬度名称,初始化为最后一行
                LongitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1; //经度名称 
                NormalIconColorcomboBox7.SelectedIndex=dataGridView1.Columns.Count - 1 ; //一般颜色，初始化为最后一行
                NormalIconHrefcomboBox5.SelectedIndex = dataGridView1.Columns.Count - 1; //图标地址，初始化为最后一行
                NormalIconScalcomboBox6.SelectedIndex = dataGridView1.Columns.Count - 1; //图标大小，初始化为最后一行
                NormalLabelColorcomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1; //缺省Lable颜色,初始化为最后一行
                NormalLabelScalcomboBox3.SelectedIndex = dataGridView1.Columns.Count - 1 ; //缺省lable大小，初始化为最后一行
                HighlightIconColorcomboBox9.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮图标颜色，初始化为最后一行
                HighlightIconHrefcomboBox4.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮图标地址，初始化为最后一行
                HighlightIconScalecomboBox8.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮图标大小，初始化为最后一行
                HighlightLabelColorcomboBox11.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮图标Lable颜色，初始化为最后一行
                HighlightLabelScalecomboBox10.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮图标Lable大小，初始化为最后一行

                NormalLineColorcomboBox13.SelectedIndex = dataGridView1.Columns.Count - 1; //线段颜色，初始化为最后一行
                NormalLineScalecomboBox12.SelectedIndex = dataGridView1.Columns.Count - 1; //线段常态大小，初始化为最后一行
                
                HighlightLineColorcomboBox15.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮线段颜色，初始化为最后一行
                HightlightLineScalecomboBox14.SelectedIndex = dataGridView1.Columns.Count - 1; //高亮线段大小，初始化为最后一行


                ModelColumnscomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1; //模型相对高度显示，初始化为最后一行
                //基础设置完成

                isXlsFileOpen = true;
                
            }
        }
        #endregion

        #region 线宽和颜色设置
        /// <summary>
        /// Stores the normal line color only in the button's BackColor, which is where it must be
        /// read back from.
        /// </summary>
        private void NormalLineColorButton8_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                NormalLineColorButton8.BackColor = colorDialog1.Color;

            }
        }

        /// <summary>
        /// Stores the highlight line color in the button's BackColor.
        /// </summary>
        private void HighLightLineColorbutton9_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                HighLightLineColorbutton9.BackColor = colorDialog1.Color;

            }
        }

        private void label115_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Keeps LatitudeColumn in step with the picker; recordbridgepoints also reads both
        /// coordinate pickers directly.
        /// </summary>
        private void LatitudeColumncomboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
        }

        #endregion


        #region 批量生成
        /// <summary>
        /// Runs only after a template has been opened, because the batch root is the template's
        /// folder.
        /// </summary>
        private void 批量生成ToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            // A null or blank filename means no template, so a message is shown instead.
            if (filename != null && filename.Trim() != "")
            {
                    // Cleared first so the combined file holds only fragments from this run.
                    tempkmlline = "";
                    searthxlstokml20170711(Path.GetDirectoryName(filename));  //批量转换
                    // The last path segment names the combined file; for C:\data\route\a.xls it is
                    // "route".
                    string[]  mk1 = Path.GetDirectoryName(filename).Split(Path.DirectorySeparatorChar);
                    string filename1 = mk1[mk1.Length - 1];
                    // The combined KML is written to the application startup folder, for example
                    // startup\route.kml, not to the data folder.
                    File.WriteAllText(System.Windows.Forms.Application.StartupPath + Path.DirectorySeparatorChar + filename1 + ".kml", kmlstartconname + filename1 + "</name>" + tempkmlline + "</Document></kml>", Encoding.UTF8);
                    if (MessageBox.Show("已经生成,是否打开所在文件夹", ",ok", MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        // Opens the template's folder, where the per-file outputs were written;
                        // quotes keep paths with spaces intact.
                        System.Diagnostics.Process.Start("Explorer.exe", "\"" + Path.GetDirectoryName(filename) + "\"");
                    }

                
            }
            else
            {
                MessageBox.Show("请确定是否打开模板表并且设置好参数");
            }


 
        }
        #endregion

        #region 创建样式和placemark
        /// <summary>
        /// Builds a KML Style with a line color and width plus a fill color; values go in as given,
        /// with no escaping.
        /// </summary>
        public string creatpolygonStyle(string id, string linecolor, string linewidth, string polystylecolor)
        {
            // Doubled quotes in the verbatim string produce the literal quotes around the id
            // attribute.
            return string.Format(@"<Style id=""{0}""><LineStyle><color>{1}</color><width>{2}</width></LineStyle><PolyStyle><color>{3}</color></PolyStyle></Style>", id, linecolor, linewidth, polystylecolor);
        }

        /// <summary>
        /// Builds one extruded, tessellated polygon placemark whose outer ring takes the
        /// coordinates string unchanged.
        /// </summary>
        public string creatpolygonplacemark(string pname, string pdesc, string styleurl, string altmode, string coordnates)
        {
            // A '#' is prefixed to styleurl, so callers pass the bare style id used in
            // creatpolygonStyle.
            return string.Format(@"<Placemark><name>{0}</name><description>{1}</description><styleUrl>#{2}</styleUrl><Polygon><extrude>1</extrude><tessellate>1</tessellate><altitudeMode>{3}</altitudeMode><outerBoundaryIs><LinearRing><coordinates>{4}</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>", pname, pdesc, styleurl, altmode, coordnates);
        }
        #endregion

        #region 单元格转坐标区
        public void getcoordinatesfromgrid(DataGridView dgv, int row)
        {

        }
        #endregion





        #region 求一个多边形的质心
        /// <summary>
        /// Shoelace-formula centroid, area and perimeter of a closed polygon; returns 0 on success,
        /// 1 for fewer than 3 vertices and 2 when the signed area sums to exactly zero, and leaves
        /// length untouched in both failure cases.
        /// </summary>
        private int polyCentriod(PointF[] p, int n , ref PointF Centroid, ref float area, ref float length)
        {
            // 求一个多边形的质心
            // P-顶点(x,y)
            // n-顶点个数
            // Centroid-计算得出的多边形的质心
            // area-计算得出的多边形的面积
            // 返回 - 0:计算成功 1:错误 2:面积约等于0

            int i, j;
            float ai;
            float atmp = 0, xtmp = 0, ytmp = 0, ltmp=0;
            // Two points enclose no area, so these are rejected before any division.
            if (n < 3) return 1;
            // j starts at the last vertex and then trails i, so the closing edge from vertex n-1
            // back to 0 is included.
            j = n - 1;
            // The j = i++ step sets j to the old i, walking edges (n-1,0), (0,1), … (n-2,n-1).
            for (i = 0; i < n; j= i++)
            {
                // The cross product of each edge's endpoints gives twice its signed area
                // contribution; for the unit square (0,0),(1,0),(1,1),(0,1) these are 0, 0, 1, 1.
                ai = p[j].X * p[i].Y - p[i].X * p[j].Y;
                atmp += ai;
                xtmp += (p[i].X + p[j].X) * ai;
                ytmp += (p[i].Y + p[j].Y) * ai;
                ltmp += System.Convert.ToSingle(Math.Sqrt(System.Convert.ToDouble((p[i].X -p[j].X) * (p[i].X-p[j].X) + (p[i].Y - p[j].Y) * (p[i].Y - p[j].Y))));
            }
            // Half the sum is the signed area: the square's sum is 2, giving 1.
            area = atmp / 2;
            // An exact zero is tested, so near-degenerate polygons still divide by a tiny value.
            if (atmp != 0)
            {
                // Cx = Σ(xi+xj)·ai / (6A) and 6A = 3·atmp; for the square xtmp = 3 and atmp = 2,
                // so Cx = 0.5, and likewise Cy = 0.5.
                Centroid.X = (float)(xtmp / (3 * atmp));
                Centroid.Y = (float)(ytmp / (3 * atmp));
                length =ltmp ;                
                // The sign is dropped only after the centroid is computed with the signed sum, so
                // clockwise and counter-clockwise vertex orders give the same centroid and a
                // positive area.
                if (area < 0) area = -area;
                return 0;
            }
            else return 2;
        }
        #endregion




    }
}
