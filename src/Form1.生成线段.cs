/*
 * Builds a KML file of line segments from the rows loaded into dataGridView1, then can convert it
 * to other GIS formats and export a distance sheet. The click handler copies column choices and
 * style settings from the form into fields, then runs up to three independent row loops chosen by
 * isSameColumn, isinsamexls and isSameRow: consecutive rows joined pairwise, one cell holding a
 * whole coordinate list, or start and end coordinates on the same row. Each loop appends Placemark
 * text to linecolcet and style text to linestyletxt, and both are written between a shared header
 * and footer. A distance column is inserted into the grid at the start and removed at the end, so
 * its values outlive the run only through the Excel export. ReplaceZeroAltitude serves the
 * coordinate-list mode by putting the chosen line height in place of zero heights.
 */
#define TRIAL
#define 大区跟进定位
#define HJD转换行政区名
#define 全市
#define addcsvfile
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using System.Text;
using System.Windows.Forms;
using KML处理专家;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.FileSystem;
using NPOI.SS.UserModel;
namespace EXCEL转KML高级模式通用版本改版
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Menu handler that does the whole job in one pass: grid setup, reading settings, building
		/// Placemarks, writing the file, optional format conversions and Excel export, then grid
		/// cleanup. Every path that does not return early ends at the column removal and the "已经生成"
		/// message, including the cantuse branch and a cancelled save dialog.
		/// </summary>
		private void 生成线段ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// The try covers only the column insertion. With no columns loaded, Count - 1 is -1
			// and Insert throws, so the user is told no data was imported and nothing else runs.
			try
			{
				// distDGV refers to the same grid as dataGridView1, so distances written through
				// distDGV show up in the grid the loops read from.
				distDGV = dataGridView1;
				DataGridViewTextBoxColumn AddAxixColumns = new DataGridViewTextBoxColumn();
				// The new column goes just before the last one. With 5 columns it lands at index 4
				// and the old last column moves to 5. Removing at Count - 2 later (6 - 2 = 4)
				// takes out this same column.
				var insertColumnIndex = distDGV.Columns.Count - 1;
				AddAxixColumns.HeaderText = "当前点与下一点距离";
				distDGV.Columns.Insert(insertColumnIndex, AddAxixColumns);
				// columncount keeps the inserted column's index; the pairwise loop writes each
				// segment's rounded distance into it.
				columncount = insertColumnIndex;
			}
			catch
			{
				MessageBox.Show("没有导入数据,现出错误");return;
			}
			// When cantuse is set nothing is generated, but control still reaches the column
			// removal and the completion message at the end of the method.
			if (cantuse)
			{
				MessageBox.Show("限止使用此功能,注册后才能使用");
			}
			else
			{
				// button4 stays disabled for the run and is turned back on at 552 or before an
				// early return in the pairwise mode.
				button4.Enabled = false;
				TablehasLonStart =Convert.ToInt32( textBox1.Text);
				// The typed row number is treated as 1-based. The loops then start at
				// LonLatStartRow - 1, so typing 3 gives LonLatStartRow 2 and the first row index
				// read is 1.
				LonLatStartRow = Convert.ToInt32( textBox6.Text)-1;
				// Every column setting below is a SelectedIndex that is later used directly as a
				// grid column index. The settings are only read from the grid when the matching
				// combo box does not show "未选定".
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
				LineHight = comboBoxLineHight.SelectedIndex; LonLatColumn = comboBox1LonLatarray.SelectedIndex;
				LineHightMode = comboBox1LineMode.SelectedIndex;


				// The three lists and the text accumulators are reset so that selections and
				// output from an earlier run do not carry over into this one.
				pointnamearray.Clear();
				pointdescriptionarray.Clear();
				pointpicturearray.Clear();
				kmldata = "";
				linecolcet = "";
				linestyletxt = "";
				sameicon = true;

				// Each checked item's position is stored as a string and later parsed back with
				// Convert.ToInt32 to address a grid column. This only works because the list items
				// follow the grid's column order.
				for (int i = 0; i < IconNameColumns.Items.Count; i++)
				{
					if (IconNameColumns.GetItemChecked(i))
					{
						pointnamearray.Add(i.ToString());

					}
				}


				// The columns checked here become the rows of the description table that each
				// Placemark carries.
				for (int i = 0; i < checkedListBox2.Items.Count; i++)
				{
					if (checkedListBox2.GetItemChecked(i))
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

				string descriptiontxt = "";

				if (!isreg)
				{
					descriptiontxt = descriptiontxt + advertisement;
				}
				// Pairwise mode: row r and row r + 1 form one segment, so N usable consecutive
				// rows give N - 1 segments, and each one is named "start到end".
				if (isSameColumn)
				{

					// Both the longitude and latitude checks undo the column insertion and
					// re-enable button4 before returning, which leaves the grid as it was before
					// the click.
					if (LongitudeColumncomboBox1.Text == "未选定")
					{
						MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
						button4.Enabled = true;
						distDGV.Columns.RemoveAt(distDGV.Columns.Count - 2);
						return;
					}
					if (LatitudeColumncomboBox1.Text == "未选定")
					{
						button4.Enabled = true;
						distDGV.Columns.RemoveAt(distDGV.Columns.Count - 2);
						MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
						return;
					}
					// The upper bound RowCount - 2 keeps r + 1 at or below RowCount - 2, so the
					// row read as the segment end is never the grid's final row.
					for (int r = LonLatStartRow - 1; r < (dataGridView1.RowCount - 2); r++)
					{
						// A segment is emitted only when the current row's longitude cell is
						// non-null and the next row's longitude and latitude are non-blank. Any
						// other row produces no segment.
						if (dataGridView1[LongitudeColumn, r].Value != null)
						{
							if (dataGridView1[LongitudeColumn, (r + 1)].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, (r + 1)].Value.ToString().Trim() != "")
							{
								descriptiontxt = "";
								for (int di = 0; di < pointdescriptionarray.Count; di++)
								{
									// Each selected column becomes one table row holding its
									// header text and this row's value. Only the start row r
									// supplies the description.
									descriptiontxt = descriptiontxt + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[di])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[di]), r].Value.ToString() + "</td></tr>";
								}

								descriptiontxt = "<table border=\"1\">" + descriptiontxt + "</table>";

								// With no height column selected, both ends use the numeric box
								// value. Otherwise each end reads its own row, so the segment can
								// rise or fall between r and r + 1.
								if (comboBoxLineHight.Text == "未选定")
								{
									LineHightd = LineHightNumbericUpdown.Value.ToString();
									LineHightd1 = LineHightd;

								}
								else
								{
									LineHightd = dataGridView1[LineHight, r].Value.ToString();

									LineHightd1 = dataGridView1[LineHight, r+1].Value.ToString();

								}



								if (rB_dmsStyle.Checked)
								{
									// GetDistance receives latitude before longitude for each end.
									// The result is rounded to 2 decimals and placed in front of
									// the table as "这条线大概长约:…米".
									descriptiontxt = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()))), 2).ToString()+"米" + descriptiontxt;
                                    // The same distance is computed again and stored in the
                                    // inserted column on the start row r. The end row's cell is
                                    // filled when that row becomes a start row, or stays empty.
                                    distDGV[columncount, r].Value = Math.Round(GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()))), 2).ToString();
                                    // The closing "]]>" pairs with cadathead, so the picture, the
                                    // distance text and the table sit together inside that wrapped
                                    // section.
                                    descriptiontxt = cadathead + creatpointinnerpicture(r) + descriptiontxt + "]]>";

									kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString()) + "," + LineHightd1 + lineplaceend;



								}
								else if (rb_dfmne.Checked)
								{
									descriptiontxt = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()))), 2).ToString() + "米" + descriptiontxt;

                                    descriptiontxt = cadathead + creatpointinnerpicture(r) + descriptiontxt + "]]>";
                                    distDGV[columncount, r].Value = Math.Round(GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()))), 2).ToString();
                                    kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString()) + "," + LineHightd1 + lineplaceend;



								}
								else if (rbDMSLikeDStyle.Checked)
								{
									descriptiontxt = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()))), 2).ToString() + "米" + descriptiontxt;
                                    descriptiontxt = cadathead + creatpointinnerpicture(r) + descriptiontxt + "]]>";
                                    distDGV[columncount, r].Value = Math.Round(GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()))), 2).ToString();
                                    kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString()) + "," + LineHightd1 + lineplaceend;



								}
								else
								{
									descriptiontxt = "这条线大概长约:" + Math.Round(GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString())), 2).ToString() + "米" + descriptiontxt;

                                    descriptiontxt = cadathead + creatpointinnerpicture(r) + descriptiontxt + "]]>";
                                    distDGV[columncount, r].Value = Math.Round(GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, r].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, (r + 1)].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, (r + 1)].Value.ToString())), 2).ToString();
                                    kmldata = conplacemarkname + creatpointname(r) + "到" + creatpointname(r + 1) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, r].Value.ToString() + "," + dataGridView1[LatitudeColumn, r].Value.ToString() + "," + LineHightd + " " + dataGridView1[LongitudeColumn, (r + 1)].Value.ToString() + "," + dataGridView1[LatitudeColumn, (r + 1)].Value.ToString() + "," + LineHightd1 + lineplaceend;



								}
								// linecolcet gathers the Placemarks of all modes in the order they
								// are produced.
								linecolcet += kmldata;

							}
						}
					}
				}



                // Coordinate-list mode: the cell in LonLatColumn already holds a whole coordinate
                // sequence, which is passed through the selected conversion as one string.
                if (isinsamexls)
                {
                  
                    if (comboBox1LonLatarray.Text == "未选定")
                    {
                        // This early return leaves the inserted distance column in the grid and
                        // re-enables button3.
                        MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置好参数后再转换！");
                       button3.Enabled = true;
                        return;
                    }
                
                    // This loop runs to RowCount, the last row included, and skips only null or
                    // blank coordinate cells.
                    for (int r = LonLatStartRow - 1; r < dataGridView1.RowCount; r++)
                    {
                        if (dataGridView1[LonLatColumn, r].Value != null)
                        {
                            if (dataGridView1[LonLatColumn, r].Value.ToString().Trim() != "")
                            {
                                descriptiontxt = "";
                                for (int di = 0; di < pointdescriptionarray.Count; di++)
                                {
                                    descriptiontxt = descriptiontxt + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[di])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[di]), r].Value.ToString() + "</td></tr>";
                                }
                                // Here the table is wrapped directly in cadathead and "]]>"; no
                                // distance or picture is added in this mode.
                                descriptiontxt = cadathead + "<table border=\"1\">" + descriptiontxt + "</table>]]>";


                                // Each of the four style values comes either from the form
                                // control, when the combo shows "未选定", or from this row's cell.
                                // Every row can therefore get its own colour and width.
                                if (NormalLineColorcomboBox13.Text == "未选定")
                                {
                                    NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();

                                }
                                else
                                {
                                    NormalLineColord = dataGridView1[NormalLineColor, r].Value.ToString();

                                }
                                if (NormalLineScalecomboBox12.Text == "未选定")
                                {
                                    NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
                                }
                                else
                                {
                                    NormalLineScaled = dataGridView1[NormalLineScale, r].Value.ToString();
                                }

                                if (HighlightLineColorcomboBox15.Text == "未选定")
                                {
                                    HighlightLineColord = ToHexColor(HighLightLineColorbutton9.BackColor).ToString();

                                }
                                else
                                {
                                    HighlightLineColord = dataGridView1[HighlightLineColor, r].Value.ToString();

                                }
                                if (HightlightLineScalecomboBox14.Text == "未选定")
                                {
                                    HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
                                }
                                else
                                {
                                    HighlightLineScaled = dataGridView1[HighlightLineScale, r].Value.ToString();
                                }

                                if (comboBoxLineHight.Text == "未选定")
                                {
                                    LineHightd = LineHightNumbericUpdown.Value.ToString();

                                }
                                else
                                {
                                    LineHightd = dataGridView1[LineHight, r].Value.ToString();

                                }

                                if (comboBox1LineMode.Text == "未选定")
                                {
                                    LineHightModed = LineModecomboBox1.Text;
                                }
                                else
                                {
                                    LineHightModed = dataGridView1[LineHightMode, r].Value.ToString();
                                }

                                // Without XML styles, a style with id "linestyle" + row index is
                                // generated from the four values. With XML styles, the row
                                // supplies both the style id and three pieces of style text.
                                if (!checkBoxXmlStyle.Checked)
                                {
                                    linestyleurl = "linestyle" + r.ToString();
                                    linestyletxt += cr.creatlinearraystyle("linestyle" + r.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);
                                }
                                else
                                {
                                    linestyleurl = dataGridView1[comboBoxPairStyletag.SelectedIndex, r].Value.ToString();
                                    // A piece of style text is appended only if linestyletxt does
                                    // not already contain it as a substring, so rows that repeat
                                    // the same style add it just once.
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, r].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxPairStyle.SelectedIndex, r].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, r].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxNormalStyrl.SelectedIndex, r].Value.ToString();
                                    }
                                    if (!linestyletxt.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, r].Value.ToString()))
                                    {
                                        linestyletxt += dataGridView1[comboBoxHightligtStyle.SelectedIndex, r].Value.ToString();
                                    }

                                }







                                // In this mode the else branch is the one that uses dmf2d and the
                                // first branch passes the text through unchanged, the reverse of
                                // the pairwise chain's order. The outcome per radio button is
                                // still the same mapping.
                                if (!rB_dmsStyle.Checked && !rbDMSLikeDStyle.Checked && !rb_dfmne.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dataGridView1[LonLatColumn, r].Value.ToString() + lineplaceend;



                                }
                                else if (rb_dfmne.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LonLatColumn, r].Value.ToString()) + lineplaceend;



                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LonLatColumn, r].Value.ToString()) + lineplaceend;



                                }
                                else
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + desctiptionconid + linestyleurl + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LonLatColumn, r].Value.ToString()) + lineplaceend;



                                }
                                // Runs after the coordinates are in place, so any ",0" heights in
                                // the cell text are replaced by the chosen line height. For
                                // example, with a height of 15, "116.3,39.9,0 116.4,40.0,0"
                                // becomes "…,15 …,15".
                                kmldata = ReplaceZeroAltitude(kmldata, LineHightd);
                                linecolcet += kmldata;

                            }
                        }
                    }
                }




				// Same-row mode: each row is one segment from (LongitudeColumn, LatitudeColumn) to
				// (endLongitudeColumn, endLatitudeColumn). Both ends take that row's single height
				// value.
				if (isSameRow)
				{
					// The loop runs over all rows, and only the start longitude is checked for
					// null. The start longitude and latitude must also be non-blank.
					for (int r = LonLatStartRow - 1; r < (dataGridView1.RowCount); r++)
					{
						if (dataGridView1[LongitudeColumn, r].Value != null)
						{
							if (dataGridView1[LongitudeColumn, (r )].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, (r)].Value.ToString().Trim() != "")
							{
								descriptiontxt = "";
								for (int di = 0; di < pointdescriptionarray.Count; di++)
								{
									// This mode builds the description as "header:value" entries,
									// each in its own hr wrapper, instead of a table.
									descriptiontxt = descriptiontxt+ "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[di])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[di]), r].Value.ToString()+"</hr>";
								}
								descriptiontxt = cadathead + descriptiontxt + "]]>";
								if (NormalLineColorcomboBox13.Text == "未选定")
								{
									NormalLineColord = ToHexColor(NormalLineColorButton8.BackColor).ToString();

								}
								else
								{
									NormalLineColord = dataGridView1[NormalLineColor, r].Value.ToString();

								}
								if (NormalLineScalecomboBox12.Text == "未选定")
								{
									NormalLineScaled = NormalLineScalnumericUpDown6.Value.ToString();
								}
								else
								{
									NormalLineScaled = dataGridView1[NormalLineScale, r].Value.ToString();
								}

								if (HighlightLineColorcomboBox15.Text == "未选定")
								{
									HighlightLineColord = ToHexColor( HighLightLineColorbutton9.BackColor).ToString ();

								}
								else
								{
									HighlightLineColord = dataGridView1[HighlightLineColor, r].Value.ToString();

								}
								if (HightlightLineScalecomboBox14.Text == "未选定")
								{
									HighlightLineScaled = HighlighLineScalnumericUpDown8.Value.ToString();
								}
								else
								{
									HighlightLineScaled = dataGridView1[HighlightLineScale, r].Value.ToString();
								}

								if (comboBoxLineHight.Text == "未选定")
								{
									LineHightd = LineHightNumbericUpdown.Value.ToString();

								}
								else
								{
									LineHightd = dataGridView1[LineHight, r].Value.ToString();

								}

								if (comboBox1LineMode.Text == "未选定")
								{
									LineHightModed = LineModecomboBox1.Text;
								}
								else
								{
									LineHightModed = dataGridView1[LineHightMode, r].Value.ToString();
								}

                                // Every usable row adds its own style, "linestyle" + r, and the
                                // Placemark's styleUrl below is built from the same r so the two
                                // match.
                                linestyletxt += cr.creatlinearraystyle("linestyle" + r.ToString(), NormalLineColord, NormalLineScaled, HighlightLineColord, HighlightLineScaled);



                                if (!rB_dmsStyle.Checked && !rbDMSLikeDStyle.Checked && !rb_dfmne.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + dataGridView1[LongitudeColumn, r].Value.ToString() + "," + dataGridView1[LatitudeColumn, r].Value.ToString() + "," + LineHightd + " " + dataGridView1[endLongitudeColumn, r].Value.ToString() + "," + dataGridView1[endLatitudeColumn, r].Value.ToString() + "," + LineHightd + lineplaceend;
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + RTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + RTKdmf2d(dataGridView1[endLongitudeColumn, r].Value.ToString()) + "," + RTKdmf2d(dataGridView1[endLatitudeColumn, r].Value.ToString()) + "," + LineHightd + lineplaceend;
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + PTKdmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + PTKdmf2d(dataGridView1[endLongitudeColumn, r].Value.ToString()) + "," + PTKdmf2d(dataGridView1[endLatitudeColumn, r].Value.ToString()) + "," + LineHightd + lineplaceend;
                                }
                                else
                                {
                                    kmldata = conplacemarkname + creatpointname(r) + condescriptiontxt + descriptiontxt + "</description><styleUrl>#linestyle" + r.ToString() + conattiduemode + LineHightModed + linemodend + dmf2d(dataGridView1[LongitudeColumn, r].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, r].Value.ToString()) + "," + LineHightd + " " + dmf2d(dataGridView1[endLongitudeColumn, r].Value.ToString()) + "," + dmf2d(dataGridView1[endLatitudeColumn, r].Value.ToString()) + "," + LineHightd + lineplaceend;
                                }
                                // descriptiontxt is cleared after use, although the next row
                                // rebuilds it from empty anyway.
                                descriptiontxt = "";
                                linecolcet += kmldata;

							}
						}
					}
				}




				// The shared "#lineshare" style is built only now, from the form's colour buttons
				// and width boxes. The assignment replaces all of linestyletxt, so styles added
				// earlier by the other modes in this run are dropped.
				if (isSameColumn)
				{


					linestyletxt =cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());

				}

				saveFileDialog1.Filter = "KML文件|*.kml";
				// The suggested name is the imported file's name without extension, with "线段"
				// appended.
				saveFileDialog1.FileName = Path.GetFileNameWithoutExtension (textBox4.Text)+"线段";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
					string filepath = saveFileDialog1.FileName;
					// The extension comparison is case-sensitive, so a name ending in ".KML" gets
					// ".kml" appended as well.
					if (Path.GetExtension(filepath) != ".kml")
					{
						filepath = filepath + ".kml";                        
                    }

					// The document name inside the KML comes from the dialog's file name. It is
					// followed by all styles and then all Placemarks, and the file is written as
					// UTF-8.
					File.WriteAllText(filepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>", Encoding.UTF8);
					// The saved file name is converted by MyPinYin.PinYinConverter. That converted
					// name is used for the copy in gisTemp and for the per-format subfolder names.
					var sstrdst = MyPinYin.PinYinConverter.Get(Path.GetFileName(filepath));
					string srcFilename = filepath;
                    string dstFilename = gisTemp + Path.DirectorySeparatorChar + sstrdst;
                    // The converters read this copy in gisTemp, not the user's file. Passing true
                    // overwrites any earlier copy with the same name.
                    File.Copy(srcFilename, dstFilename,true);
					targetShpFolder = convertPathShpLineSegment + Path.DirectorySeparatorChar + sstrdst;
					// All six format folders are created whether or not their checkboxes are
					// ticked.
					if(!Directory.Exists (targetShpFolder))
					{
						Directory.CreateDirectory(targetShpFolder);
					}
					targetCadFolder = convertPathCadLineSegment + Path.DirectorySeparatorChar + sstrdst;
					if (!Directory.Exists(targetCadFolder))
					{
						Directory.CreateDirectory(targetCadFolder);
					}
					targetKmlFolder = convertPathKmlLineSegment + Path.DirectorySeparatorChar +sstrdst;
					if (!Directory.Exists(targetKmlFolder))
					{
						Directory.CreateDirectory(targetKmlFolder);
					}
					targetGmlFolder = convertPathGmlLineSegment + Path.DirectorySeparatorChar + sstrdst;
					if (!Directory.Exists(targetGmlFolder))
					{
						Directory.CreateDirectory(targetGmlFolder);
					}
					targetGpxFolder = convertPathGpxLineSegment + Path.DirectorySeparatorChar +sstrdst;
					if (!Directory.Exists(targetGpxFolder))
					{
						Directory.CreateDirectory(targetGpxFolder);
					}
					targetMapinfoFolder = convertPathMapinfoLineSegment + Path.DirectorySeparatorChar +sstrdst;
					if (!Directory.Exists(targetMapinfoFolder))
					{
						Directory.CreateDirectory(targetMapinfoFolder);
					}
					if (checkBox8.Checked)
					{
						// The arguments are the format's description taken from the
						// ogr2ogr.filetype enum, the output path with that format's extension, and
						// the temporary KML as input. The result folder is then moved next to the
						// saved KML under a name that ends in the format label.
						gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.shp), Path.ChangeExtension(targetShpFolder + Path.DirectorySeparatorChar + sstrdst, "." + ogr2ogr.filetype.shp.ToString()), gisTemp + Path.DirectorySeparatorChar + sstrdst);
						MoveGisFolder(targetShpFolder, Path.GetDirectoryName(filepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filepath) + "Shp线段文件");
					}
					if (checkBox9.Checked)
					{
						gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.dxf), Path.ChangeExtension(targetCadFolder + Path.DirectorySeparatorChar + sstrdst, "." + ogr2ogr.filetype.dxf.ToString()), gisTemp + Path.DirectorySeparatorChar + sstrdst);
						MoveGisFolder(targetCadFolder, Path.GetDirectoryName(filepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filepath) + "CAD线段文件");
					}
					if (checkBox10.Checked)
					{
						gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gml), Path.ChangeExtension(targetGmlFolder + Path.DirectorySeparatorChar + sstrdst, "." + ogr2ogr.filetype.gml.ToString()), gisTemp + Path.DirectorySeparatorChar + sstrdst);
						MoveGisFolder(targetGmlFolder, Path.GetDirectoryName(filepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filepath) + "GML线段文件");
					}
					if (checkBox11.Checked)
					{
						gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gpx), Path.ChangeExtension(targetGpxFolder + Path.DirectorySeparatorChar + sstrdst, "." + ogr2ogr.filetype.gpx.ToString()), gisTemp + Path.DirectorySeparatorChar + sstrdst);
						MoveGisFolder(targetGpxFolder, Path.GetDirectoryName(filepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filepath) + "Gpx线段文件");
					}
					if (checkBox12.Checked)
					{
						// MapInfo output gets ".tab" here instead of an extension taken from the
						// enum name.
						gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.mapinfo), Path.ChangeExtension(targetMapinfoFolder + Path.DirectorySeparatorChar + sstrdst, ".tab"), gisTemp + Path.DirectorySeparatorChar + sstrdst);
						MoveGisFolder(targetMapinfoFolder, Path.GetDirectoryName(filepath) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(filepath) + "Mapinfo线段文件");
					}


					if (exportDistExcelChk.Checked)
					{
						// The .xls file sits beside the KML under the same base name. It includes
						// the distance column, which still exists at this point.
						ExportExcel(Path.ChangeExtension(filepath,".xls"), distDGV);
					}

                }


				button4.Enabled = true;
			}
			    // Removes the distance column inserted at the start, using the same Count - 2
			    // position it was placed at. This line runs even when the save dialog was
			    // cancelled.
			    distDGV.Columns.RemoveAt(distDGV.Columns.Count-2);
				MessageBox.Show("已经生成");
		}
		/// <summary>只把高度模式之后坐标里的 0 高度换成线高，名称、描述和 0.5 这样的纬度不动</summary>
		private string ReplaceZeroAltitude(string placemark, string height)
		{
			// The coordinates come after the last occurrence of linemodend, so only that tail is
			// rewritten and the name and description in front of it stay unchanged. The string
			// must contain linemodend; if it did not, LastIndexOf would return -1 and Substring
			// would throw.
			int coordstart = placemark.LastIndexOf(linemodend);
			// The pattern matches ",0" only when whitespace or "<" follows it. A height "…,0 " or
			// "…,0</" is replaced, while ",0.5" is left alone because "." follows the zero.
			return placemark.Substring(0, coordstart) + System.Text.RegularExpressions.Regex.Replace(placemark.Substring(coordstart), ",0(?=\\s|<)", "," + height);
		}
	}
}
