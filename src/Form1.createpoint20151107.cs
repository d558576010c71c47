/*
 * Turns the rows of dataGridView1 into KML point placemarks, writes them into one KML document and
 * packs that document with every icon image it refers to into a KMZ archive. The work runs in two
 * passes over the grid. The first pass adds up the distances between neighbouring rows into
 * starttoenddistance. The second pass builds, for each row with coordinates, the placemark text in
 * kmldata and the style text in IconSyle, and collects icon file paths in pics. When a category
 * column is chosen, runs of rows with equal category text are wrapped as KML folders and collected
 * in pointcolect; otherwise all placemarks go straight into one document, with altitude and
 * per-point distance notes. Everything passes between steps through form fields, so the clearing
 * block at the start has to run before any row is read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace EXCEL转KML高级模式通用版本改版
{
    /// <summary>
    /// 与属性窗体有关的窗体事件和窗体方法
    /// </summary>
    public partial class Form1 : System.Windows.Forms.Form
    {
        //20150923处理

        public void createpoint20151107()
        {

            //年份设计方案二,该方案应该对预留的扩展字串没有冲突，那就把扩展字串放在最后面吧

            this.button3.Enabled = false;//生成按钮暂时设计为是不可用
            // There is no catch block. A bad number in a text box or an unreadable cell ends the
            // whole method, and the exception still goes to the caller. The finally block at the
            // end turns the generate button back on in every case.
            try
            {
            // Convert.ToInt32 throws a FormatException when the text box holds anything that is
            // not a whole number. Because this happens before any state is cleared, the fields
            // from the previous run stay as they were.
            TablehasLonStart = Convert.ToInt32(this.textBox1.Text);//获取起点经纬度基础信息的起始行
            // The typed row number is lowered by one here, and the loops below lower it by one
            // more. For example, typing 3 gives LonLatStartRow 2, and the first grid row read is
            // index 1.
            LonLatStartRow = Convert.ToInt32(this.textBox6.Text) - 1;//这里可以避免不同数组的保存方式下出现的起始行的差别
            //错误输入提醒
            if (this.LongitudeColumncomboBox1.Text == "未选定")
            {
                // Without a longitude column no placemark can be placed, so the run stops here:
                // only the message is shown and none of the collections below are touched.
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                this.button3.Enabled = true;//恢复生成按钮
            }
            else if (this.LatitudeColumncomboBox1.Text == "未选定")
            {
                // Same stop as for longitude. The order of the button and the message does not
                // matter, because the finally block enables the button again anyway.
                this.button3.Enabled = true;//恢复生成按钮
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
            }
            else
            {
                //结果正常输出的情况,设置当前控件所在列，这些列只给根据这些列从ui获得数据进行计算编辑使用，对于从输入文件中复制出的数组是无效的
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                // SelectedIndex is used directly as a dataGridView1 column index, here and for
                // every combo box below. Item i of each combo box must therefore stand for grid
                // column i, or the wrong column is read.
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                // AltColumn is only read by the branch without categories, where it fills the
                // third coordinate value. The category branch ends its coordinates with qjzbsj
                // instead.
                AltColumn = AltcomBox.SelectedIndex;
                // These style column indexes are read only when the matching combo box text is not
                // "未选定". When it is, the value taken from a control on the form is used instead of
                // a grid cell.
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
                // kindtag is the grid column whose text splits rows into folders. It is only read
                // when comboBox1kindtag does not show "未选定".
                kindtag = this.comboBox1kindtag.SelectedIndex;
                //这一步是必须先执行的，否则新设置的导出列表还没有设置好呢，还在原来的基础上
                pointnamearray.Clear();//开始记录设置的数据前先将数组清空，防止出现部分残留的状况
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                // targetexcellist is filled from the targetexcelname checks below, in the same way
                // as the other index lists.
                targetexcellist.Clear();
                htmltablelist.Clear();
                // description is filled anew for each row and emptied after each row, so it has to
                // start out empty.
                description = "";//这个变量要置空
                yyfg = "";//年月日要置空
                // kmldata holds the placemark text that ends up in the saved document. In the
                // category branch it holds only the current folder's placemarks.
                kmldata = "";//全局数据后面还要使用，先置空
                kmldata2 = "";//全局数据后面还要使用，先置空
                // pointcolect gathers finished <Folder> blocks in the category branch. It is
                // emptied so folders from a former run are not written again.
                pointcolect.Clear();//文件夹数据置空
                // IconSyle is appended to row by row when styles are not shared, so without this
                // reset every style from the previous run would be written again. pics is not
                // reset here; it is only emptied after a save.
                IconSyle = "";//样式置空
                plackname = "";//名称置空
                // distanceList is emptied here and again before each pass. The running sum in the
                // mixed branch reads only entries added in the current pass.
                distanceList.Clear();//距离值数组
                linedistance = 0d;//线段距离置零
                // starttoenddistance must start at zero, because the first pass only adds to it.
                // Its total is read later for the "distance to the end" note.
                starttoenddistance = 0d;//总距离置零

                // For each checked entry the item index is stored as a string. Later it is turned
                // back with Convert.ToInt32 and used as a grid column index, so entry i must match
                // column i.
                for (int i = 0; i < IconNameColumns.Items.Count; i++)//遍历获得名称列
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                // Checked entries here become the header:value lines in each placemark's
                // description.
                for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)//遍历获得描述文字列
                {
                    if (IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }
                }
                // Indexes of checked entries are kept in pointpicturearray. The picture helpers
                // named further down are handed only the row index.
                for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)//遍历获得图片相对路径
                {
                    if (IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }
                }
                // Each checked column here is later passed through Excel2Html, and the result is
                // appended to the description.
                for (int i = 0; i < checkedListBoxTable.Items.Count; i++)//遍历获得表格区域
                {
                    if (checkedListBoxTable.GetItemChecked(i))
                    {
                        htmltablelist.Add(i.ToString());
                    }
                }
                // The same index collection, done for the targetexcelname list.
                for (int i = 0; i < targetexcelname.Items.Count; i++)//遍历获得需要导出的文件名
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }
                }

                //计算起点到终止点的距离
                distanceList.Clear();
                linedistance = 0;
                // First pass: adds the length of every segment between two neighbouring rows that
                // both have coordinates, so each placemark in the mixed branch can report how far
                // it is from the end. This loop runs up to the last grid row, unlike the category
                // loop.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    // Only the longitude cell of row i is checked for null. A row whose longitude
                    // cell holds no value is skipped completely.
                    if (dataGridView1[LongitudeColumn, i].Value != null)//处理数据列是空的情况
                    {
                        //避免未选定列但发生计算输出，此时都是0.00,0.00的经纬度
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")//避免空值计算输出
                        {
                            //这是起点打印输出，应该输出较小的数，确保所有转换的都能正常转换
                            if (rB_dmsStyle.Checked)//dms十进度的情况
                            {
                                // The && chain stops at the first false part, so cells of row i+1
                                // are only read when row i is not the last row. The last row
                                // therefore adds no segment.
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                {
                                    // GetDistance gets latitude before longitude for both points.
                                    // Each cell is first passed through dmf2d, chosen by the
                                    // rB_dmsStyle radio button, and then read as a double.
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    // Adds up the segment lengths. For example, segments of 100,
                                    // 200 and 300 give starttoenddistance 600.
                                    starttoenddistance += linedistance;
                                }
                            }
                            else if (rb_dfmne.Checked)//dfm样式的十进制
                            {
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                {
                                    // Same segment sum, but the cell text is passed through
                                    // PTKdmf2d when rb_dfmne is checked.
                                    linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance += linedistance;
                                }
                            }
                            else if (rbDMSLikeDStyle.Checked)//样式3,实时动态坐标转
                            {
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                {
                                    // Same segment sum, with RTKdmf2d used for the rbDMSLikeDStyle
                                    // format.
                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance += linedistance;
                                }
                            }
                            else
                            {
                                if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                    starttoenddistance += linedistance;
                                }
                            }
                        }
                    }
                }

                //计算每一段之间的距离,每行数据的距离计算，记录下来
                distanceList.Clear();
                // The second pass rebuilds distanceList from empty, while starttoenddistance keeps
                // the total from the first pass.
                linedistance = 0;
                //20151107这个版本也修改的很顺畅，一遍没错，不像以前那样需要调试
                //***** 处理类目不混合的代码块比起处理连续类目的代码块开始 ******

                #region 处理类目不混合--即分页面保存的算法
                if (comboBox1kindtag.Text != "未选定")//设置了分类标记后的操作--分类目文件夹输出,如果类目不同，那么首先要输出上一个文件夹里的东西
                {
                    // The first folder name is read from grid row 1, whatever start row was typed.
                    // If the first row read has another category, the first change below closes an
                    // empty folder under this name.
                    temp1 = dataGridView1[kindtag, 1].Value.ToString();//只是往pointcollect中加入一次

                    // This loop stops one row before RowCount, so the last grid row is never
                    // turned into a placemark in the category branch.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                    {
                        // Rows are grouped only by consecutive equal text. A category that appears
                        // again after a different one gets a second folder with the same name.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)//每次增加的都是同一类目下的点，当出现一个新的点的类目提示时
                        {
                            // A non-null longitude cell is enough to run the style steps below.
                            // Only placemark output also needs both coordinate texts to be
                            // non-blank.
                            if (dataGridView1[LongitudeColumn, i].Value != null)//处理数据列是空的情况
                            {
                                //避免未选定列但发生计算输出，此时都是0.00,0.00的经纬度
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")//避免空值计算输出
                                {
                                    // creatpointname(i) gives the placemark's display name. The
                                    // same name, together with the row index, also forms the style
                                    // ids below.
                                    plackname = creatpointname(i);
                                    // yyfg becomes the style reference written between cadatend
                                    // and yyyy. It must equal the id of one of the styles placed
                                    // in IconSyle for this row.
                                    if (!IsShareIconMode)
                                    {
                                        //2015.11.02把高亮和正常的值写到表格中，这里只好读取表格影响关联样式的变量了
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)//如果设置为xml前置的样式模式，那么yyfg直接读取相应的数据
                                            {
                                                // In XML style mode the style reference is taken
                                                // as-is from the column chosen in
                                                // comboBoxPairStyletag, and the style text itself
                                                // comes from other columns further down.
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                            }
                                            else
                                            {
                                                // Row index plus name keeps ids unique even when
                                                // names repeat. For example, name "A" on row 5 gives
                                                // "A5号塔", matching the style id that
                                                // creatzdyiconfrom receives below.
                                                yyfg = plackname + i.ToString() + "号塔";
                                            }
                                        }
                                        else
                                        {
                                            // Without highlight only the normal style exists, so
                                            // the reference points at the "…号塔正常" id built further
                                            // down.
                                            yyfg = plackname + i.ToString() + "号塔正常";

                                        }
                                    }
                                    else
                                    {
                                        // "ABC" is the id given to the single shared style built
                                        // by cr when styles are shared.
                                        yyfg = "ABC";
                                    }
                                    // Each placemark starts with conplacemarkname, the name and
                                    // condescriptiontxt. The description, icon reference and
                                    // coordinates are appended after it.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    // kmldata2 gets the same text, but later in the row it
                                    // receives creatpointinnerpicture's output in place of the KMZ
                                    // picture text.
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    // Each chosen column adds "<hr>header:value</hr>". The header
                                    // is read from the column's HeaderCell, so a column with a
                                    // null header value throws.
                                    for (int g = 0; g < pointdescriptionarray.Count; g++)
                                    {
                                        description = description + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[g])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[g]), i].Value.ToString() + "</hr>";//读取表格，哈哈
                                    }
                                    for (int h = 0; h < htmltablelist.Count; h++)
                                    {
                                        // Each chosen table column's cell text is turned into HTML
                                        // by Excel2Html and appended after the header:value lines.
                                        description = description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[h]), i].Value.ToString());
                                    }
                                    // The advertisement text is left out only when isreg is true
                                    // and checkBox1 is checked. In the other three cases it is
                                    // appended after a newline.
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
                                    // Only one coordinate format is used per run, picked by radio
                                    // button in this order: rB_dmsStyle, rb_dfmne,
                                    // rbDMSLikeDStyle, then raw text.
                                    if (rB_dmsStyle.Checked)//dms十进度的情况
                                    {
                                        // KML wants longitude first, so the longitude comes before
                                        // the comma. qjzbsj then closes the coordinates and the
                                        // placemark.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rb_dfmne.Checked)//dfm样式的十进制
                                    {
                                        // Same placemark text, with both coordinates passed
                                        // through PTKdmf2d.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else if (rbDMSLikeDStyle.Checked)//样式3,实时动态坐标转
                                    {
                                        // Same placemark text, with both coordinates passed
                                        // through RTKdmf2d.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }
                                    else
                                    {
                                        // Raw cell text is written as the coordinates, so it must
                                        // already be valid decimal degrees.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }
                                // Emptied even when the row had blank coordinates. Otherwise the
                                // next row's description would begin with this row's text.
                                description = "";//这个变量要置空
                                //normalicon颜色
                                //避免空数据检查加入.ToString().Trim() != ""
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    // "未选定" means no colour column was chosen, so the colour of
                                    // the button's BackColor is used for every row, turned into a
                                    // hex string by ToHexColor.
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else//获取数据格子中的数据，刚好这些现成的就可以使kml文件的格式是具有这种的
                                {
                                    // A blank cell in the chosen colour column falls back to the
                                    // button colour, so rows can mix their own colours with the
                                    // default.
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")//避免空数据检查
                                    {
                                        if (checkBox5.Checked == true)
                                        {
                                            // With checkBox5 checked, the cell holds a level
                                            // number that getColorFromLevelNumber turns into a
                                            // colour, instead of a colour string used as-is.
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }
                                        else
                                        {
                                            NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                }
                                //normalicon比例
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    // With no scale column chosen, the NormalIconScale control
                                    // value is used as text for every row.
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox6.Checked == true)
                                        {
                                            // Division and multiplication come before the
                                            // addition: base + (cell / numericUpDown8 ×
                                            // numericUpDown6). For example, base 1, cell 50,
                                            // numericUpDown8 100 and numericUpDown6 2 give 1 + 0.5
                                            // × 2 = 2. A zero in numericUpDown8 throws
                                            // DivideByZeroException, and a non-numeric cell throws
                                            // a FormatException.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (checkBox6.Checked == true)
                                        {
                                            // In scaled mode a blank cell gives scale "0.0", which
                                            // hides the icon for that row instead of falling back
                                            // to the default size.
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }
                                    }
                                }
                                //normalicon链接
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The style refers to the icon by file name only, while pics
                                    // keeps the full path. The archive stores every file at its
                                    // root, so the bare name inside the KML matches the stored
                                    // file. The icon path is kept in the Tag of the button's
                                    // BackgroundImage.
                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    // pics.Contains compares whole path strings, so the same image
                                    // reached by two spellings of its path is added twice.
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        // Path.GetFileName drops any folder part of the cell text,
                                        // so cells may hold absolute or relative paths. The full
                                        // cell text is what is added to pics for zipping.
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());//使用了一个相对路径的方法
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))//避免加入已经存在的文件名
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        // A blank href cell falls back to the NormalIcon button's
                                        // image, and that path is added to pics too.
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }

                                }
                                //normalIconLabel颜色
                                if (NormalLabelColorcomboBox1.Text == "未选定")
                                {
                                    // Label colour follows the same order as icon colour: button
                                    // colour when no column is chosen or the cell is blank,
                                    // otherwise the cell text. There is no level-number mapping
                                    // for labels.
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
                                //NormalIconLabel比例
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // In scaled mode the label scale cell only acts as a switch.
                                    // Any non-blank text gives the NormalLabelScale control value,
                                    // and a blank cell gives "0.0", which hides the label.
                                    if (checkBox6.Checked == true)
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
                                //hightlighticon颜色
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    // Highlight icon colour: the HiglightIconColorButton colour
                                    // unless a column is chosen and this row's cell is not blank.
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
                                //hightlight比例
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                {
                                    // The highlight scale has no scaled mode; the cell text is
                                    // used as-is.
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
                                //highlticon链接地址
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    // Same file-name-only reference and pics entry as the normal
                                    // icon, taken from HiglightIcon's image Tag.
                                    HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))//避免加入已经存在的文件名
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }
                                //highlighticonlabel颜色
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                {
                                    // Highlight label colour and scale follow the plain rule: the
                                    // cell text when a column is chosen and the cell is not blank,
                                    // otherwise the control's value.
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
                                // With shared styles, IconSyle is replaced rather than appended on
                                // every row. Only one "ABC" style remains, and it is built only
                                // from form controls, not from the row's cells.
                                if (ShareIconCheckedBox.Checked)//是否公用同一个高亮
                                {
                                    if (isHightlightMode)
                                    {
                                        // Here the shared style is given the full Tag paths of the
                                        // icon images, while the mixed branch passes the file
                                        // names in NormalIconHrefd and HighlightIconHrefd.
                                        IconSyle = cr.creatpointarraystyle("ABC",
                                      ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                                      NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(),
                                      ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        // Without highlight, the shared style holds only the
                                        // normal state.
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC",
                                       ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                                       NormalLabelScale.Value.ToString());
                                    }
                                }
                                else//不公用高亮
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)//如果不是那种风格
                                        {
                                            // Each row appends three pieces: creatzdyiconfrom for
                                            // "…号塔", and normal and highlight styles for "…号塔正常"
                                            // and "…号塔高亮". IconSyle therefore grows with the row
                                            // count.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord,
                                          NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            //2015.11.06这里有个问题，不过这是理论上的了，就是如果xml前置但其它的不是，值还是会写进去的不过值是空而已
                                            //下面的处理是避免重复写入相关样式
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                // Style text read from cells is appended only when
                                                // it is not already a substring of IconSyle, so rows
                                                // that share one style write it once. A blank cell
                                                // adds nothing, because Contains("") is always true.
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
                                        // Without highlight only the "…号塔正常" style is written,
                                        // which is the id yyfg points at in that mode.
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                        else//如果遇到变量不一样的时候,这不是分类文件夹处理的代码块，而是不同类目的文件名的地方的代码块
                        {
                            //在第一次运行时无可用的数据，temp初始值和forlarray[0]的值一样，也会进入次两个方法，第一次运行而已,在第二次以后运行时，forlarray[i]和temp是不一样的，也会进入次数，进行不同文件名的计算
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";

                            // The new category must be read only after the previous folder has
                            // been wrapped under the old name held in temp1. Swapping these steps
                            // would name the closed folder after the next category.
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            // The closed folder is appended to pointcolect, which becomes the body
                            // of the document when it is saved.
                            pointcolect.Append(kmldata);//必须分开处理写入文件夹目录,这里焦点开始变化了，另外压缩包中的文件名问题，似乎由unzip文件名所导致的，原来版本的做法似乎可以避免这种情况
                            // Reset to null so the new folder starts empty. String concatenation
                            // treats null as empty, so the next += works.
                            kmldata = null;//运行的新的点属性，记得重新置空,否则就会变的奇奇怪怪的

                            //创建placemark的一部分
                            if (dataGridView1[LongitudeColumn, i].Value != null)//处理数据列是空的情况
                            {
                                //避免未选定列但发生计算输出，此时都是0.00,0.00的经纬度
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")//避免空值计算输出
                                {
                                    // The row where the category changes is still turned into a
                                    // placemark. It becomes the first placemark of the new folder,
                                    // with the same name, style and description steps as above.
                                    plackname = creatpointname(i);
                                    if (!IsShareIconMode)
                                    {
                                        //2015.11.02把高亮和正常的值写到表格中，这里只好读取表格影响关联样式的变量了
                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)//如果设置为xml前置的样式模式，那么yyfg直接读取相应的数据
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
                                    // The same conplacemarkname, name and condescriptiontxt
                                    // opening as the first copy, written into the fresh kmldata.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    // The description is built again from the chosen columns, so
                                    // the first row of a new folder keeps its fields.
                                    for (int g = 0; g < pointdescriptionarray.Count; g++)
                                    {
                                        description = description + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[g])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[g]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int h = 0; h < htmltablelist.Count; h++)
                                    {
                                        description = description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[h]), i].Value.ToString());
                                    }
                                    // The same advertisement rule as above: it is left out only
                                    // when registered and checkBox1 is checked.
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
                                    if (rB_dmsStyle.Checked)//dms十进度的情况
                                    {
                                        // The coordinates for the first placemark of a new folder,
                                        // in the same format order as in the same-category path.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                    }
                                    else if (rb_dfmne.Checked)//dfm样式的十进制
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                    }
                                    else if (rbDMSLikeDStyle.Checked)//样式3,实时动态坐标转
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
                                // Cleared here as well, so the next row in the new folder starts
                                // its own description.
                                description = "";//这个变量要置空
                                //normalicon颜色
                                //避免空数据检查加入.ToString().Trim() != ""
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else//获取数据格子中的数据，刚好这些现成的就可以使kml文件的格式是具有这种的
                                {
                                    // The style values below repeat the same-category rules
                                    // exactly. Both copies must be kept in step, or a row's look
                                    // would depend on whether it starts a folder.
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")//避免空数据检查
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
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                }
                                //normalicon比例
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox6.Checked == true)
                                        {
                                            // Same scaled icon size formula: base plus cell
                                            // divided by numericUpDown8 times numericUpDown6.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        if (checkBox6.Checked == true)
                                        {
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }
                                    }
                                }
                                //normalicon链接
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The icon path from the Tag goes into pics here too, so the
                                    // first row of a new folder also brings its image into the
                                    // archive.
                                    NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());//使用了一个相对路径的方法
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))//避免加入已经存在的文件名
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }

                                }
                                //normalIconLabel颜色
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
                                //NormalIconLabel比例
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // Same switch-like label scale rule as in the same-category
                                    // path.
                                    if (checkBox6.Checked == true)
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
                                //hightlighticon颜色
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
                                //hightlight比例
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
                                //highlticon链接地址
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))//避免加入已经存在的文件名
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }
                                //highlighticonlabel颜色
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
                                // The shared style is rebuilt on the category change row as well,
                                // still as a single "ABC" entry.
                                if (ShareIconCheckedBox.Checked)//是否公用同一个高亮
                                {
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC",
                                      ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                                      NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(),
                                      ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC",
                                       ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor),
                                       NormalLabelScale.Value.ToString());
                                    }
                                }
                                else//不公用高亮
                                {
                                    if (isHightlightMode)
                                    {
                                        if (!checkBoxXmlStyle.Checked)//如果不是那种风格
                                        {
                                            // Per-row styles for the first row of the new folder
                                            // are appended to the one global IconSyle. Styles are
                                            // not kept per folder.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord,
                                         NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            //2015.11.06这里有个问题，不过这是理论上的了，就是如果xml前置但其它的不是，值还是会写进去的不过值是空而已
                                            //下面的处理是避免重复写入相关样式
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                // Same substring dedupe of the style text read from
                                                // cells.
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
                                        // The normal-only style for the first row of a new folder.
                                        IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                    }//循环结束

                    //最后一次输出的时候，按理论要输出 placemark的结束要小写2
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    // The loop only closes a folder when the category changes, so the last run of
                    // rows is wrapped and appended here after the loop.
                    pointcolect.Append(kmldata);// 最后一项，的匹配上报异常呢，暂时手动补充一项

                    //输出文件
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                    // Nothing is written when the dialog is cancelled. pics then keeps the paths
                    // gathered by this run, and the next run adds to them.
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // The document is kmlstartconname, the chosen file name without extension,
                        // closing </name>, every style, every folder, and closing
                        // </Document></kml>. Styles must come before the folders that point at
                        // them.
                        kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        string path2 = saveFileDialog1.FileName;
                        // A ".kml" extension is added when the chosen name lacks one. For example,
                        // "route" becomes "route.kml", and the archive below is then "route.kmz".
                        if (Path.GetExtension(path2)!= ".kml")
                        {
                            path2 = path2 +".kml";
                        }
                        //对于kmz输出不能放在网址的区域吧，大不了就输出kml
                        //移动文件夹，新建kmz文件打包
                        File.WriteAllText(path2, kmldata3);
                        // The KML file is added to pics so it goes into the same archive as the
                        // images.
                        pics.Add(path2);
                        Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile();
                        // pics is passed through DedupStringList before zipping, and its result
                        // replaces the list.
                        pics = DedupStringList(pics);
                        IEnumerable<string> fr = pics.OfType<string>();
                        // The empty folder name puts every file at the archive root, which is why
                        // the KML refers to icons by bare file name.
                        zipFile.AddFiles(fr, "");
                        zipFile.Save(Path.ChangeExtension(path2, ".kmz"));
                        // Only the .kmz is kept. The plain .kml written above is deleted once it
                        // has been packed.
                        File.Delete(path2);
                        string importpath = Path.ChangeExtension(path2, ".kmz");
                        string tndzj = Path.GetDirectoryName(path2);
                        char Ploadg = Path.DirectorySeparatorChar;
                        // The new archive is unpacked into a folder next to it, named after the
                        // file without extension. For example, D:\out\route.kmz goes into
                        // D:\out\route.
                        unzip(importpath, tndzj + Ploadg.ToString() + Path.GetFileNameWithoutExtension(path2));
                        // The image list is emptied only after a save, so the next run starts
                        // collecting files from scratch.
                        pics.Clear();
                    }


                    // The button is enabled here as well as in the finally block, which runs in
                    // every case.
                    button3.Enabled = true;//恢复生成按钮
                }
                #endregion
                //***** 处理类目不混合的代码块结束 ******
                else
                #region 是处理类目混合--即kml文件夹保存结构的算法
                {
                    //***** 处理类目混合的代码块从这里开始 ******


                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        // The mixed branch runs to the last grid row and writes every placemark
                        // into the single kmldata string, with no folders.
                        if (dataGridView1[LongitudeColumn, i].Value != null)//处理数据列是空的情况
                        {
                            //避免未选定列但发生计算输出，此时都是0.00,0.00的经纬度
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")//避免空值计算输出
                            {
                                // Name, style reference, description fields and advertisement
                                // follow the same rules as in the category branch.
                                plackname = creatpointname(i);
                                if (!IsShareIconMode)
                                {
                                    //2015.11.02把高亮和正常的值写到表格中，这里只好读取表格影响关联样式的变量了
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked)//如果设置为xml前置的样式模式，那么yyfg直接读取相应的数据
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
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                for (int g = 0; g < pointdescriptionarray.Count; g++)
                                {
                                    // Header:value lines for the chosen description columns. A
                                    // null cell value throws on ToString and ends the run.
                                    description = description + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[g])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[g]), i].Value.ToString() + "</hr>";//读取表格，哈哈
                                }
                                for (int h = 0; h < htmltablelist.Count; h++)
                                {
                                    description = description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[h]), i].Value.ToString());
                                }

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
                                // altText closes each placemark in this branch. It adds the third
                                // coordinate value and an altitudeMode taken from comboBox2's
                                // text.
                                if (AltcomBox.Text == "未选定")
                                {
                                    // Without an altitude column the height is fixed at 0. For
                                    // example, longitude 113.5 and latitude 22.3 give
                                    // "113.5,22.3,0" with the chosen altitudeMode.
                                    altText = ",0</coordinates><altitudeMode>" + this.comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                else
                                {
                                    // The altitude cell text is written as-is, so it must be a
                                    // plain number for the KML to be valid.
                                    altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + this.comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }

                                // In this branch each placemark's description can begin with three
                                // distances: to the next point, from the start, and the remaining
                                // distance.
                                if (rB_dmsStyle.Checked)//dms十进度的情况
                                {
                                    //先处理起点描述
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                    {
                                        // The segment from this row to the next, computed just
                                        // like in the first pass.
                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        // distanceList gains one entry for each segment in order,
                                        // so by the time row i is handled it holds every earlier
                                        // segment plus the current one.
                                        distanceList.Add(linedistance);
                                        // Only entries before the last are summed, so fulldistance
                                        // is the distance from the start to this point. With
                                        // segments 100, 200 and 300, the second point gets 100
                                        // from the start and 600 − 100 = 500 to the end.
                                        for (int g = 0; g < distanceList.Count - 1; g++)
                                        {
                                            fulldistance += (double)distanceList[g];
                                        }
                                        if (distance_checkBox.Checked)//是否计算总距离
                                        {
                                            // The distance lines are put before the column fields.
                                            // The last row has no next segment, so it gets no
                                            // distance lines.
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        // fulldistance is summed again from distanceList for every
                                        // row, so it is set back to zero after each use.
                                        fulldistance = 0;//置零后要清空
                                    }

                                    // Placemarks here take only the KMZ picture text, and kmldata2
                                    // is not built in this branch.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                                }
                                else if (rb_dfmne.Checked)//dfm样式的十进制
                                {
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                    {
                                        // The same distance steps, with PTKdmf2d conversion for
                                        // rb_dfmne.
                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int g = 0; g < distanceList.Count - 1; g++)
                                        {
                                            fulldistance += (double)distanceList[g];
                                        }
                                        if (distance_checkBox.Checked)//是否计算总距离
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0;//置零后要清空
                                    }

                                    // Coordinates converted with PTKdmf2d, then altText.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                                }
                                else if (rbDMSLikeDStyle.Checked)//样式3,实时动态坐标转
                                {
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                    {
                                        // The same distance steps, with RTKdmf2d conversion.
                                        linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int g = 0; g < distanceList.Count - 1; g++)
                                        {
                                            fulldistance += (double)distanceList[g];
                                        }
                                        if (distance_checkBox.Checked)//是否计算总距离
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0;//置零后要清空
                                    }

                                    // Coordinates converted with RTKdmf2d, then altText.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                                }
                                else
                                {
                                    if (i < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")//避免空值计算输出
                                    {
                                        // Raw cell text must parse as a double for the distance.
                                        linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                        distanceList.Add(linedistance);
                                        for (int g = 0; g < distanceList.Count - 1; g++)
                                        {
                                            fulldistance += (double)distanceList[g];
                                        }
                                        if (distance_checkBox.Checked)//是否计算总距离
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0;//置零后要清空
                                    }

                                    // Raw cell text becomes the coordinates, followed by altText.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;
                                }
                            }
                            // Cleared after every row whose longitude is not null, including rows
                            // whose coordinates were blank.
                            description = "";//这个变量要置空
                            //normalicon颜色
                            //避免空数据检查加入.ToString().Trim() != ""
                            if (NormalIconColorcomboBox7.Text == "未选定")
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else//获取数据格子中的数据，刚好这些现成的就可以使kml文件的格式是具有这种的
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")//避免空数据检查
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
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                            }
                            //normalicon比例
                            if (NormalIconScalcomboBox6.Text == "未选定")
                            {
                                NormalIconScald = NormalIconScale.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                {

                                    if (checkBox6.Checked == true)
                                    {
                                        // Same scaled size formula. A zero in numericUpDown8
                                        // throws.
                                        NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        // Unlike the category branch, the cell scale is trimmed
                                        // here before it is written.
                                        NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim();
                                    }
                                }
                                else
                                {
                                    if (checkBox6.Checked == true)
                                    {
                                        NormalIconScald = "0.0";
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                            }
                            //normalicon链接
                            if (NormalIconHrefcomboBox5.Text == "未选定")
                            {
                                // As above, the KML gets the bare file name and pics gets the full
                                // Tag path for zipping.
                                NormalIconHrefd = System.IO.Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                {
                                    pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                }
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());//使用了一个相对路径的方法
                                    if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))//避免加入已经存在的文件名
                                    {
                                        pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());
                                    }
                                }
                                else
                                {
                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }

                            }
                            //normalIconLabel颜色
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
                            //NormalIconLabel比例
                            if (NormalLabelScalcomboBox3.Text == "未选定")
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                            else
                            {
                                if (checkBox6.Checked == true)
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
                            //hightlighticon颜色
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
                            //hightlight比例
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
                            //highlticon链接地址
                            if (HighlightIconHrefcomboBox4.Text == "未选定")
                            {
                                HighlightIconHrefd = System.IO.Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                {
                                    pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                }
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                {
                                    HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                    if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))//避免加入已经存在的文件名
                                    {
                                        pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());
                                    }
                                }
                                else
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                            }
                            //highlighticonlabel颜色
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
                            // The shared style is rebuilt on every row. Only the last row's values
                            // stay in IconSyle.
                            if (ShareIconCheckedBox.Checked)//是否公用同一个高亮
                            {
                                if (isHightlightMode)
                                {
                                    // Here the shared style gets NormalIconHrefd and
                                    // HighlightIconHrefd, the bare file names worked out for the
                                    // current row, not the Tag paths.
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                                   ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());//创建样式
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                }
                            }
                            else//不公用高亮
                            {
                                if (isHightlightMode)//高亮模式下写入相应的样式
                                {
                                    if (!checkBoxXmlStyle.Checked)//如果不是那种风格
                                    {
                                        // The same three per-row styles as in the category branch,
                                        // appended to IconSyle.
                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {
                                        //2015.11.06这里有个问题，不过这是理论上的了，就是如果xml前置但其它的不是，值还是会写进去的不过值是空而已
                                        //下面的处理是避免重复写入相关样式
                                        if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                        {
                                            // Cell style text is appended only if not already
                                            // present, so one style shared by many rows is written
                                            // once.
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
                                    // Normal-only style when highlight is off, matching the
                                    // "…号塔正常" reference in yyfg.
                                    IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }
                        }

                    }//for不分类目文件夹循环

                    //输出文件
                    saveFileDialog1.Filter = "KML&KMZ文件|*.kml;*.kmz";
                    // This filter also lists .kmz files, but the ".kml" check below adds ".kml" to
                    // any other extension before the file is written.
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        // Styles come before the placemarks, so every reference in yyfg points at
                        // a style defined earlier in the document.
                        kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                        string path2 = saveFileDialog1.FileName;
                        if (Path.GetExtension(path2) != ".kml")
                        {
                            // Adds the extension so ChangeExtension below gives a matching .kmz
                            // name.
                            path2 = path2 +".kml";
                        }
                        //对于kmz输出不能放在网址的区域吧，大不了就输出kml
                        File.WriteAllText(path2, kmldata);
                        // The KML joins the images in pics so the archive holds the document
                        // together with its icons.
                        pics.Add(path2);
                        Ionic.Zip.ZipFile zipFile = new Ionic.Zip.ZipFile();
                        pics = DedupStringList(pics);
                        IEnumerable<string> fr = pics.OfType<string>();
                        // All files go to the archive root, matching the bare icon names in the
                        // styles.
                        zipFile.AddFiles(fr, "");
                        zipFile.Save(Path.ChangeExtension(path2, ".kmz"));
                        // Only the .kmz stays on disk. Unlike the category branch, this branch
                        // does not unpack it.
                        File.Delete(path2);

                        // Emptied only after a successful save. A cancelled dialog leaves the
                        // collected paths for the next run.
                        pics.Clear();
                        //不分类目保存文件的时候，不要弄一个文件夹了，否则下次文件夹的内容就是上次的文件夹内容了
                    }
                    // The button is enabled again here, and once more in finally.
                    button3.Enabled = true;//恢复生成按钮
                    //***** 处理类目混合的代码块从这里结束 ******

                }
                #endregion
            }
            }
            finally
            {
                // Runs after normal completion, after an early stop on a missing column, and when
                // an exception leaves the method, so the generate button never stays disabled.
                this.button3.Enabled = true;//恢复生成按钮
            }
        }

    }
}
