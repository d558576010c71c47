/*
 * Turns the rows loaded in dataGridView1 into a KML document of point placemarks, then packs it
 * together with the icon and picture files it refers to into a KMZ archive beside savepath. First
 * the user's column choices are copied from combo boxes and checked list boxes into form fields.
 * When distance_checkBox is ticked, every row is walked once to total the path length in
 * starttoenddistance. If a category column is chosen, runs of consecutive rows with equal category
 * values go into named Folder elements and the archive is then handed to unzip. Otherwise the
 * output is a flat placemark list whose points carry altitude and per-point distance text. For
 * each row the coordinates pass through dmf2d, PTKdmf2d or RTKdmf2d, chosen by which format
 * checkbox is ticked, and style values come from the row's cells with fallbacks to the form's
 * default controls. The shared string fields and lists are reset at the start, while pics is
 * emptied only after the archive has been built.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        //20151213版，本来打算生成带时间标签的kmz呢，结果没有写完，简单定制一下，以用户的需求为目的，生成了kmz。
        public void createpoint20151213(string savepath)
        {
            // Convert.ToInt32 throws a FormatException on text that is not an integer, so a
            // non-numeric textBox1 stops the method before any output is produced and before
            // button3 is re-enabled.
            TablehasLonStart = System.Convert.ToInt32(textBox1.Text);//获得到文件头信息
            // The user types a 1-based row number and one is subtracted here. The row loops below
            // then start at LonLatStartRow - 1. For example, typing 3 stores 2 in the field, and
            // the first row read is grid index 1.
            LonLatStartRow = System.Convert.ToInt32(textBox6.Text) - 1;//经纬度起始行
            // Both coordinate columns are required. When either combo shows "无" (none), the method
            // only shows a message and re-enables button3, leaving every field and output
            // untouched. The longitude check comes first, so when both are missing only the
            // longitude message appears.
            if (LongitudeColumncomboBox1.Text == "无")
            {
                // The message tells the user to set the longitude and latitude columns first; the
                // other columns can be set as needed.
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                // Every normal exit from this method sets button3.Enabled to true, including these
                // two validation exits.
                button3.Enabled = true;
            }
            else if (LatitudeColumncomboBox1.Text == "无")
            {
                // This is the latitude counterpart of the check above. The order of its two
                // statements differs from the longitude case, but the effect is the same.
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
            }
            else
            {
                //读取excel中文档数据
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//经度所在excel列数
                // Each SelectedIndex is used directly as a column index into dataGridView1, so the
                // items in these combos must line up one-to-one with the grid's columns. An index
                // read from a combo that shows "无" is only used when a later check finds its text
                // is not "无".
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//纬度所在excel列数
                // AltColumn is read later only in the flat branch, and only when AltcomBox.Text is
                // not "无".
                AltColumn = AltcomBox.SelectedIndex;//高度所在excel列数
                // The style column indexes below follow the same rule. Each is used only after its
                // combo's text has been checked against "无", and a blank cell in the chosen column
                // falls back to the matching default control on the form.
                NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;//正常状态图标颜色所在excel列数
                NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;//正常状态图标缩放比例所在excel列数
                NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;//正常状态图标路径所在excel列数
                HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;//高亮状态图标颜色所在excel列数
                HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;//高亮状态图标缩放比例所在excel列数
                HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;//高亮状态图标路径所在excel列数
                NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;//正常状态标注比例所在excel列数
                NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;//正常状态标注颜色所在excel列数
                HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;//高亮状态标注比例所在excel列数
                HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;//高亮状态标注颜色所在excel列数
                NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;//正常状态线条颜色所在excel列数
                NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;//正常状态线条比例所在excel列数
                HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;//高亮状态线条颜色所在excel列数
                HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;//高亮状态线条比例所在excel列数
                // kindtag picks the category column. Rows are grouped into Folder elements by this
                // column only when comboBox1kindtag.Text is not "无".
                kindtag = comboBox1kindtag.SelectedIndex;//分类字段所在excel列数




                // The selection lists are cleared so a second run does not carry over the column
                // choices of the previous run. pics is not cleared here; it is emptied at the end
                // of each branch after the archive has been saved.
                pointnamearray.Clear();  //清空名称列表
                pointdescriptionarray.Clear(); //清空描述文本列表
                pointpicturearray.Clear();   //清空图片列表
                targetexcellist.Clear(); //清空目标excle文件列表
                htmltablelist.Clear(); //清空高级模式下的表格列表
                // description collects one placemark's HTML and is emptied after every row. The
                // strings below collect the whole document, so they must start empty for each run.
                description = "";//高级模式描述文字
                yyfg = "";//高级模式名字
                // kmldata receives the placemark text that is written to the file. kmldata2 is
                // built in parallel, using creatpointinnerpicture instead of
                // creatpointinnerpictureforkmz, and is not part of the text written by this
                // method.
                kmldata = "";//高级模式kml内容文子
                kmldata2 = "";//高级模式kml内容文子
                // IconSyle collects the style XML that is placed before all placemarks in the
                // document.
                IconSyle = "";//高级模式样式文子
                plackname = "";//高级模式下的placemark名称
                // These fields hold the distance state. distanceList keeps one segment length per
                // emitted point in the flat branch, linedistance holds the current segment, and
                // starttoenddistance holds the whole path length from the pre-pass.
                distanceList.Clear();
                linedistance = 0;
                starttoenddistance = 0;//每一段线的距离


                // Each of these loops stores the indexes of the ticked items as strings, and they
                // are turned back into grid column indexes with Convert.ToInt32 when used. For
                // example, with items 0 to 4 and items 1 and 3 ticked, the list becomes {"1","3"}.
                int i = 0;
                while (i < IconNameColumns.Items.Count)
                {

                    // GetItemChecked reports the item's check state, so an item shown as
                    // indeterminate also counts as checked here.
                    if (IconNameColumns.GetItemChecked(i) == true)
                    {
                        // pointnamearray is stored in a shared field rather than read directly in
                        // this method; creatpointname(i2) is the call that builds each placemark
                        // name.
                        pointnamearray.Add(i.ToString());
                    }
                    i++;
                }//选择ICON的名称所在列

                // The ticked description columns become the rows of the HTML table built for each
                // placemark.
                int m = 0;
                while (m < IconInnerTextColumns.Items.Count)
                {

                    if (IconInnerTextColumns.GetItemChecked(m) == true)
                    {
                        // Columns are added in list order, not in the order they were clicked, so
                        // the table rows follow the grid's column order.
                        pointdescriptionarray.Add(m.ToString());
                    }
                    m++;
                }//选择Icon的文本所在列
                // The ticked picture columns are held in pointpicturearray, which this method does
                // not read directly; the picture HTML for each row comes from
                // creatpointinnerpictureforkmz and creatpointinnerpicture.
                int n = 0;
                while (n < IconInnerImageColumns.Items.Count)
                {

                    if (IconInnerImageColumns.GetItemChecked(n) == true)
                    {
                        pointpicturearray.Add(n.ToString());
                    }
                    n++;

                }//选择Icon的图片所在列
                // Each ticked table column has its cell passed through Excel2Html, and the result
                // is appended after the description table.
                int o = 0;
                while (o < checkedListBoxTable.Items.Count)
                {

                    if (checkedListBoxTable.GetItemChecked(o) == true)
                    {
                        htmltablelist.Add(o.ToString());
                    }
                    o++;

                }//选择Icon的高级模式下的表格列



                // targetexcellist is filled from the ticked entries of targetexcelname and kept in
                // a shared field; this method does not read it again.
                int t = 0;
                while (t < targetexcelname.Items.Count)
                {

                    if (targetexcelname.GetItemChecked(t) == true)
                    {
                        targetexcellist.Add(t.ToString());
                    }
                    t++;

                }//选择目标文件的选项


                //计算线里程开始
                distanceList.Clear();
                // This pre-pass only totals the path length. The per-point distances are worked
                // out again later, in the flat branch only.
                linedistance = 0;
                // The pre-pass runs only when distance_checkBox is ticked. Without it,
                // starttoenddistance keeps the zero set above, and any "to end" figure would be
                // zero minus the distance travelled.
                if (distance_checkBox.Checked)
                {
                    // The loop runs up to the last grid row. The condition los < RowCount - 1 in
                    // each branch below keeps los + 1 in range, so the last row adds no segment.
                    // For example, with RowCount 5, rows 0 to 3 each add the segment to the next
                    // row.
                    for (int los = LonLatStartRow - 1; los < dataGridView1.RowCount; los++)
                    {
                        // A row counts as a point only when its longitude cell is not null and
                        // both coordinate cells are non-blank after trimming.
                        if (dataGridView1[LongitudeColumn, los].Value != null)
                        {
                            if ((dataGridView1[LongitudeColumn, los].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, los].Value.ToString().Trim() != ""))
                            {

                                // The coordinate format is picked by checkbox priority: DMS first,
                                // then PTK, then RTK, then plain decimal text. Only the first
                                // ticked box counts, so ticking two of them uses the earlier one
                                // in this order.
                                if (checkBox5DMS.Checked == true)
                                {
                                    // A segment is added only when the next row also has both
                                    // coordinates non-blank. A blank row therefore ends the
                                    // running sum for that pair, and the rows after it start
                                    // contributing again.
                                    if (los < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, los + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, los + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, los].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, los].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, los + 1].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, los + 1].Value.ToString())));
                                        // starttoenddistance grows by one segment per qualifying
                                        // pair. For example, segments of 100, 250 and 80 give a
                                        // total of 430.
                                        starttoenddistance = starttoenddistance + linedistance;
                                    }
                                }
                                else if (PTKcheckBox5.Checked == true)
                                {
                                    // This is the same segment step as the DMS branch, with
                                    // PTKdmf2d converting each cell before parsing.
                                    if (los < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, los + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, los + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, los].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, los].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, los + 1].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, los + 1].Value.ToString())));
                                        starttoenddistance = starttoenddistance + linedistance;
                                    }
                                }
                                else if (RTKcheckBox5.Checked == true)
                                {
                                    // This is the same segment step with RTKdmf2d as the
                                    // converter.
                                    if (los < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, los + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, los + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, los].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, los].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, los + 1].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, los + 1].Value.ToString())));
                                        starttoenddistance = starttoenddistance + linedistance;
                                    }
                                }
                                else
                                {
                                    if (los < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, los + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, los + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(dataGridView1[LatitudeColumn, los].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, los].Value.ToString()), System.Convert.ToDouble(dataGridView1[LatitudeColumn, los + 1].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, los + 1].Value.ToString()));
                                        starttoenddistance = starttoenddistance + linedistance;
                                    }
                                }

                            }
                        }
                    }
                    // The per-segment state is cleared and starttoenddistance is kept. The flat
                    // branch then rebuilds distanceList from an empty list and compares it against
                    // this total.
                    distanceList.Clear();
                    linedistance = 0;
                }
                //计算线里程结束

                //读取excel新文档的分类选项不为“无”的时候


                if (comboBox1kindtag.Text != "无")
                {

                    //给参照数值赋值

                    temp1 = dataGridView1[kindtag, 1].Value.ToString();

                    //开始循环
                    for (int i2 = LonLatStartRow - 1; i2 < dataGridView1.RowCount - 1; i2++)
                    {
                        // Rows are grouped by runs. A row whose category equals temp1 joins the
                        // open folder, and any other value closes the open folder and starts a new
                        // one. A category that comes back later gets a second folder with the same
                        // name; for example, categories A, A, B, A give folders A, B, A. This loop
                        // stops one row before RowCount, whereas the flat branch includes the last
                        // row.
                        if (dataGridView1[kindtag, i2].Value.ToString() == temp1)
                        {
                            // The same non-null and non-blank coordinate test as in the pre-pass
                            // decides whether this row becomes a placemark.
                            if (dataGridView1[LongitudeColumn, i2].Value != null)
                            {

                                if ((dataGridView1[LongitudeColumn, i2].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2].Value.ToString().Trim() != ""))
                                {
                                    // plackname is both the placemark's visible name and the
                                    // prefix of the row's style ids built below.
                                    plackname = creatpointname(i2);
                                    // yyfg is the style id the placemark refers to, and it must
                                    // match an id generated into IconSyle. In shared mode it is
                                    // "ABC". In highlight mode with XML styles it is read from the
                                    // row's tag column. Otherwise it is plackname plus the row
                                    // index plus a fixed suffix. For example, name "T" at row 7
                                    // gives "T7号塔". IsShareIconMode decides the id here, while
                                    // ShareIconCheckedBox.Checked decides which styles are
                                    // written, so the two must agree.
                                    if (!IsShareIconMode)
                                    {


                                        if (isHightlightMode)
                                        {
                                            if (checkBoxXmlStyle.Checked)
                                            {
                                                // In XML style mode the id is taken as-is from the
                                                // column chosen in comboBoxPairStyletag, so that
                                                // cell must hold the same id as the style XML
                                                // supplied in the row's style columns.
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i2].Value.ToString();
                                            }
                                            else
                                            {
                                                // This is the id given to the creatzdyiconfrom
                                                // output further down, which combines the normal and
                                                // highlight styles of this row.
                                                yyfg = plackname + i2.ToString() + "号塔";
                                            }
                                        }
                                        else
                                        {
                                            // Without highlight mode only the normal style is
                                            // generated, with the "正常" suffix, so the placemark
                                            // must reference that id.
                                            yyfg = plackname + i2.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        // "ABC" is the id passed to the shared style calls further
                                        // down.
                                        yyfg = "ABC";
                                    }
                                    // The constant pieces conplacemarkname and condescriptiontxt
                                    // enclose the name. The rest of the placemark is appended
                                    // after the description has been built.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    //设置描述信息
                                    for (int d1 = 0; d1 < pointdescriptionarray.Count; d1++)
                                    {
                                        // Each ticked description column adds one table row with
                                        // the column header on the left and the row's cell on the
                                        // right. For example, ticking "Height" with cell 35 adds
                                        // <tr><td>Height</td><td>35</td></tr>.
                                        description
                                            = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[d1])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[d1]), i2].Value.ToString() + "</td></tr>";
                                    }//循环中，累加选择的非图片列数据进入新变量description：描述性变量
                                    // The rows collected above are wrapped in one bordered table.
                                    // With no description columns ticked, this gives an empty
                                    // table.
                                    description = "<table border=\"1\">" + description + "</table>";//结合图片列数据，给description赋值CData描述信息

                                    // Each ticked table column is converted by Excel2Html and
                                    // appended after the description table, in column order.
                                    for (int h = 0; h < htmltablelist.Count; h++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[h]), i2].Value.ToString());
                                    }

                                    // The advertisement text is appended unless the copy is
                                    // registered (isreg) and checkBox1 is ticked.
                                    if (isreg == false)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;//加上广告
                                    }
                                    else
                                    {
                                        if (checkBox1.Checked == false)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;//加上广告
                                        }
                                    }//加上广告

                                    // The placemark is completed as cadathead, picture HTML,
                                    // description, cadatend, style id, yyyy, "lon,lat" and qjzbsj.
                                    // Longitude comes first, as KML coordinates require. In the
                                    // grouped branch no altitude value is added.
                                    if (checkBox5DMS.Checked == true)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }

                                    else if (PTKcheckBox5.Checked == true)
                                    {
                                        // This is the PTK variant of the same placemark text, with
                                        // each coordinate converted by PTKdmf2d.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }
                                    else if (RTKcheckBox5.Checked == true)
                                    {
                                        // This is the RTK variant, with each coordinate converted
                                        // by RTKdmf2d.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }
                                    else
                                    {
                                        // With no format ticked, the cell text goes into the
                                        // coordinates without change, so it must already be
                                        // decimal degrees in a form KML accepts.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i2].Value.ToString() + "," + dataGridView1[LatitudeColumn, i2].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i2].Value.ToString() + "," + dataGridView1[LatitudeColumn, i2].Value.ToString() + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }
                                }


                                // description is emptied after the placemark has been written, so
                                // the next row starts its table from nothing.
                                description = "";//将描述文字清空




                                // Every style value is resolved the same way. "无" in the combo
                                // means the default control on the form is used. Otherwise a
                                // non-blank cell supplies the value, and a blank cell falls back
                                // to the default control. The results go into the *d fields, which
                                // are used when the row's style is generated below.
                                if (NormalIconColorcomboBox7.Text == "无")//如果图标颜色选择无
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);//统一设置为所选颜色选择框颜色
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i2].Value.ToString().Trim() != "")//如果对应的单元格有数值
                                    {
                                        // With checkBox5 ticked, the cell is treated as a level
                                        // number and mapped through getColorFromLevelNumber
                                        // instead of being used as a colour string.
                                        if (checkBox5.Checked == true)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i2].Value.ToString());//按照表格里面的设定生成对应颜色
                                        }
                                        else
                                        {
                                            NormalIconColord = dataGridView1[NormalIconColor, i2].Value.ToString();//按照表格里面的设定生成对应颜色
                                        }

                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);//统一设置为所选颜色选择框颜色

                                    }
                                }
                                // This is the normal icon scale. checkBox6 switches from using the
                                // cell as the scale to scaling in proportion to the cell's number.
                                if (NormalIconScalcomboBox6.Text == "无")//如果图标比例选择无
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();//统一设置为所选比例

                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i2].Value.ToString().Trim() != "")//如果对应的单元格有数值
                                    {

                                        if (checkBox6.Checked == true)
                                        {
                                            // Division and multiplication bind before addition, so
                                            // the result is base + cell / numericUpDown8 *
                                            // numericUpDown6. For example, base 1.0, cell 50,
                                            // numericUpDown8 100 and numericUpDown6 2 give 1.0 +
                                            // 0.5 * 2 = 2.0. decimal.Parse throws on non-numeric
                                            // cells, and numericUpDown8 at zero throws
                                            // DivideByZeroException.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i2].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();//按照表格里面的设定生成对应比例
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i2].Value.ToString();//按照表格里面的设定生成对应比例
                                        }


                                    }
                                    else
                                    {
                                        if (checkBox6.Checked == true)
                                        {
                                            // In proportional mode a blank cell gives a scale of
                                            // zero instead of the default.
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {

                                            NormalIconScald = NormalIconScale.Value.ToString();//统一设置为所选比例
                                        }

                                    }



                                }



                                // Only the file name goes into the href. The full path is added to
                                // pics and zipped at the archive root, so the href resolves inside
                                // the KMZ. The icon's path is taken from BackgroundImage.Tag,
                                // which must hold a file path.
                                if (NormalIconHrefcomboBox5.Text == "无")//如果图标地址选择无
                                {

                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    // The Contains check keeps each file in pics once. Paths that
                                    // differ only in spelling still pass this check.
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // A non-blank cell supplies the path. Because of the
                                    // file-name-only href, two different folders holding files
                                    // with the same name would map to one archive entry name.
                                    if (dataGridView1[NormalIconHref, i2].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i2].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i2].Value.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i2].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }

                                }



                                // The normal label colour follows the same rule: "无" or a blank
                                // cell uses NormalLabelColorbutton8's colour, and otherwise the
                                // cell text is used unchanged.
                                if (NormalLabelColorcomboBox1.Text == "无")//如果标注颜色选择无
                                {

                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i2].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }

                                }
                                // This is the normal label scale.
                                if (NormalLabelScalcomboBox3.Text == "无")//如果标注比例选择无
                                {

                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {

                                    // In proportional mode the cell's content is ignored. A
                                    // non-blank cell gives the default label scale, and a blank
                                    // cell gives zero.
                                    if (checkBox6.Checked == true)
                                    {
                                        if (dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() != "")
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
                                        // Without proportional mode the trimmed cell is used when
                                        // present, otherwise the default label scale.
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }

                                }










                                // The highlight icon colour, scale and href follow the same rule
                                // as the normal ones, using the Higlight* controls as defaults.
                                // None of these highlight values has a level-number or
                                // proportional option.
                                if (HighlightIconColorcomboBox9.Text == "无")//如果高亮图标颜色选择无
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                }
                                if (HighlightIconScalecomboBox8.Text == "无")//如果高亮图标比例选择无
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconScale, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconScaled = dataGridView1[HighlightIconScale, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconScaled = HiglightIconScal.Value.ToString();
                                    }
                                }
                                // The highlight icon path is added to pics in the same way, so
                                // both icon images end up in the archive.
                                if (HighlightIconHrefcomboBox4.Text == "无")//如果高亮图标地址选择无
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i2].Value.ToString().Trim() != "")
                                    {

                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i2].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i2].Value.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i2].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }


                                // The highlight label colour and scale complete the values passed
                                // to the highlight style below.
                                if (HighlightLabelColorcomboBox11.Text == "无")//如果高亮标注颜色选择无
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                    }
                                }
                                if (HighlightLabelScalecomboBox10.Text == "无")//如果高亮标注比例选择无
                                {

                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelScale, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelScaled = dataGridView1[HighlightLabelScale, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                    }
                                }



                                // In shared mode IconSyle is replaced rather than extended. cr's
                                // result is assigned again on every row from the form's default
                                // controls alone, so the per-row values resolved above do not
                                // reach it.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)       //如果是高亮模式 
                                    {

                                        // The shared highlight call receives the icon's full Tag
                                        // path as its href, not the file-name-only value used for
                                        // per-row styles.
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());//依次将需要的图标字段信息赋值给点创建函数
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }//依次将需要的图标字段信息赋值给点创建函数

                                }

                                else//如果没使用自定义共享样式图
                                {
                                    if (isHightlightMode)       //如果是高亮模式 
                                    {

                                        // Without XML styles, each row appends three pieces:
                                        // creatzdyiconfrom with the id yyfg refers to, a normal
                                        // style with the "正常" suffix, and a highlight style with
                                        // the "高亮" suffix. Each row therefore carries its own
                                        // colours and scales.
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i2.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);//将应有的信息赋值IconSyle变量，用于后续操作


                                        }
                                        else
                                        {

                                            // In XML style mode the three chosen columns hold
                                            // ready-made style text. Each piece is appended only
                                            // if IconSyle does not already contain it as a
                                            // substring, so rows sharing a style emit it once.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i2].Value.ToString();
                                            }


                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i2].Value.ToString();
                                            }


                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i2].Value.ToString();
                                            }
                                        }
                                    }

                                    else
                                    {
                                        // In normal-only mode one style is appended per row, under
                                        // the same id yyfg uses.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }//如果是同一个值

                        else
                        {
                            // A category change closes the open folder, named after the previous
                            // value held in temp1. The text is added to pointcolect before temp1
                            // takes the new value, and the current row is then processed as the
                            // first row of the new group.
                            kmldata = @"<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";//在一组字符串外面套一层文件夹标签
                            // temp1 becomes the new category, so the following rows with this
                            // value continue the same folder.
                            temp1 = dataGridView1[kindtag, i2].Value.ToString();//添加完一组后另temp为新值
                            // pointcolect keeps the finished folders in order.
                            // pointcolect.Append(kmldata) is assigned back to pointcolect, and the
                            // result is read with ToString() when the document is assembled.
                            pointcolect = pointcolect.Append(kmldata);  //在pointcollect基础上增加一组
                            // Setting kmldata to null works as a reset, because C# string
                            // concatenation treats null as empty.
                            kmldata = null;//为新一轮的组分类拼接文本准备空白画布

                            // The rest of this branch repeats the first-row processing above for
                            // the row that opened the new group.
                            if (dataGridView1[LongitudeColumn, i2].Value != null)
                            {

                                if ((dataGridView1[LongitudeColumn, i2].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2].Value.ToString().Trim() != ""))
                                {
                                    plackname = creatpointname(i2);
                                    if (!IsShareIconMode)
                                    {


                                        if (isHightlightMode)
                                        {
                                            // The style id is chosen as in the same-group path:
                                            // tag column, "号塔" or "号塔正常", or "ABC" in shared mode.
                                            if (checkBoxXmlStyle.Checked)
                                            {
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i2].Value.ToString();
                                            }
                                            else
                                            {
                                                yyfg = plackname + i2.ToString() + "号塔";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = plackname + i2.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        yyfg = "ABC";
                                    }
                                    // The new folder's placemark text starts here. kmldata2 keeps
                                    // accumulating across groups, because it is not reset at the
                                    // folder change.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    //设置描述信息
                                    for (int d1 = 0; d1 < pointdescriptionarray.Count; d1++)
                                    {
                                        // In this path each description entry is written as
                                        // header:value between <hr> tags, and no table wrapper is
                                        // added. The first row of every new category after the
                                        // first category is therefore laid out differently from
                                        // the other rows.
                                        description
                                            = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[d1])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[d1]), i2].Value.ToString() + "</hr>";
                                    }//循环中，累加选择的非图片列数据进入新变量description：描述性变量

                                    // Excel2Html output and the advertisement are appended as in
                                    // the same-group path.
                                    for (int h = 0; h < htmltablelist.Count; h++)
                                    {
                                        description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[h]), i2].Value.ToString());
                                    }

                                    if (isreg == false)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;//加上广告
                                    }
                                    else
                                    {
                                        if (checkBox1.Checked == false)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;//加上广告
                                        }
                                    }//加上广告

                                    // The coordinate format priority and placemark layout match
                                    // the same-group path, ending with qjzbsj.
                                    if (checkBox5DMS.Checked == true)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }

                                    else if (PTKcheckBox5.Checked == true)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }
                                    else if (RTKcheckBox5.Checked == true)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }
                                    else
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i2].Value.ToString() + "," + dataGridView1[LatitudeColumn, i2].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i2) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i2].Value.ToString() + "," + dataGridView1[LatitudeColumn, i2].Value.ToString() + qjzbsj;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                    }

                                }


                                // description is emptied after use, as above.
                                description = "";//将描述文字清空




                                // From here to the end of this branch, the style values are
                                // resolved exactly as in the same-group path, using this row's
                                // cells.
                                if (NormalIconColorcomboBox7.Text == "无")//如果图标颜色选择无
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);//统一设置为所选颜色选择框颜色
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i2].Value.ToString().Trim() != "")//如果对应的单元格有数值
                                    {
                                        if (checkBox5.Checked == true)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i2].Value.ToString());//按照表格里面的设定生成对应颜色
                                        }
                                        else
                                        {
                                            NormalIconColord = dataGridView1[NormalIconColor, i2].Value.ToString();//按照表格里面的设定生成对应颜色
                                        }

                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);//统一设置为所选颜色选择框颜色

                                    }
                                }
                                if (NormalIconScalcomboBox6.Text == "无")//如果图标比例选择无
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();//统一设置为所选比例

                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i2].Value.ToString().Trim() != "")//如果对应的单元格有数值
                                    {

                                        if (checkBox6.Checked == true)
                                        {
                                            // This is the same proportional scale formula: base +
                                            // cell / numericUpDown8 * numericUpDown6.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i2].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();//按照表格里面的设定生成对应比例
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i2].Value.ToString();//按照表格里面的设定生成对应比例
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

                                            NormalIconScald = NormalIconScale.Value.ToString();//统一设置为所选比例
                                        }

                                    }



                                }



                                // Icon paths are collected into pics in the same way.
                                if (NormalIconHrefcomboBox5.Text == "无")//如果图标地址选择无
                                {

                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i2].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i2].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i2].Value.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i2].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }

                                }



                                if (NormalLabelColorcomboBox1.Text == "无")//如果标注颜色选择无
                                {

                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i2].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }

                                }
                                if (NormalLabelScalcomboBox3.Text == "无")//如果标注比例选择无
                                {

                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {

                                    // The proportional label rule is the same: a non-blank cell
                                    // gives the default scale, and a blank cell gives zero.
                                    if (checkBox6.Checked == true)
                                    {
                                        if (dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() != "")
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
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }

                                }










                                // The highlight values are resolved with the Higlight* controls as
                                // fallbacks.
                                if (HighlightIconColorcomboBox9.Text == "无")//如果高亮图标颜色选择无
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                }
                                if (HighlightIconScalecomboBox8.Text == "无")//如果高亮图标比例选择无
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconScale, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconScaled = dataGridView1[HighlightIconScale, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconScaled = HiglightIconScal.Value.ToString();
                                    }
                                }
                                if (HighlightIconHrefcomboBox4.Text == "无")//如果高亮图标地址选择无
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i2].Value.ToString().Trim() != "")
                                    {

                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i2].Value.ToString());
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i2].Value.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i2].Value.ToString());
                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }


                                if (HighlightLabelColorcomboBox11.Text == "无")//如果高亮标注颜色选择无
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                    }
                                }
                                if (HighlightLabelScalecomboBox10.Text == "无")//如果高亮标注比例选择无
                                {

                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelScale, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelScaled = dataGridView1[HighlightLabelScale, i2].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                    }
                                }



                                // The style output matches the same-group path: replace in shared
                                // mode, or append per row otherwise.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)       //如果是高亮模式 
                                    {

                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());//依次将需要的图标字段信息赋值给点创建函数
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }//依次将需要的图标字段信息赋值给点创建函数

                                }

                                else//如果没使用自定义共享样式图
                                {
                                    if (isHightlightMode)       //如果是高亮模式 
                                    {

                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            // The ids built here include this row's index, so they
                                            // match the yyfg chosen above for the same row.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i2.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);//将应有的信息赋值IconSyle变量，用于后续操作


                                        }
                                        else
                                        {

                                            // The substring dedup of XML style pieces works across
                                            // folders too, because IconSyle is not reset between
                                            // groups.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i2].Value.ToString();
                                            }


                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i2].Value.ToString();
                                            }


                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i2].Value.ToString();
                                            }
                                        }
                                    }

                                    else
                                    {
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);

                                    }
                                }
                            }

                        }
                    }//添加从原来的分组到新分组，跳出循环
                    // After the loop, the last open group is closed. When the category never
                    // changes, this is the only folder. The folder name is inserted into the XML
                    // without escaping.
                    kmldata = @"<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";//在一组字符串外面套一层文件夹标签

                    // The last folder is appended after all earlier ones, so folders appear in the
                    // order their runs first occur.
                    pointcolect = pointcolect.Append(kmldata);

                    // The document order is header, document name (the file name without
                    // extension), all styles, then all folders. Styles come before the placemarks
                    // that refer to them.
                    kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(savepath) + "</name>" + IconSyle + pointcolect.ToString() + @"</Document></kml>";





                    //生成kml文件
                    if (Path.GetExtension(savepath) != ".kml")
                    {
                        // The extension test is exact and case-sensitive. For example, "out"
                        // becomes "out.kml", and "out.KML" becomes "out.KML.kml".
                        savepath += ".kml";
                    }
                    // File.WriteAllText writes UTF-8 and replaces any existing file at that path.
                    File.WriteAllText(savepath, kmldata3);

                    //图片列表加上kml文件本身
                    pics.Add(savepath);
                    // The archive holds the KML plus every collected image, added to the archive
                    // root because AddFiles is given an empty directory path. This matches the
                    // file-name-only hrefs. Entry names must be unique.
                    ZipFile zip = new ZipFile();
                    //增加图片列表文本压缩生成kmz文件，并删除kml文件
                    pics = DedupStringList(pics);
                    // OfType<string>() passes on only the string entries of pics, giving the
                    // IEnumerable<string> that AddFiles takes.
                    IEnumerable<string> pics2 = pics.OfType<string>();
                    zip.AddFiles(pics2, "");
                    // The archive takes the KML's base name with a .kmz extension. For example,
                    // C:\out\a.kml becomes C:\out\a.kmz.
                    zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                    //删除kml
                    File.Delete(savepath);
                    // The KML has been deleted by now, but only its path string is used. The
                    // archive path and a sibling folder named after the file are built from it.
                    string path = Path.ChangeExtension(savepath, ".kmz");
                    string path2 = Path.GetDirectoryName(savepath);
                    char path3 = Path.DirectorySeparatorChar;
                    // unzip receives the archive and the folder path. For example, C:\out\a.kmz is
                    // paired with C:\out\a.
                    unzip(path, path2 + path3 + Path.GetFileNameWithoutExtension(savepath));

                    // pics is emptied only after packaging, so files collected in one run do not
                    // leak into the next.
                    pics.Clear();
                    // button3 is re-enabled here, and again after this branch ends.
                    button3.Enabled = true;
                }
                else
                {

                    // The flat branch has no folders and includes the last grid row. Each point
                    // also gets an altitude and, optionally, distance text.
                    for (int i2 = LonLatStartRow - 1; i2 < dataGridView1.RowCount; i2++)
                    {
                        if (dataGridView1[LongitudeColumn, i2].Value != null)
                        {

                            if ((dataGridView1[LongitudeColumn, i2].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2].Value.ToString().Trim() != ""))
                            {
                                // The name and style id are chosen exactly as in the grouped
                                // branch.
                                plackname = creatpointname(i2);
                                if (!IsShareIconMode)
                                {


                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked)
                                        {

                                            yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i2].Value.ToString();
                                        }
                                        else
                                        {
                                            yyfg = plackname + i2.ToString() + "号塔";
                                        }
                                    }
                                    else
                                    {
                                        yyfg = plackname + i2.ToString() + "号塔正常";
                                    }
                                }
                                else
                                {
                                    yyfg = "ABC";
                                }
                                // Only kmldata is completed into placemarks in this branch.
                                // kmldata2 receives just the name pieces.
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                //设置描述信息
                                for (int d1 = 0; d1 < pointdescriptionarray.Count; d1++)
                                {
                                    // Each ticked description column becomes one header/value row,
                                    // as in the grouped branch's same-group path.
                                    description
                                        = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[d1])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[d1]), i2].Value.ToString() + "</td></tr>";
                                }
                                // The rows are wrapped in a bordered table before the Excel2Html
                                // output and the advertisement are added.
                                description = "<table border=\"1\">" + description + "</table>";//结合图片列数据，给description赋值CDATA描述信息



                                // Each ticked table column is converted with Excel2Html and
                                // appended in column order.
                                for (int h = 0; h < htmltablelist.Count; h++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[h]), i2].Value.ToString());
                                }

                                if (isreg == false)
                                {
                                }
                                else
                                {
                                    // In this branch the advertisement is added only when isreg is
                                    // true and checkBox1 is not ticked.
                                    if (checkBox1.Checked == false)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;//加上广告
                                    }
                                }//加上广告

                                // altText holds the coordinate tail: the altitude as the third
                                // coordinate, or 0 when no altitude column is chosen, then the
                                // closing tags with comboBox2's text as the altitude mode. For
                                // example, altitude 35 with mode "absolute" gives
                                // ",35</coordinates><altitudeMode>absolute</altitudeMode></Point></Placemark>".
                                if (AltcomBox.Text == "无")
                                {
                                    altText = ",0" + @"</coordinates><altitudeMode>" + comboBox2.Text + @"</altitudeMode></Point></Placemark>";

                                }
                                else
                                {
                                    // The altitude cell is copied unchanged, so it must already be
                                    // numeric text usable in KML coordinates.
                                    altText = "," + dataGridView1[AltColumn, i2].Value.ToString() + @"</coordinates><altitudeMode>" + comboBox2.Text + @"</altitudeMode></Point></Placemark>";
                                }
                                if (checkBox5DMS.Checked == true)
                                {

                                    // A point gets distance figures only when a next row with both
                                    // coordinates exists, so the last point gets none.
                                    if (i2 < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != "")
                                    {



                                        // The segment from this point to the next uses the same
                                        // latitude-first argument order as the pre-pass.
                                        linedistance = GetDistance(System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString())), System.Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString())));

                                        // The segment is recorded before summing. The loop then
                                        // adds every earlier segment except this one, giving the
                                        // distance from the start to this point.
                                        distanceList.Add(linedistance);
                                        // Worked example with segments 100, 250 and 80: at the
                                        // third point the list is {100, 250, 80}, fulldistance is
                                        // 100 + 250 = 350, and with a total of 430 the distance to
                                        // the end is 430 - 350 = 80.
                                        for (int i3 = 0; i3 < distanceList.Count - 1; i3++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[i3];
                                        }
                                        if (distance_checkBox.Checked == true)
                                        {
                                            // The three figures are placed before the existing
                                            // description, ahead of the table and the
                                            // advertisement, and are labelled in metres ("米").
                                            // They use the default ToString formatting of double.
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        // fulldistance is reset because it is rebuilt from
                                        // distanceList at every point.
                                        fulldistance = 0;
                                    }
                                    // The flat branch ends each placemark with altText instead of
                                    // qjzbsj, so the coordinates carry an altitude and the
                                    // altitude mode.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + altText;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                }

                                else if (PTKcheckBox5.Checked == true)
                                {
                                    // This is the PTK variant of the same per-point distance step.
                                    if (i2 < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString())), System.Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString())));
                                        
                                        distanceList.Add(linedistance);
                                        for (int i3 = 0; i3 < distanceList.Count - 1; i3++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[i3];
                                        }
                                        if (distance_checkBox.Checked == true)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0;
                                    }
                                    
                                    
                                    
                                    
                                    // The PTK-converted coordinates are written with the altitude
                                    // tail.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + altText;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                }
                                else if (RTKcheckBox5.Checked == true)
                                {
                                    // This is the RTK variant of the per-point distance step.
                                    if (i2 < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString())), System.Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString())));

                                        distanceList.Add(linedistance);
                                        for (int i3 = 0; i3 < distanceList.Count - 1; i3++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[i3];
                                        }
                                        if (distance_checkBox.Checked == true)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0;
                                    }
                                    // The RTK-converted coordinates are written with the altitude
                                    // tail.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i2].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i2].Value.ToString()) + altText;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                }
                                else
                                {


                                    // With no format ticked, the coordinates are parsed and
                                    // written as plain decimal text.
                                    if (i2 < dataGridView1.RowCount - 1 && dataGridView1[LongitudeColumn, i2 + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i2 + 1].Value.ToString().Trim() != "")
                                    {
                                        linedistance = GetDistance(System.Convert.ToDouble(dataGridView1[LatitudeColumn, i2].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, i2].Value.ToString()), System.Convert.ToDouble(dataGridView1[LatitudeColumn, i2 + 1].Value.ToString()), System.Convert.ToDouble(dataGridView1[LongitudeColumn, i2 + 1].Value.ToString()));

                                        distanceList.Add(linedistance);
                                        for (int i3 = 0; i3 < distanceList.Count - 1; i3++)
                                        {
                                            fulldistance = fulldistance + (double)distanceList[i3];
                                        }
                                        if (distance_checkBox.Checked == true)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;
                                        }
                                        fulldistance = 0;
                                    }

                                    // The raw cell text goes into the coordinates, followed by
                                    // altText.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i2) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i2].Value.ToString() + "," + dataGridView1[LatitudeColumn, i2].Value.ToString() + altText;//造kml文件上半部分的数据信息，在kml中，经纬度和影响范围这3对经纬海拔数据的顺序问题 ，其实也只有经纬范围涉及到了，影响范围没有涉及，所以不存在问题
                                }

                                // description is emptied after it has been written, so the next
                                // point's distance lines and table start fresh.
                                description = "";//将描述文字清空

                                #region "样式"
                                // The style values are resolved with the same "无"/cell/default
                                // rule. In this branch the icon hrefs also accept remote or
                                // missing paths, as described below.
                                if (NormalIconColorcomboBox7.Text == "无")//如果图标颜色选择无
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);//统一设置为所选颜色选择框颜色
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i2].Value.ToString().Trim() != "")//如果对应的单元格有数值
                                    {
                                        if (checkBox5.Checked == true)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i2].Value.ToString());//按照表格里面的设定生成对应颜色
                                        }
                                        else
                                        {
                                            NormalIconColord = dataGridView1[NormalIconColor, i2].Value.ToString();   //正常状态下的图标颜色
                                        }

                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);//统一设置为所选颜色选择框颜色

                                    }
                                }
                                if (NormalIconScalcomboBox6.Text == "无")//如果图标比例选择无
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();//统一设置为所选比例

                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i2].Value.ToString().Trim() != "")//如果对应的单元格有数值
                                    {
                                        if (checkBox6.Checked == true)
                                        {
                                            // This is the proportional scale formula again: base +
                                            // cell / numericUpDown8 * numericUpDown6, with the
                                            // same parse and zero-divisor failures.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i2].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();   //正常状态下的图标比例
                                        }
                                        else
                                        {
                                            // Unlike the grouped branch, the cell is trimmed
                                            // before being used as the scale.
                                            NormalIconScald = dataGridView1[NormalIconScal, i2].Value.ToString().Trim();   //正常状态下的图标比例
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

                                            NormalIconScald = NormalIconScale.Value.ToString();//统一设置为所选比例
                                        }

                                    }



                                }


                                // With "无", the default icon's file is packaged and referenced by
                                // its file name.
                                if (NormalIconHrefcomboBox5.Text == "无")//如果图标地址选择无
                                {

                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                    {
                                        pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // A cell is packaged only if it is non-blank, does not start
                                    // with "http:" or "file", and names an existing file. Then the
                                    // href is its file name and the path goes into pics.
                                    if (dataGridView1[NormalIconHref, i2].Value.ToString().Trim() != "" && !dataGridView1[NormalIconHref, i2].Value.ToString().StartsWith("http:") && !dataGridView1[NormalIconHref, i2].Value.ToString().StartsWith("file") && File.Exists(dataGridView1[NormalIconHref, i2].Value.ToString()))
                                    {
                                        NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i2].Value.ToString());
                                        if (!pics.Contains(dataGridView1[NormalIconHref, i2].Value.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(dataGridView1[NormalIconHref, i2].Value.ToString());
                                        }
                                    }
                                    else if (dataGridView1[NormalIconHref, i2].Value.ToString().Trim() == "")
                                    {
                                        NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {

                                        // Any other value is written into the href unchanged and
                                        // not packaged: a web address, a "file" URI, or a path
                                        // that does not exist. A value starting with "https:"
                                        // fails the "http:" test, then fails File.Exists, and ends
                                        // up here as well.
                                        NormalIconHrefd = dataGridView1[NormalIconHref, i2].Value.ToString();    //正常状态下的图标地址  
                                    }

                                }

                                if (NormalLabelColorcomboBox1.Text == "无")//如果标注颜色选择无
                                {

                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);     //正常状态下的标注颜色
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i2].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i2].Value.ToString(); //正常状态下的标注颜色 
                                    }
                                    else
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); //正常状态下的标注颜色 
                                    }

                                }
                                // The label scale rules match the grouped branch: in proportional
                                // mode the cell only switches between the default scale and zero.
                                if (NormalLabelScalcomboBox3.Text == "无")//如果标注比例选择无
                                {

                                    NormalLabelScald = NormalLabelScale.Value.ToString();  //正常状态下的标注比例
                                }
                                else
                                {
                                    if (checkBox6.Checked == true)
                                    {
                                        if (dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() != "")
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
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i2].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }
                                    //正常状态下的标注比例
                                }








                                // The highlight colour and scale fall back to the Higlight*
                                // controls as elsewhere.
                                if (HighlightIconColorcomboBox9.Text == "无")//如果高亮图标颜色选择无
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);  //高亮状态下的图标颜色
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i2].Value.ToString(); //高亮状态下的图标颜色 
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);  //高亮状态下的图标颜色 
                                    }
                                }
                                if (HighlightIconScalecomboBox8.Text == "无")//如果高亮图标比例选择无
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();//高亮状态下的图标比例
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconScale, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconScaled = dataGridView1[HighlightIconScale, i2].Value.ToString();//高亮状态下的图标比例
                                    }
                                    else
                                    {
                                        HighlightIconScaled = HiglightIconScal.Value.ToString();//高亮状态下的图标比例
                                    }
                                }
                                if (HighlightIconHrefcomboBox4.Text == "无")//如果高亮图标地址选择无
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());    //高亮状态下的图标地址
                                    if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                    {
                                        pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // The highlight href uses the same three-way rule, trimming
                                    // the value before the prefix tests, while File.Exists
                                    // receives the untrimmed text.
                                    if (dataGridView1[HighlightIconHref, i2].Value.ToString().Trim() != "" && !dataGridView1[HighlightIconHref, i2].Value.ToString().Trim().StartsWith("http:") && !dataGridView1[HighlightIconHref, i2].Value.ToString().Trim().StartsWith("file") && File.Exists(dataGridView1[HighlightIconHref, i2].Value.ToString()))
                                    {
                                        HighlightIconHrefd = Path.GetFileName(dataGridView1[HighlightIconHref, i2].Value.ToString());//高亮状态下的图标地址
                                        if (!pics.Contains(dataGridView1[HighlightIconHref, i2].Value.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(dataGridView1[HighlightIconHref, i2].Value.ToString());
                                        }
                                    }
                                    else if (dataGridView1[HighlightIconHref, i2].Value.ToString().Trim() == "")
                                    {
                                        HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))//如果图片不存在于列表
                                        {
                                            pics.Add(HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {

                                        // A value that is not packaged is kept verbatim as the
                                        // highlight href.
                                        HighlightIconHrefd = dataGridView1[HighlightIconHref, i2].Value.ToString();    //高亮状态下的图标地址
                                    }
                                }

                                if (HighlightLabelColorcomboBox11.Text == "无")//如果高亮标注颜色选择无
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); //高亮状态下的标注颜色
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i2].Value.ToString(); //高亮状态下的标注颜色
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); //高亮状态下的标注颜色
                                    }
                                }
                                if (HighlightLabelScalecomboBox10.Text == "无")//如果高亮标注比例选择无
                                {

                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();  //高亮状态下的标注比例
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelScale, i2].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelScaled = dataGridView1[HighlightLabelScale, i2].Value.ToString();  //高亮状态下的标注比例
                                    }
                                    else
                                    {
                                        HighlightLabelScaled = HiglightLabelScal.Value.ToString();  //高亮状态下的标注比例
                                    }
                                }

                                #endregion

                                // In shared mode IconSyle is again replaced on every row, so only
                                // the last row's call is kept.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)       //如果是高亮模式 
                                    {

                                        // Here the shared style receives the resolved
                                        // NormalIconHrefd and HighlightIconHrefd. These are the
                                        // values from the row processed last, not the icon's full
                                        // Tag path.
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());//依次将需要的图标字段信息赋值给IconSyle，方便后续
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }

                                }

                                else//如果没使用自定义共享样式图
                                {
                                    if (isHightlightMode)       //如果是高亮模式 
                                    {

                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            // The per-row style pieces match the ids chosen
                                            // through yyfg for the same row.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i2.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);//将应有的信息赋值IconSyle变量，用于后续操作


                                        }
                                        else
                                        {

                                            // XML style text from the cells is appended once per
                                            // distinct substring, as in the grouped branch.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i2].Value.ToString();
                                            }


                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i2].Value.ToString();
                                            }


                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i2].Value.ToString()))
                                            {

                                                IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i2].Value.ToString();
                                            }
                                        }
                                    }

                                    else
                                    {
                                        // In normal-only mode each row appends its own normal
                                        // style.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i2.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);

                                    }
                                }
                            }

                        }
                    }

                    // The flat document is header, name, styles, then the placemarks, with no
                    // Folder elements.
                    kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(savepath) + "</name>" + IconSyle + kmldata + @"</Document></kml>";





                    //生成kml文件
                    if (Path.GetExtension(savepath) != ".kml")
                    {
                        // The extension is appended by the same case-sensitive test as in the
                        // grouped branch.
                        savepath += ".kml";
                    }
                    // The KML is written in full before zipping, because the archive reads it from
                    // disk as one of the files in pics.
                    File.WriteAllText(savepath, kmldata);

                    //图片列表加上kml文件本身
                    pics.Add(savepath);
                    // The packaging matches the grouped branch: the KML and the deduplicated
                    // images go to the archive root.
                    ZipFile zip = new ZipFile();
                    //增加图片列表文本压缩生成kmz文件，并删除kml文件
                    pics = DedupStringList(pics);
                    IEnumerable<string> pics2 = pics.OfType<string>();
                    zip.AddFiles(pics2, "");
                    // If saving the archive or deleting the KML throws, the catch saves the
                    // archive again under a timestamped name and leaves the KML in place. If the
                    // delete fails after a successful save, two archives exist.
                    try
                    {
                        zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                        //删除kml
                        File.Delete(savepath);
                    }
                    catch
                    {
                        // The fallback name is the base name plus DateTime.Now.ToString() with
                        // "/", ":" and spaces removed. The rest of the text depends on the
                        // culture, so other separators such as "." or "-" stay in the name. This
                        // branch does not call unzip.
                        zip.Save(Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(savepath) + DateTime.Now.ToString().Replace("/", "").Replace(":", "").Replace(" ", "").Trim() + (".kmz"));
                    }
                    
                    
                    

                    // pics is emptied after packaging so the next run collects files from scratch.
                    pics.Clear();
                }
                // This also re-enables button3 after the grouped branch, which already did so at
                // its end.
                button3.Enabled = true;
            }
        }

        //20151213版，本来打算生成带时间标签的kmz呢，结果没有写完，简单定制一下，以用户的需求为目的，生成了kmz。end

    }
}
