/*
 * Turns the rows of the loaded grid into placemark markup and writes it as both a standalone .kml
 * and a .kmz archive. Two helpers sit beside the export: one extracts an archive but refuses
 * entries that resolve outside the target folder, and one trims, lowercases and de-duplicates a
 * string list. The export first copies its settings from the form's controls into fields. It then
 * walks the grid row by row, concatenating three field strings: the archive body, the standalone
 * body and the style block. The style id written into each placemark must match a name produced in
 * the style section of the same iteration, so both build it from the same placemark name and row
 * number. With a category column chosen, consecutive rows sharing a category are wrapped in one
 * folder each; otherwise all placemarks sit directly in the document.
 */
using System;
using System.Collections;
using System.Collections.Generic; 
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using System.IO;
using Excel;
using Microsoft.Office.Interop.Excel;
using Ionic.Zip;
using Microsoft.Win32;
using System.Drawing.Imaging;
using NPOI;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using 大奇地图10;
using GMap.NET.WindowsForms;
using GMap.NET;
using GMap.NET.Internals;
using GMap.NET.WindowsForms.ToolTips;
using System.Data.SqlClient;
using NSrtm.Core;
 
namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
 
 
        /// <summary>
        /// Deletes savedir and everything under it before extracting, so the folder ends up holding
        /// only the archive's entries. Each entry is checked just before its own extraction. An
        /// entry that would land outside the folder throws InvalidDataException, but entries
        /// handled before it have already been written to disk.
        /// </summary>
        public void unzip(string zipfilepath,string savedir)
        {
            if (Directory.Exists(savedir)) {
                DirectoryInfo di = new DirectoryInfo(savedir);
                di.Delete(true);
            }
            // A null or empty savedir resolves to the current directory. The trailing separator is
            // added so that the prefix test in IsInsideFolder cannot accept a sibling folder:
            // without it, C:\out2\a.txt would start with C:\out and pass.
            string baseDir = Path.GetFullPath(string.IsNullOrEmpty(savedir) ? "." : savedir);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            using (ZipFile zip = ZipFile.Read(zipfilepath))
            {
                // Validation and extraction happen in the same pass, entry by entry, rather than
                // checking the whole archive first.
                foreach (ZipEntry e in zip)
                {
                    if (!IsInsideFolder(baseDir, e.FileName))
                    {
                        throw new InvalidDataException("压缩包中的条目路径超出了解压目录: " + e.FileName);
                    }
                    e.Extract(savedir);
                }
            }
        }

        /// <summary>
        /// Resolves the entry against the base folder with GetFullPath, which collapses '.' and
        /// '..' segments, then requires the result to start with the base path, ignoring case. For
        /// base C:\out\ the entry a/b.txt becomes C:\out\a\b.txt and passes, while ../x.txt becomes
        /// C:\x.txt and fails. Forward slashes, the separator zip entries use, are converted first.
        /// The second test accepts an entry that resolves to the base folder itself, whose full
        /// path lacks the trailing separator.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string entryName)
        {
            string target = Path.GetFullPath(Path.Combine(baseDir, entryName.Replace('/', Path.DirectorySeparatorChar)));
            return target.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase)
                || string.Equals(target + Path.DirectorySeparatorChar, baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns the distinct non-blank entries in first-seen order, each trimmed and lowercased,
        /// so the output holds the normalized keys rather than the original strings. For [" A ",
        /// "a", "", "b"] it returns ["a", "b"]. A null list gives an empty list. Every element must
        /// be a non-null string, because the foreach casts each one to string and calls Trim on it.
        /// </summary>
        public static ArrayList DedupStringList(ArrayList list)
        {
            if (list == null)
                return new ArrayList(0);
            ArrayList list2 = new ArrayList();
            // Used only as a set of keys already seen; the stored values are never read.
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (string str in list)
            {
                if (!string.IsNullOrEmpty(str.Trim()))
                {
                    string key = str.Trim().ToLower();
                    if (!dictionary.ContainsKey(key))
                    {
                        dictionary.Add(key, string.Empty);
                        list2.Add(key);
                    }
                }
            }
            // Drops spare capacity so the returned list's capacity equals its element count.
            list2.TrimToSize();
            return list2;
        }


        /// <summary>
        /// Runs the whole export. The savefile argument names the output, and both the .kml and the
        /// .kmz written at the end are derived from it. Because it takes three parameters, it does
        /// not match the EventHandler signature and must be called directly with a path. The button
        /// is disabled for the run and re-enabled on the two early returns and at the end.
        /// </summary>
        public void button3_Click(object sender, EventArgs e,string savefile)
        {       
            // The restriction message is only shown; execution continues past it and the export
            // still runs.
            if (cantuse) { MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息"); }
            button3.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The start-row box is lowered by one here and again where it is used as a grid index
            // below. An entry of 3 therefore starts reading at grid row 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text)-1;
          
            // "无" in these boxes means no column is chosen. Both longitude and latitude are
            // required before any column setting is read.
            if (LongitudeColumncomboBox1.Text == "无"){MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！"); button3.Enabled = true; return; }
            if (LatitudeColumncomboBox1.Text == "无") { button3.Enabled = true; MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！"); return; }
            // Each SelectedIndex is later used directly as a grid column index, so each box's
            // items must follow the grid's column order. A box reading 无 never has its index used,
            // because every lookup below tests the box's Text first.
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
            NormalLineColor= NormalLineColorcomboBox13.SelectedIndex;
            NormalLineScale=NormalLineScalecomboBox12.SelectedIndex;
            HighlightLineColor= HighlightLineColorcomboBox15.SelectedIndex;
            HighlightLineScale=HightlightLineScalecomboBox14.SelectedIndex;
            kindtag= comboBox1kindtag.SelectedIndex;
            // These lists and strings are fields that accumulate during the loop, so they are
            // reset here to keep a previous run's placemarks and styles out of this one.
            pointnamearray .Clear();
            pointdescriptionarray .Clear();
            pointpicturearray .Clear();
            targetexcellist.Clear();
            description = "";
            yyfg = "";
            kmldata = "";
            kmldata2 = "";
            IconSyle = "";
            plackname = "";
            // Checked items are stored as their index strings; the description columns are
            // converted back with Convert.ToInt32 where each row is read.
            for (int i = 0; i < IconNameColumns.Items.Count; i++) if (IconNameColumns.GetItemChecked(i)) { pointnamearray.Add(i.ToString()); }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++) if (IconInnerTextColumns.GetItemChecked(i)) { pointdescriptionarray.Add(i.ToString()); }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++) if (IconInnerImageColumns.GetItemChecked(i)) { pointpicturearray.Add(i.ToString()); }
            for (int i = 0; i < targetexcelname.Items.Count; i++) if (targetexcelname.GetItemChecked(i)) { targetexcellist.Add(i.ToString()); }

            // Grouping mode: placemarks go into one folder per run of consecutive rows with the
            // same value in the category column.
            if (comboBox1kindtag.Text != "无")
            {
                 // temp1 holds the category of the group currently being filled, starting with the
                 // value in the first data row.
                 temp1 = dataGridView1[kindtag, LonLatStartRow - 1].Value.ToString();
                System.Text.StringBuilder pointcolect2 = new System.Text.StringBuilder();
                // The last grid row is excluded here, while the ungrouped loop below runs up to
                // and including RowCount - 1.
                for (int row = LonLatStartRow - 1; row < dataGridView1.RowCount-1; row++)
                {
                    // Rows matching the current category add a placemark; a row with a different
                    // value closes the current folder instead, in the else branch.
                    if (dataGridView1[kindtag, row].Value.ToString() == temp1)
                    {
                        // A row is skipped entirely only when its longitude cell is null. If that
                        // cell is non-null but either coordinate is blank, the placemark is
                        // skipped, yet the style steps after it still run for the row.
                        if (dataGridView1[LongitudeColumn, row].Value != null)
                        {
                            if (dataGridView1[LongitudeColumn, row].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, row].Value.ToString().Trim() != "")
                            {
                                plackname = creatpointname(row);
                                // yyfg becomes the style reference written into the placemark:
                                // either a per-row id built from the name and row number, or the
                                // shared id ABC. For name T1 at row 5 it is T15号塔 in highlight
                                // mode and T15号塔正常 otherwise, matching the names passed to
                                // creatzdyiconfrom and creatzdyplacemarkstyle below.
                                // IsShareIconMode here and ShareIconCheckedBox.Checked below
                                // choose the reference and the styles separately, so they must
                                // agree for ABC to resolve.
                                if (!IsShareIconMode)
                                {
                                    if (isHightlightMode) { yyfg = plackname + row.ToString() + "号塔"; } else { yyfg = plackname + row.ToString() + "号塔正常"; }
                                }
                                else
                                {
                                    yyfg = "ABC";
                                }
                                // Each placemark is built twice: kmldata for the archive and
                                // kmldata2 for the standalone KML. The two differ only in which
                                // picture helper renders the row's images.
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                for (int i = 0; i < pointdescriptionarray.Count; i++)
                                {
                                    // Each chosen description column adds a segment of the form
                                    // <hr>header:value</hr>. For example, header H with cell 30
                                    // gives <hr>H:30</hr>.
                                    description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), row].Value.ToString() + "</hr>";
                                }
 
                              
                                // The advertisement tag is appended for unregistered copies, and
                                // for registered ones unless checkBox1 is checked, in which case
                                // only a line break is added.
                                if (!isreg){
                                    description = description +  Environment.NewLine+advertisementtag;
                                }else{
                                    if (!checkBox1.Checked) { description = description + Environment.NewLine+advertisementtag; } else { description += Environment.NewLine; }
                                }
                                // The conversion is chosen by the first checked box among DMS, PTK
                                // and RTK; with none checked, the cell text is written as is.
                                // Longitude is written before latitude, the order KML coordinates
                                // use.
                                if (checkBox5DMS.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;

                                }
                                else if (PTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;

                                }
                                else if (RTKcheckBox5.Checked)
                                {
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;

                                }
                                else { 
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                                    kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                                }
 
                            }
                            // Cleared here, after the placemark is built, so the next row starts
                            // with an empty description.
                            description = "";
                            // Each style attribute below follows one rule. If the box reads 无, the
                            // control's default is used: a button colour via ToHexColor, a numeric
                            // value, or an icon Tag. Otherwise the row's cell is used if not
                            // blank, else the same default. Here, with checkBox5 checked, a
                            // non-blank colour cell is treated as a level and mapped through
                            // getColorFromLevelNumber instead of being copied.
                            if (NormalIconColorcomboBox7.Text == "无"){ NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);}
                            else { if (dataGridView1[NormalIconColor, row].Value.ToString().Trim() != "") { if (checkBox5.Checked) { NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, row].Value.ToString()); } else { NormalIconColord = dataGridView1[NormalIconColor, row].Value.ToString(); } }
                                else { NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor); } }
                            // Icon scale ignores the cell unless checkBox6 is checked; then it
                            // grows with the cell value as base + cell / numericUpDown8 *
                            // numericUpDown6. For base 1.0, cell 50, numericUpDown8 100 and
                            // numericUpDown6 2, this gives 1.0 + 0.5 × 2 = 2.0. The cell must
                            // parse as a decimal, and numericUpDown8 at 0 throws
                            // DivideByZeroException.
                            if (NormalIconScalcomboBox6.Text == "无") { NormalIconScald = NormalIconScale.Value.ToString(); }
                            else {
                                if (dataGridView1[NormalIconScal, row].Value.ToString().Trim() != "") {
                                    if (checkBox6.Checked)
                                    {
                                        NormalIconScald = (NormalIconScale.Value +(decimal.Parse(dataGridView1[NormalIconScal, row].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                    }else{ NormalIconScald = NormalIconScale.Value.ToString(); }
                                }
                                else {
                                    // With checkBox6 on, a row whose scale cell is blank gets icon
                                    // scale 0.0; its label gets the same below.
                                    if (checkBox6.Checked)
                                    {
                                        NormalIconScald = "0.0";
                                    }else{NormalIconScald = NormalIconScale.Value.ToString(); }
                                }
                                
                            }
                            // The default icon path comes from the Tag stored on the preview
                            // control's background image, so that image and its Tag must be set
                            // before exporting.
                            if (NormalIconHrefcomboBox5.Text == "无") { NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString(); }
                            else { if (dataGridView1[NormalIconHref, row].Value.ToString().Trim() != "") { NormalIconHrefd = dataGridView1[NormalIconHref, row].Value.ToString(); }
                                else { NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();} }
                            if (NormalLabelColorcomboBox1.Text == "无") { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); }
                            else { if (dataGridView1[NormalLabelColor, row].Value.ToString().Trim() != "") { NormalLabelColord = dataGridView1[NormalLabelColor, row].Value.ToString(); } else { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); } }
                            // With checkBox6 on, the label cell only decides between two values: a
                            // non-blank cell gives the default label scale, and a blank one gives
                            // 0.0. With checkBox6 off, the trimmed cell value is used when
                            // present.
                            if (NormalLabelScalcomboBox3.Text == "无") { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                            else {
                                if (checkBox6.Checked)
                                {
                                    if (dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "")
                                    { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                                    else { NormalLabelScald = "0.0"; }
                                }
                                else { NormalLabelScald = dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, row].Value.ToString().Trim() : NormalLabelScale.Value.ToString(); }
                            }
                            // The highlight attributes use the plain rule, with no level-colour or
                            // proportional-scale options.
                            if (HighlightIconColorcomboBox9.Text == "无") { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); }
                            else { if (dataGridView1[HighlightIconColor, row].Value.ToString().Trim() != "") { HighlightIconColord = dataGridView1[HighlightIconColor, row].Value.ToString(); } else { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); } }
                            if (HighlightIconScalecomboBox8.Text == "无") { HighlightIconScaled = HiglightIconScal.Value.ToString(); }
                            else { if (dataGridView1[HighlightIconScale, row].Value.ToString().Trim() != "") { HighlightIconScaled = dataGridView1[HighlightIconScale, row].Value.ToString(); } else { HighlightIconScaled = HiglightIconScal.Value.ToString(); } }
                            if (HighlightIconHrefcomboBox4.Text == "无") { HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString(); } else { if (dataGridView1[HighlightIconHref, row].Value.ToString().Trim() != "") { HighlightIconHrefd = dataGridView1[HighlightIconHref, row].Value.ToString(); } else { HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString(); } }
                            if (HighlightLabelColorcomboBox11.Text == "无") { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } else { if (dataGridView1[HighlightLabelColor, row].Value.ToString().Trim() != "") { HighlightLabelColord = dataGridView1[HighlightLabelColor, row].Value.ToString(); } else { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } }
                            if (HighlightLabelScalecomboBox10.Text == "无") { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } else {if (dataGridView1[HighlightLabelScale, row].Value.ToString().Trim() != "") { HighlightLabelScaled = dataGridView1[HighlightLabelScale, row].Value.ToString(); } else { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } }
                            // Shared mode replaces IconSyle with a single style named ABC, built
                            // only from the controls' defaults, so the per-row values computed
                            // above are not used. The assignment is repeated for every row with
                            // the same result.
                            if (ShareIconCheckedBox.Checked)
                            {
                                if (isHightlightMode) { IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString()); }
                                else { IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString()); }
                            }
                            else
                            {
                                // Per-row mode appends styles named with the same name-plus-row
                                // ids that yyfg references. In highlight mode the 号塔 name goes to
                                // creatzdyiconfrom alongside the 正常 and 高亮 styles; otherwise only
                                // the 正常 style is added.
                                if (isHightlightMode)
                                { IconSyle = IconSyle + creatzdyiconfrom(plackname + row.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled); }
                                else { IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald); }
                            }
                        }
                    }
                    else
                    {
                        // The category changed, so the placemarks collected so far are wrapped in
                        // a folder named after the old category and moved into pointcolect and
                        // pointcolect2.
                        kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                        kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                        temp1 = dataGridView1[kindtag, row].Value.ToString();
                        pointcolect.Append(kmldata);
                        pointcolect2.Append(kmldata2);
                        // Set to null, which string concatenation treats as empty, so the next
                        // group starts with no placemarks.
                        kmldata = null;
                        kmldata2 = null;
                        // Decrementing row makes the loop revisit this row, which now matches
                        // temp1 and becomes the first member of the new group. For categories A,
                        // A, B, A the rows form three folders, named A, B and A, because only
                        // neighbouring rows are merged.
                        row--;
                       
                    }
                }
                // The last group never meets a differing row, so it is closed here, after the
                // loop.
                kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                kmldata2 = "<Folder><name>" + temp1 + "</name>" + kmldata2 + "</Folder>";
                pointcolect.Append(kmldata);
                pointcolect2.Append(kmldata2);
                // kmldata3 is the archive version and kmldata2 the standalone one. Both share the
                // style block and use the save file's name without its extension as the document
                // name, written after the kmlstartconname prefix.
                kmldata3 = kmlstartconname +  Path.GetFileNameWithoutExtension(savefile) +"</name>"+ IconSyle + pointcolect.ToString() + "</Document></kml>";
                kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + pointcolect2.ToString() + "</Document></kml>";
                // The comparison is case-sensitive, so out.KML becomes out.KML.kml.
                if (Path.GetExtension(savefile) != ".kml") { savefile += ".kml"; }
                // The archive version is written under the final .kml path only long enough to be
                // zipped. It is then deleted and the standalone version written to the same path,
                // leaving a .kml and a .kmz side by side.
                File.WriteAllText(savefile, kmldata3);
                // The document joins pics, and every path in pics is stored under the archive's
                // files folder. The document therefore sits at files/<name>.kml inside the .kmz.
                pics.Add(savefile);
                ZipFile zip = new ZipFile();
                IEnumerable<string> query = pics.OfType<string>();
                zip.AddFiles(query,  "files");
                zip.Save(Path.ChangeExtension(savefile, ".kmz"));
                File.Delete(savefile);
                File.WriteAllText(savefile, kmldata2);
                // Cleared after saving so the next export does not bundle these files again.
                pics.Clear();
                query = pics.OfType<string>();
            }
            else
            {
                // Ungrouped mode uses the same per-row steps as above, but every placemark is
                // appended directly to kmldata and kmldata2 with no folders, and the loop includes
                // the last grid row.
                for (int row = LonLatStartRow - 1; row < dataGridView1.RowCount; row++)
                {
                    if (dataGridView1[LongitudeColumn, row].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, row].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, row].Value.ToString().Trim() != "")
                        {
                            plackname = creatpointname(row);
                            if (!IsShareIconMode)
                            {
                                if (isHightlightMode) { yyfg = plackname + row.ToString() + "号塔"; } else { yyfg = plackname + row.ToString() + "号塔正常"; }
                            }
                            else
                            {
                                yyfg = "ABC";
                            }
                            kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                            kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                            for (int i = 0; i < pointdescriptionarray.Count; i++)
                            {
                                description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), row].Value.ToString() + "</hr>";
                            }
                 
                            // Unlike the grouped branch, a registered copy with checkBox1 checked
                            // gets nothing appended, not even a line break.
                            if (!isreg)
                            {
                                description = description + Environment.NewLine+advertisementtag;
                            }else
                            {
                                if (!checkBox1.Checked) { description = description + Environment.NewLine+advertisementtag; }
                            }
                      
                            if (checkBox5DMS.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;

                            }
                            else if (PTKcheckBox5.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;

                            }
                            else if (RTKcheckBox5.Checked)
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, row].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, row].Value.ToString()) + qjzbsj;

                            }
                            else
                            {
                                kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                                kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(row) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, row].Value.ToString() + "," + dataGridView1[LatitudeColumn, row].Value.ToString() + qjzbsj;
                            }
                           
                        // Runs for every row with a non-null longitude cell, even when the
                        // placemark was skipped for a blank coordinate, and applies the same style
                        // rules as the grouped branch.
                        description = "";
                        if (NormalIconColorcomboBox7.Text == "无"){ NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor); }
                        else { if (dataGridView1[NormalIconColor, row].Value.ToString().Trim() != "") { if (checkBox5.Checked) { NormalIconColord = getColorFromLevelNumber(dataGridView1[NormalIconColor, row].Value.ToString()); } else { NormalIconColord = dataGridView1[NormalIconColor, row].Value.ToString(); } }
                            else { NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor); } }
                        if (NormalIconScalcomboBox6.Text == "无") { NormalIconScald = NormalIconScale.Value.ToString(); }
                        else
                        {
                            if (dataGridView1[NormalIconScal, row].Value.ToString().Trim() != "")
                            {
                                if (checkBox6.Checked)
                                {
                                    NormalIconScald = (NormalIconScale.Value + (decimal.Parse(dataGridView1[NormalIconScal, row].Value.ToString()) / numericUpDown8.Value) * numericUpDown6.Value).ToString();
                                }else{ NormalIconScald = NormalIconScale.Value.ToString(); }
                            }
                            else
                            {
                                if (checkBox6.Checked)
                                {
                                    NormalIconScald = "0.0";
                                }else{ NormalIconScald = NormalIconScale.Value.ToString(); }
                            }
                        }
                        if (NormalIconHrefcomboBox5.Text == "无") { NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString(); }
                        else { if (dataGridView1[NormalIconHref, row].Value.ToString().Trim() != "") { NormalIconHrefd = dataGridView1[NormalIconHref, row].Value.ToString(); } else { NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString(); } }
                        if (NormalLabelColorcomboBox1.Text == "无") { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); }
                        else { if (dataGridView1[NormalLabelColor, row].Value.ToString().Trim() != "") { NormalLabelColord = dataGridView1[NormalLabelColor, row].Value.ToString(); } else { NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor); } }
                        if (NormalLabelScalcomboBox3.Text == "无") { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                        else {
                            if (checkBox6.Checked)
                            {
                                if (dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "")
                                { NormalLabelScald = NormalLabelScale.Value.ToString(); }
                                else { NormalLabelScald = "0.0"; }
                            }
                            else { NormalLabelScald = dataGridView1[NormalLabelScal, row].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, row].Value.ToString().Trim() : NormalLabelScale.Value.ToString(); }
                        }
                        if (HighlightIconColorcomboBox9.Text == "无") { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); }
                        else { if (dataGridView1[HighlightIconColor, row].Value.ToString().Trim() != "") { HighlightIconColord = dataGridView1[HighlightIconColor, row].Value.ToString(); } else { HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor); } }
                        if (HighlightIconScalecomboBox8.Text == "无") { HighlightIconScaled = HiglightIconScal.Value.ToString(); }
                        else { if (dataGridView1[HighlightIconScale, row].Value.ToString().Trim() != "") { HighlightIconScaled = dataGridView1[HighlightIconScale, row].Value.ToString(); } else { HighlightIconScaled = HiglightIconScal.Value.ToString(); } }
                        if (HighlightIconHrefcomboBox4.Text == "无") { HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString(); } else { if (dataGridView1[HighlightIconHref, row].Value.ToString().Trim() != "") { HighlightIconHrefd = dataGridView1[HighlightIconHref, row].Value.ToString(); } else { HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString(); } }
                        if (HighlightLabelColorcomboBox11.Text == "无") { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } else { if (dataGridView1[HighlightLabelColor, row].Value.ToString().Trim() != "") { HighlightLabelColord = dataGridView1[HighlightLabelColor, row].Value.ToString(); } else { HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor); } }
                        if (HighlightLabelScalecomboBox10.Text == "无") { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } else { if (dataGridView1[HighlightLabelScale, row].Value.ToString().Trim() != "") { HighlightLabelScaled = dataGridView1[HighlightLabelScale, row].Value.ToString(); } else { HighlightLabelScaled = HiglightLabelScal.Value.ToString(); } }
                        if (ShareIconCheckedBox.Checked)
                        {
                            if (isHightlightMode) { IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString()); }
                            else { IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString()); }
                        }
                        else
                        {
                            if (isHightlightMode)
                            { IconSyle = IconSyle + creatzdyiconfrom(plackname + row.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled); }
                            else { IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + row.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald); }
                        }
                        }
                    }
                }
                // Only the dialog's filter changes here; the output path is still the savefile
                // argument.
                saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                // The placemarks follow the style block directly, with no folder wrapping.
                kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + kmldata + "</Document></kml>";
                kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(savefile) + "</name>" + IconSyle + kmldata2 + "</Document></kml>";
                if (Path.GetExtension(savefile) != ".kml") { savefile += ".kml"; }
                // Same write, zip, delete and rewrite sequence as the grouped branch, except that
                // the archive version reuses kmldata instead of kmldata3.
                File.WriteAllText(savefile, kmldata);
                pics.Add(savefile);
                ZipFile zip = new ZipFile();
                IEnumerable<string> query = pics.OfType<string>();
                zip.AddFiles(query, "files");
                zip.Save(Path.ChangeExtension(savefile, ".kmz"));
                File.Delete(savefile);
                File.WriteAllText(savefile, kmldata2);
                pics.Clear();
                query = pics.OfType<string>();
            }
            button3.Enabled = true;
        }
        #region 输入区域

        #endregion

    }
}
