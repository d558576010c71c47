/*
 * Builds KML line files from the coordinate rows of dataGridView1, taking all settings from the
 * form's controls. Both button5_Click overloads read the start row and coordinate columns and
 * reset the shared kmldata and linestyletxt fields. They then join each usable row into a
 * "lon,lat,height" line, get a style named ABC from cr.creatlinearraystyle, and wrap one placemark
 * between the kmlstartconname, conplacemarkname and related fragment fields before writing the
 * file. The three-argument overload writes to a given path with one fixed height, while the
 * two-argument one adds a description table, can read heights from a grid column and asks for the
 * path with saveFileDialog1. createThreedLine repeats the row pass three times to write three
 * styled lines into one document.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using Microsoft.Office.Interop.Excel;
using DataTable = System.Data.DataTable;
using DataRow = System.Data.DataRow;
namespace EXCEL转KML高级模式通用版本改版
{
    /// <summary>
    /// Description of Form1.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// Writes the route to savefile without showing a dialog. Every point gets the height from
        /// LineHightNumbericUpdown, and the description holds no attribute table. When cantuse is
        /// set, only a message is shown and nothing is written.
        /// </summary>
        public void button5_Click(object sender, EventArgs e,string savefile)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // The button is disabled while the file is built and is re-enabled only at the end
                // of this branch.
                button5.Enabled = false;
                TablehasLonStart = Convert.ToInt32(textBox1.Text);                //Excel 数据开始行
                // The box holds a row number counted from one. One is taken off here and one more
                // where the loops start, so "3" gives LonLatStartRow 2 and the first grid row read
                // is index 1. Convert.ToInt32 throws FormatException on non-numeric text.
                LonLatStartRow = Convert.ToInt32(textBox6.Text)-1;                           //经纬度开始行
                // SelectedIndex is used directly as a grid column index. A value of -1 (nothing
                // selected) would make the cell lookups below throw ArgumentOutOfRangeException.
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;         //经度列
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;           //纬度列
                NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;         //普通图标风格序号
                NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;           //普通标记大小
                NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;           //普通标记图片列
                HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;   //高亮标记图标颜色
                HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;   //高亮标记图标大小
                HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;     //高亮标记图标链接
                NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;         //标记文字大小列
                NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;       //标记文字颜色列
                HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex; //标记文字高亮大小列
                HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex; //标记文字高亮颜色列
                NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
                NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
                HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
                HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
                // The three lists are cleared before refilling so indexes from an earlier run do
                // not pile up. Each checked item's position is added as a decimal string; for
                // example, checking items 0 and 2 gives "0" and "2".
                this.pointnamearray.Clear();
                this.pointdescriptionarray.Clear();
                this.pointpicturearray.Clear();
                for (int columcet = 0; columcet < this.IconNameColumns.Items.Count; columcet++)
                {
                    if (IconNameColumns.GetItemChecked(columcet))
                    {
                        this.pointnamearray.Add(columcet.ToString());
                    }
                }
                for (int columcet = 0; columcet < this.IconInnerTextColumns.Items.Count; columcet++)
                {
                    if (IconInnerTextColumns.GetItemChecked(columcet))
                    {
                        this.pointdescriptionarray.Add(columcet.ToString());
                    }
                }
                for (int columcet = 0; columcet < this.IconInnerImageColumns.Items.Count; columcet++)
                {
                    if (IconInnerImageColumns.GetItemChecked(columcet))
                    {
                        this.pointpicturearray.Add(columcet.ToString());
                    }
                }
                // These form fields are rebuilt from empty on every run, so text from a previous
                // export is not carried into this one.
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
              string     linedata = "";
                string       description = "";
                // When isreg is false, advertisement is placed before the route sentence in the
                // description.
                if (isreg == false)
                {
                    description += advertisement;
                }
                // The sentence names the route from the point at grid row LonLatStartRow - 1 to
                // the one at RowCount - 3, both built by creatpointname.
                description += "这是" + creatpointname(LonLatStartRow - 1)+ "到" + creatpointname(dataGridView1.RowCount - 3) + "的线路";
               
                
                // Walks from the first data row up to RowCount - 2, leaving out the final grid
                // row. For example, with LonLatStartRow 2 and RowCount 10, rows 1 to 8 are read.
                for (int z = LonLatStartRow - 1; z < dataGridView1.RowCount - 1; z++)
                {

                    // Rows whose longitude or latitude is blank after trimming are skipped, so
                    // gaps add no point. A cell whose Value is null makes ToString throw
                    // NullReferenceException.
                    if (dataGridView1[LongitudeColumn, z].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, z].Value.ToString().Trim() != "")
                    {
                        // The checked radio button picks which converter gets both coordinates.
                        // Each row becomes "longitude,latitude,height" followed by CRLF, the order
                        // KML coordinates use.
                        if (rB_dmsStyle.Checked)
                        {
                            linedata = linedata + dmf2d(dataGridView1[LongitudeColumn, z].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, z].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }
                        else if (rb_dfmne.Checked)
                        {
                            linedata = linedata + PTKdmf2d(dataGridView1[LongitudeColumn, z].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, z].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }
                        else if (rbDMSLikeDStyle.Checked)
                        {
                            linedata = linedata + RTKdmf2d(dataGridView1[LongitudeColumn, z].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, z].Value.ToString()) + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }
                        else
                        {
                            // With none of the three formats checked, the cell text is copied
                            // untrimmed and unconverted.
                            linedata = linedata + dataGridView1[LongitudeColumn, z].Value.ToString() + "," + dataGridView1[LatitudeColumn, z].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";
                        }
                    }
                    

                }
                // Builds the style with id "ABC" from the two line color buttons and the two width
                // boxes. The placemark below refers to it as "#ABC", so both strings must stay the
                // same.
                linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                saveFileDialog1.Filter = "KML文件|*.kml";
                // The placemark uses the same start-to-end title as the description, followed by
                // textBox2's text, the altitude mode shown in LineModecomboBox1 and the collected
                // coordinates, placed between the fragment fields.
                kmldata = conplacemarkname + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + condescriptiontxt + description + textBox2.Text + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + linedata + lineplaceend;
                string savefiled = savefile;
                // The comparison is exact, so "route" becomes "route.kml" and "route.txt" becomes
                // "route.txt.kml".
                if (Path.GetExtension(savefiled) != ".kml")
                {
                    savefiled += ".kml";
                }
                // The document name inside the file is the saved file name without its extension,
                // and the style text is written before the placemark.
                File.WriteAllText(savefiled, kmlstartconname +Path.GetFileNameWithoutExtension( savefiled) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
                button5.Enabled = true;
            }
           
        }
        /// <summary>
        /// This interactive version also reads the height column, builds an HTML table from the
        /// checked description columns and lets the user choose the output file.
        /// </summary>
        public void button5_Click(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                
            }
            else
            {
                button5.Enabled = false;
                TablehasLonStart = Convert.ToInt32(textBox1.Text);                //Excel 数据开始行
                LonLatStartRow = Convert.ToInt32(textBox6.Text)-1;                           //经纬度开始行
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;         //经度列
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;           //纬度列
                NormalIconColor = NormalIconColorcomboBox7.SelectedIndex;         //普通图标风格序号
                NormalIconScal = NormalIconScalcomboBox6.SelectedIndex;           //普通标记大小
                NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex;           //普通标记图片列
                HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex;   //高亮标记图标颜色
                HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex;   //高亮标记图标大小
                HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex;     //高亮标记图标链接
                NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;         //标记文字大小列
                NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex;       //标记文字颜色列
                HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex; //标记文字高亮大小列
                HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex; //标记文字高亮颜色列
                NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
                NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
                HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
                HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
                // LineHight is a column index that is read per row only when comboBoxLineHight is
                // not on its "未选定" entry.
                LineHight = comboBoxLineHight.SelectedIndex;
                this.pointnamearray.Clear();
                this.pointdescriptionarray.Clear();
                this.pointpicturearray.Clear();
                for (int columcet = 0; columcet < this.IconNameColumns.Items.Count; columcet++)
                {
                    if (IconNameColumns.GetItemChecked(columcet))
                    {
                        this.pointnamearray.Add(columcet.ToString());
                    }
                }
                for (int columcet = 0; columcet < this.IconInnerTextColumns.Items.Count; columcet++)
                {
                    if (IconInnerTextColumns.GetItemChecked(columcet))
                    {
                        this.pointdescriptionarray.Add(columcet.ToString());
                    }
                }
                for (int columcet = 0; columcet < this.IconInnerImageColumns.Items.Count; columcet++)
                {
                    if (IconInnerImageColumns.GetItemChecked(columcet))
                    {
                        this.pointpicturearray.Add(columcet.ToString());
                    }
                }
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
                string linedata = "";
                string description = "";
                if (isreg == false)
                {
                    description += advertisement;
                }
                description += "这是" + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + "的线路";

                // Each checked description column adds one row pairing its header text with that
                // column's value in the first data row, so the table describes the route by its
                // starting point. The indexes stored as strings above are parsed back with
                // Convert.ToInt32.
                for (int columcet = 0; columcet < this.pointdescriptionarray.Count; columcet++)
                {
                    description = description + "<tr><td>" + this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[columcet])].HeaderCell.Value.ToString() + "</td><td>" + this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[columcet]), LonLatStartRow - 1].Value.ToString() + "</td></tr>";
                    
                }

                // The table also encloses the advertisement and the route sentence, which were
                // added before the rows.
                description = "<table border=\"1\">" + description + "</table>";
                
                for (int z = LonLatStartRow - 1; z < dataGridView1.RowCount - 1; z++)
                {
                    if(dataGridView1[LongitudeColumn, z].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, z].Value.ToString().Trim() != "")
                    {
                        // The choice is made again for every row. "未选定" gives all points the
                        // single numeric value; anything else copies each row's own height cell as
                        // text, with no checks.
                        if (comboBoxLineHight.Text == "未选定")
                        {
                            LineHightd = LineHightNumbericUpdown.Value.ToString();
                        }
                        else
                        {
                            LineHightd = dataGridView1[LineHight, z].Value.ToString();
                        }

                        if (rB_dmsStyle.Checked)
                        {
                            linedata = linedata+ dmf2d(dataGridView1[LongitudeColumn, z].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, z].Value.ToString()) + "," + LineHightd + "\r\n";
                        }
                        else if (rb_dfmne.Checked)
                        {
                            linedata = linedata+PTKdmf2d(dataGridView1[LongitudeColumn, z].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, z].Value.ToString()) + "," + LineHightd + "\r\n";
                        }
                        else if (rbDMSLikeDStyle.Checked)
                        {
                            linedata = linedata+ RTKdmf2d(dataGridView1[LongitudeColumn, z].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, z].Value.ToString()) + "," + LineHightd + "\r\n";
                        }
                        else
                        {
                            linedata =linedata+ dataGridView1[LongitudeColumn, z].Value.ToString() + "," + dataGridView1[LatitudeColumn, z].Value.ToString() + "," + LineHightd + "\r\n";
                        }
                    }

                }
                linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                saveFileDialog1.Filter = "KML文件|*.kml";
                // The KML is built and written only when the dialog returns OK. Cancelling skips
                // the write, but the button is still re-enabled.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    kmldata = conplacemarkname + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(dataGridView1.RowCount - 3) + condescriptiontxt + description + textBox2.Text + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + linedata + lineplaceend;
                    string savefile = saveFileDialog1.FileName;
                    if(Path.GetExtension(savefile) != ".kml")
                    { savefile += ".kml"; }
                    // The name tag is taken from the dialog's FileName rather than savefile, so it
                    // keeps the name the user typed even when ".kml" was added to the path.
                    File.WriteAllText(savefile,kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
                }
                button5.Enabled = true;
            }
            MessageBox.Show("已经生成");
           
        }

        /// <summary>
        /// 三相架空线路：三条线经过各行，各在自己的高度和颜色
        /// </summary>
        public void createThreedLine(System.Drawing.Color firstcolor, System.Drawing.Color secondcolor, System.Drawing.Color thirdcolor, string linedescription)
        {
            // Reads the start row and coordinate columns itself, so it does not depend on an
            // earlier button5 click. The same start offset applies: text "3" starts at grid row 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            // Index k pairs linecolors[k] with lineheights[k], and the loop below builds one style
            // and one placemark for each pair.
            System.Drawing.Color[] linecolors = { firstcolor, secondcolor, thirdcolor };
            decimal[] lineheights = { line1HeightnumericUpDown16.Value, line2HeightnumericUpDown17.Value, line3HeightnumericUpDown18.Value };
            string threestyle = "";
            string threeline = "";
            for (int k = 0; k < 3; k++)
            {
                string linedata = "";
                // Each pass rereads every row, so the three phase lines share the same points and
                // differ only in height and color.
                for (int z = LonLatStartRow - 1; z < dataGridView1.RowCount - 1; z++)
                {
                    // Here the trimmed text is what goes to the converters and into the
                    // coordinates.
                    string lon = dataGridView1[LongitudeColumn, z].Value.ToString().Trim();
                    string lat = dataGridView1[LatitudeColumn, z].Value.ToString().Trim();
                    if (lon != "" && lat != "")
                    {
                        if (rB_dmsStyle.Checked) { lon = dmf2d(lon); lat = dmf2d(lat); }
                        else if (rb_dfmne.Checked) { lon = PTKdmf2d(lon); lat = PTKdmf2d(lat); }
                        else if (rbDMSLikeDStyle.Checked) { lon = RTKdmf2d(lon); lat = RTKdmf2d(lat); }
                        linedata = linedata + lon + "," + lat + "," + lineheights[k].ToString() + "\r\n";
                    }
                }
                // Style ids come out as "line1" to "line3". The same color is passed for normal
                // and highlight, and all three lines share the two width boxes.
                threestyle += cr.creatlinearraystyle("line" + (k + 1), ToHexColor(linecolors[k]), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(linecolors[k]), HighlighLineScalnumericUpDown8.Value.ToString());
                // Placemarks are named "第1相线" to "第3相线" and all use linedescription. The altitude
                // mode is fixed to relativeToGround, so each lineheights value counts as height
                // above ground.
                threeline += conplacemarkname + "第" + (k + 1) + "相线" + condescriptiontxt + linedescription + "</description><styleUrl>#line" + (k + 1) + "</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>relativeToGround" + linemodend + linedata + lineplaceend;
            }
            saveFileDialog1.Filter = "KML文件|*.kml";
            // The chosen path is written as is, with no ".kml" added, and the message appears only
            // after the file has been written.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                File.WriteAllText(saveFileDialog1.FileName, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + threestyle + threeline + "</Document></kml>");
                MessageBox.Show("已经生成");
            }
        }
    }
}
