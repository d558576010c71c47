/*
 * Turns the rows of dataGridView1 into KML text: two-point LineString segments, per-row
 * LineStrings from a coordinate column, and per-row polygons, all shaped by columns chosen in the
 * form's combo boxes and checked-list boxes. Each builder first copies the selected indexes into
 * shared Form1 fields, then resets the shared buffers kmldata, linecolcet and linestyletxt. It
 * then walks the grid from row LonLatStartRow - 1, appending placemark and style text. The flags
 * isSameColumn, isSameRow and isinsamexls pick which layouts run. The methods ending in "return"
 * hand back styles followed by placemarks as a string, createlinesegment and createpolygon wrap
 * them in kmlstartconname and a closing tag and write a .kml file, and createbridge writes one
 * small line file per name that matches.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EXCEL转KML高级模式通用版本高尔夫
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// 用当前的设置创建一条路线
        /// </summary>
        public string createlinesegmentnewreturn()
        {
            //起点经度
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            //经纬度数据开始行
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            //经度列数
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            //纬度列数
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            //终点经度和纬度列数
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
            // The end longitude and latitude columns are read only where a single row carries both
            // ends of a segment (the isSameRow loop below).
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;

            //常态图标颜色列数
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            //常态图标缩放列数
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
            //常态图标列数
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
            //热图图标颜色列数
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
            //热图图标缩放列数
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
            //热图图标列数
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
            //常态标签缩放列数
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
            // Every column setting here is a ComboBox SelectedIndex, so it is -1 when nothing is
            // selected in that box.
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
            //热图图标标签缩放
            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
            //常态线条颜色列数
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            //常态线条颜色缩放列数
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;

            //热线线条颜色列数                
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            //热线线条缩放列数
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            //路线高度
            LineHight = comboBoxLineHight.SelectedIndex;
            // LonLatColumn is the column whose cell already holds a whole coordinate list, copied
            // unchanged into <coordinates>. LineHightMode is the column whose cell becomes that
            // placemark's altitudeMode.
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            // The lists are cleared before they are refilled, so checks from an earlier run do not
            // carry over. They hold column indexes as strings, which are parsed back with
            // Convert.ToInt32 when used.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            // linecolcet collects every placemark and linestyletxt collects style text, while
            // kmldata holds only the most recent placemark in this method.
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            string showdisplaytxt;

            // Each checked item position i is recorded as a string; checking items 0 and 3, for
            // example, adds "0" and "3".
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            // These positions are used below as grid column indexes, whose header and cell value
            // go into each description.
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

            // The description prefix starts empty and gets the advertisement text only when isreg
            // is false.
            showdisplaytxt = "";
            if (!isreg)
            {
                showdisplaytxt += advertisement;
            }
            if (isSameColumn)
            {
                // isSameColumn joins each row to the next one to form a path. With textBox6 = "3",
                // LonLatStartRow is 2, so linecool starts at 1. With RowCount 10 it runs 1..7,
                // pairing rows 1→2 up to 7→8, and the last row (index 9) is never read.
                for (int linecool = LonLatStartRow - 1; linecool < dataGridView1.RowCount - 2; linecool++)
                {

                    // Only the current row's longitude is null-checked here; the next row's
                    // longitude and latitude must both be non-blank after Trim for a segment to be
                    // written.
                    if (dataGridView1[LongitudeColumn, linecool].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, linecool + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, linecool + 1].Value.ToString().Trim() != "")
                        {
                            // The name is "A到B", made from creatpointname for both rows. Both ends
                            // get the same altitude from LineHightNumbericUpdown and the
                            // altitudeMode text of LineModecomboBox1, and every segment points at
                            // the shared #lineshare style built after the loops.
                            kmldata = conplacemarkname + creatpointname(linecool) + "到" + creatpointname(linecool + 1) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#lineshare</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + "</altitudeMode><coordinates>" + dataGridView1[LongitudeColumn, linecool].Value + "," + dataGridView1[LatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, linecool + 1].Value + "," + dataGridView1[LatitudeColumn, linecool + 1].Value + "," + LineHightNumbericUpdown.Value.ToString() + "</coordinates></LineString></Placemark>";
                            // Segments are appended in row order, so the output follows the table
                            // order.
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // isinsamexls gives each row with a non-blank LonLatColumn cell its own LineString and
            // its own style id; row 5, for example, gets linestyle5.
            if (isinsamexls)
            {

                for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
                {
                    if (dataGridView1[LonLatColumn, k].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, k].Value.ToString().Trim() != "")
                        {
                            // Each checked description column appends "<hr>header:value</hr>" for
                            // this row, so the description grows with the number of checked
                            // columns.
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                showdisplaytxt = showdisplaytxt + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), k].Value.ToString() + "</hr>";
                            }
                            // Line colours and widths come from this row's own cells in the chosen
                            // columns, so every row can look different. The text returned by
                            // cr.creatlinearraystyle is appended to linestyletxt.
                            linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + k.ToString(), dataGridView1[NormalLineColor, k].Value.ToString(), dataGridView1[NormalLineScale, k].Value.ToString(), dataGridView1[HighlightLineColor, k].Value.ToString(), dataGridView1[HighlightLineScale, k].Value.ToString());
                            // The coordinate cell is inserted verbatim, so it must already be KML
                            // text of lon,lat[,alt] tuples separated by spaces. The altitudeMode
                            // comes from the row's LineHightMode cell.
                            kmldata = conplacemarkname + creatpointname(k) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#linestyle" + k.ToString() + "</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + dataGridView1[LineHightMode, k].Value + "</altitudeMode><coordinates>" + dataGridView1[LonLatColumn, k].Value.ToString() + "</coordinates></LineString></Placemark>";
                            linecolcet = linecolcet + kmldata;

                        }
                    }
                    // This runs after every row, skipped ones included. Every row after the first
                    // therefore starts its description from the advertisement text, whatever isreg
                    // is.
                    showdisplaytxt = advertisement;
                }
            }
            // isSameRow treats each row as one segment, from LongitudeColumn/LatitudeColumn to
            // endLongitudeColumn/endLatitudeColumn. Unlike the path mode, it runs to the last row.
            if (isSameRow)
            {
                for (int linecool = LonLatStartRow - 1; linecool < dataGridView1.RowCount; linecool++)
                {

                    if (dataGridView1[LongitudeColumn, linecool].Value != null)
                    {
                        // Only the start cells are tested for blanks; the end cells are
                        // concatenated as they are.
                        if (dataGridView1[LongitudeColumn, linecool].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, linecool].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(linecool) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#lineshare</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + "</altitudeMode><coordinates>" + dataGridView1[LongitudeColumn, linecool].Value + "," + dataGridView1[LatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, linecool].Value + "," + dataGridView1[endLatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + "</coordinates></LineString></Placemark>";
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // Whenever a shared-style mode ran, linestyletxt is assigned rather than appended to,
            // which overwrites any per-row styles that the isinsamexls branch built earlier in
            // this call. Colours come from the buttons' BackColor through ToHexColor, and widths
            // come from the numeric up-downs.
            if (isSameColumn || isSameRow)
            {
                linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            }
            // Style text comes first, then the placemarks. No KML document header or footer is
            // added here, so the caller must supply the wrapper.
            return linestyletxt + linecolcet;
        }
        /// <summary>
        /// 用当前的设置创建一条路线
        /// </summary>
        /// <param name="savefilename">文件名字</param>
        public void createlinesegment(string savefilename)
        {
            //起点经度
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            //经纬度数据开始行
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            //经度列数
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            //纬度列数
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            //终点经度和纬度列数
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
            // As in createlinesegmentnewreturn, the end columns matter only for the per-row
            // segment loop below.
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;

            //常态图标颜色列数
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            //常态图标缩放列数
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
            //常态图标列数
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
            //热图图标颜色列数
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
            //热图图标缩放列数
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
            //热图图标列数
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
            //常态标签缩放列数
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
            // Label and icon settings are copied onto the shared fields in the same way as in the
            // other builders.
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
            //热图图标标签缩放
            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
            //常态线条颜色列数
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            //常态线条颜色缩放列数
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;

            //热线线条颜色列数                
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            //热线线条缩放列数
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            // This reset is the same as in createlinesegmentnewreturn, but LonLatColumn and
            // LineHightMode are not refreshed here.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            // sameicon is set to true by every builder before it runs.
            sameicon = true;
            string showdisplaytxt;


            // The checked name, description and picture columns are gathered again, so the lists
            // match the current check boxes.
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
            // Descriptions start empty, with the advertisement prefix added only when isreg is
            // false; this method never resets the prefix per row.
            showdisplaytxt = "";
            if (!isreg)
            {
                showdisplaytxt += advertisement;
            }

            // This method chooses only between the path mode and the per-row segment mode, so with
            // isSameColumn false every other layout falls into the else branch.
            if (isSameColumn)
            {
                // The bounds and pairing are the same as in the path mode of
                // createlinesegmentnewreturn: the last grid row is never visited.
                for (int linecool = LonLatStartRow - 1; linecool < dataGridView1.RowCount - 2; linecool++)
                {

                    if (dataGridView1[LongitudeColumn, linecool].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, linecool + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, linecool + 1].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(linecool) + "到" + creatpointname(linecool + 1) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#lineshare</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + "</altitudeMode><coordinates>" + dataGridView1[LongitudeColumn, linecool].Value + "," + dataGridView1[LatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, linecool + 1].Value + "," + dataGridView1[LatitudeColumn, linecool + 1].Value + "," + LineHightNumbericUpdown.Value.ToString() + "</coordinates></LineString></Placemark>";
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }

            }
            else
            {
                // Here each row is one segment from the start columns to the end columns, read to
                // the last row.
                for (int linecool = LonLatStartRow - 1; linecool < dataGridView1.RowCount; linecool++)
                {

                    if (dataGridView1[LongitudeColumn, linecool].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, linecool].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, linecool].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(linecool) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#lineshare</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + "</altitudeMode><coordinates>" + dataGridView1[LongitudeColumn, linecool].Value + "," + dataGridView1[LatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, linecool].Value + "," + dataGridView1[endLatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + "</coordinates></LineString></Placemark>";
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // The single lineshare style is always added, because every placemark written by this
            // method refers to #lineshare.
            linestyletxt = linestyletxt + cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            // The comparison is case-sensitive: "route.KML" does not match, so it becomes
            // "route.KML.kml".
            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            // The document name is the file name without its extension; C:\maps\route.kml, for
            // example, gives "route". kmlstartconname comes before it and "</name>" closes it.
            File.WriteAllText(savefilename, kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");

        }
        /// <summary>
        /// 批量多边形绘制
        /// </summary>
        /// <param name="savefilename">路线保存名称</param>
        public void createpolygon(string savefilename)
        {



            // When cantuse is true this returns before reading any settings, so the shared fields
            // and buffers keep their values from the previous run.
            if (cantuse == true)
            {
                // The user is told the feature is limited until registration, and nothing is built
                // or saved.
                MessageBox.Show("限止使用此功能,注册后才能使用");
                return;

            }
            //起点经度
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            //经纬度数据开始行
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            //经度列数
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            //纬度列数
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            //终点经度和纬度列数
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;

            //常态图标颜色列数
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            //常态图标缩放列数
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
            //常态图标列数
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
            //热图图标颜色列数
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
            //热图图标缩放列数
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
            //热图图标列数
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
            //常态标签缩放列数
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
            //热图图标标签缩放
            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
            //常态线条颜色列数
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            //常态线条颜色缩放列数
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;

            //热线线条颜色列数                
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            //热线线条缩放列数
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            //路线高度
            LineHight = comboBoxLineHight.SelectedIndex; LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            // The polygon loop reads the altitude, fill colour, outer line colour and outer line
            // width cells per row; the coordinates come from LonLatColumn.
            PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;
            PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;
            PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;
            PolygonNameColumn = comboBox1PolygonName.SelectedIndex;
            PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;
            PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;
            PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;
            // The shared buffers are cleared so that the polygon output does not mix with text
            // from an earlier build.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            string showdisplaytxt;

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

            // The first description starts from the advertisement text only when isreg is false.
            showdisplaytxt = "";
            if (!isreg)
            {
                showdisplaytxt += advertisement;
            }
            // Path segments are still built when isSameColumn is set, and they land in linecolcet
            // beside the polygons, so both are written to the same file.
            if (isSameColumn)
            {
                for (int linecool = LonLatStartRow - 1; linecool < dataGridView1.RowCount - 2; linecool++)
                {

                    if (dataGridView1[LongitudeColumn, linecool].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, linecool + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, linecool + 1].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(linecool) + "到" + creatpointname(linecool + 1) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#lineshare</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + "</altitudeMode><coordinates>" + dataGridView1[LongitudeColumn, linecool].Value + "," + dataGridView1[LatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, linecool + 1].Value + "," + dataGridView1[LatitudeColumn, linecool + 1].Value + "," + LineHightNumbericUpdown.Value.ToString() + "</coordinates></LineString></Placemark>";
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // Each row with non-blank coordinate text becomes one polygon with its own style id,
            // polygonstyle<k>.
            if (isinsamexls)
            {

                for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
                {
                    if (dataGridView1[LonLatColumn, k].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, k].Value.ToString().Trim() != "")
                        {
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                // Every checked description column adds a header:value line for
                                // the current row.
                                showdisplaytxt = showdisplaytxt + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), k].Value.ToString() + "</hr>";
                            }
                            // The style is built by creatpolygonStyle from this row's outer line
                            // colour, line width and fill colour cells, and appended in row order.
                            linestyletxt = linestyletxt + creatpolygonStyle("polygonstyle" + k.ToString(), dataGridView1[PolygonOuterLineColor, k].Value.ToString(), dataGridView1[PolygonOuterLineWidth, k].Value.ToString(), dataGridView1[PolygonFillColor, k].Value.ToString()); ;
                            // The placemark is built by creatpolygonplacemark from the row name,
                            // the description built so far, the matching style id, the altitude
                            // cell and the raw coordinate cell text.
                            kmldata = creatpolygonplacemark(creatpointname(k), showdisplaytxt, "polygonstyle" + k.ToString(), dataGridView1[PolygonAltitude, k].Value.ToString(), dataGridView1[LonLatColumn, k].Value.ToString());

                            linecolcet = linecolcet + kmldata;
                            // The description is reset to null after each polygon. A C# string
                            // concatenation treats null as empty, so the next row starts with no
                            // advertisement; with no checked description columns, later rows pass
                            // null.
                            showdisplaytxt = null;

                        }
                    }
                }
            }
          
            // The output path comes from saveFileDialog1, shown here. If the dialog is cancelled,
            // nothing is written and the built text stays only in the shared buffers.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {

                string savepath = saveFileDialog1.FileName;

                // As in createlinesegment, a differently cased ".KML" still gets ".kml" appended.
                if (Path.GetExtension(savepath) != ".kml")
                {
                    savepath = savepath + ".kml";
                }
                // The document name is taken from the dialog's FileName without its extension, so
                // it ignores any ".kml" added just above.
                File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
            }
        }

        /// <summary>
        /// This builds the same per-row polygon styles and placemarks as createpolygon without the
        /// cantuse check or any file, and returns styles followed by polygons. Path segments from
        /// isSameColumn go to linecolcet, which is not part of the return value.
        /// </summary>
        public string createpolygonreturn()
        {
            //起点经度
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            //经纬度数据开始行
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            //经度列数
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            //纬度列数
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            //终点经度和纬度列数
            endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
            endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;

            //常态图标颜色列数
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
            //常态图标缩放列数
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
            //常态图标列数
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
            //热图图标颜色列数
            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
            //热图图标缩放列数
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
            //热图图标列数
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
            //常态标签缩放列数
            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
            //热图图标标签缩放
            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
            //常态线条颜色列数
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            //常态线条颜色缩放列数
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;

            //热线线条颜色列数                
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            //热线线条缩放列数
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            //路线高度
            LineHight = comboBoxLineHight.SelectedIndex;
            // These settings are read fresh on every call, so a change in the combo boxes affects
            // the next returned string.
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            // The polygon column choices are read here the same way as in createpolygon.
            PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;
            PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;
            PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;
            PolygonNameColumn = comboBox1PolygonName.SelectedIndex;
            PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;
            PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;
            PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;
            // The lists and buffers are cleared before building, so repeated calls do not
            // duplicate output.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
            string showdisplaytxt;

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

            // The advertisement prefix is added only when isreg is false, and only for the first
            // polygon.
            showdisplaytxt = "";
            if (!isreg)
            {
                showdisplaytxt += advertisement;
            }
            // Segments built here accumulate in linecolcet and are not included in the returned
            // text.
            if (isSameColumn)
            {
                for (int linecool = LonLatStartRow - 1; linecool < dataGridView1.RowCount - 2; linecool++)
                {

                    if (dataGridView1[LongitudeColumn, linecool].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, linecool + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, linecool + 1].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(linecool) + "到" + creatpointname(linecool + 1) + condescriptiontxt + showdisplaytxt + "</description><styleUrl>#lineshare</styleUrl>" + "<LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + "</altitudeMode><coordinates>" + dataGridView1[LongitudeColumn, linecool].Value + "," + dataGridView1[LatitudeColumn, linecool].Value + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, linecool + 1].Value + "," + dataGridView1[LatitudeColumn, linecool + 1].Value + "," + LineHightNumbericUpdown.Value.ToString() + "</coordinates></LineString></Placemark>";
                            linecolcet = linecolcet + kmldata;
                        }
                    }
                }
            }
            // Each row with coordinate text adds a style to linestyletxt and a placemark to
            // kmldata.
            if (isinsamexls)
            {

                for (int k = LonLatStartRow - 1; k < dataGridView1.RowCount; k++)
                {
                    if (dataGridView1[LonLatColumn, k].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, k].Value.ToString().Trim() != "")
                        {
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                showdisplaytxt = showdisplaytxt + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), k].Value.ToString() + "</hr>";
                            }
                            // The per-row style id polygonstyle<k> pairs this style with the
                            // placemark built just after it.
                            linestyletxt = linestyletxt + creatpolygonStyle("polygonstyle" + k.ToString(), dataGridView1[PolygonOuterLineColor, k].Value.ToString(), dataGridView1[PolygonOuterLineWidth, k].Value.ToString(), dataGridView1[PolygonFillColor, k].Value.ToString()); ;
                            // Unlike createpolygon, placemarks accumulate in kmldata, which is the
                            // buffer this method returns.
                            kmldata = kmldata + creatpolygonplacemark(creatpointname(k), showdisplaytxt, "polygonstyle" + k.ToString(), dataGridView1[PolygonAltitude, k].Value.ToString(), dataGridView1[LonLatColumn, k].Value.ToString());

                            // After each polygon the description resets to the advertisement text,
                            // not null, so every later row carries it whatever isreg is.
                            showdisplaytxt = advertisement;

                        }
                    }
                }
            }
          
            // Styles come first, then all polygon placemarks in row order.
            return linestyletxt + kmldata;
        }

        /// <summary>
        /// For each tag in xlsnametag with a trimmed match in firstxlsname, this writes one KML
        /// file in targetdirectory. The file holds one line from (startlon[i], startlat[i]) to
        /// (firstlon[index], firstlat[index]), both at altitude 0.
        /// </summary>
        public void createbridge(string targetdirectory)
        {
            for (int i = 0; i < xlsnametag.Count; i++)
            {
                // index is a shared field set to the match position, and -1 means no match, so no
                // file is written for that tag.
                index = firstxlsname.IndexOf(xlsnametag[i].ToString().Trim());
                if (index != -1)
                {
                    // startlon and startlat are read by tag position i, and firstlon and firstlat
                    // by match position index, so the lists pair up by position. The coordinates
                    // are written as "lon,lat,0 lon,lat,0".
                    string cc = cr.pointandlinehead + cr.creatsimpleline("", "", "", startlon[i].ToString() + "," + startlat[i].ToString() + ",0 " + (firstlon[index]).ToString() + "," + (firstlat[index]).ToString() + ",0") + cr.pointandlineend;
                    // The file is named from i, not index: the third tag (i = 2) writes
                    // bridage2.kml. Numbers are skipped for tags with no match, and
                    // File.WriteAllText replaces any existing file.
                    File.WriteAllText(targetdirectory + "\\bridage" + i.ToString() + ".kml", cc);
                }
            }
        }

       
    }
}
