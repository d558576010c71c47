/*
 * Turns the rows of dataGridView1 into KML placemarks and writes two outputs from one pass: a KMZ
 * archive and a standalone .kml file at the given save path. button3_Click copies column choices
 * and style settings from the form's combo boxes and checklists into form fields. It then walks
 * the grid from the configured start row, building placemark text in two parallel strings (one for
 * the archive, one for the standalone file) and per-row style definitions in IconSyle. When a
 * category column is chosen, adjacent rows with equal values in it are wrapped in named Folder
 * elements; otherwise all placemarks sit directly in the Document. DedupStringList is a standalone
 * helper for case-insensitive de-duplication of strings, and unzip replaces a directory with the
 * contents of a zip archive.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.IO.Compression;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ImageGlass.ThumbBar;
using Ionic.Zip;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Array = System.Array;
using CellType = NPOI.SS.UserModel.CellType;
using DataSet = System.Data.DataSet;
using Excel = Microsoft.Office.Interop.Excel;
using ICell = NPOI.SS.UserModel.ICell;
using IFont = NPOI.SS.UserModel.IFont;
using IRow = NPOI.SS.UserModel.IRow;
using Process = System.Diagnostics.Process;
using Timer = System.Windows.Forms.Timer;
using System.Data.OleDb;
using System.Collections;
using System.Management;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Empties the target directory by deleting it recursively when it exists, then extracts
        /// every archive entry beneath it with DotNetZip, which creates whatever subfolders an
        /// entry path needs. Because the old directory is removed first, nothing from an earlier
        /// extraction survives. The zip is opened in a using block so its handle is released even
        /// if an extraction throws. If the archive cannot be read, the exception propagates after
        /// the directory has already been deleted.
        /// </summary>
        public void unzip(string zipfilepath, string savedir)
        {
            if (System.IO.Directory.Exists(savedir))
            {
                System.IO.DirectoryInfo dirInfo = new System.IO.DirectoryInfo(savedir);
                dirInfo.Delete(true);
            }
            using (Ionic.Zip.ZipFile zip1 = Ionic.Zip.ZipFile.Read(zipfilepath))
            {
                foreach (Ionic.Zip.ZipEntry e in zip1)
                {
                    e.Extract(savedir);
                }
            }
        }
       

        #region 辅助函数

        /// <summary>
        /// Returns a new list of the trimmed, non-blank strings with case-insensitive duplicates
        /// removed, keeping input order and the first occurrence's casing. The dictionary serves
        /// only as a set of lowercased keys; its values are always empty. Example: [" Tower ",
        /// "tower", "", "B"] gives ["Tower", "B"]. A null list yields an empty list; a null element
        /// throws at Trim, and a non-string element throws when the foreach casts it.
        /// </summary>
        public ArrayList DedupStringList(ArrayList list)
        {
            if (list == null)
                return new ArrayList(0);

            ArrayList newList = new ArrayList();
            Dictionary<string, string> seenList = new Dictionary<string, string>();

            foreach (string tempStr in list)
            {
                // Whitespace-only entries are dropped as well as empty ones, because the test runs
                // on the trimmed text.
                if (String.IsNullOrEmpty(tempStr.Trim()))
                    continue;

                // ToLower uses the current culture, so which strings count as equal can depend on
                // the machine's culture settings.
                string objIdStr = tempStr.Trim().ToLower();
                if (!seenList.ContainsKey(objIdStr))
                {
                    seenList.Add(objIdStr, string.Empty);
                    newList.Add(tempStr.Trim());
                }
            }
            // Shrinks the backing array to the final count, so the returned list carries no spare
            // capacity.
            newList.TrimToSize();
            return newList;
        }

        #endregion 辅助函数



        #region 高级模式计算
        /// <summary>
        /// Builds KML for the grid and writes it to savefile, plus a KMZ beside it with the same
        /// base name. The extra savefile parameter means this is called directly with a target path
        /// rather than attached as a plain Click handler. The button is disabled for the whole run
        /// and re-enabled on the validation-failure paths and at the end; an exception thrown
        /// partway leaves it disabled, since nothing restores it on that path.
        /// </summary>
        public void button3_Click(object sender,EventArgs e,string savefile)
        {
            // The cantuse notice is only a message; the conversion still runs after it is
            // dismissed.
            if(cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }
            button3.Enabled = false;
            // Both text boxes must hold integers, or Convert.ToInt32 throws FormatException before
            // any validation. LonLatStartRow is textBox6 minus one, and the loops start at
            // LonLatStartRow - 1, so entering 3 gives LonLatStartRow 2 and scanning begins at grid
            // row index 1.
            TablehasLonStart = System.Convert.ToInt32(textBox1.Text);
            LonLatStartRow = System.Convert.ToInt32(textBox6.Text) - 1;
            // The text "未选定" in a column combo means no column was picked. Longitude and latitude
            // are both mandatory, so either one unset stops here with the button re-enabled.
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
            }
            else if (LatitudeColumncomboBox1.Text == "未选定")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
            }
            else
            {
                // SelectedIndex is used directly as a dataGridView1 column index, so each combo's
                // item positions must match the grid's column positions. The style combos are read
                // even when unset; their indices are used below only when that combo's text is not
                // "未选定".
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
                kindtag = comboBox1kindtag.SelectedIndex;
               
                // Resets the per-run accumulators so a repeated click starts from empty strings
                // and lists; pointcolect and pics are not reset here.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                targetexcellist.Clear();
                description = "";
                yyfg = "";
                kmldata = "";
                kmldata2 = "";
                IconSyle = "";
                plackname = "";
                // The checked item indices of each checklist are stored as strings, and later code
                // turns them back into column numbers with Convert.ToInt32, as the description
                // loop does.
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
                for (int i = 0; i < targetexcelname.Items.Count; i++)
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }
                }
                // Grouped mode: with a category column chosen, placemarks are emitted into Folder
                // elements, one per run of equal category values.
                if (comboBox1kindtag.Text != "未选定")
                {
                    // temp1 holds the category of the current run and is seeded from the first
                    // scanned row. The category cell of every scanned row must be non-null, or
                    // ToString throws.
                    temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                    // pointcolect2 collects closed folders for the standalone KML and is created
                    // fresh on each call, while pointcolect, its KMZ counterpart, is a form field.
                    StringBuilder pointcolect2 = new StringBuilder();
                    // This loop stops before the last grid row, whereas the ungrouped loop below
                    // includes it.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                    {
                        // A row with a different category is not emitted here; the else branch
                        // first closes the current folder.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            // Rows whose longitude cell holds no value are skipped entirely. Rows
                            // with blank text in either coordinate cell skip placemark output but
                            // still reach the style code below.
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // creatpointname builds the name from row i. The same text
                                    // also prefixes the style ids below, so the placemark and its
                                    // style agree only because both use this one value.
                                    plackname = creatpointname(i);
                                    // yyfg is the style reference written into the placemark and
                                    // must match an id defined in IconSyle. Highlight mode uses
                                    // the bare "号塔" id that creatzdyiconfrom defines; plain mode
                                    // uses the "号塔正常" id; shared-icon mode points every placemark
                                    // at "ABC".
                                    if (!IsShareIconMode)
                                    {
                                        if (isHightlightMode)
                                        {
                                            yyfg = plackname + i.ToString() + "号塔";
                                        }
                                        else
                                        {
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        yyfg = "ABC";
                                    }
                                    // kmldata feeds the KMZ and kmldata2 feeds the standalone KML;
                                    // both get the same placemark opening and name.
                                    kmldata = kmldata + conplacemarkname+plackname  + condescriptiontxt ;
                                    kmldata2 = kmldata2 + conplacemarkname +plackname+ condescriptiontxt ;
                                    // Each checked description column adds one
                                    // "<hr>Header:value</hr>" fragment, so a Height column holding
                                    // 30 adds "<hr>Height:30</hr>". A null cell in a checked
                                    // column throws.
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    // An unregistered copy always appends advertisementtag. A
                                    // registered copy appends it unless checkBox1 is checked, in
                                    // which case only the newline is added.
                                    if(!isreg)
                                    {
                                        description = description + System.Environment.NewLine + advertisementtag;
                                    }
                                    else
                                    {
                                        if(!checkBox1.Checked)
                                        {
                                            description = description + System.Environment.NewLine + advertisementtag;
                                        }
                                        else {
                                            description += System.Environment.NewLine;
                                        }
                                    }

                                    // The radio buttons choose how coordinate text is converted:
                                    // dmf2d, PTKdmf2d or RTKdmf2d per value, or the raw cell text
                                    // when none of the three is checked. Longitude is written
                                    // before latitude, joined by a comma, which is the order KML
                                    // coordinates use.
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // The two strings differ only in the picture fragment:
                                        // creatpointinnerpictureforkmz for the archive copy and
                                        // creatpointinnerpicture for the standalone file.
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }else if (rb_dfmne.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }else if (rbDMSLikeDStyle.Checked)
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    }else
                                    {
                                        kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }


                                }
                                // Clears description so the next row builds its fragments from
                                // empty. This line and the style resolution below run for every
                                // row with a non-null longitude cell, including rows that produced
                                // no placemark.
                                description = "";
                                // Every style value follows the same fallback. When the combo is
                                // "未选定", the form's default control supplies the value; otherwise
                                // the row's cell does, falling back to the default when that cell
                                // is blank.
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                     NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox5 checked, the cell holds a level number
                                        // that getColorFromLevelNumber turns into a colour,
                                        // instead of a literal colour value.
                                        if(checkBox5.Checked)
                                        {
                                            NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                        }else 
                                        {
                                        NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                    }
                                }
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox6 checked, the icon scale grows with the
                                        // cell's number: base + cell / numericUpDown8 *
                                        // numericUpDown6. Example: base 1.0, cell 50,
                                        // numericUpDown8 100 and numericUpDown6 2 give 1.0 + 50 /
                                        // 100 * 2 = 2.0. A non-numeric cell makes decimal.Parse
                                        // throw, and numericUpDown8 at zero throws
                                        // DivideByZeroException.
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // In proportional mode, a row with a blank value gets
                                        // scale 0.0; otherwise it gets the base scale.
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = "0.0";
                                        }
                                        else
                                        {
                                            NormalIconScald = NormalIconScale.Value.ToString();
                                        }
                                    }
                                }
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The default icon href is the string in the preview image's
                                    // Tag, so NormalIcon must have a BackgroundImage with a
                                    // non-null Tag.
                                    NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                    }
                                }
                                if (NormalLabelColorcomboBox1.Text == "未选定")
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                }
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // In proportional mode the label scale ignores the cell's
                                    // number: a non-blank cell keeps the base label scale and a
                                    // blank one gives 0.0. Outside that mode, the trimmed cell
                                    // text is used, or the base scale when the cell is blank.
                                    if (checkBox6.Checked)
                                    {
                                        if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "")
                                        {
                                            NormalLabelScald = NormalLabelScale.Value.ToString();
                                        }
                                        else
                                        {
                                            NormalLabelScald = "0.0";
                                        }
                                    }
                                    else
                                    {
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }
                                }
                                // Highlight values take the cell text directly, with no
                                // level-number or proportional handling.
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                    }
                                }
                                if (HighlightIconScalecomboBox8.Text == "未选定")
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconScaled = HiglightIconScal.Value.ToString();
                                    }
                                }
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                    }
                                }
                                if (HighlightLabelColorcomboBox11.Text == "未选定")
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                    }
                                }
                                if (HighlightLabelScalecomboBox10.Text == "未选定")
                                {
                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                                    }
                                    else
                                    {
                                        HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                    }
                                }
                                // Shared-icon mode overwrites IconSyle on each row with one "ABC"
                                // style built only from the form's default controls. After the
                                // loop it therefore holds that single definition whatever the row
                                // count, and the per-row values resolved above go unused.
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }

                                }
                                else
                                {
                                    // Otherwise each row appends its own definitions. Highlight
                                    // mode adds creatzdyiconfrom's output under the bare id plus
                                    // the "正常" and "高亮" styles; plain mode adds only the "正常"
                                    // style. Including the row index keeps ids distinct between
                                    // rows that share a name.
                                    if (isHightlightMode)
                                    {
                                        IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                    }
                                    else
                                    {
                                        IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // A category change closes the run. The accumulated placemarks are
                            // wrapped in a Folder named after temp1 and appended to both
                            // collectors, and temp1 moves to the new category. Setting the strings
                            // to null is harmless for the next append, since C# concatenation
                            // treats null as empty. Example: categories A, A, B, A give folders A,
                            // B, A, because only adjacent equal values are merged.
                            kmldata =  "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            pointcolect2.Append(kmldata2);
                            kmldata = null;
                            kmldata2 = null;
                            // The decrement makes the loop revisit this row after i++, so the row
                            // becomes the first placemark of the new folder instead of being
                            // skipped.
                            i--;
                        }
                    }
                    // The last open run still needs closing after the loop, so its Folder is
                    // appended here; this also covers the case where every row shares one
                    // category.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                    pointcolect2.Append(kmldata2);
                    // Each document is the shared header, then the save file's name without
                    // extension as the Document name, all style definitions, and finally the
                    // folders.
                    kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                    kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + pointcolect2.ToString() + "</Document></kml>";
                    // The comparison is case-sensitive, so "out" becomes "out.kml" and "out.KML"
                    // becomes "out.KML.kml".
                    if (Path.GetExtension(savefile) != ".kml")
                    {
                        savefile = savefile + ".kml";
                    }

                    // With Encoding.UTF8, WriteAllText writes a byte order mark before the text.
                    File.WriteAllText(savefile, kmldata3, Encoding.UTF8);
                    // The KMZ is built from every path in pics plus the KML just written, all
                    // placed under a "files" folder in the archive and saved beside savefile with
                    // a .kmz extension. DotNetZip reads added files when Save runs, so the save
                    // must come before the delete. The path is then rewritten with the standalone
                    // variant, so the .kml left on disk holds kmldata2.
                    pics.Add(savefile);
                    Ionic.Zip.ZipFile zips = new Ionic.Zip.ZipFile();
                    var kmllist = pics.OfType<string>();
                    zips.AddFiles(kmllist, "files");
                    zips.Save(Path.ChangeExtension(savefile, ".kmz"));
                    File.Delete(savefile);
                    File.WriteAllText(savefile, kmldata2, Encoding.UTF8);
                    // Clearing pics after saving keeps this run's picture paths out of the next
                    // run's archive.
                    pics.Clear();
                     kmllist = pics.OfType<string>();

                }
                else 
                {
                    // Ungrouped mode: every qualifying row from the start row through the last
                    // grid row goes directly into the Document, with no folders; the per-row work
                    // mirrors the grouped branch.
                    for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            // Here the whole row body, style work included, sits inside this
                            // check, so a row with a blank coordinate contributes nothing at all.
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                plackname = creatpointname(i);
                                if (!IsShareIconMode)
                                {
                                    if (isHightlightMode)
                                    {
                                        yyfg = plackname + i.ToString() + "号塔";
                                    }
                                    else
                                    {
                                        yyfg = plackname + i.ToString() + "号塔正常";
                                    }
                                }
                                else
                                {
                                    yyfg = "ABC";
                                }
                                kmldata = kmldata + conplacemarkname+plackname  + condescriptiontxt ;
                                kmldata2 = kmldata2 + conplacemarkname +plackname+ condescriptiontxt ;
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                }
                                // Unlike the grouped branch, a registered copy with checkBox1
                                // checked adds nothing here, not even a newline.
                                if(!isreg)
                                {
                                    description = description + Environment.NewLine + advertisementtag;
                                }
                                else
                                {
                                    if(!checkBox1.Checked)
                                    {
                                        description = description + Environment.NewLine + advertisementtag;
                                    }
                                }
                                // The coordinate conversion choice is the same as above, and the
                                // archive and standalone copies again differ only in the picture
                                // fragment.
                                if (rB_dmsStyle.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                                }
                                else
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                }

                            description = "";
                            if (NormalIconColorcomboBox7.Text == "未选定")
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")
                                {
                                    if (checkBox5.Checked)
                                    {
                                        NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, i].Value.ToString());
                                    }
                                    else
                                    {
                                        NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                                    }
                                }
                                else
                                {
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                            }
                            // Proportional scaling works as in the grouped branch: base 0.5, cell
                            // 20, numericUpDown8 10 and numericUpDown6 1 give 0.5 + 20 / 10 * 1 =
                            // 2.5.
                            if (NormalIconScalcomboBox6.Text == "未选定")
                            {
                                NormalIconScald = NormalIconScale.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                {
                                    if (checkBox6.Checked)
                                    {
                                        NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                                else
                                {
                                    if (checkBox6.Checked)
                                    {
                                        NormalIconScald = "0.0";
                                    }
                                    else
                                    {
                                        NormalIconScald = NormalIconScale.Value.ToString();
                                    }
                                }
                            }
                            if (NormalIconHrefcomboBox5.Text == "未选定")
                            {
                                NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                {
                                    NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                                }
                                else
                                {
                                    NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (NormalLabelColorcomboBox1.Text == "未选定")
                            {
                                NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                {
                                    NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                }
                                else
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                            }
                            if (NormalLabelScalcomboBox3.Text == "未选定")
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                            else
                            {
                                if (checkBox6.Checked)
                                {
                                    if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelScald = NormalLabelScale.Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelScald = "0.0";
                                    }
                                }
                                else
                                {
                                    NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                }
                            }
                            if (HighlightIconColorcomboBox9.Text == "未选定")
                            {
                                HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")
                                {
                                    HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                                }
                            }
                            if (HighlightIconScalecomboBox8.Text == "未选定")
                            {
                                HighlightIconScaled = HiglightIconScal.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "")
                                {
                                    HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconScaled = HiglightIconScal.Value.ToString();
                                }
                            }
                            if (HighlightIconHrefcomboBox4.Text == "未选定")
                            {
                                HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                {
                                    HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                                }
                            }
                            if (HighlightLabelColorcomboBox11.Text == "未选定")
                            {
                                HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                                }
                            }
                            if (HighlightLabelScalecomboBox10.Text == "未选定")
                            {
                                HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                            }
                            else
                            {
                                if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "")
                                {
                                    HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                                }
                                else
                                {
                                    HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                                }
                            }
                            // As above, shared-icon mode leaves IconSyle holding one "ABC" style,
                            // while the other modes append one or three definitions per row.
                            if (ShareIconCheckedBox.Checked)
                            {
                                if (isHightlightMode)
                                {
                                    IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                }
                                else
                                {
                                    IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                }
                            }
                            else
                            {
                                if (isHightlightMode)
                                {
                                    IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                }
                                else
                                {
                                    IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                }
                            }
                            }
                        }
                    }
                    // The filter change affects only the next time saveFileDialog1 is shown; this
                    // method writes to the savefile path it was given.
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                    // With no folders, the placemark strings follow the styles directly inside the
                    // Document.
                    kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                    kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + kmldata2 + "</Document></kml>";
                    if (Path.GetExtension(savefile) != ".kml")
                    {
                        savefile = savefile + ".kml";
                    }
                    // The write, zip, delete and rewrite order is the same as in the grouped
                    // branch, ending with the standalone variant at the .kml path and the archive
                    // variant inside the .kmz.
                    File.WriteAllText(savefile, kmldata, Encoding.UTF8);
                    pics.Add(savefile);
                    Ionic.Zip.ZipFile zips = new Ionic.Zip.ZipFile();
                    var kmllist = pics.OfType<string>();
                    zips.AddFiles(kmllist, "files");
                    zips.Save(Path.ChangeExtension(savefile, ".kmz"));
                    File.Delete(savefile);
                    File.WriteAllText(savefile, kmldata2, Encoding.UTF8);
                    pics.Clear();
                    kmllist = pics.OfType<string>();
                }
             // Re-enables the button once both files have been written.
             button3.Enabled = true;
            }
        }
        #endregion 高级模式计算
        
    }

}
