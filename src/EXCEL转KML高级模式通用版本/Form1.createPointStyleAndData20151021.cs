/*
 * Builds the KML text for point placemarks and their styles from the rows loaded into
 * dataGridView1. Column choices, colours, scales and icons come from the form's combo boxes, check
 * lists, colour buttons and numeric boxes. A first pass over the rows adds up the legs between
 * consecutive coordinate rows into starttoenddistance, so that the second pass can print, for each
 * point, its distance to the next point, from the start and to the end. The second pass either
 * groups rows into Folder elements by a chosen category column or writes them flat, appending
 * placemark text to kmldata and kmldata2 and style text to IconSyle. Icon image paths met on the
 * way are gathered, without repeats, into pics.
 */
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using MouseKeyboardLibrary;
using EXCEL转KML高级模式通用版本;
using System;
using System.Data.OleDb;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns the style text followed by the placemark text. It returns null when cantuse is
        /// set or when no longitude or latitude column is chosen. The method works through form
        /// fields, not locals, so pics, pointcolect, distanceList, kmldata2 and the per-style
        /// strings keep the values from this run after it returns, and anything else in the form
        /// that reads them sees those values.
        /// </summary>
        public string createPointStyleAndData20151021()
		{
			// The cantuse check comes before any field is touched, so a refused call leaves the
			// output of an earlier run unchanged.
			if (this.cantuse)
			{
				MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
				return null;
			}
			// Convert.ToInt32 throws a FormatException when the box holds text that is not an
			// integer, and nothing in this method catches it.
			this.TablehasLonStart = Convert.ToInt32(this.textBox1.Text);
			// The entered row number is stored minus one, and both loops below begin at
			// LonLatStartRow - 1. An entry of 3 gives LonLatStartRow 2, so the first grid row read
			// is index 1.
			this.LonLatStartRow = Convert.ToInt32(this.textBox6.Text) - 1;
			// The combo text 无 marks a column that is not set. Longitude and latitude are the only
			// settings the method insists on. Every other combo may stay at 无, and then that
			// property takes its value from a form control.
			if (this.LongitudeColumncomboBox1.Text == "无")
			{
				MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
				// button3 is re-enabled before leaving, so the user can choose the missing column
				// and run the conversion again.
				this.button3.Enabled = true;
				return null;
			}
			// The latitude check mirrors the longitude check: it re-enables button3, shows a
			// message and returns null.
			if (this.LatitudeColumncomboBox1.Text == "无")
			{
				this.button3.Enabled = true;
				MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
				return null;
			}
			// The SelectedIndex of each column combo is used directly as a dataGridView1 column
			// index. The combo items must therefore list the grid columns in grid order, with no
			// leading extra item, or every read below hits the wrong column.
			this.LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
			this.LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;
			// These indexes pick the columns that may supply per-row style values. A column index
			// is only read from the grid when its combo text is not 无, so an unused combo's index
			// never reaches a cell lookup.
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
			// kindtag is the column whose value groups rows into folders. It is only read when
			// comboBox1kindtag shows something other than 无.
			this.kindtag = this.comboBox1kindtag.SelectedIndex;
			// The per-run lists and text buffers are emptied here, so placemarks, descriptions and
			// styles from an earlier conversion are not repeated in this one.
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
			this.plackname = "";
			// Each checked-list loop stores the index of every checked item as a string. The
			// indexes are later turned back into numbers with Convert.ToInt32 and used as grid
			// column indexes, so the list items must follow the grid's column order.
			for (int i = 0; i < this.IconNameColumns.Items.Count; i++)
			{
				if (this.IconNameColumns.GetItemChecked(i))
				{
					this.pointnamearray.Add(i.ToString());
				}
			}
			for (int i = 0; i < this.IconInnerTextColumns.Items.Count; i++)
			{
				if (this.IconInnerTextColumns.GetItemChecked(i))
				{
					this.pointdescriptionarray.Add(i.ToString());
				}
			}
			for (int i = 0; i < this.IconInnerImageColumns.Items.Count; i++)
			{
				if (this.IconInnerImageColumns.GetItemChecked(i))
				{
					this.pointpicturearray.Add(i.ToString());
				}
			}
			// htmltablelist holds the columns whose cell text is passed through Excel2Html and
			// appended to each point's description.
			for (int i = 0; i < this.checkedListBoxTable.Items.Count; i++)
			{
				if (this.checkedListBoxTable.GetItemChecked(i))
				{
					this.htmltablelist.Add(i.ToString());
				}
			}
			for (int i = 0; i < this.targetexcelname.Items.Count; i++)
			{
				if (this.targetexcelname.GetItemChecked(i))
				{
					this.targetexcellist.Add(i.ToString());
				}
			}
			// The first pass only computes the total route length into starttoenddistance.
			// distanceList and linedistance are cleared again after it, so the per-point pass
			// starts with no legs recorded.
			this.distanceList.Clear();
			this.linedistance = 0.0;
			// Starts one row above LonLatStartRow, matching the row offset worked through above.
			int j = this.LonLatStartRow - 1;
			while (j < this.dataGridView1.RowCount)
			{
				// A row takes part only when both coordinate cells hold non-blank text. Any other
				// row adds no leg and ends the chain of adjacent rows at that point.
				bool flag = this.dataGridView1[this.LongitudeColumn, j].Value != null && this.dataGridView1[this.LongitudeColumn, j].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j].Value.ToString().Trim() != "";
				if (flag)
				{
					// The four branches differ only in how the cell text becomes a number for
					// GetDistance. checkBox5DMS uses dmf2d, otherwise PTKcheckBox5 uses PTKdmf2d,
					// otherwise RTKcheckBox5 uses RTKdmf2d, and with none ticked the text is
					// parsed as it stands. The first ticked box in that order wins, even when
					// several are ticked.
					bool @checked = this.checkBox5DMS.Checked;
					if (@checked)
					{
						// The last grid row has no row after it, so no leg starts there.
						bool flag2 = j >= this.dataGridView1.RowCount - 1;
						if (!flag2)
						{
							// A leg is measured only between two adjacent valid rows. A blank row
							// between two points means they are never joined, so that stretch adds
							// nothing to the total.
							bool flag3 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
							if (flag3)
							{
								// Each endpoint is passed to GetDistance as latitude first, then
								// longitude, although the coordinates are written to KML in the
								// opposite order further down.
								this.linedistance = this.GetDistance(Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString())));
								// Each measured leg is added into starttoenddistance. Three
								// adjacent valid rows with legs of 100 and 250 add 350.
								this.starttoenddistance += this.linedistance;
							}
						}
					}
					else
					{
						bool checked2 = this.PTKcheckBox5.Checked;
						if (checked2)
						{
							bool flag4 = j >= this.dataGridView1.RowCount - 1;
							if (!flag4)
							{
								bool flag5 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
								if (flag5)
								{
									this.linedistance = this.GetDistance(Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString())));
									this.starttoenddistance += this.linedistance;
								}
							}
						}
						else
						{
							// Same leg measurement again, with RTKdmf2d doing the conversion.
							bool flag6 = this.RTKcheckBox5.Checked;
							if (flag6)
							{
								bool flag7 = j >= this.dataGridView1.RowCount - 1;
								if (!flag7)
								{
									bool flag8 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
									if (flag8)
									{
										this.linedistance = this.GetDistance(Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString())));
										this.starttoenddistance += this.linedistance;
									}
								}
							}
							else
							{
								bool flag9 = j >= this.dataGridView1.RowCount - 1;
								if (!flag9)
								{
									bool flag10 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
									if (flag10)
									{
										this.linedistance = this.GetDistance(Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString()));
										this.starttoenddistance += this.linedistance;
									}
								}
							}
						}
					}
				}
				// The row advances after every row, valid or not, so blank rows are skipped rather
				// than ending the pass.
				int num = j + 1;
				j = num;
			}
			// Resets the leg list and the last leg before the per-point pass, which rebuilds
			// distanceList one leg at a time.
			this.distanceList.Clear();
			this.linedistance = 0.0;
			// Choosing a category column switches to folder output. With 无 the else branch writes
			// all placemarks flat and also computes the per-point distance lines, which the folder
			// branch does not.
			bool flag11 = this.comboBox1kindtag.Text != "无";
			string result;
			if (flag11)
			{
				// temp1 holds the category of the folder being filled. It starts from grid row 1.
				// Whenever a row's category differs, the folder is closed and temp1 moves on to
				// the new value.
				this.temp1 = this.dataGridView1[this.kindtag, 1].Value.ToString();
				j = this.LonLatStartRow - 1;
				// This loop stops one row before the end of the grid, unlike the flat branch,
				// which runs to RowCount.
				while (j < this.dataGridView1.RowCount - 1)
				{
					// Rows stay in one folder only while consecutive rows share a category, so the
					// grid should be sorted by that column. Categories A, A, B, A give three
					// folders: A with two rows, then B, then A again.
					bool flag12 = this.dataGridView1[this.kindtag, j].Value.ToString() == this.temp1;
					if (flag12)
					{
						// A row with a null longitude cell is skipped entirely, including the
						// style steps below.
						bool flag13 = this.dataGridView1[this.LongitudeColumn, j].Value != null;
						if (flag13)
						{
							// A non-null but blank longitude or latitude writes no placemark. The
							// style properties further down are still resolved and appended for
							// such a row.
							bool flag13b = this.dataGridView1[this.LongitudeColumn, j].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j].Value.ToString().Trim() != "";
							if (flag13b)
							{
								// creatpointname(j) gives the placemark name for the row. The same
								// name also prefixes the per-row style ids built below, so names
								// and style references stay paired.
								this.plackname = this.creatpointname(j);
								// yyfg is the style reference written between cadatend and yyyy.
								// In shared-icon mode it is ABC. In XML style mode it comes from
								// the row's comboBoxPairStyletag cell. Otherwise it is built from
								// the name, the row index and a suffix.
								bool flag14 = !this.IsShareIconMode;
								if (flag14)
								{
									bool flag15 = this.isHightlightMode;
									if (flag15)
									{
										bool flag16 = this.checkBoxXmlStyle.Checked;
										if (flag16)
										{
											this.yyfg = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, j].Value.ToString();
										}
										else
										{
											// With name P1 and row 4 the id is P14号塔. Name and row
											// number are joined with no separator, so different
											// name and row pairs can give the same text.
											this.yyfg = this.plackname + j.ToString() + "号塔";
										}
									}
									else
									{
										// Without highlight mode the placemark points at the
										// normal style only, whose id ends in 号塔正常. That matches
										// the id appended to IconSyle in the non-highlight branch.
										this.yyfg = this.plackname + j.ToString() + "号塔正常";
									}
								}
								else
								{
									this.yyfg = "ABC";
								}
								// conplacemarkname, the name and condescriptiontxt open the
								// placemark in both buffers. The two buffers then differ only in
								// the picture part: kmldata uses creatpointinnerpictureforkmz and
								// kmldata2 uses creatpointinnerpicture.
								this.kmldata = this.kmldata + this.conplacemarkname + this.plackname + this.condescriptiontxt;
								this.kmldata2 = this.kmldata2 + this.conplacemarkname + this.plackname + this.condescriptiontxt;
								// num2 is reused as the index for the description-column loop and
								// then for the HTML-table loop below.
								int num2 = 0;
								while (num2 < this.pointdescriptionarray.Count)
								{
									// Each checked description column adds its header text and the
									// row's cell text, wrapped in hr tags. description accumulates
									// over the loop and is cleared after the placemark is written.
									this.description = string.Concat(new string[]
									{
										this.description,
										"<hr>",
										this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[num2])].HeaderCell.Value.ToString(),
										":",
										this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[num2]), j].Value.ToString(),
										"</hr>"
									});
									num2++;
								}
								num2 = 0;
								while (num2 < this.htmltablelist.Count)
								{
									// Each HTML-table column's cell text is converted by
									// Excel2Html and appended after the header and value lines, in
									// the order the columns were checked.
									this.description += this.Excel2Html(this.dataGridView1[Convert.ToInt32(this.htmltablelist[num2]), j].Value.ToString());
									num2++;
								}
								// The advertisement is appended on a new line unless the program
								// is registered and checkBox1 is ticked. Both conditions must hold
								// for it to be left out.
								bool flag17 = !this.isreg;
								if (flag17)
								{
									this.description = this.description + Environment.NewLine + this.advertisement;
								}
								else
								{
									bool flag18 = !this.checkBox1.Checked;
									if (flag18)
									{
										this.description = this.description + Environment.NewLine + this.advertisement;
									}
								}
								// Uses the same conversion order as the first pass. Coordinates
								// are written longitude first, a comma, then latitude, between
								// yyyy and qjzbsj.
								bool flag19 = this.checkBox5DMS.Checked;
								if (flag19)
								{
									// The kmldata variant calls creatpointinnerpictureforkmz for
									// the row's picture part. Everything else matches the kmldata2
									// line that follows.
									this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
									this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
								}
								else
								{
									// PTK conversion branch: the same placemark text, with both
									// coordinates passed through PTKdmf2d.
									bool flag20 = this.PTKcheckBox5.Checked;
									if (flag20)
									{
										this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
										this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
									}
									else
									{
										// RTK conversion branch: the same placemark text, with
										// RTKdmf2d applied to each coordinate.
										bool flag21 = this.RTKcheckBox5.Checked;
										if (flag21)
										{
											this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
											this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
										}
										else
										{
											// The cell text is written unchanged, so whatever the
											// grid holds, including spaces, goes into the
											// coordinates.
											this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dataGridView1[this.LongitudeColumn, j].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, j].Value.ToString() + this.qjzbsj;
											this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dataGridView1[this.LongitudeColumn, j].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, j].Value.ToString() + this.qjzbsj;
										}
									}
								}
							}
							// description is cleared straight after use, so the next row starts
							// empty. The style resolution below runs for every row with a non-null
							// longitude cell, even when no placemark was written.
							this.description = "";
							// Every style property follows one rule. With combo text 无 the value
							// comes from its form control. Otherwise the row's cell is used when
							// non-blank, and a blank cell falls back to the same control.
							bool flag22 = this.NormalIconColorcomboBox7.Text == "无";
							if (flag22)
							{
								// ToHexColor turns the button's BackColor into the colour string
								// the style builders receive.
								this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
							}
							else
							{
								bool flag23 = this.dataGridView1[this.NormalIconColor, j].Value.ToString().Trim() != "";
								if (flag23)
								{
									// With checkBox5 ticked the cell is read as a level number and
									// mapped to a colour by getColorFromLevelNumber. Otherwise the
									// cell text is used as the colour string unchanged.
									bool @checked = this.checkBox5.Checked;
									if (@checked)
									{
										this.NormalIconColord = this.getColorFromLevelNumber(this.dataGridView1[this.NormalIconColor, j].Value.ToString());
									}
									else
									{
										this.NormalIconColord = this.dataGridView1[this.NormalIconColor, j].Value.ToString();
									}
								}
								else
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
							}
							// Icon scale defaults to the NormalIconScale control when no scale
							// column is chosen.
							bool flag24 = this.NormalIconScalcomboBox6.Text == "无";
							if (flag24)
							{
								this.NormalIconScald = this.NormalIconScale.Value.ToString();
							}
							else
							{
								bool flag25 = this.dataGridView1[this.NormalIconScal, j].Value.ToString().Trim() != "";
								if (flag25)
								{
									// With checkBox6 ticked, the scale grows with the cell value:
									// NormalIconScale + cell / numericUpDown8 * numericUpDown6.
									// Base 1, cell 50, numericUpDown8 100 and numericUpDown6 2
									// give 1 + 0.5 * 2 = 2. decimal.Parse throws on a non-numeric
									// cell, and a numericUpDown8 value of 0 raises
									// DivideByZeroException.
									bool @checked = this.checkBox6.Checked;
									if (@checked)
									{
										this.NormalIconScald = (this.NormalIconScale.Value + decimal.Parse(this.dataGridView1[this.NormalIconScal, j].Value.ToString()) / this.numericUpDown8.Value * this.numericUpDown6.Value).ToString();
									}
									else
									{
										this.NormalIconScald = this.dataGridView1[this.NormalIconScal, j].Value.ToString();
									}
								}
								else
								{
									// With checkBox6 ticked, a blank scale cell gives 0.0 instead
									// of the default. Rows without a value then get a zero-size
									// icon rather than the standard one.
									bool checked3 = this.checkBox6.Checked;
									if (checked3)
									{
										this.NormalIconScald = "0.0";
									}
									else
									{
										this.NormalIconScald = this.NormalIconScale.Value.ToString();
									}
								}
							}
							// Icon href resolution: both the style and pics must learn about the
							// image, so each branch sets NormalIconHrefd and adds to pics.
							bool flag26 = this.NormalIconHrefcomboBox5.Text == "无";
							if (flag26)
							{
								// The default icon is the path kept in the Tag of NormalIcon's
								// background image. Only the file name goes into the style, while
								// the full path is kept in pics.
								this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
								// pics receives each distinct path once. The Contains check stops
								// rows that share an icon from adding repeats.
								bool flag27 = !this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString());
								if (flag27)
								{
									this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								bool flag28 = this.dataGridView1[this.NormalIconHref, j].Value.ToString().Trim() != "";
								if (flag28)
								{
									// A href cell is treated as a path in the same way: its file
									// name goes into the style and its full text goes into pics.
									this.NormalIconHrefd = Path.GetFileName(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									bool flag29 = !this.pics.Contains(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									if (flag29)
									{
										this.pics.Add(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									}
								}
								else
								{
									// A blank href cell falls back to the default icon's path,
									// both for the style and for pics.
									this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									bool flag30 = !this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (flag30)
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
							}
							// Label colour takes no level-number mapping: the cell text is used as
							// it stands.
							bool flag31 = this.NormalLabelColorcomboBox1.Text == "无";
							if (flag31)
							{
								this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
							}
							else
							{
								bool flag32 = this.dataGridView1[this.NormalLabelColor, j].Value.ToString().Trim() != "";
								if (flag32)
								{
									this.NormalLabelColord = this.dataGridView1[this.NormalLabelColor, j].Value.ToString();
								}
								else
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
							}
							bool flag33 = this.NormalLabelScalcomboBox3.Text == "无";
							if (flag33)
							{
								this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
							}
							else
							{
								// With checkBox6 ticked, the label scale cell only switches the
								// label on or off. A non-blank cell gives NormalLabelScale and a
								// blank one gives 0.0, and the cell's number is never used.
								// Without checkBox6 the control's value is used whatever the cell
								// holds.
								bool @checked = this.checkBox6.Checked;
								if (@checked)
								{
									bool flag34 = this.dataGridView1[this.NormalLabelScal, j].Value.ToString().Trim() != "";
									if (flag34)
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
									this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
								}
							}
							// Highlight colour follows the same cell-or-default rule as the normal
							// one. No level-number mapping is applied here.
							bool flag35 = this.HighlightIconColorcomboBox9.Text == "无";
							if (flag35)
							{
								this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
							}
							else
							{
								bool flag36 = this.dataGridView1[this.HighlightIconColor, j].Value.ToString().Trim() != "";
								if (flag36)
								{
									this.HighlightIconColord = this.dataGridView1[this.HighlightIconColor, j].Value.ToString();
								}
								else
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
							}
							// Highlight icon scale uses the cell text as it stands, with no
							// proportional scaling and no 0.0 case.
							bool flag37 = this.HighlightIconScalecomboBox8.Text == "无";
							if (flag37)
							{
								this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
							}
							else
							{
								bool flag38 = this.dataGridView1[this.HighlightIconScale, j].Value.ToString().Trim() != "";
								if (flag38)
								{
									this.HighlightIconScaled = this.dataGridView1[this.HighlightIconScale, j].Value.ToString();
								}
								else
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
							}
							// Highlight icon href: its path handling and pics bookkeeping match
							// the normal icon's, using HiglightIcon's image Tag as the default.
							bool flag39 = this.HighlightIconHrefcomboBox4.Text == "无";
							if (flag39)
							{
								this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
								bool flag40 = !this.pics.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString());
								if (flag40)
								{
									this.pics.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								bool flag41 = this.dataGridView1[this.HighlightIconHref, j].Value.ToString().Trim() != "";
								if (flag41)
								{
									this.HighlightIconHrefd = Path.GetFileName(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									bool flag42 = !this.pics.Contains(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									if (flag42)
									{
										this.pics.Add(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									}
								}
								else
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									bool flag43 = !this.pics.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (flag43)
									{
										this.pics.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
							}
							// Highlight label colour: a non-blank cell wins, otherwise
							// HiglightLabelColorbutton's colour.
							bool flag44 = this.HighlightLabelColorcomboBox11.Text == "无";
							if (flag44)
							{
								this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
							}
							else
							{
								bool flag45 = this.dataGridView1[this.HighlightLabelColor, j].Value.ToString().Trim() != "";
								if (flag45)
								{
									this.HighlightLabelColord = this.dataGridView1[this.HighlightLabelColor, j].Value.ToString();
								}
								else
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
							}
							// Highlight label scale: a non-blank cell is used as written,
							// otherwise HiglightLabelScal.
							bool flag46 = this.HighlightLabelScalecomboBox10.Text == "无";
							if (flag46)
							{
								this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
							}
							else
							{
								bool flag47 = this.dataGridView1[this.HighlightLabelScale, j].Value.ToString().Trim() != "";
								if (flag47)
								{
									this.HighlightLabelScaled = this.dataGridView1[this.HighlightLabelScale, j].Value.ToString();
								}
								else
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
							}
							// In shared-icon mode IconSyle is replaced rather than appended, so
							// after the loop it holds a single style with id ABC. That style is
							// built only from the default controls, so row cells never change it.
							bool shareIconChecked = this.ShareIconCheckedBox.Checked;
							if (shareIconChecked)
							{
								bool flag48 = this.isHightlightMode;
								if (flag48)
								{
									// creatpointarraystyle receives the five normal values, then
									// the five highlight values, in colour, scale, icon, label
									// colour, label scale order.
									this.IconSyle = this.cr.creatpointarraystyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(this.HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HiglightIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(this.HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
								}
								else
								{
									// Without highlight mode the shared style carries only the
									// normal values.
									this.IconSyle = this.cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
								}
							}
							else
							{
								// Non-shared highlight mode appends three blocks per row:
								// creatzdyiconfrom for the pair id, then a normal and a highlight
								// style. Their ids end in 号塔, 号塔正常 and 号塔高亮, matching the yyfg
								// written for the placemark.
								bool flag49 = this.isHightlightMode;
								if (flag49)
								{
									bool flag50 = !this.checkBoxXmlStyle.Checked;
									if (flag50)
									{
										// Each row appends its own three blocks with no duplicate
										// check. IconSyle therefore grows with the number of rows.
										this.IconSyle = string.Concat(new string[]
										{
											this.IconSyle,
											this.creatzdyiconfrom(this.plackname + j.ToString() + "号塔"),
											this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald),
											this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔高亮", this.HighlightIconColord, this.HighlightIconScaled, this.HighlightIconHrefd, this.HighlightLabelColord, this.HighlightLabelScaled)
										});
									}
									else
									{
										// In XML style mode the cells already hold style text.
										// Each piece is appended only when IconSyle does not yet
										// contain it, so rows sharing a style add it once. The
										// test is a substring match, so text that happens to
										// appear inside an earlier style is also left out.
										bool flag51 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, j].Value.ToString());
										if (flag51)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, j].Value.ToString();
										}
										bool flag52 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, j].Value.ToString());
										if (flag52)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, j].Value.ToString();
										}
										bool flag53 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, j].Value.ToString());
										if (flag53)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, j].Value.ToString();
										}
									}
								}
								else
								{
									// Without highlight mode only the normal style is appended.
									// Its id matches the 号塔正常 reference set in yyfg.
									this.IconSyle += this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald);
								}
							}
						}
					}
					else
					{
						// A category change closes the finished folder: kmldata is wrapped in
						// Folder and name tags using the old temp1. The order matters, because
						// temp1 must still hold the old category when the name is written and is
						// moved to the new one only afterwards.
						this.kmldata = "<Folder><name>" + this.temp1 + "</name>" + this.kmldata + "</Folder>";
						this.temp1 = this.dataGridView1[this.kindtag, j].Value.ToString();
						// The closed folder is added to pointcolect. The final result is built
						// from pointcolect, not from kmldata.
						this.pointcolect.Append(this.kmldata);
						// kmldata is set to null to start the new folder. C# string concatenation
						// treats null as empty, so the next append starts from nothing.
						this.kmldata = null;
						// The row that opens a new category is processed exactly like a row inside
						// the current one, so it becomes the first placemark of the new folder.
						bool flag54 = this.dataGridView1[this.LongitudeColumn, j].Value != null;
						if (flag54)
						{
							bool flag54b = this.dataGridView1[this.LongitudeColumn, j].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j].Value.ToString().Trim() != "";
							if (flag54b)
							{
								// Name and style reference for the new folder's first row are
								// chosen by the same rules as above.
								this.plackname = this.creatpointname(j);
								bool flag55 = !this.IsShareIconMode;
								if (flag55)
								{
									bool flag56 = this.isHightlightMode;
									if (flag56)
									{
										bool flag57 = this.checkBoxXmlStyle.Checked;
										if (flag57)
										{
											this.yyfg = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, j].Value.ToString();
										}
										else
										{
											this.yyfg = this.plackname + j.ToString() + "号塔";
										}
									}
									else
									{
										this.yyfg = this.plackname + j.ToString() + "号塔正常";
									}
								}
								else
								{
									this.yyfg = "ABC";
								}
								// Placemark header for both buffers, as in the same-category
								// branch.
								this.kmldata = this.kmldata + this.conplacemarkname + this.plackname + this.condescriptiontxt;
								this.kmldata2 = this.kmldata2 + this.conplacemarkname + this.plackname + this.condescriptiontxt;
								// The description is built from the checked columns with hr tags,
								// then the HTML tables, then the advertisement rule.
								int num2 = 0;
								while (num2 < this.pointdescriptionarray.Count)
								{
									this.description = string.Concat(new string[]
									{
										this.description,
										"<hr>",
										this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[num2])].HeaderCell.Value.ToString(),
										":",
										this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[num2]), j].Value.ToString(),
										"</hr>"
									});
									num2++;
								}
								num2 = 0;
								while (num2 < this.htmltablelist.Count)
								{
									this.description += this.Excel2Html(this.dataGridView1[Convert.ToInt32(this.htmltablelist[num2]), j].Value.ToString());
									num2++;
								}
								bool flag58 = !this.isreg;
								if (flag58)
								{
									this.description = this.description + Environment.NewLine + this.advertisement;
								}
								else
								{
									bool flag59 = !this.checkBox1.Checked;
									if (flag59)
									{
										this.description = this.description + Environment.NewLine + this.advertisement;
									}
								}
								// The coordinates use the same conversion order, and each buffer
								// gets its own picture variant.
								bool flag60 = this.checkBox5DMS.Checked;
								if (flag60)
								{
									this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
									this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
								}
								else
								{
									bool flag61 = this.PTKcheckBox5.Checked;
									if (flag61)
									{
										this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
										this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
									}
									else
									{
										bool flag62 = this.RTKcheckBox5.Checked;
										if (flag62)
										{
											this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
											this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
										}
										else
										{
											this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dataGridView1[this.LongitudeColumn, j].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, j].Value.ToString() + this.qjzbsj;
											this.kmldata2 = this.kmldata2 + this.cadathead + this.creatpointinnerpicture(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dataGridView1[this.LongitudeColumn, j].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, j].Value.ToString() + this.qjzbsj;
										}
									}
								}
							}
							// From here the style resolution repeats the same-category branch line
							// for line, including the checkBox5 colour mapping and the checkBox6
							// scale rules.
							this.description = "";
							bool flag63 = this.NormalIconColorcomboBox7.Text == "无";
							if (flag63)
							{
								this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
							}
							else
							{
								bool flag64 = this.dataGridView1[this.NormalIconColor, j].Value.ToString().Trim() != "";
								if (flag64)
								{
									bool @checked = this.checkBox5.Checked;
									if (@checked)
									{
										this.NormalIconColord = this.getColorFromLevelNumber(this.dataGridView1[this.NormalIconColor, j].Value.ToString());
									}
									else
									{
										this.NormalIconColord = this.dataGridView1[this.NormalIconColor, j].Value.ToString();
									}
								}
								else
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
							}
							// Proportional icon scale uses the same formula and the same
							// exceptions as in the same-category branch.
							bool flag65 = this.NormalIconScalcomboBox6.Text == "无";
							if (flag65)
							{
								this.NormalIconScald = this.NormalIconScale.Value.ToString();
							}
							else
							{
								bool flag66 = this.dataGridView1[this.NormalIconScal, j].Value.ToString().Trim() != "";
								if (flag66)
								{
									bool @checked = this.checkBox6.Checked;
									if (@checked)
									{
										this.NormalIconScald = (this.NormalIconScale.Value + decimal.Parse(this.dataGridView1[this.NormalIconScal, j].Value.ToString()) / this.numericUpDown8.Value * this.numericUpDown6.Value).ToString();
									}
									else
									{
										this.NormalIconScald = this.dataGridView1[this.NormalIconScal, j].Value.ToString();
									}
								}
								else
								{
									bool checked4 = this.checkBox6.Checked;
									if (checked4)
									{
										this.NormalIconScald = "0.0";
									}
									else
									{
										this.NormalIconScald = this.NormalIconScale.Value.ToString();
									}
								}
							}
							// Icon href and pics bookkeeping match the same-category branch.
							bool flag67 = this.NormalIconHrefcomboBox5.Text == "无";
							if (flag67)
							{
								this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
								bool flag68 = !this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString());
								if (flag68)
								{
									this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								bool flag69 = this.dataGridView1[this.NormalIconHref, j].Value.ToString().Trim() != "";
								if (flag69)
								{
									this.NormalIconHrefd = Path.GetFileName(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									bool flag69b = !this.pics.Contains(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									if (flag69b)
									{
										this.pics.Add(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									}
								}
								else
								{
									this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									bool flag70 = !this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (flag70)
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
							}
							// The normal label colour and scale rules are unchanged from above.
							bool flag71 = this.NormalLabelColorcomboBox1.Text == "无";
							if (flag71)
							{
								this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
							}
							else
							{
								bool flag72 = this.dataGridView1[this.NormalLabelColor, j].Value.ToString().Trim() != "";
								if (flag72)
								{
									this.NormalLabelColord = this.dataGridView1[this.NormalLabelColor, j].Value.ToString();
								}
								else
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
							}
							bool flag73 = this.NormalLabelScalcomboBox3.Text == "无";
							if (flag73)
							{
								this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
							}
							else
							{
								bool @checked = this.checkBox6.Checked;
								if (@checked)
								{
									bool flag74 = this.dataGridView1[this.NormalLabelScal, j].Value.ToString().Trim() != "";
									if (flag74)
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
									this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
								}
							}
							// The highlight properties use the same cell-or-default rules as
							// above.
							bool flag75 = this.HighlightIconColorcomboBox9.Text == "无";
							if (flag75)
							{
								this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
							}
							else
							{
								bool flag76 = this.dataGridView1[this.HighlightIconColor, j].Value.ToString().Trim() != "";
								if (flag76)
								{
									this.HighlightIconColord = this.dataGridView1[this.HighlightIconColor, j].Value.ToString();
								}
								else
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
							}
							bool flag77 = this.HighlightIconScalecomboBox8.Text == "无";
							if (flag77)
							{
								this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
							}
							else
							{
								bool flag78 = this.dataGridView1[this.HighlightIconScale, j].Value.ToString().Trim() != "";
								if (flag78)
								{
									this.HighlightIconScaled = this.dataGridView1[this.HighlightIconScale, j].Value.ToString();
								}
								else
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
							}
							bool flag79 = this.HighlightIconHrefcomboBox4.Text == "无";
							if (flag79)
							{
								this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
								bool flag79b = !this.pics.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString());
								if (flag79b)
								{
									this.pics.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								bool flag80 = this.dataGridView1[this.HighlightIconHref, j].Value.ToString().Trim() != "";
								if (flag80)
								{
									this.HighlightIconHrefd = Path.GetFileName(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									bool flag80b = !this.pics.Contains(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									if (flag80b)
									{
										this.pics.Add(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									}
								}
								else
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									bool flag80c = !this.pics.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (flag80c)
									{
										this.pics.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
							}
							bool flag81 = this.HighlightLabelColorcomboBox11.Text == "无";
							if (flag81)
							{
								this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
							}
							else
							{
								bool flag82 = this.dataGridView1[this.HighlightLabelColor, j].Value.ToString().Trim() != "";
								if (flag82)
								{
									this.HighlightLabelColord = this.dataGridView1[this.HighlightLabelColor, j].Value.ToString();
								}
								else
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
							}
							bool flag83 = this.HighlightLabelScalecomboBox10.Text == "无";
							if (flag83)
							{
								this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
							}
							else
							{
								bool flag84 = this.dataGridView1[this.HighlightLabelScale, j].Value.ToString().Trim() != "";
								if (flag84)
								{
									this.HighlightLabelScaled = this.dataGridView1[this.HighlightLabelScale, j].Value.ToString();
								}
								else
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
							}
							// The shared-icon style replaces IconSyle, built from the defaults
							// only.
							bool shareIconChecked = this.ShareIconCheckedBox.Checked;
							if (shareIconChecked)
							{
								bool flag85 = this.isHightlightMode;
								if (flag85)
								{
									this.IconSyle = this.cr.creatpointarraystyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(this.HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HiglightIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(this.HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
								}
								else
								{
									this.IconSyle = this.cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIcon.BackgroundImage.Tag.ToString(), this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
								}
							}
							else
							{
								// The per-row highlight styles or the de-duplicated XML style
								// cells are appended as in the same-category branch.
								bool flag86 = this.isHightlightMode;
								if (flag86)
								{
									bool flag87 = !this.checkBoxXmlStyle.Checked;
									if (flag87)
									{
										this.IconSyle = string.Concat(new string[]
										{
											this.IconSyle,
											this.creatzdyiconfrom(this.plackname + j.ToString() + "号塔"),
											this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald),
											this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔高亮", this.HighlightIconColord, this.HighlightIconScaled, this.HighlightIconHrefd, this.HighlightLabelColord, this.HighlightLabelScaled)
										});
									}
									else
									{
										bool flag88 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, j].Value.ToString());
										if (flag88)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, j].Value.ToString();
										}
										bool flag89 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, j].Value.ToString());
										if (flag89)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, j].Value.ToString();
										}
										bool flag90 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, j].Value.ToString());
										if (flag90)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, j].Value.ToString();
										}
									}
								}
								else
								{
									// The normal-only style is appended when highlight mode is
									// off.
									this.IconSyle += this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald);
								}
							}
						}
					}
					// The row advances for valid and skipped rows alike.
					int num = j + 1;
					j = num;
				}
				// The last folder is closed after the loop, because no category change follows it
				// to trigger the close.
				this.kmldata = "<Folder><name>" + this.temp1 + "</name>" + this.kmldata + "</Folder>";
				this.pointcolect.Append(this.kmldata);
				// In folder mode the result is all styles followed by all folders. kmldata2 is
				// overwritten with this text, replacing the copy it accumulated row by row.
				this.kmldata2 = this.IconSyle + this.pointcolect.ToString();
				result = this.kmldata2;
			}
			else
			{
				// Flat mode writes no folders. Each valid row adds one placemark to kmldata, and
				// this is the only branch that writes the distance lines.
				j = this.LonLatStartRow - 1;
				while (j < this.dataGridView1.RowCount)
				{
					// A null longitude cell skips the row entirely, as in folder mode.
					bool flag91 = this.dataGridView1[this.LongitudeColumn, j].Value != null;
					if (flag91)
					{
						bool flag92 = this.dataGridView1[this.LongitudeColumn, j].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j].Value.ToString().Trim() != "";
						if (flag92)
						{
							// The placemark name and style reference follow the same rules as in
							// folder mode.
							this.plackname = this.creatpointname(j);
							bool flag93 = !this.IsShareIconMode;
							if (flag93)
							{
								bool flag94 = this.isHightlightMode;
								if (flag94)
								{
									bool flag95 = this.checkBoxXmlStyle.Checked;
									if (flag95)
									{
										this.yyfg = this.dataGridView1[this.comboBoxPairStyletag.SelectedIndex, j].Value.ToString();
									}
									else
									{
										this.yyfg = this.plackname + j.ToString() + "号塔";
									}
								}
								else
								{
									this.yyfg = this.plackname + j.ToString() + "号塔正常";
								}
							}
							else
							{
								this.yyfg = "ABC";
							}
							// Both buffers receive the placemark header, but only kmldata gets the
							// rest of the placemark below. kmldata2 ends up with headers alone in
							// this mode.
							this.kmldata = this.kmldata + this.conplacemarkname + this.plackname + this.condescriptiontxt;
							this.kmldata2 = this.kmldata2 + this.conplacemarkname + this.plackname + this.condescriptiontxt;
							int num2 = 0;
							while (num2 < this.pointdescriptionarray.Count)
							{
								// Here the description is an HTML table with one row per checked
								// column: the header in the first cell and the row's value in the
								// second.
								this.description = string.Concat(new string[]
								{
									this.description,
									"<tr><td>",
									this.dataGridView1.Columns[Convert.ToInt32(this.pointdescriptionarray[num2])].HeaderCell.Value.ToString(),
									"</td><td>",
									this.dataGridView1[Convert.ToInt32(this.pointdescriptionarray[num2]), j].Value.ToString(),
									"</td></tr>"
								});
								num2++;
							}
							// The table tags are added even when no description columns are
							// checked, which gives an empty table before any Excel2Html output.
							this.description = "<table border=\"1\">" + this.description + "</table>";
							num2 = 0;
							// HTML-table columns are appended after the closing table tag, outside
							// the description table.
							while (num2 < this.htmltablelist.Count)
							{
								this.description += this.Excel2Html(this.dataGridView1[Convert.ToInt32(this.htmltablelist[num2]), j].Value.ToString());
								num2++;
							}
							// Where folder mode appends the advertisement, this branch appends
							// only a newline, under the same registration and checkBox1 condition.
							bool flag96 = !this.isreg;
							if (flag96)
							{
								this.description += Environment.NewLine;
							}
							else
							{
								bool flag97 = !this.checkBox1.Checked;
								if (flag97)
								{
									this.description += Environment.NewLine;
								}
							}
							// The conversion order is the same as before. Each branch measures the
							// leg to the next row with its own converter before writing the
							// placemark.
							bool flag98 = this.checkBox5DMS.Checked;
							if (flag98)
							{
								// Distance text is produced only when the next row is also valid.
								// The last point, and any point followed by a blank row, get no
								// distance lines.
								bool flag99 = j < this.dataGridView1.RowCount - 1;
								if (flag99)
								{
									bool flag100 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
									if (flag100)
									{
										// This recomputes the same leg the first pass measured, so
										// the per-point values agree with the parts of
										// starttoenddistance.
										this.linedistance = this.GetDistance(Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString())), Convert.ToDouble(this.dmf2d(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString())));
										// distanceList gains one entry per measured leg, in row
										// order. Summing every entry except the newest gives the
										// distance from the first measured point to this one. With
										// legs 100 and 250, at the second point the list is [100,
										// 250], fulldistance is 100, and the distance to the end
										// shows starttoenddistance - 100, which is 250 when the
										// total holds 350.
										this.distanceList.Add(this.linedistance);
										// The loop stops at Count - 1, so the leg just added,
										// which leads away from this point, is left out of the
										// distance from the start.
										for (int k = 0; k < this.distanceList.Count - 1; k++)
										{
											this.fulldistance += (double)this.distanceList[k];
										}
										// With distance_checkBox ticked, three lines go in front
										// of the existing description: the distance to the next
										// point, from the start and to the end, each in 米.
										bool @checked = this.distance_checkBox.Checked;
										if (@checked)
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
										// fulldistance is zeroed after each point, so the next
										// point's sum is rebuilt from distanceList rather than
										// added on top.
										this.fulldistance = 0.0;
									}
								}
								// Only kmldata receives the full placemark in flat mode, using
								// creatpointinnerpictureforkmz for the picture part.
								this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.dmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
							}
							else
							{
								// The PTK branch measures and writes the same way, passing every
								// coordinate through PTKdmf2d.
								bool flag101 = this.PTKcheckBox5.Checked;
								if (flag101)
								{
									bool flag102 = j < this.dataGridView1.RowCount - 1;
									if (flag102)
									{
										bool flag103 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
										if (flag103)
										{
											// The leg uses PTKdmf2d for both points, latitude
											// before longitude.
											this.linedistance = this.GetDistance(Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString())), Convert.ToDouble(this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString())));
											this.distanceList.Add(this.linedistance);
											for (int k = 0; k < this.distanceList.Count - 1; k++)
											{
												this.fulldistance += (double)this.distanceList[k];
											}
											bool @checked = this.distance_checkBox.Checked;
											if (@checked)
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
									}
									// The placemark coordinates are PTKdmf2d output, longitude
									// first.
									this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.PTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.PTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
								}
								else
								{
									// The RTK branch has the same steps, with RTKdmf2d conversion.
									bool flag104 = this.RTKcheckBox5.Checked;
									if (flag104)
									{
										bool flag105 = j < this.dataGridView1.RowCount - 1;
										if (flag105)
										{
											bool flag106 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
											if (flag106)
											{
												this.linedistance = this.GetDistance(Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString())), Convert.ToDouble(this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString())));
												this.distanceList.Add(this.linedistance);
												for (int k = 0; k < this.distanceList.Count - 1; k++)
												{
													this.fulldistance += (double)this.distanceList[k];
												}
												bool @checked = this.distance_checkBox.Checked;
												if (@checked)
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
										}
										// The placemark coordinates are RTKdmf2d output.
										this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.RTKdmf2d(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()) + "," + this.RTKdmf2d(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()) + this.qjzbsj;
									}
									else
									{
										// With no conversion box ticked, the leg and the placemark
										// use the cell text directly.
										bool flag107 = j < this.dataGridView1.RowCount - 1;
										if (flag107)
										{
											bool flag108 = this.dataGridView1[this.LongitudeColumn, j + 1].Value != null && this.dataGridView1[this.LatitudeColumn, j + 1].Value != null && this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString().Trim() != "" && this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString().Trim() != "";
											if (flag108)
											{
												this.linedistance = this.GetDistance(Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, j].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, j].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LatitudeColumn, j + 1].Value.ToString()), Convert.ToDouble(this.dataGridView1[this.LongitudeColumn, j + 1].Value.ToString()));
												this.distanceList.Add(this.linedistance);
												for (int k = 0; k < this.distanceList.Count - 1; k++)
												{
													this.fulldistance += (double)this.distanceList[k];
												}
												bool @checked = this.distance_checkBox.Checked;
												if (@checked)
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
										}
										// The raw cell text is written as the coordinates, with no
										// trimming.
										this.kmldata = this.kmldata + this.cadathead + this.creatpointinnerpictureforkmz(j) + this.description + this.cadatend + this.yyfg + this.yyyy + this.dataGridView1[this.LongitudeColumn, j].Value.ToString() + "," + this.dataGridView1[this.LatitudeColumn, j].Value.ToString() + this.qjzbsj;
									}
								}
							}
							// description is cleared, and the style resolution for the row
							// follows, with the same rules as in folder mode.
							this.description = "";
							bool flag109 = this.NormalIconColorcomboBox7.Text == "无";
							if (flag109)
							{
								this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
							}
							else
							{
								// The checkBox5 level-number mapping applies to the icon colour
								// here too.
								bool flag110 = this.dataGridView1[this.NormalIconColor, j].Value.ToString().Trim() != "";
								if (flag110)
								{
									bool @checked = this.checkBox5.Checked;
									if (@checked)
									{
										this.NormalIconColord = this.getColorFromLevelNumber(this.dataGridView1[this.NormalIconColor, j].Value.ToString());
									}
									else
									{
										this.NormalIconColord = this.dataGridView1[this.NormalIconColor, j].Value.ToString();
									}
								}
								else
								{
									this.NormalIconColord = this.ToHexColor(this.NormalIconColorButton8.BackColor);
								}
							}
							bool flag111 = this.NormalIconScalcomboBox6.Text == "无";
							if (flag111)
							{
								this.NormalIconScald = this.NormalIconScale.Value.ToString();
							}
							else
							{
								bool flag112 = this.dataGridView1[this.NormalIconScal, j].Value.ToString().Trim() != "";
								if (flag112)
								{
									bool @checked = this.checkBox6.Checked;
									if (@checked)
									{
										// Proportional scaling uses the same formula as folder
										// mode, with the same exceptions.
										this.NormalIconScald = (this.NormalIconScale.Value + decimal.Parse(this.dataGridView1[this.NormalIconScal, j].Value.ToString()) / this.numericUpDown8.Value * this.numericUpDown6.Value).ToString();
									}
									else
									{
										// In this branch the scale cell text is trimmed before
										// use, so surrounding spaces do not reach the style.
										this.NormalIconScald = this.dataGridView1[this.NormalIconScal, j].Value.ToString().Trim();
									}
								}
								else
								{
									bool checked5 = this.checkBox6.Checked;
									if (checked5)
									{
										this.NormalIconScald = "0.0";
									}
									else
									{
										this.NormalIconScald = this.NormalIconScale.Value.ToString();
									}
								}
							}
							// Icon href resolution and pics bookkeeping are unchanged.
							bool flag113 = this.NormalIconHrefcomboBox5.Text == "无";
							if (flag113)
							{
								this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
								bool flag114 = !this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString());
								if (flag114)
								{
									this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								bool flag115 = this.dataGridView1[this.NormalIconHref, j].Value.ToString().Trim() != "";
								if (flag115)
								{
									this.NormalIconHrefd = Path.GetFileName(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									bool flag116 = !this.pics.Contains(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									if (flag116)
									{
										this.pics.Add(this.dataGridView1[this.NormalIconHref, j].Value.ToString());
									}
								}
								else
								{
									this.NormalIconHrefd = Path.GetFileName(this.NormalIcon.BackgroundImage.Tag.ToString());
									bool flag117 = !this.pics.Contains(this.NormalIcon.BackgroundImage.Tag.ToString());
									if (flag117)
									{
										this.pics.Add(this.NormalIcon.BackgroundImage.Tag.ToString());
									}
								}
							}
							// The normal label colour uses the cell text or the button colour.
							bool flag118 = this.NormalLabelColorcomboBox1.Text == "无";
							if (flag118)
							{
								this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
							}
							else
							{
								bool flag119 = this.dataGridView1[this.NormalLabelColor, j].Value.ToString().Trim() != "";
								if (flag119)
								{
									this.NormalLabelColord = this.dataGridView1[this.NormalLabelColor, j].Value.ToString();
								}
								else
								{
									this.NormalLabelColord = this.ToHexColor(this.NormalLabelColorbutton8.BackColor);
								}
							}
							bool flag120 = this.NormalLabelScalcomboBox3.Text == "无";
							if (flag120)
							{
								this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
							}
							else
							{
								// checkBox6 again turns the label scale cell into an on/off switch
								// between NormalLabelScale and 0.0.
								bool @checked = this.checkBox6.Checked;
								if (@checked)
								{
									bool flag121 = this.dataGridView1[this.NormalLabelScal, j].Value.ToString().Trim() != "";
									if (flag121)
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
									this.NormalLabelScald = this.NormalLabelScale.Value.ToString();
								}
							}
							// Highlight colour, scale, icon and label values are resolved as in
							// folder mode.
							bool flag122 = this.HighlightIconColorcomboBox9.Text == "无";
							if (flag122)
							{
								this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
							}
							else
							{
								bool flag123 = this.dataGridView1[this.HighlightIconColor, j].Value.ToString().Trim() != "";
								if (flag123)
								{
									this.HighlightIconColord = this.dataGridView1[this.HighlightIconColor, j].Value.ToString();
								}
								else
								{
									this.HighlightIconColord = this.ToHexColor(this.HiglightIconColorButton.BackColor);
								}
							}
							bool flag124 = this.HighlightIconScalecomboBox8.Text == "无";
							if (flag124)
							{
								this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
							}
							else
							{
								bool flag125 = this.dataGridView1[this.HighlightIconScale, j].Value.ToString().Trim() != "";
								if (flag125)
								{
									this.HighlightIconScaled = this.dataGridView1[this.HighlightIconScale, j].Value.ToString();
								}
								else
								{
									this.HighlightIconScaled = this.HiglightIconScal.Value.ToString();
								}
							}
							bool flag126 = this.HighlightIconHrefcomboBox4.Text == "无";
							if (flag126)
							{
								this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
								bool flag127 = !this.pics.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString());
								if (flag127)
								{
									this.pics.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
								}
							}
							else
							{
								bool flag128 = this.dataGridView1[this.HighlightIconHref, j].Value.ToString().Trim() != "";
								if (flag128)
								{
									this.HighlightIconHrefd = Path.GetFileName(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									bool flag129 = !this.pics.Contains(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									if (flag129)
									{
										this.pics.Add(this.dataGridView1[this.HighlightIconHref, j].Value.ToString());
									}
								}
								else
								{
									this.HighlightIconHrefd = Path.GetFileName(this.HiglightIcon.BackgroundImage.Tag.ToString());
									bool flag130 = !this.pics.Contains(this.HiglightIcon.BackgroundImage.Tag.ToString());
									if (flag130)
									{
										this.pics.Add(this.HiglightIcon.BackgroundImage.Tag.ToString());
									}
								}
							}
							bool flag131 = this.HighlightLabelColorcomboBox11.Text == "无";
							if (flag131)
							{
								this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
							}
							else
							{
								bool flag132 = this.dataGridView1[this.HighlightLabelColor, j].Value.ToString().Trim() != "";
								if (flag132)
								{
									this.HighlightLabelColord = this.dataGridView1[this.HighlightLabelColor, j].Value.ToString();
								}
								else
								{
									this.HighlightLabelColord = this.ToHexColor(this.HiglightLabelColorbutton.BackColor);
								}
							}
							bool flag133 = this.HighlightLabelScalecomboBox10.Text == "无";
							if (flag133)
							{
								this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
							}
							else
							{
								bool flag134 = this.dataGridView1[this.HighlightLabelScale, j].Value.ToString().Trim() != "";
								if (flag134)
								{
									this.HighlightLabelScaled = this.dataGridView1[this.HighlightLabelScale, j].Value.ToString();
								}
								else
								{
									this.HighlightLabelScaled = this.HiglightLabelScal.Value.ToString();
								}
							}
							// Shared-icon mode again replaces IconSyle with a single ABC style.
							bool shareIconChecked = this.ShareIconCheckedBox.Checked;
							if (shareIconChecked)
							{
								bool flag135 = this.isHightlightMode;
								if (flag135)
								{
									// This call passes NormalIconHrefd and HighlightIconHrefd, the
									// file names resolved for the current row, which can come from
									// a row's href cell. Since IconSyle is overwritten on each
									// row, the final style carries the last valid row's file
									// names.
									this.IconSyle = this.cr.creatpointarraystyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString(), this.ToHexColor(this.HiglightIconColorButton.BackColor), this.HiglightIconScal.Value.ToString(), this.HighlightIconHrefd, this.ToHexColor(this.HiglightLabelColorbutton.BackColor), this.HiglightLabelScal.Value.ToString());
								}
								else
								{
									// The non-highlight shared style also takes the current row's
									// NormalIconHrefd.
									this.IconSyle = this.cr.creatzdyplacemarkstyle("ABC", this.ToHexColor(this.NormalIconColorButton8.BackColor), this.NormalIconScale.Value.ToString(), this.NormalIconHrefd, this.ToHexColor(this.NormalLabelColorbutton8.BackColor), this.NormalLabelScale.Value.ToString());
								}
							}
							else
							{
								// Without shared icons, per-row styles or de-duplicated XML style
								// cells are appended as in folder mode.
								bool flag136 = this.isHightlightMode;
								if (flag136)
								{
									bool flag137 = !this.checkBoxXmlStyle.Checked;
									if (flag137)
									{
										// Three blocks per row, with ids derived from the name and
										// row index to match yyfg.
										this.IconSyle = string.Concat(new string[]
										{
											this.IconSyle,
											this.creatzdyiconfrom(this.plackname + j.ToString() + "号塔"),
											this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald),
											this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔高亮", this.HighlightIconColord, this.HighlightIconScaled, this.HighlightIconHrefd, this.HighlightLabelColord, this.HighlightLabelScaled)
										});
									}
									else
									{
										// XML style cells are appended only when their text is not
										// already in IconSyle.
										bool flag138 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, j].Value.ToString());
										if (flag138)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxPairStyle.SelectedIndex, j].Value.ToString();
										}
										bool flag139 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, j].Value.ToString());
										if (flag139)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxNormalStyrl.SelectedIndex, j].Value.ToString();
										}
										bool flag140 = !this.IconSyle.Contains(this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, j].Value.ToString());
										if (flag140)
										{
											this.IconSyle += this.dataGridView1[this.comboBoxHightligtStyle.SelectedIndex, j].Value.ToString();
										}
									}
								}
								else
								{
									// The normal-only style is used when highlight mode is off.
									this.IconSyle += this.creatzdyplacemarkstyle(this.plackname + j.ToString() + "号塔正常", this.NormalIconColord, this.NormalIconScald, this.NormalIconHrefd, this.NormalLabelColord, this.NormalLabelScald);
								}
							}
						}
					}
					// The row advances whether or not it produced a placemark.
					int num = j + 1;
					j = num;
				}
				// The flat result is all styles followed by all placemarks.
				result = this.IconSyle + this.kmldata;
			}
			// The result is either the folder text or the flat text. The early exits above return
			// null before reaching here.
			return result;
		}
    }
}
