/*
 * Builds KML text from the rows of dataGridView1: point placemarks, written to a file by
 * createpoint or returned as a string by createpointreturn, and line placemarks, built by
 * button4_Click in several layouts or as one polyline by creatline and button5_Click. Each builder
 * first copies the current control selections into form fields (start row, longitude/latitude
 * columns, style columns) and clears its shared string accumulators (kmldata, IconSyle,
 * linestyletxt, linecolcet), so the grid must be filled and the selectors set before any of them
 * runs. Per-row text is appended to those accumulators and wrapped in the kmlstartconname header
 * and "</Document></kml>" footer before writing. ToHexColor turns button colours into KML colour
 * strings, and cameratonorth resets the view heading.
 */
using System;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Drawing;
using Microsoft.Win32;
using NetExif;
using PhotoSprite.Imaging;
using ImageGlass;
using System.Management;
namespace EXCEL转KML高级模式通用版本高尔夫
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// /生成点
        /// </summary>
        public void createpoint(string savefilename)
        {

            // isok goes false here and true only after File.WriteAllText succeeds, so any
            // exception part way through leaves it false. The window title shows the target path
            // while the export runs.
            isok = false; this.Text = savefilename;
            // Convert.ToInt32 throws FormatException on non-numeric text. LonLatStartRow is one
            // less than the typed value, and the row loop below subtracts one more: typing 3 gives
            // LonLatStartRow 2 and a first grid row index of 1.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // SelectedIndex is -1 when a selector has no choice, and the grid indexer throws when
            // that -1 is used as a column below.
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
            // Clearing these lists and strings at the start of every call keeps the text of an
            // earlier export out of this one.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear();
            description = ""; yyfg = ""; kmldata = ""; IconSyle = ""; plackname = "";
            // Each checked item's index is stored as a string. Checking items 0 and 3 gives "0"
            // and "3", which Convert.ToInt32 turns back into column indices when the description
            // is built.
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointnamearray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointdescriptionarray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointpicturearray.Add(temp);
                }
            }
            for (int i = 0; i < targetexcelname.Items.Count; i++)
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    targetexcellist.Add(temp);
                }
            }
            // For linking to other exports, this records the save file's bare name and the first
            // data row's coordinates. The lists are appended to and never cleared here, so
            // repeated calls keep adding entries.
            if (isconnectotherline.Checked)
            {
                firstxlsname.Add(Path.GetFileNameWithoutExtension(savefilename).Trim());
                // LonLatStartRow - 1 is the same row index the loop below starts from.
                firstlon.Add(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
                firstlat.Add(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
            }
            // Walks from the first data row to the grid's last row. Rows without coordinates are
            // skipped for placemarks but can still be recorded as link starts.
            for (int j = LonLatStartRow - 1; j < dataGridView1.RowCount; j++)
            {
                if (isconnectotherline.Checked)
                {
                    // A row whose cell in the chosen target-name column is non-empty is recorded
                    // as a link start. Its longitude, latitude and trimmed target name are added
                    // to three parallel lists at the same position.
                    if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, j].Value != null)
                    {
                        if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, j].Value.ToString().Trim() != "")
                        {
                            startlon.Add(dataGridView1[LongitudeColumn, j].Value.ToString());
                            startlat.Add(dataGridView1[LatitudeColumn, j].Value.ToString());
                            xlsnametag.Add((dataGridView1[targetexcelnamecomboBox1.SelectedIndex, j].Value.ToString()).Trim());
                        }
                    }
                }
              
                // A placemark is made only when the longitude cell is non-null and both the
                // longitude and latitude texts are non-empty after trimming.
                if (dataGridView1[LongitudeColumn, j].Value != null)
                {
                  
                    if (dataGridView1[LongitudeColumn, j].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, j].Value.ToString().Trim() != "")
                    {
                     
                        // plackname is reused below both as the visible placemark name and as the
                        // prefix of this row's style ids.
                        plackname = creatpointname(j);
                        // yyfg is the style id the placemark refers to. In highlight mode it is
                        // the pair id plackname + "号塔", whose two styles get the suffixes 正常 and
                        // 高亮 further down. Otherwise it points straight at the 正常 style. In shared
                        // mode every placemark refers to the single id "ABC".
                        if (!IsShareIconMode)//独立样式
                        {
                            if (isHightlightMode)
                            {
                                yyfg = plackname + "号塔";
                            }
                            else
                            {
                                yyfg = plackname + "号塔正常";
                            }
                        }
                        else//共用样式
                        {
                            yyfg = "ABC";      
                        }
                           
                        // Opens the placemark with its name and the start of the description.
                        kmldata += conplacemarkname + plackname + condescriptiontxt;//这里开始文字说明
                        for (int i = 0; i < pointdescriptionarray.Count; i++)
                        {
                            // Each checked description column adds one entry of header and cell
                            // text. A header "Height" with cell "30" adds "<hr>Height:30</hr>".
                            description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), j].Value.ToString() + "</hr>";
                        }
                        // The advertisement text is left out only when isreg is true and checkBox1
                        // is checked. In every other combination it is appended after a newline.
                        if (!isreg)
                        {
                            description += System.Environment.NewLine + advertisement;
                        }
                        else//已经注册
                        {
                            if (!checkBox1.Checked)//没有取消广告
                            {
                                description += System.Environment.NewLine + advertisement;
                            }
                        }
                  
                        // Finishes the placemark: the picture markup for the row, the description,
                        // the style reference yyfg, then the coordinates as "longitude,latitude"
                        // taken from the cell text unchanged.
                        kmldata += cadathead + creatpointinnerpicture(j) + "<br>" + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, j].Value.ToString() + "," + dataGridView1[LatitudeColumn, j].Value.ToString() + qjzbsj;
                        // Resetting here keeps one row's description from leaking into the next.
                        description = "";
                        // In independent-style mode each row gets its own style, built from the
                        // colour, scale and icon cells of that row, whose columns were picked in
                        // the selectors above.
                        if (!IsShareIconMode)//独立样式
                        {
                            if (isHightlightMode)
                            {

                                // Highlight mode emits the pair entry plus two styles, normal and
                                // highlight, all named from plackname so they match the yyfg set
                                // for this row.
                                IconSyle += creatzdyiconfrom(plackname + "号塔") + creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, j].Value.ToString(),
                             dataGridView1[NormalIconScal, j].Value.ToString(), dataGridView1[NormalIconHref, j].Value.ToString(),
                             dataGridView1[NormalLabelColor, j].Value.ToString(), dataGridView1[NormalLabelScal, j].Value.ToString())
                     + creatzdyplacemarkstyle(plackname + "号塔高亮", dataGridView1[HighlightIconColor, j].Value.ToString(),
                             dataGridView1[HighlightIconScale, j].Value.ToString(), dataGridView1[HighlightIconHref, j].Value.ToString(),
                             dataGridView1[HighlightLabelColor, j].Value.ToString(), dataGridView1[HighlightLabelScale, j].Value.ToString());
                            }
                            else
                            {
                                // Without highlight only the normal style is emitted, under the
                                // same id the placemark's yyfg points to.
                                IconSyle += creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, j].Value.ToString(),
                             dataGridView1[NormalIconScal, j].Value.ToString(), dataGridView1[NormalIconHref, j].Value.ToString(),
                             dataGridView1[NormalLabelColor, j].Value.ToString(), dataGridView1[NormalLabelScal, j].Value.ToString());
                            }

                        }
                    }  
                }
                //判断是否共用样式
                if (IsShareIconMode)
                {
                    // Shared mode assigns IconSyle instead of appending to it. It is rebuilt on
                    // every row from the same controls, so one "ABC" style is left, the same id
                    // every placemark uses. The icon href comes from the icon image's Tag, which
                    // must be set.
                    if (isHightlightMode)
                    {
                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                  ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                    }
                    else
                    {
                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                    }
              
                }
                
            }
            // Wraps the styles and placemarks in the document header and footer. The document name
            // is taken from saveFileDialog1.FileName, not from the savefilename argument.
            kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";
            // The extension test is case-sensitive, so "out.KML" is written as "out.KML.kml". A
            // name with no extension gets ".kml" added.
            if (Path.GetExtension(savefilename) != ".kml") savefilename += ".kml";
            File.WriteAllText(savefilename, kmldata);
            isok = true;
        }

        /// <summary>
        /// Runs the same point-building pass as createpoint but writes no file and records no
        /// first-row link data. It returns only styles followed by placemarks, without the document
        /// header or footer, for a caller to wrap.
        /// </summary>
        public string createpointreturn()
        {
            isok = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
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
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear();
            description = ""; yyfg = ""; kmldata = ""; IconSyle = ""; plackname = "";
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointnamearray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointdescriptionarray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointpicturearray.Add(temp);
                }
            }
            for (int i = 0; i < targetexcelname.Items.Count; i++)
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    targetexcellist.Add(temp);
                }
            }

            // The starting index follows the same arithmetic as createpoint: typed start row minus
            // two.
            for (int j = LonLatStartRow - 1; j < dataGridView1.RowCount; j++)
            {



                // Link starts are appended to startlon, startlat and xlsnametag without clearing
                // them, as in createpoint.
                if (isconnectotherline.Checked)
                {
                    if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, j].Value != null)
                    {
                        if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, j].Value.ToString().Trim() != "")
                        {
                            startlon.Add(dataGridView1[LongitudeColumn, j].Value.ToString());
                            startlat.Add(dataGridView1[LatitudeColumn, j].Value.ToString());
                            xlsnametag.Add((dataGridView1[targetexcelnamecomboBox1.SelectedIndex, j].Value.ToString()).Trim());
                        }
                    }
                }
                // The rules match createpoint: a non-null longitude cell and non-empty trimmed
                // longitude and latitude.
                if (dataGridView1[LongitudeColumn, j].Value != null)
                {

                    if (dataGridView1[LongitudeColumn, j].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, j].Value.ToString().Trim() != "")
                    {

                        plackname = creatpointname(j);
                        if (!IsShareIconMode)//独立样式
                        {
                            if (isHightlightMode)
                            {
                                yyfg = plackname + "号塔";
                            }
                            else
                            {
                                yyfg = plackname + "号塔正常";
                            }
                        }
                        else//共用样式
                        {
                            yyfg = "ABC";
                        }
                        // The placemark text is built exactly as in createpoint, including the
                        // advertisement rule.
                        kmldata += conplacemarkname + plackname + condescriptiontxt;//这里开始文字说明
                        for (int i = 0; i < pointdescriptionarray.Count; i++)
                        {
                            description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[i])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), j].Value.ToString() + "</hr>";
                        }
                        if (!isreg)
                        {
                            description += System.Environment.NewLine + advertisement;
                        }
                        else//已经注册
                        {
                            if (!checkBox1.Checked)//没有取消广告
                            {
                                description += System.Environment.NewLine + advertisement;
                            }
                        }

                        kmldata += cadathead + creatpointinnerpicture(j) + "<br>" + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, j].Value.ToString() + "," + dataGridView1[LatitudeColumn, j].Value.ToString() + qjzbsj;

                        // Here the description is reset to the advertisement text rather than to
                        // "". Every placemark after the first therefore starts its description
                        // with that text before its column entries.
                        description = advertisement;
                        if (!IsShareIconMode)//独立样式
                        {
                            if (isHightlightMode)
                            {

                                IconSyle += creatzdyiconfrom(plackname + "号塔") + creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, j].Value.ToString(),
                             dataGridView1[NormalIconScal, j].Value.ToString(), dataGridView1[NormalIconHref, j].Value.ToString(),
                            dataGridView1[NormalLabelColor, j].Value.ToString(), dataGridView1[NormalLabelScal, j].Value.ToString())
                     + creatzdyplacemarkstyle(plackname + "号塔高亮", dataGridView1[HighlightIconColor, j].Value.ToString(),
                             dataGridView1[HighlightIconScale, j].Value.ToString(), dataGridView1[HighlightIconHref, j].Value.ToString(),
                             dataGridView1[HighlightLabelColor, j].Value.ToString(), dataGridView1[HighlightLabelScale, j].Value.ToString());


                            }
                            else
                            {
                                IconSyle += creatzdyplacemarkstyle(plackname + "号塔正常", dataGridView1[NormalIconColor, j].Value.ToString(),
                             dataGridView1[NormalIconScal, j].Value.ToString(), dataGridView1[NormalIconHref, j].Value.ToString(),
                             dataGridView1[NormalLabelColor, j].Value.ToString(), dataGridView1[NormalLabelScal, j].Value.ToString());
                            }

                        }
                    }
                }
                //判断是否共用样式
                if (IsShareIconMode)
                {
                    // The shared "ABC" style replaces IconSyle on every row, as in createpoint.
                    if (isHightlightMode)
                    {
                        IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(),
                  ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                    }
                    else
                    {
                        IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                    }

                }

            }

            // Styles come first, then placemarks. This is the same order createpoint writes inside
            // the document.
            return IconSyle + kmldata;
        }
 

        /// <summary>
        /// Returns a KML-style colour string in alpha, blue, green, red order, two lowercase hex
        /// digits each, with alpha fixed at ff. An R of 10, G of 200 and B of 3 gives "ff03c80a".
        /// </summary>
        private string ToHexColor(System.Drawing.Color color)
        {
            // Alpha is always 255, so this is always "ff"; the colour's own alpha is ignored.
            string a = Convert.ToString(255, 16);
            if (a.Length == 1) a = "0" + a;
            // Convert.ToString(value, 16) drops leading zeros, so single digits are padded.
            // Without this, 3 would be "3" and the string would be too short.
            string r = Convert.ToString(color.R, 16);
            if (r.Length == 1) r = "0" + r;
            string g = Convert.ToString(color.G, 16);
            if (g.Length == 1) g = "0" + g;
            string b = Convert.ToString(color.B, 16);
            if (b.Length == 1) b = "0" + b;
            // Blue comes before red, the reverse of the usual RGB order.
            string hexColor = a + b + g + r;
            return hexColor;
        }

        /// <summary>
        /// Empty handler; the event does nothing.
        /// </summary>
        private void textBox20_TextChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Empty handler; clicking cell content does nothing.
        /// </summary>
        private void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {

        }

        /// <summary>
        /// Builds line placemarks from the grid in one of several layouts chosen by form flags,
        /// then asks for a save path. The button stays disabled until the method returns, including
        /// when the dialog is cancelled.
        /// </summary>
        private void button4_Click(object sender, EventArgs e)
        {
            button4.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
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
            // These three selectors pick the per-row altitude column, the column holding a whole
            // coordinate string, and the column holding the altitude mode. Only the isinsamexls
            // layout uses the last two.
            LineHight = comboBoxLineHight.SelectedIndex;
            LonLatColumn = comboBox1LonLatarray.SelectedIndex;
            LineHightMode = comboBox1LineMode.SelectedIndex;
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            // Line text is kept in linecolcet and styles in linestyletxt. kmldata holds only the
            // placemark currently being built.
            kmldata = ""; linecolcet = ""; linestyletxt = "";
            sameicon = true;
            string temptxt;
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointnamearray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointdescriptionarray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointpicturearray.Add(temp);
                }
            }

            // In the isSameColumn layout every segment's description is only the advertisement,
            // and only when not registered.
            temptxt = "";
            if (!isreg)
            {
                temptxt += advertisement;
            }
            // isSameColumn joins each pair of neighbouring rows into one two-point segment. Valid
            // rows r, r+1, r+2 give segments r到r+1 and r+1到r+2.
            if (isSameColumn)
            {

                // With an upper bound of RowCount - 2, i + 1 is at most RowCount - 2, so the
                // grid's last row is never read.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 2; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // Row i is checked for a non-null longitude, but the emptiness test is on
                        // row i + 1, the segment's end point.
                        if (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                        {
                            // Every segment refers to the shared style "lineshare". Both ends use
                            // the altitude from LineHightNumbericUpdown and the altitude mode
                            // typed in LineModecomboBox1, and each point is written as
                            // "longitude,latitude,altitude".
                            kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + temptxt + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;

                        }
                    }
                }

            }
            // isinsamexls makes one line per row whose LonLatColumn cell already holds the full
            // coordinate list. That cell is copied into the LineString as is.
            if (isinsamexls)
            {
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                        {
                            // The description restarts for each row: the advertisement when not
                            // registered, then one "<hr>header:value</hr>" entry per checked
                            // description column.
                            temptxt = isreg ? "" : advertisement;
                            for (int j = 0; j < pointdescriptionarray.Count; j++)
                            {
                                temptxt += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                            }
                            // Each row gets its own style id "linestyle" + row index, with normal
                            // and highlight colour and width read from that row's cells. The
                            // placemark's styleUrl uses the same index, so ids stay unique per
                            // row.
                            linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), dataGridView1[NormalLineColor, i].Value.ToString(), dataGridView1[NormalLineScale, i].Value.ToString(),
                             dataGridView1[HighlightLineColor, i].Value.ToString(), dataGridView1[HighlightLineScale, i].Value.ToString());
                            // The altitude mode for this layout comes from the row's LineHightMode
                            // cell rather than from LineModecomboBox1.
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + temptxt + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode +
                                 dataGridView1[LineHightMode, i].Value.ToString() + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            linecolcet += kmldata;

                        }
                    }
                }


            }
            // isSameRow builds nothing here. It only starts timer1 with a 4000 ms interval.
            if (isSameRow)
            {
                timer1.Interval = 4000;
                timer1.Enabled = true;
            }
            // The shared "lineshare" style replaces linestyletxt outright. If isinsamexls also
            // ran, its per-row styles are dropped.
            if (isSameColumn || isSameRow)
            {
                linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(),
                     ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            }
            // Nothing is written if the dialog is cancelled. The same ".kml" suffix rule as
            // createpoint applies, and the document name is the chosen file's bare name.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {

                string savepath = saveFileDialog1.FileName;
                if (Path.GetExtension(savepath) != ".kml") savepath += ".kml";
                System.IO.File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
            }
            button4.Enabled = true;
        }
        /// <summary>
        /// Writes one polyline through every row that has coordinates, in grid order, to
        /// savefilename without showing a dialog.
        /// </summary>
        public void creatline(string savefilename)
        {

            //创建点与点之间的线  
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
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
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            string temptxt1, temptxt2;
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointnamearray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointdescriptionarray.Add(temp);
                }
            }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    string temp = i.ToString();
                    pointpicturearray.Add(temp);
                }
            }





            // temptxt1 collects the coordinate list and temptxt2 the description, which is only
            // the advertisement when not registered.
            kmldata = ""; linecolcet = "";
            linestyletxt = "";
            temptxt1 = ""; temptxt2 = "";
            if (!isreg)
            {
                temptxt2 += advertisement;
            }
            // Stops before the grid's last row. Each kept row adds
            // "longitude,latitude,altitude\r\n", with the altitude from LineHightNumbericUpdown.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
            {

              


                // This reads Value.ToString() with no null test, so it expects every scanned row
                // to have both cells filled.
                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                {
                    temptxt1 = temptxt1 + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                }
            }
            // The single line style uses id "ABC", built from the colour buttons and width
            // spinners, matching the styleUrl below.
            linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(),
                ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
            // The placemark is named from saveFileDialog1.FileName, while the document name below
            // comes from savefilename.
            kmldata = conplacemarkname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + condescriptiontxt + temptxt2 + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + temptxt1 + lineplaceend;
            if (Path.GetExtension(savefilename) != ".kml") savefilename += ".kml";
            System.IO.File.WriteAllText(savefilename, kmlstartconname + Path.GetFileNameWithoutExtension(savefilename) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
        }
        /// <summary>
        /// Interactive version of creatline: the same single polyline, with the path asked for
        /// through saveFileDialog1.
        /// </summary>
        private void button5_Click(object sender, EventArgs e)
        {
            // When cantuse is set, only a message box is shown and no KML is built.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                button5.Enabled = false;
                //创建点与点之间的线  
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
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
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();

                string temptxt1, temptxt2;
                for (int i = 0; i < IconNameColumns.Items.Count; i++)
                {
                    if (IconNameColumns.GetItemChecked(i))
                    {
                        string temp = i.ToString();
                        pointnamearray.Add(temp);
                    }
                }
                for (int i = 0; i < IconInnerTextColumns.Items.Count; i++)
                {
                    if (IconInnerTextColumns.GetItemChecked(i))
                    {
                        string temp = i.ToString();
                        pointdescriptionarray.Add(temp);
                    }
                }
                for (int i = 0; i < IconInnerImageColumns.Items.Count; i++)
                {
                    if (IconInnerImageColumns.GetItemChecked(i))
                    {
                        string temp = i.ToString();
                        pointpicturearray.Add(temp);
                    }
                }
                kmldata = ""; linecolcet = ""; linestyletxt = "";
                temptxt1 = ""; temptxt2 = "";
                if (!isreg)
                {
                    temptxt2 += advertisement;
                }
                // The same row scan as creatline: the last grid row is excluded and every kept row
                // adds one "longitude,latitude,altitude" entry.
                for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        temptxt1 = temptxt1 + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + "\r\n";

                    }
                }
                linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(),
                    ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                // The placemark and file are built only after the user confirms a path. Cancelling
                // discards the collected coordinates.
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    kmldata = conplacemarkname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + condescriptiontxt + temptxt2 + "</description><styleUrl>#ABC</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + temptxt1 + lineplaceend;
                    string savepath = saveFileDialog1.FileName;
                    if (Path.GetExtension(savepath) != ".kml") savepath += ".kml";
                    // The file is named from the chosen path, with ".kml" added when the extension
                    // differs.
                    System.IO.File.WriteAllText(savepath, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + kmldata + "</Document></kml>");
                }
                button5.Enabled = true;
            }
        }
        /// <summary>
        /// Reads the camera from ge, sets azimuth and tilt to 0, and passes it back to SetCamera
        /// with the argument 5.
        /// </summary>
        public void cameratonorth()
        {
            camera = ge.GetCamera(0);
            camera.Azimuth = 0;
            camera.Tilt = 0;
            ge.SetCamera(camera, 5);
        }
    }
}
