/*
 * Turns rows of dataGridView1 into KML LineString placemarks and either writes them to a .kml file
 * or returns them as a string. Each method first copies column choices and style settings from the
 * form's controls into shared Form1 fields. It then clears the shared lists and output strings and
 * loops over grid rows in the layouts chosen by the isSameColumn, isinsamexls and isSameRow flags.
 * Placemark text builds up in linecolcet and style blocks in linestyletxt, and both are reset at
 * the start of every call, so output from an earlier run is not carried over. Style blocks come
 * from cr.creatlinearraystyle, and the file form wraps them between kmlstartconname and closing
 * Document and kml tags.
 */
using System;
using System.IO;
using System.Windows.Forms;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Interactive export: builds segments for every layout whose flag is set, then asks for a
        /// path through saveFileDialog1 and writes the whole KML document there. The flags are
        /// tested independently, so more than one layout can add placemarks to the same file.
        /// </summary>
        public void createlinesegmentnew(string savefilename)
        {
            // Kept disabled while rows are processed and the dialog is open, and re-enabled at the
            // end of the method.
            button4.Enabled = false;
            // A non-numeric entry in textBox1 or textBox6 makes Convert.ToInt32 throw a
            // FormatException before anything is built.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // textBox6 holds a row number as the user sees it, and each loop subtracts one more.
            // The first grid index processed is therefore textBox6 minus two: 3 gives
            // LonLatStartRow 2 and a first i of 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // SelectedIndex is -1 when nothing is chosen, and the grid indexer then throws as soon
            // as a loop reads that column.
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
            // In per-row mode these four values are grid column indices whose cell text supplies
            // each row's line style values; they are not style values themselves.
            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
            LineHight = comboBoxLineHight.SelectedIndex;
            // LonLatColumn names the column holding a whole coordinate list per row, and
            // LineHightMode the column holding that row's altitude mode text. Both are read only
            // in the isinsamexls branch.
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            // These are Form1 fields shared by all three methods. Without clearing them, a second
            // export would repeat the previous column lists and segments.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;
           
            // The position of each checked item is stored as a string and later turned back into a
            // column index with Convert.ToInt32, as pointdescriptionarray is below. Item i of each
            // checked list box therefore stands for grid column i.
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

            string description;
            description = "";
            // When isreg is false, every placemark description starts with the advertisement text.
            // The same variable carries into all the layouts below.
            if (!isreg)
            {
                description += advertisement;
            }
            if (isSameColumn)
            {
                // Pairs row i with row i+1. With RowCount 10, i ends at 7, so the last end point
                // is row 8 and row 9 never becomes a segment end.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // Only row i's longitude is tested for null. The next row's cells are
                        // tested for blank text, so a blank next row drops the segment that would
                        // end there.
                        if ((dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                        {
                            // The name joins both rows' names with 到, the style is the shared
                            // #lineshare, and the altitude mode is LineModecomboBox1's text. Both
                            // vertices get the height from LineHightNumbericUpdown, e.g.
                            // 120.1,30.2,50 120.3,30.4,50.
                            kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" +LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }

                }
            }

            // Per-row mode: each non-blank LonLatColumn cell is copied verbatim as the coordinate
            // text of one placemark, and each such row also gets its own style block.
            if (isinsamexls)
            {

                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                        {
                            // Adds header:value in hr tags for each checked description column.
                            // Columns Name and Road give <hr>Name:A</hr><hr>Road:B</hr> after any
                            // advertisement.
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                description += "<hr>";
                                description += dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString();
                                description += "</hr>";
                            }
                            // The style id is linestyle plus the grid row index, so row 5 gets
                            // linestyle5 and its placemark points at #linestyle5. Ids stay
                            // distinct because each row is visited once.
                            linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), dataGridView1[NormalLineColor, i].Value.ToString(), dataGridView1[NormalLineScale, i].Value.ToString(), dataGridView1[HighlightLineColor, i].Value.ToString(), dataGridView1[HighlightLineScale, i].Value.ToString());
                            // Altitude mode comes from the row's own LineHightMode cell, not from
                            // the combo box used by the shared-style layouts.
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString()+conattiduemode+dataGridView1[LineHightMode,i].Value.ToString() + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }
                    // Resetting after every row, including skipped rows, keeps one row's column
                    // values out of the next row's description. It restores the same starting
                    // value set above.
                    description = isreg ? "" : advertisement;
                }
            }

                // Same-row mode: each row holds both ends, the start in
                // LongitudeColumn/LatitudeColumn and the end in
                // endLongitudeColumn/endLatitudeColumn. One row yields one two-point segment named
                // after that row.
                if (isSameRow)
                {

                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            // Only the start cells are tested for blank text; the end cells are
                            // read as they are.
                            if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                            {
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString()   + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString()  + lineplaceend;
                                linecolcet += kmldata;
                            }
                        }

                    }
                }
                // Both shared-style layouts reference #lineshare, so that block is built once from
                // the color buttons' BackColor and the width up-downs. It is assigned, not
                // appended, so when isinsamexls is also set the per-row style blocks gathered
                // above are replaced.
                if (isSameColumn || isSameRow)
                    {
                        linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                    }
                // Cancelling writes nothing, but the KML built above stays in linecolcet and
                // linestyletxt until the next call resets them.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    
                    string filename = saveFileDialog1.FileName;
                    // The extension test is case-sensitive: roads becomes roads.kml, roads.kml is
                    // kept, and roads.KML becomes roads.KML.kml.
                    if (Path.GetExtension(filename) != ".kml") filename += ".kml";
                    // The Document name comes from the dialog path before .kml is added, so saving
                    // as roads gives file roads.kml named roads. File.WriteAllText replaces any
                    // existing file.
                    File.WriteAllText(filename, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
                }
                // Runs whether or not the user saved. An exception thrown earlier skips this line
                // and leaves button4 disabled.
                button4.Enabled = true;
        }
        /// <summary>
        /// Same row processing as createlinesegmentnew, but with no dialog, file write or button4
        /// toggling. It returns only style blocks followed by placemarks, so the caller must add
        /// the KML header and closing tags.
        /// </summary>
        public string createlinesegmentnewreturn()
        {
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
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
           

            string description;
            description = "";
            if (!isreg)
            {
                description += advertisement;
            }
            if (isSameColumn)
            {
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if ((dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                        {
                            kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }

                }
            }

            if (isinsamexls)
            {

                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LonLatColumn, i].Value != null)
                        {
                            if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                            {
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    description += "<hr>";
                                    description += dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString();
                                    description += "</hr>";
                                }
                                linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), dataGridView1[NormalLineColor, i].Value.ToString(), dataGridView1[NormalLineScale, i].Value.ToString(), dataGridView1[HighlightLineColor, i].Value.ToString(), dataGridView1[HighlightLineScale, i].Value.ToString());
                                kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + dataGridView1[LineHightMode, i].Value.ToString() + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                                linecolcet += kmldata;
                            }
                        }
                        // Here description resets to advertisement after each row whatever isreg
                        // is. With isreg set, later per-row placemarks and the same-row placemarks
                        // that follow carry that text, while createlinesegmentnew clears it.
                        description = advertisement;
                    }
            }
            if (isSameRow)
            {

                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                        {
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }

                }
            }
            if (isSameColumn || isSameRow)
            {
                linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            }
                
            // Styles come before placemarks, the same order the file-writing methods use inside
            // the Document.
            return linestyletxt+linecolcet;
        }
        /// <summary>
        /// Older export that writes straight to savefilename without a dialog. It knows two
        /// layouts: consecutive rows when isSameColumn is set, and one segment per row otherwise.
        /// </summary>
        public void createlinesegment(string savefilename)
        {
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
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

            // LineHight, LonLatColumn and LineHightMode are not read from the form here, so those
            // shared fields keep whatever an earlier call stored.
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

            string description;
            description = "";
            if (!isreg)
            {
                description += advertisement;
            }
            if (isSameColumn)
            {
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if ((dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != ""))
                        {
                            kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }

                }
            }
            else
            {
                // Every case that is not same-column, including isinsamexls, is handled here as
                // start and end columns on one row.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if ((dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != ""))
                        {
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }

                }
            }
            // Set unconditionally because both layouts above reference #lineshare.
            linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());

                string filename = savefilename;

                // The name written next comes from the adjusted path: data becomes data.kml named
                // data, while data.txt becomes data.txt.kml named data.txt.
                if (Path.GetExtension(filename) != ".kml") filename += ".kml";
                File.WriteAllText(filename, kmlstartconname + Path.GetFileNameWithoutExtension(filename) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
        }
    }
}
