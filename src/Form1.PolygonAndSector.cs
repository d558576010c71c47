/*
 * Builds KML polygon documents from the rows in dataGridView1. button18_Click turns coordinate
 * rows into polygons in one of three layouts. button19_Click turns each site row into one sector
 * polygon, or three, that start and end at the site. The public createPolygon, createLine20151208
 * and createPoint20151213 overloads bind data and settings, then call createpolygon,
 * createline20151208 or createpoint20151213. Both click handlers copy combo box selections into
 * form fields that serve as grid column indices, build style text and placemark text with
 * creatpolygonStyle and creatpolygonplacemark, and write them between kmlstartconname and the
 * closing Document and kml tags into a UTF-8 file chosen in saveFileDialog1.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using ACCESS连接类;
using System.IO;
using System.Security.Cryptography;
using Microsoft.Win32;
using 坐标解算;
using System.Data.OleDb;
using System.Management;
using System.Data.SqlClient;
using System.Xml.XPath;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {

        /// <summary>
        /// Generates a polygon KML from the grid. Each of the three layout flags (isSameColumn,
        /// isSameColumAndName, isinsamexls) is tested on its own, in that order. The first two
        /// append to linecolcet, while the third replaces linecolcet, so if several flags are true,
        /// only the last one that runs decides the placemark text.
        /// </summary>
        private void button18_Click(object sender, EventArgs e)
        {

            // These accumulators are form fields shared with other handlers, so they are cleared
            // first, before the cantuse check, to keep text from an earlier run out of this
            // output.
            linestyletxt = null;
            kmldata = null;
            linecolcet = null;
            pointdescriptionarray.Clear();
            // When cantuse is set, nothing is generated, but control still reaches the final
            // "已经生成" message after the else block.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
               
            }
            else
            {
                // Convert.ToInt32 throws FormatException if either text box is not an integer.
                // LonLatStartRow is one less than the typed value, and the loops below start at
                // LonLatStartRow - 1. For example, typing 3 gives LonLatStartRow 2 and a first row
                // index of 1.
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
                // Each SelectedIndex is later used directly as a dataGridView1 column index, so
                // the combo items have to follow grid column order. An unselected combo gives -1,
                // which fails if that column is ever read.
                LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex; ;//经度
                LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;//纬度
               



                endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex; ;//终点经度
                endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;//终点纬度
                NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex; ;//图标颜色
                NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex; ;//图标比例
                NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex; ;//图标地址

                HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex; ;//图标颜色
                HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex; ;//图标比例
                HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex; ;//图标地址

                NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex; ;//标签比例
                NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex; ;//标签颜色
                HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex; ;//标签比例
                HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;//标签颜色
                NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex; ;//线色
                NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex; ;//线条比例
                HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex; ;//线色
                HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex; ;//线条比例
                LineHight = this.comboBoxLineHight.SelectedIndex; ;//高度
                LonLatColumn = this.comboBox1LonLatarray.SelectedIndex;
                LineHightMode = this.comboBox1LineMode.SelectedIndex; ;


                PolygonAltitude = this.comboBox4PolygonAltitude.SelectedIndex; ;//海拔度高
                PolygonDescrtionColumn = this.comboBox1PolygonDes.SelectedIndex; ;//描述
                PolygonFillColor = this.comboBox6PolorFillColor.SelectedIndex; ;//填充色
                PolygonNameColumn = this.comboBox1PolygonName.SelectedIndex;//名称
                PolygonOuterCoordnateColumn = this.comboBox2PolygonOuter.SelectedIndex;//外部坐标
                PolygonOuterLineColor = this.comboBox3PolygonOutColor.SelectedIndex;//外线颜色
                PolygonOuterLineWidth = this.comboBox5PolyonLineWidth.SelectedIndex;//外线宽
                // kindtag is only updated when a tag column is chosen, so otherwise it keeps
                // whatever value the field already held.
                if (comboBox1kindtag.Text != "未选定")
                {
                    kindtag = this.comboBox1kindtag.SelectedIndex; ;
                }
                // Reset so the coordinate string built below starts empty. It is concatenated
                // onto, and null concatenates as an empty string.
                polygoncoordnates = null;
                pointnamearray.Clear();

                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
                sameicon = true;
                string kmlplademarkdescription;

                // The checked item positions are stored as strings and turned back into column
                // indices later with Convert.ToInt32. For example, checking items 0 and 2 stores
                // "0" and "2".
                for (int i = 0; i < IconNameColumns.Items.Count; i++)
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                pointdescriptionarray.Clear();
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
                kmlplademarkdescription = "";
                // Unregistered use puts the advertisement text into the description. In the first
                // two layouts, only the first placemark written can receive it, because the
                // description is nulled after each placemark.
                if (isreg == false)
                {
                    kmlplademarkdescription = kmlplademarkdescription + advertisement;
                }

                // Single-polygon layout: every row from the start row whose longitude cell is not
                // empty adds one vertex to one polygon.
                if (isSameColumn)
                {
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        // Convert.ToString turns a null cell into an empty string, so both null
                        // and empty longitude cells skip the row without throwing.
                        if (Convert.ToString(dataGridView1[LongitudeColumn, i].Value) != "")
                        {
                            // The literal "未选定" means no column was chosen, so the value comes
                            // from the form controls instead of the grid.
                            if (comboBox6PolorFillColor.Text == "未选定")
                            {
                                PolygonFillColord = ToHexColor(this.pfillcolorbutton20.BackColor);
                            }
                            else
                            {
                                // The fill colour is read from the first data row (LonLatStartRow
                                // - 1), not from row i, so the whole polygon takes that row's
                                // fill. Line width, outline colour and altitude are read from row
                                // i, so the last qualifying row's values win.
                                if (dataGridView1[PolygonFillColor, LonLatStartRow - 1].Value.ToString().Trim() != "")
                                {
                                    // With checkBox5 ticked, the cell is passed through
                                    // getColorFromLevelNumber. Otherwise the cell text is used as
                                    // the colour as it stands.
                                    if (checkBox5.Checked)
                                    {
                                        PolygonFillColord = getColorFromLevelNumber(dataGridView1[PolygonFillColor, LonLatStartRow - 1].Value.ToString());

                                    }
                                    else
                                    {
                                        PolygonFillColord = dataGridView1[PolygonFillColor, LonLatStartRow - 1].Value.ToString();
                                    }
                                }
                                else
                                {
                                    PolygonFillColord = ToHexColor(this.pfillcolorbutton20.BackColor);
                                }
                            }

                            // The numeric up-down's decimal Value is turned into text and passed
                            // on as the width string.
                            if (comboBox5PolyonLineWidth.Text == "未选定")
                            {
                                PolygonOuterLineWidthd = this.outerlinescalenumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, i].Value.ToString();
                            }

                            if (comboBox3PolygonOutColor.Text == "未选定")
                            {
                                PolygonOuterLineColord = ToHexColor(this.outerlinecolorbutton21.BackColor);
                            }
                            else
                            {
                                PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, i].Value.ToString();
                            }


                            if (comboBox4PolygonAltitude.Text == "未选定")
                            {
                                PolygonAltituded = this.polygonHeightModecomboBox1.Text;
                            }
                            else
                            {
                                PolygonAltituded = dataGridView1[PolygonAltitude, i].Value.ToString();
                            }
                            // The radio buttons pick how coordinate text is converted: rb_dfmne
                            // uses PTKdmf2d, rbDMSLikeDStyle uses RTKdmf2d, and rB_dmsStyle uses
                            // dmf2d. With none of them checked, the cell text is copied as it
                            // stands. Each vertex becomes "lon,lat,height" plus a line break,
                            // where height is always LineHightNumbericUpdown's value.
                            if (rb_dfmne.Checked)
                            {
                                polygoncoordnates = polygoncoordnates + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                polygoncoordnates = polygoncoordnates + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                            else if (!rB_dmsStyle.Checked)
                            {
                                polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                            else
                            {
                                polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                        }
                    }
                    // Built after the loop, so the one shared style "polygonstyleshare" uses the
                    // colours and width left by the last qualifying row.
                    linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                    // The first data row's coordinate is appended again, converted the same way as
                    // in the loop, so the ring ends where it starts, as a KML linear ring
                    // requires. The branch order here mirrors the loop: raw text first, then
                    // PTKdmf2d, RTKdmf2d, and dmf2d last.
                    if (!rB_dmsStyle.Checked && !rb_dfmne.Checked && !rbDMSLikeDStyle.Checked)
                    {
                        // The single placemark is named through creatpointname for the first data
                        // row and uses the shared style id.
                        kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                    }
                    else
                        if (rb_dfmne.Checked)
                        {
                            kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + PTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                        }
                        else
                            if (rbDMSLikeDStyle.Checked)
                            {
                                kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + RTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                            }
                            else
                            {
                                kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + dmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                            }

                    // The finished placemark is appended to linecolcet, and the temporaries are
                    // nulled so the next layout block starts from empty text.
                    linecolcet += kmldata;
                    kmlplademarkdescription = null;
                    kmldata = null;
                }


                // Grouped layout: consecutive rows with the same value in column 0 form one
                // polygon. Grouping compares each row only with the current group's value, so rows
                // have to be sorted by that column. A value that reappears after a different one
                // starts a second polygon with the same name.
                if (isSameColumAndName)
                {
                    // The current group value is seeded from grid row 0, not from the start row.
                    temp1 = dataGridView1[0, 0].Value.ToString();
                    temp2 = dataGridView1[1, 0].Value.ToString();
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (Convert.ToString(dataGridView1[LongitudeColumn, i].Value) != "")
                        {
                            // Unlike the single-polygon layout, the fill colour is read from each
                            // row i, and no level-number mapping is applied here.
                            if (comboBox6PolorFillColor.Text == "未选定")
                            {
                                PolygonFillColord = ToHexColor(this.pfillcolorbutton20.BackColor);
                            }
                            else
                            {
                                PolygonFillColord = dataGridView1[PolygonFillColor, i].Value.ToString();
                            }

                            if (comboBox5PolyonLineWidth.Text == "未选定")
                            {
                                PolygonOuterLineWidthd = this.outerlinescalenumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, i].Value.ToString();
                            }

                            if (comboBox3PolygonOutColor.Text == "未选定")
                            {
                                PolygonOuterLineColord = ToHexColor(this.outerlinecolorbutton21.BackColor);
                            }
                            else
                            {
                                PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, i].Value.ToString();
                            }

                            if (comboBox4PolygonAltitude.Text == "未选定")
                            {
                                PolygonAltituded = this.polygonHeightModecomboBox1.Text;
                            }
                            else
                            {
                                PolygonAltituded = dataGridView1[PolygonAltitude, i].Value.ToString();
                            }

                            // Only two coordinate formats are handled in this layout: dmf2d when
                            // rB_dmsStyle is checked, and raw cell text otherwise. rb_dfmne and
                            // rbDMSLikeDStyle have no effect here.
                            if (!rB_dmsStyle.Checked)
                            {
                                // Same group value: the vertex is added to the current polygon,
                                // and a point built from the cell text is also added to p.
                                if (dataGridView1[0, i].Value.ToString() == temp1)
                                {
                                    polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                    p.Add(new PointF(Convert.ToSingle(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToSingle(dataGridView1[LongitudeColumn, i].Value.ToString())));
                                }
                                else
                                {
                                    // Group change: the collected vertices are written as a
                                    // placemark named by the old group value. Then temp1 moves to
                                    // the new value and the coordinate string restarts with this
                                    // row's vertex. The vertices are not closed back to the first
                                    // point here.
                                    kmldata = creatpolygonplacemark(temp1, kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                                    temp1 = dataGridView1[0, i].Value.ToString();
                                    linecolcet += kmldata;
                                    kmlplademarkdescription = null;
                                    kmldata = null;
                                    polygoncoordnates = null;
                                    polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                }
                            }
                            else
                            {
                                if (dataGridView1[0, i].Value.ToString() == temp1)
                                {
                                    polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                    p.Add(new PointF(Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()))));
                                }
                                else
                                {
                                    kmldata = creatpolygonplacemark(temp1, kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                                    temp1 = dataGridView1[0, i].Value.ToString();
                                    linecolcet += kmldata;
                                    kmlplademarkdescription = null;
                                    kmldata = null;
                                    polygoncoordnates = null;
                                    polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                }
                            }
                        }
                    }
                    // Flushes the last group, which the loop never writes because no later row
                    // changes the value. The null check skips this when no coordinate was
                    // collected.
                    if (polygoncoordnates != null)
                    {
                        kmldata = creatpolygonplacemark(temp1, kmlplademarkdescription, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                        linecolcet += kmldata;
                        kmldata = null;
                    }
                    // One shared style is created from the values of the last processed row, and
                    // every grouped polygon references it.
                    linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                }


                // Per-row layout: each row whose LonLatColumn cell is not empty becomes its own
                // polygon, optionally placed into folders by the kind tag column.
                if (isinsamexls)
                {
                    kmlplademarkdescription = null;
                    kmldata = null;
                    bool hastag = false;
                    // The StringBuilders are reused fields, so they are cleared before each run to
                    // drop text from an earlier click.
                    linecolectbuilder.Clear();
                    linefolder.Clear();

                    // With a tag column, temp1 starts as row 0's tag. If the loop starts after row
                    // 0 and that cell differs from the first data row's tag, an empty folder named
                    // with row 0's value is written first. Without a tag, temp1 is empty and every
                    // placemark ends up in one folder with an empty name.
                    if (comboBox1kindtag.Text != "未选定")
                    {
                        hastag = true;
                        temp1 = dataGridView1[kindtag, 0].Value.ToString();
                        temp2 = dataGridView1[kindtag, 1].Value.ToString();
                    }
                    else
                    {
                        temp1 = "";
                    }




                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        // The null check comes before the ToString call, because ToString on a
                        // null Value would throw.
                        if (dataGridView1[LonLatColumn, i].Value != null)
                        {
                            if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                            {
                                kmlplademarkdescription = null;
                                // The description is an HTML table with one row per checked
                                // description column, pairing the header text with the cell text.
                                // For example, with one checked column "Area" holding 12, the
                                // result is <table
                                // border="1"><tr><td>Area</td><td>12</td></tr></table>.
                                for (int m = 0; m < pointdescriptionarray.Count; m++)
                                {
                                    kmlplademarkdescription = kmlplademarkdescription + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[m])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[m]), i].Value.ToString() + "</td></tr>";
                                }
                                kmlplademarkdescription = "<table border=\"1\">" + kmlplademarkdescription + "</table>";

                                if (comboBox6PolorFillColor.Text == "未选定")
                                {
                                    PolygonFillColord = ToHexColor(this.pfillcolorbutton20.BackColor);
                                }
                                else
                                {
                                    // A blank fill cell falls back to the button colour. A filled
                                    // cell is mapped through getColorFromLevelNumber红玫红蓝白 when
                                    // checkBox7 is ticked.
                                    if (dataGridView1[PolygonFillColor, i].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox7.Checked)
                                        {
                                            PolygonFillColord = getColorFromLevelNumber红玫红蓝白(dataGridView1[PolygonFillColor, i].Value.ToString());

                                        }
                                        else
                                        {
                                            PolygonFillColord = dataGridView1[PolygonFillColor, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        PolygonFillColord = ToHexColor(this.pfillcolorbutton20.BackColor);
                                    }
                                }
                                if (comboBox5PolyonLineWidth.Text == "未选定")
                                {
                                    PolygonOuterLineWidthd = this.outerlinescalenumericUpDown6.Value.ToString();
                                }
                                else
                                {
                                    PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, i].Value.ToString();
                                }

                                if (comboBox3PolygonOutColor.Text == "未选定")
                                {
                                    PolygonOuterLineColord = ToHexColor(this.outerlinecolorbutton21.BackColor);
                                }
                                else
                                {
                                    PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, i].Value.ToString();
                                }

                                if (comboBox4PolygonAltitude.Text == "未选定")
                                {
                                    PolygonAltituded = this.polygonHeightModecomboBox1.Text;
                                }
                                else
                                {
                                    PolygonAltituded = dataGridView1[PolygonAltitude, i].Value.ToString();
                                }

                                // Without XML styles, each row gets its own style id,
                                // "polygonstyle" plus the row index, appended to linestyletxt. For
                                // example, row 5 gives "polygonstyle5".
                                if (!checkBoxXmlStyle.Checked)
                                {
                                    linestyleurl = "polygonstyle" + i.ToString();
                                    linestyletxt += creatpolygonStyle("polygonstyle" + i.ToString(), PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                                }
                                else
                                {
                                    // With XML styles, the style URL comes from the tag column.
                                    // The three style cells hold ready-made style markup and are
                                    // appended only when linestyletxt does not already contain
                                    // that exact text, so rows that repeat a style add it once.
                                    linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                    }
                                }
                                // This row's LonLatColumn cell text is passed through as the
                                // coordinate list, with no format conversion and no closing point
                                // added.
                                kmldata = creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, linestyleurl, PolygonAltituded, dataGridView1[LonLatColumn, i].Value.ToString());
                                if (hastag)
                                {
                                    // Rows with the same tag as the previous group are added to
                                    // the open group. On a change, the collected placemarks are
                                    // wrapped in a Folder named by the old tag, and the new group
                                    // starts with this placemark. For example, tags A, A, B give a
                                    // folder A holding two placemarks, with the B placemark still
                                    // pending.
                                    if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                                    {
                                        linecolectbuilder.Append(kmldata);
                                    }
                                    else
                                    {
                                        linefolder.Append("<Folder><name>");
                                        linefolder.Append(temp1);
                                        linefolder.Append("</name>");
                                        linefolder.Append(linecolectbuilder);
                                        linecolectbuilder.Clear();
                                        temp1 = dataGridView1[kindtag, i].Value.ToString();
                                        linefolder.Append("</Folder>");
                                        linecolectbuilder.Append(kmldata);
                                    }
                                }
                                else
                                {
                                    linecolectbuilder.Append(kmldata);
                                }
                            }
                        }
                    }
                    // Closes the last pending group into a folder. This always runs, so even an
                    // empty run writes one folder.
                    linefolder.Append("<Folder><name>");
                    linefolder.Append(temp1);
                    linefolder.Append("</name>");
                    linefolder.Append(linecolectbuilder);
                    linecolectbuilder.Clear();
                    linefolder.Append("</Folder>");
                    // Replaces rather than appends, so text left in linecolcet by the other two
                    // layouts is dropped.
                    linecolcet = linefolder.ToString();
                }

                saveFileDialog1.Filter = "KML文件|*.kml";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string ext = saveFileDialog1.FileName;
                    // The extension check is case-sensitive, so "map.KML" becomes "map.KML.kml".
                    // The document name is the chosen file name without its extension.
                    if (Path.GetExtension(ext) != ".kml")
                    {
                        ext = ext + ".kml";
                    }
                    // The file is laid out as the header text in kmlstartconname, then the
                    // document name, "</name>", all styles, all placemarks, and the closing tags.
                    // It is written as UTF-8.
                    System.IO.File.WriteAllText(ext, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>", Encoding.UTF8);

                }
            }
            // Shown on every path through the handler, including the cantuse branch and a
            // cancelled save dialog.
            MessageBox.Show("已经生成");
        }


        /// <summary>
        /// Headless entry point: it loads the workbook and initializes the form from it, applies
        /// the INI settings, then generates polygons into savepath without any dialog.
        /// </summary>
        public void createPolygon(string excelfile, string inifile, string savepath)
        {
            openxlsAndInitialize(excelfile);
            readINIFile(inifile);
            createpolygon(savepath);
        }


        /// <summary>
        /// Binds dataGridView1 to the caller grid's DataSource, the same object rather than a copy
        /// of its rows. It applies only the checked INI settings and marks description columns from
        /// innertextformnumber, then generates polygons. Binding comes first so the setup calls
        /// that follow work on the new data.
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
        /// Same setup sequence as the polygon overload that takes a start number, but it ends in
        /// line generation through createline20151208.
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
        /// Like the overload with a start number, but it reads the full INI file and skips marking
        /// description columns by number.
        /// </summary>
        public void createPolygon(DataGridView dgv, string inifile, string savepath)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFile(inifile);
            createpolygon(savepath);
        }
        /// <summary>
        /// 生成点KML,接收dataGridview
        /// </summary>
        public void createPoint20151213(DataGridView dgv, string inifile, string savepath)
        {
            // Binds the caller's data source, initializes the settings from the grid, applies the
            // full INI file, then writes point KML to savepath.
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFile(inifile);
            createpoint20151213(savepath);
        }

        /// <summary>
        /// After marking description columns from innertextstartnumber, item 3 of
        /// IconInnerTextColumns is always checked as well. SetItemChecked throws
        /// ArgumentOutOfRangeException if the list has fewer than four items.
        /// </summary>
        public void createPoint20151213(DataGridView dgv, string inifile, string savepath, int innertextstartnumber)
        {
            dataGridView1.DataSource = dgv.DataSource;
            initializeSettingFromDataGridView(dataGridView1);
            readINIFileOnlyChecked(inifile);
            checkalltextfromnumber(innertextstartnumber);
            IconInnerTextColumns.SetItemChecked(3, true);
            createpoint20151213(savepath);
        }
        /// <summary>
        /// Generates sector polygons around site rows. The button is disabled for the whole run,
        /// and the finally block re-enables it even when a conversion throws or the save dialog is
        /// cancelled.
        /// </summary>
        private void button19_Click(object sender, EventArgs e)
        {
            button19.Enabled = false;
            try
            {
            #region
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // The instance in a supplies getcoordslist, whose returned coordinate text is
                // edited and wrapped below.
                坐标解算.Class1 a = new 坐标解算.Class1();
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
                LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex; ;//经度
                LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;//纬度



                endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex; ;//终点经度
                endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;//终点纬度
                NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex; ;//图标颜色
                NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex; ;//图标比例
                NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex; ;//图标地址

                HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex; ;//图标颜色
                HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex; ;//图标比例
                HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex; ;//图标地址

                NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex; ;//标签比例
                NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex; ;//标签颜色
                HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex; ;//标签比例
                HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;//标签颜色
                NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex; ;//线色
                NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex; ;//线条比例
                HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex; ;//线色
                HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex; ;//线条比例
                LineHight = this.comboBoxLineHight.SelectedIndex; ;//高度
                LonLatColumn = this.comboBox1LonLatarray.SelectedIndex;
                LineHightMode = this.comboBox1LineMode.SelectedIndex; ;


                PolygonAltitude = this.comboBox4PolygonAltitude.SelectedIndex; ;//海拔度高
                PolygonDescrtionColumn = this.comboBox1PolygonDes.SelectedIndex; ;//描述
                PolygonFillColor = this.comboBox6PolorFillColor.SelectedIndex; ;//填充色
                PolygonNameColumn = this.comboBox1PolygonName.SelectedIndex;//名称
                PolygonOuterCoordnateColumn = this.comboBox2PolygonOuter.SelectedIndex;//外部坐标
                PolygonOuterLineColor = this.comboBox3PolygonOutColor.SelectedIndex;//外线颜色
                PolygonOuterLineWidth = this.comboBox5PolyonLineWidth.SelectedIndex;//外线宽
                // Column indices for the per-row sector parameters. Each is only read from the
                // grid when its combo is not "未选定".
                r = this.comboBox1半径.SelectedIndex;
                h = this.comboBox2高度.SelectedIndex;
                ang = this.comboBox3方向角.SelectedIndex;
                theta = this.comboBox4半功率角.SelectedIndex;
                downtile = this.comboBox5倾角.SelectedIndex;

                pointnamearray.Clear();

                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
                sameicon = true;
                string kmlplademarkdescription;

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
                kmlplademarkdescription = "";
                if (isreg == false)
                {
                    kmlplademarkdescription = kmlplademarkdescription + advertisement;
                }

                // Starts at LonLatStartRow - 1, like button18_Click. The description and the
                // sector strings are reset per row, so nothing carries over between sites, and no
                // advertisement text is added in this handler.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    kmlplademarkdescription = null;
                    coordsector = null;
                    coordsector1 = null;
                    coordsector2 = null;
                    // The null check is on the latitude cell, while the blank check is on the
                    // longitude cell, so a null longitude next to a non-null latitude throws on
                    // ToString.
                    if (dataGridView1[LatitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            for (int m = 0; m < pointdescriptionarray.Count; m++)
                            {
                                // Each checked column adds "<hr>Header:value</hr>" to the
                                // description.
                                kmlplademarkdescription = kmlplademarkdescription + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[m])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[m]), i].Value.ToString() + "</hr>";
                            }

                            if (comboBox1半径.Text == "未选定")
                            {
                                r_default = Convert.ToDouble(textBox2默认半径.Text);
                            }
                            else
                            {
                                r_default = Convert.ToDouble(dataGridView1[r, i].Value.ToString());
                            }

                            if (comboBox2高度.Text == "未选定")
                            {
                                h_default = Convert.ToDouble(textBox默认高度.Text);
                            }
                            else
                            {
                                h_default = Convert.ToDouble(dataGridView1[h, i].Value.ToString());
                            }
                            if (comboBox3方向角.Text == "未选定")
                            {
                                ang_default = Convert.ToDouble(textBox5默认方向角.Text);
                            }
                            else
                            {
                                ang_default = Convert.ToDouble(dataGridView1[ang, i].Value.ToString());
                            }
                            if (comboBox4半功率角.Text == "未选定")
                            {
                                theta_default = Convert.ToDouble(textBox3默认功率角.Text);
                            }
                            else
                            {
                                theta_default = Convert.ToDouble(dataGridView1[theta, i].Value.ToString());
                            }

                            // Without rB_dmsStyle, the cell text is parsed directly as decimal
                            // degrees. Otherwise it goes through dmf2d first. The two parameter
                            // positions after theta are always passed 0 and h_default.
                            if (!rB_dmsStyle.Checked)
                            {
                                coordsector = a.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), h_default, r_default, ang_default, theta_default, 0, h_default);

                                // With checkBox5基站重复 ticked, two more sectors are built with the
                                // azimuth argument fixed at 0 and 240, alongside the one that uses
                                // the row's ang_default.
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = a.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), h_default, r_default, 0, theta_default, 0, h_default);

                                    coordsector2 = a.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), h_default, r_default, 240, theta_default, 0, h_default);
                                }
                            }
                            else
                            {
                                coordsector = a.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), h_default, r_default, ang_default, theta_default, 0, h_default);

                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = a.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), h_default, r_default, 0, theta_default, 0, h_default);

                                    coordsector2 = a.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), h_default, r_default, 240, theta_default, 0, h_default);
                                }
                            }
                            // Every ",0" substring in the returned text is replaced with a comma
                            // and a height. The height is h_default, or
                            // polygonheightnumericUpDown8's value when fixedcheckBox5 is ticked.
                            // For example, with a height of 30, "113.2,23.1,0" becomes
                            // "113.2,23.1,30".
                            if (!fixedcheckBox5.Checked)
                            {
                                coordsector = coordsector.Replace(",0", "," + h_default.ToString());
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = coordsector1.Replace(",0", "," + h_default.ToString());
                                    coordsector2 = coordsector2.Replace(",0", "," + h_default.ToString());
                                }
                            }
                            else
                            {
                                coordsector = coordsector.Replace(",0", "," + polygonheightnumericUpDown8.Value.ToString());
                                if (checkBox5基站重复.Checked)
                                {
                                    coordsector1 = coordsector1.Replace(",0", "," + polygonheightnumericUpDown8.Value.ToString());
                                    coordsector2 = coordsector2.Replace(",0", "," + polygonheightnumericUpDown8.Value.ToString());
                                }
                            }

                            // The site point is put at both ends of each ring, so every sector
                            // polygon starts and ends at the site. For example, a site
                            // "113.2,23.1" with h_default 30 gives "113.2,23.1,30 <arc>
                            // 113.2,23.1,30". The site always uses h_default, even when a fixed
                            // height was applied above.
                            string sitecoord = rB_dmsStyle.Checked ? dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) : dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString();
                            coordsector = sitecoord + "," + h_default.ToString() + " " + coordsector;
                            coordsector = coordsector + " " + sitecoord + "," + h_default.ToString();

                            if (checkBox5基站重复.Checked)
                            {
                                coordsector1 = sitecoord + "," + h_default.ToString() + " " + coordsector1;
                                coordsector1 = coordsector1 + " " + sitecoord + "," + h_default.ToString();

                                coordsector2 = sitecoord + "," + h_default.ToString() + " " + coordsector2;
                                coordsector2 = coordsector2 + " " + sitecoord + "," + h_default.ToString();
                            }


                            // Without a shared style, each row gets the style "polygonstyle" plus
                            // the row index, built straight from its colour and width cells with
                            // no "未选定" fallback. All sectors of the row share that style and the
                            // row's name.
                            if (!ShareIconCheckedBox.Checked)
                            {
                                linestyletxt += creatpolygonStyle("polygonstyle" + i.ToString(), dataGridView1[PolygonOuterLineColor, i].Value.ToString(), dataGridView1[PolygonOuterLineWidth, i].Value.ToString(), dataGridView1[PolygonFillColor, i].Value.ToString());
                                kmldata += creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, "polygonstyle" + i.ToString(), polygonHeightModecomboBox1.Text, coordsector);
                                if (checkBox5基站重复.Checked)
                                    kmldata += creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, "polygonstyle" + i.ToString(), polygonHeightModecomboBox1.Text, coordsector1) + creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, "polygonstyle" + i.ToString(), polygonHeightModecomboBox1.Text, coordsector2);
                            }
                            else
                            {
                                // With a shared style, every placemark references
                                // "polygonstyleshare". The style markup itself is only created at
                                // save time, from the button colours and the width control.
                                kmldata = kmldata + creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, "polygonstyleshare", polygonHeightModecomboBox1.Text, coordsector);
                                if (checkBox5基站重复.Checked)
                                {
                                    kmldata = kmldata + creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, "polygonstyleshare", polygonHeightModecomboBox1.Text, coordsector1) + creatpolygonplacemark(creatpointname(i), kmlplademarkdescription, "polygonstyleshare", polygonHeightModecomboBox1.Text, coordsector2);
                                }
                            }
                        }
                    }
                }
                saveFileDialog1.Filter = "KML文件|*.kml";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    string ext = saveFileDialog1.FileName;
                    if (Path.GetExtension(ext) != ".kml")
                    {
                        ext = ext + ".kml";
                    }
                    // In shared mode, linestyletxt is replaced at save time with the single shared
                    // style. Nothing was accumulated into it in this mode.
                    if (ShareIconCheckedBox.Checked)
                    {
                        linestyletxt = creatpolygonStyle("polygonstyleshare", ToHexColor(this.outerlinecolorbutton21.BackColor), outerlinescalenumericUpDown6.Value.ToString(), ToHexColor(this.pfillcolorbutton20.BackColor));
                    }

                    // Same document layout as button18_Click, but the placemarks come from
                    // kmldata. The success message appears only when the dialog was confirmed.
                    System.IO.File.WriteAllText(ext, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + kmldata + "</Document></kml>", Encoding.UTF8);
                    MessageBox.Show("生成基站成功");
                    button19.Enabled = true;
                }


            }
            #endregion
            }
            finally
            {
            button19.Enabled = true;
            }
        }

        /// <summary>
        /// Stores the chosen colour as the button's BackColor, which both generators read through
        /// ToHexColor as the default fill colour. Cancelling the dialog keeps the previous colour.
        /// </summary>
        private void pfillcolorbutton20_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {

                pfillcolorbutton20.BackColor = colorDialog1.Color;

            }
        }



    }
}
