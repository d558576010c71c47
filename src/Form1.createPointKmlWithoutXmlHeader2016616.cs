/*
 * Turns the rows of dataGridView1 into KML point placemarks and gathers the icon and picture files
 * they reference into the DotNetZip archive passed in. It first reads column choices from the
 * form's combo boxes and checked lists, then walks the rows to total the path length between
 * consecutive points. After that it builds placemark text in kmldata and style definitions in
 * IconSyle, and each placemark is linked to its style through the id held in yyfg. With a category
 * column chosen, rows are grouped into folders and the result is written as a .kml, packed into a
 * .kmz and unpacked beside it; otherwise all points go into one folder whose text is returned
 * after the files are added to the archive. Form fields such as kmldata, IconSyle, pics, icons and
 * the distance totals carry state across these steps.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Management;
using Microsoft.Win32;
using Ionic.Zip;
using NPOI;
using System.Data.SqlClient;
using NPOI.XSSF.UserModel;
using NPOI.XSSF;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;
using NPOI.HSSF;
using NPOI.SS;
using NPOI.SS.Util;
using System.Xml.Serialization;
using Ionic.Zlib;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// xml格式创建图标点-非xml模式,traditional style;
        /// </summary>
        /// <param name="z"></param>
        /// <returns></returns>
        public string createPointKmlWithoutXmlHeader2016616(ZipFile z)
        {
            // textBox1 and textBox6 are parsed with Convert.ToInt32 before anything else, so
            // non-numeric text in either box throws a FormatException before the column checks
            // below run.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // LonLatStartRow holds the entered start row minus one, and every row loop below
            // starts at LonLatStartRow - 1, so the first grid index read is the entered number
            // minus two: entering 3 gives LonLatStartRow 2 and the first row read is index 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Longitude and latitude columns are both required; when either combo box still reads
            // 未选定 the user is told and an empty string is returned, so the caller gets "" and
            // nothing is added to the archive.
            if (LongitudeColumncomboBox1.Text == "未选定") //当一个都不选定的

            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return "";
            }
            if (LatitudeColumncomboBox1.Text == "未选定") //当一个都不选定的

            {
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return "";
            }
            // Every SelectedIndex copied here is used later as a dataGridView1 column index, so
            // these combo boxes must list their items in the same order as the grid's columns.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            AltColumn = AltcomBox.SelectedIndex;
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
             // kindtag is the column index used for grouping; whether grouping happens at all is
             // decided from comboBox1kindtag.Text further down, not from this index.
             kindtag = comboBox1kindtag.SelectedIndex;
             // Lists and text accumulators are emptied so one run's placemarks, styles and
             // distances do not carry into the next; starttoenddistance must start at zero because
             // the pre-pass below only adds to it.
             pointnamearray.Clear();
             pointdescriptionarray.Clear();
             pointpicturearray.Clear();
             targetexcellist.Clear();
             htmltablelist.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            kmldata2 = "";
            IconSyle = "";
            pointcolect.Clear();
            plackname = "";
            distanceList.Clear();
            linedistance = 0;
            starttoenddistance = 0;
            
            //获取CheckedListBox中的内容，将内容转换为字符串，加载到数组中，然后用于取iconname,iconDescription的数据；
            for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    
                    // Checked positions are stored as strings and turned back into ints with
                    // Convert.ToInt32 when the description is built, so each list's item order
                    // must match the grid's column order: checking the third item selects grid
                    // column 2.
                    pointnamearray.Add(i.ToString());
                   
                }
            }
            //尖塔数据的传值
            for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {

                    pointdescriptionarray.Add(i.ToString());

                }
            }
            //尖塔数据的传值
            for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {

                    pointpicturearray.Add(i.ToString());

                }
            }
            // Checked positions here name the columns whose cell text is passed to Excel2Html and
            // appended after the description.
            for (int i = 0; i < this.checkedListBoxTable.Items.Count; i++)
            {
                if (checkedListBoxTable.GetItemChecked(i))
                {
                    htmltablelist.Add(i.ToString());
                }
            }

            for (int i = 0; i < this.targetexcelname.Items.Count; i++)
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    targetexcellist.Add(i.ToString());
                }
            }

            // A pre-pass sums the distance of every consecutive pair of rows that both have
            // coordinates into starttoenddistance, the total the ungrouped branch later uses to
            // show the distance left to the end; linedistance is only a scratch value here.
            distanceList.Clear();
            linedistance = 0;
            // Rows A, B, a blank row, then C contribute only the A-B segment, since B's next row
            // is blank and C has no next row.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
            {
                // Only the longitude cell is tested for null here; the latitude cell is read
                // directly after this test.
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        if (rB_dmsStyle.Checked)
                        {
                            // The next row is read with Convert.ToString, which turns a null cell
                            // into an empty string, so a pair counts only when row i+1 exists and
                            // both its cells hold text; the last grid row never starts a segment.
                            if ((i < dataGridView1.RowCount - 1) && ((Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")))
                            {
                                // GetDistance takes latitude before longitude for each point, the
                                // opposite of the lon,lat order used when the coordinates are
                                // written into the KML.
                                linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                starttoenddistance += linedistance;
                            }
                        }
                        else if (rb_dfmne.Checked)
                        {
                            if ((i < dataGridView1.RowCount - 1) && ((Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")))
                            {
                                linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                starttoenddistance += linedistance;
                            }
                        }
                        else if (rbDMSLikeDStyle.Checked)
                        {

                            if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                            {
                                linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                starttoenddistance += linedistance;
                            }
                        }
                        else
                        {

                            if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                            {
                                linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                starttoenddistance += linedistance;
                            }
                        }

                    }
                    
                }
                
            }
            // distanceList and linedistance are cleared again so the ungrouped branch's per-row
            // running sums start from an empty list.
            distanceList.Clear();
            linedistance = 0;
            

            // Grouped mode splits rows into KML folders by the value in the kindtag column. A new
            // folder starts whenever that value differs from the current group's, so grouping
            // follows runs of consecutive rows, not distinct values: kinds A, A, B, A produce
            // three folders named A, B and A.
            if (comboBox1kindtag.Text != "未选定") //分类生成
            {
                // temp1 holds the name of the group being filled, seeded from the first data row
                // so that row lands in the same-group branch.
                temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();

            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
            {
                    // For a row in the same group the placemark is appended to kmldata; otherwise
                    // the else-branch closes the current folder first and then handles this row as
                    // the first of a new group.
                    if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {

                                // plackname is the placemark's display name and also the prefix of
                                // the style ids built for this row.
                                plackname = creatpointname(i);
                                //定义yygf的问题
                                if (IsShareIconMode == false)
                                {
                                    // yyfg is the style id the placemark refers to and must match
                                    // an id defined in IconSyle. With IsShareIconMode every
                                    // placemark uses "ABC"; in highlight mode without XML styles
                                    // it is name + row index + 号塔, the pair id that
                                    // creatzdyiconfrom defines below, and in normal mode name +
                                    // row index + 号塔正常. For plackname "N1" at row 5 these give
                                    // "N15号塔" and "N15号塔正常", with no separator between name and
                                    // index.
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked) //如果可以使用xml格式读取风格的话
                                        {
                                            // With checkBoxXmlStyle the id is read from the
                                            // comboBoxPairStyletag column, while the style
                                            // definitions themselves are copied from the
                                            // comboBoxPairStyle, comboBoxNormalStyrl and
                                            // comboBoxHightligtStyle columns further down.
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
                                //准备名称
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                // kmldata2 receives the same placemark as kmldata except that its
                                // inner picture comes from creatpointinnerpicture(i) instead of
                                // creatpointinnerpictureforkmz(i).
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                // description
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    // In grouped mode each selected column adds one
                                    // "<hr>header:value</hr>" piece, so header H with cell 30
                                    // gives "<hr>H:30</hr>"; the ungrouped branch builds table
                                    // rows instead.
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                }
                                //添加表格数据 target checkedListBoxTable
                                for (int j = 0; j < htmltablelist.Count; j++)
                                {
                                    // Excel2Html output for each selected table column is appended
                                    // after the per-column text, in the order the columns were
                                    // checked.
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                }
                                // The advertisement text is appended unless isreg is true and
                                // checkBox1 is checked, so an unregistered run always gets it.
                                if (!isreg)
                                {
                                    description = description + System.Environment.NewLine + advertisement;
                                }
                                else
                                {
                                    if (!checkBox1.Checked)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                }

                                //默认图标
                                if (rB_dmsStyle.Checked)
                                {
                                    // The placemark is assembled from fixed fragments in order:
                                    // name, description wrapper holding the inner picture and
                                    // description, the style id yyfg, then longitude, a comma and
                                    // latitude, then qjzbsj, which takes the place altText holds
                                    // in the ungrouped branch. Longitude comes first because KML
                                    // coordinates are written as lon,lat.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                }
                                else if (rb_dfmne.Checked)
                                {

                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                }
                                else
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;

                                }
                                //Icon如果不是创建的Icon则添加到数组中，用于将图标放到Kmz中

                            }
                            // description is reset for every row whose longitude cell is non-null,
                            // so each placemark's text starts empty.
                            description = "";

                            //以上内容添加进去后，将DescriptionTxt Iconname清空

                            //IconSyle文本编作为图标样式状-开始
                            //以下的是频繁传值区域
                            if (NormalIconColorcomboBox7.Text == "未选定")
                            {
                                // Each style attribute below is resolved the same way: with its
                                // combo box at 未选定 the form default is used (a button's BackColor
                                // through ToHexColor, or a numeric control's Value); otherwise the
                                // row's cell is used when it holds text, and the default when it
                                // is blank. The resolved values feed creatzdyplacemarkstyle
                                // further down.
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                {
                                    if (checkBox5.Checked) //全自动模式时
                                    {
                                        // With checkBox5 checked the cell is passed through
                                        // getColorFromLevelNumber instead of being used as a
                                        // colour string directly.
                                        NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                    }
                                    else
                                    {
                                        NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                                    }
                                }
                                else
                                {
                                    // A blank cell falls back to the button colour even when
                                    // checkBox5 is checked.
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

                                    //全自动模式的放大倍数计算
                                    if (checkBox6.Checked) //如果自动判断
                                    {
                                        // With checkBox6 checked the cell is parsed as a decimal
                                        // and scaled as default + cell / numericUpDown8 *
                                        // numericUpDown6, with the division and multiplication
                                        // done before the addition. For default 1, cell 50,
                                        // numericUpDown8 100 and numericUpDown6 2 this gives 1 +
                                        // 0.5 * 2 = 2. A zero numericUpDown8 makes the decimal
                                        // division throw DivideByZeroException, and Decimal.Parse
                                        // throws on text that is not a number in the current
                                        // culture.
                                        NormalIconScald = (NormalIconScale.Value + Decimal.Parse((dataGridView1[NormalIconScal, i].Value.ToString())) / numericUpDown8.Value * (numericUpDown6.Value)).ToString();
                                    }
                                    else
                                    {
                                        NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                    }

                                }
                                else
                                {
                                    //将Icond的大小传递给default
                                    if (checkBox6.Checked)//如果自动判断
                                    {
                                        // A blank cell in automatic mode gives scale "0.0" rather
                                        // than the default.
                                        NormalIconScald = "0.0";
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }

                                }
                            }
                            //IconNormalImage
                            if (NormalIconHrefcomboBox5.Text == "未选定")
                            {
                                // The style carries only the icon's file name, while the full path
                                // from the picture box's BackgroundImage.Tag goes into pics; pics
                                // is later added at the archive root, so the bare file name
                                // resolves inside the KMZ. The Contains check adds each path once.
                                NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                {
                                    pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                }
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                {
                                    // A path read from the cell is handled the same way: the style
                                    // gets its file name and pics gets the path as written in the
                                    // cell.
                                    NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                    if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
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
                            // Label colour has no automatic mode; non-blank cell text is used as
                            // given.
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
                                // With checkBox6 checked the label scale ignores the cell's value:
                                // a non-blank cell gives the default NormalLabelScale and a blank
                                // one gives "0.0", the same blank-cell result as the icon scale.
                                if (checkBox6.Checked)//如果自动填充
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
                                    // Without automatic mode the trimmed cell text is used when
                                    // present, otherwise the default.
                                    NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();

                                }

                            }
                            // Highlight attributes follow the plain pattern, with no automatic
                            // colour or scale mode.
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
                            // Highlight icon scale takes the cell text as given when it is not
                            // blank.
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

                            // The highlight icon is registered in pics in the same way as the
                            // normal icon, so both images end up in the archive.
                            if (HighlightIconHrefcomboBox4.Text == "未选定")
                            {
                                HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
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
                                    if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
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

                            //IconSyle文本编作为图标样式状-结束
                            if (ShareIconCheckedBox.Checked)
                            {
                                // With ShareIconCheckedBox checked, IconSyle is overwritten, not
                                // appended, on each row with a single "ABC" style built from the
                                // form defaults; only the icon hrefs come from the row just
                                // processed, so after the loop they are those of the last row that
                                // reached here. Placemarks refer to "ABC" only when
                                // IsShareIconMode is set.
                                if (isHightlightMode)//如果是高亮模式
                                {
                                    // creatpointarraystyle on cr receives the normal set (icon
                                    // colour, scale, href, label colour, label scale) followed by
                                    // the highlight set in the same order.
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                }
                                else//如果不是高亮模式
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());

                                }
                            }
                            else
                            {
                                // Without shared icons each row appends its own style definitions
                                // to IconSyle, so the style text grows with the number of rows.
                                if (isHightlightMode)//如果高亮
                                {
                                    
                                    if (!checkBoxXmlStyle.Checked) //如果不是xml格式的时候
                                    {
                                        // Without XML styles a row appends three definitions whose
                                        // ids match the yyfg chosen above: the pair from
                                        // creatzdyiconfrom plus the normal and highlight styles
                                        // from creatzdyplacemarkstyle. For plackname "N1" at row 5
                                        // the ids are N15号塔, N15号塔正常 and N15号塔高亮.
                                        IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {
                                        // With XML styles the three cells hold ready-made style
                                        // text, appended only if IconSyle does not already contain
                                        // it, so rows sharing identical style text add it once.
                                        // The check is a substring test over all of IconSyle.
                                        if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex,i].Value.ToString()))
                                        {
                                            IconSyle += dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                        }
                                        if(!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex,i].Value.ToString()))
                                        {
                                            IconSyle +=dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                        }
                                        if(!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex,i].Value.ToString()))
                                        {
                                            IconSyle += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                        }
                                    }
                                }
                                else//如果是普通模式
                                {
                                    // Normal mode needs only the 号塔正常 style that yyfg points to.
                                    IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }

                        }
                    }
                    else
                    {
                        //分类每次生成一种风格
                        kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                        // A changed group value closes the current folder under the old temp1
                        // name, appends it to pointcolect, switches temp1 to the new value and
                        // empties kmldata. The row that caused the change is then handled below
                        // exactly as in the same-group branch, so it becomes the first placemark
                        // of the new folder.
                        temp1 = dataGridView1[kindtag, i].Value.ToString();
                        pointcolect.Append(kmldata); //添加图标
                        // String concatenation treats null as empty, so the next append starts the
                        // new folder's text from nothing.
                        kmldata = null;            //清空

                        // The steps from here to the end of this branch repeat the same-group
                        // steps for the row that opened the new group, including its style
                        // definitions and the files it registers.
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {

                                plackname = creatpointname(i);
                                if (IsShareIconMode == false)
                                {
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked) //如果可以使用xml格式读取风格的话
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
                                //准备名称
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                // description
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    // description was reset after the previous row, so this row's
                                    // text holds only its own columns.
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                }
                                //添加表格数据 target checkedListBoxTable
                                for (int j = 0; j < htmltablelist.Count; j++)
                                {
                                    description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                }
                                if (!isreg)
                                {
                                    description = description + System.Environment.NewLine + advertisement;
                                }
                                else
                                {
                                    if (!checkBox1.Checked)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                }

                                //默认图标
                                if (rB_dmsStyle.Checked)
                                {
                                    // The first placemark of a group is appended to the emptied
                                    // kmldata; kmldata2 keeps growing across groups and is not
                                    // wrapped in folders.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                }
                                else if (rb_dfmne.Checked)
                                {

                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;

                                }
                                else
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;

                                }
                                //Icon如果不是创建的Icon则添加到数组中，用于将图标放到Kmz中

                            }
                            description = "";

                            //以上内容添加进去后，将DescriptionTxt Iconname清空

                            //IconSyle文本编作为图标样式状-开始
                            //以下的是频繁传值区域
                            if (NormalIconColorcomboBox7.Text == "未选定")
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                {
                                    if (checkBox5.Checked) //全自动模式时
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
                            if (NormalIconScalcomboBox6.Text == "未选定")
                            {
                                NormalIconScald = NormalIconScale.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                {

                                    //全自动模式的放大倍数计算
                                    if (checkBox6.Checked) //如果自动判断
                                    {
                                        // The same automatic scale formula applies here: default
                                        // 0.8, cell 3, numericUpDown8 10 and numericUpDown6 1 give
                                        // 0.8 + 0.3 = 1.1.
                                        NormalIconScald = (NormalIconScale.Value + Decimal.Parse((dataGridView1[NormalIconScal, i].Value.ToString())) / numericUpDown8.Value * (numericUpDown6.Value)).ToString();
                                    }
                                    else
                                    {
                                        NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                    }

                                }
                                else
                                {
                                    //将Icond的大小传递给default
                                    if (checkBox6.Checked)//如果自动判断
                                    {
                                        NormalIconScald = "0.0";
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }

                                }
                            }
                            //IconNormalImage
                            if (NormalIconHrefcomboBox5.Text == "未选定")
                            {
                                // In grouped mode every href is a bare file name, because all
                                // registered files are added at the archive root.
                                NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                if (!pics.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                {
                                    pics.Add(NormalIcon.BackgroundImage.Tag.ToString());

                                }
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                    if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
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
                                if (checkBox6.Checked)//如果自动填充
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
                                HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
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
                                    if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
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

                            //IconSyle文本编作为图标样式状-结束
                            if (ShareIconCheckedBox.Checked)
                            {
                                if (isHightlightMode)//如果是高亮模式
                                {
                                    // The shared "ABC" style is overwritten here as well, so the
                                    // last processed row still decides its hrefs.
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                                }
                                else//如果不是高亮模式
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());

                                }
                            }
                            else
                            {
                                if (isHightlightMode)//如果高亮
                                {
                                    if (!checkBoxXmlStyle.Checked)
                                    {
                                        // For plackname "T" at row 12 this row defines T12号塔,
                                        // T12号塔正常 and T12号塔高亮, matching the yyfg set above.
                                        IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {

                                        if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                        {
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
                                else//如果是普通模式
                                {
                                    IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }
                        }
                    }

            }

            //以下是生成kml区域，分类生成最后的转换
            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
            // After the loop the last open group is closed and appended; the loop only closes a
            // group when a different value appears. For kinds A, A, B the loop closes A when B
            // appears and this closes B.
            pointcolect.Append(kmldata); //添加图标
            // The dialog offers only *.kml names; the .kmz name is derived from the chosen name
            // afterwards.
            saveFileDialog1.Filter = "KML或KMZ文件|*.kml";

                // If the dialog is cancelled nothing is written and pics keeps the paths gathered
                // in this run.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    // The document is kmlstartconname, the chosen file name without extension as
                    // the document name, all style definitions, then every folder, closed by
                    // </Document></kml>; styles sit once at document level ahead of the folders
                    // that use them.
                    kmldata3 = kmlstartconname  + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    // kmldata2 is set to the same text as kmldata3.
                    kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    string fileName=saveFileDialog1.FileName;
                    // The extension comparison is case-sensitive, so "route.KML" becomes
                    // "route.KML.kml".
                    if(Path.GetExtension(fileName)!=".kml")
                    {
                        fileName+=".kml";
                    }
                    // Encoding.UTF8 writes a byte order mark at the start of the file.
                    File.WriteAllText(fileName, kmldata3, Encoding.UTF8); //从kml生成kmz
                    // The KML itself joins the picture paths so it is packed at the archive root
                    // alongside the icons it names.
                    pics.Add(fileName);
                    pics = DedupStringList(pics);

                    IEnumerable<string> files = pics.OfType<string>();
                    // An empty directory path puts every file at the archive root, which is where
                    // the bare file-name hrefs in the styles expect them.
                    z.AddFiles(files, "");

                    // The archive is saved next to the KML with .kmz in place of .kml, so
                    // route.kml gives route.kmz.
                    z.Save(Path.ChangeExtension(fileName, ".kmz"));
                    // Only the .kmz remains once the written .kml is deleted.
                    File.Delete(fileName);//删除文件
                    // The .kmz is unpacked into a folder beside it named after the file, so
                    // dir/route.kml leads to dir/route.kmz being unpacked into dir/route.
                    unzip(Path.ChangeExtension(fileName, ".kmz"), Path.GetDirectoryName(fileName)+Path.DirectorySeparatorChar+Path.GetFileNameWithoutExtension(fileName));
                    // pics is emptied so the next run starts with no leftover paths.
                    pics.Clear();
                }
                // button3 is enabled whether or not the dialog was confirmed.
                button3.Enabled = true; //显示出导出按钮
            }
            else //不分类时，在这里处理转换
            {
                // Ungrouped mode places every row from the start row to the last grid row in one
                // folder. Unlike grouped mode it writes an altitude and can show per-point
                // distances, and it saves no file itself.
                for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
                {


                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {

                            plackname = creatpointname(i);
                            if (IsShareIconMode == false)
                            {
                                if (isHightlightMode)
                                {
                                    if (checkBoxXmlStyle.Checked) //如果可以使用xml格式读取风格的话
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
                            //准备名称
                            kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                            kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                            // description
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                // Each selected column becomes a two-cell row, header then value,
                                // so header H with cell 30 gives <tr><td>H</td><td>30</td></tr>.
                                description = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                            }
                            // The rows are wrapped in a bordered table even when no description
                            // columns were checked, which leaves an empty table.
                            description = "<table border=\"1\">" + description + "</table>";
                            for (int j = 0; j < htmltablelist.Count; j++)
                            {
                                description += Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                            }

                            if (!isreg)
                            {
                                description = description + System.Environment.NewLine + advertisement;
                            }
                            else
                            {
                                if (!checkBox1.Checked)
                                {
                                    description = description + System.Environment.NewLine + advertisement;
                                }
                            }
                            // altText ends the coordinates with an altitude and closes the
                            // placemark; the altitude mode is the text shown in comboBox2.
                            if (AltcomBox.Text == "未选定")
                            {
                                
                                // Without an altitude column the third coordinate is 0, so a point
                                // at 116.3,39.9 is written 116.3,39.9,0.
                                altText = ",0" + "</coordinates><altitudeMode>"+comboBox2.Text+"</altitudeMode></Point></Placemark>";

                            }
                            else
                            {
                                
                                // With an altitude column the cell text is copied as given, so
                                // cell 45.5 gives ",45.5" before the closing tags.
                                altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";

                            }
                            //默认图标
                            if (rB_dmsStyle.Checked)
                            {
                                // Distance to the next point is computed only when row i+1 exists
                                // and has both coordinates, so the last point and any point
                                // followed by a blank row get no distance text.
                                if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    // distanceList gains one segment for each point that has a
                                    // next point, in row order.
                                    distanceList.Add(linedistance);
                                    // Summing every entry except the newest gives the distance
                                    // from the start to this point. For segments 100, 200 and 300
                                    // (starttoenddistance 600), the first point shows 100 to next,
                                    // 0 from start and 600 to end; the second shows 200, 100 and
                                    // 500; the third shows 300, 300 and 300.
                                    for (int j = 0; j < distanceList.Count - 1; j++)//最后一个为0
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        // When distance_checkBox is checked the three distances,
                                        // labelled in 米, are placed before the description table
                                        // and separated by Environment.NewLine.
                                        description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;

                                    }
                                    // fulldistance is zeroed after each use so the next point's
                                    // sum starts fresh.
                                    fulldistance = 0;

                                }
                                // Coordinates are converted as in the pre-pass and written
                                // lon,lat, then altText adds the altitude and closes the
                                // placemark; only kmldata receives full placemarks in this branch.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                            }
                            else if (rb_dfmne.Checked)
                            {
                                //添加距离
                                if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                                {
                                    // The same distance steps, using PTKdmf2d for both points.
                                    linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)//最后一个为0
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;

                                    }
                                    fulldistance = 0;

                                }

                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                //添加距离
                                if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                                {
                                    // The same distance steps, using RTKdmf2d for both points.
                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)//最后一个为0
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;

                                    }
                                    fulldistance = 0;

                                }
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + altText;

                            }
                            else
                            {
                                //添加距离
                                if ((i < dataGridView1.RowCount - 1) && (Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "") && (Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != ""))
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));
                                    distanceList.Add(linedistance);
                                    for (int j = 0; j < distanceList.Count - 1; j++)//最后一个为0
                                    {
                                        fulldistance += (double)distanceList[j];
                                    }
                                    if (distance_checkBox.Checked)
                                    {
                                        description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" + (starttoenddistance - fulldistance).ToString() + "米" + description;

                                    }
                                    fulldistance = 0;

                                }
                                // Raw cell text is written into the coordinates unchanged.
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + altText;

                            }
                            //Icon如果不是创建的Icon则添加到数组中，用于将图标放到Kmz中

                        }
                        // description is cleared so the next point's distance and table text start
                        // empty.
                        description = "";

                        //以上内容添加进去后，将DescriptionTxt Iconname清空

                        //IconSyle文本编作为图标样式状-开始
                        //以下的是频繁传值区域
                        if (NormalIconColorcomboBox7.Text == "未选定")
                        {
                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                        }
                        else
                        {
                            // Ungrouped mode applies the same checkBox5 rule to the normal icon
                            // colour.
                            if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                            {
                                if (checkBox5.Checked) //全自动模式时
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
                        if (NormalIconScalcomboBox6.Text == "未选定")
                        {
                            NormalIconScald = NormalIconScale.Value.ToString();
                        }
                        else
                        {
                            if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                            {
                                if (checkBox6.Checked) //如果自动判断
                                {
                                    NormalIconScald = (NormalIconScale.Value + Decimal.Parse((dataGridView1[NormalIconScal, i].Value.ToString())) / numericUpDown8.Value * (numericUpDown6.Value)).ToString();
                                }
                                else
                                {
                                    // The cell value is trimmed here before being used as the
                                    // scale.
                                    NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim();
                                }

                            }
                            else
                            {
                                //将Icond的大小传递给default
                                if (checkBox6.Checked)//如果自动判断
                                {
                                    NormalIconScald = "0.0";
                                }
                                else
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }

                            }
                        }
                        //IconNormalImage
                        if (NormalIconHrefcomboBox5.Text == "未选定")
                        {
                            // In ungrouped mode the form's default icons go into icons rather than
                            // pics; icons are added at the archive root, so their hrefs stay bare
                            // file names.
                            NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                            if (!icons.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                            {
                                icons.Add(NormalIcon.BackgroundImage.Tag.ToString());

                            }
                        }
                        else
                        {
                            // A cell path that is not blank and does not start with http: or
                            // https: is treated as a local file: its href gets a files/ prefix and
                            // the path goes into pics, which is added under the archive's files
                            // folder, so cell img\a.png gives href files/a.png.
                            if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != ""&&!dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("http:")&&!dataGridView1[NormalIconHref, i].Value.ToString().StartsWith("https:"))
                                {
                                NormalIconHrefd = "files/" + Path.GetFileName(dataGridView1[NormalIconHref, i].Value.ToString());
                                    if (!pics.Contains(dataGridView1[NormalIconHref, i].Value.ToString()))
                                    {
                                        pics.Add(dataGridView1[NormalIconHref, i].Value.ToString());

                                    }
                                }
                                else if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() == "")
                                {
                                    // A blank cell falls back to the default icon, registered in
                                    // icons as in the 未选定 case.
                                    NormalIconHrefd = Path.GetFileName(NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!icons.Contains(NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        icons.Add(NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // A cell starting with http: or https: is used as the href
                                    // unchanged and no file is packed for it.
                                    NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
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
                            // Label scale keeps the automatic rule: with checkBox6 checked, a
                            // non-blank cell gives the default and a blank cell gives "0.0".
                            if (checkBox6.Checked)//如果自动填充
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
                            HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                            if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                            {
                                icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                            }
                        }
                        else
                        {
                            // Highlight icon cells follow the same three-way split, testing the
                            // trimmed text for the http: and https: prefixes.
                            if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("http:") && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("https:"))
                                {
                                    HighlightIconHrefd = "files/" + Path.GetFileName(dataGridView1[HighlightIconHref, i].Value.ToString());
                                    if (!pics.Contains(dataGridView1[HighlightIconHref, i].Value.ToString()))
                                    {
                                        pics.Add(dataGridView1[HighlightIconHref, i].Value.ToString());

                                    }
                                }
                                else if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() == "")
                                {
                                    HighlightIconHrefd = Path.GetFileName(HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!icons.Contains(HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        icons.Add(HiglightIcon.BackgroundImage.Tag.ToString());

                                    }
                                }
                                else
                                {
                                    // A web address is kept as the highlight href unchanged.
                                    HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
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

                        //IconSyle文本编作为图标样式状-结束
                        if (ShareIconCheckedBox.Checked)
                        {
                            // The shared "ABC" style is overwritten on each row here too, so the
                            // last processed row decides its hrefs.
                            if (isHightlightMode)//如果是高亮模式
                            {
                                IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());

                            }
                            else//如果不是高亮模式
                            {
                                IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());

                            }
                        }
                        else
                        {
                            if (isHightlightMode)//如果高亮
                            {
                                if (!checkBoxXmlStyle.Checked)
                                {
                                    // Per-row pair, normal and highlight styles are built with the
                                    // same ids as yyfg, as in grouped mode.
                                    IconSyle += creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                }
                                else
                                {

                                    if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                    {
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
                            else//如果是普通模式
                            {
                                // Normal mode again appends only the 号塔正常 style for the row.
                                IconSyle += creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                            }
                        }

                    }

                }

                // In this mode the style definitions are placed inside the single folder named 点,
                // ahead of its placemarks, rather than at document level.
                kmldata = "<Folder><name>点</name>" + IconSyle + kmldata + "</Folder>";
              
                // pics and icons pass through DedupStringList before their contents are added to
                // the archive.
                pics = DedupStringList(pics);
                icons = DedupStringList(icons);
                IEnumerable<string> files = pics.OfType<string>();
                IEnumerable<string> filesicon = icons.OfType<string>();
                // pics goes under the archive's files folder, matching the files/ prefix given to
                // hrefs read from cells.
                z.AddFiles(files, "files");
                // icons goes to the archive root, matching the bare file names given to default
                // icons.
                z.AddFiles(filesicon, "");
                // pics is emptied; icons keeps its entries after this call.
                pics.Clear();
            }

            
            // In grouped mode the returned text is the last folder only, since the full document
            // was already written to disk; in ungrouped mode it is the whole folder with its
            // styles, and z is not saved in that branch.
            return kmldata;

        }
    }
}
