/*
 * Builds KML line placemarks from the rows of dataGridView1 and either writes them into a .kml
 * file or returns them as text. Each method first copies control selections (grid column indices,
 * start row) into form fields and gathers the indices of checked items from three checked list
 * boxes. It then walks the grid in whichever modes the form flags select: consecutive rows joined
 * as segments, one start and end pair per row, or a ready coordinate string per row with its own
 * style. Placemarks accumulate in linecolcet and styles in linestyletxt. These fields are shared
 * by all three methods and reset at the start of each call, so calls must not interleave. The
 * shared style is built after the loops, and the writers wrap both strings between the document
 * header and closing tags.
 */
using System;
using System.Windows.Forms;
using System.IO;

using 读取EXCEL;
using Microsoft.Office.Interop.Excel;

namespace EXCEL转KML高级模式通用版本改版
{ 
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds the placemarks for every mode whose flag is set and adds the shared style when a
        /// shared-style mode ran. It then asks for a path through saveFileDialog1 and writes the
        /// document only if the dialog returns OK; button4 stays disabled while this runs.
        /// </summary>
        public void createlinesegmentnew(string savefilename)
        {
button4.Enabled = false;
        // Convert.ToInt32 throws FormatException on text that is not an integer, so both boxes
        // must hold whole numbers before the call.
        TablehasLonStart= Convert.ToInt32( textBox1.Text);//横向
        // The box holds a one-based row number and the loops subtract one more, so the first row
        // read is the box value minus two. Entering 3 starts at grid row index 1; entering 1 gives
        // index -1, which the grid indexer rejects.
        LonLatStartRow = Convert.ToInt32( textBox6.Text) - 1;
        // SelectedIndex is used directly as a grid column index, so item n of each column combo
        // box must match grid column n; with nothing selected it is -1.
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
       

        // In the per-row-style mode these four indices name grid columns whose cells give each
        // row's colors and widths. In the shared-style modes the values come from the color
        // buttons and up-downs instead.
        NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;
        NormalLineScale = NormalLineScalecomboBox12.SelectedIndex;
       HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;
       HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex;
       LineHight = comboBoxLineHight.SelectedIndex;

        // Only the per-row-style mode reads these two: one column holding a full coordinate string
        // and one holding each row's altitude mode.
        LonLatColumn=comboBox1LonLatarray.SelectedIndex;
        LineHightMode = comboBox1LineMode.SelectedIndex;
       


        // The lists keep entries from earlier calls, so they are emptied before being refilled
        // from the current check states.
        pointnamearray.Clear();
        pointdescriptionarray.Clear();
        pointpicturearray.Clear();

        // These accumulators are fields shared with the other two methods; clearing them keeps
        // placemarks and styles from a previous export out of this one.
        kmldata = "";
        linecolcet="";
         linestyletxt =""; 
        sameicon = true;
        string description;
        // Each checked item's index is stored as a string; unchecked items add nothing, so a list
        // can end up empty.
        for (int i = 0; i < IconNameColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconNameColumns.GetItemChecked(i))//如果被选中的话
            {

                pointnamearray.Add(i.ToString());//获取选中的列数
            }
        }

        // These indices are later converted back into grid column numbers for the description,
        // which assumes item i of the list is grid column i. Only the per-row-style mode reads
        // them; the two shared-style modes give every placemark the same description.
        for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconInnerTextColumns.GetItemChecked(i))//如果被选中的话
            {

                pointdescriptionarray.Add(i.ToString());//获取选中的列数
            }
        }

        for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconInnerImageColumns.GetItemChecked(i))//如果被选中的话
            {

                pointpicturearray.Add(i.ToString());//获取选中的列数
            }
        }

         description = "";

         // When isreg is false, the advertisement text starts the description carried by the
         // shared-style placemarks.
         if (isreg == false)
         {
             description = description + advertisement;
         }
        // Segment mode: each pair of consecutive rows becomes one line running from row p1 to row
        // p1 + 1.
        if (isSameColumn)
        {
         
              // The bound ends p1 at RowCount - 3, so p1 + 1 stays inside the grid and the last
              // grid row is never read. With RowCount 5 and a start index of 0, the pairs are
              // (0,1), (1,2) and (2,3).
              for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount-2; p1++)
        {
            // The null test covers only the start row's longitude, while the blank test below
            // covers the end row's longitude and latitude.
            if (dataGridView1[LongitudeColumn, p1 ].Value != null)
            {

                if ((dataGridView1[LongitudeColumn, p1 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, p1 + 1].Value.ToString().Trim() != ""))
                   {
                    // The name joins the two rows' point names with 到. The coordinates are two
                    // space-separated lon,lat,height tuples sharing the up-down's height, e.g.
                    // 116.3,39.9,50 116.4,39.95,50. The altitude mode is the combo box text, the
                    // same for every line.
                    kmldata = conplacemarkname + creatpointname(p1) + "到" + creatpointname(p1 + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, p1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1 ].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, p1 + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1 + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend ;
                   
                    // Each placemark is appended, so the output keeps grid row order.
                    linecolcet += kmldata;
                  
              
                }

            }
        


            
        } //按列生成


        }


        // Per-row mode for sheets whose coordinate column already holds the whole coordinate list:
        // each filled row becomes one placemark with its own style.
        if (isinsamexls)
         {
             for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount; p1++)
             {
                 if (dataGridView1[LonLatColumn,p1].Value != null)
                 {
                     if (dataGridView1[LonLatColumn, p1].Value.ToString().Trim() != "")
                     {
                         for (int i = 0; i < pointdescriptionarray.Count; i++)
                         {
                             // Every checked description column adds a header:value pair from this
                             // row, so the description grows within the row and has to be reset
                             // after it.
                             description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), p1].Value.ToString() + "</hr>";
                         }


                         // The style id includes the row index, e.g. linestyle7 for row 7, so each
                         // placemark's styleUrl below points at its own style. Colors and widths
                         // are copied as text from the row's cells.
                         linestyletxt += cr.creatlinearraystyle("linestyle" + p1.ToString(), dataGridView1[NormalLineColor, p1].Value.ToString(), dataGridView1[NormalLineScale, p1].Value.ToString(), dataGridView1[HighlightLineColor, p1].Value.ToString(), dataGridView1[HighlightLineScale, p1].Value.ToString());
                         // The altitude mode comes from the row's own cell, and the coordinate
                         // cell's text is placed unchanged between the markup fragments.
                         kmldata = conplacemarkname +creatpointname(p1) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + p1.ToString() + conattiduemode + dataGridView1[LineHightMode, p1].Value.ToString() + linemodend + dataGridView1[LonLatColumn, p1].Value.ToString() + lineplaceend;
                         linecolcet += kmldata;
                     }
                 }

                 // Runs for every row, blank or not, so each row's description starts again from
                 // an empty string.
                 description = "";
             }
        }


             // Row mode: each row carries both ends of its line, the start in
             // LongitudeColumn/LatitudeColumn and the end in endLongitudeColumn/endLatitudeColumn.
             if (isSameRow)// 按行
             {
                 // Unlike segment mode, this reaches the last grid row, since no following row is
                 // read.
                 for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount; p1++)
                 {
                     if (dataGridView1[LongitudeColumn, p1].Value != null)
                     {

                         // Only the start point's cells are checked for blanks; the end cells are
                         // read as they are.
                         if ((dataGridView1[LongitudeColumn, p1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, p1].Value.ToString().Trim() != ""))
                         {
                             kmldata = conplacemarkname +
                                 
                                 creatpointname(p1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, p1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1].Value.ToString() + "," +LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, p1].Value.ToString() + "," + dataGridView1[endLatitudeColumn, p1].Value.ToString() + "," +LineHightNumbericUpdown.Value.ToString() + lineplaceend;

                             linecolcet += kmldata;
              
                         }

                     }
                 }  
             }

            

        // The lineshare style is built only when a mode whose placemarks reference #lineshare ran.
        if (isSameColumn || isSameRow)
        {
            // Colors come from the two color buttons' back colors through ToHexColor, and widths
            // come from the two up-downs.
            linestyletxt= cr.creatlinearraystyle("lineshare", (ToHexColor(NormalLineColorButton8.BackColor)).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
        }
       
        // Cancelling skips the write but still re-enables button4 below.
        if (saveFileDialog1.ShowDialog() == DialogResult.OK)
        {
            string fileName = saveFileDialog1.FileName;

            // The comparison is case-sensitive, so report.kml is kept unchanged, while report and
            // report.KML both get .kml appended.
            if (Path.GetExtension(fileName) != ".kml")
            {
                fileName += ".kml";
            }
            // The document name is the chosen file name without its extension, and styles come
            // before placemarks. Encoding.UTF8 writes a byte order mark at the start of the file.
            File.WriteAllText(fileName, kmlstartconname
              + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>",System.Text.Encoding.UTF8);
        }

        button4.Enabled = true;
    }


        //线链接
        public string createlinesegmentnewreturn()
       {
           // Same collection and modes as createlinesegmentnew, but with no dialog, file write or
           // button4 change. The caller receives styles followed by placemarks, without the
           // document header or closing tags.
           TablehasLonStart= Convert.ToInt32( textBox1.Text);//横向
       LonLatStartRow = Convert.ToInt32( textBox6.Text) - 1;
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
        linecolcet="";
         linestyletxt =""; 
        sameicon = true;
        string description;
        for (int i = 0; i < IconNameColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconNameColumns.GetItemChecked(i))//如果被选中的话
            {

                pointnamearray.Add(i.ToString());//获取选中的列数
            }
        }

        for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconInnerTextColumns.GetItemChecked(i))//如果被选中的话
            {

                pointdescriptionarray.Add(i.ToString());//获取选中的列数
            }
        }

        for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconInnerImageColumns.GetItemChecked(i))//如果被选中的话
            {

                pointpicturearray.Add(i.ToString());//获取选中的列数
            }
        }

         description = "";

         if (isreg == false)
         {
             description = description + advertisement;
         }
        if (isSameColumn)
        {
         
              for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount-2; p1++)
        {
            if (dataGridView1[LongitudeColumn, p1 ].Value != null)
            {

               
               
                if ((dataGridView1[LongitudeColumn, p1 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, p1 + 1].Value.ToString().Trim() != ""))
                   {
                  
                    kmldata = conplacemarkname + creatpointname(p1) + "到" + creatpointname(p1 + 1) + condescriptiontxt + description 
                        + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" 
                        + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, p1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1 ].Value.ToString() + "," 
                        + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, p1 + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1 + 1].Value.ToString() + "," 
                        + LineHightNumbericUpdown.Value.ToString() + lineplaceend ;
                   
                    linecolcet += kmldata;
                  
              
                }

            }
        


            
        } //按列生成


        }



        if (isinsamexls)
         {
             for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount; p1++)
             {
                 if (dataGridView1[LonLatColumn,p1].Value != null)
                 {
                     if (dataGridView1[LonLatColumn, p1].Value.ToString().Trim() != "")
                     {
                         for (int i = 0; i < pointdescriptionarray.Count; i++)
                         {
                             description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), p1].Value.ToString() + "</hr>";
                         }


                         linestyletxt += cr.creatlinearraystyle("linestyle" + p1.ToString(), dataGridView1[NormalLineColor, p1].Value.ToString(), dataGridView1[NormalLineScale, p1].Value.ToString(), dataGridView1[HighlightLineColor, p1].Value.ToString(), dataGridView1[HighlightLineScale, p1].Value.ToString());
                         kmldata = conplacemarkname + creatpointname(p1) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + p1.ToString() + conattiduemode + dataGridView1[LineHightMode, p1].Value.ToString() + linemodend + dataGridView1[LonLatColumn, p1].Value.ToString() + lineplaceend;
                         linecolcet += kmldata;
                     }
                 }

                 // Here each following row's description starts from the advertisement text,
                 // whatever the value of isreg.
                 description = advertisement;
             }
        }

             if (isSameRow)// 按行
             {
                 for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount; p1++)
                 {
                     if (dataGridView1[LongitudeColumn, p1].Value != null)
                     {

                         if ((dataGridView1[LongitudeColumn, p1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, p1].Value.ToString().Trim() != ""))
                         {
                             
                             kmldata = conplacemarkname + creatpointname(p1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, p1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, p1].Value.ToString() + "," + dataGridView1[endLatitudeColumn, p1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend ;

                             linecolcet += kmldata;
              
                         }

                     }

                 }  
             }



        if (isSameColumn || isSameRow)
        {
            linestyletxt= cr.creatlinearraystyle("lineshare", (ToHexColor(NormalLineColorButton8.BackColor)).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
        }
        // Returns styles then placemarks; the shared fields still hold both strings after the
        // call.
        return linestyletxt + linecolcet;



        }
         /// <summary>
         /// Takes the output path from savefilename and runs exactly one of two modes: segment mode
         /// when isSameColumn is set, otherwise row mode. It does not read LineHight, LonLatColumn
         /// or LineHightMode.
         /// </summary>
         public void createlinesegment(string savefilename)
       {
           TablehasLonStart= Convert.ToInt32( textBox1.Text);//横向
        LonLatStartRow = Convert.ToInt32( textBox6.Text) - 1;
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



        pointnamearray.Clear();
        pointdescriptionarray.Clear();
        pointpicturearray.Clear();

        kmldata = "";
        linecolcet="";
         linestyletxt =""; 
        sameicon = true;
        string description;
        for (int i = 0; i < IconNameColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconNameColumns.GetItemChecked(i))//如果被选中的话
            {

                pointnamearray.Add(i.ToString());//获取选中的列数
            }
        }

        for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconInnerTextColumns.GetItemChecked(i))//如果被选中的话
            {

                pointdescriptionarray.Add(i.ToString());//获取选中的列数
            }
        }

        for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)//如果复选框有选中的
        {
            if (IconInnerImageColumns.GetItemChecked(i))//如果被选中的话
            {

                pointpicturearray.Add(i.ToString());//获取选中的列数
            }
        }

         description = "";

         if (isreg == false)
         {
             description = description + advertisement;
         }
        if (isSameColumn)
        {
         
              // Same pairing of row p1 with p1 + 1 as in createlinesegmentnew, ending before the
              // last grid row.
              for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount-2; p1++)
        {
            if (dataGridView1[LongitudeColumn, p1 ].Value != null)
            {

                if ((dataGridView1[LongitudeColumn, p1 + 1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, p1 + 1].Value.ToString().Trim() != ""))
                   {
                    kmldata = conplacemarkname + creatpointname(p1) + "到" + creatpointname(p1 + 1) +

                        condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, p1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1 ].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, p1 + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1 + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend ;
                   
                    linecolcet += kmldata;
                  
              
                }

            }
        


            
        } //按列生成


        }
        else
        {
        // Row mode runs whenever isSameColumn is false, without checking isSameRow.
        for (int p1 = LonLatStartRow - 1; p1 < dataGridView1.RowCount; p1++)
        {
            if (dataGridView1[LongitudeColumn, p1].Value != null)
            {

                if ((dataGridView1[LongitudeColumn, p1].Value.ToString().Trim() != "") && (dataGridView1[LatitudeColumn, p1].Value.ToString().Trim() != ""))
                   {
                    kmldata = conplacemarkname + creatpointname(p1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, p1].Value.ToString() + "," + dataGridView1[LatitudeColumn, p1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, p1].Value.ToString() + "," + dataGridView1[endLatitudeColumn, p1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend ;

                    linecolcet += kmldata;
              
                }

            }


        }
    }



 
        // The shared style is always built here, since placemarks from both modes reference
        // #lineshare.
        linestyletxt = cr.creatlinearraystyle("lineshare", (ToHexColor(NormalLineColorButton8.BackColor)).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
       
        // Same case-sensitive extension check as above, applied to the given path.
        if(Path.GetExtension(savefilename)!= ".kml")
        {
            savefilename+= ".kml";
        }
        // This File.WriteAllText overload writes UTF-8 without a byte order mark, unlike the
        // dialog-based method.
        File.WriteAllText(savefilename, kmlstartconname
              + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");

    }


    }

    }
