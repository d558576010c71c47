/*
 * Builds KML text for line segments from the rows shown in dataGridView1, using column choices and
 * style settings read from the form's controls. Three independent layouts can each add placemarks.
 * In the first, consecutive rows are joined start to end. In the second, one column holds a
 * complete coordinate string for each row. In the third, one row holds both a start point and an
 * end point. Each placemark is appended to linecolcet, and the style definitions collect in
 * linestyletxt. The method returns the styles followed by the placemarks, with no XML header added
 * here.
 */
using System;
using System.Windows.Forms;
using InteropExcel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;

using NPOI.HPSF;
using NPOI.POIFS.FileSystem;
using NPOI.HSSF.UserModel;

using 读取EXCEL;

using System.Xml.Serialization;




namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : System.Windows.Forms.Form
    {

    /// <summary>
    /// Returns linestyletxt followed by linecolcet. Both fields are rebuilt on each unrestricted
    /// call, so the result reflects only the current grid and control state.
    /// </summary>
    public string createlinesegment20151025noxmlheader()
    {
        
     
            // When cantuse is set, only the message is shown. Nothing is reset, so the return
            // statement hands back whatever the style and placemark fields held from an earlier
            // call.
            if (this.cantuse)
            {
                System.Windows.Forms.MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // The button is disabled before the work starts and is not re-enabled anywhere in
                // this method.
                this.button4.Enabled = false;
     
                  // Convert.ToInt32 throws FormatException on non-numeric text. That happens
                  // before any field or list is reset.
                  this.TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
                  // The text box is one-based and the loops below subtract one more. For example,
                  // entering 3 gives LonLatStartRow 2, so every loop starts at grid row index 1.
                  this.LonLatStartRow = Convert.ToInt32(this.textBox6.Text)-1;
                  // A SelectedIndex is used directly as a grid column index. A combo box with no
                  // selection yields -1, which would fail when the grid is indexed with it.
                  this.LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
                  this.LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
                  this.endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex;
                  this.endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;
                  this.NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
                  this.NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
                  this.NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
                  this.HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
                  this.HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
                  this.HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
                  this.NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
                  this.NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
                  this.HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
                  this.HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;
                  this.NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
                  this.NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
                  this.HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
                  this.HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
                  // LineHight is a column index for per-row heights. It is only read when
                  // comboBoxLineHight does not show "未选定".
                  this.LineHight = this.comboBoxLineHight.SelectedIndex;
                  // LonLatColumn is the single column read by the isinsamexls layout, where one
                  // cell holds the whole coordinate text of a line.
                  this.LonLatColumn = this.comboBox1LonLatarray.SelectedIndex;
                  this.LineHightMode = this.comboBox1LineMode.SelectedIndex;
                  // The lists are cleared so checked columns from a previous call don't
                  // accumulate. They store column positions as strings, which the description
                  // loops turn back into indices with Convert.ToInt32.
                  this.pointnamearray.Clear();
                  this.pointdescriptionarray.Clear();
                  this.pointpicturearray.Clear();

                  // All three layouts append to these accumulators, so they must start empty for
                  // the result to hold only this call's output.
                  this.kmldata = "";
                  this.linecolcet = "";
                  this.linestyletxt = "";

                  this.sameicon = true;


                  // Only checked items are recorded, by item position. The description loops below
                  // treat position i as grid column i.
                  for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
                  {
                      if (this.IconNameColumns.GetItemChecked(i)) this.pointnamearray.Add(i.ToString());

                  }

                  // These indices select the columns whose header and cell value are written into
                  // each placemark's description.
                  for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
                  {
                      if (this.IconInnerTextColumns.GetItemChecked(i)) this.pointdescriptionarray.Add(i.ToString());

                  }



                  // Checked image columns are recorded by position in the same way as the name and
                  // description lists.
                  for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
                  {
                      if (this.IconInnerImageColumns.GetItemChecked(i)) this.pointpicturearray.Add(i.ToString());

                  }



                  string desctiptiontemp = "";
                  if(isreg==false){
                      desctiptiontemp += advertisement;
                  }



                // The three layout flags are tested with separate ifs, not else-if. When more than
                // one is set, each layout appends its placemarks to the same linecolcet.
                if (this.isSameColumn)
                {
                    
        		// Row passrow is joined to row passrow + 1. The bound RowCount - 2 keeps passrow +
        		// 1 at most RowCount - 2, so the final grid row is never read. For example, with
        		// RowCount 10 and start index 1, the pairs run from (1,2) to (7,8).
        		for (int passrow = this.LonLatStartRow - 1; passrow < this.dataGridView1.RowCount-2; passrow++)
        		{
                        // Only the start row's longitude is tested for null. The next row must
                        // have non-blank longitude and latitude, and Convert.ToString turns a null
                        // cell into "", which counts as blank.
                        if (this.dataGridView1[this.LongitudeColumn, passrow].Value != null)
        		    {
        		 	 if ((Convert.ToString(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value).Trim() != "") && (Convert.ToString(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value).Trim() != ""))
        		    {

                            // The description is rebuilt for each segment from the start row only.
                            desctiptiontemp = "";
         		    	//获取描述
        			   for (int i = 0; i < this.pointdescriptionarray.Count; i++)
        			   {
                               // Each checked column adds "<hr>Header:value</hr>". For example,
                               // header Name with cell A gives "<hr>Name:A</hr>". A null cell in a
                               // checked column throws, because Value.ToString() is called
                               // directly.
                               desctiptiontemp = desctiptiontemp + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[i]), passrow].Value.ToString()+"</hr>";
        			   }



                           // With "未选定", both endpoints take the numeric control's value, so the
                           // segment is level. Otherwise each endpoint takes its own row's height
                           // cell, so the segment can slope.
                           if (this.comboBoxLineHight.Text == "未选定")
                           {
                               LineHightd = this.LineHightNumbericUpdown.Value.ToString();
                               LineHightd1 = LineHightd;
                           }
                           else
                           {
                               // Here the end row's height cell must also be non-null, since
                               // ToString() is called on it directly.
                               LineHightd = this.dataGridView1[this.LineHight, passrow].Value.ToString();
                               LineHightd1 = this.dataGridView1[this.LineHight, passrow + 1].Value.ToString();
                           }

                           // The checked radio button decides how coordinate text is converted:
                           // dmf2d, PTKdmf2d, RTKdmf2d, or left as-is when none of the three is
                           // checked. The same converter feeds both the distance and the
                           // coordinates.
                           if (this.rB_dmsStyle.Checked == true)
                           {

                               // GetDistance receives start latitude, start longitude, end
                               // latitude, end longitude, in that order. Its result, followed by
                               // "米", is placed in front of the column description built above.
                               desctiptiontemp = "这条线大概长约:" + GetDistance(Convert.ToDouble(dmf2d(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString())), Convert.ToDouble(dmf2d(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString())), Convert.ToDouble(dmf2d(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString())), Convert.ToDouble(dmf2d(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()))).ToString() + "米" + desctiptiontemp;

                               // The placemark is named "start到end" from creatpointname of both
                               // rows. Every segment in this layout refers to the shared
                               // #lineshare style, which is defined after all loops. Coordinates
                               // are written as "lon,lat,height lon,lat,height".
                               this.kmldata = conplacemarkname + this.creatpointname(passrow) + "到" + this.creatpointname(passrow + 1) + condescriptiontxt + desctiptiontemp
                                         + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"
                                         + this.LineModecomboBox1.Text + linemodend +
                                         dmf2d(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString()) + "," + dmf2d(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString()) + "," + LineHightd + " " + dmf2d(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()) + "," + dmf2d(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString()) + "," + LineHightd1 + Form1.lineplaceend;



                           }
                           else if (this.rb_dfmne.Checked == true)
                           {

                               // Same assembly as the dmf2d branch, with PTKdmf2d converting every
                               // coordinate cell.
                               desctiptiontemp = "这条线大概长约:" + GetDistance(Convert.ToDouble(PTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString())), Convert.ToDouble(PTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString())), Convert.ToDouble(PTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()))).ToString() + "米" + desctiptiontemp;

                               this.kmldata = conplacemarkname + this.creatpointname(passrow) + "到" + this.creatpointname(passrow + 1) + condescriptiontxt + desctiptiontemp
                                                        + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"
                                                        + this.LineModecomboBox1.Text
                                                        + linemodend +
                                                        PTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString()) + "," + PTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()) + "," + PTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString()) + "," + LineHightd1 + Form1.lineplaceend;

                           }

                           else if (this.rbDMSLikeDStyle.Checked == true)
                           {

                               // Same assembly again, with RTKdmf2d converting every coordinate
                               // cell.
                               desctiptiontemp = "这条线大概长约:" + GetDistance(Convert.ToDouble(RTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString())), Convert.ToDouble(RTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString())), Convert.ToDouble(RTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()))).ToString() + "米" + desctiptiontemp;

                               this.kmldata = conplacemarkname + this.creatpointname(passrow) + "到" + this.creatpointname(passrow + 1) + condescriptiontxt + desctiptiontemp
                                                              + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"
                                                              + this.LineModecomboBox1.Text
                                                              + linemodend +
                                                              RTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString()) + "," + RTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()) + "," + RTKdmf2d(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString()) + "," + LineHightd1 + Form1.lineplaceend;

                           }
                           else
                           {
                               desctiptiontemp = "这条线大概长约:" + GetDistance(Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString())).ToString() + "米" + desctiptiontemp;

                               // The raw cell text is copied into the coordinates unchanged, so it
                               // must already be in the decimal form the KML expects.
                               this.kmldata = conplacemarkname + this.creatpointname(passrow)
                                     + "到" + this.creatpointname(passrow + 1)
                                     + condescriptiontxt + desctiptiontemp
                     + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>"
                     + this.LineModecomboBox1.Text
                     + linemodend

        + this.dataGridView1[this.LongitudeColumn, passrow].Value.ToString()
                     + ","
                     + this.dataGridView1[this.LatitudeColumn, passrow].Value.ToString()
                     + ","
                     + LineHightd
                     + " "

                     + this.dataGridView1[this.LongitudeColumn, passrow + 1].Value.ToString()
                     + ","
                     + this.dataGridView1[this.LatitudeColumn, passrow + 1].Value.ToString()
                     + ","
                     + LineHightd1
                     + lineplaceend;

                           }

                    // Segments are appended in row order.
                    this.linecolcet = this.linecolcet + this.kmldata;
        		   }
        		  }
        	    
        	}
        	
        	}


                if (this.isinsamexls)
                {
                    // Unlike the consecutive-row layout, this loop runs to RowCount, so the last
                    // grid row is read as well.
                    for (int passrow = this.LonLatStartRow - 1; passrow < this.dataGridView1.RowCount; passrow++)
                    {
                        // Rows whose coordinate cell is null or blank produce nothing. Every other
                        // row becomes one placemark.
                        if (this.dataGridView1[this.LonLatColumn, passrow].Value != null)
                        {
                            if (this.dataGridView1[this.LonLatColumn, passrow].Value.ToString().Trim() != "")
                            {
                                // The description is reset for each row so one row's column values
                                // don't carry into the next placemark.
                                desctiptiontemp = "";

                                //获取描述
                                for (int i = 0; i < this.pointdescriptionarray.Count; i++)
                                {
                                    desctiptiontemp = desctiptiontemp + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[i]), passrow].Value.ToString() + "</hr>";
                                }


                                // Each style property follows the same rule. With "未选定", a single
                                // form-wide value is used: a button's BackColor through
                                // ToHexColor, or a numeric control. Otherwise the value comes from
                                // that row's chosen column.
                                if (this.NormalLineColorcomboBox13.Text == "未选定")
                                {
                                    NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                                }
                                else
                                {
                                    NormalLineColord = this.dataGridView1[this.NormalLineColor, passrow].Value.ToString();
                                }
                                if (this.NormalLineScalecomboBox12.Text == "未选定")
                                {

                                    NormalLineScaled = (this.NormalLineScalnumericUpDown6).Value.ToString();
                                }
                                else
                                {
                                    NormalLineScaled = this.dataGridView1[this.NormalLineScale, passrow].Value.ToString();

                                }

                                if (this.HighlightLineColorcomboBox15.Text == "未选定")
                                {
                                    HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                                }
                                else
                                {
                                    HighlightLineColord = this.dataGridView1[this.HighlightLineColor, passrow].Value.ToString();
                                }

                                if (this.HightlightLineScalecomboBox14.Text == "未选定")
                                {

                                    HighlightLineScaled = (this.HighlighLineScalnumericUpDown8).Value.ToString();
                                }
                                else
                                {

                                    HighlightLineScaled = this.dataGridView1[this.HighlightLineScale, passrow].Value.ToString();
                                }

                                // The height is chosen here but not written into the coordinates
                                // below. It only reaches the output through ReplaceZeroAltitude.
                                if (this.comboBoxLineHight.Text == "未选定")
                                {

                                    LineHightd = this.LineHightNumbericUpdown.Value.ToString();
                                }
                                else
                                {
                                    LineHightd = this.dataGridView1[this.LineHight, passrow].Value.ToString();
                                }

                                // The altitude mode text comes either from LineModecomboBox1 for
                                // all rows or from a per-row column.
                                if (this.comboBox1LineMode.Text == "未选定")
                                {
                                    LineHightModed = this.LineModecomboBox1.Text;
                                }
                                else
                                {
                                    LineHightModed = this.dataGridView1[this.LineHightMode, passrow].Value.ToString();
                                }

                                // Styles have two sources. With checkBoxXmlStyle unchecked, one
                                // style is generated for each row. With it checked, ready-made
                                // style text is taken from three columns.
                                if (this.checkBoxXmlStyle.Checked == false)
                                {
                                    // The generated style id includes the row index, e.g.
                                    // "linestyle5" for row 5, so each placemark refers to its own
                                    // style.
                                    linestyleurl = "linestyle" + passrow.ToString();
                                    linestyletxt = this.linestyletxt + cr.creatlinearraystyle("linestyle" + passrow.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                                }
                                else
                                {
                                    // The style reference is taken verbatim from the tag column
                                    // chosen in comboBoxPairStyletag.
                                    linestyleurl = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, passrow].Value.ToString();

                                    // Style text is added only when it is not already a substring
                                    // of the accumulated styles. Rows that share a style therefore
                                    // emit it once. Text contained inside a larger, already-added
                                    // block is also skipped.
                                    if (!linestyletxt.Contains(this.dataGridView1[comboBoxPairStyle.SelectedIndex, passrow].Value.ToString()))
                                    {
                                        this.linestyletxt = this.linestyletxt + this.dataGridView1[comboBoxPairStyle.SelectedIndex, passrow].Value.ToString();
                                    }

                                    if (!linestyletxt.Contains(this.dataGridView1[comboBoxNormalStyrl.SelectedIndex, passrow].Value.ToString()))
                                    {
                                        this.linestyletxt = this.linestyletxt + this.dataGridView1[comboBoxNormalStyrl.SelectedIndex, passrow].Value.ToString();
                                    }


                                    if (!linestyletxt.Contains(this.dataGridView1[comboBoxHightligtStyle.SelectedIndex, passrow].Value.ToString()))
                                    {
                                        linestyletxt = this.linestyletxt + this.dataGridView1[comboBoxHightligtStyle.SelectedIndex, passrow].Value.ToString();

                                    }

                                }

                                //经纬度在同一列
                                if (this.rB_dmsStyle.Checked != true && this.rb_dfmne.Checked != true && this.rbDMSLikeDStyle.Checked != true)
                                {
                                    // Used when none of the three format radio buttons is checked.
                                    // The coordinate cell and the altitude mode text are copied
                                    // verbatim.
                                    this.kmldata = conplacemarkname + this.creatpointname(passrow) + condescriptiontxt + desctiptiontemp

                + desctiptionconid + linestyleurl
                + conattiduemode + LineHightModed
                + linemodend

                + this.dataGridView1[this.LonLatColumn, passrow].Value.ToString()
                + lineplaceend;
                                }
                                else if (this.rb_dfmne.Checked == true)
                                {
                                    // In this branch PTKdmf2d is applied both to the altitude mode
                                    // text and to the whole coordinate cell.
                                    this.kmldata = conplacemarkname + this.creatpointname(passrow) + condescriptiontxt + desctiptiontemp

                + desctiptionconid + linestyleurl
                + conattiduemode + PTKdmf2d(LineHightModed)
                + linemodend
                + PTKdmf2d(this.dataGridView1[this.LonLatColumn, passrow].Value.ToString())
                + lineplaceend;

                                }
                                else if (this.rbDMSLikeDStyle.Checked == true)
                                {
                                    // In this branch RTKdmf2d is applied both to the altitude mode
                                    // text and to the coordinate cell.
                                    this.kmldata = conplacemarkname + this.creatpointname(passrow) + condescriptiontxt + desctiptiontemp

                + desctiptionconid + linestyleurl
                + conattiduemode + RTKdmf2d(LineHightModed)
                + linemodend
                + RTKdmf2d(this.dataGridView1[this.LonLatColumn, passrow].Value.ToString())
                + lineplaceend;

                                }
                                else
                                {
                                    // Reached only when rB_dmsStyle is checked. dmf2d is applied
                                    // to the altitude mode text and to the coordinate cell.
                                    this.kmldata = conplacemarkname + this.creatpointname(passrow) + condescriptiontxt + desctiptiontemp

                + desctiptionconid + linestyleurl
                + conattiduemode + dmf2d(LineHightModed)
                + linemodend

                + dmf2d(this.dataGridView1[this.LonLatColumn, passrow].Value.ToString())
                + lineplaceend;

                                }


                                // The coordinate cell carries no inserted height, so the row's
                                // chosen height is applied here, on the finished placemark text.
                                this.kmldata = ReplaceZeroAltitude(this.kmldata, LineHightd);
                                this.linecolcet = this.linecolcet + this.kmldata;
                            }

                        }

                    }
                }


                // In this layout each row describes one complete segment, from the start longitude
                // and latitude columns to the end longitude and latitude columns.
                if(this.isSameRow)
                {
                    
        		// passcolumn is a row index. The loop covers every row from the start index to the
        		// last grid row.
        		for (int passcolumn = this.LonLatStartRow - 1; passcolumn < this.dataGridView1.RowCount; passcolumn++)
        		{
                        if (this.dataGridView1[this.LongitudeColumn, passcolumn].Value != null)
        		    {
        		 	 // Only the start coordinates are tested for blanks. The end columns are read
        		 	 // without a check.
        		 	 if ((this.dataGridView1[this.LongitudeColumn, passcolumn].Value.ToString().Trim() != "") && (this.dataGridView1[this.LatitudeColumn, passcolumn].Value.ToString().Trim() != ""))
        		    {

                            desctiptiontemp = "";
         		    	//获取描述
        			   for (int i = 0; i < this.pointdescriptionarray.Count; i++)
        			   {
                               desctiptiontemp = desctiptiontemp + "<hr>" + this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[i]), passcolumn].Value.ToString()+"</hr>";
        			   }


                    // Per-row style values follow the same "未选定" rule as the single-column layout:
                    // a form-wide control value, or the row's chosen column.
                    if (this.NormalLineColorcomboBox13.Text == "未选定")
                    {
                        NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();
                    }
                    else
                    {
                        NormalLineColord = this.dataGridView1[this.NormalLineColor, passcolumn].Value.ToString();
                    }
                    if (this.NormalLineScalecomboBox12.Text == "未选定")
                    {

                        NormalLineScaled = (this.NormalLineScalnumericUpDown6).Value.ToString();
                    }
                    else
                    {
                        NormalLineScaled = this.dataGridView1[this.NormalLineScale, passcolumn].Value.ToString();

                    }

                    if (this.HighlightLineColorcomboBox15.Text == "未选定")
                    {
                        HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();
                    }
                    else
                    {
                        HighlightLineColord = this.dataGridView1[this.HighlightLineColor, passcolumn].Value.ToString();
                    }

                    if (this.HightlightLineScalecomboBox14.Text == "未选定")
                    {

                        HighlightLineScaled = (this.HighlighLineScalnumericUpDown8).Value.ToString();
                    }
                    else
                    {

                        HighlightLineScaled = this.dataGridView1[this.HighlightLineScale, passcolumn].Value.ToString();
                    }

                    // A single height is chosen per row and used for both endpoints below.
                    if (this.comboBoxLineHight.Text == "未选定")
                    {

                        LineHightd = this.LineHightNumbericUpdown.Value.ToString();
                    }
                    else
                    {
                        LineHightd = this.dataGridView1[this.LineHight, passcolumn].Value.ToString();
                    }

                    if (this.comboBox1LineMode.Text == "未选定")
                    {
                        LineHightModed = this.LineModecomboBox1.Text;
                    }
                    else
                    {
                        LineHightModed = this.dataGridView1[this.LineHightMode, passcolumn].Value.ToString();
                    }




                    // A style is generated for every accepted row, keyed by row index. No
                    // checkBoxXmlStyle option applies in this layout.
                    this.linestyletxt = this.linestyletxt + this.cr.creatlinearraystyle("linestyle" + passcolumn.ToString(),
                    NormalLineColord,
                    NormalLineScaled,
                    HighlightLineColord,
                    HighlightLineScaled);
                   
                    
                    
                    //列开始跟列结束
                    
                    
                    
                    if (this.rB_dmsStyle.Checked != true && this.rb_dfmne.Checked != true && this.rbDMSLikeDStyle.Checked != true)
                    {
                        // No conversion is applied. Both endpoints use the same LineHightd, and
                        // the altitude mode text is written unconverted in every branch of this
                        // layout.
                        this.kmldata = conplacemarkname + this.creatpointname(passcolumn) + condescriptiontxt + desctiptiontemp

                    + "</description><styleUrl>#linestyle" + passcolumn.ToString()
                    + conattiduemode + LineHightModed
                    + linemodend

                     + this.dataGridView1[this.LongitudeColumn, passcolumn].Value.ToString()
                    + ","
                    + this.dataGridView1[this.LatitudeColumn, passcolumn].Value.ToString()
                    + ","
                    + LineHightd
                    + " "

                    + this.dataGridView1[this.endLongitudeColumn, passcolumn].Value.ToString()
                    + ","
                    + this.dataGridView1[this.endLatitudeColumn, passcolumn].Value.ToString()
                    + ","
                    + LineHightd
                    + lineplaceend;



                    }
                    else if (this.rbDMSLikeDStyle.Checked == true)
                    {
                        // The branches are tested in a different order here, but the mapping is
                        // the same: rbDMSLikeDStyle uses RTKdmf2d.
                        this.kmldata = conplacemarkname + this.creatpointname(passcolumn) + condescriptiontxt + desctiptiontemp

                        + "</description><styleUrl>#linestyle" + passcolumn.ToString()
                        + conattiduemode + LineHightModed
                        + linemodend

                         + RTKdmf2d(this.dataGridView1[this.LongitudeColumn, passcolumn].Value.ToString())
                        + ","
                        + RTKdmf2d(this.dataGridView1[this.LatitudeColumn, passcolumn].Value.ToString())
                        + ","
                        + LineHightd
                        + " "

                        + RTKdmf2d(this.dataGridView1[this.endLongitudeColumn, passcolumn].Value.ToString())
                        + ","
                        + RTKdmf2d(this.dataGridView1[this.endLatitudeColumn, passcolumn].Value.ToString())
                        + ","
                        + LineHightd
                        + lineplaceend;



                    }
                    else if (this.rb_dfmne.Checked == true)
                    {



                        // rb_dfmne converts all four coordinate cells with PTKdmf2d.
                        this.kmldata = conplacemarkname + this.creatpointname(passcolumn) + condescriptiontxt + desctiptiontemp

                      + "</description><styleUrl>#linestyle" + passcolumn.ToString()
                      + conattiduemode + LineHightModed
                      + linemodend

                       + PTKdmf2d(this.dataGridView1[this.LongitudeColumn, passcolumn].Value.ToString())
                      + ","
                      + PTKdmf2d(this.dataGridView1[this.LatitudeColumn, passcolumn].Value.ToString())
                      + ","
                      + LineHightd
                      + " "

                      + PTKdmf2d(this.dataGridView1[this.endLongitudeColumn, passcolumn].Value.ToString())
                      + ","
                      + PTKdmf2d(this.dataGridView1[this.endLatitudeColumn, passcolumn].Value.ToString())
                      + ","
                      + LineHightd
                      + lineplaceend;


                    }
                    else
                    {



                        // Reached only when rB_dmsStyle is checked. All four coordinate cells go
                        // through dmf2d.
                        this.kmldata = conplacemarkname + this.creatpointname(passcolumn) + condescriptiontxt + desctiptiontemp

                                     + "</description><styleUrl>#linestyle" + passcolumn.ToString()
                     + conattiduemode + LineHightModed
                     + linemodend

        + dmf2d(this.dataGridView1[this.LongitudeColumn, passcolumn].Value.ToString())
                     + ","
                     + dmf2d(this.dataGridView1[this.LatitudeColumn, passcolumn].Value.ToString())
                     + ","
                     + LineHightd
                     + " "

                     + dmf2d(this.dataGridView1[this.endLongitudeColumn, passcolumn].Value.ToString())
                     + ","
                     + dmf2d(this.dataGridView1[this.endLatitudeColumn, passcolumn].Value.ToString())
                     + ","
                     + LineHightd
                     + lineplaceend;


                    }

                    desctiptiontemp = "";


   

                    this.linecolcet = this.linecolcet + this.kmldata;
        		   }
        		  }
        	    
        	}
        	
        	}


                // This runs after all three loops.
                if (this.isSameColumn)
                {

                   
                    // This assigns rather than appends. Any per-row styles built earlier in the
                    // same call by the other layouts are replaced by the single lineshare style
                    // that the consecutive-row placemarks refer to.
                    this.linestyletxt = this.cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(),
                            this.NormalLineScalnumericUpDown6.Value.ToString(),
                            ToHexColor(this.HighLightLineColorbutton9.BackColor),
                            this.HighlighLineScalnumericUpDown8.Value.ToString());



                    
                }


              }

        // Style definitions come first, then all placemarks in the order the layouts appended
        // them.
        return linestyletxt + this.linecolcet;

    }

    }
}
