/*
 * Turns rows of dataGridView1 into map output from four menu handlers. The first builds one sector
 * polygon per row, or three when checkBox5基站重复 is checked, writes them as KML, and converts that
 * file to shp, dxf, gml, gpx and MapInfo tab. The second builds 3D model placemarks and packs them
 * with their model files into a KMZ. The last two load and save the form's settings as INI files.
 * The two generators keep their results in form fields such as kmldata, linestyletxt and modelist,
 * so each run clears them first. Each then reads the column choices, walks the grid rows, and
 * writes files only after the save dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using EXCEL转KML高级模式通用版本改版;
using KML处理专家;
using MyPinYin;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Excel = Microsoft.Office.Interop.Excel;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        private void 生成基站ToolStripMenuItem_Click(object sender, EventArgs e)
        {

            // button19 is disabled for the whole handler and re-enabled at its end. This includes
            // the cantuse path, where only the message box is shown and nothing is generated.
            button19.Enabled = false;
            if (this.cantuse == true)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // One instance serves every row. getcoordslist returns the sector outline as text,
                // which the code below edits with Replace and string concatenation before it is
                // embedded in a placemark.
                坐标解算.Class1 bdj = new 坐标解算.Class1();
                // Column choices are copied from SelectedIndex, so a combo box with no selection
                // gives -1. The row loop indexes the grid with these fields. LonLatStartRow is the
                // textBox6 value minus one, and the loop subtracts one more.
                this.TablehasLonStart = Convert.ToInt32(textBox1.Text);
                this.LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
                this.LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                this.LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                this.endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;
                this.endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;
                this.NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
                this.NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
                this.NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
                this.HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
                this.HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
                this.HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
                this.NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
                this.NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
                this.HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
                this.HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
                this.NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
                this.NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
                this.HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
                this.HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
                this.LineHight = comboBoxLineHight.SelectedIndex;
                this.LonLatColumn = comboBox1LonLatarray.SelectedIndex;
                this.LineHightMode = comboBox1LineMode.SelectedIndex;
                this.PolygonAltitude =   comboBox4PolygonAltitude.SelectedIndex ; 
                this.PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;
                this.PolygonFillColor = comboBox6PolorFillColor.SelectedIndex; 
                this.PolygonNameColumn = comboBox1PolygonName.SelectedIndex;
                this.PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;
                this.PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex; 
                this.PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex; 
                this.r = comboBox1半径.SelectedIndex; 
                this.h = comboBox2高度.SelectedIndex; 
                this.ang = comboBox3方向角.SelectedIndex; 
                this.theta = comboBox4半功率角.SelectedIndex;
                this.downtile = comboBox5倾角.SelectedIndex;
                 
                

                // These lists and strings are form fields that keep their contents between clicks.
                // Without clearing them here, a second run would write the previous run's
                // placemarks and styles again.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
                sameicon = true;



                // The position of each checked item is stored as text and converted back with
                // Convert.ToInt32 to index dataGridView1 columns. Item i in each checked list must
                // therefore stand for grid column i.
                for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
                {

                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
                {

                    if (IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }
                }

                for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
                {

                    if (IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }
                }
                string sectordescription = "";

                if (!this.isreg)
                {
                    sectordescription += advertisement;
                }

                // Worked example: textBox6 = 3 gives LonLatStartRow = 2, so the loop starts at
                // grid row index 1 and runs through the last row of the grid.
                for (int i = this.LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
                {
                    // The description and all three outline strings are reset for every row, so
                    // nothing from the previous row leaks into this row's placemarks. coordsector1
                    // and coordsector2 stay null when checkBox5基站重复 is off.
                    sectordescription = null;
                    //由于是在for循环里声明基站相关坐标所以每次都会被重置
                    //生成的基站是按角度来生成的。要生成扇说的话，那么对应要按角度刮弧生成。
                    this.coordsector = null;
                    this.coordsector1 = null;
                    this.coordsector2 = null;

                    // A row produces no placemark when its latitude or longitude cell is null or
                    // its longitude is blank after trimming. Such rows are skipped without a
                    // message.
                    if (dataGridView1[LatitudeColumn, i].Value != null && dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[this.LongitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            // Each checked description column adds one fragment of the form
                            // <hr>Header:value</hr>. For example, header 站名 with value A1 gives
                            // <hr>站名:A1</hr>. If no column is checked, sectordescription is still
                            // null when it is passed to creatpolygonplacemark.
                            foreach (var item in pointdescriptionarray)
                            {

                                sectordescription += "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(item)].HeaderCell.Value.ToString() + ":" + this.dataGridView1[Convert.ToInt32(item), i].Value.ToString() + "</hr>";
                            }

                            if (comboBox1半径.Text == "未选定")
                            {
                                this.r_default = Convert.ToDouble(textBox2默认半径.Text);
                            }
                            else
                            {
                                this.r_default = Convert.ToDouble(dataGridView1[r, i].Value.ToString());
                            }
                            if (comboBox2高度.Text == "未选定")
                            {
                                this.h_default = Convert.ToDouble(textBox默认高度.Text);
                            }
                            else
                            {


                                this.h_default = Convert.ToDouble(dataGridView1[h, i].Value.ToString());
                            }

                            if (comboBox3方向角.Text == "未选定")
                            {
                                this.ang_default = Convert.ToDouble(textBox5默认方向角.Text);
                            }
                            else
                            {
                                this.ang_default = Convert.ToDouble(dataGridView1[ang, i].Value.ToString());
                            }
                            if (comboBox4半功率角.Text == "未选定")
                            {
                                theta_default = Convert.ToDouble(textBox3默认功率角.Text);
                            }
                            else
                            {
                                this.theta_default = Convert.ToDouble(dataGridView1[theta, i].Value.ToString());
                            }

                            //添加对地图分度坐标(dms)的支持
                            if (!rB_dmsStyle.Checked)//未选择支持dms格式
                            {



                                // The main sector uses ang_default from the row or the default
                                // box, and takes the site coordinates straight from the grid
                                // cells.
                                coordsector = bdj.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn,
                                      i].Value.ToString()), h_default, r_default, ang_default, theta_default, 0, h_default);

                                // With checkBox5基站重复 checked, two more outlines are built for the
                                // same site, with 0 and 240 in the place of ang_default. Each row
                                // then yields three sectors: the chosen angle, 0 and 240.
                                if (checkBox5基站重复.Checked)
                                {

                                    this.coordsector1 = bdj.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn,
                                    i].Value.ToString()), h_default, r_default, 0, theta_default, 0, h_default);



                                    this.coordsector2 = bdj.getcoordslist(Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn,
                                             i].Value.ToString()), h_default, r_default, 240, theta_default, 0, h_default);
                                }
                            }
                            else//反之
                            {
                                //转化为小数，此处实现minute格式转小数格式
                                coordsector = bdj.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn,
                                    i].Value.ToString())), h_default, r_default, ang_default, theta_default, 0, h_default);


                                if (checkBox5基站重复.Checked)
                                {
                                    this.coordsector1 = bdj.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn,
                            i].Value.ToString())), h_default, r_default, 0, theta_default, 0, h_default);

                                    this.coordsector2 = bdj.getcoordslist(Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn,
                                i].Value.ToString())), h_default, r_default, 240, theta_default, 0, h_default);
                                }
                            }

                            // Every ",0" in the outline text is replaced with an altitude. Without
                            // fixedcheckBox5 that altitude is h_default, and with it the altitude
                            // is polygonheightnumericUpDown8's value. Example: "116.30,39.90,0
                            // 116.31,39.91,0" with h_default = 30 becomes "116.30,39.90,30
                            // 116.31,39.91,30".
                            if (!fixedcheckBox5.Checked)
                            {
                                this.coordsector = coordsector.Replace(",0",
                                "," + h_default.ToString());
                                if (checkBox5基站重复.Checked)
                                {
                                    this.coordsector1 = coordsector1.Replace(",0",
                                    "," + h_default.ToString());
                                    this.coordsector2 = coordsector2.Replace(",0",
                                    "," + h_default.ToString());
                                }
                            }
                            else
                            {
                                this.coordsector = coordsector.Replace(",0",
                             "," + polygonheightnumericUpDown8.Value.ToString());
                                if (checkBox5基站重复.Checked)
                                {
                                    this.coordsector1 = coordsector1.Replace(",0",
                                    "," + polygonheightnumericUpDown8.Value.ToString());
                                    this.coordsector2 = coordsector2.Replace(",0",
                                    "," + polygonheightnumericUpDown8.Value.ToString());
                                }
                            }

                            // The site point uses the same format as the outline: dmf2d is applied
                            // to both cells when rB_dmsStyle is checked, otherwise the raw cell
                            // text is used.
                            string sitecoord = rB_dmsStyle.Checked ? dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) : dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString();
                            // The site point is put both before and after the outline, so the ring
                            // starts at the site, runs through the getcoordslist points and
                            // returns to the site. The shape is closed, as KML requires of a
                            // LinearRing whose first and last coordinates must match. Example:
                            // "S,30 P1 P2 … Pn S,30" with S being the site lon,lat.
                            this.coordsector = sitecoord + "," + h_default.ToString() + " " + this.coordsector;
                            this.coordsector = this.coordsector + " " + sitecoord + "," + h_default.ToString();
                            if (checkBox5基站重复.Checked)
                            {
                                this.coordsector1 = sitecoord + "," + h_default.ToString() + " " + this.coordsector1;
                                this.coordsector1 = this.coordsector1 + " " + sitecoord + "," + h_default.ToString();
                                this.coordsector2 = sitecoord + "," + h_default.ToString() + " " + this.coordsector2;
                                this.coordsector2 = this.coordsector2 + " " + sitecoord + "," + h_default.ToString();
                            }


                            // Without a shared style, each row gets its own style with the id
                            // polygonstyle plus the row index, for example polygonstyle5 for row
                            // 5. Its line colour, line width and fill are read from the columns
                            // chosen in comboBox3PolygonOutColor, comboBox5PolyonLineWidth and
                            // comboBox6PolorFillColor. The placemark references the same id, so
                            // both must be built from the same i.
                            if (!ShareIconCheckedBox.Checked)
                            {
                                this.linestyletxt = this.linestyletxt + creatpolygonStyle("polygonstyle" + i.ToString(), dataGridView1[PolygonOuterLineColor,
                                    i].Value.ToString(), dataGridView1[PolygonOuterLineWidth, i].Value.ToString(), dataGridView1[PolygonFillColor, i].Value.ToString());
                                kmldata = kmldata + creatpolygonplacemark(creatpointname(i), sectordescription, "polygonstyle" + i.ToString(), polygonHeightModecomboBox1.Text, coordsector);
                                // The three sectors of one row share name, description and style;
                                // only their coordinate strings differ.
                                if (checkBox5基站重复.Checked)
                                    kmldata = kmldata + creatpolygonplacemark(creatpointname(i), sectordescription, "polygonstyle" + i.ToString(), polygonHeightModecomboBox1.Text, coordsector1) +
                                    creatpolygonplacemark(creatpointname(i), sectordescription, "polygonstyle" + i.ToString(), polygonHeightModecomboBox1.Text, coordsector2);


                            }
                            else
                            {
                                //2015.7.9加入双站台功能
                                kmldata = kmldata + creatpolygonplacemark(creatpointname(i), sectordescription, "polygonstyleshare", polygonHeightModecomboBox1.Text, coordsector);
                                // In shared mode every placemark references polygonstyleshare.
                                // That style's definition is written only after the save dialog,
                                // from the colour buttons.
                                if (checkBox5基站重复.Checked)
                                    kmldata = kmldata + creatpolygonplacemark(creatpointname(i), sectordescription, "polygonstyleshare", polygonHeightModecomboBox1.Text, coordsector1) +
                                    creatpolygonplacemark(creatpointname(i), sectordescription, "polygonstyleshare", polygonHeightModecomboBox1.Text, coordsector2);

                            }
                        }
                    }
                }
                // Cancelling the dialog discards the generated text: nothing is written or
                // converted, and button19 is re-enabled below.
                saveFileDialog1.Filter = "KML文件|*.kml";
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string desFile = saveFileDialog1.FileName;

                    // The extension comparison is exact, so any name whose extension is not
                    // precisely ".kml" gets ".kml" appended.
                    if (System.IO.Path.GetExtension(desFile) != ".kml")
                    {
                        desFile = desFile + ".kml";
                    }
                  
                    // In shared mode linestyletxt is replaced by one style block. It is built from
                    // the background colours of outerlinecolorbutton21 and pfillcolorbutton20
                    // through ToHexColor, and the width from outerlinescalenumericUpDown6.
                    if (ShareIconCheckedBox.Checked)
                    {
                        //重设公用的linestyle
                        linestyletxt = creatpolygonStyle("polygonstyleshare", ToHexColor(outerlinecolorbutton21.BackColor), 
                            outerlinescalenumericUpDown6.Value.ToString(), ToHexColor(pfillcolorbutton20.BackColor));
                    }

                    // The text is written in this order: kmlstartconname, the file name without
                    // extension, "</name>", the styles, the placemarks, then the closing Document
                    // and kml tags. kmlstartconname must therefore end with an open name element.
                    // Styles come before the placemarks that reference them.
                    System.IO.File.WriteAllText(desFile, kmlstartconname + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)+ 
                        "</name>"+linestyletxt+kmldata + "</Document></kml>", System.Text.Encoding.UTF8);

                    //----------转换过程
                  string t1= MyPinYin.PinYinConverter.Get(System.IO.Path.GetFileName(desFile));
                  File.Copy(desFile, gisTemp + System.IO.Path.DirectorySeparatorChar + t1, true);
                  // Five conversions read the same source and write to separate folders.
                  // ChangeExtension replaces t1's extension with the target one; for example, t1 =
                  // "abc.kml" gives convertPathShp plus separator plus "abc.shp".
                  gisconvert.convertGisFile(gisconvert.
                      GetEnumDescription(ogr2ogr.filetype.shp), System.IO.Path.ChangeExtension(convertPathShp + System.IO.Path.DirectorySeparatorChar + t1,
                      ".shp"), gisTemp + System.IO.Path.DirectorySeparatorChar + t1);
                  gisconvert.convertGisFile(gisconvert.
                      GetEnumDescription(ogr2ogr.filetype.dxf), System.IO.Path.ChangeExtension(convertPathCad + System.IO.Path.DirectorySeparatorChar + t1,
                      ".dxf"), gisTemp + System.IO.Path.DirectorySeparatorChar + t1);
                  gisconvert.convertGisFile(gisconvert.
                    GetEnumDescription(ogr2ogr.filetype.gml), System.IO.Path.ChangeExtension(convertPathGml + System.IO.Path.DirectorySeparatorChar + t1,
                    ".gml"), gisTemp + System.IO.Path.DirectorySeparatorChar + t1);
                  gisconvert.convertGisFile(gisconvert.
                    GetEnumDescription(ogr2ogr.filetype.gpx), System.IO.Path.ChangeExtension(convertPathGpx + System.IO.Path.DirectorySeparatorChar + t1,
                    ".gpx"), gisTemp + System.IO.Path.DirectorySeparatorChar + t1);
                  gisconvert.convertGisFile(gisconvert.
                    GetEnumDescription(ogr2ogr.filetype.mapinfo), System.IO.Path.ChangeExtension(convertPathMapinfo + System.IO.Path.DirectorySeparatorChar + t1,
                    ".tab"), gisTemp + System.IO.Path.DirectorySeparatorChar + t1); 


             
                    
                    // The success message appears only after all five conversions have returned.
                    MessageBox.Show("生成基站成功");
                }

            }
            button19.Enabled = true;
        }

        private void 生成三维架空线路ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.cantuse == true)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {

                // CreatModelButton is disabled only when the feature can run, and it is re-enabled
                // after the save step below.
                CreatModelButton.Enabled = false;
                this.TablehasLonStart = Convert.ToInt32(textBox1.Text);
                this.LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
                this.LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                this.LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                this.NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;
                this.NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;
                this.NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;
                this.HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;
                this.HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;
                this.HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;
                this.NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;
                this.NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;
                this.HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex;
                this.HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex;
                this.NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
                this.NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
                this.HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
                this.HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
                this.modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;

                // The accumulators are form fields and are emptied so this run's KMZ holds only
                // this run's placemarks and files.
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

                // An empty shared path falls back to model/SUPreview2.dae under the startup
                // folder. The shared-model branch and the default textures added later both rely
                // on this path.
                if (this.ShareModePathtextBox2.Text == "")
                {
                    ShareModePathtextBox2.Text = System.IO.Path.Combine(Application.StartupPath, "model", "SUPreview2.dae");
                }

                // As in the sector handler, checked list positions are stored as text and stand
                // for grid column indexes.
                for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
                {

                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
                {

                    if (IconInnerTextColumns.GetItemChecked(i))
                    {
                        pointdescriptionarray.Add(i.ToString());
                    }
                }

                for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
                {

                    if (IconInnerImageColumns.GetItemChecked(i))
                    {
                        pointpicturearray.Add(i.ToString());
                    }
                }


                // The start row follows the same rule as the sector handler. Here only the
                // longitude cell is checked for null or blank.
                for (int i = this.LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[this.LongitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            // Rows whose cell in the chosen model column reads 未选定 get no
                            // placemark.
                            if (dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString() != "未选定")
                            {
                                //公用的
                                if (this.isShare3dModel == true)
                                {
                                    modelforldertemp =System.IO.Path.GetFileName(ShareModePathtextBox2.Text);                                
                                     
                                    //重复的项目不添加
                                    if (!modelist.Contains(ShareModePathtextBox2.Text) && ShareModePathtextBox2.Text.Trim() != "")
                                    {
                                        modelist.Add(ShareModePathtextBox2.Text);
                                    }
                                }
                                else //不公用的
                                {
                                    // Per-row mode builds ModelSourceFoldertextBox2 plus separator
                                    // plus the cell text, and adds that path once. It is then cut
                                    // to the bare file name for the placemark, because the zip
                                    // stores every file at its root.
                                    modelforldertemp = ModelSourceFoldertextBox2.Text + System.IO.Path.DirectorySeparatorChar + dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
                                    if (!modelist.Contains(modelforldertemp) && dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")
                                    {
                                        modelist.Add(modelforldertemp);
                                    }
                                    modelforldertemp = System.IO.Path.GetFileName(modelforldertemp);


                                }
                                
                                plackname = creatpointname(i);
                                // The heading is the cell text when a heading column is chosen and
                                // the cell is non-empty, otherwise "0". The text is passed on as
                                // it is, without parsing.
                                if (modelHeadingcomboBox2.Text != "未选定")
                                {
                                    if (dataGridView1[modelHeadingIndex, i].Value.ToString() != "")
                                    {
                                        modelHeadingText = dataGridView1[modelHeadingIndex, i].Value.ToString() ;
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


                            

                               

                                // The radio buttons are tested in a fixed order: rB_dmsStyle, then
                                // rb_dfmne, then rbDMSLikeDStyle, then raw cell text. The first
                                // checked one decides how the longitude and latitude are
                                // converted. Each branch passes a "lon,lat" pair, the placemark
                                // name plackname plus 模型, the model file name and the heading.
                                if (rB_dmsStyle.Checked)
                                {

                                    modellatlon = dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString());
                                    modelcollection =modelcollection+ km.creat3dplacemark(plackname + "模型", modelforldertemp, modellatlon, modelHeadingText);
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    modelcollection = modelcollection+ km.creat3dplacemark(plackname + "模型", modelforldertemp, PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    modelcollection = modelcollection+ km.creat3dplacemark(plackname + "模型", modelforldertemp, RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()), modelHeadingText);
                                }
                                else
                                {
                                    modelcollection = modelcollection+ km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString(), modelHeadingText);

                                }


                            }
                        }
                    }
                }

                saveFileDialog1.Filter = "KML文件|*.kml";
                if (saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    string desFile = saveFileDialog1.FileName;


                    
                    if (System.IO.Path.GetExtension(desFile) != ".kml")
                    {
                        desFile = desFile + ".kml";
                    }



                    // The name taken from the chosen file, closed with </name>, sits between the
                    // head text and the collected placemarks.
                    string kmlhead = km.modekmlhead + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)  + "</name>"+
                        this.modelcollection + km.modekmlend;
                    System.IO.File.WriteAllText(desFile, kmlhead, System.Text.Encoding.UTF8);
                    // The KML itself goes into modelist, so it is packed into the KMZ together
                    // with the model files it references.
                    modelist.Add(desFile);//生成的KML文本也应该添加到压缩文件中
                    // With chkboxModelDefault checked, texture0.png to texture4.png from the
                    // shared model's folder are added. This happens in both shared and per-row
                    // mode.
                    if (chkboxModelDefault.Checked)
                    {
                        modelist.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture0.png"));
                        modelist.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture1.png"));
                        modelist.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture2.png"));
                        modelist.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture3.png"));
                        modelist.Add(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(ShareModePathtextBox2.Text), "texture4.png"));
                    }
                    else
                    {
                    }
                    
                    // File names in the zip are encoded as UTF-8. AddFiles with "" places every
                    // file at the archive root, which matches the bare file names used in the
                    // placemarks. The archive is saved beside the KML with the .kmz extension, and
                    // the KML is then deleted, so only the KMZ remains.
                    Ionic.Zip.ZipFile objZip = new Ionic.Zip.ZipFile(System.Text.Encoding.UTF8);
                    List<string> list = modelist.OfType<string>().ToList<string>();
                    objZip.AddFiles(list, "");
                    objZip.Save(System.IO.Path.ChangeExtension(desFile, ".kmz"));
                    System.IO.File.Delete(desFile);
                    
                    // modelist is emptied, including the KML path added above, so the next run
                    // starts with no leftover files.
                    modelist.Clear();
                    list = modelist.OfType<string>().ToList<string>();
                    

                }
                CreatModelButton.Enabled = true;
            }
        }

        private void 读取ini脚本ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Loading a script is blocked while cantuse is set. readfromini receives this form and
            // the chosen file's path.
            if (this.cantuse == true)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                openFileDialog1.Filter = "ini文件|*.ini";
                if (this.openFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {

                    readfromini(this, this.openFileDialog1.FileName);
                }
            }
        }

        private void 保存ini脚本ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Saving a script has no cantuse check, so it is available in every state.
            saveFileDialog1.Filter = "INI配置文件|*.ini";
            if (this.saveFileDialog1.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string desFile = this.saveFileDialog1.FileName;
                // As with the KML export, a name whose extension is not exactly ".ini" gets ".ini"
                // appended.
                if (System.IO.Path.GetExtension(desFile) != ".ini")
                {
                    desFile = desFile + ".ini";
                }

                //此处检查是否存在指定的文件名
                if (System.IO.File.Exists(desFile))
                {
                    // An existing file is deleted first, so savetoini writes into a new file
                    // instead of adding to the old one's contents. Both branches end in the same
                    // savetoini call.
                    System.IO.File.Delete(desFile);
                    //创建目标文件并写入文本
                    savetoini(this, desFile);
                }
                else
                {
                    
                    savetoini(this, desFile);
                }
            }
            MessageBox.Show("保存设置完成");
        }
    }
}
