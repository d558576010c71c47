/*
 * Turns the rows of the loaded grid into point placemarks and saves them as KML and a KMZ package,
 * plus other GIS formats in the ungrouped case. The menu handler first reads column choices and
 * styling defaults from the form and sums the distances between consecutive coordinate rows. It
 * then either groups rows into Folder elements by a chosen kind column, or writes them flat with
 * altitude and per-point distance text. Placemark XML, style XML and the image path lists pics and
 * icons are built up in form fields across the row loop, so they are reset before it and read only
 * after it. The save step writes the .kml, packs it with images into a .kmz, and then deletes or
 * extracts the temporary copies.
 */
using Ionic.Zip;
using KML处理专家;
using MyPinYin;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
namespace EXCEL转KML高级模式通用版本改版
{
	public partial class Form1 : Form
	{
		/// <summary>
		/// Runs the whole conversion on one click. Exceptions from parsing, grid access or file
		/// writes are not caught here. The finally block only re-enables button3 before they
		/// propagate.
		/// </summary>
		private void 生成点ToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// With width 300 and height 200 this becomes the text "width="300" height="200, with a
			// leading quote and no closing quote. It is taken from the two numeric boxes at click
			// time.
			this.picWH = "\"width=\"" + this.PicW_numericUpDown16.Value.ToString() + "\" height=\"" + this.PicH_numericUpDown17.Value.ToString();
			// The cast from decimal to int truncates any fraction, so 800.6 becomes 800.
			this.ThumbnailMaxImageLength = (int)this.ThumbnailMaxImageLength_num.Value;
			// icons tracks files placed at the root of the KMZ and is cleared on every run. pics,
			// the images placed under files/, is cleared only after a successful save, so a
			// cancelled save dialog leaves its entries for the next run.
			this.icons.Clear();
			// One archive object collects every file for this run, and its entry names are encoded
			// as UTF-8. In grouped output, highlight icons are added to it during the row loop,
			// well before Save is called.
			ZipFile kmlzfile = new ZipFile(Encoding.UTF8);
			// This is only a notice: execution continues after the message box, and nothing is
			// switched off here.
			if (this.cantuse)
			{
				MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
			}
			// The button stays disabled for the duration of the run, and the finally block turns
			// it back on even when a step throws.
			this.button3.Enabled = false;
			try
			{
			// Convert.ToInt32 throws FormatException on non-numeric text, which ends the run
			// before anything is written. TablehasLonStart is not read again in this method.
			this.TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
			// The row loops start at LonLatStartRow - 1, so the typed number is reduced by two to
			// get a grid row index. Typing 3 gives LonLatStartRow 2 and a first processed row
			// index of 1.
			this.LonLatStartRow = Convert.ToInt32(this.textBox6.Text) - 1;
			// Both coordinate columns are required. When either combo still shows the 未选定 text,
			// the button is re-enabled and nothing is built or written.
			if (this.LongitudeColumncomboBox1.Text == "未选定")
			{
				MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
				this.button3.Enabled = true;
			}
			else if (this.LatitudeColumncomboBox1.Text == "未选定")
			{
				this.button3.Enabled = true;
				MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
			}
			else
			{
				// Each SelectedIndex is used directly as a column index into dataGridView1, so
				// each combo's item order must match the grid's column order. For the style
				// combos, the 未选定 text checks further down decide whether that index is read at
				// all.
				this.LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
				this.LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
				this.AltColumn = this.AltcomBox.SelectedIndex;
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
				this.kindtag = this.comboBox1kindtag.SelectedIndex;
				// Every accumulator is a form field that keeps its value between clicks. Without
				// these resets, placemarks and styles from the previous run would be carried into
				// the new file.
				this.pointnamearray.Clear();
				this.pointdescriptionarray.Clear();
				this.pointpicturearray.Clear();
				this.targetexcellist.Clear();
				this.htmltablelist.Clear();
				this.description = "";
				this.yyfg = "";
				this.kmldata = "";
				this.kmldata2 = "";
				this.IconSyle = "";
				this.pointcolect.Clear();
				this.plackname = "";
				this.distanceList.Clear();
				this.linedistance = 0.0;
				this.starttoenddistance = 0.0;
				// Each checked list box stores the grid column index of every checked item as a
				// string. The description and HTML-table lists are turned back into column indexes
				// with Convert.ToInt32, so item i must correspond to grid column i.
				for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
				{
					if (this.IconNameColumns.GetItemChecked(i))
					{
						this.pointnamearray.Add(i.ToString());
					}
				}
				for (int d = 0; d < this.IconInnerTextColumns.Items.Count; d++)
				{
					if (this.IconInnerTextColumns.GetItemChecked(d))
					{
						this.pointdescriptionarray.Add(d.ToString());
					}
				}
				for (int j = 0; j < this.IconInnerImageColumns.Items.Count; j++)
				{
					if (this.IconInnerImageColumns.GetItemChecked(j))
					{
						this.pointpicturearray.Add(j.ToString());
					}
				}
				for (int z = 0; z < this.checkedListBoxTable.Items.Count; z++)
				{
					if (this.checkedListBoxTable.GetItemChecked(z))
					{
						this.htmltablelist.Add(z.ToString());
					}
				}
				for (int i2 = 0; i2 < this.targetexcelname.Items.Count; i2++)
				{
					if (this.targetexcelname.GetItemChecked(i2))
					{
						this.targetexcellist.Add(i2.ToString());
					}
				}
				// First pass: sums the length of every segment between consecutive usable rows
				// into starttoenddistance, which was reset to 0.0 above. Flat output uses this
				// total to show each point's remaining distance to the end.
				this.distanceList.Clear();
				this.linedistance = 0.0;
				// Rows with a null longitude cell, or with blank longitude or latitude text, are
				// skipped entirely.
				for (int i3 = this.LonLatStartRow - 1; i3 < this.dataGridView1.RowCount; i3++)
				{
					if (this.dataGridView1[this.LongitudeColumn, i3].Value != null)
					{
						if (!(this.dataGridView1[this.LongitudeColumn, i3].Value.ToString().Trim() != "") || !(this.dataGridView1[this.LatitudeColumn, i3].Value.ToString().Trim() != ""))
						{
							continue;
						}
						if (this.rB_dmsStyle.Checked)
						{
							// A segment is counted only when a next row exists and its coordinates
							// are non-blank. Convert.ToString turns a null next-row value into an
							// empty string, so a missing cell ends the segment instead of throwing
							// here.
							if (!(i3 < this.dataGridView1.RowCount - 1) || !(Convert.ToString(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value).Trim() != "") || !(Convert.ToString(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value).Trim() != ""))
							{
								continue;
							}
							// GetDistance takes latitude before longitude for each end, the
							// reverse of the lon,lat order written into the KML coordinates. If
							// rows 5, 6 and 7 are all filled, the pass adds distance(5,6) and
							// distance(6,7). If row 6 were blank, neither segment touching it
							// would count.
							this.linedistance = this.GetDistance(Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, i3].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, i3].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value.ToString())));
							this.starttoenddistance += this.linedistance;
						}
						else if (this.rb_dfmne.Checked)
						{
							if (!(i3 < this.dataGridView1.RowCount - 1) || !(Convert.ToString(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value).Trim() != "") || !(Convert.ToString(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value).Trim() != ""))
							{
								continue;
							}
							this.linedistance = this.GetDistance(Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i3].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i3].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value.ToString())));
							this.starttoenddistance += this.linedistance;
						}
						else if (this.rbDMSLikeDStyle.Checked)
						{
							if (!(i3 < this.dataGridView1.RowCount - 1) || !(Convert.ToString(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value).Trim() != "") || !(Convert.ToString(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value).Trim() != ""))
							{
								continue;
							}
							this.linedistance = this.GetDistance(Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i3].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i3].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value.ToString())));
							this.starttoenddistance += this.linedistance;
						}
						else
						{
							if (!(i3 < this.dataGridView1.RowCount - 1) || !(Convert.ToString(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value).Trim() != "") || !(Convert.ToString(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value).Trim() != ""))
							{
								continue;
							}
							this.linedistance = this.GetDistance(Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, i3].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, i3].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, i3 + 1].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, i3 + 1].Value.ToString()));
							this.starttoenddistance += this.linedistance;
						}
					}
				}
				// Only the total is kept from the first pass. distanceList and linedistance are
				// cleared so the flat-output pass can rebuild them point by point.
				this.distanceList.Clear();
				this.linedistance = 0.0;
				// A chosen kind column switches to grouped output, where consecutive rows sharing
				// the same kind value become one KML Folder. This branch writes no altitude column
				// and no distance text.
				if (this.comboBox1kindtag.Text != "未选定")
				{
					// temp1 holds the kind of the folder being filled. It is seeded from the first
					// processed row, so that row never triggers a folder break.
					this.temp1 = this.dataGridView1[this.kindtag, this.LonLatStartRow - 1].Value.ToString();
					// This loop stops before the grid's last row, whereas the distance pass and
					// the flat loop run up to RowCount.
					for (int i4 = this.LonLatStartRow - 1; i4 < this.dataGridView1.RowCount - 1; i4++)
					{
						// Folders follow row order, not distinct values: kinds A, A, B, A give
						// three folders named A, B and A, holding two, one and one placemarks.
						if (this.dataGridView1[this.kindtag, i4].Value.ToString() == this.temp1)
						{
							if (this.dataGridView1[this.LongitudeColumn, i4].Value != null)
							{
								if (this.dataGridView1[this.LongitudeColumn, i4].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, i4].Value.ToString().Trim() != "")
								{
									// The placemark name for this row. It is also the prefix of
									// the per-row style ids built in the style section.
									this.plackname = this.creatpointname(i4);
									// yyfg is the style id written into the placemark after
									// cadatend, and it must match an id created in the style
									// section. With IsShareIconMode it is ABC, the id given to the
									// shared style. In highlight mode it is either the text from
									// the pair-style tag column or name + row index + 号塔.
									// Otherwise it is name + row index + 号塔正常. The row index keeps
									// ids distinct when two rows share a name.
									if (!this.IsShareIconMode)
									{
										if (this.isHightlightMode)
										{
											if (this.checkBoxXmlStyle.Checked)
											{
												this.yyfg = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, i4].Value.ToString();
											}
											else
											{
												this.yyfg = this.plackname + i4.ToString() + "号塔";
											}
										}
										else
										{
											this.yyfg = this.plackname + i4.ToString() + "号塔正常";
										}
									}
									else
									{
										this.yyfg = "ABC";
									}
									// Opens the placemark in both buffers. kmldata is the text
									// that ends up saved; kmldata2 is a parallel copy that differs
									// only in the picture helper it calls.
									this.kmldata = this.kmldata + this.conplacemarkname + this.plackname + this.condescriptiontxt;
									this.kmldata2 = this.kmldata2 + this.conplacemarkname + this.plackname + this.condescriptiontxt;
									// Grouped output renders each selected description column as a
									// header:value fragment inside <hr> tags, in grid column
									// order. For example, header Height with value 35 gives
									// <hr>Height:35</hr>.
									for (int c = 0; c < this.pointdescriptionarray.Count; c++)
									{
										this.description = string.Concat(new string[]
										{
											this.description,
											"<hr>",
											this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[c])].HeaderCell.Value.ToString(),
											":",
											this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[c]), i4].Value.ToString(),
											"</hr>"
										});
									}
									// Each checked HTML-table column passes its cell text to
									// Excel2Html, and the result is appended after the description
									// fragments.
									for (int i5 = 0; i5 < this.htmltablelist.Count; i5++)
									{
										this.description += this.Excel2Html(this.dataGridView1[Convert.ToInt32(this.htmltablelist[i5]), i4].Value.ToString());
									}
									// The advertisement text is appended unless the copy is
									// registered and checkBox1 is checked; both conditions are
									// needed to leave it out.
									if (!this.isreg)
									{
										this.description = this.description + Environment.NewLine + this.advertisement;
									}
									else if (!this.checkBox1.Checked)
									{
										this.description = this.description + Environment.NewLine + this.advertisement;
									}
									// Writes the rest of the placemark in this order: picture and
									// description between cadathead and cadatend, the style id,
									// yyyy, longitude, a comma, latitude, and finally qjzbsj. KML
									// expects longitude first, so the two columns must not be
									// swapped. This branch converts both values with dmf2d,
									// matching the distance pass.
									if (this.rB_dmsStyle.Checked)
									{
										// kmldata uses creatpointinnerpictureforkmz and kmldata2
										// uses creatpointinnerpicture; otherwise the two strings
										// are built identically.
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.dmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.dmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
									}
									else if (this.rb_dfmne.Checked)
									{
										// Same layout, converting both coordinates with PTKdmf2d
										// for the rb_dfmne format.
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
									}
									else if (this.rbDMSLikeDStyle.Checked)
									{
										// Same layout, converting both coordinates with RTKdmf2d
										// for the rbDMSLikeDStyle format.
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
									}
									else
									{
										// With no format radio checked, the cell text is written
										// verbatim, so it must already be a plain number.
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dataGridView1[this.LongitudeColumn, i4].Value.ToString(),
											",",
											this.dataGridView1[this.LatitudeColumn, i4].Value.ToString(),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dataGridView1[this.LongitudeColumn, i4].Value.ToString(),
											",",
											this.dataGridView1[this.LatitudeColumn, i4].Value.ToString(),
											this.qjzbsj
										});
									}
								}
								// Cleared for every row with a non-null longitude, even one
								// skipped for a blank latitude, so description text never carries
								// into the next placemark. The style values below are also
								// resolved for such skipped rows.
								this.description = "";
								// Each style property follows the same three-way rule. 未选定 in its
								// combo means the form's default control is used, a non-blank cell
								// overrides that default, and a blank cell falls back to it. With
								// checkBox5, the normal icon colour cell goes through
								// getColorFromLevelNumber instead of being used as a colour
								// string.
								if (this.NormalIconColorcomboBox7.Text == "未选定")
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
								else if (this.dataGridView1[this.NormalIconColor, i4].Value.ToString().Trim() != "")
								{
									if (this.checkBox5.Checked)
									{
										this.NormalIconColord = this.getColorFromLevelNumber(this.dataGridView1[this.NormalIconColor, i4].Value.ToString());
									}
									else
									{
										this.NormalIconColord = this.dataGridView1[this.NormalIconColor, i4].Value.ToString();
									}
								}
								else
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
								// With checkBox6, the icon scale is the base scale plus the cell
								// value divided by numericUpDown8 and multiplied by
								// numericUpDown6. Base 1, cell 50, numericUpDown8 100 and
								// numericUpDown6 2 give 1 + 50 / 100 × 2 = 2. decimal.Parse throws
								// on non-numeric cells, and a numericUpDown8 of 0 throws
								// DivideByZeroException. Under checkBox6 a blank cell gives 0.0
								// instead of the default.
								if (this.NormalIconScalcomboBox6.Text == "未选定")
								{
									this.NormalIconScald = this.NormalIconScale.Value.ToString();
								}
								else if (this.dataGridView1[this.NormalIconScal, i4].Value.ToString().Trim() != "")
								{
									if (this.checkBox6.Checked)
									{
										this.NormalIconScald = (this.NormalIconScale.Value + decimal.Parse(this.dataGridView1[this.NormalIconScal, i4].Value.ToString()) / this.numericUpDown8.Value * this.numericUpDown6.Value).ToString();
									}
									else
									{
										this.NormalIconScald = this.dataGridView1[this.NormalIconScal, i4].Value.ToString();
									}
								}
								else if (this.checkBox6.Checked)
								{
									this.NormalIconScald = "0.0";
								}
								else
								{
									this.NormalIconScald = this.NormalIconScale.Value.ToString();
								}
								// In grouped output the normal icon always goes under files/ in
								// the archive. The href is files/ plus the file name, and the full
								// source path (the Tag of NormalIcon's background image, or the
								// cell) joins pics, which is packed into the files folder at save
								// time. The Contains check keeps one pics entry per path.
								if (this.NormalIconHrefcomboBox5.Text == "未选定")
								{
									this.NormalIconHrefd = "files/" + Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (!this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString()))
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
								else if (this.dataGridView1[this.NormalIconHref, i4].Value.ToString().Trim() != "")
								{
									this.NormalIconHrefd = "files/" + Path.GetFileName(this.dataGridView1[this.NormalIconHref, i4].Value.ToString());
									if (!this.pics.Contains(this.dataGridView1[this.NormalIconHref, i4].Value.ToString()))
									{
										this.pics.Add(this.dataGridView1[this.NormalIconHref, i4].Value.ToString());
									}
								}
								else
								{
									this.NormalIconHrefd = "files/" + Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (!this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString()))
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
								// Label colour cells are used exactly as written, with no
								// level-number mapping.
								if (this.NormalLabelColorcomboBox1.Text == "未选定")
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
								else if (this.dataGridView1[this.NormalLabelColor, i4].Value.ToString().Trim() != "")
								{
									this.NormalLabelColord = this.dataGridView1[this.NormalLabelColor, i4].Value.ToString();
								}
								else
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
								// Under checkBox6, a non-blank cell does not supply the label
								// scale itself. It only selects the default label scale, while a
								// blank cell gives 0.0. Without checkBox6 the trimmed cell wins
								// over the default.
								if (this.NormalLabelScalcomboBox3.Text == "未选定")
								{
									this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
								}
								else if (this.checkBox6.Checked)
								{
									if (this.dataGridView1[this.NormalLabelScal, i4].Value.ToString().Trim() != "")
									{
										this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
									}
									else
									{
										this.NormalLabelScald = "0.0";
									}
								}
								else
								{
									this.NormalLabelScald = this.dataGridView1[this.NormalLabelScal, i4].Value.ToString().Trim() != "" ? this.dataGridView1[this.NormalLabelScal, i4].Value.ToString().Trim() : this.NormalLabelScale.Value.ToString();
								}
								// Highlight colour and scale use the three-way rule with no
								// mapping or scaling.
								if (this.HighlightIconColorcomboBox9.Text == "未选定")
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
								else if (this.dataGridView1[this.HighlightIconColor, i4].Value.ToString().Trim() != "")
								{
									this.HighlightIconColord = this.dataGridView1[this.HighlightIconColor, i4].Value.ToString();
								}
								else
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
								if (this.HighlightIconScalecomboBox8.Text == "未选定")
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
								else if (this.dataGridView1[this.HighlightIconScale, i4].Value.ToString().Trim() != "")
								{
									this.HighlightIconScaled = this.dataGridView1[this.HighlightIconScale, i4].Value.ToString();
								}
								else
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
								// The default highlight icon is placed at the archive root rather
								// than under files/, so its href is the bare file name. It is
								// added to the zip at once, and the icons list stops a second
								// AddFile for the same path, since DotNetZip rejects a repeated
								// entry name.
								if (this.HighlightIconHrefcomboBox4.Text == "未选定")
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (!this.icons.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString()))
									{
										kmlzfile.AddFile(this.HiglightIcon.BackgroundImage.Tag.ToString(), "");
										this.icons.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
								else if (this.dataGridView1[this.HighlightIconHref, i4].Value.ToString().Trim() != "")
								{
									// A per-row highlight icon from the sheet goes under files/
									// through pics, like the normal icon.
									this.HighlightIconHrefd = "files/" + Path.GetFileName(this.dataGridView1[this.HighlightIconHref, i4].Value.ToString());
									if (!this.pics.Contains(this.dataGridView1[this.HighlightIconHref, i4].Value.ToString()))
									{
										this.pics.Add(this.dataGridView1[this.HighlightIconHref, i4].Value.ToString());
									}
								}
								else
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (!this.icons.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString()))
									{
										kmlzfile.AddFile(this.HiglightIcon.BackgroundImage.Tag.ToString(), "");
										this.icons.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
								// Highlight label colour and scale follow the same rule as the
								// highlight icon values.
								if (this.HighlightLabelColorcomboBox11.Text == "未选定")
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
								else if (this.dataGridView1[this.HighlightLabelColor, i4].Value.ToString().Trim() != "")
								{
									this.HighlightLabelColord = this.dataGridView1[this.HighlightLabelColor, i4].Value.ToString();
								}
								else
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
								if (this.HighlightLabelScalecomboBox10.Text == "未选定")
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
								else if (this.dataGridView1[this.HighlightLabelScale, i4].Value.ToString().Trim() != "")
								{
									this.HighlightLabelScaled = this.dataGridView1[this.HighlightLabelScale, i4].Value.ToString();
								}
								else
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
								// With shared icons, IconSyle is replaced on every row rather than
								// appended to, so only one style with id ABC remains. The hrefs
								// resolved for the last processed row end up in it. Colours and
								// scales come from the form defaults, never from cells. Placemarks
								// use ABC only when IsShareIconMode is set, so that field and this
								// checkbox must agree.
								if (this.ShareIconCheckedBox.Checked)
								{
									if (this.isHightlightMode)
									{
										this.IconSyle = this.cr.creatpointarraystyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(this.HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HighlightIconHrefd, this.ToHexColor(this.HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
									}
									else
									{
										this.IconSyle = this.cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
									}
								}
								else if (this.isHightlightMode)
								{
									// Highlight mode appends three pieces per row. The first is
									// the text from creatzdyiconfrom for the placemark's id. The
									// other two are a normal style (号塔正常) and a highlight style
									// (号塔高亮) carrying the values resolved above.
									if (!this.checkBoxXmlStyle.Checked)
									{
										this.IconSyle = this.IconSyle + this.creatzdyiconfrom(this.plackname + i4.ToString() + "号塔") + this.creatzdyplacemarkstyle(this.plackname + i4.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald) + this.creatzdyplacemarkstyle(this.plackname + i4.ToString() + "号塔高亮", this.HighlightIconColord, this.HighlightIconScaled, this.HighlightIconHrefd, this.HighlightLabelColord, this.HighlightLabelScaled);
									}
									else
									{
										// Pair, normal and highlight style XML is read from three
										// columns. Each piece is appended only if IconSyle does
										// not already contain that exact text, so rows sharing a
										// style add it once. Because this is a substring test, a
										// piece that already appears inside a longer piece is also
										// skipped.
										if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i4].Value.ToString()))
										{
											this.IconSyle += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i4].Value.ToString();
										}
										if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i4].Value.ToString()))
										{
											this.IconSyle += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i4].Value.ToString();
										}
										if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i4].Value.ToString()))
										{
											this.IconSyle += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i4].Value.ToString();
										}
									}
								}
								else
								{
									// Without highlight mode, one normal style per row is appended
									// under the id name + row index + 号塔正常.
									this.IconSyle += this.creatzdyplacemarkstyle(this.plackname + i4.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald);
								}
							}
						}
						else
						{
							// The kind has changed, so the placemarks gathered so far are wrapped
							// in a Folder named after the previous kind and moved into
							// pointcolect. The new kind becomes temp1. kmldata is set to null,
							// which string concatenation treats as empty, so the next append
							// starts the new folder.
							this.kmldata = "<Folder><name>" + this.temp1 + "</name>" + this.kmldata + "</Folder>";
							this.temp1 = this.dataGridView1[this.kindtag, i4].Value.ToString();
							this.pointcolect.Append(this.kmldata);
							this.kmldata = null;
							// The row that opened the new folder is then processed exactly like a
							// matching row. kmldata2 is not split into folders.
							if (this.dataGridView1[this.LongitudeColumn, i4].Value != null)
							{
								if (this.dataGridView1[this.LongitudeColumn, i4].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, i4].Value.ToString().Trim() != "")
								{
									this.plackname = this.creatpointname(i4);
									if (!this.IsShareIconMode)
									{
										if (this.isHightlightMode)
										{
											if (this.checkBoxXmlStyle.Checked)
											{
												this.yyfg = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, i4].Value.ToString();
											}
											else
											{
												this.yyfg = this.plackname + i4.ToString() + "号塔";
											}
										}
										else
										{
											this.yyfg = this.plackname + i4.ToString() + "号塔正常";
										}
									}
									else
									{
										this.yyfg = "ABC";
									}
									this.kmldata = this.kmldata + this.conplacemarkname + this.plackname + this.condescriptiontxt;
									this.kmldata2 = this.kmldata2 + this.conplacemarkname + this.plackname + this.condescriptiontxt;
									for (int f = 0; f < this.pointdescriptionarray.Count; f++)
									{
										this.description = string.Concat(new string[]
										{
											this.description,
											"<hr>",
											this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[f])].HeaderCell.Value.ToString(),
											":",
											this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[f]), i4].Value.ToString(),
											"</hr>"
										});
									}
									for (int i6 = 0; i6 < this.htmltablelist.Count; i6++)
									{
										this.description += this.Excel2Html(this.dataGridView1[Convert.ToInt32(this.htmltablelist[i6]), i4].Value.ToString());
									}
									if (!this.isreg)
									{
										this.description = this.description + Environment.NewLine + this.advertisement;
									}
									else if (!this.checkBox1.Checked)
									{
										this.description = this.description + Environment.NewLine + this.advertisement;
									}
									if (this.rB_dmsStyle.Checked)
									{
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.dmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.dmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
									}
									else if (this.rb_dfmne.Checked)
									{
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
									}
									else if (this.rbDMSLikeDStyle.Checked)
									{
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i4].Value.ToString()),
											",",
											this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i4].Value.ToString()),
											this.qjzbsj
										});
									}
									else
									{
										this.kmldata = string.Concat(new string[]
										{
											this.kmldata,
											this.cadathead,
											this.creatpointinnerpictureforkmz(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dataGridView1[this.LongitudeColumn, i4].Value.ToString(),
											",",
											this.dataGridView1[this.LatitudeColumn, i4].Value.ToString(),
											this.qjzbsj
										});
										this.kmldata2 = string.Concat(new string[]
										{
											this.kmldata2,
											this.cadathead,
											this.creatpointinnerpicture(i4),
											this.description,
											this.cadatend,
											this.yyfg,
											this.yyyy,
											this.dataGridView1[this.LongitudeColumn, i4].Value.ToString(),
											",",
											this.dataGridView1[this.LatitudeColumn, i4].Value.ToString(),
											this.qjzbsj
										});
									}
								}
								// Style resolution repeats for the row that opened the new folder,
								// with the same rules and the same archive handling as for a
								// matching row.
								this.description = "";
								if (this.NormalIconColorcomboBox7.Text == "未选定")
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
								else if (this.dataGridView1[this.NormalIconColor, i4].Value.ToString().Trim() != "")
								{
									if (this.checkBox5.Checked)
									{
										this.NormalIconColord = this.getColorFromLevelNumber(this.dataGridView1[this.NormalIconColor, i4].Value.ToString());
									}
									else
									{
										this.NormalIconColord = this.dataGridView1[this.NormalIconColor, i4].Value.ToString();
									}
								}
								else
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
								if (this.NormalIconScalcomboBox6.Text == "未选定")
								{
									this.NormalIconScald = this.NormalIconScale.Value.ToString();
								}
								else if (this.dataGridView1[this.NormalIconScal, i4].Value.ToString().Trim() != "")
								{
									if (this.checkBox6.Checked)
									{
										this.NormalIconScald = (this.NormalIconScale.Value + decimal.Parse(this.dataGridView1[this.NormalIconScal, i4].Value.ToString()) / this.numericUpDown8.Value * this.numericUpDown6.Value).ToString();
									}
									else
									{
										this.NormalIconScald = this.dataGridView1[this.NormalIconScal, i4].Value.ToString();
									}
								}
								else if (this.checkBox6.Checked)
								{
									this.NormalIconScald = "0.0";
								}
								else
								{
									this.NormalIconScald = this.NormalIconScale.Value.ToString();
								}
								if (this.NormalIconHrefcomboBox5.Text == "未选定")
								{
									this.NormalIconHrefd = "files/" + Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (!this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString()))
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
								else if (this.dataGridView1[this.NormalIconHref, i4].Value.ToString().Trim() != "")
								{
									this.NormalIconHrefd = "files/" + Path.GetFileName(this.dataGridView1[this.NormalIconHref, i4].Value.ToString());
									if (!this.pics.Contains(this.dataGridView1[this.NormalIconHref, i4].Value.ToString()))
									{
										this.pics.Add(this.dataGridView1[this.NormalIconHref, i4].Value.ToString());
									}
								}
								else
								{
									this.NormalIconHrefd = "files/" + Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (!this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString()))
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
								if (this.NormalLabelColorcomboBox1.Text == "未选定")
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
								else if (this.dataGridView1[this.NormalLabelColor, i4].Value.ToString().Trim() != "")
								{
									this.NormalLabelColord = this.dataGridView1[this.NormalLabelColor, i4].Value.ToString();
								}
								else
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
								if (this.NormalLabelScalcomboBox3.Text == "未选定")
								{
									this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
								}
								else if (this.checkBox6.Checked)
								{
									if (this.dataGridView1[this.NormalLabelScal, i4].Value.ToString().Trim() != "")
									{
										this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
									}
									else
									{
										this.NormalLabelScald = "0.0";
									}
								}
								else
								{
									this.NormalLabelScald = this.dataGridView1[this.NormalLabelScal, i4].Value.ToString().Trim() != "" ? this.dataGridView1[this.NormalLabelScal, i4].Value.ToString().Trim() : this.NormalLabelScale.Value.ToString();
								}
								if (this.HighlightIconColorcomboBox9.Text == "未选定")
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
								else if (this.dataGridView1[this.HighlightIconColor, i4].Value.ToString().Trim() != "")
								{
									this.HighlightIconColord = this.dataGridView1[this.HighlightIconColor, i4].Value.ToString();
								}
								else
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
								if (this.HighlightIconScalecomboBox8.Text == "未选定")
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
								else if (this.dataGridView1[this.HighlightIconScale, i4].Value.ToString().Trim() != "")
								{
									this.HighlightIconScaled = this.dataGridView1[this.HighlightIconScale, i4].Value.ToString();
								}
								else
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
								if (this.HighlightIconHrefcomboBox4.Text == "未选定")
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (!this.icons.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString()))
									{
										kmlzfile.AddFile(this.HiglightIcon.BackgroundImage.Tag.ToString(), "");
										this.icons.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
								else if (this.dataGridView1[this.HighlightIconHref, i4].Value.ToString().Trim() != "")
								{
									this.HighlightIconHrefd = "files/" + Path.GetFileName(this.dataGridView1[this.HighlightIconHref, i4].Value.ToString());
									if (!this.pics.Contains(this.dataGridView1[this.HighlightIconHref, i4].Value.ToString()))
									{
										this.pics.Add(this.dataGridView1[this.HighlightIconHref, i4].Value.ToString());
									}
								}
								else
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (!this.icons.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString()))
									{
										kmlzfile.AddFile(this.HiglightIcon.BackgroundImage.Tag.ToString(), "");
										this.icons.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
								if (this.HighlightLabelColorcomboBox11.Text == "未选定")
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
								else if (this.dataGridView1[this.HighlightLabelColor, i4].Value.ToString().Trim() != "")
								{
									this.HighlightLabelColord = this.dataGridView1[this.HighlightLabelColor, i4].Value.ToString();
								}
								else
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
								if (this.HighlightLabelScalecomboBox10.Text == "未选定")
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
								else if (this.dataGridView1[this.HighlightLabelScale, i4].Value.ToString().Trim() != "")
								{
									this.HighlightLabelScaled = this.dataGridView1[this.HighlightLabelScale, i4].Value.ToString();
								}
								else
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
								if (this.ShareIconCheckedBox.Checked)
								{
									if (this.isHightlightMode)
									{
										this.IconSyle = this.cr.creatpointarraystyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(this.HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HighlightIconHrefd, this.ToHexColor(this.HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
									}
									else
									{
										this.IconSyle = this.cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
									}
								}
								else if (this.isHightlightMode)
								{
									if (!this.checkBoxXmlStyle.Checked)
									{
										this.IconSyle = this.IconSyle + this.creatzdyiconfrom(this.plackname + i4.ToString() + "号塔") + this.creatzdyplacemarkstyle(this.plackname + i4.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald) + this.creatzdyplacemarkstyle(this.plackname + i4.ToString() + "号塔高亮", this.HighlightIconColord, this.HighlightIconScaled, this.HighlightIconHrefd, this.HighlightLabelColord, this.HighlightLabelScaled);
									}
									else
									{
										if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i4].Value.ToString()))
										{
											this.IconSyle += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i4].Value.ToString();
										}
										if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i4].Value.ToString()))
										{
											this.IconSyle += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i4].Value.ToString();
										}
										if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i4].Value.ToString()))
										{
											this.IconSyle += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i4].Value.ToString();
										}
									}
								}
								else
								{
									this.IconSyle += this.creatzdyplacemarkstyle(this.plackname + i4.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald);
								}
							}
						}
					}
					// After the loop, the last open folder is closed under the current kind. If no
					// row was processed, this still yields one empty Folder.
					this.kmldata = "<Folder><name>" + this.temp1 + "</name>" + this.kmldata + "</Folder>";
					this.pointcolect.Append(this.kmldata);
					// Grouped output only offers .kml; the archive name is derived from the chosen
					// path.
					this.saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
					if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
					{
						// kmlstartconname has to leave a name element open, because the file name
						// and </name> follow directly. The styles and all folders come next,
						// closed by </Document></kml>.
						this.kmldata3 = string.Concat(new string[]
						{
							this.kmlstartconname,
							Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName),
							"</name>",
							this.IconSyle,
							this.pointcolect.ToString(),
							"</Document></kml>"
						});
						// kmldata2 is overwritten with the same text as kmldata3, replacing its
						// per-row content; only kmldata3 is written to disk below.
						this.kmldata2 = string.Concat(new string[]
						{
							this.kmlstartconname,
							Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName),
							"</name>",
							this.IconSyle,
							this.pointcolect.ToString(),
							"</Document></kml>"
						});
						string formattedKmlFile = this.saveFileDialog1.FileName;
						// The extension test is case-sensitive: a chosen name of route.KML becomes
						// route.KML.kml, while route.kml is kept as is.
						if (Path.GetExtension(formattedKmlFile) != ".kml")
						{
							formattedKmlFile += ".kml";
						}
						// The .kml is written so it can be added to the archive root. It is
						// deleted once the .kmz has been saved.
						File.WriteAllText(formattedKmlFile, this.kmldata3, Encoding.UTF8);
						kmlzfile.AddFile(formattedKmlFile, "");
						// pics is deduplicated before AddFiles, because each path becomes an entry
						// under files/ and a repeated path would be added twice.
						this.pics = this.DedupStringList(this.pics);
						IEnumerable<string> icoEm = this.pics.OfType<string>();
						kmlzfile.AddFiles(icoEm, "files");
						// Path.ChangeExtension puts the .kmz beside the .kml, so out\a.kml gives
						// out\a.kmz.
						kmlzfile.Save(Path.ChangeExtension(formattedKmlFile, ".kmz"));
						File.Delete(formattedKmlFile);
						// Passes the saved .kmz to unzip together with a folder path made from the
						// .kml's directory and its name without extension, such as out\a.
						this.unzip(Path.ChangeExtension(formattedKmlFile, ".kmz"), Path.GetDirectoryName(formattedKmlFile) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(formattedKmlFile));
						// Clearing pics after a successful save keeps these image paths out of the
						// next run.
						this.pics.Clear();
					}
					this.button3.Enabled = true;
				}
				else
				{
					// Flat output: every usable row becomes a placemark directly in the document,
					// with altitude, optional distance text and a description laid out as an HTML
					// table. Only kmldata is built in this branch.
					for (int i7 = this.LonLatStartRow - 1; i7 < this.dataGridView1.RowCount; i7++)
					{
						if (this.dataGridView1[this.LongitudeColumn, i7].Value != null)
						{
							if (!(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString().Trim() != "") || !(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString().Trim() != ""))
							{
								continue;
							}
							this.plackname = this.creatpointname(i7);
							if (!this.IsShareIconMode)
							{
								if (this.isHightlightMode)
								{
									if (this.checkBoxXmlStyle.Checked)
									{
										this.yyfg = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, i7].Value.ToString();
									}
									else
									{
										this.yyfg = this.plackname + i7.ToString() + "号塔";
									}
								}
								else
								{
									this.yyfg = this.plackname + i7.ToString() + "号塔正常";
								}
							}
							else
							{
								this.yyfg = "ABC";
							}
							this.kmldata = this.kmldata + this.conplacemarkname + this.plackname + this.condescriptiontxt;
							this.kmldata2 = this.kmldata2 + this.conplacemarkname + this.plackname + this.condescriptiontxt;
							// Each selected column becomes a two-cell table row holding the header
							// and then the value; the rows are then wrapped in a bordered table.
							for (int h = 0; h < this.pointdescriptionarray.Count; h++)
							{
								this.description = string.Concat(new string[]
								{
									this.description,
									"<tr><td>",
									this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[h])].HeaderCell.Value.ToString(),
									"</td><td>",
									this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[h]), i7].Value.ToString(),
									"</td></tr>"
								});
							}
							// The wrapper is added even when no description columns are checked,
							// giving an empty bordered table ahead of any Excel2Html output.
							this.description = "<table border=\"1\">" + this.description + "</table>";
							for (int i8 = 0; i8 < this.htmltablelist.Count; i8++)
							{
								this.description += this.Excel2Html(this.dataGridView1[Convert.ToInt32(this.htmltablelist[i8]), i7].Value.ToString());
							}
							if (!this.isreg)
							{
								this.description = this.description + Environment.NewLine + this.advertisement;
							}
							else if (!this.checkBox1.Checked)
							{
								this.description = this.description + Environment.NewLine + this.advertisement;
							}
							// altText closes the coordinates with an altitude and an altitudeMode
							// taken from comboBox2's text, and it takes the place of the qjzbsj
							// used in grouped output. With no altitude column the altitude is 0,
							// giving ,0</coordinates><altitudeMode>absolute</altitudeMode>… when
							// comboBox2 shows absolute.
							if (this.AltcomBox.Text == "未选定")
							{
								this.altText = ",0</coordinates><altitudeMode>" + this.comboBox2.Text + "</altitudeMode></Point></Placemark>";
							}
							else
							{
								this.altText = "," + this.dataGridView1[this.AltColumn, i7].Value.ToString() + "</coordinates><altitudeMode>" + this.comboBox2.Text + "</altitudeMode></Point></Placemark>";
							}
							if (this.rB_dmsStyle.Checked)
							{
								// The next-row check matches the first pass, so the segments
								// collected here line up one-for-one with those summed into
								// starttoenddistance. The last point, or a point followed by a
								// blank row, gets no distance text.
								if (i7 < this.dataGridView1.RowCount - 1 && Convert.ToString(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value).Trim() != "" && Convert.ToString(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value).Trim() != "")
								{
									this.linedistance = this.GetDistance(Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value.ToString())));
									this.distanceList.Add(this.linedistance);
									// fulldistance sums every stored segment except the one just
									// added, which is the path length from the first point to this
									// one. With segments of 100, 200 and 300 m, the second point
									// sees distanceList [100, 200]. So fulldistance is 100, the
									// distance to the next point is 200, and the remaining
									// distance is 600 - 100 = 500.
									for (int j2 = 0; j2 < this.distanceList.Count - 1; j2++)
									{
										this.fulldistance += (double)this.distanceList[j2];
									}
									// With distance_checkBox, the three distance lines are placed
									// before the description table in the description text.
									if (this.distance_checkBox.Checked)
									{
										this.description = string.Concat(new string[]
										{
											"距离下一点",
											this.linedistance.ToString(),
											"米",
											Environment.NewLine,
											"距离起点",
											this.fulldistance.ToString(),
											"米",
											Environment.NewLine,
											"距离终点累距",
											(this.starttoenddistance - this.fulldistance).ToString(),
											"米",
											this.description
										});
									}
									// Reset so the next point's sum starts from zero.
									this.fulldistance = 0.0;
								}
								// Flat output writes only kmldata, using the KMZ picture helper
								// and closing with altText.
								this.kmldata = string.Concat(new string[]
								{
									this.kmldata,
									this.cadathead,
									this.creatpointinnerpictureforkmz(i7),
									this.description,
									this.cadatend,
									this.yyfg,
									this.yyyy,
									this.dmf2d(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString()),
									",",
									this.dmf2d(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString()),
									this.altText
								});
							}
							else if (this.rb_dfmne.Checked)
							{
								if (i7 < this.dataGridView1.RowCount - 1 && Convert.ToString(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value).Trim() != "" && Convert.ToString(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value).Trim() != "")
								{
									this.linedistance = this.GetDistance(Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value.ToString())));
									this.distanceList.Add(this.linedistance);
									for (int j3 = 0; j3 < this.distanceList.Count - 1; j3++)
									{
										this.fulldistance += (double)this.distanceList[j3];
									}
									if (this.distance_checkBox.Checked)
									{
										this.description = string.Concat(new string[]
										{
											"距离下一点",
											this.linedistance.ToString(),
											"米",
											Environment.NewLine,
											"距离起点",
											this.fulldistance.ToString(),
											"米",
											Environment.NewLine,
											"距离终点累距",
											(this.starttoenddistance - this.fulldistance).ToString(),
											"米",
											this.description
										});
									}
									this.fulldistance = 0.0;
								}
								this.kmldata = string.Concat(new string[]
								{
									this.kmldata,
									this.cadathead,
									this.creatpointinnerpictureforkmz(i7),
									this.description,
									this.cadatend,
									this.yyfg,
									this.yyyy,
									this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString()),
									",",
									this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString()),
									this.altText
								});
							}
							else if (this.rbDMSLikeDStyle.Checked)
							{
								if (i7 < this.dataGridView1.RowCount - 1 && Convert.ToString(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value).Trim() != "" && Convert.ToString(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value).Trim() != "")
								{
									this.linedistance = this.GetDistance(Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value.ToString())));
									this.distanceList.Add(this.linedistance);
									for (int j4 = 0; j4 < this.distanceList.Count - 1; j4++)
									{
										this.fulldistance += (double)this.distanceList[j4];
									}
									if (this.distance_checkBox.Checked)
									{
										this.description = string.Concat(new string[]
										{
											"距离下一点",
											this.linedistance.ToString(),
											"米",
											Environment.NewLine,
											"距离起点",
											this.fulldistance.ToString(),
											"米",
											Environment.NewLine,
											"距离终点累距",
											(this.starttoenddistance - this.fulldistance).ToString(),
											"米",
											this.description
										});
									}
									this.fulldistance = 0.0;
								}
								this.kmldata = string.Concat(new string[]
								{
									this.kmldata,
									this.cadathead,
									this.creatpointinnerpictureforkmz(i7),
									this.description,
									this.cadatend,
									this.yyfg,
									this.yyyy,
									this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString()),
									",",
									this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString()),
									this.altText
								});
							}
							else
							{
								if (i7 < this.dataGridView1.RowCount - 1 && Convert.ToString(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value).Trim() != "" && Convert.ToString(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value).Trim() != "")
								{
									this.linedistance = this.GetDistance(Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, i7].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, i7].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, i7 + 1].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, i7 + 1].Value.ToString()));
									this.distanceList.Add(this.linedistance);
									for (int j5 = 0; j5 < this.distanceList.Count - 1; j5++)
									{
										this.fulldistance += (double)this.distanceList[j5];
									}
									if (this.distance_checkBox.Checked)
									{
										this.description = string.Concat(new string[]
										{
											"距离下一点",
											this.linedistance.ToString(),
											"米",
											Environment.NewLine,
											"距离起点",
											this.fulldistance.ToString(),
											"米",
											Environment.NewLine,
											"距离终点累距",
											(this.starttoenddistance - this.fulldistance).ToString(),
											"米",
											this.description
										});
									}
									this.fulldistance = 0.0;
								}
								this.kmldata = string.Concat(new string[]
								{
									this.kmldata,
									this.cadathead,
									this.creatpointinnerpictureforkmz(i7),
									this.description,
									this.cadatend,
									this.yyfg,
									this.yyyy,
									this.dataGridView1[this.LongitudeColumn, i7].Value.ToString(),
									",",
									this.dataGridView1[this.LatitudeColumn, i7].Value.ToString(),
									this.altText
								});
							}
							// The description is cleared before style resolution, so the distance
							// prefix and table never leak into the next point.
							this.description = "";
							if (this.NormalIconColorcomboBox7.Text == "未选定")
							{
								this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
							}
							else if (this.dataGridView1[this.NormalIconColor, i7].Value.ToString().Trim() != "")
							{
								if (this.checkBox5.Checked)
								{
									this.NormalIconColord = this.getColorFromLevelNumber(this.dataGridView1[this.NormalIconColor, i7].Value.ToString());
								}
								else
								{
									this.NormalIconColord = this.dataGridView1[this.NormalIconColor, i7].Value.ToString();
								}
							}
							else
							{
								this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
							}
							if (this.NormalIconScalcomboBox6.Text == "未选定")
							{
								this.NormalIconScald = this.NormalIconScale.Value.ToString();
							}
							else if (this.dataGridView1[this.NormalIconScal, i7].Value.ToString().Trim() != "")
							{
								if (this.checkBox6.Checked)
								{
									this.NormalIconScald = (this.NormalIconScale.Value + decimal.Parse(this.dataGridView1[this.NormalIconScal, i7].Value.ToString()) / this.numericUpDown8.Value * this.numericUpDown6.Value).ToString();
								}
								else
								{
									// This branch trims the cell before using it as the scale; the
									// grouped branches write it untrimmed.
									this.NormalIconScald = this.dataGridView1[this.NormalIconScal, i7].Value.ToString().Trim();
								}
							}
							else if (this.checkBox6.Checked)
							{
								this.NormalIconScald = "0.0";
							}
							else
							{
								this.NormalIconScald = this.NormalIconScale.Value.ToString();
							}
							if (this.NormalIconHrefcomboBox5.Text == "未选定")
							{
								// Unlike grouped output, the default normal icon here goes to the
								// archive root through icons, and its href is the bare file name.
								this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
								if (!this.icons.Contains(this.NormalIcon.BackgroundImage.Tag.ToString()))
								{
									this.icons.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
								}
							}
							else if (this.dataGridView1[this.NormalIconHref, i7].Value.ToString().Trim() != "" && !this.dataGridView1[this.NormalIconHref, i7].Value.ToString().StartsWith("http:") && !this.dataGridView1[this.NormalIconHref, i7].Value.ToString().StartsWith("https:"))
							{
								// A local file path in the cell is packed under files/. Cells
								// starting with http: or https: skip this branch and are used as
								// the href unchanged.
								this.NormalIconHrefd = "files/" + Path.GetFileName(this.dataGridView1[this.NormalIconHref, i7].Value.ToString());
								if (!this.pics.Contains(this.dataGridView1[this.NormalIconHref, i7].Value.ToString()))
								{
									this.pics.Add(this.dataGridView1[this.NormalIconHref, i7].Value.ToString());
								}
							}
							else if (this.dataGridView1[this.NormalIconHref, i7].Value.ToString().Trim() == "")
							{
								// A blank cell falls back to the default icon at the root.
								this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
								if (!this.icons.Contains(this.NormalIcon.BackgroundImage.Tag.ToString()))
								{
									this.icons.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								// Only web addresses reach this branch, so the href points outside
								// the archive and nothing is packed.
								this.NormalIconHrefd = this.dataGridView1[this.NormalIconHref, i7].Value.ToString();
							}
							if (this.NormalLabelColorcomboBox1.Text == "未选定")
							{
								this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
							}
							else if (this.dataGridView1[this.NormalLabelColor, i7].Value.ToString().Trim() != "")
							{
								this.NormalLabelColord = this.dataGridView1[this.NormalLabelColor, i7].Value.ToString();
							}
							else
							{
								this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
							}
							if (this.NormalLabelScalcomboBox3.Text == "未选定")
							{
								this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
							}
							else if (this.checkBox6.Checked)
							{
								if (this.dataGridView1[this.NormalLabelScal, i7].Value.ToString().Trim() != "")
								{
									this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
								}
								else
								{
									this.NormalLabelScald = "0.0";
								}
							}
							else
							{
								this.NormalLabelScald = this.dataGridView1[this.NormalLabelScal, i7].Value.ToString().Trim() != "" ? this.dataGridView1[this.NormalLabelScal, i7].Value.ToString().Trim() : this.NormalLabelScale.Value.ToString();
							}
							if (this.HighlightIconColorcomboBox9.Text == "未选定")
							{
								this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
							}
							else if (this.dataGridView1[this.HighlightIconColor, i7].Value.ToString().Trim() != "")
							{
								this.HighlightIconColord = this.dataGridView1[this.HighlightIconColor, i7].Value.ToString();
							}
							else
							{
								this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
							}
							if (this.HighlightIconScalecomboBox8.Text == "未选定")
							{
								this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
							}
							else if (this.dataGridView1[this.HighlightIconScale, i7].Value.ToString().Trim() != "")
							{
								this.HighlightIconScaled = this.dataGridView1[this.HighlightIconScale, i7].Value.ToString();
							}
							else
							{
								this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
							}
							// The highlight icon follows the same four-way rule as the normal
							// icon, except that the web-address test trims the cell first.
							if (this.HighlightIconHrefcomboBox4.Text == "未选定")
							{
								this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
								if (!this.icons.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString()))
								{
									this.icons.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
								}
							}
							else if (this.dataGridView1[this.HighlightIconHref, i7].Value.ToString().Trim() != "" && !this.dataGridView1[this.HighlightIconHref, i7].Value.ToString().Trim().StartsWith("http:") && !this.dataGridView1[this.HighlightIconHref, i7].Value.ToString().Trim().StartsWith("https:"))
							{
								this.HighlightIconHrefd = "files/" + Path.GetFileName(this.dataGridView1[this.HighlightIconHref, i7].Value.ToString());
								if (!this.pics.Contains(this.dataGridView1[this.HighlightIconHref, i7].Value.ToString()))
								{
									this.pics.Add(this.dataGridView1[this.HighlightIconHref, i7].Value.ToString());
								}
							}
							else if (this.dataGridView1[this.HighlightIconHref, i7].Value.ToString().Trim() == "")
							{
								this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
								if (!this.icons.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString()))
								{
									this.icons.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								this.HighlightIconHrefd = this.dataGridView1[this.HighlightIconHref, i7].Value.ToString();
							}
							if (this.HighlightLabelColorcomboBox11.Text == "未选定")
							{
								this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
							}
							else if (this.dataGridView1[this.HighlightLabelColor, i7].Value.ToString().Trim() != "")
							{
								this.HighlightLabelColord = this.dataGridView1[this.HighlightLabelColor, i7].Value.ToString();
							}
							else
							{
								this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
							}
							if (this.HighlightLabelScalecomboBox10.Text == "未选定")
							{
								this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
							}
							else if (this.dataGridView1[this.HighlightLabelScale, i7].Value.ToString().Trim() != "")
							{
								this.HighlightLabelScaled = this.dataGridView1[this.HighlightLabelScale, i7].Value.ToString();
							}
							else
							{
								this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
							}
							// The style section works as in grouped output.
							if (this.ShareIconCheckedBox.Checked)
							{
								if (this.isHightlightMode)
								{
									this.IconSyle = this.cr.creatpointarraystyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(this.HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HighlightIconHrefd, this.ToHexColor(this.HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
								}
								else
								{
									this.IconSyle = this.cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
								}
							}
							else if (this.isHightlightMode)
							{
								if (!this.checkBoxXmlStyle.Checked)
								{
									this.IconSyle = this.IconSyle + this.creatzdyiconfrom(this.plackname + i7.ToString() + "号塔") + this.creatzdyplacemarkstyle(this.plackname + i7.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald) + this.creatzdyplacemarkstyle(this.plackname + i7.ToString() + "号塔高亮", this.HighlightIconColord, this.HighlightIconScaled, this.HighlightIconHrefd, this.HighlightLabelColord, this.HighlightLabelScaled);
								}
								else
								{
									if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i7].Value.ToString()))
									{
										this.IconSyle += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, i7].Value.ToString();
									}
									if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i7].Value.ToString()))
									{
										this.IconSyle += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, i7].Value.ToString();
									}
									if (!this.IconSyle.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i7].Value.ToString()))
									{
										this.IconSyle += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, i7].Value.ToString();
									}
								}
							}
							else
							{
								this.IconSyle += this.creatzdyplacemarkstyle(this.plackname + i7.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald);
							}
						}
					}
					// The filter lists both extensions, but the written file always ends in .kml
					// and the archive name is derived from it.
					this.saveFileDialog1.Filter = "KML&KMZ文件|*.kml;*.kmz";
					// Pre-fills the dialog with the name in textBox4 minus its extension.
					this.saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(this.textBox4.Text);
					if (this.saveFileDialog1.ShowDialog() == DialogResult.OK)
					{
						// kmldata now becomes the full document, replacing the placemark-only text
						// it held.
						this.kmldata = string.Concat(new string[]
						{
							this.kmlstartconname,
							Path.GetFileNameWithoutExtension(this.saveFileDialog1.FileName),
							"</name>",
							this.IconSyle,
							this.kmldata,
							"</Document></kml>"
						});
						string formattedKmlFile2 = this.saveFileDialog1.FileName;
						// The same case-sensitive extension test as in grouped output.
						if (Path.GetExtension(formattedKmlFile2) != ".kml")
						{
							formattedKmlFile2 += ".kml";
						}
						File.WriteAllText(formattedKmlFile2, this.kmldata, Encoding.UTF8);
						// Both variables hold the same path: the .kml's folder plus the result of
						// PinYinConverter.Get applied to the file name. This copy is the one
						// packed into the .kmz and then deleted.
						string pinyinUnicodePath = Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						string pinyinPath = Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						File.WriteAllText(pinyinUnicodePath, this.kmldata, Encoding.UTF8);
						// A third copy under the converted name goes to gisTemp, and it is the
						// input for every format conversion below.
						File.WriteAllText(this.gisTemp + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)), this.kmldata, Encoding.UTF8);
						// Each target folder is the matching convertPath… folder plus the
						// converted file name. It is created on demand even when its conversion
						// checkbox is off.
						this.targetShpFolder = this.convertPathShpPoint + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						if (!Directory.Exists(this.targetShpFolder))
						{
							Directory.CreateDirectory(this.targetShpFolder);
						}
						this.targetCadFolder = this.convertPathCadPoint + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						if (!Directory.Exists(this.targetCadFolder))
						{
							Directory.CreateDirectory(this.targetCadFolder);
						}
						this.targetKmlFolder = this.convertPathKmlPoint + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						if (!Directory.Exists(this.targetKmlFolder))
						{
							Directory.CreateDirectory(this.targetKmlFolder);
						}
						this.targetGmlFolder = this.convertPathGmlPoint + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						if (!Directory.Exists(this.targetGmlFolder))
						{
							Directory.CreateDirectory(this.targetGmlFolder);
						}
						this.targetGpxFolder = this.convertPathGpxPoint + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						if (!Directory.Exists(this.targetGpxFolder))
						{
							Directory.CreateDirectory(this.targetGpxFolder);
						}
						this.targetMapinfoFolder = this.convertPathMapinfoPoint + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2));
						if (!Directory.Exists(this.targetMapinfoFolder))
						{
							Directory.CreateDirectory(this.targetMapinfoFolder);
						}
						// Each checked box runs one conversion with three arguments: the format's
						// enum description, an output path in the target folder with the matching
						// extension, and the gisTemp copy as input. For a converted name N.kml,
						// the shapefile path is convertPathShpPoint\N.kml\N.shp. MoveGisFolder
						// then receives the target folder and a folder beside the .kml named after
						// the file plus Shp文件.
						if (this.checkBox8.Checked)
						{
							this.gisconvert.convertGisFile(this.gisconvert.GetEnumDescription(ogr2ogr.filetype.shp), Path.ChangeExtension(this.targetShpFolder + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)), ".shp"), this.gisTemp + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)));
							this.MoveGisFolder(this.targetShpFolder, Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(formattedKmlFile2) + "Shp文件");
						}
						// DXF output is handled the same way and moved to a folder whose name ends
						// in CAD文件.
						if (this.checkBox9.Checked)
						{
							this.gisconvert.convertGisFile(this.gisconvert.GetEnumDescription(ogr2ogr.filetype.dxf), Path.ChangeExtension(this.targetCadFolder + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)), ".dxf"), this.gisTemp + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)));
							this.MoveGisFolder(this.targetCadFolder, Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(formattedKmlFile2) + "CAD文件");
						}
						// GML output goes to a folder whose name ends in GML文件.
						if (this.checkBox10.Checked)
						{
							this.gisconvert.convertGisFile(this.gisconvert.GetEnumDescription(ogr2ogr.filetype.gml), Path.ChangeExtension(this.targetGmlFolder + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)), ".gml"), this.gisTemp + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)));
							this.MoveGisFolder(this.targetGmlFolder, Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(formattedKmlFile2) + "GML文件");
						}
						// GPX output goes to a folder whose name ends in Gpx文件.
						if (this.checkBox11.Checked)
						{
							this.gisconvert.convertGisFile(this.gisconvert.GetEnumDescription(ogr2ogr.filetype.gpx), Path.ChangeExtension(this.targetGpxFolder + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)), ".gpx"), this.gisTemp + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)));
							this.MoveGisFolder(this.targetGpxFolder, Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(formattedKmlFile2) + "Gpx文件");
						}
						// MapInfo output uses the .tab extension and goes to a folder whose name
						// ends in Mapinfo文件.
						if (this.checkBox12.Checked)
						{
							this.gisconvert.convertGisFile(this.gisconvert.GetEnumDescription(ogr2ogr.filetype.mapinfo), Path.ChangeExtension(this.targetMapinfoFolder + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)), ".tab"), this.gisTemp + Path.DirectorySeparatorChar.ToString() + PinYinConverter.Get(Path.GetFileName(formattedKmlFile2)));
							this.MoveGisFolder(this.targetMapinfoFolder, Path.GetDirectoryName(formattedKmlFile2) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(formattedKmlFile2) + "Mapinfo文件");
						}
						// Archive layout for flat output: images from pics under files/, while
						// icons and the converted-name .kml sit at the root. The archive is saved
						// as a .kmz beside the chosen .kml.
						this.pics = this.DedupStringList(this.pics);
						IEnumerable<string> kmlEm = this.pics.OfType<string>();
						IEnumerable<string> icoEm2 = this.icons.OfType<string>();
						kmlzfile.AddFiles(kmlEm, "files");
						kmlzfile.AddFiles(icoEm2, "");
						// The archive holds the converted-name copy, so the .kml inside the .kmz
						// is named by PinYinConverter.Get rather than by the user's choice.
						kmlzfile.AddFile(pinyinPath, "");
						kmlzfile.Save(Path.ChangeExtension(formattedKmlFile2, ".kmz"));
						// The gisTemp copy is left in place; only the converted-name copy beside
						// the .kml is deleted here.
						File.Delete(pinyinPath);
						this.pics.Clear();
					}
				}
				// Shown after either branch, whether or not the save dialog was accepted.
				MessageBox.Show("已经生成点文件");
				this.button3.Enabled = true;
			}
			}
			finally
			{
				// Runs on every exit from the try, including exceptions and the 未选定 paths, so the
				// button is not left disabled.
				this.button3.Enabled = true;
			}
		}
	}
}
