/*
 * Builds KML polygon output from the rows of dataGridView1, using form controls to pick which
 * columns hold coordinates, names, descriptions and style values. createpolygon first copies
 * combo-box indices and checked-list selections into form fields. It then runs up to three
 * independent modes (isSameColumn, isSameColumAndName, isinsamexls), which build placemark and
 * style text in the shared fields linecolcet and linestyletxt, and finally writes one .kml file.
 * createpolygonreturn repeats the setup and returns style plus placemark text without writing it
 * or wrapping it in a document. createbridge writes one small KML file per matched name, joining a
 * start point to the first point recorded under that name.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using 读取EXCEL;
using Microsoft.Win32;
using Excel = Microsoft.Office.Interop.Excel;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Management;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Takes only the target path as an argument; everything else comes from form controls and
        /// form fields, so the grid must be loaded and the column combo boxes set before the call.
        /// The three mode flags are tested in turn and are not exclusive. The first two modes
        /// append placemarks to linecolcet and assign linestyletxt outright. isinsamexls appends to
        /// linestyletxt but replaces linecolcet, so when it runs only its placemarks reach the
        /// file.
        /// </summary>
        public void createpolygon(string savepath)
        {
            // These fields and the description list are emptied before the registration check, so
            // even a blocked call leaves no output state from an earlier run.
            linestyletxt = null; kmldata = null; linecolcet = null;
            pointdescriptionarray.Clear();
            // When cantuse is true the method only shows the message and returns, without reading
            // any other control or writing a file.
            if (cantuse==true)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // Convert.ToInt32 throws FormatException on non-numeric text, so both text boxes
                // must hold whole numbers. textBox6 is one-based and is stored zero-based:
                // entering 3 gives LonLatStartRow 2.
                this.TablehasLonStart = Convert.ToInt32(textBox1.Text);
                this.LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
                // Each SelectedIndex is later used directly as a grid column index. A box with
                // nothing selected gives -1, which fails whenever that column is actually read.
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
                this.PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;
                this.PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;
                this.PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;
                this.PolygonNameColumn = comboBox1PolygonName.SelectedIndex;
                this.PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;
                this.PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;
                this.PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;
                // kindtag changes only when a grouping column is chosen; otherwise it keeps
                // whatever value an earlier call left in it.
                if (comboBox1kindtag.Text != "未选定")
                {
                    kindtag = comboBox1kindtag.SelectedIndex;
                }
                // Concatenation with += treats a null string as empty, so the first vertex line
                // starts the coordinate text with nothing before it.
                polygoncoordnates = null;
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
                sameicon = true;
                // Checked item positions are stored as strings. For pointdescriptionarray they are
                // turned back into column indices with Convert.ToInt32, so the list order must
                // match the grid's column order.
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
                // When not registered, the advertisement text leads the description passed to the
                // first placemark built below.
                string description = "";
                if (!isreg)
                {
                    description += advertisement;
                }
                // All accepted rows form a single polygon. Each row adds one "lon,lat,height"
                // line, and every vertex takes its height from LineHightNumbericUpdown rather than
                // from the grid.
                if (isSameColumn)
                {
                    // The loop starts one row before LonLatStartRow, which is already zero-based,
                    // so textBox6 = 3 starts at grid row 1. Only a null longitude cell skips a
                    // row; a cell holding an empty string still passes.
                    for (int m = this.LonLatStartRow - 1; m < dataGridView1.RowCount; m++)
                    {
                        if (dataGridView1[LongitudeColumn, m].Value != null)
                        {
                            // Every style value follows the same rule: when its combo box reads
                            // 未选定 the value comes from a button colour or numeric box, otherwise
                            // from the row's cell. Because these fields are overwritten on each
                            // row, the shared style built after the loop uses the values of the
                            // last accepted row.
                            if (comboBox6PolorFillColor.Text == "未选定")
                            {
                                PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                            }
                            else
                            {
                               
                                    if (dataGridView1[PolygonFillColor, aa].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 checked, the cell is treated as a level
                                        // number and mapped through getColorFromLevelNumber;
                                        // otherwise the cell text is used as the colour string
                                        // unchanged. An empty cell falls back to the fill button
                                        // colour.
                                        if (checkBox5.Checked == true)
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
                            if (comboBox5PolyonLineWidth.Text == "未选定")
                            {
                                PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                // Reading a chosen column calls ToString on the cell value, so a
                                // null cell in a selected style column throws
                                // NullReferenceException.
                                PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, m].Value.ToString();
                            }
                            if (comboBox3PolygonOutColor.Text == "未选定")
                            {
                                PolygonOuterLineColord = ToHexColor( outerlinecolorbutton21.BackColor);
                            }
                            else
                            {
                                PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, m].Value.ToString();
                            }
                            if (comboBox4PolygonAltitude.Text == "未选定")
                            {
                                PolygonAltituded = polygonHeightModecomboBox1.Text;
                            }
                            else
                            {
                                PolygonAltituded = dataGridView1[PolygonAltitude, m].Value.ToString();
                            }
                            // Unless rB_dmsStyle is checked, the cell text is copied into the
                            // vertex line unchanged; otherwise each value is passed through dmf2d
                            // first.
                            if (!this.rB_dmsStyle.Checked)
                            {
                                polygoncoordnates += dataGridView1[LongitudeColumn, m].Value.ToString() + "," + dataGridView1[LatitudeColumn, m].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }
                            else 
                            {
                                polygoncoordnates += dmf2d(dataGridView1[LongitudeColumn, m].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, m].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                            }

                        }
                    }
                    // One style with the id polygonstyleshare serves the whole polygon, and the
                    // placemark refers to it by that id.
                    linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                    //闭合线
                    if (!this.rB_dmsStyle.Checked)
                    {
                        // The coordinate of the starting row is appended again to close the ring,
                        // because a KML outer boundary must end on the same point it starts from.
                        // It is read from row LonLatStartRow - 1, the same row the loop began at.
                        kmldata = creatpolygonplacemark(creatpointname(1), description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                    }
                    else 
                    {
                        // When rB_dmsStyle is checked, the converter for the closing point follows
                        // the format radio buttons: PTKdmf2d for rb_dfmne, RTKdmf2d for
                        // rbDMSLikeDStyle, and dmf2d otherwise.
                        if (this.rb_dfmne.Checked == true)
                        {
                            kmldata = creatpolygonplacemark(creatpointname(1), description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + PTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                        }
                        else if (rbDMSLikeDStyle.Checked == true)
                        {
                            kmldata = creatpolygonplacemark(creatpointname(1), description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + RTKdmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                        }
                        else 
                        {
                            kmldata = creatpolygonplacemark(creatpointname(1), description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " " + dmf2d(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n");
                        }
                    } linecolcet += kmldata;
                    // Clearing description here means any later placemark built in this call no
                    // longer carries the advertisement text.
                    description = null;
                    kmldata = null;

                }
                // Rows are grouped by their value in grid column 0, and each run of consecutive
                // rows sharing that value becomes one placemark named after it. Grouping follows
                // runs, not distinct values: column 0 reading A, A, B, A yields three placemarks,
                // two of them named A.
                if (isSameColumAndName)
                {
                    // The first group name is taken from grid row 0, whatever LonLatStartRow is
                    // set to.
                    temp1 = dataGridView1[0, 0].Value.ToString();
                    temp2 = dataGridView1[1, 0].Value.ToString();
                    for (int m = this.LonLatStartRow - 1; m < dataGridView1.RowCount; m++)
                    {
                        
                        // Convert.ToString turns a null cell into an empty string, so null and
                        // empty longitude cells are both skipped.
                        if (Convert.ToString(dataGridView1[LongitudeColumn, m].Value) != "")
                        {
                            if (comboBox6PolorFillColor.Text == "未选定")
                            {
                                PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                            }
                            else
                            {
                                PolygonFillColord = dataGridView1[PolygonFillColor, m].Value.ToString();
                            }
                            if (comboBox5PolyonLineWidth.Text == "未选定")
                            {
                                PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString();
                            }
                            else
                            {
                                PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, m].Value.ToString();
                            }
                            if (comboBox3PolygonOutColor.Text == "未选定")
                            {
                                PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor);
                            }
                            else
                            {
                                PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, m].Value.ToString();
                            }
                            if (comboBox4PolygonAltitude.Text == "未选定")
                            {
                                PolygonAltituded = polygonHeightModecomboBox1.Text;
                            }
                            else
                            {
                                PolygonAltituded = dataGridView1[PolygonAltitude, m].Value.ToString();
                            }
                            if (!this.rB_dmsStyle.Checked)
                            {
                                // A row whose column 0 matches the current group name adds a
                                // vertex. A different value first emits the finished group as a
                                // placemark, then starts new coordinates with this row.
                                if (dataGridView1[0, m].Value.ToString() == temp1)
                                {
                                    polygoncoordnates += dataGridView1[LongitudeColumn, m].Value.ToString() + "," + dataGridView1[LatitudeColumn, m].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                                    p.Add(new PointF(Convert.ToSingle(dataGridView1[LongitudeColumn, m].Value.ToString()), Convert.ToSingle(dataGridView1[LongitudeColumn, m].Value.ToString())));
                                }
                                else
                                {
                                    // The style fields were already overwritten from row m above.
                                    // As a result, the placemark for the finished group takes its
                                    // altitude mode from the first row of the next group.
                                    kmldata = creatpolygonplacemark(temp1, description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                                    temp1 = dataGridView1[0, m].Value.ToString();
                                    linecolcet += kmldata;
                                    description = null;
                                    kmldata = null;
                                    // Setting the field to null before += resets it, so the new
                                    // group's coordinates begin with this row alone.
                                    polygoncoordnates = null;
                                    polygoncoordnates += dataGridView1[LongitudeColumn, m].Value.ToString() + "," + dataGridView1[LatitudeColumn, m].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                }
                            }
                            else 
                            {
                                if (dataGridView1[0, m].Value.ToString() == temp1)
                                {
                                    polygoncoordnates += dmf2d(dataGridView1[LongitudeColumn, m].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, m].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                                    p.Add(new PointF(Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, m].Value.ToString())), Convert.ToSingle(dmf2d(dataGridView1[LongitudeColumn, m].Value.ToString()))));
                                }
                                else
                                {
                                    kmldata = creatpolygonplacemark(temp1, description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                                    temp1 = dataGridView1[0, m].Value.ToString();
                                    linecolcet += kmldata;
                                    description = null;
                                    kmldata = null;
                                    polygoncoordnates = null;
                                    polygoncoordnates += dmf2d(dataGridView1[LongitudeColumn, m].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, m].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                                
                                }
                            
                            }
                        }
                    }
                    // After the loop, the last group is still pending and is emitted here. The
                    // single shared style built next replaces any style text from the isSameColumn
                    // branch and uses the colour and width of the last accepted row.
                    kmldata = creatpolygonplacemark(temp1, description, "polygonstyleshare", PolygonAltituded, polygoncoordnates + " \r\n");
                    linecolcet += kmldata;
                    kmldata = null;
                    linestyletxt = creatpolygonStyle("polygonstyleshare", PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                }
                // Here each row holds a complete coordinate string in LonLatColumn and becomes its
                // own placemark. Placemarks are wrapped in Folder elements, grouped by runs of
                // equal values in the kindtag column when a grouping column is chosen.
                if (isinsamexls)
                {
                    // description is cleared and then rebuilt for every row, so the advertisement
                    // prefix set earlier never reaches this branch's placemarks.
                    description = null;
                    kmldata = null;
                    bool kindofcolumns = false;

                    // linecolectbuilder gathers the placemarks of the folder in progress, and
                    // linefolder gathers finished folders. Both are cleared so that output from an
                    // earlier call is not repeated.
                    this.linecolectbuilder.Clear();
                    this.linefolder.Clear();
                    if (comboBox1kindtag.Text != "未选定")
                    {
                        kindofcolumns = true;
                        // The first folder name comes from grid row 0 of the kindtag column. With
                        // no grouping column, temp1 is empty and every placemark ends up in one
                        // folder with an empty name.
                        temp1 = dataGridView1[kindtag, 0].Value.ToString();
                        temp2 = dataGridView1[kindtag, 1].Value.ToString();
                    }
                    else
                    {
                        temp1 = "";
                    }
                    for (int m = this.LonLatStartRow - 1; m < dataGridView1.RowCount; m++)
                    {
                        if (dataGridView1[LonLatColumn, m].Value != null)
                        {
                            if (dataGridView1[LonLatColumn, m].Value.ToString().Trim() != "")
                            {
                                description = null;
                                // Builds one HTML table row per checked description column, with
                                // the header text in the first cell and this row's value in the
                                // second. With no columns checked, the result is an empty table
                                // element.
                                for (int i = 0; i < pointdescriptionarray.Count; i++)
                                {
                                    description += "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + "</td>"
                                        + "<td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), m].Value.ToString() + "</td></tr>";
                                    
                                }
                                description = "<table border=\"1\">" + description + "</table>";
                                if (comboBox6PolorFillColor.Text == "未选定")
                                {
                                    PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                                }
                                else
                                {
                                
                                    // An empty fill cell falls back to the button colour. With
                                    // checkBox7 checked, a non-empty cell goes through
                                    // getColorFromLevelNumber红玫红蓝白; otherwise it is used as is.
                                    if (dataGridView1[PolygonFillColor, m].Value.ToString().Trim() != "")
                                    {
                                        if (checkBox7.Checked == true)
                                        {
                                            PolygonFillColord = getColorFromLevelNumber红玫红蓝白(dataGridView1[PolygonFillColor, m].Value.ToString());
                                        }
                                        else
                                        {
                                            PolygonFillColord = dataGridView1[PolygonFillColor, m].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        PolygonFillColord = ToHexColor(pfillcolorbutton20.BackColor);
                                    }
                                }
                                if (comboBox5PolyonLineWidth.Text == "未选定")
                                {
                                    PolygonOuterLineWidthd = outerlinescalenumericUpDown6.Value.ToString();
                                }
                                else
                                {
                                    PolygonOuterLineWidthd = dataGridView1[PolygonOuterLineWidth, m].Value.ToString();
                                }
                                if (comboBox3PolygonOutColor.Text == "未选定")
                                {
                                    PolygonOuterLineColord = ToHexColor(outerlinecolorbutton21.BackColor);
                                }
                                else
                                {
                                    PolygonOuterLineColord = dataGridView1[PolygonOuterLineColor, m].Value.ToString();
                                }
                                if (comboBox4PolygonAltitude.Text == "未选定")
                                {
                                    PolygonAltituded = polygonHeightModecomboBox1.Text;
                                }
                                else
                                {
                                    PolygonAltituded = dataGridView1[PolygonAltitude, m].Value.ToString();
                                }
                                // Without checkBoxXmlStyle, each row gets its own style whose id
                                // is polygonstyle plus the row index; row 5 produces
                                // polygonstyle5, and its placemark points at that id.
                                if (!checkBoxXmlStyle.Checked)
                                {
                                    linestyleurl = "polygonstyle" + m.ToString();
                                    linestyletxt += creatpolygonStyle("polygonstyle" + m.ToString(), PolygonOuterLineColord, PolygonOuterLineWidthd, PolygonFillColord);
                                }
                                else
                                {
                                    // With checkBoxXmlStyle checked, both the style id and the
                                    // style XML come from grid cells. A fragment is appended only
                                    // when linestyletxt does not already contain its text, so rows
                                    // that share a style add it once; because the test is a
                                    // substring match, a fragment found inside earlier text is
                                    // skipped too.
                                    linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, m].Value.ToString();
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, m].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxPairStyle.SelectedIndex, m].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, m].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxNormalStyrl.SelectedIndex, m].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, m].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxHightligtStyle.SelectedIndex, m].Value.ToString();
                                    }
                                }
                                // The placemark name comes from creatpointname for row m, and the
                                // coordinates are the raw cell text of LonLatColumn.
                                kmldata = creatpolygonplacemark(creatpointname(m), description, linestyleurl, PolygonAltituded, dataGridView1[LonLatColumn, m].Value.ToString());
                                if (kindofcolumns)
                                {
                                
                                    // A change in the kindtag value closes the current folder
                                    // under the previous value's name and starts a new one with
                                    // this placemark. Kind values A, A, B give folder A with two
                                    // placemarks, then B with one, which is closed after the loop.
                                    if (dataGridView1[kindtag, m].Value.ToString() == temp1)
                                    {
                                        this.linecolectbuilder.Append(kmldata);
                                    }
                                    else
                                    {
                                        linefolder.Append("<Folder><name>");
                                        linefolder.Append(temp1);
                                        linefolder.Append("</name>");
                                        linefolder.Append(linecolectbuilder);
                                        linecolectbuilder.Clear();
                                        temp1 = dataGridView1[kindtag, m].Value.ToString();
                                        linefolder.Append("</Folder>");
                                        linecolectbuilder.Append(kmldata);
                                    }
                                }
                                else
                                {
                                    this.linecolectbuilder.Append(kmldata);
                                }

                            }
                        }
                    }
                    // The last folder is closed after the loop. This runs even when no row was
                    // accepted, in which case it produces one empty folder.
                    linefolder.Append("<Folder><name>");
                    linefolder.Append(temp1);
                    linefolder.Append("</name>");
                    linefolder.Append(linecolectbuilder);
                    linecolectbuilder.Clear();
                    linefolder.Append("</Folder>");

                    // This is an assignment rather than an append, so placemarks left in
                    // linecolcet by the two earlier modes are replaced.
                    linecolcet = linefolder.ToString();
                }
                // The extension check is case-sensitive, so report.KML becomes report.KML.kml.
                if (Path.GetExtension(savepath) != ".kml")
                {
                    savepath = savepath + ".kml";
                }
                // The document name between kmlstartconname and </name> comes from
                // saveFileDialog1.FileName rather than from savepath, so the dialog must still
                // hold the intended name. File.WriteAllText overwrites an existing file.
                File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + @"</Document></kml>");
            }
        }
        /// <summary>
        /// 创建多边形
        /// </summary>
        public string createpolygonreturn()
        {
            // Unlike createpolygon, this has no cantuse check, and it leaves kindtag and
            // polygoncoordnates untouched. The same control-to-field copying applies here,
            // including the requirement for numeric text in textBox1 and textBox6.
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
            this.PolygonAltitude = comboBox4PolygonAltitude.SelectedIndex;
            this.PolygonDescrtionColumn = comboBox1PolygonDes.SelectedIndex;
            this.PolygonFillColor = comboBox6PolorFillColor.SelectedIndex;
            this.PolygonNameColumn = comboBox1PolygonName.SelectedIndex;
            this.PolygonOuterCoordnateColumn = comboBox2PolygonOuter.SelectedIndex;
            this.PolygonOuterLineColor = comboBox3PolygonOutColor.SelectedIndex;
            this.PolygonOuterLineWidth = comboBox5PolyonLineWidth.SelectedIndex;
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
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
            // description starts with the advertisement when not registered. In the isinsamexls
            // branch below it is reset to that same prefix after each row.
            string description = "";
            if (!isreg)
            {
                description += advertisement;
            }
            // In this mode consecutive rows are joined pairwise into two-point LineString
            // placemarks named "A到B" from creatpointname. All of them reference the style id
            // lineshare, and their coordinates are copied without dmf2d conversion.
            if (isSameColumn)
            {
                // The loop stops before RowCount - 2, so with 10 grid rows m runs up to 7 and the
                // last pair is rows 7 and 8. A pair is skipped when the next row's longitude or
                // latitude is blank, while the current row is checked only for a null longitude.
                for (int m = LonLatStartRow - 1; m < dataGridView1.RowCount - 2; m++)
                {
                    if (dataGridView1[LongitudeColumn, m].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, m + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, m + 1].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(m) + "到" + creatpointname(m + 1) + condescriptiontxt + description + @"</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, m].Value.ToString() + "," + dataGridView1[LatitudeColumn, m].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + @" " + dataGridView1[LongitudeColumn, m + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, m + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;

                            linecolcet += kmldata;
                        }
                    }
                }
            }
            // Each row becomes its own polygon as in createpolygon, but every style value and the
            // altitude are read straight from grid columns with no 未选定 fallback.
            // PolygonOuterLineColor, PolygonOuterLineWidth, PolygonFillColor and PolygonAltitude
            // must therefore name valid columns.
            if (isinsamexls)
            {
                for (int m = LonLatStartRow - 1; m < dataGridView1.RowCount; m++)
                {
                    if (dataGridView1[LonLatColumn, m].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, m].Value.ToString().Trim() != "")
                        {
                            // Each checked column adds an <hr> entry of header:value onto the
                            // current description, which begins with the advertisement prefix when
                            // not registered.
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                description += @"<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":"
                                    + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), m].Value.ToString() + "</hr>";
                            }
                            // Each row gets a style whose id is polygonstyle plus the row index,
                            // for example polygonstyle4 for row 4, and its placemark references
                            // the same id.
                            linestyletxt += creatpolygonStyle(@"polygonstyle" + m.ToString(), dataGridView1[PolygonOuterLineColor, m].Value.ToString(),
                                dataGridView1[PolygonOuterLineWidth, m].Value.ToString(), dataGridView1[PolygonFillColor, m].Value.ToString());
                            kmldata += creatpolygonplacemark(creatpointname(m), description, @"polygonstyle" + m.ToString(),
                                dataGridView1[PolygonAltitude, m].Value.ToString(), dataGridView1[LonLatColumn, m].Value.ToString());
                            // Resets description so the next row starts again from the
                            // advertisement or from empty text, instead of inheriting this row's
                            // entries.
                            description = isreg ? "" : advertisement;

                        }
                    }
                }
            }
            // Returns style text followed by placemark text, with no document header or closing
            // tags, so the caller must wrap the result into a full KML document.
            return linestyletxt  + kmldata;
        }
        /// <summary>
        /// 创建连接线
        /// </summary>
        public void createbridge(string targetdirectory)
        {
            // startlon and startlat are read by the loop position i, while firstlon and firstlat
            // are read by the index found in firstxlsname. Each of these lists must therefore stay
            // in step with its own name list.
            for (int i = 0; i < xlsnametag.Count; i++)
            {
                // index is a form field, so it still holds the last lookup result after the loop.
                // A name with no match (IndexOf returns -1) writes no file.
                index = firstxlsname.IndexOf(xlsnametag[i].ToString().Trim());
                if (index != -1)
                {
                    // The coordinate text is two points, the start point and then the matched
                    // first point, both at altitude 0, placed between cr.pointandlinehead and
                    // cr.pointandlineend.
                    string bridgecoordinate = cr.pointandlinehead + cr.creatsimpleline("", "", "", startlon[i].ToString() + "," + startlat[i].ToString() + ",0 " +
                        firstlon[index].ToString() + "," + firstlat[index].ToString() + ",0")
                        + cr.pointandlineend;
                    // Files are named by loop position, so entry 3 writes bridage3.kml even when
                    // earlier entries had no match. An existing file with that name in
                    // targetdirectory is overwritten.
                    File.WriteAllText(Path.Combine(targetdirectory, "bridage" + i.ToString() + ".kml"), bridgecoordinate);
                }
            }
        }
    }
}
