/*
 * Builds a KML document of line placemarks from the rows of dataGridView1 using the form's current
 * settings, writes it to a .kml file and returns the same text. Settings are first copied from the
 * controls into form fields. Then up to three independent passes run, each gated by its own flag
 * (isSameColumn, isinsamexls, isSameRow): consecutive rows joined pairwise, one ready-made
 * coordinate list per row, or a start and an end point on each row. Every pass appends placemark
 * text to linecolcet and style text to linestyletxt, and both are reset at the start of each call.
 * The file is assembled as header, name, styles, then placemarks.
 */
using System;
using System.IO;

namespace EXCEL转KML高级模式通用版本改版
{
	public partial class Form1
	{



		
		
		/// <summary>
		/// savepath only decides where the file goes; the document's name element is taken from
		/// saveFileDialog1.FileName instead, so the two can differ.
		/// </summary>
		public string createline20151208(string savepath)
        {
            // Convert.ToInt32 throws a FormatException if textBox1 or textBox6 does not hold an
            // integer, and this happens before any shared field is reset.
            TablehasLonStart = Convert.ToInt32(this.textBox1.Text);//有无经度纬度的抬头指示符，如NUll NULL不抬头
            // Stored one less than the number typed, and every loop below starts at
            // LonLatStartRow-1, so the first grid row read is the typed value minus two: typing 3
            // starts at row index 1.
            LonLatStartRow = Convert.ToInt32(this.textBox6.Text)-1; //计算经纬度从哪一行开始 
            // These SelectedIndex values are later used directly as grid column indexes, so combo
            // box item order must match the grid's column order; an unselected box yields -1.
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
            this.endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex;
            this.endLatitudeColumn =this.LatitudeColumncomboBox2.SelectedIndex;
            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
			NormalIconScal=this.NormalIconScalcomboBox6.SelectedIndex;
			NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
			HighlightIconColor=this.HighlightIconColorcomboBox9.SelectedIndex;
			HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
			HighlightIconHref=this.HighlightIconHrefcomboBox4.SelectedIndex;
			NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
			NormalLabelColor=this.NormalLabelColorcomboBox1.SelectedIndex;
			HighlightLabelScale=this.HighlightLabelScalecomboBox10.SelectedIndex;
			HighlightLabelColor=this.HighlightLabelColorcomboBox11.SelectedIndex;
			NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
			NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
			HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
			HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
			LineHight = this.comboBoxLineHight.SelectedIndex;
			LonLatColumn = this.comboBox1LonLatarray.SelectedIndex;
		   LineHightMode = this.comboBox1LineMode.SelectedIndex;
			// The three lists hold checked column indexes as strings, rebuilt on every call so
			// earlier selections do not carry over.
			pointnamearray.Clear();
			pointdescriptionarray.Clear();
            pointpicturearray.Clear();
			// kmldata holds one placemark at a time, linecolcet accumulates all placemarks and
			// linestyletxt all styles; each starts empty here.
			this.kmldata = "";
            this.linecolcet = "";
            this. linestyletxt = "";
            sameicon = true;
            string description;
			// The position of a checked item is taken as a grid column index: checking items 0 and
			// 2 yields the entries "0" and "2".
			for(int i=0;i<this.IconNameColumns.Items.Count;i++)
			{
				if(this.IconNameColumns.GetItemChecked(i)==true)
				{
					pointnamearray.Add(i.ToString());
				}
			}
			for(int j=0;j<this.checkedListBox2.Items.Count;j++)
			{
				if(this.checkedListBox2.GetItemChecked(j)==true)
				{
					pointdescriptionarray.Add(j.ToString());
				}
			}
			for(int k=0;k<this.IconInnerImageColumns.Items.Count;k++)
			{
				if(this.IconInnerImageColumns.GetItemChecked(k)==true)
				{
					pointpicturearray.Add (k.ToString());
				}
			}
			
			description = "";
			if(this.isreg==false)
			{
				description += advertisement;
			}
            
            //值域判断 第一批经纬度采集点连线
           if (this.isSameColumn == true)
           {
                // Each row is joined to the next, so the loop stops at RowCount-3 to keep i+1 at
                // most RowCount-2; with 10 rows the last segment joins rows 7 and 8, and row 9 is
                // never read.
                for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount - 2; i++)
                {
                    // Only the start longitude is null-checked. The next row's longitude and
                    // latitude cells must be non-null, because ToString() is called on them before
                    // the blank test, and row i's latitude is not tested at all.
                    if (this.dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (this.dataGridView1[LongitudeColumn, (i+1)].Value.ToString().Trim() != "" && this.dataGridView1[LatitudeColumn, (i+1)].Value.ToString().Trim() != "")
                        {

                            // Reset per segment so the table holds only this segment's fields.
                            description = "";
                            //制作标注描述
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                // Each checked description column becomes one table row: the
                                // column header text, then the cell value from the segment's start
                                // row.
                                description += "<tr><td>" + this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                            }
                            // The trailing ]]> is the XML CDATA end marker.
                            description = cadathead + "<table border=\"1\">" + description + "</table>]]>";

                            // With no height column chosen, both ends take the numeric up-down
                            // value; otherwise each end reads its own row's height, so a segment
                            // can slope.
                            if (this.comboBoxLineHight.Text == "未选定")
                            {
                                this.LineHightd = this.LineHightNumbericUpdown.Value.ToString();
                                this.LineHightd1 = this.LineHightd;
                            }
                            else
                            {
                                this.LineHightd = this.dataGridView1[this.LineHight, i].Value.ToString();
                                this.LineHightd1 = this.dataGridView1[this.LineHight, (i+1)].Value.ToString();
                            }
                                //度分秒
                            if (this.rB_dmsStyle.Checked == true)
                            {
                                // GetDistance receives latitude before longitude for each point,
                                // the reverse of the coordinate order written on the next line.
                                // The result, followed by 米, is prepended to the table.
                                description = "这条线大概长约:" + GetDistance(Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn,i].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn,i].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, (i+1)].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, (i + 1)].Value.ToString()))) + "米" + description;
                               
                                // The placemark is named start到end from creatpointname of both
                                // rows and uses the shared #lineshare style. Coordinates are
                                // written as lon,lat,height for the start and then the end,
                                // separated by a space. The altitude mode comes from
                                // LineModecomboBox1 for every segment.
                                kmldata = conplacemarkname + this.creatpointname(i) + "到" +  this.creatpointname((i + 1))+ condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + this.LineModecomboBox1.Text + linemodend + this.dmf2d(this.dataGridView1[this.LongitudeColumn, i].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString()) + "," + this.LineHightd + " " + this.dmf2d(this.dataGridView1[this.LongitudeColumn,  (i+1)].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, (i+1)].Value.ToString()) + "," + this.LineHightd1 + lineplaceend;
                               
                            }
                            // 度分
                            else if (this.rb_dfmne.Checked == true)
                            {
                                // Same segment as the branch above, with every coordinate passed
                                // through PTKdmf2d instead.
                                description = "这条线大概长约:" + GetDistance(Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, (i + 1)].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, (i + 1)].Value.ToString()))) + "米" + description;
                                kmldata = conplacemarkname + this.creatpointname(i) + "到" + this.creatpointname((i + 1)) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + this.LineModecomboBox1.Text + linemodend + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString()) + "," + this.LineHightd + " " + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, (i + 1)].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, (i + 1)].Value.ToString()) + "," + this.LineHightd1 + lineplaceend;
                            }
                                //度
                            else if (this.rbDMSLikeDStyle.Checked == true)
                            {
                                // Same segment again, with every coordinate passed through
                                // RTKdmf2d.
                                description = "这条线大概长约:" + GetDistance(Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, (i + 1)].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, (i + 1)].Value.ToString()))) + "米" + description;
                                kmldata = conplacemarkname + this.creatpointname(i) + "到" + this.creatpointname((i + 1)) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + this.LineModecomboBox1.Text + linemodend +  this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString()) + "," + this.LineHightd + " " + this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, (i + 1)].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, (i + 1)].Value.ToString()) + "," + this.LineHightd1 + lineplaceend;
                            }
                            else
                            {
                                description = "这条线大概长约:" + GetDistance(Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, i].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, i].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, (i + 1)].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, (i + 1)].Value.ToString())) + "米" + description;
                                kmldata = conplacemarkname + this.creatpointname(i) + "到" + this.creatpointname((i + 1)) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + this.LineModecomboBox1.Text + linemodend + this.dataGridView1[this.LongitudeColumn, i].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, i].Value.ToString() + "," + this.LineHightd+ " " + this.dataGridView1[this.LongitudeColumn,  (i + 1)].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, (i + 1)].Value.ToString() + "," + this.LineHightd1 + lineplaceend;

                            }
                            // Segments are appended in row order.
                            this.linecolcet += this.kmldata;
                        }
                    }
                }
                
            }
			if(this.isinsamexls==true)
			{
				// Unlike the pairwise pass, every row up to RowCount-1 is visited, since each row
				// stands on its own.
				for(int i=LonLatStartRow-1;i<this.dataGridView1.RowCount;i++)
				{
					if(this.dataGridView1[LonLatColumn,i].Value!=null)
					{
						// The LonLatColumn cell must hold a whole coordinate list for one line,
						// and blank cells are skipped.
						if(this.dataGridView1[LonLatColumn,i].Value.ToString().Trim()!="")
						{
							description = "";
							//制作标注描述
							for (int j = 0; j < pointdescriptionarray.Count; j++)
						    {
							   description += "<tr><td>"+ this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString()+"</td><td>" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[j]),i].Value.ToString() + "</td></tr>";
						    }
							description = cadathead + "<table border=\"1\">"+ description + "</table>]]>";
    // The four style values, the height and the altitude mode all follow one rule. When the combo
    // box text is 未选定, a single value comes from the form (a button colour via ToHexColor, or a
    // numeric up-down). Any other choice reads that column from the current row.
    if(this.NormalLineColorcomboBox13.Text=="未选定")
    {
        this.NormalLineColord= this.ToHexColor(this.NormalLineColorButton8.BackColor).ToString();
    }
    else
    {
        NormalLineColord=this.dataGridView1[this.NormalLineColor,i].Value.ToString();
    }
    if(this.NormalLineScalecomboBox12.Text=="未选定")
    {
        NormalLineScaled=this.NormalLineScalnumericUpDown6.Value.ToString();
    }
    else
    {
        NormalLineScaled=this.dataGridView1[this.NormalLineScale,i].Value.ToString();
    }
    if(this.HighlightLineColorcomboBox15.Text=="未选定")
    {
        this.HighlightLineColord=this.ToHexColor(this.HighLightLineColorbutton9.BackColor).ToString();
    }
    else
    {
        this.HighlightLineColord=this.dataGridView1[this.HighlightLineColor,i].Value.ToString();
    }
    if(this.HightlightLineScalecomboBox14.Text=="未选定")
    {
        this.HighlightLineScaled=this.HighlighLineScalnumericUpDown8.Value.ToString();
    }
    else
    {
        this.HighlightLineScaled=this.dataGridView1[this.HighlightLineScale,i].Value.ToString();
    }
    if (this.comboBoxLineHight.Text == "未选定")
    {
        this.LineHightd = this.LineHightNumbericUpdown.Value.ToString();
    }
    else
    {
        this.LineHightd = this.dataGridView1[this.LineHight, i].Value.ToString();
    }
    
    if (this.comboBox1LineMode.Text == "未选定")
    {
        this.LineHightModed = this.LineModecomboBox1.Text;
    }
    else
    {
        this.LineHightModed = this.dataGridView1[this.LineHightMode, i].Value.ToString();
    }
                          
    // Without XML styles, every row gets its own generated style named linestyle plus the row
    // index (row 5 gets linestyle5), so the style text grows by one entry per row.
    if (this.checkBoxXmlStyle.Checked == false)
    {
        this.linestyleurl = "linestyle" + i.ToString();
        this.linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
    }
    else
    {
        // With XML styles, the row supplies its own style id and three ready-made style fragments.
        // Each fragment is appended only if linestyletxt does not already contain it as a
        // substring, so rows sharing a style emit it once.
        this.linestyleurl = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
        if (this.linestyletxt.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString()) == false)
        {
            this.linestyletxt += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i].Value.ToString();
        }
        if (this.linestyletxt.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()) == false)
        {
            this.linestyletxt += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
        }
        if (this.linestyletxt.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()) == false)
        {
            this.linestyletxt += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
        }
    }
    


    // The buttons are tested in a different order here, but each branch still pairs one button
    // with one converter: none checked gives raw text, rb_dfmne gives PTKdmf2d, rbDMSLikeDStyle
    // gives RTKdmf2d, and the remaining case (rB_dmsStyle) gives dmf2d.
    if (this.rB_dmsStyle.Checked == false && this.rb_dfmne.Checked == false && this.rbDMSLikeDStyle.Checked == false)
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + desctiptionconid + this.linestyleurl +conattiduemode + this.LineHightModed + linemodend+ this.dataGridView1[this.LonLatColumn, i].Value.ToString()+lineplaceend;
    }
    else if (this.rb_dfmne.Checked == true)
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + desctiptionconid + this.linestyleurl + conattiduemode + this.LineHightModed + linemodend + this.PTKdmf2d(this.dataGridView1[this.LonLatColumn, i].Value.ToString()) + lineplaceend;
    }
    else if (this.rbDMSLikeDStyle.Checked == true)
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + desctiptionconid + this.linestyleurl +conattiduemode +this.LineHightModed + linemodend +this.RTKdmf2d(this.dataGridView1[this.LonLatColumn, i].Value.ToString()) + lineplaceend;
    }
    else
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + desctiptionconid + this.linestyleurl + conattiduemode + this.LineHightModed + linemodend + this.dmf2d(this.dataGridView1[this.LonLatColumn, i].Value.ToString()) + lineplaceend;
    }
                            // In this pass LineHightd is not written into the placemark directly;
                            // the height reaches the output only through this call.
                            this.kmldata = ReplaceZeroAltitude(this.kmldata, LineHightd);//当高度为0的时候直接替换
                            description = "";
					        this.linecolcet += this.kmldata;
						}
					}
				}
			}		
           	
   			// Each row holds both endpoints: the start in LongitudeColumn/LatitudeColumn and the
   			// end in endLongitudeColumn/endLatitudeColumn.
   			if(this.isSameRow==true)
			{
				for(int i=LonLatStartRow-1;i<this.dataGridView1.RowCount;i++)
				{
					
					if(this.dataGridView1[LongitudeColumn,i].Value!=null)
					{
						
						// Only the start coordinates are tested for blanks. The end cells must be
						// non-null, because they are read without any check.
						if(this.dataGridView1[LongitudeColumn,i].Value.ToString().Trim()!="" && this.dataGridView1[LatitudeColumn,i].Value.ToString().Trim()!="")
						{
							description="";
							//制作标注描述
							for (int j = 0; j < pointdescriptionarray.Count; j++)
						    {
							   description +="<tr><td>"+this.dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString()+ "</td><td>" + this.dataGridView1[Convert.ToInt32(pointdescriptionarray[j]),i].Value.ToString() + "</td></tr>";
						    }
							description = cadathead + "<table border=\"1\">"+ description + "</table>]]>";
					   #region 线样式style
        if(this.NormalLineColorcomboBox13.Text=="未选定")
        {
            this.NormalLineColord= this.ToHexColor(this.NormalLineColorButton8.BackColor).ToString();
        }
        else
        {
            NormalLineColord=this.dataGridView1[this.NormalLineColor,i].Value.ToString();
        }
        if(this.NormalLineScalecomboBox12.Text=="未选定")
        {
            NormalLineScaled=this.NormalLineScalnumericUpDown6.Value.ToString();
        }
        else
        {
            NormalLineScaled=this.dataGridView1[this.NormalLineScale,i].Value.ToString();
        }
        if(this.HighlightLineColorcomboBox15.Text=="未选定")
        {
            this.HighlightLineColord=this.ToHexColor(this.HighLightLineColorbutton9.BackColor).ToString();
        }
        else
        {
            this.HighlightLineColord=this.dataGridView1[this.HighlightLineColor,i].Value.ToString();
        }
        if(this.HightlightLineScalecomboBox14.Text=="未选定")
        {
            this.HighlightLineScaled=this.HighlighLineScalnumericUpDown8.Value.ToString();
        }
        else
        {
            this.HighlightLineScaled=this.dataGridView1[this.HighlightLineScale,i].Value.ToString();
        }
        // This pass has no XML-style option: a style is always generated per row, and the
        // placemark below refers to it as #linestyle plus i.
        this.linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);

        // One height is used for both ends, so these lines are level.
        if (this.comboBoxLineHight.Text == "未选定")
        {
            this.LineHightd = this.LineHightNumbericUpdown.Value.ToString();
        }
        else
        {
            this.LineHightd = this.dataGridView1[this.LineHight, i].Value.ToString();
        }
        if (this.comboBox1LineMode.Text == "未选定")
        {
            this.LineHightModed = this.LineModecomboBox1.Text;
        }
        else
        {
            this.LineHightModed = this.dataGridView1[this.LineHightMode, i].Value.ToString();
        }  
#endregion
    // Same button-to-converter pairing as the coordinate-list pass.
    if (this.rB_dmsStyle.Checked == false && this.rbDMSLikeDStyle.Checked == false && this.rb_dfmne.Checked == false)
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() +conattiduemode + this.LineHightModed + linemodend + this.dataGridView1[LongitudeColumn,i].Value.ToString()
								                     + "," + this.dataGridView1[this.LatitudeColumn, i].Value.ToString() +"," + LineHightd + " " + this.dataGridView1[this.endLongitudeColumn, i].Value.ToString() + "," + this.dataGridView1[this.endLatitudeColumn, i].Value.ToString() + "," + LineHightd + lineplaceend;
    }
    else if (this.rbDMSLikeDStyle.Checked == true)
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString()+conattiduemode+this.LineHightModed+ linemodend + this.RTKdmf2d(this.dataGridView1[LongitudeColumn,i].Value.ToString())
									                    + "," +this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString())+ "," + LineHightd + " " + this.RTKdmf2d(this.dataGridView1[this.endLongitudeColumn, i].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;

    }
    else if (this.rb_dfmne.Checked == true)
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString()+conattiduemode+this.LineHightModed+ linemodend + this.PTKdmf2d(this.dataGridView1[LongitudeColumn,i].Value.ToString())
									                    + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString())+ "," + LineHightd + " " + this.PTKdmf2d(this.dataGridView1[this.endLongitudeColumn, i].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;

    }
    else
    {
        this.kmldata = conplacemarkname + this.creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + this.LineHightModed + linemodend + this.dmf2d(this.dataGridView1[LongitudeColumn, i].Value.ToString())
                                                                + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, i].Value.ToString()) + "," + LineHightd + " " + this.dmf2d(this.dataGridView1[this.endLongitudeColumn, i].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[endLatitudeColumn, i].Value.ToString()) + "," + LineHightd + lineplaceend;

    }				
        	description = "";
             this.linecolcet += this.kmldata;
						}
					}
				}
			}
            // This runs after all passes and assigns rather than appends. So when isSameColumn is
            // set, the per-row styles from the other two passes are dropped, and only the
            // lineshare style used by the pairwise placemarks remains.
            if (this.isSameColumn == true)
            {
                // The shared style always takes the form's buttons and up-downs, never per-row
                // columns.
                this.linestyletxt=cr.creatlinearraystyle("lineshare", this.ToHexColor(this.NormalLineColorButton8.BackColor).ToString(), this.NormalLineScalnumericUpDown6.Value.ToString(), this.ToHexColor(this.HighLightLineColorbutton9.BackColor), this.HighlighLineScalnumericUpDown8.Value.ToString());
            }
            string filename1 = savepath;
            // The comparison is case-sensitive and keeps any other extension: route becomes
            // route.kml, route.txt becomes route.txt.kml, and route.KML becomes route.KML.kml.
            if (Path.GetExtension(savepath) != ".kml")
            {
                filename1 += ".kml";
            }
			// Styles come before placemarks, and the whole document is written in one call,
			// replacing any existing file at that path.
			File.WriteAllText(filename1,kmlstartconname+ Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName)+"</name>"+this.linestyletxt+this.linecolcet+"</Document></kml>");
			
			// The returned text is rebuilt from the same fields, so it matches what was written.
			return kmlstartconname+ Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName)+"</name>"+this.linestyletxt+this.linecolcet+"</Document></kml>";
		}
		
}


		
}
