/*
 * Part of Form1 that loads spreadsheet or CSV data into dataGridView1 through OLE DB, ODBC or NPOI
 * readers, then calls initializeSettingFromDataGridView to offer every column header in the form's
 * mapping combo boxes. Later, per-row builders read the bound grid by column index
 * (pointnamearray, pointdescriptionarray, pointpicturearray) to make placemark names, HTML
 * descriptions and image tags, and several builders join KML style text from fragment fields. The
 * form state shared by these methods is the grid's DataSource, the filename field reused on sheet
 * double-click, and the pics list that remembers which pictures were already emitted. Helpers also
 * turn degree-minute-second strings into decimal degrees, map numbers to colours by threshold, and
 * export a workbook to HTML through Excel interop.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using ACCESS连接类;
using DotNet.Utilities;
using DX.Utility;
using EXCEL转KML高级模式通用版本;
using Exif;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using System.IO;
using System.Runtime.InteropServices;
using TXTTOKML;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Opens the workbook with the ACE provider, where HDR=YES makes the first row the column
        /// names and IMEX=1 reads mixed-type columns as text. It lists every sheet in listBox1 and
        /// loads only the first sheet the schema reports, so a workbook with no sheets fails at
        /// sheetNames[0].
        /// </summary>
        public void GetDataFromExcelWithAppointSheetName(string Path)
        {
            string connectionString = "Provider=Microsoft.Ace.OleDb.12.0;data source=" + Path + ";Extended Properties='Excel 12.0; HDR=YES; IMEX=1'";
            OleDbConnection connection = new OleDbConnection(connectionString);
            connection.Open();
            DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });
            string[] sheetNames = new string[schema.Rows.Count];
            for (int i = 0; i < schema.Rows.Count; i++)
            {
                sheetNames[i] = schema.Rows[i]["TABLE_NAME"].ToString();
                listBox1.Items.Add(sheetNames[i]);
            }
            DataTable table = new DataTable();
            string query = "select * from [" + sheetNames[0] + "]";
            // The adapter opens its own connection from the string, separate from the one used for
            // the schema query.
            OleDbDataAdapter adapter = new OleDbDataAdapter(query, connectionString);
            adapter.Fill(table);
            // Appends one empty row after the data.
            table.Rows.Add(new object[0]);
            dataGridView1.DataSource = table;
        }

        /// <summary>
        /// Uses the Jet text driver, which treats the folder as the database and each file in it as
        /// a table. pCsvpath supplies only that folder, and the query reads whichever table the
        /// schema lists first. Any exception is shown in a message box and null is returned.
        /// </summary>
        public DataTable getCsvData(string pCsvpath)
        {
            try
            {
                DataTable table = new DataTable();
                OleDbConnection connection = new OleDbConnection();
                OleDbCommand command = new OleDbCommand();
                OleDbDataAdapter adapter = new OleDbDataAdapter();
                connection.ConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Directory.GetParent(pCsvpath) + ";Extended Properties='text;HDR=YES;FMT=Delimited;'";
                connection.Open();
                command.Connection = connection;
                DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });
                string[] tableNames = new string[schema.Rows.Count];
                for (int i = 0; i < schema.Rows.Count; i++)
                {
                    tableNames[i] = schema.Rows[i]["TABLE_NAME"].ToString();
                }
                command.CommandText = "select * from [" + tableNames[0] + "]";
                adapter.SelectCommand = command;
                adapter.Fill(table);
                dataGridView1.DataSource = table;
                return table;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Reads through the ODBC text driver, with filePath as the folder (Dbq) and fileName used
        /// as the table name unbracketed in the query. The first table of the filled DataSet is
        /// bound to the grid, and failures are rethrown to the caller.
        /// </summary>
        public DataSet GetDataSetFromCSV(string filePath, string fileName)
        {
            string connectionString = "Driver={Microsoft Text Driver (*.txt; *.csv)};Dbq=";
            connectionString += filePath;
            connectionString += ";Extensions=asc,csv,tab,txt;";
            OdbcConnection connection = new OdbcConnection(connectionString);
            DataSet dataSet = new DataSet();
            try
            {
                string query = "select * from " + fileName;
                OdbcDataAdapter adapter = new OdbcDataAdapter(query, connection);
                adapter.Fill(dataSet);
                dataGridView1.DataSource = dataSet.Tables[0];
                return dataSet;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// CsvHelper.OpenCSV does the parsing. As with the Excel loader, an empty row is appended
        /// before binding.
        /// </summary>
        private void GetDataFromCSV(string Path)
        {
            DataTable table = CsvHelper.OpenCSV(Path);
            table.Rows.Add(new object[0]);
            dataGridView1.DataSource = table;
        }

        /// <summary>
        /// Binds the sheet at position i, used when a sheet name in listBox1 is double-clicked.
        /// </summary>
        private void GetDataFromExcelWithAppointSheetName(string Path, int i)
        {
            dataGridView1.DataSource = GetDataFromExcelWithAppointSheetNameReturnDataTable(Path, i);
        }

        /// <summary>
        /// Reopens the file with the Jet Excel 8.0 provider and queries its schema again, then
        /// reads sheet i. The index must be in range for that fresh list, so -1 or a number past
        /// the last sheet throws.
        /// </summary>
        public DataTable GetDataFromExcelWithAppointSheetNameReturnDataTable(string Path, int i)
        {
            string connectionString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path + ";Extended Properties=Excel 8.0;";
            OleDbConnection connection = new OleDbConnection(connectionString);
            connection.Open();
            DataTable schema = connection.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "Table" });
            string[] sheetNames = new string[schema.Rows.Count];
            for (int k = 0; k < schema.Rows.Count; k++)
            {
                sheetNames[k] = schema.Rows[k]["TABLE_NAME"].ToString();
            }
            string query = "select * from [" + sheetNames[i] + "]";
            OleDbDataAdapter adapter = new OleDbDataAdapter(query, connectionString);
            DataTable table = new DataTable();
            adapter.Fill(table);
            return table;
        }

        /// <summary>
        /// Returns at once when openXlsUseNPOI gives null (dialog cancelled or unaccepted
        /// extension). Otherwise it adds a blank row, binds the table and rebuilds the column
        /// pickers.
        /// </summary>
        public void button2_Click(object sender, EventArgs e)
        {
            DataTable table = openXlsUseNPOI();
            if (table == null)
            {
                return;
            }
            table.Rows.Add(table.NewRow());
            dataGridView1.DataSource = table;
            initializeSettingFromDataGridView(dataGridView1);
        }

        /// <summary>
        /// The cast means the grid's DataSource must be a DataTable. A "无" column is added only
        /// when absent, so repeated calls do not duplicate it.
        /// </summary>
        public void initializeSettingFromDataGridView(DataGridView dgv)
        {
            DataTable source = (DataTable)dgv.DataSource;
            if (!source.Columns.Contains("无"))
            {
                source.Columns.Add("无");
            }
            // Every picker is emptied before refilling so headers from an earlier file do not
            // remain.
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
            comboBox1PolygonName.Items.Clear();
            comboBox1PolygonDes.Items.Clear();
            comboBox2PolygonOuter.Items.Clear();
            comboBox3PolygonOutColor.Items.Clear();
            comboBox4PolygonAltitude.Items.Clear();
            comboBox5PolyonLineWidth.Items.Clear();
            comboBox6PolorFillColor.Items.Clear();
            comboBox1kindtag.Items.Clear();
            comboBoxPairStyle.Items.Clear();
            comboBoxNormalStyrl.Items.Clear();
            comboBoxHightligtStyle.Items.Clear();
            comboBoxPairStyletag.Items.Clear();
            LatitudeColumncomboBox1.Items.Clear();
            LongitudeColumncomboBox1.Items.Clear();
            AltcomBox.Items.Clear();
            comboBox1LonLatarray.Items.Clear();
            comboBoxLineHight.Items.Clear();
            comboBox1LineMode.Items.Clear();
            LatitudeColumncomboBox2.Items.Clear();
            LongitudeColumncomboBox2.Items.Clear();
            IconNameColumns.Items.Clear();
            IconInnerTextColumns.Items.Clear();
            IconInnerImageColumns.Items.Clear();
            ModelColumnscomboBox1.Items.Clear();
            modelHeadingcomboBox2.Items.Clear();
            checkedListBoxTable.Items.Clear();
            targetexcelname.Items.Clear();
            comboBox1.Items.Clear();
            comboBox1半径.Items.Clear();
            comboBox2高度.Items.Clear();
            comboBox3方向角.Items.Clear();
            comboBox4半功率角.Items.Clear();
            comboBox5倾角.Items.Clear();
            // Each picker receives every header in grid order, so an item's index equals the grid
            // column index. DatagridViewHeadText is appended to here and not cleared in this
            // method.
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                string header = dgv.Columns[i].HeaderCell.Value.ToString();
                DatagridViewHeadText.Add(header);
                NormalIconScalcomboBox6.Items.Add(header);
                NormalIconColorcomboBox7.Items.Add(header);
                NormalIconHrefcomboBox5.Items.Add(header);
                NormalLabelColorcomboBox1.Items.Add(header);
                NormalLabelScalcomboBox3.Items.Add(header);
                NormalLineColorcomboBox13.Items.Add(header);
                NormalLineScalecomboBox12.Items.Add(header);
                comboBoxLineHight.Items.Add(header);
                comboBox1LineMode.Items.Add(header);
                HighlightIconColorcomboBox9.Items.Add(header);
                HighlightIconHrefcomboBox4.Items.Add(header);
                HighlightIconScalecomboBox8.Items.Add(header);
                HighlightLabelColorcomboBox11.Items.Add(header);
                HighlightLabelScalecomboBox10.Items.Add(header);
                HighlightLineColorcomboBox15.Items.Add(header);
                HightlightLineScalecomboBox14.Items.Add(header);
                LatitudeColumncomboBox1.Items.Add(header);
                LongitudeColumncomboBox1.Items.Add(header);
                AltcomBox.Items.Add(header);
                comboBox1LonLatarray.Items.Add(header);
                LatitudeColumncomboBox2.Items.Add(header);
                LongitudeColumncomboBox2.Items.Add(header);
                IconNameColumns.Items.Add(header);
                IconInnerTextColumns.Items.Add(header);
                IconInnerImageColumns.Items.Add(header);
                targetexcelname.Items.Add(header);
                ModelColumnscomboBox1.Items.Add(header);
                checkedListBoxTable.Items.Add(header);
                comboBoxPairStyle.Items.Add(header);
                comboBoxNormalStyrl.Items.Add(header);
                comboBoxHightligtStyle.Items.Add(header);
                comboBoxPairStyletag.Items.Add(header);
                comboBox1PolygonName.Items.Add(header);
                comboBox1PolygonDes.Items.Add(header);
                comboBox2PolygonOuter.Items.Add(header);
                comboBox3PolygonOutColor.Items.Add(header);
                comboBox4PolygonAltitude.Items.Add(header);
                comboBox5PolyonLineWidth.Items.Add(header);
                comboBox6PolorFillColor.Items.Add(header);
                comboBox1半径.Items.Add(header);
                comboBox2高度.Items.Add(header);
                comboBox3方向角.Items.Add(header);
                comboBox4半功率角.Items.Add(header);
                comboBox5倾角.Items.Add(header);
                comboBox1kindtag.Items.Add(header);
                comboBox1.Items.Add(header);
                modelHeadingcomboBox2.Items.Add(header);
            }
            // When "无" was just added it is the last column, so this default points these pickers
            // at it. Pickers not listed below keep no selection.
            int lastIndex = dgv.Columns.Count - 1;
            LatitudeColumncomboBox1.SelectedIndex = lastIndex;
            LongitudeColumncomboBox1.SelectedIndex = lastIndex;
            NormalIconColorcomboBox7.SelectedIndex = lastIndex;
            NormalIconHrefcomboBox5.SelectedIndex = lastIndex;
            NormalIconScalcomboBox6.SelectedIndex = lastIndex;
            NormalLabelColorcomboBox1.SelectedIndex = lastIndex;
            NormalLabelScalcomboBox3.SelectedIndex = lastIndex;
            HighlightIconColorcomboBox9.SelectedIndex = lastIndex;
            HighlightIconHrefcomboBox4.SelectedIndex = lastIndex;
            HighlightIconScalecomboBox8.SelectedIndex = lastIndex;
            HighlightLabelColorcomboBox11.SelectedIndex = lastIndex;
            HighlightLabelScalecomboBox10.SelectedIndex = lastIndex;
            NormalLineColorcomboBox13.SelectedIndex = lastIndex;
            NormalLineScalecomboBox12.SelectedIndex = lastIndex;
            HighlightLineColorcomboBox15.SelectedIndex = lastIndex;
            HightlightLineScalecomboBox14.SelectedIndex = lastIndex;
            ModelColumnscomboBox1.SelectedIndex = lastIndex;
            modelHeadingcomboBox2.SelectedIndex = lastIndex;
            // Records that a table is loaded.
            isXlsFileOpen = true;
        }

        /// <summary>
        /// Stores the chosen path in filename so that listBox1_DoubleClick can later reopen the
        /// same workbook on another sheet.
        /// </summary>
        public void openxlsbuttonclic()
        {
            listBox1.Items.Clear();
            openFileDialog1.Filter = "2003版excel文件&2007版本excel文件|*.xls;*.xlsx|CSV文件|*.csv";
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                filename = openFileDialog1.FileName;
                GetDataFromExcelWithAppointSheetName(filename);
                initializeSettingFromDataGridView(dataGridView1);
            }
        }

        /// <summary>
        /// Returns null when the dialog is cancelled or the name does not end in .xls, .xlsx or
        /// .csv. EndsWith here is case-sensitive, so ".XLS" is not accepted.
        /// </summary>
        public DataTable openXlsUseNPOI()
        {
            openFileDialog1.Filter = "2003版excel文件&2007版本excel文件|*.xls;*.xlsx|CSV文件|*.csv";
            if (openFileDialog1.ShowDialog() == DialogResult.OK
                && (openFileDialog1.FileName.EndsWith(".xls") || openFileDialog1.FileName.EndsWith(".xlsx") || openFileDialog1.FileName.EndsWith(".csv")))
            {
                try
                {
                    // Any exception from Import leads to a second attempt with Import2007. An
                    // exception from that call is not caught here.
                    return NPOIExcelHelper.Import(openFileDialog1.FileName);
                }
                catch
                {
                    return NPOIExcelHelper.Import2007(openFileDialog1.FileName);
                }
            }
            return null;
        }

        /// <summary>
        /// Same loading path as openxlsbuttonclic, but for a path given by the caller, and filename
        /// is not updated.
        /// </summary>
        public void openxlsAndInitialize(string xlsname)
        {
            listBox1.Items.Clear();
            GetDataFromExcelWithAppointSheetName(xlsname);
            initializeSettingFromDataGridView(dataGridView1);
        }

        /// <summary>
        /// Adds "无" without checking whether it exists. A second add of the same name on one table
        /// throws DuplicateNameException.
        /// </summary>
        public void openxls(string filepath)
        {
            GetDataFromExcelWithAppointSheetName(filepath);
            ((DataTable)dataGridView1.DataSource).Columns.Add("无");
        }

        /// <summary>
        /// Splits the path into its folder and file name because the ODBC text driver treats the
        /// folder as the database and the file as the table.
        /// </summary>
        public void opencsv(string filepath)
        {
            GetDataSetFromCSV(Directory.GetParent(filepath).ToString(), Path.GetFileName(filepath));
            ((DataTable)dataGridView1.DataSource).Columns.Add("无");
        }

        /// <summary>
        /// Reuses the filename field and the list's SelectedIndex, which is -1 when nothing is
        /// selected.
        /// </summary>
        private void listBox1_DoubleClick(object sender, EventArgs e)
        {
            GetDataFromExcelWithAppointSheetName(filename, listBox1.SelectedIndex);
            initializeSettingFromDataGridView(dataGridView1);
        }

        /// <summary>
        /// Joins the cells of the chosen columns for grid row hang with no separator. For example,
        /// columns holding "A" and "12" give "A12".
        /// </summary>
        public string creatpointname(int hang)
        {
            string name = "";
            for (int i = 0; i < pointnamearray.Count; i++)
            {
                name += dataGridView1[Convert.ToInt32(pointnamearray[i]), hang].Value.ToString();
            }
            return name;
        }

        /// <summary>
        /// For each chosen column it adds "&lt;hr&gt;label:value&lt;/hr&gt;". The label comes from
        /// grid row TablehasLonStart - 1, and Convert.ToString turns a null label into an empty
        /// string. A label row "Name" over value "Site1" gives "&lt;hr&gt;Name:Site1&lt;/hr&gt;".
        /// </summary>
        public string creatdescriptiontxt(int hang)
        {
            string description = "";
            for (int i = 0; i < pointdescriptionarray.Count; i++)
            {
                description = description + "<hr>" + Convert.ToString(dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), TablehasLonStart - 1].Value) + ":"
                    + dataGridView1[Convert.ToInt32(pointdescriptionarray[i]), hang].Value.ToString() + "</hr>";
            }
            return description;
        }

        /// <summary>
        /// Wraps each chosen picture cell between the imghead and imgend fragments, with the path
        /// used exactly as stored.
        /// </summary>
        public string creatpointinnerpicture(int hang)
        {
            string html = "";
            for (int i = 0; i < pointpicturearray.Count; i++)
            {
                html = html + imghead + dataGridView1[Convert.ToInt32(pointpicturearray[i]), hang].Value.ToString() + imgend;
            }
            return html;
        }

        /// <summary>
        /// Puts the thumbnail in a "thumbnail" subfolder beside the picture. For example,
        /// C:\photos\a.jpg gives C:\photos\thumbnail\aThumbnail.jpg.
        /// </summary>
        private static string GetThumbnailPath(string picturePath)
        {
            return Path.GetDirectoryName(picturePath) + Path.DirectorySeparatorChar + "thumbnail"
                + Path.DirectorySeparatorChar + Path.GetFileNameWithoutExtension(picturePath) + "Thumbnail.jpg";
        }

        /// <summary>
        /// Defaults to thumbnail generation.
        /// </summary>
        public string creatpointinnerpictureforkmz(int hang)
        {
            return creatpointinnerpictureforkmz(hang, true);
        }

        /// <summary>
        /// pics is a form field, so pictures seen in earlier rows or calls take the else branch and
        /// are referenced by their full path instead of being processed again.
        /// </summary>
        public string creatpointinnerpictureforkmz(int hang, bool isThumbnail)
        {
            myThumbnail.MaxImageLength = ThumbnailMaxImageLength;
            string html = "";
            for (int i = 0; i < pointpicturearray.Count; i++)
            {
                string picture = dataGridView1[Convert.ToInt32(pointpicturearray[i]), hang].Value.ToString();
                // The local branch needs a non-blank, existing path that does not start with
                // "http:" and is not yet in pics.
                if (!pics.Contains(picture) && !picture.StartsWith("http:") && picture.Trim() != "" && File.Exists(picture))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(picture) + Path.DirectorySeparatorChar + "thumbnail");
                    if (isThumbnail)
                    {
                        string thumbnailPath = GetThumbnailPath(picture);
                        // After this swap, pics records the thumbnail path rather than the source
                        // path, and the tag names the thumbnail file.
                        myThumbnail.StoreThumbnail(picture, thumbnailPath, true);
                        picture = thumbnailPath;
                    }
                    pics.Add(picture);
                    // Only the file name is written, so the src is relative to the KML document
                    // and not to the picture's folder.
                    html = html + "<img  src=\"./" + Path.GetFileName(picture) + imgend;
                }
                else
                {
                    // Backslashes become forward slashes, so C:\photos\a.jpg is written as
                    // C:/photos/a.jpg.
                    html = html + imghead + picture.Replace("\\", "/") + imgend;
                }
            }
            return html;
        }

        /// <summary>
        /// Sizes each image by the given width and height and makes no thumbnail, though the
        /// thumbnail folder is still created. Unlike the two-argument overload, pictures already in
        /// pics still get the relative file-name src.
        /// </summary>
        public string creatpointinnerpictureforkmz(int hang, int innerpicWidth, int innerpicHeight)
        {
            myThumbnail.MaxImageLength = 500;
            string html = "";
            for (int i = 0; i < pointpicturearray.Count; i++)
            {
                string picture = dataGridView1[Convert.ToInt32(pointpicturearray[i]), hang].Value.ToString();
                if (!pics.Contains(picture) && !picture.StartsWith("http:") && picture.Trim() != "" && File.Exists(picture))
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(picture) + Path.DirectorySeparatorChar + "thumbnail");
                    pics.Add(picture);
                    html = html + "<img  src=\"./" + Path.GetFileName(picture) + " \"width=\"" + innerpicWidth + "\" height=\"" + innerpicHeight + imgend;
                }
                else if (pics.Contains(picture))
                {
                    html = html + "<img  src=\"./" + Path.GetFileName(picture) + " \"width=\"" + innerpicWidth + "\" height=\"" + innerpicHeight + imgend;
                }
                else
                {
                    html = html + imghead + picture.Replace("\\", "/") + " \"width=\"" + innerpicWidth + "\" height=\"" + innerpicHeight + imgend;
                }
            }
            return html;
        }

        /// <summary>
        /// Builds a StyleMap whose highlight pair points to the style named id plus "高亮". The
        /// fields supply the rest, including the normal pair's "正常" reference.
        /// </summary>
        public string creatzdyiconfrom(string id)
        {
            return iconhead + id + iconnormalhead + id + "正常</styleUrl></Pair><Pair><key>highlight</key><styleUrl>#" + id + "高亮</styleUrl></Pair></StyleMap>";
        }

        /// <summary>
        /// Arguments are placed between fragment fields in this order: icon colour, icon scale,
        /// icon source, label colour, label scale.
        /// </summary>
        public string creatzdyplacemarkstyle(string id, string iconcolor, string iconsize, string iconsrc, string icontxtcolor, string iconnamesize)
        {
            return "<Style id=\"" + id + concolor + iconcolor + "</color><scale>" + iconsize + coniconhref + iconsrc + connamecolor + icontxtcolor + "</color><scale>" + iconnamesize + conplacemarkend;
        }

        /// <summary>
        /// Joins id and url between the yszj and ysw fragments.
        /// </summary>
        public string creaticonstyle(string id, string url)
        {
            return "<Style id=\"" + id + yszj + url + ysw;
        }

        /// <summary>
        /// Joins colour and width between line-style fragments after the Style id.
        /// </summary>
        public string creatzdylinestyle(string id, string linecolor, string linewidth)
        {
            return "<Style id=\"" + id + lineconcolor + linecolor + lineconwidth + linewidth + linestyleend;
        }

        /// <summary>
        /// Needs exactly one '°'. The remainder is split on the minute marks, and the second piece,
        /// stripped of second marks, is the seconds. For example, 30°15′36″ gives 30 + 15/60 +
        /// 36/3600 = 30.26. The result is also stored in the ddd field.
        /// </summary>
        public string dmf2d(string dmf)
        {
            string[] parts = dmf.Split(new char[] { '°' });
            if (parts.Length != 2)
            {
                return null;
            }
            string degrees = parts[0];
            string[] rest = parts[1].Split(new char[] { '′', '\'', '\'' });
            // A remainder without a minute mark has no rest[1], and that exception is raised
            // outside the try below.
            string minutes = rest[0];
            string seconds = rest[1].Replace("″", "").Replace("\"", "");
            try
            {
                // Non-numeric parts make this return null.
                ddd = Convert.ToDouble(degrees) + Convert.ToDouble(minutes) / 60d + Convert.ToDouble(seconds) / 3600d;
            }
            catch
            {
                return null;
            }
            return ddd.ToString();
        }

        /// <summary>
        /// Expects d:m:s with N or E stripped from the seconds only. For example, 30:15:36N gives
        /// 30.26. Non-numeric parts throw, because nothing is caught here.
        /// </summary>
        public string PTKdmf2d(string dmf)
        {
            string[] parts = dmf.Split(new char[] { ':' });
            if (parts.Length != 3)
            {
                return null;
            }
            string seconds = parts[2].Replace("N", "").Replace("E", "");
            return (Convert.ToDouble(parts[0]) + Convert.ToDouble(parts[1]) / 60d + Convert.ToDouble(seconds) / 3600d).ToString();
        }

        /// <summary>
        /// Reads d.mmss…, where the first two digits after the point are minutes and the rest are
        /// seconds with a point inserted after two digits. For example, 113.153645 gives minutes 15
        /// and seconds 36.45, so 113 + 0.25 + 0.010125 = 113.260125. The fraction needs at least
        /// four digits for Substring and Insert to succeed.
        /// </summary>
        public string RTKdmf2d(string dmf)
        {
            string[] parts = dmf.Split(new char[] { '.' });
            if (parts.Length != 2)
            {
                return null;
            }
            string degrees = parts[0];
            string minutes = parts[1].Substring(0, 2);
            string seconds = parts[1].Substring(2, parts[1].Length - 2).Insert(2, ".");
            // A leading zero is dropped, so 05 becomes 5 and 06.45 becomes 6.45.
            if (minutes.StartsWith("0"))
            {
                minutes = minutes.Substring(1);
            }
            if (seconds.StartsWith("0"))
            {
                seconds = seconds.Substring(1);
            }
            return (Convert.ToDouble(degrees) + Convert.ToDouble(minutes) / 60d + Convert.ToDouble(seconds) / 3600d).ToString();
        }

        /// <summary>
        /// Thresholds are tested from Level4 downward and the first match wins, so the result is
        /// right only when the four limits rise with the level. With limits 10, 20, 30 and 40, a
        /// value of 25 gives orange, and a value below Level1 gives null. Non-numeric input makes
        /// decimal.Parse throw.
        /// </summary>
        public string getColorFromLevelNumber(string s)
        {
            decimal value = decimal.Parse(s);
            if (value >= Level4numericUpDown6.Value)
            {
                return ToHexColor(Color.Red);
            }
            if (value >= Level3numericUpDown8.Value)
            {
                return ToHexColor(Color.Yellow);
            }
            if (value >= Level2numericUpDown10.Value)
            {
                return ToHexColor(Color.Orange);
            }
            if (value >= Level1numericUpDown9.Value)
            {
                return ToHexColor(Color.Blue);
            }
            return null;
        }

        /// <summary>
        /// Same top-down threshold test across seven limits in the order 12, 11, 10, 9, 13, 14, 15.
        /// Each limit takes its colour from a button's BackColor with 70 passed as the second
        /// argument to ToHexColor. A value below all limits falls through to button27's colour.
        /// </summary>
        public string getColorFromLevelNumber红玫红蓝白(string s)
        {
            decimal value = decimal.Parse(s);
            if (value >= numericUpDown12.Value)
            {
                return ToHexColor(button20.BackColor, 70);
            }
            if (value >= numericUpDown11.Value)
            {
                return ToHexColor(button21.BackColor, 70);
            }
            if (value >= numericUpDown10.Value)
            {
                return ToHexColor(button22.BackColor, 70);
            }
            if (value >= numericUpDown9.Value)
            {
                return ToHexColor(button23.BackColor, 70);
            }
            if (value >= numericUpDown13.Value)
            {
                return ToHexColor(button24.BackColor, 70);
            }
            if (value >= numericUpDown14.Value)
            {
                return ToHexColor(button25.BackColor, 70);
            }
            if (value >= numericUpDown15.Value)
            {
                return ToHexColor(button26.BackColor, 70);
            }
            return ToHexColor(button27.BackColor, 70);
        }

        /// <summary>
        /// Win32 call that reports the ID of the process owning a window handle. It is used to find
        /// the Excel instance started by ExcelToHtml.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Starts a new Excel instance, saves the workbook as HTML beside the source with the
        /// extension changed to .html, and returns that path. An empty name returns null before
        /// Excel starts.
        /// </summary>
        public string ExcelToHtml(string excelFileName)
        {
            if (excelFileName == "")
            {
                return null;
            }
            Excel.Application excelApp = new Excel.Application();
            int excelProcessId;
            // The process ID is taken from the application's window before any work, so only this
            // instance is killed at the end and other running Excel processes are left alone.
            GetWindowThreadProcessId(new IntPtr(excelApp.Hwnd), out excelProcessId);
            Excel.Workbook workbook = excelApp.Workbooks.Open(excelFileName);
            Excel.Worksheet worksheet = (Excel.Worksheet)workbook.Worksheets[1];
            // The workbook is closed without saving changes once the HTML copy is written, and
            // then the application quits.
            object htmlPath = Path.ChangeExtension(excelFileName, "html");
            ((Excel._Workbook)workbook).SaveAs(htmlPath, Excel.XlFileFormat.xlHtml, AccessMode: Excel.XlSaveAsAccessMode.xlNoChange);
            ((Excel._Workbook)workbook).Close(false);
            ((Excel._Application)excelApp).Quit();
            // Each COM reference is released and collected in turn so the interop wrappers drop
            // their hold on Excel before its process is ended.
            Marshal.ReleaseComObject(worksheet);
            worksheet = null;
            GC.Collect();
            Marshal.ReleaseComObject(workbook);
            workbook = null;
            GC.Collect();
            Marshal.ReleaseComObject(excelApp.Workbooks);
            GC.Collect();
            Marshal.ReleaseComObject(excelApp);
            excelApp = null;
            GC.Collect();
            // Ends the instance found earlier in case it is still running after Quit.
            foreach (Process process in Process.GetProcessesByName("EXCEL"))
            {
                if (process.Id == excelProcessId)
                {
                    process.Kill();
                }
            }
            return htmlPath.ToString();
        }
    }
}
