/*
 * Turns rows of the grid dataGridView1 into KML text. The button18 handler builds polygons in up
 * to three layouts, chosen by the flags isSameColumn, isSameColumAndName and isinsamexls. The
 * button19 handler builds wedge-shaped sector polygons around each row's point, using coordinate
 * strings from 坐标解算.Class1.getcoordslist. Both handlers copy combo-box selections into shared form
 * fields as column indexes. They gather the checked columns of three checked list boxes into
 * pointnamearray, pointdescriptionarray and pointpicturearray. They then accumulate style XML in
 * linestyletxt and placemark XML in kmldata or linecolcet, and write both between kmlstartconname
 * and the closing tags to a file picked in saveFileDialog1. The public create* overloads fill the
 * same form state from another grid's data source and an INI file, then call the matching
 * generator. The two color buttons keep the chosen colors in their BackColor, which the generators
 * read whenever a style column is set to "无".
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data.OleDb;
using Microsoft.Office.Interop.Excel;
using Win32;
using MouseKeyboardLibrary;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using System.Management;
using System.IO;
using System.Xml.Serialization;
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        #region//button18生成线路kml
                /// <summary>
                /// Builds polygon KML from the grid. Accumulators are reset first, so output from
                /// an earlier click cannot leak into this one. The three layout blocks below are
                /// independent if statements, so every flag that is true runs its block in turn
                /// against the same shared strings. The save dialog then writes linestyletxt and
                /// linecolcet, and "已经生成" is shown whether the dialog returned OK or not.
                /// </summary>
                private void button18_Click(object sender, EventArgs e)
        {
            linestyletxt = null;
            kmldata = null;
            linecolcet = null;
            pointdescriptionarray.Clear();
            // When cantuse is set, the handler returns before any settings are read, leaving only
            // the cleared fields above changed.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }
            #region 生成KML公共参数设置

            // Convert.ToInt32 throws FormatException on non-numeric text. This handler has no try
            // block, so such an entry ends the click with an exception.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The user types a 1-based row number and one is subtracted here; the loops below
            // subtract one more. For example, "3" gives LonLatStartRow 2, and the loops then start
            // at grid row index 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;// 将列生成起始行，行号从0计起
            // Each SelectedIndex is used directly as a grid column index, so the item order in
            // these combo boxes must match the grid's column order. An empty selection yields -1.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//将列经度列
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//将列纬度列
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
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            LineHight = comboBoxLineHight.SelectedIndex;
            #endregion

            #region 线路KML特殊参数设置
            #region 线路属性字段设置
            // LonLatColumn names a column whose cell already holds a complete coordinate string.
            // Only the isinsamexls layout reads it, and it passes that text through unchanged.
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;//将列经纬度起始数据列

            LineHightMode = comboBox1LineMode.SelectedIndex;//将列线路高度模式  组合框中动态列表项

            PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;//将列路径高度(路径覆盖物高度)
            PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;//将列状态文本,将列状方文本字段列
            PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;//将列内部填充色	
            PolygonNameColumn = comboBox1PolygonName.SelectedIndex;//将列状态点名字段列
            PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;//将列外边框坐标
            PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;//将列外边框颜色	
            PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;//将列外边框宽度

            //分类字段列
            if (comboBox1kindtag.Text != "无")
            {
                kindtag = comboBox1kindtag.SelectedIndex;
            }
            #endregion
            #endregion



            // Concatenating a string with null in C# treats the null as empty, so resetting to
            // null still lets the loops append vertices from scratch.
            polygoncoordnates = null;  //清空字符串，
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";//清空字符串，    
            linecolcet = "";//清空字符串      
            linestyletxt = "";//清空字符串，
            sameicon = true;//默认设置所有图标样式一样了,即使在判断没选中字段的时候	
            string text1;

            #region 循环列表统计

            //添加点名字段,列表框
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i) == true)
                {
                    pointnamearray.Add(i.ToString());
                }
            }

            pointdescriptionarray.Clear();

            //添加点描述子字段,列表框
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i) == true)
                {
                    pointdescriptionarray.Add(i.ToString());

                }
            }

            //添加插入图片字段,列表框
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i) == true)
                {
                    pointpicturearray.Add(i.ToString());

                }
            }
            // text1 becomes the description of the first placemark created. When isreg is false,
            // advertisement is prepended to it here, before any layout runs.
            text1 = "";
            if (!isreg)
            {
                text1 = text1 + advertisement;
            }

            #endregion

            // Single-polygon layout. Every row from the start row onward that has a longitude
            // becomes one vertex, written as a "lon,lat,height" line with the height taken from
            // LineHightNumbericUpdown. The style fields are overwritten on each row, so the one
            // shared style written after the loop carries the last qualifying row's fill, width
            // and color.
            if (isSameColumn)
            {
                // The loop begins at LonLatStartRow - 1. The closing vertex appended after the
                // loop is read from this same row, so the ring ends where it started.
                for (int p = LonLatStartRow - 1; p < dataGridView1.RowCount; p++)
                {

                    // Rows whose longitude cell is null add no vertex and do not touch the style
                    // fields.
                    if (dataGridView1[LongitudeColumn, p].Value != null)
                    {
                        //填充色
                        if (comboBox6PolorFillColor.Text == "无")
                        {
                            PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                        }
                        else
                        {
                            if (dataGridView1[PolygonFillColor, aa].Value.ToString().Trim() != "")
                            {
                                if (checkBox5.Checked)
                                {
                                    PolygonFillColord = getColorFromLevelNumber(dataGridView1[PolygonFillColor, aa].Value.ToString());
                                }
                                else
                                {
                                    PolygonFillColord = dataGridView1[PolygonFillColor, aa].Value.ToString();
                                }
                            }
                            else
                            {
                                PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor); 
                            }
                        }
                        //边框线宽度

                        if (comboBox5PolyonLineWidth.Text == "无")
                        {
                            PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString();
                        }
                        else
                        {
                            PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, p].Value.ToString();
                        }

                        //边框线颜色

                        if (comboBox3PolygonOutColor.Text == "无")
                        {
                            PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor);
                        }
                        else
                        {
                            PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, p].Value.ToString();
                        }


                        //对象高度

                        if (comboBox4PolygonAltitude.Text == "无")
                        {
                            PolygonAltituded = polygonHeightModecomboBox1.Text;
                        }
                        else
                        {
                            PolygonAltituded = dataGridView1[PolygonAltitude, p].Value.ToString();
                        }

                        // With checkBox5DMS checked, both coordinates pass through dmf2d before
                        // being joined. Each vertex goes on its own line, ending in "\r\n".
                        if (!checkBox5DMS.Checked)
                        {
                            polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, p].Value.ToString()
                                + "," + dataGridView1[LatitudeColumn, p].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }
                        else
                        {
                            polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, p].Value.ToString())
                                + "," + dmf2d(dataGridView1[LatitudeColumn, p].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }

                    }
                }
                // The style id "polygonstyleshare" must match the style reference passed to
                // creatpolygonplacemark below, or the placemark would point to a style that does
                // not exist.
                linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                // Closing vertex: the start row's coordinates are appended after a space to the
                // collected vertices. The single placemark is named by creatpointname(1).
                if (!checkBox5DMS.Checked)
                {
                    kmldata = creatpolygonplacemark(creatpointname(1), text1, "polygonstyleshare",
                     PolygonAltituded, polygoncoordnates + " " + dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString() + ","
                     + dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                }
                else
                {
                    // In DMS mode the closing vertex is converted with PTKdmf2d when PTKcheckBox5
                    // is checked, otherwise with RTKdmf2d when RTKcheckBox5 is checked, otherwise
                    // with dmf2d. The earlier vertices were always converted with dmf2d.
                    if (PTKcheckBox5.Checked)
                    {
                        kmldata = creatpolygonplacemark(creatpointname(1), text1, "polygonstyleshare",
                        PolygonAltituded, polygoncoordnates + " " + PTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + ","
                        + PTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                    }
                    else
                        if (RTKcheckBox5.Checked)
                        {
                            kmldata = creatpolygonplacemark(creatpointname(1), text1, "polygonstyleshare",
                           PolygonAltituded, polygoncoordnates + " " + RTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + ","
                           + RTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                        }
                        else
                        {
                            kmldata = creatpolygonplacemark(creatpointname(1), text1, "polygonstyleshare",
                        PolygonAltituded, polygoncoordnates + " " + dmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + ","
                        + dmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                        }
                }
                // The placemark is appended to linecolcet. text1 and kmldata are then nulled, so
                // later layouts in the same click start with an empty description and no pending
                // placemark.
                linecolcet += kmldata;
                text1 = null;
                kmldata = null;
            }
            //具体平铺验收实现代码块
            if (isSameColumAndName)
            {
                // temp1 is seeded from grid row 0, not from the loop's start row. Row 0's column-0
                // value therefore names the first group even when the loop begins further down.
                temp1 = dataGridView1[0, 0].Value.ToString();
                temp2 = dataGridView1[1, 0].Value.ToString();
                for (int pp = LonLatStartRow - 1; pp < dataGridView1.RowCount; pp++)
                {
                    if (dataGridView1[LongitudeColumn, pp].Value != null)
                    {
                        //填充色
                        if (comboBox6PolorFillColor.Text == "无")
                        {
                            PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                        }
                        else
                        {
                            // In this layout a chosen fill column is copied as is, with no blank
                            // check and no level-number mapping.
                            PolygonFillColord = dataGridView1[PolygonFillColor, pp].Value.ToString();
                        }
                        //边框线宽度

                        if (comboBox5PolyonLineWidth.Text == "无")
                        {
                            PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString();
                        }
                        else
                        {
                            PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, pp].Value.ToString();
                        }

                        //边框线颜色

                        if (comboBox3PolygonOutColor.Text == "无")
                        {
                            PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor);
                        }
                        else
                        {
                            PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, pp].Value.ToString();
                        }


                        //对象高度

                        if (comboBox4PolygonAltitude.Text == "无")
                        {
                            PolygonAltituded = polygonHeightModecomboBox1.Text;
                        }
                        else
                        {
                            PolygonAltituded = dataGridView1[PolygonAltitude, pp].Value.ToString();
                        }


                        if (!checkBox5DMS.Checked)
                        {
                            // Same group: the vertex is appended to polygoncoordnates. Only the
                            // first column decides grouping; the name combos play no part here.
                            if (dataGridView1[0, pp].Value.ToString() == temp1)//如果是同一个线路的经纬度值
                            {
                                polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, pp].Value.ToString()
                              + "," + dataGridView1[LatitudeColumn, pp].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                p.Add(new PointF(Convert.ToSingle(dataGridView1[LongitudeColumn, pp].Value.ToString()), Convert.ToSingle(dataGridView1[LongitudeColumn, pp].Value.ToString())));

                            }
                            else//一个线路完成创建kml线路样式文字，之后把经纬度值清空
                            {
                                // The group just finished is emitted under its name temp1. No
                                // closing vertex is added, so the ring ends with the group's last
                                // row. temp1 is then moved to the new name, and the current row's
                                // vertex starts the new coordinate text.
                                kmldata = creatpolygonplacemark(temp1, text1, "polygonstyleshare",
                           PolygonAltituded, polygoncoordnates + " \r\n");
                                temp1 = dataGridView1[0, pp].Value.ToString();//更新为新的一组线路的线名字
                                linecolcet += kmldata;
                                text1 = null;
                                kmldata = null;
                                polygoncoordnates = null;
                                polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, pp].Value.ToString()
                              + "," + dataGridView1[LatitudeColumn, pp].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                            }
                        }
                        else
                        {
                            // DMS variant of the grouping above; every vertex passes through
                            // dmf2d.
                            if (dataGridView1[0, pp].Value.ToString() == temp1)//如果是同一个线路的经纬度值
                            {
                                polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, pp].Value.ToString())
                              + "," + dmf2d(dataGridView1[LatitudeColumn, pp].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                p.Add(new PointF(Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, pp].Value.ToString())), Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, pp].Value.ToString()))));

                            }
                            else//一个线路完成创建kml线路样式文字，之后把经纬度值清空
                            {
                                kmldata = creatpolygonplacemark(temp1, text1, "polygonstyleshare",
                           PolygonAltituded, polygoncoordnates + " \r\n");
                                temp1 = dataGridView1[0, pp].Value.ToString();//更新为新的一组线路的线名字
                                linecolcet += kmldata;
                                text1 = null;
                                kmldata = null;
                                polygoncoordnates = null;
                                polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, pp].Value.ToString())
                              + "," + dmf2d(dataGridView1[LatitudeColumn, pp].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                            }
                        }

                    }

                }
                // The last group never meets a change of name inside the loop, so it is emitted
                // here. The one shared style is built from the style fields as the final row left
                // them.
                kmldata = creatpolygonplacemark(temp1, text1, "polygonstyleshare",
                           PolygonAltituded, polygoncoordnates + " \r\n");
                linecolcet += kmldata;
                kmldata = null;
                linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);

            }
            // Per-row layout. Each row with non-blank text in LonLatColumn becomes its own
            // placemark, using that text as its coordinates and an HTML table of the checked
            // columns as its description. When a category column is chosen, the placemarks are
            // wrapped in KML Folder elements by category.
            if (isinsamexls)
            {
                #region 支持亮度分层,分级别
                text1 = null;
                kmldata = null;
                // baikongystr turns on folder grouping. temp1 is seeded from row 0 of the category
                // column. Without a category, temp1 is "", so everything lands in a single Folder
                // with an empty name.
                bool baikongystr = false;
                linecolectbuilder.Clear();
                linefolder.Clear();
                if (comboBox1kindtag.Text != "无")
                {
                    baikongystr = true;
                    temp1 = dataGridView1[kindtag, 0].Value.ToString();
                    temp2 = dataGridView1[kindtag, 1].Value.ToString();
                }
                else
                {
                    temp1 = "";
                }
                #endregion

                for (int p = LonLatStartRow - 1; p < dataGridView1.RowCount; p++)
                {

                    // Both a null cell and a blank one skip the row entirely: no style, no
                    // placemark, no effect on grouping.
                    if (dataGridView1[LonLatColumn, p].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, p].Value.ToString().Trim() != "")
                        {
                            text1 = null;
                            // Each checked column adds one row of header and cell value. For
                            // example, headers H1 and H2 with values v1 and v2 give <table
                            // border="1"><tr><td>H1</td><td>v1</td></tr><tr><td>H2</td><td>v2</td></tr></table>.
                            // With nothing checked, the description is an empty table.
                            for (int ttnn = 0; ttnn < pointdescriptionarray.Count; ttnn++)
                            {
                                text1 = text1 + "<tr><td>" +
                                    dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ttnn])].HeaderCell.Value.ToString()
                                    + "</td>" + "<td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ttnn]), p].Value.ToString() + "</td></tr>";
                            }
                            text1 = "<table border=\"1\">" + text1 + "</table>";
                            //填充色
                            if (comboBox6PolorFillColor.Text == "无")
                            {
                                PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[PolygonFillColor, p].Value.ToString().Trim() != "")
                                {
                                    // This layout maps level numbers with
                                    // getColorFromLevelNumber红玫红蓝白 under checkBox7, a different
                                    // mapping and switch than the single-polygon layout uses.
                                    if (checkBox7.Checked)
                                    {
                                        PolygonFillColord = getColorFromLevelNumber红玫红蓝白(dataGridView1[PolygonFillColor, p].Value.ToString());
                                    }
                                    else
                                    {
                                        PolygonFillColord = dataGridView1[PolygonFillColor, p].Value.ToString();
                                    }
                                }
                                else
                                {
                                    PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor); 
                                }
                            }
                            //边框线宽度

                            if (comboBox5PolyonLineWidth.Text == "无")
                            {
                                PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, p].Value.ToString();
                            }

                            //边框线颜色

                            if (comboBox3PolygonOutColor.Text == "无")
                            {
                                PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor);
                            }
                            else
                            {
                                PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, p].Value.ToString();
                            }


                            //对象高度

                            if (comboBox4PolygonAltitude.Text == "无")
                            {
                                PolygonAltituded = polygonHeightModecomboBox1.Text;
                            }
                            else
                            {
                                PolygonAltituded = dataGridView1[PolygonAltitude, p].Value.ToString();
                            }


                            // Unchecked: each row gets its own style with id "polygonstyle" plus
                            // the row index, and its placemark refers to it, so N rows write N
                            // style blocks. Checked: the style reference is read from the
                            // comboBoxPairStyletag column, and three other columns supply
                            // ready-made style XML.
                            if (!checkBoxXmlStyle.Checked)
                            {
                                linestyleurl = "polygonstyle" + p.ToString();
                                linestyletxt = linestyletxt + creatpolygonStyle("polygonstyle" + p.ToString(), PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);//生成折线样式,并将值添加

                            }
                            else 
                            {
                           linestyleurl=dataGridView1[comboBoxPairStyletag.SelectedIndex, p].Value.ToString();

                            // Each supplied style fragment is appended only when linestyletxt does
                            // not already contain it, so identical fragments repeated across rows
                            // are written once. Contains matches substrings, so a fragment that
                            // already appears inside longer text is also skipped.
                            if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, p].Value.ToString()))
                            {
                                linestyletxt += dataGridView1[comboBoxPairStyle.SelectedIndex, p].Value.ToString();
                            }
                            if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, p].Value.ToString()))
                            {
                                linestyletxt += dataGridView1[comboBoxNormalStyrl.SelectedIndex, p].Value.ToString();
                            }
                            if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, p].Value.ToString()))
                            {
                                linestyletxt += dataGridView1[comboBoxHightligtStyle.SelectedIndex, p].Value.ToString();
                            }
                    
                            
                            }
                            // The coordinate cell's text is passed as is; unlike the other
                            // layouts, no DMS conversion is applied. The name comes from
                            // creatpointname with the current row index.
                            kmldata = creatpolygonplacemark(creatpointname(p), text1, linestyleurl,
                              PolygonAltituded, dataGridView1[LonLatColumn, p].Value.ToString());


                            // A new folder begins when the category value differs from the
                            // previous qualifying row's. The buffered placemarks are wrapped as
                            // <Folder><name>temp1</name>...</Folder>, the buffer is cleared, and
                            // the current placemark starts the new buffer. For example, categories
                            // X, X, Y give a Folder X with two placemarks, and then Folder Y,
                            // which is closed after the loop.
                            if (baikongystr)
                            {
                                if (dataGridView1[kindtag, p].Value.ToString() == temp1)
                                {
                                    linecolectbuilder.Append(kmldata);
                                }
                                else
                                {

                                    linefolder.Append("<Folder><name>");
                                    linefolder.Append(temp1);
                                    linefolder.Append("</name>");
                                    // The buffer's current text is copied into linefolder, so
                                    // clearing the buffer two lines later leaves the folder
                                    // content intact.
                                    linefolder.Append(linecolectbuilder);

                                    linecolectbuilder.Clear();
                                    temp1 = dataGridView1[kindtag, p].Value.ToString();
                                    linefolder.Append("</Folder>");
                                    linecolectbuilder.Append(kmldata);
                                }
                            }
                            else
                            {
                                linecolectbuilder.Append(kmldata);//注意这个变量属于线路转成的第二种方式
                            }
                        }
                    }

                }
                // The last category's buffer is flushed here. A Folder is written even when no row
                // qualified, in which case it has no placemarks.
                linefolder.Append("<Folder><name>");
                linefolder.Append(temp1);
                linefolder.Append("</name>");
                linefolder.Append(linecolectbuilder);

                linecolectbuilder.Clear();
                linefolder.Append("</Folder>");
                // linecolcet is replaced rather than appended to, so when this layout runs, the
                // file body holds only the folders built here.
                linecolcet = linefolder.ToString();
            }

            // The extension test is case-sensitive, so a name ending in ".KML" still gets ".kml"
            // appended. The document name written between kmlstartconname and "</name>" is the
            // dialog's file name without its extension.
            saveFileDialog1.Filter = "KML文件|*.kml";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string savepath = saveFileDialog1.FileName;
                if (Path.GetExtension(savepath) != ".kml")
                {
                    savepath = savepath + ".kml";

                }
                File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");

            }
            MessageBox.Show("已经生成");
        }



        /// <summary>
        /// Generates polygons without the button handler: the workbook is loaded into the form,
        /// every setting is read from the INI file, and createpolygon then writes to savepath.
        /// </summary>
        public void createPolygon(string excelfile, string inifile, string savepath)
        {

            openxlsAndInitialize(excelfile);
            readINIFile(inifile);
            createpolygon(savepath);
        }
        /// <summary>
        /// The form's grid is bound to the same DataSource object as dgv. Settings are taken from
        /// the grid and then from the checked-item entries of the INI file. checkalltextfromnumber
        /// runs last, so its effect on the description columns follows the INI's.
        /// </summary>
        public void createPolygon(DataGridView dgv, string inifile, string savepath, int innertextformnumber)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFileOnlyChecked(inifile);
            checkalltextfromnumber(innertextformnumber);
            createpolygon(savepath);
        }

        /// <summary>
        /// Same preparation sequence as the overload above, ending in createline20151208 instead of
        /// createpolygon.
        /// </summary>
        public void createLine20151208(DataGridView dgv, string inifile, string savepath, int innertextformnumber)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFileOnlyChecked(inifile);
            checkalltextfromnumber(innertextformnumber);
            createline20151208(savepath); 
        }



        /// <summary>
        /// Like the DataGridView overload with a column number, but it reads the full INI file
        /// through readINIFile and does not call checkalltextfromnumber.
        /// </summary>
        public void createPolygon(DataGridView dgv, string inifile, string savepath)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFile(inifile);
            createpolygon(savepath);
        }

        //special from sb方法生成Point
        public void createPoint20151213(DataGridView dgv, string inifile, string savepath)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFile(inifile);
            createpoint20151213(savepath);
        }
        /// <summary>
        /// After the INI file and checkalltextfromnumber have run, item 3 of IconInnerTextColumns
        /// is forced on, so that column is always in the descriptions. SetItemChecked throws
        /// ArgumentOutOfRangeException when the list has fewer than four items.
        /// </summary>
        public void createPoint20151213(DataGridView dgv, string inifile, string savepath,int innertextstartnumber)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFileOnlyChecked(inifile);
            checkalltextfromnumber(innertextstartnumber);
            IconInnerTextColumns.SetItemChecked(3, true);
            createpoint20151213(savepath);
        }
        #endregion
        #region//button19生成扇区
        /// <summary>
        /// Builds sector polygons around each row's point. The button is disabled for the duration
        /// of the click. The finally block re-enables it on every exit, including the early cantuse
        /// return and exceptions from number parsing.
        /// </summary>
        private void button19_Click(object sender, EventArgs e)
        {
            button19.Enabled=false;
            try
            {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;
            }
            // getcoordslist on this object returns each sector's arc as coordinate text, which the
            // loop then edits in place.
            坐标解算.Class1 c = new 坐标解算.Class1();
            #region 生成KML公共参数设置
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;// 将列生成起始行，行号从0计起
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//将列经度列
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//将列纬度列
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
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            LineHight = comboBoxLineHight.SelectedIndex;
            #endregion


            #region 基站KML特殊参数设置
            #region 基站属性字段设置
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;//将列经纬度起始数据列
            LineHightMode = comboBox1LineMode.SelectedIndex;//将列线路高度模式  组合框中动态列表项

            PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;//将列路径高度(路径覆盖物高度)
            PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;//将列状态文本,将列状方文本字段列
            PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;//将列内部填充色	
            PolygonNameColumn = comboBox1PolygonName.SelectedIndex;//将列状态点名字段列
            PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;//将列外边框坐标
            PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;//将列外边框颜色	
            PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;//将列外边框宽度

            //PolygonDescrtionColumn，基站的话这个属性不能使用
            r = comboBox1半径.SelectedIndex;
            h = comboBox2高度.SelectedIndex;
            ang = comboBox3方向角.SelectedIndex;
            theta = comboBox4半功率角.SelectedIndex;
            downtile = comboBox5倾角.SelectedIndex;



            #endregion
            #endregion

            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";//清空字符串，   
            linecolcet = "";//清空字符串    
            linestyletxt = "";//清空字符串,    
            sameicon = true;//默认设置所有图标样式一样了,即使在判断没选中字段的时候
            string text1;

            #region 循环列表统计

            //添加点名字段,列表框
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i) == true)
                {
                    pointnamearray.Add(i.ToString());
                }
            }

            //添加点描述子字段,列表框
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i) == true)
                {
                    pointdescriptionarray.Add(i.ToString());

                }
            }

            //添加插入图片字段,列表框
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i) == true)
                {
                    pointpicturearray.Add(i.ToString());

                }
            }

            text1 = "";
            if (!isreg)
            {
                text1 = text1 + advertisement;
            }
            #endregion


                // Each row whose latitude cell is non-null and whose longitude is non-blank
                // produces one sector, or three when checkBox5基站重复 is checked. The three
                // coordsector strings and text1 are nulled at the start of every row, so no row
                // inherits another's geometry.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {

                    text1 = null;
                    coordsector = null;
                    coordsector1 = null;
                    coordsector2 = null;
                    if (dataGridView1[LatitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            //要清空global变量,不然每次生成大案例,会自动叠加
                            for (int ttnn = 0; ttnn < pointdescriptionarray.Count; ttnn++)
                            {
                                // Here the description is a run of "<hr>header:value</hr>" pieces,
                                // one for each checked column, instead of the HTML table used by
                                // the per-row polygon layout.
                                text1 = text1 + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[ttnn])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[ttnn]), i].Value.ToString() + "</hr>";
                            }

                            if (comboBox1半径.Text == "无")
                            {
                                r_default = Convert.ToDouble(textBox2默认半径.Text);
                            }
                            else
                            {
                                r_default = Convert.ToDouble(dataGridView1[r, i].Value.ToString());
                            }

                            if (comboBox2高度.Text == "无")
                            {
                                h_default = Convert.ToDouble(textBox默认高度.Text);
                            }
                            else
                            {
                                h_default = Convert.ToDouble(dataGridView1[h, i].Value.ToString());
                            }

                            if (comboBox3方向角.Text == "无")
                            {
                                ang_default = Convert.ToDouble(textBox5默认方向角.Text);
                            }
                            else
                            {
                                ang_default = Convert.ToDouble(dataGridView1[ang, i].Value.ToString());
                            }

                            if (comboBox4半功率角.Text == "无")
                            {
                                theta_default = Convert.ToDouble(textBox3默认功率角.Text);
                            }
                            else
                            {
                                theta_default = Convert.ToDouble(dataGridView1[theta, i].Value.ToString());
                            }

                            // The main sector uses the row's azimuth ang_default. When
                            // checkBox5基站重复 is checked, two more sectors are computed with the
                            // fixed azimuths 0 and 240 in place of ang_default, keeping the same
                            // radius, height and angle.
                            if (!checkBox5DMS.Checked)
                            {
                                coordsector = c.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()),
                                Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), h_default,
                                r_default, ang_default, theta_default, 0, h_default);
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = c.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()),
                                    Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), h_default,
                                    r_default, 0, theta_default, 0, h_default);
                                    coordsector2 = c.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()),
                                    Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), h_default,
                                    r_default, 240, theta_default, 0, h_default);
                                }
                            }
                            else
                            {
                                coordsector = c.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())),
                                Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), h_default,
                                r_default, ang_default, theta_default, 0, h_default);
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = c.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())),
                                    Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), h_default,
                                    r_default, 0, theta_default, 0, h_default);
                                    coordsector2 = c.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())),
                                    Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), h_default,
                                    r_default, 240, theta_default, 0, h_default);
 
                                }

                            }

                            // Every ",0" substring in the returned text is replaced with a comma
                            // and the chosen height. For example, "113.1,22.5,0" with h_default 30
                            // becomes "113.1,22.5,30". Unless fixedcheckBox5 is checked, the
                            // height is the row's h_default; when it is checked, the value comes
                            // from polygonheightnumericUpDown8.
                            if (!fixedcheckBox5.Checked)
                            {
                                coordsector = coordsector.Replace(",0", "," + h_default.ToString());//用户重新选择一个值
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = coordsector1.Replace(",0", "," + h_default.ToString());//用户重新选择一个值
                                    coordsector2 = coordsector2.Replace(",0", "," + h_default.ToString());//用户重新选择一个值
                                }
                            }
                            else
                            {
                                coordsector = coordsector.Replace(",0", "," + polygonheightnumericUpDown8.Value.ToString());//用户重新选择一个值
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = coordsector1.Replace(",0", "," + polygonheightnumericUpDown8.Value.ToString());//用户重新选择一个值
                                    coordsector2 = coordsector2.Replace(",0", "," + polygonheightnumericUpDown8.Value.ToString());//用户重新选择一个值
                                }
                            }

                            // The apex is the row's own point, converted with dmf2d in DMS mode.
                            // It is placed both before and after the arc to close the wedge,
                            // always at h_default. With apex 113.1,22.5, h_default 30 and arc "a b
                            // c", the ring becomes "113.1,22.5,30 a b c 113.1,22.5,30".
                            string apexcoord = checkBox5DMS.Checked ? dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) : dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString();
                            coordsector = apexcoord + "," + h_default.ToString() + " " + coordsector;
                            coordsector = coordsector + " " + apexcoord + "," + h_default.ToString();
                            if (checkBox5基站重复.Checked)
                            {
                                coordsector1 = apexcoord + "," + h_default.ToString() + " " + coordsector1;
                                coordsector1 = coordsector1 + " " + apexcoord + "," + h_default.ToString();

                                coordsector2 = apexcoord + "," + h_default.ToString() + " " + coordsector2;
                                coordsector2 = coordsector2 + " " + apexcoord + "," + h_default.ToString();

                            }

                            // Unchecked: each row gets its own style "polygonstyle" plus the row
                            // index, read from the outline color, width and fill columns, and only
                            // the main sector is written as a placemark. Checked: the placemarks,
                            // including the two extra sectors, refer to "polygonstyleshare", which
                            // is built only at save time.
                            if (!ShareIconCheckedBox.Checked)
                            {
                                linestyletxt = linestyletxt + creatpolygonStyle("polygonstyle" + i.ToString(),
                                    dataGridView1[PolygonOuterLineColor, i].Value.ToString(),
                                    dataGridView1[PolygonOuterLineWidth, i].Value.ToString(),
                                    dataGridView1[PolygonFillColor, i].Value.ToString()
                                    );
                                kmldata = kmldata + creatpolygonplacemark(creatpointname(i), text1, "polygonstyle" + i.ToString(),
                                polygonHeightModecomboBox1.Text, coordsector);
                            }
                            else
                            {
                                kmldata = kmldata + creatpolygonplacemark(creatpointname(i), text1, "polygonstyleshare",
                                polygonHeightModecomboBox1.Text, coordsector);
                                if (checkBox5基站重复.Checked)
                                {
                                    kmldata = kmldata + creatpolygonplacemark(creatpointname(i), text1, "polygonstyleshare",
                                polygonHeightModecomboBox1.Text, coordsector1) + creatpolygonplacemark(creatpointname(i), text1, "polygonstyleshare",
                                polygonHeightModecomboBox1.Text, coordsector2);
                                }

                            }

                        }


                    }
                }
            saveFileDialog1.Filter = "KML文件|*.kml";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string savepath = saveFileDialog1.FileName;
                if (Path.GetExtension(savepath) != ".kml")
                {
                    savepath = savepath + ".kml";

                }
                // In shared mode linestyletxt is replaced by one style made from the outline color
                // button, the width up-down and the fill color button. When the dialog is
                // cancelled nothing is written and no message is shown.
                if (ShareIconCheckedBox.Checked)
                {
                    linestyletxt = creatpolygonStyle("polygonstyleshare",
                                    ToHexColor(outerlinecolorbutton21.BackColor),
                                    outerlinescalenumericUpDown6.Value.ToString(),
                                    ToHexColor(pfillcolorbutton20.BackColor)
                                    );
                }

                // The message and the button re-enable are both inside the OK branch; the finally
                // block re-enables the button on the cancel path as well.
                File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
                MessageBox.Show("生成基站成功");
                button19.Enabled = true;
            }
            }
            finally
            {
                button19.Enabled = true;
            }
        }
#endregion

        /// <summary>
        /// A cancelled dialog leaves BackColor unchanged. The generators convert this color with
        /// ToHexColor as the default fill whenever no fill column is chosen or a fill cell is
        /// blank.
        /// </summary>
        private void pfillcolorbutton20_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog()==DialogResult.OK)
            {
                pfillcolorbutton20.BackColor = colorDialog1.Color;
            }
        }

        /// <summary>
        /// Stores the chosen outline color in the button's BackColor, which the generators read
        /// through ToHexColor when no outline-color column is selected.
        /// </summary>
        private void outerlinecolorbutton21_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog()==DialogResult.OK)
            {
                outerlinecolorbutton21.BackColor = colorDialog1.Color;
            }
        }
    }
}
