/*
 * Turns rows of dataGridView1 into KML placemarks and packs them, with their local icon images,
 * into a KMZ archive. It reads column choices from the form's combo and checked-list boxes, makes
 * one pass over the grid to total the route length, then a second pass that appends placemark text
 * to kmldata, style definitions to IconSyle and image paths to pics. When a category column is
 * chosen, rows are grouped into KML folders and saved through a dialog. Otherwise one flat
 * document is written to savepath, optionally converted to other GIS formats, and zipped.
 */
using System;
using System.Text;
using System.Windows.Forms;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.POIFS.FileSystem;
using System.Data.OleDb;
using Ionic.Zip;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Linq;
using MyPinYin;
using Microsoft.Win32;
using KML处理专家;
namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// startrow and endrow bound the second pass as the half-open row range [startrow, endrow);
        /// the first, distance-totalling pass ignores them and runs from the row typed in textBox6
        /// to the last grid row. savepath is used only by the flat branch; the grouped branch
        /// replaces it with the dialog's file name. Nothing is returned: results are files on disk
        /// plus values left in form fields such as kmldata, IconSyle, starttoenddistance and pics.
        /// </summary>
        public void createpoin20160613(int startrow, int endrow, string savepath)
        {
            // Both text boxes must hold whole numbers. Convert.ToInt32 throws FormatException on
            // other text before any of the checks below run. textBox6 is read as a one-based row
            // number and stored minus one.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // Longitude and latitude columns are required. "未选定" (not selected) is the combo text
            // this method treats as an unset choice everywhere. On either failure the method shows
            // a message, re-enables button3 so the user can retry, and returns without touching
            // any accumulator.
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
                // Each SelectedIndex is later used directly as a dataGridView1 column index, so
                // every combo's items must list the grid columns in grid order. These indexes are
                // only read where the matching combo text is not "未选定"; otherwise the panel
                // default values are used instead.
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
                AltColumn = AltcomBox.SelectedIndex;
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
                // kindtag is the category column. When its combo is set, consecutive rows sharing
                // a value in this column end up together in one KML Folder.
                kindtag = comboBox1kindtag.SelectedIndex;
                // Every list the later passes append to is emptied here, so a second run starts
                // from nothing. pics is not emptied here; it is cleared after each archive is
                // written instead.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                targetexcellist.Clear();

                htmltablelist.Clear();
                
                // description holds the current row's balloon text, yyfg its style reference,
                // kmldata and kmldata2 the placemark text, IconSyle the style definitions and
                // plackname the current row's name. All are form fields shared with the rest of
                // the class, so they are reset before the passes build them up.
                description = "";
                yyfg = "";
                kmldata = "";
                kmldata2 = "";
                IconSyle = "";
                plackname = "";
                
                // starttoenddistance receives the route total from the first pass. The flat branch
                // subtracts each point's distance from the start from it to show the distance left
                // to the end.
                distanceList.Clear();
                linedistance = 0;
                starttoenddistance = 0;
                // Checked items are stored as their index in string form. Each use converts the
                // entry back with Convert.ToInt32 and treats it as a grid column, so these lists
                // must follow grid column order too. Example: checking the first and third name
                // items stores "0" and "2", which are later read from grid columns 0 and 2.
                for (int i = 0; i < IconNameColumns.Items.Count; i++)
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        pointnamearray.Add(i.ToString());
                    }
                }
                // Description columns: in the grouped branch each one becomes an <hr>-wrapped
                // "header:value" entry; in the flat branch each one becomes a row of an HTML
                // table.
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
                // For each checked table column, the row's cell text is passed to Excel2Html and
                // the result is appended to the description after the field entries.
                for (int i = 0; i < checkedListBoxTable.Items.Count; i++)
                {
                    if (checkedListBoxTable.GetItemChecked(i))
                    {
                        htmltablelist.Add(i.ToString());
                    }
                }
                for (int i = 0; i < targetexcelname.Items.Count; i++)
                {
                    if (targetexcelname.GetItemChecked(i))
                    {
                        targetexcellist.Add(i.ToString());
                    }
                }
                // First pass: totals the route length into starttoenddistance over grid rows from
                // the start row to the end. A row with both coordinates adds its leg to the next
                // row only when that row also has both, so a blank row is not bridged. Example:
                // rows P, blank, Q, R add only the Q to R leg.
                distanceList.Clear();
                linedistance = 0;
                // Example: textBox6 holding 3 makes LonLatStartRow 2, so this loop starts at grid
                // row index 1.
                for (int i = LonLatStartRow-1; i < dataGridView1.RowCount; i++)
                {
                    // Rows whose longitude cell is null, or whose trimmed coordinate text is
                    // blank, are skipped. They add no placemark and no distance leg.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != ""
                        && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            if (rB_dmsStyle.Checked)
                            {
                                // The i < RowCount - 1 test keeps the look-ahead index i + 1
                                // inside the grid. Convert.ToString returns an empty string for a
                                // null cell, so a null next-row cell counts as blank here instead
                                // of throwing.
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    // GetDistance is called with latitude before longitude for
                                    // each point, the reverse of the lon,lat order written into
                                    // the KML coordinates further down.
                                    linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance += linedistance;
                                }
                            }
                            else if (rb_dfmne.Checked)
                            {
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance += linedistance;
                                }
                            }
                            else if (rbDMSLikeDStyle.Checked)
                            {
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                    starttoenddistance += linedistance;
                                }
                            }
                            else
                            {
                                if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                {
                                    linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));

                                    starttoenddistance += linedistance;
                                }
                            }
                        }
                    }
                }

                // Setup for the second pass: the per-leg list and the last leg are reset, while
                // starttoenddistance keeps the first pass's total.
                distanceList.Clear();
                linedistance = 0;
                // Grouped branch, used when a category column is chosen. Only adjacent rows with
                // equal categories share a folder. Example: categories A, A, B, A produce three
                // folders, named A, B and A.
                if (comboBox1kindtag.Text!="未选定")
                {
                    // temp1 names the folder currently being filled. It is compared with each
                    // row's category cell by exact string equality, so "A" and "A " start
                    // different folders.
                    temp1 = dataGridView1[kindtag, 1].Value.ToString();
                    for (int i = startrow; i < endrow; i++)
                    {
                        
                        // Same-category row: its placemark is appended to kmldata, which holds
                        // only the current folder's placemarks until the folder is closed.
                        if (dataGridView1[kindtag, i].Value.ToString() == temp1)
                        {
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != ""
                                && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // plackname also prefixes the style ids built for this row.
                                    // Together with the row index, it keeps ids distinct from row
                                    // to row.
                                    plackname = creatpointname(i);
                                    
                                    // yyfg must match an id defined in the style step further
                                    // down. In highlight mode, plackname + row + "号塔" matches the
                                    // creatzdyiconfrom entry. Otherwise, plackname + row + "号塔正常"
                                    // matches the normal style. In shared mode, "ABC" matches the
                                    // single shared style. Example: name "N1" on row 5 gives
                                    // "N15号塔" or "N15号塔正常".
                                    if (IsShareIconMode == false)
                                    {
                                        if (isHightlightMode == true)
                                        {
                                            if (checkBoxXmlStyle.Checked == true)
                                            {
                                                // With checkBoxXmlStyle checked, the style reference
                                                // is read from the grid column chosen in
                                                // comboBoxPairStyletag. That column's text must
                                                // match an id inside the style XML collected from
                                                // the grid below.
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                            }
                                            else
                                            {
                                                yyfg = plackname + i.ToString() + "号塔";
                                            }
                                        }
                                        else
                                        {
                                            yyfg = plackname + i.ToString() + "号塔正常";
                                        }
                                    }
                                    else
                                    {
                                        // Every placemark then refers to the same id, "ABC", which
                                        // is the id passed to the shared style calls below.
                                        yyfg = "ABC";
                                    }
                                    // A placemark is concatenated from fixed fragments in this
                                    // order: conplacemarkname, name, condescriptiontxt, cadathead,
                                    // picture markup, description, cadatend, style id, yyyy,
                                    // "lon,lat" and a closing tail. Reordering them changes the
                                    // XML structure. kmldata and kmldata2 differ only in the
                                    // picture markup they include.
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        // Each chosen column adds "<hr>" + header + ":" + cell
                                        // text + "</hr>". The cell text is inserted as is, and a
                                        // null cell in a chosen column throws
                                        // NullReferenceException at ToString.
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int j = 0; j < htmltablelist.Count; j++)
                                    {
                                       
                                        description =description+Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                            
                                    }
                                    // When isreg is false, the advertisement is always appended
                                    // after a newline. When isreg is true, it is appended only if
                                    // checkBox1 is unchecked.
                                    if (isreg == false)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                    else
                                    {
                                        if (checkBox1.Checked == false)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;
                                        }
                                    }
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // Longitude is written before latitude, matching KML's
                                        // coordinate order. Both values go through the parser
                                        // chosen by the radio buttons before being joined with a
                                        // comma. kmldata gets the KMZ picture markup and kmldata2
                                        // gets the plain one.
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
                                        kmldata = kmldata + cadathead+ creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                        kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                                    }
                                }
                                
                                // description is emptied so the next row's text does not carry
                                // over. The style properties below follow one pattern: "未选定" in
                                // the combo gives the panel default, a non-blank cell in the
                                // chosen column gives the cell value, and a blank cell falls back
                                // to the default.
                                description = "";
                                //普通图标颜色
                                if (NormalIconColorcomboBox7.Text == "未选定")
                                {
                                    // ToHexColor turns the panel button's BackColor into the color
                                    // string used in the style.
                                    NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                                }
                                else
                                {
                                    // With checkBox5 checked, the cell is treated as a level
                                    // number and mapped through getColorFromLevelNumber. Without
                                    // it, the cell text is passed on unchanged as the color, so it
                                    // must already be written the way the style expects.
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
                                //普通图标比例
                                if (NormalIconScalcomboBox6.Text == "未选定")
                                {
                                    NormalIconScald = NormalIconScale.Value.ToString();
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")
                                    {
                                        // With checkBox6 checked, the cell value is scaled:
                                        // default + cell / numericUpDown8 * numericUpDown6,
                                        // evaluated left to right. Example: default 1, cell 50,
                                        // numericUpDown8 at 100 and numericUpDown6 at 2 give 1 +
                                        // 0.5 * 2 = 2. A zero numericUpDown8 throws
                                        // DivideByZeroException, and non-numeric cell text makes
                                        // decimal.Parse throw FormatException.
                                        if (checkBox6.Checked)
                                        {
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                                        }
                                    }
                                    else
                                    {
                                        // With checkBox6 checked, a blank scale cell gives the
                                        // literal "0.0" instead of the panel default.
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
                                //普通图标链接
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    // The style's icon reference is only the file name, while the
                                    // full path from the panel image's Tag goes into pics. Every
                                    // pics entry is stored at the archive root, so the bare name
                                    // resolves inside the KMZ. Example: Tag "icons\red.png" gives
                                    // href "red.png" and packs that file.
                                    NormalIconHrefd = Path.GetFileName("" +NormalIcon.BackgroundImage.Tag.ToString());
                                    // The Contains check keeps pics free of repeats as rows add
                                    // paths one by one. DedupStringList runs again before zipping.
                                    if (!pics.Contains("" + NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add("" + NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // A non-blank icon cell is treated as a local path. Its file
                                    // name becomes the href, and the full cell text is queued in
                                    // pics for packing.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "" )
                                    {
                                        NormalIconHrefd = Path.GetFileName("" + dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains(""+dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add("" + dataGridView1[NormalIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {

                                        NormalIconHrefd = Path.GetFileName("" + NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains("" + NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add("" + NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }

                                //普通标签颜色
                                if (NormalLabelColorcomboBox1.Text == "未选定")
                                {
                                    NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                }
                                else
                                {
                                    // Label colors have no level-number option; a non-blank cell
                                    // is used exactly as written.
                                    if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")
                                    {
                                        NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                                    }
                                    else
                                    {
                                        NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                                    }
                                }
                                //普通标签比例
                                if (NormalLabelScalcomboBox3.Text == "未选定")
                                {
                                    NormalLabelScald = NormalLabelScale.Value.ToString();
                                }
                                else
                                {
                                    // With checkBox6 checked, the cell acts only as a switch:
                                    // non-blank gives the panel label scale, and blank gives
                                    // "0.0". The cell's own number is not used.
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
                                        // Without checkBox6, the trimmed cell is used when it is
                                        // non-blank; otherwise the panel label scale is used.
                                        NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "" ? dataGridView1[NormalLabelScal, i].Value.ToString().Trim() : NormalLabelScale.Value.ToString();
                                    }
                                }
                                //高亮图标颜色
                                if (HighlightIconColorcomboBox9.Text == "未选定")
                                {
                                    // The highlight properties repeat the normal-property pattern,
                                    // with their own combos, cells and panel defaults.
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
                                //高亮图标比例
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
                                //高亮图标链接
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = Path.GetFileName("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains("" + HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != ""  )
                                    {
                                        HighlightIconHrefd = Path.GetFileName("" + dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains(""+dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add("" + dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {

                                        HighlightIconHrefd = Path.GetFileName("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains("" + HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }
                                //高亮标签颜色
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
                                //高亮标签比例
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
                                //显示模式
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        // In highlight mode, the shared style gets both normal and
                                        // highlight panel settings. Without highlight mode, only
                                        // the normal settings are passed.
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
                                        // Highlight mode without XML styles appends three entries
                                        // per row: the creatzdyiconfrom entry with the "号塔" id,
                                        // plus styles ending "号塔正常" and "号塔高亮". Example: "N1" on
                                        // row 5 gives ids N15号塔, N15号塔正常 and N15号塔高亮.
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            // With checkBoxXmlStyle checked, ready-made style text
                                            // is read from three grid columns and appended only
                                            // when IconSyle does not already contain it, so rows
                                            // sharing a style emit it once. The test is a
                                            // substring match, so a cell whose text already occurs
                                            // anywhere in IconSyle is also left out.
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Normal-only mode adds one style per row with the "号塔正常"
                                        // id, which matches the yyfg written into that row's
                                        // placemark.
                                        IconSyle = IconSyle + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The category has changed. The placemarks gathered so far are wrapped
                            // in a Folder named after the previous category and appended to
                            // pointcolect. temp1 then moves to the new category before this row is
                            // processed, so this row opens the new folder. Example: categories A,
                            // A, B close folder A (two rows) here, and B starts with this row.
                            kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                            temp1 = dataGridView1[kindtag, i].Value.ToString();
                            pointcolect.Append(kmldata);
                            // Setting kmldata to null is harmless for the concatenations below,
                            // because C# string concatenation treats null as an empty string.
                            kmldata = null;
                            // 获取经度  
                            if (dataGridView1[LongitudeColumn, i].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != ""
                                && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                                {
                                    // From here on this branch repeats the same-category steps for
                                    // the row that opened the new folder. Any change to naming,
                                    // description, coordinate or style rules has to be copied here
                                    // and into the flat branch.
                                    plackname = creatpointname(i);

                                    if (IsShareIconMode == false)
                                    {
                                        if (isHightlightMode == true)
                                        {
                                            if (checkBoxXmlStyle.Checked == true)
                                            {
                                                yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                            }
                                            else
                                            {
                                                yyfg = plackname + i.ToString() + "号塔";
                                            }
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
                                    kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                    kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                    for (int j = 0; j < pointdescriptionarray.Count; j++)
                                    {
                                        description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                                    }
                                    for (int j = 0; j < htmltablelist.Count; j++)
                                    {
                                        
                                        description= description + Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                       
                                    }
                                    if (isreg == false)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                    else
                                    {
                                        if (checkBox1.Checked == false)
                                        {
                                            description = description + System.Environment.NewLine + advertisement;
                                        }
                                    }
                                    if (rB_dmsStyle.Checked)
                                    {
                                        // Same fragment order and parser choice as for a
                                        // same-category row. The first placemark of the new folder
                                        // is appended to kmldata, which was emptied above.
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
                                }

                                // Style properties for the folder-opening row are resolved by the
                                // same three-way rules as above.
                                description = "";
                                //普通图标颜色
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
                                //普通图标比例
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
                                            // Same scaled icon size: default + cell /
                                            // numericUpDown8 * numericUpDown6, with the same
                                            // exceptions for a zero divisor or non-numeric text.
                                            NormalIconScald = (NormalIconScale.Value + decimal.Parse(dataGridView1[NormalIconScal, i].Value.ToString()) / numericUpDown8.Value * numericUpDown6.Value).ToString();
                                        }
                                        else
                                        {
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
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
                                //普通图标链接
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    NormalIconHrefd = (Path.GetFileName("" + NormalIcon.BackgroundImage.Tag.ToString()));
                                    if (!pics.Contains("" + NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add("" + NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        NormalIconHrefd = Path.GetFileName("" + dataGridView1[NormalIconHref, i].Value.ToString());
                                        if (!pics.Contains("" + dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add("" + dataGridView1[NormalIconHref, i].Value.ToString());
                                        }
                                    }
                                    else
                                    {

                                        NormalIconHrefd = (Path.GetFileName("" + NormalIcon.BackgroundImage.Tag.ToString()));
                                        if (!pics.Contains("" + NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add("" + NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                }
                                //普通标签颜色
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
                                //普通标签比例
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
                                //高亮图标颜色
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
                                //高亮图标比例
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
                                //高亮图标链接
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = ("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                }
                                else
                                {
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")
                                    {
                                        HighlightIconHrefd = (dataGridView1[HighlightIconHref, i].Value.ToString());
                                    }
                                    else
                                    {

                                        HighlightIconHrefd = ("" + HiglightIcon.BackgroundImage.Tag.ToString());

                                    }
                                }

                                //高亮标签颜色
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
                                //高亮标签比例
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
                                //显示模式
                                if (ShareIconCheckedBox.Checked)
                                {
                                    if (isHightlightMode)
                                    {
                                        // The shared style is again rebuilt from panel defaults
                                        // and replaces IconSyle, so only the last row's call
                                        // remains in the document.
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
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            // This row's three per-row entries are appended with
                                            // the same ids that its yyfg refers to.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        IconSyle = IconSyle + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }
                            }
                        }
                    }
                    // After the loop, the last category's placemarks are still only in kmldata.
                    // This final wrap closes that folder so it reaches pointcolect.
                    kmldata = "<Folder><name>" + temp1 + "</name>" + kmldata + "</Folder>";
                    pointcolect.Append(kmldata);
                    // The filter offers only *.kml. The chosen name sets both the document name
                    // and the output path. Cancelling writes nothing, but button3 is still
                    // re-enabled afterwards.
                    saveFileDialog1.Filter = "KML或KMZ文件|*.kml";
                    
                    
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        savepath = saveFileDialog1.FileName;
                        // The document is the header fragment, the file name without extension as
                        // its name, every style in IconSyle, then all folders from pointcolect,
                        // then the closing tags. kmldata3 is the copy written to disk. pointcolect
                        // is only appended to in this method, so its folders are whatever it held
                        // before plus this run's.
                        kmldata3 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + pointcolect.ToString() + "</Document></kml>";
                        // The comparison is case-sensitive. Example: "route.KML" becomes
                        // "route.KML.kml".
                        if (Path.GetExtension(savepath) != ".kml")
                        {
                            savepath = savepath + ".kml";
                        }
                        // Encoding.UTF8 writes a byte order mark before the text.
                        System.IO.File.WriteAllText(savepath, kmldata3, Encoding.UTF8);
                        // The KML itself is added to pics so it lands in the archive next to the
                        // icon images.
                        pics.Add(savepath);
                        ZipFile zip = new ZipFile();
                        pics = DedupStringList(pics);
                        var files = pics.OfType<string>();
                        // AddFiles with an empty directory path stores each file at the archive
                        // root, whatever its folder on disk. This is what lets the bare file names
                        // used as icon hrefs resolve. Two files with the same name in different
                        // folders map to the same entry name.
                        zip.AddFiles(files, "");
                        // The archive takes the .kml path with .kmz as its extension. The
                        // standalone .kml is then deleted, so only the KMZ remains, and unzip
                        // expands it into a folder named after the file beside it. Example:
                        // out\route.kml becomes out\route.kmz plus folder out\route.
                        zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                        File.Delete(savepath);
                        unzip(Path.ChangeExtension(savepath, ".kmz"),Path.GetDirectoryName(savepath) +Path.DirectorySeparatorChar.ToString()+Path.GetFileNameWithoutExtension(savepath));
                        // pics is emptied only after a successful save, so paths queued before a
                        // cancelled dialog carry over to the next run.
                        pics.Clear();
                    }
                    
                    button3.Enabled = true;
                }
                else
                {
                    // Flat branch: there are no folders, and every placemark goes straight into
                    // kmldata with the KMZ picture markup. Descriptions become an HTML table,
                    // altitude and distance text are added, and output goes to savepath without a
                    // dialog.
                    for (int i = startrow; i < endrow; i++)
                    {
                        //点位开始
                        // 获取经度  
                        if (dataGridView1[LongitudeColumn, i].Value != null)
                        {
                            
                            if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != ""
                            && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                            {
                                plackname = creatpointname(i);
                                
                                // The style reference follows the same three rules as in the
                                // grouped branch ("号塔", "号塔正常" or "ABC", or the XML-style column),
                                // and it must match the ids built further down.
                                if (IsShareIconMode == false)
                                {
                                    if (isHightlightMode == true)
                                    {
                                        if (checkBoxXmlStyle.Checked == true)
                                        {
                                            yyfg = dataGridView1[comboBoxPairStyletag.SelectedIndex, i].Value.ToString();
                                        }
                                        else
                                        {
                                            yyfg = plackname + i.ToString() + "号塔";
                                        }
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
                                kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                                kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;
                                for (int j = 0; j < pointdescriptionarray.Count; j++)
                                {
                                    // Each chosen column becomes a table row: header in the first
                                    // cell, cell text in the second.
                                    description = description + "<tr><td>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</td></tr>";
                                }
                                // The table is always emitted, even with no description columns
                                // chosen, in which case it is empty. Excel2Html output follows the
                                // table.
                                description = "<table border=\"1\">" + description + "</table>";
                                for (int j = 0; j < htmltablelist.Count; j++)
                                {
                                    
                                        description+=Excel2Html(dataGridView1[Convert.ToInt32(htmltablelist[j]), i].Value.ToString());
                                        
                                    
                                }

                                if (isreg == false)
                                {
                                    description = description + System.Environment.NewLine + advertisement;
                                }
                                else
                                {
                                    if (checkBox1.Checked == false)
                                    {
                                        description = description + System.Environment.NewLine + advertisement;
                                    }
                                }
                                //点位结束，记录高度模式开始
                                if (AltcomBox.Text == "未选定")
                                {
                                    altText = ",0</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                else
                                {
                                    altText = "," + dataGridView1[AltColumn, i].Value.ToString() + "</coordinates><altitudeMode>" + comboBox2.Text + "</altitudeMode></Point></Placemark>";
                                }
                                //点位结束，记录高度模式结束
                                if (rB_dmsStyle.Checked)
                                {
                                    // distanceList gains this row's leg to the next point, and
                                    // summing every entry except that newest one gives the
                                    // distance from the start to this point. Example: legs 100,
                                    // 200 and 300 with a total of 600. At the second point the
                                    // list is [100, 200], so fulldistance is 100, and the text
                                    // reads 200 to the next point, 100 from the start and 500 to
                                    // the end.
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(dmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int d = 0; d < distanceList.Count-1; d++)
                                        {
                                            fulldistance = fulldistance + (double)(distanceList[d]);
                                        }
                                        // The three distance lines are joined with
                                        // Environment.NewLine and put before the HTML table, only
                                        // when distance_checkBox is checked. A point whose next
                                        // row is blank, or which is the last grid row, gets no
                                        // distance lines.
                                        if (distance_checkBox.Checked)
                                        {
                                            description ="距离下一点"+ linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" +(starttoenddistance - fulldistance)+"米"+ description;
                                        }
                                        // fulldistance is rebuilt from distanceList for every
                                        // point. Zeroing it here keeps earlier sums from being
                                        // added again.
                                        fulldistance = 0;
                                    }
                                    // Only kmldata is built in this branch; kmldata2 is left as it
                                    // was.
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) +altText ;
                                }
                                else if (rb_dfmne.Checked)
                                {
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(PTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int d = 0; d < distanceList.Count - 1; d++)
                                        {
                                            fulldistance = fulldistance + (double)(distanceList[d]);
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            description = "距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" +(starttoenddistance-fulldistance)+"米"+ description;
                                        }
                                        fulldistance = 0;
                                    }
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())+altText ;
                                }
                                else if (rbDMSLikeDStyle.Checked)
                                {
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LatitudeColumn, i + 1].Value.ToString())), Convert.ToDouble(RTKdmf2d(dataGridView1[LongitudeColumn, i + 1].Value.ToString())));
                                        distanceList.Add(linedistance);
                                        for (int d = 0; d < distanceList.Count - 1; d++)
                                        {
                                            fulldistance = fulldistance + (double)(distanceList[d]);
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            description ="距离下一点" + linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" +(starttoenddistance-fulldistance)+"米"+ description;
                                        }
                                        fulldistance = 0;
                                    }
                                    kmldata = kmldata  + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) +altText  ;
                                }
                                else
                                {
                                    if (i < dataGridView1.RowCount - 1 && Convert.ToString(dataGridView1[LongitudeColumn, i + 1].Value).Trim() != "" && Convert.ToString(dataGridView1[LatitudeColumn, i + 1].Value).Trim() != "")
                                    {
                                        linedistance = GetDistance(Convert.ToDouble(dataGridView1[LatitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i].Value.ToString()), Convert.ToDouble(dataGridView1[LatitudeColumn, i + 1].Value.ToString()), Convert.ToDouble(dataGridView1[LongitudeColumn, i + 1].Value.ToString()));

                                        distanceList.Add(linedistance);
                                        for (int d = 0; d < distanceList.Count-1; d++)
                                        {
                                            fulldistance =fulldistance + (double)(distanceList[d]);
                                        }
                                        if (distance_checkBox.Checked)
                                        {
                                            description ="距离下一点"+ linedistance.ToString() + "米" + System.Environment.NewLine + "距离起点" + fulldistance.ToString() + "米" + System.Environment.NewLine + "距离终点累距" +(starttoenddistance-fulldistance)+"米"+ description;
                                        }
                                        fulldistance = 0;
                                    }
                                    kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString()+altText ;
                                }
                               

                                // Style properties follow the same three-way rules as in the
                                // grouped branch. The differences are that a scale cell is trimmed
                                // and that icon cells holding web links are handled separately.
                                description = "";
                                //普通符号信息采集开始
                                //普通图标颜色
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
                                //普通图标比例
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
                                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString().Trim();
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
                                //普通图标链接
                                if (NormalIconHrefcomboBox5.Text == "未选定")
                                {
                                    NormalIconHrefd = Path.GetFileName("" + NormalIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains("" + NormalIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add("" + NormalIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // An icon cell that starts with http: or https: is used
                                    // verbatim as the href and is not queued in pics, so the
                                    // remote icon is referenced rather than packed. Other
                                    // non-blank cells are treated as local paths, as in the
                                    // grouped branch.
                                    if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[NormalIconHref, i].Value.ToString().Trim().StartsWith("http:") && !dataGridView1[NormalIconHref, i].Value.ToString().Trim().StartsWith("https:"))
                                    {
                                        NormalIconHrefd = Path.GetFileName("" + dataGridView1[NormalIconHref, i].Value.ToString());
                                       
                                        if (!pics.Contains("" + dataGridView1[NormalIconHref, i].Value.ToString()))
                                        {
                                            pics.Add("" + dataGridView1[NormalIconHref, i].Value.ToString());
                                        }
                                    }
                                    else if(dataGridView1[NormalIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        NormalIconHrefd = Path.GetFileName("" + NormalIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains("" + NormalIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add("" + NormalIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString().Trim();
                                    }
                                }

                                //普通标签颜色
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
                                //普通标签比例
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
                                //高亮符号采集开始
                                //高亮图标颜色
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
                                //高亮图标比例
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
                                //高亮图标链接
                                if (HighlightIconHrefcomboBox4.Text == "未选定")
                                {
                                    HighlightIconHrefd = Path.GetFileName("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                    if (!pics.Contains("" + HiglightIcon.BackgroundImage.Tag.ToString()))
                                    {
                                        pics.Add("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                    }
                                }
                                else
                                {
                                    // A highlight icon cell starting with http: is likewise used
                                    // verbatim and not packed; a blank cell falls back to the
                                    // panel image.
                                    if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "" && !dataGridView1[HighlightIconHref, i].Value.ToString().Trim().StartsWith("http:"))
                                    {
                                        HighlightIconHrefd = Path.GetFileName("" + dataGridView1[HighlightIconHref, i].Value.ToString());
                                        if (!pics.Contains("" + dataGridView1[HighlightIconHref, i].Value.ToString()))
                                        {
                                            pics.Add("" + dataGridView1[HighlightIconHref, i].Value.ToString());
                                        }
                                    }

                                    else if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() == "")
                                    {
                                        HighlightIconHrefd = Path.GetFileName("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                        if (!pics.Contains("" + HiglightIcon.BackgroundImage.Tag.ToString()))
                                        {
                                            pics.Add("" + HiglightIcon.BackgroundImage.Tag.ToString());
                                        }
                                    }
                                    else
                                    {
                                        HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                                    }
                                }

                                //高亮标签颜色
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
                                //高亮标签比例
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
                                //显示模式
                                if (ShareIconCheckedBox.Checked)
                                {
                                    // Unlike the grouped branch, the shared "ABC" style here
                                    // receives NormalIconHrefd and HighlightIconHrefd, the hrefs
                                    // resolved for this row, instead of the full Tag text.
                                    if (isHightlightMode)
                                    {
                                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HighlightIconHrefd, ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                                    }
                                    else
                                    {
                                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIconHrefd, ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                                    }
                                }
                                else
                                {
                                    
                                    if (isHightlightMode)
                                    {
                                        if (checkBoxXmlStyle.Checked == false)
                                        {
                                            // Same three per-row entries, with ids derived from
                                            // plackname and the row index, matching this row's
                                            // yyfg.
                                            IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald) + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                                        }
                                        else
                                        {
                                            if (!IconSyle.Contains(dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxPairStyle.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxNormalStyrl.SelectedIndex, i].Value.ToString();
                                            }
                                            if (!IconSyle.Contains(dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString()))
                                            {
                                                IconSyle = IconSyle + dataGridView1[comboBoxHightligtStyle.SelectedIndex, i].Value.ToString();
                                            }
                                        }
                                    }
                                    else
                                    {
                                        IconSyle = IconSyle + creatzdyplacemarkstyle("" + plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                                    }
                                }

                            }
                        }
                    }
                    
                    // With no folders, the placemarks in kmldata are placed directly after the
                    // styles. The document name is taken from saveFileDialog1.FileName, not from
                    // savepath.
                    kmldata = kmlstartconname +Path.GetFileNameWithoutExtension(saveFileDialog1.FileName)+ "</name>" + IconSyle + kmldata + "</Document></kml>";
                    //保存为kml文件
                    if (Path.GetExtension(savepath) != ".kml")
                    {
                        savepath = savepath + ".kml";
                    }
                    // The KML is written in savepath's folder under the name PinYinConverter.Get
                    // returns for the file name, extension included. That converted name is also
                    // used for the gisTemp copy, the conversion folders and the archive entry,
                    // while the .kmz keeps savepath's own name.
                    string savekmlname = PinYinConverter.Get(Path.GetFileName(savepath));
                    string kmlpath = Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() +
                    savekmlname;

                    System.IO.File.WriteAllText(kmlpath, kmldata, Encoding.UTF8);
                    // The gisTemp copy is the input to every conversion below, so it has to be
                    // written first. It is not deleted afterwards.
                    System.IO.File.WriteAllText(gisTemp + Path.DirectorySeparatorChar.ToString() + savekmlname, kmldata, Encoding.UTF8);
                    // For each output format, a folder named after the converted file name is made
                    // under that format's base path, and the conversion's output path lies inside
                    // it. Example: converted name abc.kml gives the Shapefile output
                    // abc.kml\abc.shp under the Shp base path.
                    targetShpFolder = convertPathShpPoint + Path.DirectorySeparatorChar.ToString() + savekmlname;
                    if (!Directory.Exists(targetShpFolder))
                    {
                        Directory.CreateDirectory(targetShpFolder);
                    }
                    targetCadFolder = convertPathCadPoint + Path.DirectorySeparatorChar.ToString() + savekmlname;
                    if (!Directory.Exists(targetCadFolder))
                    {
                        Directory.CreateDirectory(targetCadFolder);
                    }
                    targetKmlFolder = convertPathKmlPoint + Path.DirectorySeparatorChar.ToString() + savekmlname;
                    if (!Directory.Exists(targetKmlFolder))
                    {
                        Directory.CreateDirectory(targetKmlFolder);
                    }
                    targetGmlFolder = convertPathGmlPoint + Path.DirectorySeparatorChar.ToString() + savekmlname;
                    if (!Directory.Exists(targetGmlFolder))
                    {
                        Directory.CreateDirectory(targetGmlFolder);
                    }
                    targetGpxFolder = convertPathGpxPoint + Path.DirectorySeparatorChar.ToString() + savekmlname;
                    if (!Directory.Exists(targetGpxFolder))
                    {
                        Directory.CreateDirectory(targetGpxFolder);
                    }
                    targetMapinfoFolder = convertPathMapinfoPoint + Path.DirectorySeparatorChar.ToString() + savekmlname;
                    if (!Directory.Exists(targetMapinfoFolder))
                    {
                        Directory.CreateDirectory(targetMapinfoFolder);
                    }
                    // checkBox8 through checkBox12 select Shapefile, DXF, GML, GPX and MapInfo TAB
                    // output. The format argument is the text GetEnumDescription returns for the
                    // matching ogr2ogr.filetype value. The folders above are created whether or
                    // not their box is checked.
                    if (checkBox8.Checked)
                    {
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.shp), Path.ChangeExtension(targetShpFolder + Path.DirectorySeparatorChar.ToString() + savekmlname, ".shp"), gisTemp + Path.DirectorySeparatorChar.ToString() + savekmlname);
                        // An earlier Shp result folder beside savepath is removed first, because
                        // Directory.Move throws IOException when its destination already exists.
                        if (Directory.Exists(Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "Shp文件"))
                        {
                            Directory.Delete(Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "Shp文件", true);
                        }
                        // The whole format folder is moved beside savepath and renamed to
                        // savepath's base name plus "Shp文件". Example: route.kml gives routeShp文件.
                        Directory.Move(targetShpFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "Shp文件");
                        
                    }
                    if (checkBox9.Checked)
                    {
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.dxf), Path.ChangeExtension(targetCadFolder + Path.DirectorySeparatorChar.ToString() + savekmlname, ".dxf"), gisTemp + Path.DirectorySeparatorChar.ToString() + savekmlname);
                        // The DXF folder is moved the same way, to a name ending in "CAD文件".
                        Directory.Move(targetCadFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "CAD文件");
                    }
                    if (checkBox10.Checked)
                    {
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gml), Path.ChangeExtension(targetGmlFolder + Path.DirectorySeparatorChar.ToString() + savekmlname, ".gml"), gisTemp + Path.DirectorySeparatorChar.ToString() + savekmlname);
                        // The GML folder is moved the same way, to a name ending in "GML文件".
                        Directory.Move(targetGmlFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "GML文件");
                    }
                    if (checkBox11.Checked)
                    {
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gpx), Path.ChangeExtension(targetGpxFolder + Path.DirectorySeparatorChar.ToString() + savekmlname, ".gpx"), gisTemp + Path.DirectorySeparatorChar.ToString() + savekmlname);
                        // The GPX folder is moved the same way, to a name ending in "Gpx文件".
                        Directory.Move(targetGpxFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "Gpx文件");
                        
                    }
                    if (checkBox12.Checked)
                    {

                        // MapInfo output uses the .tab extension, and its folder is moved to a
                        // name ending in "Mapinfo文件".
                        gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.mapinfo), Path.ChangeExtension(targetMapinfoFolder + Path.DirectorySeparatorChar.ToString() + savekmlname, ".tab"), gisTemp + Path.DirectorySeparatorChar.ToString() + savekmlname);
                        Directory.Move(targetMapinfoFolder, Path.GetDirectoryName(savepath) + Path.DirectorySeparatorChar.ToString() + Path.GetFileNameWithoutExtension(savepath) + "Mapinfo文件");
                        
                    }
                    // Here the archive receives the KML written under the converted name, while
                    // the .kmz file takes savepath's name. Unlike the grouped branch, no unzip
                    // step follows.
                    pics.Add(kmlpath);
                    ZipFile zip = new ZipFile();
                    // DedupStringList's result replaces pics, and OfType<string> yields the
                    // entries as strings for AddFiles. As in the grouped branch, every entry is
                    // stored at the archive root.
                    pics = DedupStringList(pics);
                    var files = pics.OfType<string>();
                    zip.AddFiles(files, "");
                    zip.Save(Path.ChangeExtension(savepath, ".kmz"));
                    // Only the KML in savepath's folder is deleted, leaving the KMZ, the gisTemp
                    // copy and any moved conversion folders. pics is then emptied for the next
                    // run.
                    File.Delete(kmlpath);
                    pics.Clear();
                }
            }
        }
    }
}
