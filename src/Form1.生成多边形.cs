/*
 * Handles the menu command that builds a KML polygon file from the rows of dataGridView1, saves it
 * and can convert it to other GIS formats. It first copies the combo-box and check-list choices
 * into form fields. It then runs up to three independent builders chosen by isSameColumn,
 * isSameColumAndName and isinsamexls: one polygon from all rows, one polygon per run of equal
 * values in column 0, or one polygon per row whose cell already holds a coordinate list. Each
 * builder leaves style text in linestyletxt and placemark text in linecolcet, and both are wrapped
 * between kmlstartconname and closing Document/kml tags. The saved file is copied into gisTemp,
 * and gisconvert converts that copy into each checked format before MoveGisFolder places the
 * result beside the KML.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data.Odbc;
using System.Collections;
using MyPinYin;
using System.Drawing;
using System.Data.OleDb;
using Microsoft.VisualBasic;
using Ionic.Zip;
using System.Management;
using System.Runtime.Serialization.Json;
using System.Linq.Expressions;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {

        private void 生成多边形ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Clears the shared output buffers so text from an earlier run cannot leak into this
            // one. They are set to empty strings again further down, before any builder appends to
            // them.
            linestyletxt = null;
            kmldata = null;
            linecolcet = null;
            pointdescriptionarray.Clear();
            // When cantuse is set, the method shows its two messages and returns before reading
            // any settings or writing a file.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                MessageBox.Show("已经生成多边形");
                return;
            }
            // Convert.ToInt32 throws FormatException if these text boxes do not hold whole
            // numbers. LonLatStartRow becomes the typed start row minus one; the loops below
            // subtract one more to get a zero-based grid row. Example: typing 3 gives
            // LonLatStartRow 2, and the loops start at grid row 1.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Each field below stores a column index taken from a combo box. SelectedIndex is -1
            // when nothing is chosen, so the code checks the box text against "未选定" before using
            // an index as a grid column.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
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
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;

            PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;
            PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;
            PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;
            PolygonNameColumn = comboBox1PolygonName.SelectedIndex;
            PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;
            PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;
            PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;

            // kindtag is updated only when a grouping column is chosen; otherwise it keeps its
            // previous value, and the folder logic below stays off.
            if (comboBox1kindtag.Text != "未选定") { kindtag = comboBox1kindtag.SelectedIndex; }
            polygoncoordnates = null;

            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            // Before the loops, the buffers start as empty strings and the point lists start
            // empty. The checked-list indices are then stored as strings.
            sameicon = true;
            string descridata;
            // The checked positions in each list are taken as grid column indices. Within this
            // method only pointdescriptionarray is read again, converted back with Convert.ToInt32
            // to build the description table.
            for (int j = 0; j < IconNameColumns.Items.Count; j++)
            {
                if (IconNameColumns.GetItemChecked(j))
                {
                    pointnamearray.Add(j.ToString());
                }
            }
            pointdescriptionarray.Clear();
            for (int j = 0; j < IconInnerTextColumns.Items.Count; j++)
            {
                if (IconInnerTextColumns.GetItemChecked(j))
                {
                    pointdescriptionarray.Add(j.ToString());
                }
            }
            for (int j = 0; j < IconInnerImageColumns.Items.Count; j++)
            {
                if (IconInnerImageColumns.GetItemChecked(j))
                {
                    pointpicturearray.Add(j.ToString());
                }
            }

            // descridata carries the description for the first placemark. It holds advertisement
            // only when isreg is false, and later builders reset or replace it.
            descridata = "";
            if (!isreg)
            {
                descridata = descridata + advertisement;
            }
            // Single-polygon mode: every row from the start row with a non-empty longitude cell
            // adds one vertex to one shared coordinate string.
            if (isSameColumn)
            {
                // Both coordinate columns must be chosen. button3 is re-enabled before returning
                // so the user can try again.
                if (LongitudeColumncomboBox1.Text == "未选定")
                {
                    MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                    button3.Enabled = true;
                    return;
                }
                if (LatitudeColumncomboBox1.Text == "未选定")
                {
                    button3.Enabled = true;
                    MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                    return;
                }
                for (int j = LonLatStartRow - 1; j < dataGridView1.RowCount; j++)
                {
                    // Convert.ToString turns a null cell into "", so both null and empty longitude
                    // cells skip the row.
                    if (Convert.ToString(dataGridView1[LongitudeColumn, j].Value) != "")
                    {
                        // The fill colour comes from the first data row (LonLatStartRow - 1) on
                        // every pass, not from row j. If no column is chosen or that cell is
                        // blank, the colour shown on pfillcolorbutton20 is used. With checkBox5
                        // checked, the cell value goes through getColorFromLevelNumber instead of
                        // being used as written.
                        if (comboBox6PolorFillColor.Text == "未选定")
                        {
                            PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                        }
                        else
                        {
                            if (dataGridView1[PolygonFillColor, LonLatStartRow - 1].Value.ToString().Trim() != "")
                            {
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
                                PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                            }
                        }
                        // Line width, line colour and altitude are read from row j. Each pass
                        // overwrites them, so the shared style built after the loop uses the
                        // values of the last non-empty row.
                        if (comboBox5PolyonLineWidth.Text == "未选定")
                        { PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString(); }
                        else
                        { PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, j].Value.ToString(); }
                        if (comboBox3PolygonOutColor.Text == "未选定")
                        { PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor); }
                        else
                        { PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, j].Value.ToString(); }
                        if (comboBox4PolygonAltitude.Text == "未选定")
                        { PolygonAltituded = polygonHeightModecomboBox1.Text; }
                        else
                        { PolygonAltituded = dataGridView1[PolygonAltitude, j].Value.ToString(); }
                        // The radio buttons pick how each cell is converted before it is written
                        // as "lon,lat,height". The order is: rb_dfmne uses PTKdmf2d, then
                        // rbDMSLikeDStyle uses RTKdmf2d, then the raw text when rB_dmsStyle is
                        // unchecked, else dmf2d. The height is always LineHightNumbericUpdown, and
                        // each vertex ends with CRLF.
                        if (rb_dfmne.Checked) { polygoncoordnates = polygoncoordnates + PTKdmf2d(dataGridView1[LongitudeColumn, j].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, j].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n"; }
                        else if (rbDMSLikeDStyle.Checked) { polygoncoordnates = polygoncoordnates + RTKdmf2d(dataGridView1[LongitudeColumn, j].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, j].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n"; }
                        else if (!rB_dmsStyle.Checked) { polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, j].Value.ToString() + "," + dataGridView1[LatitudeColumn, j].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n"; }
                        else
                        {
                           polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, j].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, j].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }
                    }
                }
                // One style with id polygonstyleshare serves the single placemark.
                linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                // The first data row's coordinate is appended again after the collected vertices
                // so the ring ends where it started. The same conversion family is chosen here for
                // that closing point, and the placemark is named by creatpointname for the first
                // data row.
                if (!rB_dmsStyle.Checked && !rb_dfmne.Checked && !rbDMSLikeDStyle.Checked)
                {
                    kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                }
                else if(rb_dfmne.Checked)
                { 
                    kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + PTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                }
                else if (rbDMSLikeDStyle.Checked) {
                    kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + RTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                }
                else
                {
                    kmldata = creatpolygonplacemark(creatpointname(LonLatStartRow - 1), descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + dmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                }
              
                // The finished placemark is appended to linecolcet, and the locals are cleared so
                // a later builder starts without this description or placemark text.
                linecolcet = linecolcet + kmldata;
                descridata = null;
                kmldata = null;
            }
            // Grouping mode: consecutive rows with the same value in column 0 form one polygon
            // named by that value. temp1 is seeded from grid cell [0,0], not from the start row.
            if (isSameColumAndName)
            {
                temp1 = dataGridView1[0, 0].Value.ToString();
                temp2 = dataGridView1[1, 0].Value.ToString();
                for (int j = LonLatStartRow - 1; j < dataGridView1.RowCount; j++)
                {
                    if (Convert.ToString(dataGridView1[LongitudeColumn, j].Value) != "")
                    {
                        // Here the fill colour is read from row j with no level mapping, unlike
                        // the single-polygon branch.
                        if (comboBox6PolorFillColor.Text == "未选定")
                        {
                            PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                        }
                        else
                        { PolygonFillColord = dataGridView1[PolygonFillColor, j].Value.ToString(); }
                        if (comboBox5PolyonLineWidth.Text == "未选定")
                        { PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString(); }
                        else
                        { PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, j].Value.ToString(); }
                        if (comboBox3PolygonOutColor.Text == "未选定")
                        { PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor); }
                        else
                        { PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, j].Value.ToString(); }
                        if (comboBox4PolygonAltitude.Text == "未选定")
                        { PolygonAltituded = polygonHeightModecomboBox1.Text; }
                        else
                        { PolygonAltituded = dataGridView1[PolygonAltitude, j].Value.ToString(); }
                        // Only rB_dmsStyle is checked in this branch: the raw text is used, or
                        // dmf2d when it is set. The other conversion radios have no effect here.
                        if (!rB_dmsStyle.Checked)
                        {
                            // A row that continues the current group adds its vertex to
                            // polygoncoordnates. It also adds a PointF to the field p, and
                            // Convert.ToSingle throws if the text is not a number.
                            if (dataGridView1[0, j].Value.ToString() == temp1)
                            {
                                polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, j].Value.ToString() + "," + dataGridView1[LatitudeColumn, j].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                p.Add(new PointF(Convert.ToSingle(dataGridView1[LongitudeColumn, j].Value.ToString()), Convert.ToSingle(dataGridView1[LatitudeColumn, j].Value.ToString())));
                            }
                            else
                            {
                                kmldata = creatpolygonplacemark(temp1, descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                                temp1 = dataGridView1[0, j].Value.ToString();
                                linecolcet = linecolcet + kmldata;
                                descridata = null;
                                kmldata = null;
                                polygoncoordnates = null;
                                polygoncoordnates = polygoncoordnates + dataGridView1[LongitudeColumn, j].Value.ToString() + "," + dataGridView1[LatitudeColumn, j].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                        }
                        else
                        {
                            if (dataGridView1[0, j].Value.ToString() == temp1)
                            {
                                polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, j].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, j].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                p.Add(new PointF(Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, j].Value.ToString())), Convert.ToSingle(dmf2d(dataGridView1[LatitudeColumn, j].Value.ToString()))));
                            }
                            else
                            {
                                kmldata = creatpolygonplacemark(temp1, descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                                temp1 = dataGridView1[0, j].Value.ToString();
                                linecolcet = linecolcet + kmldata;
                                descridata = null;
                                kmldata = null;
                                polygoncoordnates = null;
                                polygoncoordnates = polygoncoordnates + dmf2d(dataGridView1[LongitudeColumn, j].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, j].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n"; 
                            }
                        }
                    }
                }
                // The loop only emits a group when the key changes, so the last group is written
                // here. The shared style is also built here, from the values left by the last
                // processed row.
                kmldata = creatpolygonplacemark(temp1, descridata, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                linecolcet = linecolcet + kmldata;
                descridata = null;
                kmldata = null;
                linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
            }
            // Per-row mode: each row's LonLatColumn cell already contains a full coordinate list,
            // and each such row becomes one placemark.
            if (isinsamexls)
            {
                if (comboBox1LonLatarray.Text == "未选定")
                {
                    MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置好参数后再转换！");
                    button3.Enabled = true;
                    return;
                }
                descridata = null;
                kmldata = null;
                bool hasfolder = false;
                // linecolectbuilder holds placemarks of the current folder, and linefolder holds
                // the finished Folder elements. Both are cleared so repeated runs do not
                // accumulate.
                linecolectbuilder.Clear();
                linefolder.Clear();
                // With a grouping column chosen, temp1 starts as that column's value in grid row
                // 0. Without one, temp1 is empty, and all placemarks end up in a single Folder
                // with an empty name.
                if (comboBox1kindtag.Text != "未选定")
                {
                    hasfolder = true; temp1 = dataGridView1[kindtag, 0].Value.ToString(); temp2 = dataGridView1[kindtag, 1].Value.ToString();
                }
                else 
                {
                    temp1 = "";
                }
                for (int j = LonLatStartRow - 1; j < dataGridView1.RowCount; j++)
                {
                    // Rows whose coordinate cell is null or only whitespace are skipped without
                    // touching any buffer.
                    if (dataGridView1[LonLatColumn, j].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, j].Value.ToString().Trim() != "")
                        {
                            // The description is rebuilt for each row as an HTML table with one
                            // header/value pair per checked description column. The advertisement
                            // text set earlier is not carried into this mode.
                            descridata = null;

                            for (int s = 0; s < pointdescriptionarray.Count; s++)
                            {
                                descridata = descridata + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[s])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[s]), j].Value.ToString() + "</td></tr>";
                            }
                            descridata = "<table border=\"1\">" + descridata + "</table>";
                            // Same fallback to the button colour as before, but with checkBox7 the
                            // value is mapped through getColorFromLevelNumber红玫红蓝白.
                            if (comboBox6PolorFillColor.Text == "未选定")
                            {
                                PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[PolygonFillColor, j].Value.ToString().Trim() != "")
                                {
                                    if (checkBox7.Checked)
                                    {
                                        PolygonFillColord = getColorFromLevelNumber红玫红蓝白(dataGridView1[PolygonFillColor, j].Value.ToString());
                                    }
                                    else
                                    {
                                        PolygonFillColord = dataGridView1[PolygonFillColor, j].Value.ToString(); 
                                    }
                                }
                                else
                                {
                                    PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                                }
                            }
                            if (comboBox5PolyonLineWidth.Text == "未选定")
                            { PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString(); }
                            else
                            { PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, j].Value.ToString(); }
                            if (comboBox3PolygonOutColor.Text == "未选定")
                            { PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor); }
                            else
                            { PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, j].Value.ToString(); }
                            if (comboBox4PolygonAltitude.Text == "未选定")
                            { PolygonAltituded = polygonHeightModecomboBox1.Text; }
                            else
                            { PolygonAltituded = dataGridView1[PolygonAltitude, j].Value.ToString(); }
                            // By default each row gets its own style with id "polygonstyle" plus
                            // the row index, so row 5 uses polygonstyle5.
                            if (!checkBoxXmlStyle.Checked)
                            {
                                linestyleurl = "polygonstyle" + j.ToString();
                                linestyletxt = linestyletxt + creatpolygonStyle("polygonstyle" + j.ToString(), PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                            }
                            else
                            {
                                linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, j].Value.ToString();
                                if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, j].Value.ToString())) { linestyletxt = linestyletxt + dataGridView1[comboBoxPairStyle.SelectedIndex, j].Value.ToString(); }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, j].Value.ToString())) { linestyletxt = linestyletxt + dataGridView1[comboBoxNormalStyrl.SelectedIndex, j].Value.ToString(); }
                                if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, j].Value.ToString())) { linestyletxt = linestyletxt + dataGridView1[comboBoxHightligtStyle.SelectedIndex, j].Value.ToString(); }
                           }
                            kmldata = creatpolygonplacemark(creatpointname(j), descridata, linestyleurl, PolygonAltituded, dataGridView1[LonLatColumn, j].Value.ToString());

                            // Placemarks are grouped by runs of equal kindtag values. A change
                            // writes the collected run as a Folder named by the old value, then
                            // starts a new run with this placemark. Example: kinds X, X, Y produce
                            // Folder X holding two placemarks, and Y is written after the loop.
                            if (hasfolder)
                            {
                                if (dataGridView1[kindtag, j].Value.ToString() == temp1)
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
                                    temp1 = dataGridView1[kindtag, j].Value.ToString();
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
                // The run still collecting placemarks is closed here. This also creates the single
                // unnamed Folder when no grouping column was chosen.
                linefolder.Append("<Folder><name>");
                linefolder.Append(temp1);
                linefolder.Append("</name>");
                linefolder.Append(linecolectbuilder);
                linecolectbuilder.Clear();
                linefolder.Append("</Folder>");
                // linecolcet is replaced, not appended to, so anything the earlier branches built
                // is discarded when this mode runs.
                linecolcet = linefolder.ToString();
            }
            saveFileDialog1.Filter = "KML文件|*.kml";
            // The default name is the source file name from textBox4 plus "多边形". If the user
            // cancels, nothing is written, but the final message still appears.
            saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(textBox4.Text) + "多边形";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string file = saveFileDialog1.FileName;
                // An extension other than ".kml" is kept, and ".kml" is added after it.
                if (Path.GetExtension(file) != ".kml")
                {
                    file = file + ".kml";
                }
                // The text between kmlstartconname and "</name>" is the saved file name without
                // extension, so the document name follows what the user typed. Styles come before
                // placemarks, and the file is written as UTF-8.
                System.IO.File.WriteAllText(file, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>", Encoding.UTF8);
                // The saved file is copied into gisTemp under the string returned for its file
                // name, overwriting any earlier copy. That name also names every conversion folder
                // below.
                string temppy=MyPinYin.PinYinConverter.Get(Path.GetFileName(file));
                File.Copy(file,gisTemp+Path.DirectorySeparatorChar+temppy,true);
               // All five output folders are created whether or not their format is checked. Each
               // sits under its own convertPath root and is named by temppy.
               targetShpFolder=convertPathShpPolygon+Path.DirectorySeparatorChar+temppy;//mytempfloder
               if (!Directory.Exists(targetShpFolder)) { Directory.CreateDirectory(targetShpFolder); }
              
               targetCadFolder=convertPathCadPolygon+Path.DirectorySeparatorChar+temppy;//mytempfloder
               if (!Directory.Exists(targetCadFolder)) { Directory.CreateDirectory(targetCadFolder); }

               targetKmlFolder = convertPathKmlPolygon + Path.DirectorySeparatorChar + temppy;//mytempfloder
               if (!Directory.Exists(targetKmlFolder)) { Directory.CreateDirectory(targetKmlFolder); }

               targetGmlFolder=convertPathGmlPolygon+Path.DirectorySeparatorChar+temppy;//mytempfloder
               if (!Directory.Exists(targetGmlFolder)) { Directory.CreateDirectory(targetGmlFolder); }

               targetGpxFolder=convertPathGpxPolygon+Path.DirectorySeparatorChar+temppy;//mytempfloder
               if (!Directory.Exists(targetGpxFolder)) { Directory.CreateDirectory(targetGpxFolder); }

               targetMapinfoFolder=convertPathMapinfoPolygon+Path.DirectorySeparatorChar+temppy;//mytempfloder
               if (!Directory.Exists(targetMapinfoFolder)) { Directory.CreateDirectory(targetMapinfoFolder); }
               // Each checked box converts the gisTemp copy into its folder, with the extension
               // matching its format. MoveGisFolder then moves that folder next to the saved KML,
               // named after the KML plus a format-specific suffix.
               if (checkBox8.Checked == true) { gisconvert.convertGisFile(gisconvert.GetEnumDescription(KML处理专家.ogr2ogr.filetype.shp), Path.ChangeExtension(targetShpFolder+Path.DirectorySeparatorChar + temppy,".shp"), gisTemp+Path.DirectorySeparatorChar + temppy); MoveGisFolder(targetShpFolder, Path.GetDirectoryName(file) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file) + "Shp多边形文件"); }
               if (checkBox9.Checked == true) { gisconvert.convertGisFile(gisconvert.GetEnumDescription(KML处理专家.ogr2ogr.filetype.dxf), Path.ChangeExtension(targetCadFolder + Path.DirectorySeparatorChar + temppy, ".dxf"), gisTemp + Path.DirectorySeparatorChar + temppy); MoveGisFolder(targetCadFolder, Path.GetDirectoryName(file) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file) + "CAD线多边形文件"); }
               if (checkBox10.Checked == true) { gisconvert.convertGisFile(gisconvert.GetEnumDescription(KML处理专家.ogr2ogr.filetype.gml), Path.ChangeExtension(targetGmlFolder + Path.DirectorySeparatorChar + temppy, ".gml"), gisTemp + Path.DirectorySeparatorChar + temppy); MoveGisFolder(targetGmlFolder, Path.GetDirectoryName(file) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file) + "GML线多边形文件"); }
               if (checkBox11.Checked == true) { gisconvert.convertGisFile(gisconvert.GetEnumDescription(KML处理专家.ogr2ogr.filetype.gpx), Path.ChangeExtension(targetGpxFolder + Path.DirectorySeparatorChar + temppy, ".gpx"), gisTemp + Path.DirectorySeparatorChar + temppy); MoveGisFolder(targetGpxFolder, Path.GetDirectoryName(file) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file) + "Gpx多边形文件"); }
               if (checkBox12.Checked == true) { gisconvert.convertGisFile(gisconvert.GetEnumDescription(KML处理专家.ogr2ogr.filetype.mapinfo), Path.ChangeExtension(targetMapinfoFolder + Path.DirectorySeparatorChar + temppy, ".tab"), gisTemp + Path.DirectorySeparatorChar + temppy); MoveGisFolder(targetMapinfoFolder, Path.GetDirectoryName(file) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(file) + "Mapinfo多边形文件"); }               
            }
            // This message is shown after every path that reaches here, including a cancelled save
            // dialog.
            MessageBox.Show("已经生成多边形");
        }
    }
}
