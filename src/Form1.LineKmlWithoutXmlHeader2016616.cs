/*
 * Turns spreadsheet rows loaded into dataGridView1 into KML line markup and returns it as a Folder
 * fragment with no XML header. createLineKmlWithoutXmlHeader2016616 joins every usable row into
 * one LineString placemark with one style. createLineSegmentKmlWithoutXmlHeader2016616 emits one
 * placemark per segment, in up to three layouts chosen by the isSameColumn, isinsamexls and
 * isSameRow flags. Both methods first copy column indexes and style choices from the form's combo
 * boxes, check lists and numeric controls into shared fields, then join those values with fragment
 * fields such as conplacemarkname, condescriptiontxt, linemodend and lineplaceend. Coordinates go
 * through dmf2d, PTKdmf2d or RTKdmf2d, or are used as typed, depending on the checked radio
 * button, and styles come from cr.creatlinearraystyle.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Management;
using ICSharpCode.SharpZipLib.Zip;
using System.IO.IsolatedStorage;



namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1: Form
    {

      //这就是线条样式
      //以上就是创建线条kml文件的各种信息片段







      //以下是手动设置部分

     

     
     public string createLineKmlWithoutXmlHeader2016616(Ionic.Zip.ZipFile z)
      {
          // Builds a single placemark whose LineString runs through every usable row from the
          // start row down to the grid's second-to-last row. The settings copied here go into
          // fields that the segment method also writes, so each call overwrites what the other
          // stored.
          TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
          // textBox6 holds a 1-based row number, and the loops below start at LonLatStartRow - 1,
          // so the first grid index read is two less than the typed number: typing 3 gives
          // LonLatStartRow 2 and starts the loop at row index 1.
          LonLatStartRow = Convert.ToInt32(this.textBox6.Text) - 1;
          // SelectedIndex is used directly as a grid column index, so item i of each combo box
          // stands for grid column i; with nothing selected it is -1.
          LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
          LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
          NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
          NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
          NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
          HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
          HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
          HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
          NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
          NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
          HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
          HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;

          //以下为线条样式信息
          NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
          NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
          HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
          HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;

          //以下为批量数据的属性信息
          pointnamearray.Clear();//清除所有
          pointdescriptionarray.Clear();//清除所有
          pointpicturearray.Clear();//清除所有
          // Each checked item index is stored as a string, and later code turns it back into a
          // grid column index with Convert.ToInt32.
          for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
          {
              if (this.IconNameColumns.GetItemChecked(i))
              {
                  pointnamearray.Add(i.ToString());
              }
          }

          // Description columns come from IconInnerTextColumns in this method, while the segment
          // method reads checkedListBox2.
          for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
          {
              if (this.IconInnerTextColumns.GetItemChecked(i))
              {
                  pointdescriptionarray.Add(i.ToString());
              }
          }

          for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
          {
              if (this.IconInnerImageColumns.GetItemChecked(i))
              {
                  pointpicturearray.Add(i.ToString());
              }
          }



          // kmldata first collects the coordinate lines and is then rewrapped into the full
          // placemark; linecolcet and linestyletxt are fields shared with the segment method and
          // are reset here.
          kmldata = "";
          linecolcet = "";
          linestyletxt="";
          string descriptiont;
          descriptiont = "";

          // When isreg is false, advertisement is put at the front of the description.
          if (!isreg)
          {
              descriptiont += advertisement;
          }

          
          //点描述个性化处理开始

          descriptiont = descriptiont + "这是" + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(this.dataGridView1.RowCount - 3) + "的线路";

          // After the range sentence built from creatpointname(LonLatStartRow - 1) and
          // creatpointname(RowCount - 3), each checked description column adds one table row
          // pairing its header text with its cell in row aa, the same row for every column.
          for (int i = 0; i < pointdescriptionarray.Count; i++)
          {
              descriptiont = descriptiont + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32((string)pointdescriptionarray[i])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32((string)pointdescriptionarray[i]), aa].Value.ToString() + "</td></tr>";
          }
          // The range sentence and any advertisement end up inside the table element, ahead of the
          // first tr.
          descriptiont = "<table border=\"1\">" + descriptiont + "</table>";
          //点描述个性化处理结束
          
          
          for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount-1; i++)
          {
              // Rows whose longitude or latitude cell trims to empty are skipped, so blank sheet
              // lines add no vertex; both cells must be non-null because ToString is called on
              // them. The bound i < RowCount - 1 leaves out the grid's last row.
              if (this.dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && this.dataGridView1[LatitudeColumn, i].Value.ToString().Trim() !="")
              {
                  
                  // 未选定 means no height column was chosen, so the numeric control's value is used
                  // for every vertex; otherwise the cell in column LineHight is read, a field this
                  // method does not assign, so it holds whatever index was last stored there, for
                  // example by the segment method.
                  if (comboBoxLineHight.Text == "未选定")
                  {
                      LineHightd = LineHightNumbericUpdown.Value.ToString();
                  }
                  else
                  {
                      LineHightd = dataGridView1[LineHight, i].Value.ToString();
                  }
               
                
                // Each vertex becomes one "lon,lat,height" line ending in CRLF; the checked radio
                // button picks the converter for both cells, and with none of the three checked
                // the cell text is copied unchanged, e.g. cells 116.4 and 39.9 with height 10 give
                // "116.4,39.9,10".
                if (rB_dmsStyle.Checked)
                  {
                kmldata =kmldata+dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + ","+LineHightd+"\r\n";
                
                 }
                else if (rb_dfmne.Checked)
                {

                    kmldata = kmldata + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd+"\r\n";
                }
                 else if  (rbDMSLikeDStyle.Checked)
                 {

                    kmldata = kmldata + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())+ "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + ","+LineHightd+"\r\n";
                 }
                else
                {
                    kmldata = kmldata + dataGridView1[LongitudeColumn, i].Value.ToString()+ "," + dataGridView1[LatitudeColumn, i].Value.ToString() + ","+LineHightd+"\r\n";

                }
               
              }
          }

          // The whole line uses one style with id ABC, built from the two colour buttons'
          // BackColor through ToHexColor and the two width controls; the placemark below points to
          // it as #ABC.
          linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
          // Wraps the coordinate lines into the placemark: a name built from the first and last
          // rows, the table description followed by textBox2's text, tessellate set to 1, the
          // altitude mode typed in LineModecomboBox1, and then the coordinates.
          kmldata = conplacemarkname + creatpointname(LonLatStartRow - 1) + "到" + creatpointname(this.dataGridView1.RowCount - 3) + condescriptiontxt + descriptiont + this.textBox2.Text + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"+LineModecomboBox1.Text+linemodend + kmldata + lineplaceend;
        

          // The style comes before the placemark inside a Folder named 线条; the string has no XML
          // declaration or kml root, so it is only a fragment.
          return "<Folder><name>线条</name>"+linestyletxt+kmldata+"</Folder>";

      }



     /// <summary>
     /// Builds one placemark per line segment. The three layout flags are tested independently, so
     /// more than one layout can add to linecolcet in a single call: isSameColumn joins each row to
     /// the next one, isinsamexls takes a whole coordinate string from one cell, and isSameRow
     /// joins the start and end columns of the same row. Styles are gathered in linestyletxt and
     /// placemarks in linecolcet, and both are returned inside a Folder named 线段.
     /// </summary>
     public string createLineSegmentKmlWithoutXmlHeader2016616(Ionic.Zip.ZipFile z)
     {
         //先在表格中增加一列
         DataGridView dgv11 = this.dataGridView1;
         DataGridViewTextBoxColumn dtv11 = new DataGridViewTextBoxColumn();
         // The distance column is inserted at index Count - 1, before the current last column, so
         // colid11 addresses it while it exists and the former last column moves to colid11 + 1;
         // with 5 columns colid11 is 4, the grid grows to 6 and the new column sits at index 4.
         int colid11 = dgv11.Columns.Count - 1;
         dtv11.HeaderText = "当前点与下一点距离";
         dgv11.Columns.Insert(colid11, dtv11);

         // When cantuse is set only a message is shown and linestyletxt and linecolcet are not
         // reset, so the returned Folder holds whatever those fields contained from an earlier
         // build.
         if (cantuse)
         {
             MessageBox.Show("限止使用此功能,注册后才能使用");
         }
         else
         {
             // button4 is disabled here and is not enabled again anywhere in this method.
             button4.Enabled = false;

             TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
             LonLatStartRow = Convert.ToInt32(this.textBox6.Text) - 1;
             LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
             LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
             // Only the isSameRow layout reads these end-point columns.
             endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex;
             endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;
             NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
             NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
             NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
             HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
             HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
             HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
             NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
             NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
             HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
             HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;

             NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
             NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
             HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
             HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
             // LineHight and LineHightMode are read only when their combo boxes are not on 未选定;
             // LonLatColumn is the cell whose text the isinsamexls layout places directly as the
             // coordinates.
             LineHight = this.comboBoxLineHight.SelectedIndex;
             LonLatColumn = this.comboBox1LonLatarray.SelectedIndex;
             LineHightMode = this.comboBox1LineMode.SelectedIndex;

             //以下为批量数据的属性信息
             pointnamearray.Clear();//清除所有
             pointdescriptionarray.Clear();//清除所有
             pointpicturearray.Clear();//清除所有


             // kmldata holds one placemark at a time and linecolcet the running total, so both are
             // reset so that segments from an earlier call do not carry over.
             kmldata = "";
             linecolcet = "";
             linestyletxt = "";
             sameicon = true;

             for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
             {
                 if (this.IconNameColumns.GetItemChecked(i))
                 {
                     pointnamearray.Add(i.ToString());
                 }
             }

             // Description columns come from checkedListBox2 here, not from IconInnerTextColumns
             // as in the single-line method.
             for (int i = 0; i < this.checkedListBox2.Items.Count; i++)
             {
                 if (this.checkedListBox2.GetItemChecked(i))
                 {
                     pointdescriptionarray.Add(i.ToString());
                 }
             }

             for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
             {
                 if (this.IconInnerImageColumns.GetItemChecked(i))
                 {
                     pointpicturearray.Add(i.ToString());
                 }
             }

             string descriptiont;
             descriptiont = "";

             if (!isreg)
             {
                 descriptiont += advertisement;

             }
             // isSameColumn pairs consecutive rows, with row i as the start and row i + 1 as the
             // end. The bound i < RowCount - 2 keeps i + 1 at most RowCount - 2. Row i is only
             // tested for a non-null longitude, while row i + 1 must have a non-blank longitude
             // and latitude.
             if (isSameColumn)
             {
                 for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                 {
                     if (this.dataGridView1[LongitudeColumn, i].Value != null)
                     {
                         if (this.dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && this.dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                         {
                             // The description is rebuilt for each segment from the cells of row
                             // i.
                             descriptiont = "";
                             //点描述个性化处理开始

                             for (int j = 0; j < pointdescriptionarray.Count; j++)
                             {
                                 descriptiont = descriptiont + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32((string)pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32((string)pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                             }

                             descriptiont = "<table border=\"1\">" + descriptiont + "</table>";
                             //描述个性化处理结束
                             if (comboBoxLineHight.Text == "未选定")
                             {
                                 // With no height column both ends use the numeric value;
                                 // otherwise row i gives the start height LineHightd and row i + 1
                                 // gives the end height LineHightd1, so a segment can slope.
                                 LineHightd = LineHightNumbericUpdown.Value.ToString();
                                 LineHightd1 = LineHightd;
                             }
                             else
                             {
                                 LineHightd = dataGridView1[LineHight, i].Value.ToString();
                                 LineHightd1 = dataGridView1[LineHight,i+1].Value.ToString();
                             }
                             if (rB_dmsStyle.Checked)
                             {
                                 // GetDistance takes latitude before longitude, (lat1, lon1, lat2,
                                 // lon2), on coordinates converted by the same function used for
                                 // the vertices. The result is rounded to 2 decimals and shown in
                                 // metres ahead of the table, e.g. 1234.567 becomes
                                 // "这条线大概长约:1234.57米".
                                 descriptiont = "这条线大概长约:" + (System.Math.Round(GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2)).ToString() + "米" + descriptiont;
                                 //把距离写入表格类
                                 dgv11[colid11, i].Value = System.Math.Round(GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2).ToString();
                                 //把描述添加cdata结构中
                                 descriptiont = cadathead + creatpointinnerpicture(i) + descriptiont + "]]>";
                                 // Each segment is its own placemark named after rows i and i + 1
                                 // and styled #lineshare, with its two vertices separated by a
                                 // space; the lineshare style itself is created only after all
                                 // layouts have run.
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiont + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                             }
                             else if (rb_dfmne.Checked)
                             {

                                 descriptiont = "这条线大概长约:" + (System.Math.Round(GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2)).ToString() + "米" + descriptiont;
                                 // The CDATA block starts with the output of
                                 // creatpointinnerpicture(i), then the distance sentence and the
                                 // table, and is closed by ]]>.
                                 descriptiont = cadathead + creatpointinnerpicture(i) + descriptiont + "]]>";
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiont + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                             }
                             else if (rbDMSLikeDStyle.Checked)
                             {

                                 descriptiont = "这条线大概长约:" + (System.Math.Round(GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2)).ToString() + "米" + descriptiont;
                                 descriptiont = cadathead + creatpointinnerpicture(i) + descriptiont + "]]>";//把距离写入表格类
                                 // The distance is computed a second time from the same inputs to
                                 // fill row i of the inserted column, so the grid cell and the
                                 // description show the same number.
                                 dgv11[colid11, i].Value = System.Math.Round(GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()))), 2).ToString();
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiont + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString()) + "," + LineHightd1 + lineplaceend;
                             }
                             else
                             {

                                 descriptiont = "这条线大概长约:" + (System.Math.Round(GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString())), 2)).ToString() + "米" + descriptiont;
                                 descriptiont = cadathead + creatpointinnerpicture(i) + descriptiont + "]]>";
                                 //把距离写入表格类
                                 dgv11[colid11, i].Value = System.Math.Round(GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString())), 2).ToString();
                                 kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + descriptiont + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightd1 + lineplaceend;

                             }


                             // Only rows that passed both checks add a placemark.
                             linecolcet += kmldata;
                         }

                     }

                 }

             }






             // isinsamexls turns every row, from the start row to the grid's last row, whose
             // LonLatColumn cell is non-empty into one placemark whose coordinates are that cell's
             // text, converted or left as typed.
             if (this.isinsamexls)
             {
                 for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                 {
                     if (this.dataGridView1[LonLatColumn, i].Value != null)
                     {
                         if (this.dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                         {
                             //点描述个性化处理开始
                             descriptiont = "";
                             for (int j = 0; j < pointdescriptionarray.Count; j++)
                             {
                                 descriptiont = descriptiont + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32((string)pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32((string)pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                             }
                             // The table is wrapped in CDATA here, with no picture and no distance
                             // text.
                             descriptiont = cadathead + "<table border=\"1\">" + descriptiont + "</table>]]>";
                             //点描述个性化处理结束

                             if (NormalLineColorcomboBox13.Text == "未选定")
                             {
                                 // Every style value follows the same rule: a combo box on 未选定
                                 // means one value from the form control for all rows, otherwise
                                 // the row's own cell in the chosen column; colours taken from the
                                 // buttons go through ToHexColor.
                                 NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                             }
                             else
                             {
                                 NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                             }
                             if (NormalLineScalecomboBox12.Text == "未选定")
                             {
                                 NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                             }
                             else
                             {
                                 NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                             }
                             if (HighlightLineColorcomboBox15.Text == "未选定")
                             {
                                 HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                             }
                             else
                             {
                                 HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();
                             }
                             if (HightlightLineScalecomboBox14.Text == "未选定")
                             {
                                 HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                             }
                             else
                             {
                                 HighlightLineScaled = dataGridView1[HighlightLineScale, i].Value.ToString();
                             }
                             if (comboBoxLineHight.Text == "未选定")
                             {
                                 LineHightd = LineHightNumbericUpdown.Value.ToString();
                             }
                             else
                             {
                                 LineHightd = dataGridView1[LineHight, i].Value.ToString();
                             }

                             if (comboBox1LineMode.Text == "未选定")
                             {
                                 // The altitude mode falls back to the text of LineModecomboBox1,
                                 // the same control the isSameColumn layout uses for every
                                 // segment.
                                 LineHightModed = LineModecomboBox1.Text;
                             }
                             else
                             {
                                 LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();
                             }


                             // Without checkBoxXmlStyle each row gets a generated style whose id
                             // is linestyle followed by the row index, e.g. linestyle7 for row 7,
                             // and linestyleurl names that style.
                             if (!(this.checkBoxXmlStyle.Checked))
                             {
                                 linestyleurl = "linestyle" + i.ToString();
                                 linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                             }
                             else
                             {
                                 // With checkBoxXmlStyle the style id is read from the
                                 // comboBoxPairStyletag column and the style XML from three more
                                 // columns; each XML text is appended only if linestyletxt does
                                 // not already contain it as a substring, so rows that share a
                                 // style add it once.
                                 linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                 //线条样式XML文件
                                 if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                 {
                                     linestyletxt = linestyletxt + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                 }


                                 //普通线条样式XML文件
                                 if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                 {
                                     linestyletxt = linestyletxt + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                 }


                                 //突显线条样式XML文件
                                 if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                 {
                                     linestyletxt = linestyletxt + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                 }

                             }

                             //地点字符拼接
                             if (!rB_dmsStyle.Checked)
                             {
                                 // The first test is on rB_dmsStyle being unchecked, so the cell
                                 // text is used unchanged whenever that button is off. The three
                                 // branches below are reached only while it is checked, and dmf2d
                                 // is used when neither rb_dfmne nor rbDMSLikeDStyle is also
                                 // checked.
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                             }

                             else if (rb_dfmne.Checked)
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                             }
                             else if (rbDMSLikeDStyle.Checked)
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;
                             }

                             else
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LonLatColumn, i].Value.ToString()) + lineplaceend;

                             }
                             // The placemark text and the resolved height go through
                             // ReplaceZeroAltitude before the placemark is appended; the other two
                             // layouts append without this step.
                             kmldata = ReplaceZeroAltitude(kmldata, LineHightd);
                             linecolcet += kmldata;
                         }
                     }

                 }
             }

             // isSameRow makes each row, from the start row to the grid's last row, one segment
             // from its LongitudeColumn and LatitudeColumn pair to its endLongitudeColumn and
             // endLatitudeColumn pair, with both ends at height LineHightd.
             if (this.isSameRow)
             {
                 for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                 {
                     if (this.dataGridView1[LongitudeColumn, i].Value != null)
                     {
                         if (this.dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && this.dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                         {

                             descriptiont = "";
                             //点描述个性化处理开始
                             for (int j = 0; j < pointdescriptionarray.Count; j++)
                             {
                                 // Here the description is a series of header:value pairs, each
                                 // between <hr> and </hr>, with no table and no CDATA.
                                 descriptiont = descriptiont + "<hr>" + dataGridView1.Columns[Convert.ToInt32((string)pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32((string)pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                             }

                             if (NormalLineColorcomboBox13.Text == "未选定")
                             {
                                 NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                             }
                             else
                             {
                                 NormalLineColord = dataGridView1[NormalLineColor, i].Value.ToString();
                             }
                             if (NormalLineScalecomboBox12.Text == "未选定")
                             {
                                 NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                             }
                             else
                             {
                                 NormalLineScaled = dataGridView1[NormalLineScale, i].Value.ToString();
                             }
                             if (HighlightLineColorcomboBox15.Text == "未选定")
                             {
                                 HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                             }
                             else
                             {
                                 HighlightLineColord = dataGridView1[HighlightLineColor, i].Value.ToString();
                             }
                             if (HightlightLineScalecomboBox14.Text == "未选定")
                             {
                                 HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                             }
                             else
                             {
                                 HighlightLineScaled = dataGridView1[HighlightLineScale, i].Value.ToString();
                             }
                             if (comboBoxLineHight.Text == "未选定")
                             {
                                 LineHightd = LineHightNumbericUpdown.Value.ToString();
                             }
                             else
                             {
                                 LineHightd = dataGridView1[LineHight, i].Value.ToString();
                             }
                             if (comboBox1LineMode.Text == "未选定")
                             {
                                 LineHightModed = LineModecomboBox1.Text;
                             }
                             else
                             {
                                 LineHightModed = dataGridView1[LineHightMode, i].Value.ToString();
                             }
                             // This layout always appends a generated style for each row;
                             // checkBoxXmlStyle is not consulted.
                             linestyletxt = linestyletxt + cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);



                             //地点字符拼接

                             if (!rB_dmsStyle.Checked && !rb_dfmne.Checked && !rbDMSLikeDStyle.Checked)
                             {
                                 // No format button checked means the cells are used as typed,
                                 // then RTKdmf2d, PTKdmf2d and dmf2d are tried in that order. The
                                 // style URL is "#linestyle" followed by the row index, which
                                 // matches the id built just above.
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightd + lineplaceend;

                             }
                             else if (rbDMSLikeDStyle.Checked)
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;

                             }
                             else if (rb_dfmne.Checked)
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;

                             }
                             else
                             {
                                 kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + descriptiont + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[endLongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;

                             }
                             descriptiont = "";
                             linecolcet += kmldata;
                         }
                     }

                 }

             }
             if (this.isSameColumn)
             {
                 // This assigns linestyletxt rather than appending to it, so the single lineshare
                 // style that the isSameColumn placemarks refer to replaces every style the
                 // isinsamexls or isSameRow layouts built in the same call.
                 linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
             }
         }

         //用完以后立刻把填充进去的距离列删除掉，避免之后执行其他功能时距离列也映射进去
         dgv11.Columns.RemoveAt(dgv11.Columns.Count - 2);
         // The RemoveAt(Count - 2) just above deletes the column inserted at the start, because
         // that column sits just before the original last column; it also runs on the cantuse
         // path. With 6 columns it removes index 4.
         return "<Folder><name>线段</name>"+linestyletxt+linecolcet+"</Folder>";
     }
    }
}
