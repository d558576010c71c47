/*
 * Turns rows of the form's grid into KML point placemarks and writes them to a .kml file, in some
 * paths also packed into a .kmz archive. The three createpoint20151021 overloads get the style and
 * placemark text from createPointStyleAndData20151021, add the document header and closing tags,
 * and zip the result with the paths in pics. createpoint2015107 and createpoint build that text
 * themselves. They read column indexes from the combo boxes, walk the grid from the start row, and
 * for each row with coordinates add a placemark and, unless one shared style is used, its own
 * style entries. The methods share form fields such as pics, kmldata, IconSyle and description.
 */
using System;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;
using System.IO;
using System.Drawing.Imaging;
using System.Text;
using System.Linq;
using System.Data.OleDb;
using System.Management;
using System.Data.SQLite;
using Microsoft.Win32;
using Win32;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using Ionic.Zip;
using NPOI.Util;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using OpenExcel;
using System.Runtime.CompilerServices;
using System.Data.Common;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds a KML from the text returned by the parameterless
        /// createPointStyleAndData20151021, saves it, and packs it into a .kmz in the same folder.
        /// The document name comes from saveFileDialog1.FileName, not from savefilename, so the two
        /// can differ when a caller passes another path.
        /// </summary>
        public void createpoint20151021(string savefilename)
        {
            // pics is cleared first, so the archive gets only paths added from this point on,
            // including the KML added after it is written.
            pics.Clear();
            // The notice only informs the user. Execution continues and the conversion still runs
            // whether or not cantuse is set.
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }

            // The returned text goes straight after the name element, so it must already hold the
            // styles and placemarks in the order the document needs.
            string IconSyle = createPointStyleAndData20151021();

            StringBuilder result = new StringBuilder();

            // The header is followed by the file name and a closing name tag, so kmlstartconname
            // has to end inside an open name element. For a dialog path of C:\out\line1.kml the
            // name written is line1.
            result.Append(kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>");

            result.Append(IconSyle);

            result.Append("</Document></kml>");

            // The comparison is exact and case sensitive: "a" becomes "a.kml", "a.kml" stays as it
            // is, and "a.KML" becomes "a.KML.kml".
            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            // WriteAllText replaces any existing file at that path. Adding the path to pics
            // afterwards makes the KML part of the archive along with the other collected files.
            File.WriteAllText(savefilename, result.ToString());
            pics.Add(savefilename); //加入路径
    
            //输出KMZ

            ZipFile zip = new ZipFile();

            // pics is replaced by DedupStringList's result before it is read for the archive.
            pics = DedupStringList(pics);
            // OfType is deferred, so this sequence reads pics only when AddFiles enumerates it.
            var creatpointpics = pics.OfType<string>();  //这样子就完全改变了列表的类型，只能转换一次还不是很明白为什么

            try
            {
                // An empty directory path puts every file at the root of the archive and drops the
                // folders of the source paths, so each file needs a distinct name inside the
                // archive.
                zip.AddFiles(creatpointpics, "");
                // ChangeExtension swaps the suffix, so C:\out\line1.kml produces C:\out\line1.kmz.
                zip.Save(Path.ChangeExtension(savefilename, ".kmz"));
                // The KML is deleted only after Save returns. If adding or saving throws, the
                // catch shows the exception and the .kml stays on disk.
                File.Delete(savefilename);
            }
            catch (Exception ex)
            {
                // The catch covers adding, saving and deleting. It shows the full exception text,
                // then the method goes on to clear pics.
                MessageBox.Show(ex.ToString());
            }
           
            
            // Clearing pics leaves it empty for the next run. Reassigning creatpointpics
            // afterwards has no effect on the archive already saved.
            pics.Clear();
            creatpointpics = pics.OfType<string>();
        }

        /// <summary>
        /// Same flow as the single-argument overload, except that isThumb is forwarded to
        /// createPointStyleAndData20151021. The header name, the .kml suffix rule, the root-level
        /// zip entries and the deletion of the KML after a successful save all match the first
        /// overload.
        /// </summary>
        public void createpoint20151021(string savefilename,bool isThumb)
        {
            pics.Clear();
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }

            string IconSyle = createPointStyleAndData20151021(isThumb);

            StringBuilder result = new StringBuilder();

            result.Append(kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>");

            result.Append(IconSyle);

            result.Append("</Document></kml>");

            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            File.WriteAllText(savefilename, result.ToString());
            pics.Add(savefilename); //加入路径
    
            //输出KMZ

            ZipFile zip = new ZipFile();

            pics = DedupStringList(pics);
            var creatpointpics = pics.OfType<string>();  //这样子就完全改变了列表的类型，只能转换一次还不是很明白为什么

            try
            {
                zip.AddFiles(creatpointpics, "");
                zip.Save(Path.ChangeExtension(savefilename, ".kmz"));
                File.Delete(savefilename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            
            pics.Clear();
            creatpointpics = pics.OfType<string>();
        }

        /// <summary>
        /// Same flow again, with picw and pich forwarded to createPointStyleAndData20151021.
        /// Everything before and after that call matches the first overload, including the catch
        /// that leaves the .kml on disk when zipping fails.
        /// </summary>
        public void createpoint20151021(string savefilename, int picw, int pich)
        {
            pics.Clear();
            if (cantuse)
            {
                MessageBox.Show("使用的功能有限制,注册后才能使用更多功能，目前版本支持小数度的转换，支持更多请注册，点关于可以看到注册信息");
            }

            string IconSyle = createPointStyleAndData20151021(picw, pich);

            StringBuilder result = new StringBuilder();

            result.Append(kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>");

            result.Append(IconSyle);

            result.Append("</Document></kml>");

            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            File.WriteAllText(savefilename, result.ToString());
            pics.Add(savefilename); //加入路径
       
            //输出KMZ

            ZipFile zip = new ZipFile();

            pics = DedupStringList(pics);
            var creatpointpics = pics.OfType<string>();  //这样子就完全改变了列表的类型，只能转换一次还不是很明白为什么

            try
            {
                zip.AddFiles(creatpointpics, "");
                zip.Save(Path.ChangeExtension(savefilename, ".kmz"));
                File.Delete(savefilename);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
            
            pics.Clear();
            creatpointpics = pics.OfType<string>();
        }

        /// <summary>
        /// Builds the whole KML from the grid and writes both a .kmz and a separate .kml. Two
        /// placemark strings are kept in step. kmldata uses creatpointinnerpictureforkmz for the
        /// description pictures and goes into the archive. kmldata2 uses creatpointinnerpicture and
        /// is written as the plain KML after the archive is saved.
        /// </summary>
        public void createpoint2015107(string savefilename)
        {
            // button3 stays disabled while this runs and is enabled again on the two early returns
            // and at the normal end.
            button3.Enabled = false;
            // Both text boxes must hold whole numbers, since Convert.ToInt32 throws a
            // FormatException on other text.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // textBox6 holds a one-based row number, and one is subtracted here and again at the
            // loop start. A value of 3 gives LonLatStartRow 2, and the loop begins at grid row
            // index 1. Values below 2 make the first index negative.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1; //数据开始行数

            // 无 is the combo entry that means "no column". Without longitude or latitude no point
            // can be placed, so the method stops before any list or string is cleared.
            if (LongitudeColumncomboBox1.Text == "无")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true;
                return;
            }
            if (LatitudeColumncomboBox1.Text == "无")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return;
            }

            // SelectedIndex is used directly as a grid column index, so item k in each combo has
            // to match grid column k.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;  //经度所在列
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;    //纬度所在列

            // The style combos may be set to 无. Their indexes are still stored, but a cell is read
            // only when the combo text is not 无.
            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex; //图标颜色所在列
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex; //图标大小所在列
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex; //图标地址所在列

            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex; //图标颜色所在列
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex; //图标大小所在列
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex; //图标地址所在列

            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;  //名称大小所在列
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex; //名称颜色所在列

            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex; //名称大小所在列
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex; //名称颜色所在列

            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;  //线条颜色所在列
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex; //线条大小所在列

            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;  //线条颜色所在列
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex; //线条大小所在列

            // The index lists and all string accumulators are reset, so a second run does not
            // append to the previous output.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear(); //需要转换的xls

            description = "";
            yyfg = "";
            kmldata = "";
            kmldata2 = "";
            IconSyle = "";
            plackname = "";

            // The positions of the checked items are stored as strings. For the text columns, the
            // loop below turns them back into grid column indexes with Convert.ToInt32.
            for (int i = 0; i < IconNameColumns.Items.Count; i++) //插入名称
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++) //插入文本
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());
                }
            }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++) //插入picturearray
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());
                }
            }
            for (int i = 0; i < targetexcelname.Items.Count; i++) //插入需要转换的xls
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    targetexcellist.Add(i.ToString());
                }
            }

            // A row is used only when its longitude cell is not null and both coordinate cells are
            // non-blank after trimming. Other rows add nothing to the output.
            for (int i = (LonLatStartRow - 1); i < dataGridView1.RowCount; i++)
            {
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        // The name goes into the placemark and also serves as the prefix of its
                        // style ids.
                        plackname = creatpointname(i);

                        // Sets the style id the placemark refers to. With per-row styles the row
                        // index is appended, so rows with the same name still get distinct ids.
                        // For name A on row 5, the id is A5号塔 with highlight, matching the
                        // creatzdyiconfrom entry below, or A5号塔正常 without, matching the normal
                        // style directly. Shared mode always uses ABC.
                        if (IsShareIconMode == false)  //当按照行区分图标时
                        {
                            if (isHightlightMode == true) //当有高亮设置时
                            {
                                yyfg = plackname + i.ToString() + "号塔";
                            }
                            else
                            {
                                yyfg = plackname + i.ToString() + "号塔正常";
                            }
                        }
                        else if (IsShareIconMode == true) //当为共享图标模式时
                        {
                            yyfg = "ABC";
                        }

                        // Both strings get the same placemark opening. They differ only in the
                        // picture markup added below.
                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                        kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                        // Each checked text column adds one entry. A column headed Height with the
                        // value 30 on this row adds <hr>Height:30</hr>. Every checked column's
                        // cell on a valid row must be non-null.
                        for (int j = 0; j < pointdescriptionarray.Count; j++) //插入描述值
                        {
                            description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                        }
                        // The advertisement is left out only when the program is registered and
                        // checkBox1 is checked. In every other case it is appended after a
                        // newline.
                        if (isreg) //如果注册了
                        {
                            if (checkBox1.Checked == false)
                            {
                                description = description + System.Environment.NewLine + advertisement;
                            }
                        }
                        else
                        {
                            description = description + System.Environment.NewLine + advertisement;
                        }


                        // The checks run in this order, so when several boxes are checked the
                        // first one wins: DMS, then PTK, then RTK, otherwise the cell text is used
                        // unchanged. Longitude is written before latitude, which is the coordinate
                        // order KML uses.
                        if (checkBox5DMS.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else if (PTKcheckBox5.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else if (RTKcheckBox5.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                        }
                        // description is a shared field. It has to be emptied here, or the next
                        // row's description would start with this row's text.
                        description = ""; //清空描述值内容

                        //正常模式

                        if (NormalIconColorcomboBox7.Text == "无") //插入图标样式
                        {
                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                        }
                        else
                        {
                            if (dataGridView1[NormalIconColor, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                            }
                            else
                            {
                                NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                            }

                        }
                        if (NormalIconScalcomboBox6.Text == "无")
                        {
                            NormalIconScald = NormalIconScale.Value.ToString();
                        }
                        else
                        {
                            if (dataGridView1[NormalIconScal, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                            }
                            else
                            {
                                NormalIconScald = NormalIconScale.Value.ToString();
                            }

                        }
                        if (NormalIconHrefcomboBox5.Text == "无")
                        {
                            // The default icon href is taken from the Tag of NormalIcon's
                            // background image, so that image and its Tag must be set before a
                            // run.
                            NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                        }
                        else
                        {
                            if (dataGridView1[NormalIconHref, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                            }
                            else
                            {
                                NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                            }
                        }

                        if (NormalLabelColorcomboBox1.Text == "无")
                        {
                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                        }
                        else
                        {
                            if (dataGridView1[NormalLabelColor, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                            }
                            else
                            {
                                NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                            }
                        }
                        if (NormalLabelScalcomboBox3.Text == "无")
                        {
                            NormalLabelScald = NormalLabelScale.Value.ToString();
                        }
                        else
                        {
                            if (dataGridView1[NormalLabelScal, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString();
                            }
                            else
                            {
                                NormalLabelScald = NormalLabelScale.Value.ToString();
                            }
                        }

                        //高亮模式


                        if (HighlightIconColorcomboBox9.Text == "无")
                        {
                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                        }
                        else
                        {
                            if (dataGridView1[HighlightIconColor, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                            }
                            else
                            {
                                HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                            }
                        }
                        if (HighlightIconScalecomboBox8.Text == "无")
                        {
                            HighlightIconScaled = HiglightIconScal.Value.ToString();
                        }
                        else
                        {
                            if (dataGridView1[HighlightIconScale, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString();
                            }
                            else
                            {
                                HighlightIconScaled = HiglightIconScal.Value.ToString();
                            }
                        }
                        if (HighlightIconHrefcomboBox4.Text == "无")
                        {
                            // The highlight default href comes from the Tag of HiglightIcon's
                            // background image, in the same way as the normal icon.
                            HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                        }
                        else
                        {
                            if (dataGridView1[HighlightIconHref, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                            }
                            else
                            {
                                HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                            }
                        }

                        if (HighlightLabelColorcomboBox11.Text == "无")
                        {
                            HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                        }
                        else
                        {
                            if (dataGridView1[HighlightLabelColor, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                            }
                            else
                            {
                                HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                            }
                        }
                        if (HighlightLabelScalecomboBox10.Text == "无")
                        {
                            HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                        }
                        else
                        {
                            if (dataGridView1[HighlightLabelScale, i].Value.ToString().Trim() != "")  //如果导入的时候有这个值
                            {
                                HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                            }
                            else
                            {
                                HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                            }
                        }

                        // This branch depends on the check boxes, while the placemark id above
                        // depends on the IsShareIconMode and isHightlightMode fields. The two must
                        // agree for each placemark id to match a style written here. In shared
                        // mode IconSyle is overwritten with the same ABC style on each valid row,
                        // so only one style remains.
                        if (ShareIconCheckedBox.Checked) //如果共享图标
                        {
                            if (HighlightModeCheckedBox.Checked)
                            {
                                // Shared styles use only the form controls. The per-row values
                                // resolved above are not used in this mode.
                                IconSyle = cr.creatpointarraystyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString(), ToHexColor(HiglightIconColorButton.BackColor), HiglightIconScal.Value.ToString(), HiglightIcon.BackgroundImage.Tag.ToString(), ToHexColor(HiglightLabelColorbutton.BackColor), HiglightLabelScal.Value.ToString());
                            }
                            else
                            {
                                IconSyle = cr.creatzdyplacemarkstyle("ABC", ToHexColor(NormalIconColorButton8.BackColor), NormalIconScale.Value.ToString(), NormalIcon.BackgroundImage.Tag.ToString(), ToHexColor(NormalLabelColorbutton8.BackColor), NormalLabelScale.Value.ToString());
                            }
                        }
                        else
                        {
                            if (HighlightModeCheckedBox.Checked)
                            {
                                // Per-row styles accumulate. With highlight, each valid row adds
                                // the creatzdyiconfrom output for its 号塔 id plus a 号塔正常 and a 号塔高亮
                                // style, each including the row index.
                                IconSyle = IconSyle + creatzdyiconfrom(plackname + i.ToString() + "号塔") + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald)
                            + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                            }
                            else
                            {
                                // Without highlight, each valid row adds only its normal style.
                                // That style's id matches the 号塔正常 id given to the placemark
                                // above.
                                IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + i.ToString() + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                            }
                        }

                    }

                }

            }
            // The same header and style text wrap both placemark strings, so the two files differ
            // only in their picture markup.
            kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";  //插入kml头部
            kmldata2 = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata2 + "</Document></kml>";  //插入kml头部
            // Same case-sensitive .kml suffix rule as in the overloads above.
            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            // The archive version is written first and added to pics, so it is zipped together
            // with the other collected paths.
            File.WriteAllText(savefilename, kmldata);
            pics.Add(savefilename); //加入路径


            //输出KMZ

            ZipFile zip = new ZipFile();

            // No DedupStringList call is made here, so pics is zipped as it stands. The deferred
            // sequence is read when AddFiles runs.
            var termsList = pics.OfType<string>();  //这样子就完全改变了列表的类型，只能转换一次还不是很明白为什么 

            // The directory name "files" places every entry under a files folder inside the
            // archive.
            zip.AddFiles(termsList, "files");

            // The .kmz takes the base name of the KML. The KML used to fill it is then deleted,
            // and that path is reused on the next step.
            zip.Save(Path.ChangeExtension(savefilename, ".kmz"));

            File.Delete(savefilename);

            // The same path now holds the kmldata2 version, so a completed run leaves both a .kmz
            // and a .kml side by side.
            File.WriteAllText(savefilename, kmldata2); //输出一个没有图片的KML文件
            // pics is emptied so the next run starts a fresh archive list.
            pics.Clear();
            termsList = pics.OfType<string>();

            button3.Enabled = true;
        }

        /// <summary>
        /// Builds and writes a single .kml, with no archive. isok is false while the method runs
        /// and becomes true only after the file is written, so an exception anywhere leaves it
        /// false. Compared with createpoint2015107, it does not check the coordinate combos for 无
        /// and does not add the row index to style ids. It also takes style values from the grid
        /// even when a cell is blank.
        /// </summary>
        public void createpoint(string savefilename)
        {
            isok = false;
            // The form title shows the target path during and after the run.
            this.Text = savefilename;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // As in createpoint2015107, a textBox6 value of 3 makes the loop start at grid row
            // index 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1; //数据开始行数

            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;  //经度所在列
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;    //纬度所在列

            NormalIconColor = NormalIconColorcomboBox7.SelectedIndex; //图标颜色所在列
            NormalIconScal = NormalIconScalcomboBox6.SelectedIndex; //图标大小所在列
            NormalIconHref = NormalIconHrefcomboBox5.SelectedIndex; //图标地址所在列

            HighlightIconColor = HighlightIconColorcomboBox9.SelectedIndex; //图标颜色所在列
            HighlightIconScale = HighlightIconScalecomboBox8.SelectedIndex; //图标大小所在列
            HighlightIconHref = HighlightIconHrefcomboBox4.SelectedIndex; //图标地址所在列

            NormalLabelScal = NormalLabelScalcomboBox3.SelectedIndex;  //名称大小所在列
            NormalLabelColor = NormalLabelColorcomboBox1.SelectedIndex; //名称颜色所在列

            HighlightLabelScale = HighlightLabelScalecomboBox10.SelectedIndex; //名称大小所在列
            HighlightLabelColor = HighlightLabelColorcomboBox11.SelectedIndex; //名称颜色所在列

            NormalLineColor = NormalLineColorcomboBox13.SelectedIndex;  //线条颜色所在列
            NormalLineScale = NormalLineScalecomboBox12.SelectedIndex; //线条大小所在列

            HighlightLineColor = HighlightLineColorcomboBox15.SelectedIndex;  //线条颜色所在列
            HighlightLineScale = HightlightLineScalecomboBox14.SelectedIndex; //线条大小所在列

            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            targetexcellist.Clear(); //需要转换的xls

            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";

            for (int i = 0; i < IconNameColumns.Items.Count; i++) //插入名称
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }
            for (int i = 0; i < IconInnerTextColumns.Items.Count; i++) //插入文本
            {
                if (IconInnerTextColumns.GetItemChecked(i))
                {
                    pointdescriptionarray.Add(i.ToString());
                }
            }
            for (int i = 0; i < IconInnerImageColumns.Items.Count; i++) //插入picturearray
            {
                if (IconInnerImageColumns.GetItemChecked(i))
                {
                    pointpicturearray.Add(i.ToString());
                }
            }
            for (int i = 0; i < targetexcelname.Items.Count; i++) //插入需要转换的xls
            {
                if (targetexcelname.GetItemChecked(i))
                {
                    targetexcellist.Add(i.ToString());
                }
            }
            // When linking to other lines, this file's base name and the coordinates of the first
            // data row are recorded. That row is LonLatStartRow - 1, the same row the loop starts
            // on. These lists are not cleared in this method, so each call adds one more entry.
            if (isconnectotherline.Checked)
            {
                firstxlsname.Add(Path.GetFileNameWithoutExtension(savefilename).Trim());
                firstlon.Add(dataGridView1[LongitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
                firstlat.Add(dataGridView1[LatitudeColumn, LonLatStartRow - 1].Value.ToString().Trim());
            }
            for (int i = (LonLatStartRow - 1); i < dataGridView1.RowCount; i++)
            {
                // Any row whose target-file cell is non-blank has its raw coordinates and that
                // cell's text recorded. This happens before the coordinate test below, so
                // startlon, startlat and xlsnametag stay aligned by position.
                if (isconnectotherline.Checked)
                {
                    if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value != null)  //如果当前单元格有值
                    {
                        if (dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim() != "")  //如果导入的值不为空
                        {
                            startlon.Add(dataGridView1[LongitudeColumn, i].Value.ToString());
                            startlat.Add(dataGridView1[LatitudeColumn, i].Value.ToString());
                            xlsnametag.Add(dataGridView1[targetexcelnamecomboBox1.SelectedIndex, i].Value.ToString().Trim());
                        }
                    }

                }
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        plackname = creatpointname(i);




                        // Here the id is the name without the row index. Two rows with the same
                        // name therefore share an id and each adds a style entry under it.
                        if (IsShareIconMode == false)  //当按照行区分图标时
                        {
                            if (isHightlightMode == true) //当有高亮设置时
                            {
                                yyfg = plackname + "号塔";
                            }
                            else
                            {
                                yyfg = plackname + "号塔正常";
                            }
                        }
                        else if (IsShareIconMode == true) //当为共享图标模式时
                        {
                            yyfg = "ABC";
                        }

                        kmldata = kmldata + conplacemarkname + plackname + condescriptiontxt;
                        kmldata2 = kmldata2 + conplacemarkname + plackname + condescriptiontxt;

                        for (int j = 0; j < pointdescriptionarray.Count; j++) //插入描述值
                        {
                            description = description + "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[j])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[j]), i].Value.ToString() + "</hr>";
                        }
                        if (isreg) //如果注册了
                        {
                            if (checkBox1.Checked == false)
                            {
                                description = description + System.Environment.NewLine + advertisement;
                            }
                        }
                        else
                        {
                            description = description + System.Environment.NewLine + advertisement;
                        }


                        if (checkBox5DMS.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else if (PTKcheckBox5.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else if (RTKcheckBox5.Checked)
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," + RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + qjzbsj;
                        }
                        else
                        {
                            kmldata = kmldata + cadathead + creatpointinnerpictureforkmz(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                            kmldata2 = kmldata2 + cadathead + creatpointinnerpicture(i) + description + cadatend + yyfg + yyyy + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + qjzbsj;
                        }
                        description = ""; //清空描述值内容

                        //正常模式

                        if (NormalIconColorcomboBox7.Text == "无") //插入图标样式
                        {
                            NormalIconColord = ToHexColor(NormalIconColorButton8.BackColor);
                        }
                        else
                        {
                            // With a column chosen, the cell text is used as it is, even when
                            // blank. There is no fallback to the form control as in
                            // createpoint2015107, and the same holds for the other style values
                            // below.
                            NormalIconColord = dataGridView1[NormalIconColor, i].Value.ToString();
                        }
                        if (NormalIconScalcomboBox6.Text == "无")
                        {
                            NormalIconScald = NormalIconScale.Value.ToString();
                        }
                        else
                        {
                            NormalIconScald = dataGridView1[NormalIconScal, i].Value.ToString();
                        }
                        if (NormalIconHrefcomboBox5.Text == "无")
                        {
                            NormalIconHrefd = NormalIcon.BackgroundImage.Tag.ToString();
                        }
                        else
                        {
                            NormalIconHrefd = dataGridView1[NormalIconHref, i].Value.ToString();
                        }

                        if (NormalLabelColorcomboBox1.Text == "无")
                        {
                            NormalLabelColord = ToHexColor(NormalLabelColorbutton8.BackColor);
                        }
                        else
                        {
                            NormalLabelColord = dataGridView1[NormalLabelColor, i].Value.ToString();
                        }
                        if (NormalLabelScalcomboBox3.Text == "无")
                        {
                            NormalLabelScald = NormalLabelScale.Value.ToString();
                        }
                        else
                        {
                            NormalLabelScald = dataGridView1[NormalLabelScal, i].Value.ToString();
                        }



                        //高亮模式


                        if (HighlightIconColorcomboBox9.Text == "无")
                        {
                            HighlightIconColord = ToHexColor(HiglightIconColorButton.BackColor);
                        }
                        else
                        {
                            HighlightIconColord = dataGridView1[HighlightIconColor, i].Value.ToString();
                        }
                        if (HighlightIconScalecomboBox8.Text == "无")
                        {
                            HighlightIconScaled = HiglightIconScal.Value.ToString();
                        }
                        else
                        {
                            HighlightIconScaled = dataGridView1[HighlightIconScale, i].Value.ToString();
                        }
                        if (HighlightIconHrefcomboBox4.Text == "无")
                        {
                            HighlightIconHrefd = HiglightIcon.BackgroundImage.Tag.ToString();
                        }
                        else
                        {
                            HighlightIconHrefd = dataGridView1[HighlightIconHref, i].Value.ToString();
                        }

                        if (HighlightLabelColorcomboBox11.Text == "无")
                        {
                            HighlightLabelColord = ToHexColor(HiglightLabelColorbutton.BackColor);
                        }
                        else
                        {
                            HighlightLabelColord = dataGridView1[HighlightLabelColor, i].Value.ToString();
                        }
                        if (HighlightLabelScalecomboBox10.Text == "无")
                        {
                            HighlightLabelScaled = HiglightLabelScal.Value.ToString();
                        }
                        else
                        {
                            HighlightLabelScaled = dataGridView1[HighlightLabelScale, i].Value.ToString();
                        }

                        // Per-row styles are added only for valid rows and only when shared mode
                        // is off. In highlight mode each row adds the creatzdyiconfrom output plus
                        // a normal and a highlight style.
                        if (IsShareIconMode == false)
                        {
                            if (isHightlightMode)
                            {
                                IconSyle = IconSyle + creatzdyiconfrom(plackname + "号塔") + creatzdyplacemarkstyle(plackname + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald)
                                + creatzdyplacemarkstyle(plackname + "号塔高亮", HighlightIconColord, HighlightIconScaled, HighlightIconHrefd, HighlightLabelColord, HighlightLabelScaled);
                            }
                            else
                            {
                                IconSyle = IconSyle + creatzdyplacemarkstyle(plackname + "号塔正常", NormalIconColord, NormalIconScald, NormalIconHrefd, NormalLabelColord, NormalLabelScald);
                            }
                        }
                    }
                }
                // This check sits outside the coordinate test. In shared mode, IconSyle is
                // replaced with the same ABC style on every loop pass, valid row or not. When the
                // loop runs at least once, one style remains.
                if (IsShareIconMode == true)  //如果是共享模式，插入共享style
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
            }
            // Header, styles, placemarks and closing tags are joined in that order, as in
            // createpoint2015107.
            kmldata = kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + IconSyle + kmldata + "</Document></kml>";  //插入kml头部
            if (Path.GetExtension(savefilename) != ".kml")
            {
                savefilename = savefilename + ".kml";
            }
            // WriteAllText replaces any existing file. isok turns true only once this write has
            // returned.
            File.WriteAllText(savefilename, kmldata);
            isok = true;
        }
    }
}
