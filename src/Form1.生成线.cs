/*
 * Turns the rows of the grid into one KML line (a LineString) and then, on request, into other GIS
 * formats. The menu handler copies the form's column choices and style settings into form fields,
 * gathers each point's longitude, latitude and height into a coordinate block, and wraps that
 * block with a style, a name and an HTML description table. Once the user picks a save path, the
 * KML is written and then copied under a pinyin file name into the temp GIS folder. That copy is
 * the input for each checked format conversion. Each conversion writes into its own folder, which
 * MoveGisFolder and CopyGisFolder then place beside the saved KML.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Interop.Excel;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.OpenXmlFormats.Dml.Diagram;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using 读取EXCEL;
using Ionic.Zip;
using DataTable = System.Data.DataTable;

using ACCESS连接类;

using Excel = Microsoft.Office.Interop.Excel;
using KML处理专家;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Returns early without changing any fields when use is blocked or either coordinate
        /// column is still "未选定".
        /// </summary>
        private void 生成线ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (this.cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");return;
            }
            if (LongitudeColumncomboBox1.Text == "未选定")
            {
                MessageBox.Show("开什么完笑，地球这么大，经度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                button3.Enabled = true; return;
            }
            if (LatitudeColumncomboBox1.Text == "未选定")
            {
                button3.Enabled = true;
                MessageBox.Show("开什么完笑，地球这么大，经纬度都没有怎么定位,请设置经度及纬度所在列，其它可根据需要转换的情况设置！");
                return;
            }
            button5.Enabled = false;

            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // The row box is one-based and the grid is zero-based. A value of 3 gives
            // LonLatStartRow 2, and later code subtracts one again, so reading starts at grid row
            // 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // The selected combo indices are used directly as grid column indices, so each combo's
            // item order must match the grid's column order.
            LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;
            LineHight = comboBoxLineHight.SelectedIndex;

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

            // These lists are form fields and would keep the previous run's entries unless cleared
            // here. They hold checked item positions as strings, which later code converts back
            // into column indices.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();
            for (int i = 0; i < IconNameColumns.Items.Count; i++)
            {
                if (IconNameColumns.GetItemChecked(i))
                {
                    pointnamearray.Add(i.ToString());
                }
            }


            for (int i1 = 0; i1 < IconInnerTextColumns.Items.Count; i1++)
            {
                if (IconInnerTextColumns.GetItemChecked(i1))
                {
                    pointdescriptionarray.Add(i1.ToString());
                }
            }

            for (int q = 0; q < IconInnerImageColumns.Items.Count; q++)
            {
                if (IconInnerImageColumns.GetItemChecked(q))
                {
                    pointpicturearray.Add(q.ToString());
                }
            }




            // Reset so that nothing from an earlier generation is carried into this file.
            kmldata = "";
           linecolcet = "";
            linestyletxt = "";

            string colname1 = "";
            string descriptiond = "";
            // The advertisement text is prepended only for an unregistered copy.
            if ((!isreg))
            {
                descriptiond = descriptiond + advertisement;
            }
            // The heading names the first data row and the row at index RowCount - 3. For a grid
            // of 10 rows, that is index 7.
            descriptiond = descriptiond + "这是" + creatpointname(LonLatStartRow - 1) + "到" +
                         creatpointname(dataGridView1.RowCount - 3) + "的线路";
            // Each checked description column adds one table row, with the header text in the
            // first cell. The value comes from the first data row only, so the whole line gets a
            // single description.
            for (int t = 0; t < pointdescriptionarray.Count; t++)
            {
                descriptiond = descriptiond + "<tr><td>" +
                             dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[t])].HeaderCell.Value.ToString() +
                             "</td><td>" + dataGridView1[Convert.ToInt32(pointdescriptionarray[t]), LonLatStartRow - 1].Value.ToString() + "</td></tr>";
            }
            // Wrapping comes last so that the heading text and all the rows end up inside one
            // bordered table.
            descriptiond = "<table border=\"1\">" + descriptiond + "</table>";

            // Stops before the final grid row. With 10 rows, the points come from indices
            // LonLatStartRow - 1 through 8.
            for (int i = LonLatStartRow - 1; i < dataGridView1.RowCount - 1; i++)
            {
                // A row with a blank longitude or latitude is skipped rather than added as a
                // point, so gaps in the sheet do not end the line.
                if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" &&
                    dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                {
                    // With no height column chosen, every point gets the same height from the
                    // numeric box. Otherwise each row supplies its own value from the column index
                    // stored in LineHight.
                    if (comboBoxLineHight.Text == "未选定")
                    {
                        LineHightd = LineHightNumbericUpdown.Value.ToString();
                    }
                    else
                    {
                        LineHightd = dataGridView1[LineHight, i].Value.ToString();
                    }
                    // The radio buttons choose how each coordinate cell is converted before it is
                    // written. dmf2d, PTKdmf2d and RTKdmf2d all receive the raw cell text.
                    if (rB_dmsStyle.Checked)
                    {
                        colname1 = colname1 + dmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," +
                                 dmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + "\r\n";


                    }
                    else if (rb_dfmne.Checked)
                    {
                        colname1 = colname1 + PTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," +
                                  PTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + "\r\n";

                    }
                    else if (rbDMSLikeDStyle.Checked)
                    {
                        colname1 = colname1 + RTKdmf2d(dataGridView1[LongitudeColumn, i].Value.ToString()) + "," +
                                 RTKdmf2d(dataGridView1[LatitudeColumn, i].Value.ToString()) + "," + LineHightd + "\r\n";

                    }
                    else
                    {
                        // Plain values pass through unchanged. Each point becomes one
                        // "lon,lat,height" line, e.g. "113.1,23.2,10", in the longitude-first
                        // order KML coordinates use.
                        colname1 = colname1 + dataGridView1[LongitudeColumn, i].Value.ToString() + "," +
                               dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightd + "\r\n";
                    }

                }
            }
            // The style id "ABC" must match the styleUrl "#ABC" written into the placemark below.
            // Colours come from the buttons' background colours and widths from the numeric boxes.
            linestyletxt = cr.creatlinearraystyle("ABC", ToHexColor(NormalLineColorButton8.BackColor).ToString(),
                NormalLineScalnumericUpDown6.Value.ToString(),ToHexColor(HighLightLineColorbutton9.BackColor),HighlighLineScalnumericUpDown8.Value.ToString());
            saveFileDialog1.Filter = "KML文件|*.kml";
            // The suggested name is the source file name plus "线", so "data.xlsx" suggests
            // "data线".
            saveFileDialog1.FileName = Path.GetFileNameWithoutExtension(textBox4.Text) + "线";
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The placemark text is assembled only after a path is chosen. altitudeMode takes
                // the combo box text exactly as shown.
                kmldata = conplacemarkname + creatpointname(LonLatStartRow - 1) + "到" +
                          creatpointname(dataGridView1.RowCount - 3) + condescriptiontxt + descriptiond + textBox2.Text + "</description><styleUrl>#" +
                          "ABC" + "</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" +
                          LineModecomboBox1.Text + linemodend + colname1 + lineplaceend;
                String name = saveFileDialog1.FileName;
                // A name without the exact ".kml" suffix gets it appended, so "route" becomes
                // "route.kml".
                if (Path.GetExtension(name) != ".kml")
                {
                    name = name + ".kml";
                }
                // The document name is the chosen file name without its extension, and the file is
                // written as UTF-8.
                File.WriteAllText(name,
                    kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" +
                    linestyletxt + kmldata + "</Document></kml>", Encoding.UTF8);
                // The temp copy uses the pinyin-converted file name and overwrites any earlier
                // copy. Every converter below reads this copy, not the saved file.
                string linkshpfilename=MyPinYin.PinYinConverter.Get(Path.GetFileName(name));
                File.Copy(name, gisTemp + Path.DirectorySeparatorChar+ linkshpfilename, true);

                #region 文件夹
                //===bgn
                targetShpFolder = convertPathShpLine + Path.DirectorySeparatorChar+ linkshpfilename; //Shp文件存放目录
                // Every output folder is created whether or not its format is checked. Each is
                // named after the pinyin file name with its extension included, so its path ends
                // in something like "x.kml".
                if (!Directory.Exists(targetShpFolder))        //如果文件夹不存在
                {
                    Directory.CreateDirectory(targetShpFolder);    //创建文件夹
                }
                targetCadFolder = convertPathCadLine + Path.DirectorySeparatorChar + linkshpfilename; //Cad文件存放目录
                if (!Directory.Exists(targetCadFolder))        //如果文件夹不存在
                {
                    Directory.CreateDirectory(targetCadFolder);    //创建文件夹
                }
                targetKmlFolder = convertPathKmlLine + Path.DirectorySeparatorChar + linkshpfilename; //KML文件存放目录
                if (!Directory.Exists(targetKmlFolder))         //如果文件夹不存在
                {
                    Directory.CreateDirectory(targetKmlFolder);    //创建文件夹
                }
                targetGmlFolder = convertPathGmlLine + Path.DirectorySeparatorChar + linkshpfilename;  //Gml文件存放目录
                if (!Directory.Exists(targetGmlFolder))        //如果文件夹不存在
                {
                    Directory.CreateDirectory(targetGmlFolder);    //创建文件夹
                }
                targetGpxFolder = convertPathGpxLine + Path.DirectorySeparatorChar + linkshpfilename;  //Gpx文件存放目录
                if (!Directory.Exists(targetGpxFolder))        //如果文件夹不存在
                {
                    Directory.CreateDirectory(targetGpxFolder);    //创建文件夹
                }
                targetMapinfoFolder =  convertPathMapinfoLine + Path.DirectorySeparatorChar + linkshpfilename;  //Mapinfo文件存放目录
                if (!Directory.Exists(targetMapinfoFolder))    //如果文件夹不存在
                {
                    Directory.CreateDirectory(targetMapinfoFolder);  //创建文件夹
                }
                //====end
                #endregion
		//是否转Shp线格式
		if (checkBox8.Checked)
		{
                	 // The output path is the folder plus the pinyin name with its extension
                	 // swapped, so "x.kml" yields "x.shp" inside the "x.kml" folder.
                	 gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.shp),Path.ChangeExtension(targetShpFolder + Path.DirectorySeparatorChar + linkshpfilename, ".shp"), gisTemp + Path.DirectorySeparatorChar + linkshpfilename);
			// The finished folder is placed next to the saved KML, named after the KML plus a
			// suffix. For example, "D:\out\route.kml" gives "D:\out\routeShp线文件", and the other
			// formats follow the same pattern.
			MoveGisFolder(targetShpFolder, Path.GetDirectoryName(name) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(name)+"Shp线文件");
		}
		if (checkBox9.Checked)
		{
			//转dxf
			 gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.dxf),  Path.ChangeExtension(targetCadFolder + Path.DirectorySeparatorChar + linkshpfilename, ".dxf"), gisTemp + Path.DirectorySeparatorChar + linkshpfilename);
			MoveGisFolder(targetCadFolder, Path.GetDirectoryName(name) + Path.DirectorySeparatorChar+ Path.GetFileNameWithoutExtension(name) + "CAD线文件");
		}
		if (checkBox10.Checked)
		{
			//转gml
			gisconvert.convertGisFile(gisconvert.GetEnumDescription( ogr2ogr.filetype.gml),  Path.ChangeExtension(targetGmlFolder + Path.DirectorySeparatorChar + linkshpfilename, ".gml"), gisTemp + Path.DirectorySeparatorChar + linkshpfilename);
			MoveGisFolder(targetGmlFolder, Path.GetDirectoryName(name) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(name) + "GML线文件");
		}
		if (checkBox11.Checked)
		{
			//转gpx
			gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.gpx),  Path.ChangeExtension(targetGpxFolder + Path.DirectorySeparatorChar + linkshpfilename, ".gpx"), gisTemp + Path.DirectorySeparatorChar + linkshpfilename);
			MoveGisFolder(targetGpxFolder, Path.GetDirectoryName(name) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(name) + "Gpx线文件");
		}
		if (checkBox12.Checked)
		{
			//转mapinfo
			gisconvert.convertGisFile(gisconvert.GetEnumDescription(ogr2ogr.filetype.mapinfo), Path.ChangeExtension(targetMapinfoFolder + Path.DirectorySeparatorChar + linkshpfilename, ".tab"), gisTemp + Path.DirectorySeparatorChar + linkshpfilename);
			MoveGisFolder(targetMapinfoFolder, Path.GetDirectoryName(name) + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(name) + "Mapinfo线文件");
		}
	}
                // Re-enabled after the dialog closes, whether or not a file was saved.
                button5.Enabled = true;
            MessageBox.Show("已经生成");
        }

        // 再次生成到同一位置时，先删去上次导出的文件夹
        private void MoveGisFolder(string source, string target)
        {
            // Deleting first is needed because Directory.Move fails when the destination already
            // exists.
            if (Directory.Exists(target))
                Directory.Delete(target, true);
            // Directory.Move cannot cross volumes, so it is used only when both paths share a
            // root. Roots compare case-insensitively, so "c:\" and "C:\" count as the same drive.
            if (string.Equals(Path.GetPathRoot(Path.GetFullPath(source)), Path.GetPathRoot(Path.GetFullPath(target)), StringComparison.OrdinalIgnoreCase))
            {
                Directory.Move(source, target);
                return;
            }
            // Across drives, the tree is copied and then the source is removed, which gives the
            // same result as a move.
            CopyGisFolder(source, target);
            Directory.Delete(source, true);
        }

        /// <summary>
        /// Recreates the source tree under target, overwriting files with the same name. Subfolders
        /// are handled by recursion, one call per directory level.
        /// </summary>
        private void CopyGisFolder(string source, string target)
        {
            Directory.CreateDirectory(target);
            foreach (string file in Directory.GetFiles(source))
                File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            foreach (string dir in Directory.GetDirectories(source))
                CopyGisFolder(dir, Path.Combine(target, Path.GetFileName(dir)));
        }

    }
}
