/*
 * Turns rows of dataGridView1 into KML text. createpointreturn builds point placemarks and icon
 * styles and returns them as one string, while createline2015627 builds line placemarks and line
 * styles and writes a whole .kml file. Both first copy the column choices from the form's combo
 * boxes into shared form fields, gather the indexes of checked items from the checked list boxes
 * into string lists, and then walk the grid from a start row the user types. Cell values are read
 * by column index and joined with KML fragment fields such as conplacemarkname, condescriptiontxt
 * and lineplaceend. The two ToHexColor overloads turn a Color into the eight-digit aabbggrr text
 * that KML color elements use.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using ExcelObj = Microsoft.Office.Interop.Excel;


using 读取EXCEL;
using Microsoft.Win32;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    { 
        
        /// <summary>
        /// Builds one placemark for each grid row whose longitude and latitude are filled, and
        /// returns the style block followed by all placemarks. The shared fields it fills (kmldata,
        /// IconSyle, the column lists) keep this run's results after it returns.
        /// </summary>
        public string createpointreturn()
        {
            //重置状态
            isok = false;
            #region 设置kml生成规则
            //绘点，绘线单点单数据样式
            TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
            // The typed row number is reduced by one here and by one more in the loop, so typing 3
            // gives LonLatStartRow 2 and a first grid index of 1. Typing 1 gives index -1, which
            // the grid indexer rejects as out of range.
            LonLatStartRow = Convert.ToInt32(this.textBox6.Text)-1;
            // Each setting from here on is a combo box SelectedIndex used directly as a grid
            // column index, so the combo items must follow the grid's column order. An index of -1
            // (nothing chosen) throws once that column is read.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            // The icon and label columns are read only in per-row style mode (IsShareIconMode
            // false). In shared mode the style values come from buttons and up-down controls
            // instead.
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
            //绘线
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;

            #endregion
            //采集绘点参数
            #region 读取数据
            //获取信标
            pointnamearray.Clear();
            //获取内部文字
            pointdescriptionarray.Clear();
            //获取内部照片
            pointpicturearray.Clear();

            // startlon, startlat and xlsnametag are not cleared here, so each call adds to what
            // earlier calls left in them.
            targetexcellist.Clear();
            //字符变量清零
            description = "";
            // All text accumulators start empty so that output from a previous export is not
            // repeated.
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";
            //采集勾选的列数据
            //信标
            for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
            {
                // Only the position of each checked item is kept, as a string. It is later turned
                // back into a column index with Convert.ToInt32, so the list items must mirror the
                // grid columns in order.
                if (this.IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            //采集内部文字
            for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
            {
                if (this.IconInnerTextColumns.GetItemChecked(i))
                {
                    // Checked inner-text columns, in list order, decide which header:value pairs
                    // go into each placemark's description.
                    pointdescriptionarray.Add(i.ToString());
                }
            }
            //采集内部照片
            for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
            {
                if (this.IconInnerImageColumns.GetItemChecked(i))
                {
                    // Checked picture columns are kept for creatpointinnerpicture, which is called
                    // with only the row index.
                    pointpicturearray.Add(i.ToString());
                }
            }

            //采集勾选的目标excel列

            for (int i = 0; i < this.targetexcelname.Items.Count; i++)
            {
                if (this.targetexcelname.GetItemChecked(i))
                {
                    // Same pattern for the target-table list: indexes of checked items, stored as
                    // text.
                    targetexcellist.Add(i.ToString());
                }
            }
            //description代表名称加内部文字的总和
            #endregion

            for (int i = LonLatStartRow-1; i < this.dataGridView1.RowCount; i++)
            {
                //使用联合查询模式
                //读取另一张表的起始坐标 
                if (isconnectotherline.Checked)
                //如果选中联合查询模式
                {
                    // In joint-query mode a row whose key cell is filled records its longitude,
                    // latitude and trimmed key in three parallel lists. The same position in each
                    // list belongs to the same row. This runs before the coordinate check, so the
                    // longitude and latitude cells must be non-null for these rows too.
                    if (this.dataGridView1[this.targetexcelnamecomboBox1.SelectedIndex, i].Value != null)
                    {
                        if (this.dataGridView1[this.targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                        {
                            //如果有参考坐标另一个表引索列且另一个表的请求关键字列值
                            startlon.Add(this.dataGridView1[LongitudeColumn, i].Value.ToString());
                            startlat.Add(this.dataGridView1[LatitudeColumn, i].Value.ToString());
                            xlsnametag.Add(this.dataGridView1[this.targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim());
                            //将表2的索引列值，目标点经度，与目标点纬度存入arraylist(从原始完整Exceltable中读取，而不是从combobox,因为comobox里面已经被勾选的字段再取消就不在了)
                        }
                    }
                }

                // A placemark is written only when the longitude cell is non-null and both
                // coordinate cells trim to non-empty text. Skipped rows still reach the
                // shared-style block at the end of the loop.
                if (this.dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (this.dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                       this.dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        //创建plackname
                        plackname = creatpointname(i);
                        //标记词句
                        if (!IsShareIconMode)
                        {
                            // yyfg is the style id the placemark points to. In per-row mode with
                            // highlight it is '<name>号塔', the pair style built below. Without
                            // highlight it is '<name>号塔正常', the single normal style. In shared
                            // mode every placemark uses 'ABC'.
                            if (isHightlightMode)
                            {
                                yyfg = plackname + "号塔";
                            }
                            else
                            {
                                yyfg = plackname + "号塔正常";
                            }
                        }
                        else
                        {
                            yyfg = "ABC";
                        }
                        //kml数据加入placemarkname
                        kmldata += conplacemarkname + plackname + condescriptiontxt;
                        //创建说明词句
                        for (int k = 0; k < pointdescriptionarray.Count; k++)
                        {
                            // Each checked column adds one segment in checked order. For a column
                            // headed H whose cell holds 5, the segment is '<hr>H:5</hr>'. Every
                            // such cell and header must be non-null.
                            description += "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() +
                                           ":" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                        }
                        //创建广告内容
                        if (!isreg)
                        //如果没有Key
                        {
                            // Taken with the else branch, the advertisement is left out only when
                            // isreg is true and checkBox1 is checked.
                            description += Environment.NewLine + advertisement;
                        }
                        else
                        {
                            if (!this.checkBox1.Checked)
                            {
                                description += Environment.NewLine + advertisement;
                            }
                        }

                        //配置style

                        //选中的话配置style
                        kmldata += cadathead + creatpointinnerpicture(i) + description +
                                  cadatend + yyfg + yyyy +
                                  this.dataGridView1[LongitudeColumn, i].Value.ToString() + "," +
                                  this.dataGridView1[LatitudeColumn, i].Value.ToString() +
                                  qjzbsj;
                        //重置变量，防止插入
                        description = "";
                        // description was emptied just above because it grows with +=. Without
                        // that reset, each placemark would carry the text of every earlier row.
                        if (!IsShareIconMode)
                        {
                            //创建style格式
                            //正常高亮，创建两个style
                            if (isHightlightMode)
                            {
                                // Highlight mode appends three pieces per row. First comes the
                                // pair style from creatzdyiconfrom under the key '<name>号塔'. Then
                                // come the normal and highlight styles, whose ids are that key
                                // plus 正常 and 高亮. Every style value is read from this row's cell
                                // in the chosen column, so none of those cells may be null.
                                IconSyle = IconSyle + creatzdyiconfrom(plackname + "号塔") +

                                     creatzdyplacemarkstyle(
                                     //正常styleid
                                     plackname + "号塔正常",
                                     //正常样式格式
                                     this.dataGridView1[NormalIconColor, i].Value.ToString(),
                                     this.dataGridView1[NormalIconScal, i].Value.ToString(),
                                     this.dataGridView1[NormalIconHref, i].Value.ToString(),
                                     this.dataGridView1[NormalLabelColor, i].Value.ToString(),
                                     this.dataGridView1[NormalLabelScal, i].Value.ToString()
                                        )
                                    +
                                    //高亮styleid
                                     creatzdyplacemarkstyle(
                                     plackname + "号塔高亮",
                                     this.dataGridView1[HighlightIconColor, i].Value.ToString(),
                                     this.dataGridView1[HighlightIconScale, i].Value.ToString(),
                                     this.dataGridView1[HighlightIconHref, i].Value.ToString(),
                                     this.dataGridView1[HighlightLabelColor, i].Value.ToString(),
                                     this.dataGridView1[HighlightLabelScale, i].Value.ToString()
                                     );

                            }
                            //如果不选上，创建一个
                            else
                            {
                                // Without highlight only the normal style is added, matching the
                                // '号塔正常' id given to yyfg above.
                                IconSyle += creatzdyplacemarkstyle(
                                //正常styleid
                               plackname + "号塔正常",
                               //正常样式格式
                              this.dataGridView1[NormalIconColor, i].Value.ToString(),
                              this.dataGridView1[NormalIconScal, i].Value.ToString(),
                              this.dataGridView1[NormalIconHref, i].Value.ToString(),
                              this.dataGridView1[NormalLabelColor, i].Value.ToString(),
                              this.dataGridView1[NormalLabelScal, i].Value.ToString()
                                   );

                            }
                        }

                    }
                }
                //使用恒定的style
                if (this.IsShareIconMode)
                {
                    //正常高亮，创建两个style
                    if (isHightlightMode)
                    {
                        // This block is outside the coordinate check, so it runs for every row,
                        // and it assigns rather than appends. IconSyle therefore ends as one 'ABC'
                        // style built from the form's color buttons and up-down values. The icon
                        // reference is the Tag stored on the NormalIcon and HiglightIcon
                        // background images. If the loop runs zero times, IconSyle stays empty.
                        IconSyle = cr.creatpointarraystyle(
                            //正常styleid
                            "ABC",
                            //正常样式格式
                            ToHexColor(this.NormalIconColorButton8.BackColor),
                            this.NormalIconScale.Value.ToString(),
                            NormalIcon.BackgroundImage.Tag.ToString(),
                            ToHexColor(this.NormalLabelColorbutton8.BackColor),
                           this.NormalLabelScale.Value.ToString(),
                           //高亮样式格式
                            ToHexColor(this.HiglightIconColorButton.BackColor),
                           this.HiglightIconScal.Value.ToString(),
                           this.HiglightIcon.BackgroundImage.Tag.ToString(),
                           ToHexColor(this.HiglightLabelColorbutton.BackColor),
                           this.HiglightLabelScal.Value.ToString()
                             );

                    }
                    else
                    {
                        // Shared mode without highlight: only the normal 'ABC' style, again
                        // rebuilt on each row with the same inputs.
                        IconSyle = cr.creatzdyplacemarkstyle(
                            //正常styleid
                           "ABC",
                           //正常样式格式
                          ToHexColor(this.NormalIconColorButton8.BackColor),
                          this.NormalIconScale.Value.ToString(),
                          NormalIcon.BackgroundImage.Tag.ToString(),
                          ToHexColor(this.NormalLabelColorbutton8.BackColor),
                         this.NormalLabelScale.Value.ToString()
                           );
                    }

                }

            }
            //在kmldata前面加入style
            return IconSyle + kmldata;
        }
        /// <summary>
        ///  转换16进制颜色值
        /// </summary>
        /// <param name="color">颜色</param>
        /// <returns></returns>
        string ToHexColor(System.Drawing.Color color)
        {
            // Alpha is fixed: 0x00ff converts to 'ff', so the color's own A channel is ignored and
            // the result is always fully opaque.
            String A = Convert.ToString(0x00ff, 16);
            if (A == "0")
            {
                A = "00";
            }
            // Each channel is padded to two lowercase hex digits. R = 10 converts to 'a' and
            // becomes '0a'.
            String R = Convert.ToString(color.R, 16);
            if (R.Length == 1)
            {
                R = "0" + R;
            }
            String G = Convert.ToString(color.G, 16);
            if (G.Length == 1)
            {
                G = "0" + G;
            }
            String B = Convert.ToString(color.B, 16);
            if (B.Length == 1)
            {
                B = "0" + B;
            }
            // KML orders color as alpha, blue, green, red. For R = 10, G = 200, B = 3 the result
            // is 'ff03c80a'.
            String HexColor = A + B + G + R;
            return HexColor;
        }

        /// <summary>
        ///  转换16进制颜色值
        /// </summary>
        /// <param name="color">颜色</param>
        /// <param name="opacitypercent">不透明度(0-100)</param>
        /// <returns></returns>
        static string ToHexColor(System.Drawing.Color color, int opacitypercent)
        {
            // Alpha is 255 scaled by the percentage with integer division. 50 gives 12750 / 100 =
            // 127, which is '7f'. 0 gives '0', padded to '00'. 100 gives 'ff'. Above 100 the value
            // needs more than two digits; 101 gives 257, which is '101'.
            String A = Convert.ToString((0x00ff) * opacitypercent / 100, 16);
            if (A.Length == 1)
            {
                A = "0" + A;
            }
            // Channel padding works as in the fixed-alpha overload.
            String R = Convert.ToString(color.R, 16);
            if (R.Length == 1)
            {
                R = "0" + R;
            }
            String G = Convert.ToString(color.G, 16);
            if (G.Length == 1)
            {
                G = "0" + G;
            }
            String B = Convert.ToString(color.B, 16);
            if (B.Length == 1)
            {
                B = "0" + B;
            }
            // Same alpha-blue-green-red order. For 50 percent and R = 10, G = 200, B = 3 the
            // result is '7f03c80a'.
            String HexColor = A + B + G + R;
            return HexColor;
        }

        /// <summary>
        /// Empty handler; raising it changes nothing.
        /// </summary>
        private void textBox20_TextChanged(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Empty handler; clicks on grid cell content do nothing here.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// 创建线KML
        /// </summary>
        /// <param name="savepath">创建文件的地址</param>
            public void createline2015627(string savepath)
        {
            // cantuse must be true for the export to run. Otherwise only a message box appears and
            // no file is written.
            if (!cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // button4 is disabled once the export starts; this method does not enable it
                // again.
                this.button4.Enabled = false;
                //获取kml生成规则
                TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
                // Same start-row rule as for points: typing 3 makes the loops below begin at grid
                // index 1.
                LonLatStartRow = Convert.ToInt32(this.textBox6.Text)-1;
                //经纬度起始列
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                //经纬度终止列
                endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
                endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;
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
                //线样式类型
                NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
                NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
                HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
                HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
                // LineHight, LonLatColumn and LineHightMode are columns for per-row height, a
                // whole coordinate string and per-row altitude mode. They are read only when their
                // combo box is not set to the 未选定 entry.
                LineHight = comboBoxLineHight.SelectedIndex;
                LonLatColumn = comboBox1LonLatarray.SelectedIndex;
                //线的高度及样式
                LineHightMode = comboBox1LineMode.SelectedIndex;
                //生成kml
                //获取信标
                pointnamearray.Clear();
                //获取内部文字
                pointdescriptionarray.Clear();
                //获取内部照片
                pointpicturearray.Clear();
                // kmldata holds one placemark at a time in this method, while linecolcet collects
                // all placemarks and linestyletxt collects all styles.
                kmldata = "";
                //L线字符变量清零
                linecolcet = "";
                // Style text is rebuilt from scratch on each export.
                linestyletxt = "";
                //因qgis软件原因，设定true
                sameicon = true;
               
                //采集勾选的列数据
                //信标
                for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
                {
                    if (this.IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                //采集内部文字
                for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
                {
                    if (this.IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }
                }
                //采集内部照片
                for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
                {
                    if (this.IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }
                }

                //使用相同列数据生成kml,这里只采集了一个说明信息！！
                string descriptionline;
                // descriptionline starts with the advertisement when isreg is false. The
                // consecutive-row and same-row layouts clear it before each row. Only the first
                // row of the single-cell layout can still receive it, and only if nothing has
                // cleared it before that loop.
                descriptionline = "";
                if (!isreg)
                {
                    descriptionline += advertisement;

                }
              
                // The three layouts (isSameColumn, isinsamexls, isSameRow) are tested one after
                // another, not as alternatives. With more than one flag set, each one's placemarks
                // are appended to linecolcet in that order.
                if (isSameColumn)
                {
                    //点与点连线，循环至倒数第二个值

                    for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount - 2; i++)
                    {

                        // Consecutive rows are joined into two-point lines. With 10 grid rows, i
                        // stops at 7, so the last segment joins rows 7 and 8 and index 9 is never
                        // an endpoint. A segment is written only when the start longitude is
                        // non-null and the next row's longitude and latitude are non-null and
                        // non-empty.
                        if (this.dataGridView1[LongitudeColumn, i].Value != null && this.dataGridView1[LongitudeColumn, i + 1].Value != null && this.dataGridView1[LatitudeColumn, i + 1].Value != null)
                        {
                            if (this.dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" &&
                               this.dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                            {

                                //取对应的这两个点在Excel表中的对应单元格来显示信息
                                //清空说明信息
                                descriptionline = "";
                                for (int k = 0; k < pointdescriptionarray.Count; k++)
                                {
                                    descriptionline += "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() +
                                    ":" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                                }

                                // The radio buttons choose how every coordinate cell is converted
                                // before it is written. Both ends get the height from
                                // LineHightNumbericUpdown and the altitude mode from
                                // LineModecomboBox1's text. The placemark is named '<name of
                                // i>到<name of i+1>' and always refers to the #lineshare style,
                                // which is built once after the loops.
                                if (this.rB_dmsStyle.Checked)
                                {
                                    //经纬度30度15分20.00秒形式转换
                                    kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptionline +
                                        "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" +
                                       this.LineModecomboBox1.Text + linemodend +
                                       dmf2d(((this.dataGridView1[LongitudeColumn, i].Value.ToString()))) + "," + dmf2d((this.dataGridView1[LatitudeColumn, i].Value.ToString())) + "," + LineHightNumbericUpdown.Value.ToString() + " " +
                                       dmf2d((this.dataGridView1[LongitudeColumn, i + 1].Value.ToString())) + "," + dmf2d((this.dataGridView1[LatitudeColumn, i + 1].Value.ToString())) + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;

                                }

                                //	30°35’40.35″N
                                else if (this.rb_dfmne.Checked)
                                {
                                    // Same segment placemark, with each of the four coordinate
                                    // values passed through PTKdmf2d.
                                    kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptionline +
                                        "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" +
                                       this.LineModecomboBox1.Text + linemodend +
                                       PTKdmf2d(((this.dataGridView1[LongitudeColumn, i].Value.ToString()))) + "," + PTKdmf2d((this.dataGridView1[LatitudeColumn, i].Value.ToString())) + "," +
                                       this.LineHightNumbericUpdown.Value.ToString() + " " +
                                       PTKdmf2d((this.dataGridView1[LongitudeColumn, i + 1].Value.ToString())) + "," +
                                       PTKdmf2d((this.dataGridView1[LatitudeColumn, i + 1].Value.ToString())) + "," +
                                        this.LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                                }
                                //30.21120704E
                                else if (this.rbDMSLikeDStyle.Checked)
                                {
                                    // Same segment placemark, with each coordinate passed through
                                    // RTKdmf2d.
                                    kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptionline +
                              "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" +
                             this.LineModecomboBox1.Text + linemodend +
                             RTKdmf2d(((this.dataGridView1[LongitudeColumn, i].Value.ToString()))) + "," + RTKdmf2d((this.dataGridView1[LatitudeColumn, i].Value.ToString())) + "," + LineHightNumbericUpdown.Value.ToString() + " " +
                             RTKdmf2d((this.dataGridView1[LongitudeColumn, i + 1].Value.ToString())) + "," + RTKdmf2d((this.dataGridView1[LatitudeColumn, i + 1].Value.ToString())) + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                                }
                                else
                                {
                                    // No format radio checked: the cell text is copied into the
                                    // coordinates unchanged.
                                    kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptionline +
                              "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" +
                             this.LineModecomboBox1.Text + linemodend +
                             this.dataGridView1[LongitudeColumn, i].Value.ToString() + "," + this.dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " +
                             this.dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + this.dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                                }
                              

                      

                                // kmldata is overwritten for each segment; only linecolcet keeps
                                // the results.
                                this.linecolcet += kmldata;
                            }
                        }

                    }

                }

                if (isinsamexls)
                {
                    // Single-cell layout: each row's LonLatColumn cell holds a whole coordinate
                    // string, and that string becomes one line placemark.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LonLatColumn, i].Value != null)
                        {
                            // Rows whose coordinate cell is null or blank are skipped entirely and
                            // add neither style nor placemark.
                            if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                            {
                                //先置入hr
                                for (int k = 0; k < pointdescriptionarray.Count; k++)
                                {
                                    descriptionline += "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() +
                                    ":" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                                }
                                // Each style property uses the form control when its combo box
                                // shows 未选定. Otherwise it uses this row's cell in the chosen
                                // column, which must be non-null.
                                if (NormalLineColorcomboBox13.Text == "未选定")
                                { NormalLineColord = ToHexColor(this.NormalLineColorButton8.BackColor).ToString(); }
                                else
                                {
                                    NormalLineColord = this.dataGridView1[NormalLineColor, i].Value.ToString();
                                }
                                if (NormalLineScalecomboBox12.Text == "未选定")
                                { NormalLineScaled = this.NormalLineScalnumericUpDown6.Value.ToString(); }
                                else
                                {
                                    NormalLineScaled = this.dataGridView1[NormalLineScale, i].Value.ToString();
                                }
                                if (HighlightLineColorcomboBox15.Text == "未选定")
                                { HighlightLineColord = ToHexColor(this.HighLightLineColorbutton9.BackColor).ToString(); }
                                else
                                {
                                    HighlightLineColord = this.dataGridView1[HighlightLineColor, i].Value.ToString();
                                }
                                if (HightlightLineScalecomboBox14.Text == "未选定")
                                { HighlightLineScaled = this.HighlighLineScalnumericUpDown8.Value.ToString(); }
                                else
                                {
                                    HighlightLineScaled = this.dataGridView1[HighlightLineScale, i].Value.ToString();
                                }
                                // LineHightd is applied below by replacing the ',0' altitude
                                // entries in the finished placemark.
                                if (comboBoxLineHight.Text == "未选定")
                                { LineHightd = this.LineHightNumbericUpdown.Value.ToString(); }
                                else
                                {
                                    LineHightd = this.dataGridView1[LineHight, i].Value.ToString();
                                }
                                // The altitude-mode text from the combo box or the row's cell is
                                // inserted into the altitudeMode element as it stands.
                                if (comboBox1LineMode.Text == "未选定")
                                { LineHightModed = this.LineModecomboBox1.Text; }
                                else
                                {
                                    LineHightModed = this.dataGridView1[LineHightMode, i].Value.ToString();
                                }
                                //判断新的线样式还是原来的线样式
                                if (!this.checkBoxXmlStyle.Checked)
                                {
                                    //创建线样式
                                    //20150731前模式
                                    linestyleurl = "linestyle" + i.ToString();
                                    // Without the XML-style option, each row gets its own style id
                                    // 'linestyle<i>', and a full style is appended even when the
                                    // values match an earlier row.
                                    linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(),
                                         NormalLineColord,
                                        NormalLineScaled,
                                        HighlightLineColord,
                                     HighlightLineScaled);
                                }
                                else
                                {
                                    //读取excel表窗体中配置列的值和筛除重复
                                    //读取线url
                                    linestyleurl = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                    //筛除之前重复的线整体样式，线常态样式，线高亮样式
                                    if (!linestyletxt.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                    {
                                        // The check is a substring test, so a cell whose text
                                        // already occurs inside earlier style text is not added
                                        // again.
                                        linestyletxt += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                    {
                                        linestyletxt += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                    {
                                        linestyletxt += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                    }

                                }


                                // 非DMS
                                if (!this.rB_dmsStyle.Checked && !this.rb_dfmne.Checked && !this.rbDMSLikeDStyle.Checked)
                                {
                                    //正常XX度格式
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;

                                }
                                else if (this.rb_dfmne.Checked)
                                {
                                    // The order of branches differs from the other layouts. Plain
                                    // text is used when no format radio is checked, then PTKdmf2d,
                                    // then RTKdmf2d, and dmf2d is reached only when rB_dmsStyle is
                                    // the checked one.
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + PTKdmf2d(this.dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                                }
                                else if (this.rbDMSLikeDStyle.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline +
                                        desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + RTKdmf2d(this.dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                                }
                                    //经纬度30度15分20.00秒形式转换
                                else
                                {
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dmf2d(this.dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                                }
                                // Every ',0' in the whole placemark text is replaced. With
                                // LineHightd 50, '120.1,30.2,0 120.3,30.4,0' becomes
                                // '120.1,30.2,50 120.3,30.4,50'.
                                kmldata=kmldata.Replace(",0", ","+LineHightd);
                                this.linecolcet += kmldata;
                                // Cleared after each row so the next row's description starts
                                // empty.
                                descriptionline = "";
                            }
                        }
                    }

                }

                // Same-row layout: each row holds a start point in the longitude/latitude columns
                // and an end point in the end columns, and becomes one two-point line.
                if (isSameRow)
                {
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {

                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (this.dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
           this.dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                // Cleared first, so the advertisement text set at the start never
                                // reaches these placemarks.
                                descriptionline = "";
                                //先置入hr
                                for (int k = 0; k < pointdescriptionarray.Count; k++)
                                {
                                    descriptionline += "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() +
                                    ":" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                                }
                                // Same fallback rule as the single-cell layout: 未选定 takes the form
                                // control, otherwise the row's cell.
                                if (NormalLineColorcomboBox13.Text == "未选定")
                                { NormalLineColord = ToHexColor(this.NormalLineColorButton8.BackColor).ToString(); }
                                else
                                {
                                    NormalLineColord = this.dataGridView1[NormalLineColor, i].Value.ToString();
                                }
                                if (NormalLineScalecomboBox12.Text == "未选定")
                                { NormalLineScaled = this.NormalLineScalnumericUpDown6.Value.ToString(); }
                                else
                                {
                                    NormalLineScaled = this.dataGridView1[NormalLineScale, i].Value.ToString();
                                }
                                if (HighlightLineColorcomboBox15.Text == "未选定")
                                { HighlightLineColord = ToHexColor(this.HighLightLineColorbutton9.BackColor).ToString(); }
                                else
                                {
                                    HighlightLineColord = this.dataGridView1[HighlightLineColor, i].Value.ToString();
                                }
                                if (HightlightLineScalecomboBox14.Text == "未选定")
                                { HighlightLineScaled = this.HighlighLineScalnumericUpDown8.Value.ToString(); }
                                else
                                {
                                    HighlightLineScaled = this.dataGridView1[HighlightLineScale, i].Value.ToString();
                                }
                                if (comboBoxLineHight.Text == "未选定")
                                { LineHightd = this.LineHightNumbericUpdown.Value.ToString(); }
                                else
                                {
                                    LineHightd = this.dataGridView1[LineHight, i].Value.ToString();
                                }
                                if (comboBox1LineMode.Text == "未选定")
                                { LineHightModed = this.LineModecomboBox1.Text; }
                                else
                                {
                                    LineHightModed = this.dataGridView1[LineHightMode, i].Value.ToString();
                                }
                                //创建线样式
                                linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(),
                                        NormalLineColord,
                                        NormalLineScaled,
                                        HighlightLineColord,
                                     HighlightLineScaled);



                                //在起始经纬度及高度填4个处理模式
                                if (!this.rB_dmsStyle.Checked && !this.rbDMSLikeDStyle.Checked && !this.rb_dfmne.Checked)
                                {
                                    // Each row always gets its own style 'linestyle<i>', appended
                                    // just above, and the styleUrl names that same id. Both ends
                                    // use LineHightd as their height, and all four coordinate
                                    // cells must be non-null.
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend +
                                       dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " " +
                                       dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightd + lineplaceend;
                                }
                                else if (this.rbDMSLikeDStyle.Checked)
                                {
                                    // Same line placemark, with each of the four coordinate values
                                    // passed through RTKdmf2d.
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend +
                                RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " +
                                RTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                                }
                                //30°15′06.24″N
                                else if (this.rb_dfmne.Checked)
                                {
                                    // Same line placemark, with each coordinate passed through
                                    // PTKdmf2d.
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend +
                                PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " +
                                PTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                                }
                                else
                                {
                                    // Reached only when rB_dmsStyle is checked; coordinates go
                                    // through dmf2d.
                                    kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptionline + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend +
                              dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " +
                              dmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;
                                }
                                descriptionline = "";

                                // Appended after the single-cell layout's placemarks when both
                                // flags are set.
                                this.linecolcet += kmldata;
                            }
                        }
                    }
                }

                // This assignment replaces linestyletxt instead of appending. When isSameColumn is
                // set together with another layout, the styles built by that layout are dropped
                // and only 'lineshare' remains.
                if (isSameColumn)
                {
                    // The shared 'lineshare' style used by every consecutive-row placemark is
                    // built from the line color buttons and scale up-down controls.
                    linestyletxt = cr.creatlinearraystyle("lineshare",
                        ToHexColor(this.NormalLineColorButton8.BackColor).ToString(),
                        this.NormalLineScalnumericUpDown6.Value.ToString(),
                        ToHexColor(this.HighLightLineColorbutton9.BackColor),
                        this.HighlighLineScalnumericUpDown8.Value.ToString());

                }


                //保存文件
                if (Path.GetExtension(savepath) != ".kml")
                {
                    // The comparison is case-sensitive, so 'out.KML' becomes 'out.KML.kml' while
                    // 'out' becomes 'out.kml'.
                    savepath = savepath + ".kml";
                }
                // The document name comes from saveFileDialog1.FileName, not from savepath.
                // File.WriteAllText replaces any existing file, and the content is all styles
                // followed by all placemarks, then the closing tags.
                File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName) + "</name>"
                    + linestyletxt + linecolcet + "</Document></kml>");




            }
        }

    }
}
