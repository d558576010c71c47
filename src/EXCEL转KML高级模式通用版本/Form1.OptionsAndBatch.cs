/*
 * Turns spreadsheet data and form options into KML and KMZ output, and runs the same work over
 * whole folders. The model export copies combo and checklist choices into fields. It then walks
 * the grid rows and builds one 3D-model placemark per row through km. It writes a temporary .kml,
 * zips it with the model and texture files into a .kmz, and deletes the .kml. Loading a file
 * refills every column picker from the grid headers and appends a "无" column as the default
 * choice. The batch searches recurse through folders and call the point and line builders chosen
 * by checkboxes. Checkbox and radio handlers only mirror control state into bool fields that other
 * methods read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;
using Excel = Microsoft.Office.Interop.Excel;
using System.Linq;
using Win32;
using Ionic.Zip;
using KML处理专家;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        #region 变量定义

        public string filename;//当前加载文件的路径
        public int TablehasLonStart;//是否存在经纬度标头
        public int LonLatStartRow;//经纬度从哪行开始
        public int LongitudeColumn;//经度从哪列开始
        public int LatitudeColumn;//纬度从哪列开始
        /// <summary>
        /// These int fields hold grid column indexes, not colours or scales. CreatModelButton_Click
        /// copies each one from its combo's SelectedIndex, which is -1 when nothing is selected.
        /// </summary>
        public int NormalIconColor;//普通状态图标颜色
        public int NormalIconScal;//普通状态图标比例
        public int HighlightIconColor;//高亮状态图标颜色
        public int HighlightLabelColor;//高亮状态标签颜色
        public int NormalIconHref;//普通状态图标URL
        public int HighlightIconHref;//高亮状态图标URL
        public int NormalLabelScal;//普通状态标签比例
        public int HighlightIconScale;//高亮状态图标比例
        public int NormalLabelColor;//普通状态标签颜色
        public int HighlightLabelScale;//高亮状态标签比例
        /// <summary>
        /// These strings, together with kmldata and IconSyle, are reset to "" at the start of every
        /// model export, so nothing from an earlier run carries over.
        /// </summary>
        private string description;
        private string yyfg;
        private string IconSyle;
        private string kmldata;
        public string plackname;//placemark名称
        /// <summary>
        /// kml里地物的追加三维模型
        /// </summary>
        public string modelHeadingText;
        /// <summary>
        /// Line-style column indexes, copied from their combos' SelectedIndex in the same way as
        /// the icon and label fields.
        /// </summary>
        public int NormalLineColor;
        public int NormalLineScale;
        public int HighlightLineColor;
        public int HighlightLineScale;
        /// <summary>
        /// Grid column whose cell text becomes each model placemark's heading. It is only read when
        /// the heading combo's text is not "无".
        /// </summary>
        public int modelHeadingIndex;
        /// <summary>
        /// Per-row model file name that is put into the placemark. Only the file name is kept
        /// because the zip stores every file at its root.
        /// </summary>
        private string modelforldertemp;
        /// <summary>
        /// Folder chosen with button8, also shown in ModelSourceFoldertextBox2.
        /// </summary>
        private string modelforlder;
        /// <summary>
        /// Concatenation of every model placemark built in one export, placed between
        /// km.modekmlhead and km.modekmlend.
        /// </summary>
        private string modelcollection;
        /// <summary>
        /// "lon,lat" string built from dmf2d output when the DMS checkbox is on.
        /// </summary>
        private string modellatlon;

        /// <summary>
        /// Incremented once per converted file by both batch searches, and shown as button16's text
        /// as a running count.
        /// </summary>
        private int xlscount;


        /// <summary>
        /// dataGridView1数据
        /// </summary>
        public DataGridView dataGridView1;
        /// <summary>
        /// listbox
        /// </summary>
        public ListBox listBox1;
        /// <summary>
        /// 普通模式图标 网址         
        /// </summary>
        public ComboBox NormalIconHrefcomboBox5;
        /// <summary>
        /// 普通模型图标比例
        /// </summary>
        public ComboBox NormalIconScalcomboBox6;
        /// <summary>
        /// 普通模式图标颜色
        /// </summary>
        public ComboBox NormalIconColorcomboBox7;      
        /// <summary>
        /// 普通标签比例
        /// </summary>
        public ComboBox NormalLabelScalcomboBox3;
        /// <summary>
        /// 普通状态标签颜色
        /// </summary>
        public ComboBox NormalLabelColorcomboBox1;         
        /// <summary>
        /// 高亮图标网址
        /// </summary>
        public ComboBox HighlightIconHrefcomboBox4;
        /// <summary>
        /// 高亮图标比例
        /// </summary>
        public ComboBox HighlightIconScalecomboBox8;
        /// <summary>
        /// 高亮图标色彩
        /// </summary>
        public ComboBox HighlightIconColorcomboBox9;
        /// <summary>
        /// 高亮字体比例
        /// </summary>
        public ComboBox HighlightLabelScalecomboBox10;
        /// <summary>
        /// 高亮字体颜色
        /// </summary>
        public ComboBox HighlightLabelColorcomboBox11;

        /// <summary>
        /// 高亮线条比例
        /// </summary>
        public ComboBox HightlightLineScalecomboBox14;
        /// <summary>
        /// Highlight line colour column picker. Its SelectedIndex becomes HighlightLineColor.
        /// </summary>
        public ComboBox HighlightLineColorcomboBox15;
        /// <summary>
        /// 普通线条比例
        /// </summary>
        public ComboBox NormalLineScalecomboBox12;
        /// <summary>
        /// 普通线条色彩
        /// </summary>
        public ComboBox NormalLineColorcomboBox13;

        /// <summary>
        /// 高亮线条颜色
        /// </summary>
        public Button HighLightLineColorbutton9;
        /// <summary>
        /// 普通状态线颜色
        /// </summary>
        public Button NormalLineColorButton8;      
  
        /// <summary>
        /// 颜色选择
        /// </summary>
        public ColorDialog colorDialog1;

        /// <summary>
        /// 图标图片列选择
        /// </summary>
        public CheckedListBox IconInnerImageColumns;
        /// <summary>
        /// 图标文字列选择
        /// </summary>
        public CheckedListBox IconInnerTextColumns;
        /// <summary>
        /// 图标名字列选择
        /// </summary>
        public CheckedListBox IconNameColumns;
        /// <summary>
        /// 起始顺序数从大
        /// </summary>
        public TextBox textBox6;
        /// <summary>
        /// Its text is parsed with Convert.ToInt32 into TablehasLonStart at the start of the model
        /// export, so non-numeric text throws there.
        /// </summary>
        public TextBox textBox1;


        #endregion

        #region 坐标转换入口


        //计算目标某个横坐标偏移后的坐标

        private string ConvertDistanceToLogLat(float distance, string logLatPtStr, double angle)
        {
            // Moves a point given as "(lon,lat)" by distance kilometres along bearing angle
            // degrees, measured clockwise from north. It uses a flat approximation of 111 km per
            // degree of latitude and 111·cos(lat) km per degree of longitude.
            string returnLogLat = null;

            // 解析原始字符串
            string[] logLatPt = logLatPtStr.Split(new char[] {','});

            double logValue = Convert.ToDouble(logLatPt[0].Replace("(", ""));
            double latValue = Convert.ToDouble(logLatPt[1].Replace(")", ""));



            // Example: distance 1.11, angle 90, lat 0 gives sin 90 = 1 and cos 0 = 1, so dLng =
            // lon + 1.11/111 = lon + 0.01. dLat changes only by the tiny floating remainder of cos
            // 90.
            double dLng = logValue + distance * Math.Sin(angle * Math.PI / 180) / (111 * Math.Cos(latValue * Math.PI / 180));
            double dLat = latValue + distance * Math.Cos(angle * Math.PI / 180) / 111;
            // 结果
         
            return dLng + "," + dLat;
        }

        /// <summary>
        /// Same offset as the overload above, but longitude and latitude arrive as separate
        /// strings. The result is a KML coordinate triple "lon,lat,0" with zero altitude. When
        /// isdfm is set, both values are first converted through dmf2d.
        /// </summary>
        private string ConvertDistanceToLogLat(float distance, string logPtStr,string LatPtStr, double angle,bool isdfm)
        {
            string returnLogLat = null;
            if (isdfm)
            {
                double logValue = Convert.ToDouble(dmf2d(logPtStr));
                double latValue = Convert.ToDouble(dmf2d(LatPtStr));



                // Example: distance 2.22, angle 0, lat 30 gives sin 0 = 0, so dLng = lon, and dLat
                // = lat + 2.22/111 = lat + 0.02.
                double dLng = logValue + distance * Math.Sin(angle * Math.PI / 180) / (111 * Math.Cos(latValue * Math.PI / 180));
                double dLat = latValue + distance * Math.Cos(angle * Math.PI / 180) / 111;
                return dLng + "," + dLat + ",0";
            }
            else
            {
                // Plain decimal-degree strings are parsed directly. Non-numeric text throws
                // FormatException.
                double logValue = Convert.ToDouble(logPtStr);
                double latValue =  Convert.ToDouble(LatPtStr);



                double dLng = logValue + distance * Math.Sin(angle * Math.PI / 180) / (111 * Math.Cos(latValue * Math.PI / 180));
                double dLat = latValue + distance * Math.Cos(angle * Math.PI / 180) / 111;
                // 结果
                return dLng + "," + dLat + ",0";
            }
          
        }

        //转换度到度分秒的格式
        private string ConvertLogLatToString(double lon)
        {
            // Builds a degree-minute-second string by splitting the decimal text at '.'. Example:
            // 116.51 gives "116°". The remainder 0.51·60 = 30.6 gives "30′", and round(0.6·60) =
            // 36 gives "36″", so the result is "116°30′36″". For 116.5 the minutes are exactly 30
            // with no '.', so the seconds part is left out: "116°30′".
            string logString = null;

            string str = lon.ToString();
            string[] str2 = str.Split(new char[] { '.' });



            logString += str2[0] + "°";

            // The fraction is taken as lon minus the integer part read back from the string, then
            // scaled to minutes.
            double l = (lon - System.Convert.ToDouble(str2[0])) * 60;
            string[] str3 = l.ToString().Split(new char[] { '.' });

            logString += str3[0] + "′";
            // Seconds are appended only when the minutes value has a fractional part.
            if (str3.Length > 1)
            {
                double s = Math.Round((l - Convert.ToDouble(str3[0])) * 60, 0);
                logString += s.ToString() + "″";
            }


            return logString;

        }


        #endregion

        #region 共享和非共享 3维模型
        /// <summary>
        /// 返回3维模型kml
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <param name="savepath"></param>
        /// <returns></returns>
        public void CreatModelButton_Click(object sender, EventArgs e,string savepath)
        {
            // cantuse blocks the whole export before any state is touched.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }   
            // The button stays disabled while rows are processed and the KMZ is written, and is
            // re-enabled at the end.
            CreatModelButton.Enabled = false;

            TablehasLonStart = Convert.ToInt32(textBox1.Text);//是否有经纬度位置
            // textBox6 holds a 1-based row number, so 1 is subtracted here. The row loop below
            // subtracts 1 again.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;

            //记录是否是标注模式
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            // Each style field receives the column index chosen in its combo. In this method only
            // ModelColumnscomboBox1 and modelHeadingIndex are used to read row cells.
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


            // Shared lists and strings are cleared so that columns, placemarks and file paths from
            // a previous export do not reach this one.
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


            // Checked positions are stored as index strings. Because button17_Click fills every
            // checklist from the grid headers in column order, index j means grid column j.
            for (int j = 0; j < IconNameColumns.Items.Count; j++)
            {
                if (IconNameColumns.GetItemChecked(j) == true)
                {
                    pointnamearray.Add(j.ToString());
                }
                
            }


            for (int j = 0; j < IconInnerTextColumns.Items.Count; j++)
            {
                if (IconInnerTextColumns.GetItemChecked(j) == true)
                {
                    pointdescriptionarray.Add(j.ToString());
                }
                
            }

            for (int j = 0; j < IconInnerImageColumns.Items.Count; j++)
            {
                if (IconInnerImageColumns.GetItemChecked(j) == true)
                {
                    pointpicturearray.Add(j.ToString());
                }
                
            }


            // The loop starts at the textBox6 value minus two. For example, 3 gives LonLatStartRow
            // 2 and a first row index of 1.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {
                // Rows whose longitude cell is null or blank are skipped entirely.
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        // Rows whose model column holds "无" get no model placemark. "无" is also
                        // the name of the extra column that button17_Click adds as the default
                        // choice.
                        if (dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString() != "无")
                        {
                            // Shared mode uses one .dae for every row. The path is added to
                            // modelist only once and only when it is not blank. The placemark
                            // references just its file name.
                            if (isShare3dModel)
                            {
                                modelforldertemp = Path.GetFileName(ShareModePathtextBox2.Text);
                                if (!modelist.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                {
                                    modelist.Add(ShareModePathtextBox2.Text);
                                }

                            }
                            else
                            {
                                // Non-shared mode builds the model path from the source folder and
                                // the row's cell text. Each distinct non-blank path is added once,
                                // and only the file name is kept for the placemark.
                                modelforldertemp = ModelSourceFoldertextBox2.Text + "\\" + dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
                                if (!modelist.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                                {
                                    modelist.Add(modelforldertemp);
                                }
                                modelforldertemp = Path.GetFileName(modelforldertemp);

                            }

                            // The placemark is named from the row's chosen name columns, with "模型"
                            // appended.
                            plackname = creatpointname(i);

                            // The heading defaults to "0" when no heading column is chosen or when
                            // the row's heading cell is empty.
                            if (modelHeadingcomboBox2.Text != "无")
                            {
                                if (dataGridView1[modelHeadingIndex, i].Value.ToString() != "")
                                {
                                    modelHeadingText = dataGridView1[modelHeadingIndex, i].Value.ToString();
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


                            // The DMS checkbox is tested first, so it wins when both it and
                            // PTKcheckBox5 are checked. Without either, the raw cell text is used
                            // as "lon,lat".
                            if (checkBox5DMS.Checked)
                            {

                                modellatlon = dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString());

                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                            }
                            else if (PTKcheckBox5.Checked)
                            {

                                modelcollection +=
                                km.creat3dplacemark(plackname + "模型", modelforldertemp,
                                PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);


                            }
                            else
                            {

                                modelcollection += km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString(), modelHeadingText);
                            }
                        }

                    }

                }


            }

            // The extension is forced to .kml before writing. For example "out" becomes "out.kml"
            // and "out.txt" becomes "out.txt.kml".
            if ((System.IO.Path.GetExtension(savepath)) != ".kml")
            {

                savepath = savepath + ".kml";
            }

            // The document name is the save file's base name, closed here with "</name>", followed
            // by all placemarks and km.modekmlend.
            string tempcontent = km.modekmlhead + Path.GetFileNameWithoutExtension(savepath) + "</name>"
                        + modelcollection + km.modekmlend;


            // The KML is written to disk only so it can be added to the zip. It is deleted after
            // the KMZ is saved.
            File.WriteAllText(savepath, tempcontent);

            // Adding the KML path to modelist puts it into the archive alongside the model files.
            modelist.Add(savepath);
            string[] temparray = ShareModePathtextBox2.Text.Split(new char[] { '\\' });

            // Five texture files, texture0.png to texture4.png, are added from the folder of the
            // shared .dae or from the model source folder. Names that do not exist are dropped by
            // the filter below.
            if (isShare3dModel)
            {
                 temparray = ShareModePathtextBox2.Text.Split(new char[] { '\\' });
                 modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture0.png");
                 modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture1.png");
                 modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture2.png");
                 modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture3.png");
                 modelist.Add(Path.GetDirectoryName(ShareModePathtextBox2.Text) + "\\texture4.png");
                 
            }
            else
            {
                modelist.Add(ModelSourceFoldertextBox2.Text + "\\texture0.png");
                modelist.Add(ModelSourceFoldertextBox2.Text + "\\texture1.png");
                modelist.Add(ModelSourceFoldertextBox2.Text + "\\texture2.png");
                modelist.Add(ModelSourceFoldertextBox2.Text + "\\texture3.png");
                modelist.Add(ModelSourceFoldertextBox2.Text + "\\texture4.png");
            }


            var zipper = new Ionic.Zip.ZipFile();
            
            // Only paths that exist as a file or directory are passed to the zip.
            IEnumerable<string> linqQuery = modelist.OfType<string>().Where(f => File.Exists(f) || Directory.Exists(f));
            // An empty archive directory places every entry at the zip root. This is why the
            // placemarks reference bare model file names.
            zipper.AddFiles(linqQuery, "");

            // The KMZ gets the same path with a .kmz extension. For example C:\out\a.kml becomes
            // C:\out\a.kmz.
            zipper.Save(Path.ChangeExtension(savepath,".kmz"));


            // Removing the temporary KML and clearing modelist leave only the KMZ and an empty
            // list for the next export.
            File.Delete(savepath);
            modelist.Clear();
            linqQuery = modelist.OfType<string>();
            CreatModelButton.Enabled = true;
        }
        #endregion

        #region 非共享模式按钮

        /// <summary>
        /// Sets the folder that non-shared mode combines with each row's model cell to build a
        /// model path.
        /// </summary>
        private void button8_Click(object sender, EventArgs e)
        {
            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                modelforlder = folderBrowserDialog1.SelectedPath;
                ModelSourceFoldertextBox2.Text = modelforlder;
            }

        }
        #endregion

        #region 突出模式
        /// <summary>
        /// 突出状态
        /// </summary>
        public bool isHightlightMode;
        /// <summary>
        /// Mirrors the checkbox into isHightlightMode for code that reads that flag.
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
        #endregion

        #region 共享或不共享模式
        /// <summary>
        /// 开始生成3D模型共享
        /// </summary>
        private bool isShare3dModel;
        /// <summary>
        /// Chooses the single .dae used in shared mode. The Filter set here stays on
        /// openFileDialog1 until another handler sets its own.
        /// </summary>
        private void button9_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "dae模型|*.dae";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                ShareModePathtextBox2.Text = openFileDialog1.FileName;
            }
        }

        /// <summary>
        /// isShare3dModel decides, in CreatModelButton_Click, between one shared model and per-row
        /// model files.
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

        #endregion

        #region checkbox
        /// <summary>
        /// Checks every name column.
        /// </summary>
        private void button10_Click(object sender, EventArgs e)
        {

            for (int i = 0; i <IconNameColumns.Items.Count; i++)
            {
                IconNameColumns.SetItemChecked(i, true);
            }
            

        }

        /// <summary>
        /// Inverts the check state of each name column.
        /// </summary>
        private void button11_Click(object sender, EventArgs e)
        {

            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {    
                    if (IconNameColumns.GetItemChecked(i))
                    {

                        IconNameColumns.SetItemChecked(i, false);
                    }
                    else
                    {

                        IconNameColumns.SetItemChecked(i, true);
                    }
                
            }

        }

        /// <summary>
        /// Checks every text column.
        /// </summary>
        private void button13_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                IconInnerTextColumns.SetItemChecked(i, true);
            }
        }
        /// <summary>
        /// Same as button13's handler, callable from other code.
        /// </summary>
        public void checkalltext()
        {
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                IconInnerTextColumns.SetItemChecked(i, true);
            }
        }
        /// <summary>
        /// Checks text columns from index j to the end. A j at or past Count checks nothing, and a
        /// negative j makes SetItemChecked throw.
        /// </summary>
        public void checkalltextfromnumber(int j)
        { 
            for (int i = j; i < IconInnerTextColumns.Items.Count; i++)
            {
                IconInnerTextColumns.SetItemChecked(i, true);
            }
        }

        /// <summary>
        /// Inverts the check state of each text column.
        /// </summary>
        private void button12_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {

                    IconInnerTextColumns.SetItemChecked(i, false);
                }
                else
                {

                    IconInnerTextColumns.SetItemChecked(i, true);
                }
                
            }
        }





        /// <summary>
        /// Checks every image column.
        /// </summary>
        private void button15_Click(object sender, EventArgs e)
        {

            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                IconInnerImageColumns.SetItemChecked(i, true);
            }
        }

        /// <summary>
        /// Inverts the check state of each image column.
        /// </summary>
        private void button14_Click(object sender, EventArgs e)
        {

            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {

                    IconInnerImageColumns.SetItemChecked(i, false);
                }
                else
                {

                    IconInnerImageColumns.SetItemChecked(i, true);
                }
            }
        }

        #endregion


        /// <summary>
        /// Latitude and longitude column pickers. After a file loads, both default to the trailing
        /// "无" column.
        /// </summary>
        public ComboBox LatitudeColumncomboBox1;
        public ComboBox LongitudeColumncomboBox1;
        /// <summary>
        /// 基础模型加载源文件夹
        /// </summary>
        public TextBox ModelSourceFoldertextBox2;
        /// <summary>
        /// 模型加载列
        /// </summary>
        public ComboBox ModelColumnscomboBox1;

        /// <summary>
        /// 两种模式按钮
        /// </summary>
        public Button CreatModelButton;

        /// <summary>
        /// 载入模型 文件夹浏览
        /// </summary>
        public FolderBrowserDialog folderBrowserDialog1;
        /// <summary>
        /// 是否突出显示
        /// </summary>
        public CheckBox HighlightModeCheckedBox;

        /// <summary>
        /// 共享模型
        /// </summary>
        public TextBox ShareModePathtextBox2;
        /// <summary>
        /// 共享模型
        /// </summary>
        public CheckBox ShareModelcheckBox1;

        /// <summary>
        /// Second latitude and longitude pickers. button17_Click fills them with the same headers
        /// but sets no selection.
        /// </summary>
        public ComboBox LatitudeColumncomboBox2;
        public ComboBox LongitudeColumncomboBox2;

        /// <summary>
        /// 批量转换
        /// </summary>
        public RadioButton InSameRowradioButton2;
        /// <summary>
        /// 批量转换
        /// </summary>
        public RadioButton InSameColumnradioButton;
        /// <summary>
        /// 批量转换
        /// </summary>
        public Button button16;

        /// <summary>
        /// Opens a new, non-modal about window on every click.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            关于 f = new 关于();
            f.Show();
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
        /// cantuse makes CreatModelButton_Click show a message and return at once.
        /// </summary>
        public bool isreg;
        public bool cantuse;



        //批量转换目标excel名称
        public ComboBox targetexcelnamecomboBox1;



        /// <summary>
        /// When checked, the batch searches call createbridge with each converted file's folder.
        /// </summary>
        public CheckBox isconnectotherline;
        /// <summary>
        /// 创建点kml
        /// </summary>
        public CheckBox checkBox2;
        /// <summary>
        /// 创建线段KML
        /// </summary>
        public CheckBox checkBox3;
        /// <summary>
        /// 连接时排序
        /// </summary>
        public CheckBox checkBox4;
        /// <summary>
        /// 是否需要一个excel包含所有文件的点
        /// </summary>
        public RadioButton radioButton1isinsamexls;
        /// <summary>
        /// 所有经纬度是度格式
        /// </summary>
        public CheckBox checkBox5DMS;
        /// <summary>
        /// 相同xls表架的名字列表
        /// </summary>
        public RadioButton InSameColumnradioButtonAndName;



        /// <summary>
        /// PTK度格式
        /// </summary>
        public CheckBox PTKcheckBox5;     
     
        /// <summary>
        /// 模型姿态选择
        /// </summary>
        public ComboBox modelHeadingcomboBox2;

        /// <summary>
        /// 同一列转换
        /// </summary>
        private bool isSameColumn;
        /// <summary>
        /// Like the other radio handlers below, this one runs on both check and uncheck, so the
        /// flag always matches its button.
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
        /// 同一列名称转换
        /// </summary>
        private bool isSameColumAndName;
        /// <summary>
        /// Keeps isSameColumAndName equal to the radio button's state.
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
        /// 同一行转换
        /// </summary>
        private  bool isSameRow;
        /// <summary>
        /// Keeps isSameRow equal to the radio button's state.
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
        /// 是否一个excel包含所有文件
        /// </summary>
        private bool isinsamexls;
        /// <summary>
        /// Keeps isinsamexls equal to the radio button's state.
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

        /// <summary>
        /// Runs the .xls batch on the chosen folder and all its subfolders.
        /// </summary>
        private void button16_Click(object sender, EventArgs e)

        {

            if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
            {
                searthxlstokml(folderBrowserDialog1.SelectedPath);
            }
        }

        /// <summary>
        /// 批量创建xls成kml
        /// </summary>
        /// <param name="filefoldera"></param>
        public void searthxlstokml(string filefoldera)
        {


            // Converts every .xls in the folder, then recurses into each subfolder, depth first.
            // The suffix test ignores case and does not match .xlsx.
            DirectoryInfo folder = new DirectoryInfo(filefoldera);

            FileInfo[] files = folder.GetFiles();

            foreach (FileInfo file in files)
            {
                if (file.FullName.ToLower().EndsWith(".xls"))
                {
                    // openxls must run first, because each builder below reads the data it has
                    // just loaded.
                    openxls(file.FullName);

                    if (checkBox2.Checked)
                    {
                        // The point KML is written beside the source file. For example
                        // C:\data\a.xls gives C:\data\a.kml.
                        createpoint20151213(Path.ChangeExtension(file.FullName, ".kml"));
                    }
                    if (isconnectotherline.Checked)
                    {
                        createbridge(Path.GetDirectoryName(file.FullName));
                    }

                    if (checkBox4.Checked)
                    {
                        // Segment and line outputs share the folder and base name, with "线段" or
                        // "线条" appended before .kml.
                        createline20151208(Path.GetDirectoryName(file.FullName) + "//" + Path.GetFileNameWithoutExtension(file.FullName) + "线段.kml");
                    }
                    if (checkBox3.Checked)
                    {
                        creatline(Path.GetDirectoryName(file.FullName) + "//" + Path.GetFileNameWithoutExtension(file.FullName) + "线条.kml");
                    }

                    xlscount++;
                    button16.Text = xlscount.ToString();

                }
            }
            // Subfolders are searched only after all files in this folder are done.
            DirectoryInfo[] dirs = folder.GetDirectories();

            foreach (DirectoryInfo dirinfo in dirs)
            {
                searthxlstokml(dirinfo.FullName); 

            }
        }


        /// <summary>
        /// 批量创建csv成kml
        /// </summary>
        /// <param name="filefoldera"></param>
        public void searthcsvtokml(string filefoldera)
        {


            // Same walk as searthxlstokml, but for .csv files. It loads with opencsv and uses
            // createpoint and createlinesegment for the point and segment outputs.
            DirectoryInfo folder = new DirectoryInfo(filefoldera);

            FileInfo[] files = folder.GetFiles();

            foreach (FileInfo file in files)
            {
                if (file.FullName.ToLower().EndsWith(".csv"))
                {
                    opencsv(file.FullName);

                    if (checkBox2.Checked)
                    {
                        createpoint(Path.ChangeExtension(file.FullName, ".kml"));
                    }
                    if (isconnectotherline.Checked)
                    {
                        createbridge(Path.GetDirectoryName(file.FullName));
                    }

                    if (checkBox4.Checked)
                    {
                        createlinesegment(Path.GetDirectoryName(file.FullName) + "//" + Path.GetFileNameWithoutExtension(file.FullName) + "线段.kml");
                    }
                    if (checkBox3.Checked)
                    {
                        creatline(Path.GetDirectoryName(file.FullName) + "//" + Path.GetFileNameWithoutExtension(file.FullName) + "线条.kml");
                    }

                    xlscount++;
                    button16.Text = xlscount.ToString();

                }
            }
            // Recursion into subfolders follows the same order as in the .xls search.
            DirectoryInfo[] dirs = folder.GetDirectories();

            foreach (DirectoryInfo dirinfo in dirs)
            {
                searthcsvtokml(dirinfo.FullName);

            }
        }
        private void button17_Click(object sender, EventArgs e)
        {
            //加载xls和csv 的数据
            listBox1.Items.Clear();
            // The file type is picked by extension. Files that are neither .xls nor .csv load
            // nothing, and the code after the load still runs on the grid's current DataSource.
            openFileDialog1.Filter = "EXCEL文件|*.xls|CSV文件|*.csv";


            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                filename = openFileDialog1.FileName;
                    if (filename.ToLower().EndsWith(".xls"))
                    {
                        GetDataFromExcelWithAppointSheetName(filename);
                    }
                    else if (filename.ToLower().EndsWith(".csv"))
                    {
                        GetDataSetFromCSV(Directory.GetParent(filename).ToString(), Path.GetFileName(filename));
                    }

               
               
                ((DataTable)(this.dataGridView1.DataSource)).Columns.Add("无");
              

                // Every picker is emptied first so that reloading a file does not duplicate
                // headers.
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
                IconInnerImageColumns.Items.Clear();
                ModelColumnscomboBox1.Items.Clear();


                // Each header is added to every picker in the same order, which keeps each
                // picker's SelectedIndex equal to the grid column index. DatagridViewHeadText is
                // appended to and is not cleared here.
                for (int i = 0; i < dataGridView1.Columns.Count; i++)
                {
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


                    //给批量转换器添加成员
                    targetexcelnamecomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());


                    LatitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    LongitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    LatitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    LongitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    IconNameColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                    IconInnerTextColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    IconInnerImageColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
                    ModelColumnscomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());

                }
                // Selecting the last index makes "无" the default for each picker, until the user
                // chooses a real column.
                LatitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
                LongitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;

                NormalIconColorcomboBox7.SelectedIndex = dataGridView1.Columns.Count - 1;
                NormalIconHrefcomboBox5.SelectedIndex = dataGridView1.Columns.Count - 1;
                NormalIconScalcomboBox6.SelectedIndex = dataGridView1.Columns.Count - 1;
                NormalLabelColorcomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
                NormalLabelScalcomboBox3.SelectedIndex = dataGridView1.Columns.Count - 1;
                HighlightIconColorcomboBox9.SelectedIndex = dataGridView1.Columns.Count - 1;
                HighlightIconHrefcomboBox4.SelectedIndex = dataGridView1.Columns.Count - 1;
                HighlightIconScalecomboBox8.SelectedIndex = dataGridView1.Columns.Count - 1;
                HighlightLabelColorcomboBox11.SelectedIndex = dataGridView1.Columns.Count - 1;
                HighlightLabelScalecomboBox10.SelectedIndex = dataGridView1.Columns.Count - 1;


                NormalLineColorcomboBox13.SelectedIndex = dataGridView1.Columns.Count - 1;
                NormalLineScalecomboBox12.SelectedIndex = dataGridView1.Columns.Count - 1;

                HighlightLineColorcomboBox15.SelectedIndex = dataGridView1.Columns.Count - 1;
                HightlightLineScalecomboBox14.SelectedIndex = dataGridView1.Columns.Count - 1;

                ModelColumnscomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;

                // Marks that a spreadsheet or CSV has been loaded into the grid.
                isXlsFileOpen = true;
            }
        }
        /// <summary>
        /// The chosen colour is stored only as the button's BackColor.
        /// </summary>
        private void NormalLineColorButton8_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                NormalLineColorButton8.BackColor = colorDialog1.Color;
            }
        }

        /// <summary>
        /// The chosen colour is stored only as the button's BackColor.
        /// </summary>
        private void HighLightLineColorbutton9_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                HighLightLineColorbutton9.BackColor = colorDialog1.Color;

            }
        }

        private void LatitudeColumncomboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #region 其他

        /// <summary>
        /// 创建样式
        /// </summary>
        /// <param name="id"></param>
        /// <param name="linecolor"></param>
        /// <param name="linewidth"></param>
        /// <param name="polystylecolor"></param>
        /// <returns></returns>
        public string creatpolygonStyle(string id, string linecolor, string linewidth, string polystylecolor)
        {
            // Builds a KML Style whose id is referenced later as "#id". KML colours are aabbggrr
            // hex strings. The values are inserted without XML escaping.
            return string.Format("<Style id=\"{0}\"><LineStyle><color>{1}</color><width>{2}</width></LineStyle><PolyStyle><color>{3}</color></PolyStyle></Style>", id, linecolor, linewidth, polystylecolor);
        }

        /// <summary>
        /// placemark模板
        /// </summary>
        /// <param name="pname"></param>
        /// <param name="pdesc"></param>
        /// <param name="styleurl"></param>
        /// <param name="coordnates"></param>
        /// <returns></returns>
        public string creatpolygonplacemark(string pname, string pdesc, string styleurl, string altmode, string coordnates)
        {
            // Wraps the coordinates in an extruded, tessellated polygon's outer LinearRing. Pass
            // the bare style id, because "#" is prepended here. The coordinates must already be
            // KML "lon,lat,alt" triples separated by spaces.
            return string.Format("<Placemark><name>{0}</name><description>{1}</description><styleUrl>#{2}</styleUrl><Polygon><extrude>1</extrude><tessellate>1</tessellate><altitudeMode>{3}</altitudeMode><outerBoundaryIs><LinearRing><coordinates>{4}</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>", pname, pdesc, styleurl, altmode, coordnates);
        }


        /// <summary>
        /// 获得选中行的数据
        /// </summary>
        /// <param name="dgv"></param>
        /// <param name="row"></param>
        public void getcoordinatesfromgrid(DataGridView dgv, int row)
        {

        }


        //计算面的位置，参数为坐标数组和点的个数，返回重心坐标及面积
        private int polyCentriod(System.Drawing.PointF[] p, int n, ref System.Drawing.PointF Centroid, ref float area, ref float length)
        {
            // Computes the area, centroid and perimeter of a polygon with the shoelace formula. It
            // returns 1 for fewer than 3 points and 2 for zero signed area; in both cases Centroid
            // and length are left untouched. Example: the unit square (0,0),(1,0),(1,1),(0,1)
            // gives atmp 2, area 1, centroid (0.5,0.5) and length 4.
            int i, j;
            float ai;
            float atmp = 0, xtmp = 0, ytmp = 0, lengthtmp = 0;
            if (n < 3) return 1;
            // Starting i at n-1 makes the first edge run from the last point back to the first, so
            // the ring closes without repeating a point. A repeated closing point only adds a
            // zero-length edge.
            i = n - 1;
            for (j = 0; j < n; i = j, j++)
            {
                ai = p[i].X * p[j].Y - p[j].X * p[i].Y;
                atmp += ai;
                xtmp += (p[j].X + p[i].X) * ai;
                ytmp += (p[j].Y + p[i].Y) * ai;
                lengthtmp += Convert.ToSingle(Math.Sqrt(Convert.ToDouble((p[j].X - p[i].X) * (p[j].X - p[i].X) + (p[j].Y - p[i].Y) * (p[j].Y - p[i].Y))));

            }
            area = atmp / 2;
            // The sign of atmp depends on vertex order. Dividing by it keeps the centroid correct
            // for both clockwise and counter-clockwise input, and the area is made positive below.
            if (atmp != 0)
            {
                Centroid.X = (float)(xtmp / (3 * atmp));
                Centroid.Y = (float)(ytmp / (3 * atmp));
                length = lengthtmp;

                if (area < 0) area = -area;
                return 0;
            }
            else
                return 2;
        }


        #endregion

        /// <summary>
        /// Shared file dialog used by the .dae picker and the data loader. Each sets its own Filter
        /// before opening.
        /// </summary>
        private OpenFileDialog openFileDialog1;

        /// <summary>
        /// Set to true by button17_Click after a file is loaded and the pickers are refilled.
        /// </summary>
        public bool isXlsFileOpen;

        /// <summary>
        /// Supplies creat3dplacemark, modekmlhead and modekmlend for the model export.
        /// </summary>
        private KML转换类 km;
        /// <summary>
        /// Header names appended on every load, in grid column order.
        /// </summary>
        public ArrayList DatagridViewHeadText;
        /// <summary>
        /// Index strings of the checked name, text and image columns, rebuilt at the start of each
        /// model export.
        /// </summary>
        public ArrayList pointnamearray;
        public ArrayList pointdescriptionarray;
        public ArrayList pointpicturearray;
        /// <summary>
        /// Paths collected for the KMZ, including model files, textures and the temporary KML. It
        /// is cleared after each export.
        /// </summary>
        ArrayList modelist;

        public List<PointF> p;

    }
}
