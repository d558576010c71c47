/*
 * Runs the main form's options page and its batch work. On load it starts the embedded globe view,
 * compares registry subkey names with values from sr.GetRNum1, counts trial launches in the
 * registry and loads the default pushpin icons. Style settings are saved to and restored from an
 * INI file by walking the control tree; the combo indexes and header list they store refer to the
 * columns that button17_Click loads from an Excel sheet. The model button builds 3D placemarks
 * from grid rows on a worker thread, and searthxlstokml walks a folder tree converting each .xls
 * file with the generators the checkboxes select, while the cantuse flag set at load gates the
 * restore and model features.
 */
using Microsoft.Win32;
using System;
using System.Threading;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using 读取EXCEL;


namespace EXCEL转KML高级模式通用版本高尔夫
{
	public partial class Form1 : Form
	{
		#region
		private void Form1_Load(object sender, EventArgs e)
		{
			// The globe object is created first because the camera call, the render window handle
			// and the view extents read just below all go through ge.
			ge = new EARTHLib.ApplicationGEClass();
			cameratonorth();
			gehandle = ge.GetRenderHwnd();
			geview = ge.ViewExtents;
			// isreg becomes true if any subkey name under retkey equals the value sr.GetRNum1
			// returns for "3"; it decides whether the trial counting below runs at all.
			foreach (string retkeyStr in retkey.GetSubKeyNames())
			{
				if (retkeyStr == sr.GetRNum1("3"))
				{
					isreg = true;
				}
			}
			if (isreg)
			{
				MessageBox.Show("欢迎使用天下之大奇软件");
			}
			else
			{
				int runtime;
				// Registry.GetValue returns null when the key does not exist, and casting that
				// null to int throws, so a first run on a machine lands in the catch branch.
				try
				{
					runtime = (int)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\yanxianluqugaochen", "cs", 0));

					MessageBox.Show("您已经使用了" + runtime + "次！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
				catch
				{
					MessageBox.Show("欢迎使用本软件！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Information);
					// On first run the counter is created as a DWord holding 0, so the read that
					// follows always finds a value.
					Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\yanxianluqugaochen", "cs", 0, RegistryValueKind.DWord);
				}
				// Worked trace: on the first launch the catch writes 0, this read gets 0 and 1 is
				// stored; launch n then reads n-1. Launches 1 to 30 each increment the counter,
				// and launch 31 reads 30 and takes the else branch.
				runtime = (int)(Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\yanxianluqugaochen", "cs", 0));
				if (runtime < 30)
				{
					int runtime1 = 0;
					runtime1 = runtime + 1;
					// An int passed without a value kind is stored as a DWord, matching the kind
					// written in the catch branch.
					Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\yanxianluqugaochen", "cs", runtime1);
				}
				else
				{
					// cantuse stays true for the rest of the session whichever answer is chosen
					// below, and it is the flag that blocks restoring settings and building
					// models.
					cantuse = true;
					DialogResult diaslg = MessageBox.Show("试用次数已到！您是否需要注册？", "信息", MessageBoxButtons.YesNo, MessageBoxIcon.Information);
					if (diaslg == DialogResult.Yes)
					{
						photo2kml.Form2 f2 = new photo2kml.Form2();
						f2.ShowDialog();
					}
					else
					{
						MessageBox.Show("很抱歉，你使用的功能有限制，有你的支持，我们才能开发出更强大的软件,感谢长久以来对我们关注，你还可以继续使用部分功能！");
					}
				}
			}

			// The visible image is loaded from the icons folder under the startup path, while the
			// Tag holds the online URL built from the same file name. Image.FromFile throws if the
			// local file is missing, which would abort the rest of the load.
			NormalIcon.BackgroundImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath + "\\图标\\pushpin", @"ylw-pushpin.png"));
			NormalIcon.BackgroundImage.Tag = System.IO.Path.Combine(@"http://maps.google.com/mapfiles/kml/pushpin", @"ylw-pushpin.png");
			HiglightIcon.BackgroundImage = Image.FromFile(System.IO.Path.Combine(Application.StartupPath + "\\图标\\pushpin", @"red-pushpin.png"));
			HiglightIcon.BackgroundImage.Tag = System.IO.Path.Combine(@"http://maps.google.com/mapfiles/kml/pushpin", @"red-pushpin.png");
			// The model builder runs on a worker thread that enables buttons, reads controls and
			// shows dialogs directly, which works only because the cross-thread check is switched
			// off here.
			Control.CheckForIllegalCrossThreadCalls = false;
			// is3 repeats the isreg test, and is2 is set when a subkey matches the value for "2".
			foreach (string retkeyStr in retkey.GetSubKeyNames())
			{
				if (retkeyStr == sr.GetRNum1("3"))
				{
					is3 = true;
				}
				if (retkeyStr == sr.GetRNum1("2"))
				{
					is2 = true;
				}
			}
		}
		#endregion



        /// <summary>
        /// Writes the six color buttons as ARGB integers (opaque red is stored as -65536), the grid
        /// header texts under keys 0..n-1 with their count, and then each combo index, text box,
        /// NumericUpDown value and checked-list selection, keyed by control name. It recurses into
        /// child containers, so each nested call rewrites the color and column sections with the
        /// same values.
        /// </summary>
        public void savetoini(Control cls, string iniFilePath)
		{
			INIClass ini = new INIClass(iniFilePath);
			ini.IniWriteValue("color", NormalIconColorButton8.Name, (NormalIconColorButton8.BackColor.ToArgb().ToString()));
			ini.IniWriteValue("color", NormalLabelColorbutton8.Name, (NormalLabelColorbutton8.BackColor.ToArgb().ToString()));
			ini.IniWriteValue("color", HiglightLabelColorbutton.Name, (HiglightLabelColorbutton.BackColor.ToArgb().ToString()));
			ini.IniWriteValue("color", HiglightIconColorButton.Name, (HiglightIconColorButton.BackColor.ToArgb().ToString()));
			ini.IniWriteValue("color", NormalLineColorButton8.Name, (NormalLineColorButton8.BackColor.ToArgb().ToString()));
			ini.IniWriteValue("color", HighLightLineColorbutton9.Name, (HighLightLineColorbutton9.BackColor.ToArgb().ToString()));

			// DatagridViewHeadText holds the header texts added when an Excel file is loaded, so
			// the saved column list matches whichever sheets were loaded before saving.
			for (int i = 0; i < DatagridViewHeadText.Count; i++)
			{
				ini.IniWriteValue("datacolumn", i.ToString(), DatagridViewHeadText[i].ToString());
			}
			ini.IniWriteValue("datacolumncount", "count", DatagridViewHeadText.Count.ToString());
			foreach (Control c in cls.Controls)
			{

				// A NumericUpDown has child controls of its own, so it reaches this branch rather
				// than the leaf branch, and its value has to be written here after the recursion.
				if (c.HasChildren)
				{
					savetoini(c, iniFilePath);
					if (c.GetType() == typeof(NumericUpDown))
					{
						NumericUpDown getboxupdown = c as NumericUpDown;
						ini.IniWriteValue("numberupdow", getboxupdown.Name, getboxupdown.Value.ToString());
					}
				}
				else
				{
					// Exact type comparisons are used, so subclasses of these controls are not
					// saved.
					if (c.GetType() == typeof(ComboBox))
					{
						ComboBox getbox = c as ComboBox;
						ini.IniWriteValue("combox", getbox.Name, getbox.SelectedIndex.ToString());
					}
					if (c.GetType() == typeof(TextBox))
					{
						TextBox box1 = c as TextBox;
						ini.IniWriteValue("textbox", box1.Name, box1.Text);
					}
					if (c.GetType() == typeof(CheckedListBox))
					{
						// Checked indexes are stored as a comma-terminated list: items 0, 2 and 5
						// checked give "0,2,5,", and no checked items give an empty value.
						string s = "";
						CheckedListBox w = c as CheckedListBox;
						for (int i = 0; i < w.Items.Count; i++)
						{
							if (w.GetItemChecked(i))
							{
								s = s + i.ToString() + ",";
							}
						}
						ini.IniWriteValue("checkedlistbox", w.Name, s.ToString());
					}
				}

			}
		}
		/// <summary>
		/// Mirror of savetoini: restores the colors, the column count and each control's value from
		/// the same sections and keys. Restored combo indexes are only valid if the current combo
		/// boxes hold at least as many items as when the settings were saved.
		/// </summary>
		public void readfromini(Control cls, string iniFilePath1)
		{
			INIClass ini = new INIClass(iniFilePath1);
			// The stored ARGB integer is turned back into a color, so -65536 restores opaque red
			// including its alpha.
			NormalIconColorButton8.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", NormalIconColorButton8.Name)));
			NormalLabelColorbutton8.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", NormalLabelColorbutton8.Name)));
			HiglightLabelColorbutton.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", HiglightLabelColorbutton.Name)));
			HiglightIconColorButton.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", HiglightIconColorButton.Name)));
			NormalLineColorButton8.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", NormalLineColorButton8.Name)));
			HighLightLineColorbutton9.BackColor = Color.FromArgb(Convert.ToInt32(ini.IniReadValue("color", HighLightLineColorbutton9.Name)));


			// columncount receives the number of header columns that were saved, not the number of
			// columns currently in the grid.
			columncount = Convert.ToInt32(ini.IniReadValue("datacolumncount", "count"));
			foreach (Control c in cls.Controls)
			{

				if (c.HasChildren)
				{
					readfromini(c, iniFilePath1);
					if (c.GetType() == typeof(NumericUpDown))
					{
						NumericUpDown get = c as NumericUpDown;
						get.Value = Convert.ToDecimal(ini.IniReadValue("numberupdow", get.Name));
					}
				}
				else
				{
					if (c.GetType() == typeof(ComboBox))
					{
						ComboBox getbox = c as ComboBox;
						getbox.SelectedIndex = Convert.ToInt32(ini.IniReadValue("combox", getbox.Name));
					}
					if (c.GetType() == typeof(TextBox))
					{
						TextBox box1 = c as TextBox;
						box1.Text = ini.IniReadValue("textbox", box1.Name);
					}
					if (c.GetType() == typeof(CheckedListBox))
					{
						CheckedListBox w = c as CheckedListBox;
						string[] ss = null;
						// Splitting "0,2,5," gives "0", "2", "5" and a trailing empty entry; the
						// empty entry never matches an index, so it does no harm.
						ss = ini.IniReadValue("checkedlistbox", w.Name).Split(new char[] { ',' });
						for (int i = 0; i < w.Items.Count; i++)
						{
							// Items listed in the file are checked, but nothing is unchecked, so
							// items that were already checked and are not listed stay checked.
							if (ss.Contains(i.ToString()))
							{
								w.SetItemChecked(i, true);
							}
						}
					}
				}

			}
		}
		#region
		private void button6_Click(object sender, EventArgs e)
		{
			if (saveFileDialog1.ShowDialog() == DialogResult.OK)
			{
				string filename1 = saveFileDialog1.FileName;
				// The extension test is case-sensitive, so "a.INI" becomes "a.INI.ini", while a
				// name with no extension simply gets ".ini" added.
				if (System.IO.Path.GetExtension(filename1) != ".ini")
				{
					filename1 = filename1 + ".ini";
				}
				// Passing the form itself makes savetoini walk every control on it.
				savetoini(this, filename1);
			}

		}
		#endregion
		private void button7_Click(object sender, EventArgs e)
		{
			// Restoring settings is refused once the trial limit set cantuse during load.
			if (cantuse)
			{
				MessageBox.Show("限止使用此功能,注册后才能使用");
				return;
			}

			openFileDialog1.Filter = "ini文件|*.ini";
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				readfromini(this, openFileDialog1.FileName);
			}


		}

		private void NormalLabelColorcomboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		#region
		private void NormalIcon_Click(object sender, EventArgs e)
		{
			// The icon dialog is modeless and gets this form through formaa1. The icon is disabled
			// after the dialog is shown, so further clicks on it cannot open more dialogs.
			KMLPOINTDIALOG.图标配制 datuGeoenter = new KMLPOINTDIALOG.图标配制();
			datuGeoenter.formaa1 = this;
			datuGeoenter.Show();
			NormalIcon.Enabled = false;


		}

		private void HiglightIcon_Click(object sender, EventArgs e)
		{
			KMLPOINTDIALOG.图标配制 datuGeoenter = new KMLPOINTDIALOG.图标配制();
			datuGeoenter.formaa1 = this;
			datuGeoenter.Show();
			HiglightIcon.Enabled = false;
		}
		#endregion

		private void checkBox1_CheckedChanged(object sender, EventArgs e)
		{
			// IsShareIconMode simply mirrors the checkbox state.
			if (ShareIconCheckedBox.Checked == true)
			{
				IsShareIconMode = true;
			}
			else
			{
				IsShareIconMode = false;
			}
		}

		private void NormalLabelColorbutton8_Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				NormalLabelColorbutton8.BackColor = colorDialog1.Color;
			}
		}

		private void NormalIconColorButton8_Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				NormalIconColorButton8.BackColor = colorDialog1.Color;
			}
		}

		private void HiglightLabelColorbutton_Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				HiglightLabelColorbutton.BackColor = colorDialog1.Color;
			}
		}

		private void HiglightIconColorButton_Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				HiglightIconColorButton.BackColor = colorDialog1.Color;
			}
		}

		/// <summary>
		/// All inputs are copied from controls inside the worker thread. It runs as STA because the
		/// save dialog it opens needs a single-threaded apartment, and any exception is reported in
		/// a message box, with the button re-enabled in finally.
		/// </summary>
		private void CreatModelButton_Click(object sender, EventArgs e)
		{
			if (cantuse)
			{
				MessageBox.Show("限止使用此功能,注册后才能使用");
				return;
			}
			Thread t = new Thread(() =>
			{
				CreatModelButton.Enabled = false;
				try
				{
				// Convert.ToInt32 throws on empty or non-numeric text, which is caught below and
				// shown as a message.
				TablehasLonStart = Convert.ToInt32(textBox1.Text);
				// The row text is 1-based and is made 0-based here. The loop below subtracts one
				// more, so an entry of 3 gives LonLatStartRow 2 and scanning starts at grid row
				// index 1.
				LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
				LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
				LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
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

				// Lists and string accumulators are reset so that output from an earlier run is
				// not carried into this one.
				pointnamearray.Clear();
				pointdescriptionarray.Clear();
				pointpicturearray.Clear();
				description = "";
				yyfg = "";
				kmldata = "";
				IconSyle = "";
				plackname = "";
				modelcollection = "";
				// Each selected list keeps column indexes as strings, in item order.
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

				for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
				{
					// Rows with a null or blank longitude cell are skipped, and so are rows whose
					// model column cell is null.
					if (dataGridView1[LongitudeColumn, i].Value != null)
					{
						if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
						{
							if (dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value != null)
							{
								// In shared mode every placemark points at the single .dae file
								// chosen in button9_Click; otherwise the path is the model folder
								// joined with the file name in that row's model column.
								if (isShare3dModel)
								{
									modelforldertemp = ShareModePathtextBox2.Text;
								}
								else
								{
									modelforldertemp = modelforlder + @"\" + dataGridView1[ModelColumnscomboBox1.SelectedIndex, i].Value.ToString();
								}
								//模型气泡名称
								plackname = creatpointname(i);
								// Each placemark's name is the point name for row i with "模型"
								// appended, and its longitude and latitude are the raw cell texts
								// from the chosen columns.
								modelcollection = modelcollection + km.creat3dplacemark(plackname + "模型", modelforldertemp, dataGridView1[LongitudeColumn, i].Value.ToString(), dataGridView1[LatitudeColumn, i].Value.ToString());
							}
						}
					}
				}
				if (saveFileDialog1.ShowDialog() == DialogResult.OK)
				{
					string savepath = saveFileDialog1.FileName;
					 // The document name comes from the chosen file name without its extension and
					 // is worked out before ".kml" is added to the path, so "site" and "site.kml"
					 // both yield the name "site".
					 string modelindex = km.modekmlhead + System.IO.Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)+"</name>" + modelcollection + km.modekmlend;
					if (System.IO.Path.GetExtension(savepath) != ".kml")
					{
						savepath = savepath + ".kml";
					}
                	System.IO.File.WriteAllText(savepath, modelindex);
				}

				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message);
				}
				finally
				{
					CreatModelButton.Enabled = true;
				}

			});
			// Without the STA setting, opening saveFileDialog1 on this thread would throw.
			t.SetApartmentState(ApartmentState.STA);
			t.Start();

		}

		private void button8_Click(object sender, EventArgs e)
		{
			if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
			{
				// modelforlder is the base folder joined to each row's model file name when shared
				// mode is off.
				modelforlder = folderBrowserDialog1.SelectedPath;
				ModelSourceFoldertextBox2.Text = modelforlder;
			}
		}

		private void HighlightModeCheckedBox_CheckedChanged(object sender, EventArgs e)
		{
			if (HighlightModeCheckedBox.Checked)
			{
				isHightlightMode = true;
			}
			else
			{
				isHightlightMode = false;
			}
		}

		private void button9_Click(object sender, EventArgs e)
		{
			// The shared model path is taken from a .dae file, and the model builder reads it from
			// the text box, not from a field.
			openFileDialog1.Filter = "dae模型|*.dae";
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				ShareModePathtextBox2.Text = openFileDialog1.FileName;
			}
		}

		private void ShareModelcheckBox1_CheckedChanged(object sender, EventArgs e)
		{
			if (ShareModelcheckBox1.Checked)
			{
				isShare3dModel = true;
			}
			else
			{
				isShare3dModel = false;
			}
		}

		private void button10_Click(object sender, EventArgs e)
		{
			// Checks every item, whatever its current state.
			for (int i = 0; i < IconNameColumns.Items.Count; i++)
			{
				IconNameColumns.SetItemChecked(i, true);
			}
		}

		private void button11_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < IconNameColumns.Items.Count; i++)
			{
				// Inverts each item, so a list with items 0 and 2 checked out of four ends with
				// items 1 and 3 checked.
				if (IconNameColumns.GetItemChecked(i))
				{
					IconNameColumns.SetItemChecked(i, false);
				}
				else
				{
					IconNameColumns.SetItemChecked(i, true);
				}
			}
		}

		private void button13_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
			{
				IconInnerTextColumns.SetItemChecked(i, true);
			}
		}

		private void button12_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
			{
				if (IconInnerTextColumns.GetItemChecked(i))
				{
					IconInnerTextColumns.SetItemChecked(i, false);
				}
				else
				{
					IconInnerTextColumns.SetItemChecked(i, true);
				}
			}
		}

		private void button15_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
			{
				IconInnerImageColumns.SetItemChecked(i, true);
			}
		}

		private void button14_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
			{
				if (IconInnerImageColumns.GetItemChecked(i))
				{
					IconInnerImageColumns.SetItemChecked(i, false);
				}
				else
				{
					IconInnerImageColumns.SetItemChecked(i, true);
				}
			}
		}

		private void button1_Click_1(object sender, EventArgs e)
		{
			KML处理专家.关于 fm = new KML处理专家.关于();
			fm.Show();
		}

		private void checkBox1_CheckedChanged_1(object sender, EventArgs e)
		{
			// Only a registered copy may keep this box checked; otherwise it is switched back off
			// straight away.
			if (isreg)
			{
				MessageBox.Show("已经去除广告");
			}
			else
			{
				// Setting Checked from code raises this same handler again.
				checkBox1.Checked = false;
				MessageBox.Show("无法去除广告，只有注册版本才能生成不带广告的kml文件");
			}
		}

		private void InSameColumnradioButton_CheckedChanged(object sender, EventArgs e)
		{
			// The two position radio buttons each keep their own flag, so the handlers together
			// decide whether column or row layout is in effect.
			if (InSameColumnradioButton.Checked)
			{
				isSameColumn = true;
			}
			else
			{
				isSameColumn = false;
			}
		}

		private void InSameRowradioButton2_CheckedChanged(object sender, EventArgs e)
		{
			if (InSameRowradioButton2.Checked)
			{
				isSameRow = true;
			}
			else
			{
				isSameRow = false;
			}
		}

		private void radioButton1isinsamexls_CheckedChanged(object sender, EventArgs e)
		{
			if (radioButton1isinsamexls.Checked)
			{
				isinsamexls = true;
			}
			else
			{
				isinsamexls = false;
			}
		}

		private void button16_Click(object sender, EventArgs e)
		{
			if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
			{
				searthxlstokml(folderBrowserDialog1.SelectedPath);
			}

		}
		/// <summary>
		/// Converts every .xls file in the folder, then recurses into each subfolder, depth first.
		/// The match is on the lowercased full name ending in ".xls", so ".xlsx" files are passed
		/// over.
		/// </summary>
		public void searthxlstokml(string filefoldera)
		{
			DirectoryInfo di = new DirectoryInfo(filefoldera);
			FileInfo[] fil = di.GetFiles();
			foreach (FileInfo fi in fil)
			{
				if (fi.FullName.ToLower().EndsWith(".xls"))
				{
					// openxls runs first for each file, and each generator checkbox then writes
					// its output next to the source file.
					openxls(fi.FullName);
					if (checkBox2.Checked)
					{
						// The point output keeps the source name with a .kml extension, so "a.xls"
						// gives "a.kml".
						createpoint(System.IO.Path.ChangeExtension(fi.FullName, ".kml"));
					}
					if (isconnectotherline.Checked)
					{
						createbridge(Path.GetDirectoryName(fi.FullName));
					}
					if (checkBox4.Checked)
					{
						// The line-segment and line outputs join the folder and name with "//" and
						// add "线段.kml" or "线条.kml" to the base name.
						createlinesegment(Path.GetDirectoryName(fi.FullName) + "//" + Path.GetFileNameWithoutExtension(fi.FullName) + "线段.kml");

					}
					if (checkBox3.Checked)
					{
						creatline(Path.GetDirectoryName(fi.FullName) + "//" + Path.GetFileNameWithoutExtension(fi.FullName) + "线条.kml");
					}
					// xlscount is not reset here, so the button text shows the running total
					// across nested folders and across repeated batch runs.
					xlscount = xlscount + 1;
					button16.Text = xlscount.ToString();
				}
			}
			DirectoryInfo[] dii = di.GetDirectories();
			foreach (DirectoryInfo fi in dii)
			{
				searthxlstokml(fi.FullName);
			}
		}

		private void button17_Click(object sender, EventArgs e)
		{
			listBox1.Items.Clear();
			openFileDialog1.Filter = "EXCEL文件|*.xls";
			if (openFileDialog1.ShowDialog() == DialogResult.OK)
			{
				filename = openFileDialog1.FileName;
				GetDataFromExcelWithAppointSheetName(filename);
				((DataTable)dataGridView1.DataSource).Columns.Add("无");
				NormalIconScalcomboBox6.Items.Clear();
				NormalIconColorcomboBox7.Items.Clear();
				NormalIconHrefcomboBox5.Items.Clear();
				NormalLabelColorcomboBox1.Items.Clear();
				NormalLabelScalcomboBox3.Items.Clear();
				NormalLineColorcomboBox13.Items.Clear();
				NormalLineColorcomboBox13.Items.Clear();
				NormalLineScalecomboBox12.Items.Clear();

				HighlightIconColorcomboBox9.Items.Clear();
				HighlightIconHrefcomboBox4.Items.Clear();
				HighlightIconScalecomboBox8.Items.Clear();

				HighlightLabelColorcomboBox11.Items.Clear();
				HighlightLabelScalecomboBox10.Items.Clear();

				HighlightLineColorcomboBox15.Items.Clear();
				HightlightLineScalecomboBox14.Items.Clear();

				targetexcelnamecomboBox1.Items.Clear();
				LatitudeColumncomboBox1.Items.Clear();
				LongitudeColumncomboBox1.Items.Clear();
				LatitudeColumncomboBox2.Items.Clear();
				LongitudeColumncomboBox2.Items.Clear();
				IconNameColumns.Items.Clear();
				IconInnerTextColumns.Items.Clear();
				IconInnerImageColumns.Items.Clear();
				ModelColumnscomboBox1.Items.Clear();


				// Every header is added to each selector in column order, so a combo index is also
				// a grid column index. DatagridViewHeadText is not cleared in this handler, so its
				// entries accumulate across loaded files.
				for (int i = 0; i < dataGridView1.Columns.Count; i++)
				{
					DatagridViewHeadText.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalIconScalcomboBox6.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalIconColorcomboBox7.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalIconHrefcomboBox5.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalLabelColorcomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalLabelScalcomboBox3.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalLineColorcomboBox13.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					NormalLineScalecomboBox12.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HighlightIconColorcomboBox9.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HighlightIconHrefcomboBox4.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HighlightIconScalecomboBox8.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HighlightLabelColorcomboBox11.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HighlightLabelScalecomboBox10.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HighlightLineColorcomboBox15.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					HightlightLineScalecomboBox14.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					targetexcelnamecomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					LatitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					LongitudeColumncomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					LatitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					LongitudeColumncomboBox2.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					IconNameColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					IconInnerTextColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					IconInnerImageColumns.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
					ModelColumnscomboBox1.Items.Add(dataGridView1.Columns[i].HeaderCell.Value.ToString());
				}

				// Count - 1 selects the added "无" column: a sheet with 5 columns gives 6 grid
				// columns, and index 5 is selected. The second latitude and longitude selectors,
				// the target name selector and the checked lists get no default here.
				LatitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
				LongitudeColumncomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalIconColorcomboBox7.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalIconHrefcomboBox5.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalIconScalcomboBox6.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalLabelColorcomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalLabelScalcomboBox3.SelectedIndex = dataGridView1.Columns.Count - 1;
				HighlightIconColorcomboBox9.SelectedIndex = dataGridView1.Columns.Count - 1;
				HighlightIconHrefcomboBox4.SelectedIndex = dataGridView1.Columns.Count - 1;
				HighlightIconScalecomboBox8.SelectedIndex = dataGridView1.Columns.Count - 1;
				HighlightLabelColorcomboBox11.SelectedIndex = dataGridView1.Columns.Count - 1;
				HighlightLabelScalecomboBox10.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalLineColorcomboBox13.SelectedIndex = dataGridView1.Columns.Count - 1;
				NormalLineScalecomboBox12.SelectedIndex = dataGridView1.Columns.Count - 1;
				HighlightLineColorcomboBox15.SelectedIndex = dataGridView1.Columns.Count - 1;
				HightlightLineScalecomboBox14.SelectedIndex = dataGridView1.Columns.Count - 1;
				ModelColumnscomboBox1.SelectedIndex = dataGridView1.Columns.Count - 1;
				// isXlsFileOpen is set only after the grid and all selectors have been filled.
				isXlsFileOpen = true;


			}
		}


		private void NormalLineColorButton8_Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				NormalLineColorButton8.BackColor = colorDialog1.Color;
			}
		}

		private void HighLightLineColorbutton9_Click(object sender, EventArgs e)
		{
			if (colorDialog1.ShowDialog() == DialogResult.OK)
			{
				HighLightLineColorbutton9.BackColor = colorDialog1.Color;
			}
		}

		private void LatitudeColumncomboBox1_SelectedIndexChanged(object sender, EventArgs e)
		{
		}

		#region  创建多边形面
		/// <summary>
		/// Builds a style with the given id, line color, line width and fill color, each inserted
		/// as given, so colors must already be in the form the output expects.
		/// </summary>
		public string creatpolygonStyle(string id, string linecolor, string linewidth, string polystylecolor)
		{
			string temp = string.Format(@"<Style id=""{0}""><LineStyle><color>{1}</color><width>{2}</width></LineStyle><PolyStyle><color>{3}</color></PolyStyle></Style>", id, linecolor, linewidth, polystylecolor);
			return temp;
		}

		public string creatpolygonplacemark(string pname, string pdesc, string styleurl, string altmode, string coordnates)
		{
			// The style id gets a "#" prefix to form a local styleUrl, and extrude and tessellate
			// are fixed at 1. The coordinate text is placed as the outer ring as given, so it has
			// to be a complete closed ring.
			string temp = string.Format(@"<Placemark><name>{0}</name><description>{1}</description><styleUrl>#{2}</styleUrl><Polygon><extrude>1</extrude><tessellate>1</tessellate><altitudeMode>{3}</altitudeMode><outerBoundaryIs><LinearRing><coordinates>{4}</coordinates></LinearRing></outerBoundaryIs></Polygon></Placemark>", pname, pdesc, styleurl, altmode, coordnates);
			return temp;
		}
		#endregion

		public void getcoordinatesfromgrid(DataGridView dgv, int row)
		{

		}


	}
}
