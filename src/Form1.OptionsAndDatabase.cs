/*
 * Builds KML line files from the rows of dataGridView1, and lets the user pick colors, gate
 * features on the registration flags and join an Access table onto the grid. The export handler
 * reads column indexes from the combo boxes into form fields, then walks the grid rows and
 * concatenates Placemark strings into linecolcet and style strings into linestyletxt before
 * writing one file. The Access helpers all reuse the shared conn field, opening it for each schema
 * query and closing it in finally. The join handler merges matching database rows with grid rows
 * into dt1, rebinds the grid and refreshes the column settings through
 * initializeSettingFromDataGridView.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : Form
    {
        #region 表格控件输出
        /// <summary>
        /// Exports line placemarks; which loops run depends on isSameColumn, isinsamexls and
        /// isSameRow, and more than one may run in a single click. Every column setting is a
        /// zero-based index taken from a combo box's SelectedIndex, so it is -1 when nothing is
        /// selected.
        /// </summary>
        private void button20_Click(object sender, EventArgs e)
        {
           
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                // The generate button stays disabled until the file is written, or until the save
                // dialog is cancelled.
                button4.Enabled = false;
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                // LonLatStartRow is one less than the typed value, and the loops below subtract
                // one more: typing 3 gives LonLatStartRow 2 and a first row index of 1.
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;//这里减1是为了让使用者输入从1开始
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//从0开始
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//从0开始

                endLongitudeColumn = LongitudeColumncomboBox2.SelectedIndex;//从0开始
                endLatitudeColumn = LatitudeColumncomboBox2.SelectedIndex;//从0开始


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

                LineHight= comboBoxLineHight.SelectedIndex;
                LonLatColumn = comboBox1LonLatarray.SelectedIndex ;
                LineHightMode = comboBox1LineMode.SelectedIndex;
                // The lists and string buffers are fields shared with other handlers, so they are
                // emptied here to keep a previous export from leaking into this one.
                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                kmldata = "";
                linecolcet = "";
                linestyletxt = "";
                sameicon = true; //假定全部图标都相同
                //存储说明栏包含的列索引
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

                string description = "";
                // When isreg is false, the advertisement text starts every description written
                // below.
                if (!isreg)
                {
                    description += advertisement;
                }
                if (isSameColumn)
                {
                    //外部样式表
                    for (int trow = LonLatStartRow - 1; trow < dataGridView1.RowCount - 2; trow++)
                    {


                        if (dataGridView1[LongitudeColumn, trow].Value != null)
                        {
                            // The emptiness check looks at the next row, because that row supplies
                            // the segment's end point; the current row only needs a non-null
                            // longitude.
                            if (dataGridView1[LongitudeColumn, trow + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, trow + 1].Value.ToString().Trim() != "")
                            {
                                // Both ends get the same altitude, taken from
                                // LineHightNumbericUpdown, and the placemark points at the shared
                                // style "lineshare" defined after the loops.
                                kmldata = conplacemarkname + creatpointname(trow)+"到"+ creatpointname(trow + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, trow].Value.ToString() + "," + dataGridView1[LatitudeColumn, trow].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, (trow + 1)].Value.ToString() + "," + dataGridView1[LatitudeColumn, (trow + 1)].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                                linecolcet += kmldata;
                            }

                        }
                    }
                }
                if (isinsamexls)
                {

                    // In this mode each row holds a whole coordinate string in LonLatColumn, so
                    // one row makes one line placemark.
                    for (int trow = LonLatStartRow - 1; trow < dataGridView1.RowCount; trow++)
                    {


                        if (dataGridView1[LonLatColumn, trow].Value != null)
                        {
                            if (dataGridView1[LonLatColumn, trow].Value.ToString().Trim() != "")
                            {

                                // Each row starts from the shared description and appends
                                // "<hr>header:value</hr>" for every checked description column, in
                                // checked-list order.
                                string rowdescription = description;
                                for (int hj = 0; hj < pointdescriptionarray.Count; hj++)
                                {
                                    rowdescription += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[hj])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[hj]), trow].Value.ToString() + "</hr>";
                                }
                                // Each row gets its own style "linestyle" plus the row index; its
                                // normal and highlight colors and widths are read from the cells
                                // of the columns chosen in the line style combo boxes, not from
                                // the color buttons.
                                linestyletxt += cr.creatlinearraystyle("linestyle" + trow.ToString(), dataGridView1[NormalLineColor, trow].Value.ToString(), dataGridView1[NormalLineScale, trow].Value.ToString(), dataGridView1[HighlightLineColor, trow].Value.ToString(), dataGridView1[HighlightLineScale, trow].Value.ToString());
                                // The altitude mode here comes from the row's own cell in column
                                // LineHightMode, unlike the other two modes, which use
                                // LineModecomboBox1.Text.
                                kmldata = conplacemarkname + creatpointname(trow) + condescriptiontxt + rowdescription + "</description><styleUrl>#linestyle" + trow.ToString() + conattiduemode + dataGridView1[LineHightMode, trow].Value.ToString() + linemodend + dataGridView1[LonLatColumn, trow].Value.ToString() + lineplaceend;
                                linecolcet += kmldata;
                            }

                        }
                    }
                }
                    if (isSameRow)
                    {
                        // Each row is one self-contained segment from its start longitude/latitude
                        // columns to its end longitude/latitude columns.
                        for (int trow = LonLatStartRow - 1; trow < dataGridView1.RowCount; trow++)
                        {


                            if (dataGridView1[LongitudeColumn, trow].Value != null)
                            {
                                if (dataGridView1[LongitudeColumn, trow].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, trow].Value.ToString().Trim() != "")
                                {
                                    kmldata = conplacemarkname + creatpointname(trow) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, trow].Value.ToString() + "," + dataGridView1[LatitudeColumn, trow].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, trow].Value.ToString() + "," + dataGridView1[endLatitudeColumn, trow].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                                    linecolcet += kmldata;
                                }

                            }
                        }
                    }
                    // This is an assignment, not an append, so any per-row styles built in the
                    // isinsamexls loop are replaced whenever either shared-style mode is on.
                    if (isSameColumn || isSameRow)
                    {
                        // The shared style's colors come from the BackColor of the two color
                        // buttons, converted by ToHexColor, and its widths come from the two
                        // numeric boxes.
                        linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString());
                    }
                    if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        string kmlFileName = saveFileDialog1.FileName;
                        // The comparison is case-sensitive, so "route.KML" becomes
                        // "route.KML.kml".
                        if (Path.GetExtension(kmlFileName) != ".kml")
                        {
                            kmlFileName += ".kml";
                        }
                        // The document name is the chosen file name without its extension, and the
                        // styles are written before the placemarks that reference them. UTF-8 is
                        // used so that Chinese text in names and descriptions survives.
                        File.WriteAllText(kmlFileName, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>", Encoding.UTF8);
                    }
                    button4.Enabled = true;
            }
        }
        #endregion
        /// <summary>
        /// When cantuse is set, the handler shows the restriction message and unchecks the option
        /// straight away, so this coordinate style can't stay selected.
        /// </summary>
        private void rB_dmsStyle_CheckedChanged(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                rB_dmsStyle.Checked = false;
            }
        }
       

        /// <summary>
        /// On closing, kills every process named EXCEL that has no main window handle, which leaves
        /// running Excel windows that the user can see open.
        /// </summary>
        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            Process[] excelProc = Process.GetProcessesByName("EXCEL");
            foreach (Process pe in excelProc)
            {
                if (pe.MainWindowHandle == IntPtr.Zero)
                    pe.Kill();
            }
        }

        /// <summary>
        /// The same registration gate as rB_dmsStyle_CheckedChanged, applied to this radio button.
        /// </summary>
        private void rb_dfmne_CheckedChanged(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                rb_dfmne.Checked = false;
            }
        }

        /// <summary>
        /// The same registration gate, applied to the third coordinate style option.
        /// </summary>
        private void rbDMSLikeDStyle_CheckedChanged(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                rbDMSLikeDStyle.Checked = false;
            }
       
        }

        /// <summary>
        /// Keeps each level's Maximum two increments below the value of the level above it. With
        /// Level4 at 100 and an increment of 5, Level3 can go no higher than 90.
        /// </summary>
        private void Level3numericUpDown8_ValueChanged(object sender, EventArgs e)
        {
            Level3numericUpDown8.Maximum = Level4numericUpDown6.Value - 2 * Level3numericUpDown8.Increment;
        }

        /// <summary>
        /// Level2's ceiling comes from Level3's value and Level3's increment, and it is recomputed
        /// only when Level2's visibility changes.
        /// </summary>
        private void Level2numericUpDown10_VisibleChanged(object sender, EventArgs e)
        {
            Level2numericUpDown10.Maximum = Level3numericUpDown8.Value - 2 * Level3numericUpDown8.Increment;
        }

        /// <summary>
        /// Level1 is capped at two of Level2's increments below Level2's current value.
        /// </summary>
        private void Level1numericUpDown9_ValueChanged(object sender, EventArgs e)
        {
            Level1numericUpDown9.Maximum = Level2numericUpDown10.Value - 2 * Level2numericUpDown10.Increment;
        }
        private void button20_Click_1(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button20.BackColor = colorDialog1.Color;
            }
        }

        private void button21_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button21.BackColor = colorDialog1.Color;
            }
        }

        private void button22_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button22.BackColor = colorDialog1.Color;
            }
        }

        private void button23_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button23.BackColor = colorDialog1.Color;
            }
        }

        private void button24_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button24.BackColor = colorDialog1.Color;
            }
        }



        private void button25_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button25.BackColor = colorDialog1.Color;
            }
        }

        private void button26_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button26.BackColor = colorDialog1.Color;
            }
        }

        private void button27_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button27.BackColor = colorDialog1.Color;
            }
        }
        /// <summary>
        /// Same pattern: the outer line color lives in this button's BackColor.
        /// </summary>
        private void outerlinecolorbutton21_Click(object sender, EventArgs e)
        {
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                outerlinecolorbutton21.BackColor = colorDialog1.Color;
            }
        }


        #region access操作

        //获取例出库的所有表名
        public string[] GetShemaTableName(string database_path, String database_password)
        {



            try
            {

                // The password falls back to an empty string when null. The ACE OLE DB provider
                // must be installed for Open to succeed.
                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + database_path + ";Jet OLEDB:Database Password=" + (database_password ?? "");
                conn.Open();
                //获取指定的表名
                DataTable table = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                int size = table.Rows.Count;
                string[] ss1 = new string[size];
                int k = table.Columns.IndexOf("TABLE_NAME");
                
                for (int i = 0; i < size; i++)
                {

                    DataRow tt = table.Rows[i];
                    ss1[i] = tt.ItemArray.GetValue(k).ToString();
                }



                // The finally block still runs after this return, so the connection is closed and
                // disposed before the caller gets the array.
                return ss1;


            }
            catch (OleDbException ex)
            {
                // OleDb errors are reported to the user and turned into a null result, so callers
                // binding this array to a DataSource receive null. Other exception types
                // propagate.
                MessageBox.Show("指定的限制集未选定效:/n" + ex.Message);
                return null;
            }
            finally
            {
                conn.Close();
                conn.Dispose();

            }
        }
        //获取指定库中指定表的列名
        public string[] GetTableColumn(string database_path, String varTableName, String database_password)
        {


            DataTable dt = new DataTable();
            try
            {

                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + database_path + ";Jet OLEDB:Database Password=" + (database_password ?? "");
                conn.Open();
                // OleDbSchemaGuid.Columns就可以说明是列
                dt = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Columns, new object[] { null, null, varTableName, null });

                int size = dt.Rows.Count;
                string[] ss1 = new string[size];
                int tableNameIndex = dt.Columns.IndexOf("COLUMN_NAME");
                int ordinalPositionIndex = dt.Columns.IndexOf("ORDINAL_POSITION");
                for (int i = 0; i < size; i++)
                {

                    DataRow tt = dt.Rows[i];
                    // Schema rows are not guaranteed to come back in column order, so each name is
                    // placed by ORDINAL_POSITION, which is 1-based. A column at position 3 lands
                    // in slot 2, which keeps the array in the table's real column order.
                    int index = Convert.ToInt32(tt[ordinalPositionIndex]) - 1;

                    ss1[index] = tt.ItemArray.GetValue(tableNameIndex).ToString();
                }



                return ss1;


            }
            catch (Exception ex)
            {

                // The exception is rethrown to the caller; the finally block closes conn but,
                // unlike GetShemaTableName, does not dispose it.
                throw ex;

            }
            finally
            {
                conn.Close();

            }
        }

        //获取指定库中指定表的列名
        public DataTable GetTableColumndt(string database_path, String varTableName, String database_password)
        {


            // Returns the raw column schema table, including COLUMN_NAME, ORDINAL_POSITION and
            // type information, in whatever order the provider returns it.
            DataTable dt = new DataTable();
            try
            {

                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + database_path + ";Jet OLEDB:Database Password=" + (database_password ?? "");
                conn.Open();
                // OleDbSchemaGuid.Columns就可以说明是列
                dt = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Columns, new object[] { null, null, varTableName, null });




                return dt;


            }
            catch (Exception ex)
            {

                throw ex;

            }
            finally
            {
                conn.Close();

            }
        }



 
    
        /// <summary>
        /// Picks the Access file that the join feature uses. Cancelling falls back to point.mdb in
        /// the application folder and still loads its table names.
        /// </summary>
        private void button28_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "access文件|*.mdb";
            openFileDialog1.InitialDirectory = Application.StartupPath;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // datapath is a form field that the later Access handlers read, so it has to be
                // set here or in button30_Click before they run.
                datapath = openFileDialog1.FileName;
                ACCESS连接类.ConnDbForAcccess hh = new ACCESS连接类.ConnDbForAcccess(datapath);
                comboBox1database.DataSource = GetShemaTableName(datapath, "");
            }
            else
            {
                datapath = Path.Combine(Application.StartupPath, "point.mdb");
                ACCESS连接类.ConnDbForAcccess hh = new ACCESS连接类.ConnDbForAcccess(datapath);
                comboBox1database.DataSource = GetShemaTableName(datapath, "");
                MessageBox.Show("未选定法选择数据库，使用默认数据库，选择数据库功能为专业版本功能");
            }


        }

        /// <summary>
        /// Copies a grid into an all-string DataTable whose row 0 holds the grid's column names and
        /// whose following rows hold the cell values. A grid with 3 columns and 5 rows gives a
        /// table with 3 columns and 6 rows.
        /// </summary>
        public DataTable GetDgvToTable(DataGridView dgv)
        {
            DataTable dt = new DataTable();

            // 列强制转换 
            for (int count = 0; count < dgv.Columns.Count; count++)
            {
                DataColumn dc = new DataColumn(dgv.Columns[count].Name.ToString());
                dt.Columns.Add(dc);
                //这里将列名添加到了行里面，你可以根据自己的需求从DataTable中移除，或者在绑定Excel列的时候减去这一行

                if (count == 0) dt.Rows.Add(dt.NewRow());
                dt.Rows[0][count] = dgv.Columns[count].Name.ToString();
            }
            // 循环行 
            for (int count = 0; count < dgv.Rows.Count; count++)
            {
                DataRow dr = dt.NewRow();
                for (int countsub = 0; countsub < dgv.Columns.Count; countsub++)
                {
                    // Convert.ToString turns null cell values into empty strings, so later string
                    // comparisons don't hit null.
                    dr[countsub] = Convert.ToString(dgv.Rows[count].Cells[countsub].Value);
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// Each control gets its own array from a separate call; binding both controls to one array
        /// would tie their selections together through the form's shared binding context.
        /// </summary>
        private void comboBox1database_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkedListBox1database.DataSource = GetTableColumn(datapath, comboBox1database.SelectedItem.ToString(), "");
            comboBox1name.DataSource = GetTableColumn(datapath, comboBox1database.SelectedItem.ToString(), "");
        }




        #endregion

        /// <summary>
        /// Joins the selected Access table onto the grid: for each grid row whose key cell matches
        /// a database row, one combined row is written to dt1 with the database columns first and
        /// the grid columns after them.
        /// </summary>
        private void button29_Click(object sender, EventArgs e)
        {


            // datashema holds the database column names in table order, so datashema[i] names the
            // same column as dtdatabase.Columns[i].
            datashema = GetTableColumn(datapath, comboBox1database.Text, "");
            // Row 0 of dtexcel holds the grid headers, which is why the header names are read from
            // Rows[0] below and the join loop starts at row 1.
            dtexcel = GetDgvToTable(dataGridView1);

            //把使用者选择的字段取出
            ACCESS连接类.ConnDbForAcccess hh = new ACCESS连接类.ConnDbForAcccess(datapath);

            // The table name is put inside brackets, and any "]" in it is doubled so that it stays
            // part of the identifier.
            dtdatabase = hh.SelectToDataTable("select * from [" + comboBox1database.Text.Trim().Replace("]", "]]") + "]");

            for (int i = 0; i < dtdatabase.Columns.Count; i++)
            {
                // The position index is appended to each column name so that names stay unique
                // even when a database column and a grid column share a name. With 4 database
                // columns, the grid's first header "name" becomes "name4".
                DataColumn col = new DataColumn(datashema[i] + i.ToString(), System.Type.GetType("System.String"));
                //给新表添加一列   

                dt1.Columns.Add(col);
            }





            // Grid columns follow the database columns in dt1; every grid column except the last
            // is copied.
            for (int i = 0; i < dtexcel.Columns.Count - 1; i++)
            {
                DataColumn col = new DataColumn(dtexcel.Rows[0][i].ToString() + (dtdatabase.Columns.Count + i).ToString(), System.Type.GetType("System.String"));
                dt1.Columns.Add(col);
            }


            drnew = dt1.NewRow();



            for (int i = 0; dtdatabase.Rows.Count > 0 && i < dtdatabase.Columns.Count - 1; i++)
            {
                drnew[datashema[i].ToString() + i.ToString()] = dtdatabase.Rows[0][i].ToString();

            }
            for (int i = 0; i < dtexcel.Columns.Count - 1; i++)
            {
                drnew[dtexcel.Rows[0][i].ToString() + (dtdatabase.Columns.Count + i).ToString()] = dtexcel.Rows[0][i].ToString();

            }
            for (int i = 1; i < dtexcel.Rows.Count - 1; i++)
            {
                // The key is read from the grid column selected in comboBox1 and matched against
                // the database column named in comboBox1name.
                tempname = dtexcel.Rows[i][comboBox1.SelectedIndex].ToString();
                // Single quotes are doubled so the key can sit inside a DataTable.Select string
                // literal. Empty keys and keys with no match are skipped, so unmatched grid rows
                // are left out of the result.
                if (tempname.Trim() != "" && dtdatabase.Select(comboBox1name.Text + "='" + tempname.Replace("'", "''") + "'").Length > 0)
                {

                    // Only the first matching database row is used when several share the key.
                    dr = dtdatabase.Select(comboBox1name.Text + "='" + tempname.Replace("'", "''") + "'")[0];
                    drnew = dt1.NewRow();
                    for (int j = 0; j < dtdatabase.Columns.Count; j++)
                    {
                        drnew[j] = dr[j];
                    }
                    for (int j = 0; j < dtexcel.Columns.Count - 1; j++)
                    {
                        // Grid values are placed by position after the database columns, matching
                        // the column layout built above.
                        drnew[dtdatabase.Columns.Count + j] = dtexcel.Rows[i][j];
                    }
                    dt1.Rows.Add(drnew);
                }


            }


            dataGridView1.DataSource = dt1;



            // The grid's columns have changed, so the column pickers are rebuilt from the new
            // layout.
            initializeSettingFromDataGridView(dataGridView1);

        }

        private void tabPage21_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Same file selection as button28_Click, but it fills the table list used by the SQL query
        /// page.
        /// </summary>
        private void button30_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "access文件|*.mdb";
            openFileDialog1.InitialDirectory = Application.StartupPath;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                datapath = openFileDialog1.FileName;
                ACCESS连接类.ConnDbForAcccess hh = new ACCESS连接类.ConnDbForAcccess(datapath);
                comboBox3.DataSource = GetShemaTableName(datapath, "");
            }
            else
            {
                datapath = Path.Combine(Application.StartupPath, "point.mdb");
                ACCESS连接类.ConnDbForAcccess hh = new ACCESS连接类.ConnDbForAcccess(datapath);
                comboBox3.DataSource = GetShemaTableName(datapath, "");
                MessageBox.Show("未选定法选择数据库，使用默认数据库，选择数据库功能为专业版本功能");
            }
        }

        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkedListBox1.DataSource = GetTableColumn(datapath, comboBox3.SelectedItem.ToString(), "");
        }

        /// <summary>
        /// Runs the text in textBox3SQL against the current datapath and shows the result in the
        /// grid. Any failure, such as bad SQL or a missing file, is shown as the full exception
        /// text instead of being thrown.
        /// </summary>
        private void button31_Click(object sender, EventArgs e)
        {
            ACCESS连接类.ConnDbForAcccess hh = new ACCESS连接类.ConnDbForAcccess(datapath);

            try
            {
                dataGridView1.DataSource = hh.SelectToDataTable(textBox3SQL.Text);
                initializeSettingFromDataGridView(dataGridView1);
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Checks every item in checkedListBoxTable.
        /// </summary>
        private void button33_Click(object sender, EventArgs e)
        {
            //说明栏内容列全选

            for (int i = 0; i < checkedListBoxTable.Items.Count; i++)
            {
                checkedListBoxTable.SetItemChecked(i, true);
            }
        }

        /// <summary>
        /// Flips the checked state of every item in checkedListBoxTable.
        /// </summary>
        private void button32_Click(object sender, EventArgs e)
        {
            //说明栏内容列反选
            for (int i = 0; i < checkedListBoxTable.Items.Count; i++)
            {
                if (checkedListBoxTable.GetItemChecked(i))
                {
                    checkedListBoxTable.SetItemChecked(i, false);//不选中
                 
                }
                else
                {
                    checkedListBoxTable.SetItemChecked(i, true);
                }
            }
        }

        /// <summary>
        /// Rewrites the longitude and latitude cells of the grid in place, using
        /// ConvertDistanceToLogLat. The grid's original coordinates are overwritten and are not
        /// kept anywhere.
        /// </summary>
        private void button34_Click(object sender, EventArgs e)
        {
            //模式头默认值配置
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
            }
            else
            {
                CreatModelButton.Enabled = false;
                TablehasLonStart = Convert.ToInt32(textBox1.Text);
                LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;//这里减1是为了让使用者输入从1开始
                LongitudeColumn = LongitudeColumncomboBox1.SelectedIndex;//从0开始
                LatitudeColumn = LatitudeColumncomboBox1.SelectedIndex;//从0开始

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
                modelHeadingIndex = modelHeadingcomboBox2.SelectedIndex;

                pointnamearray.Clear();
                pointdescriptionarray.Clear();
                pointpicturearray.Clear();
                // These shared buffers, along with modelist, are emptied so that no output from an
                // earlier run carries over.
                description = "";
                yyfg = "";
                kmldata = "";
                IconSyle = "";
                plackname = "";
                modelist.Clear();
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




                // Only rows with a non-empty longitude cell are converted; the latitude cell is
                // read without its own check.
                for (int trow = LonLatStartRow - 1; trow < dataGridView1.RowCount; trow++)   //默认所有数据是同行列
                {


                    if (dataGridView1[LongitudeColumn, trow].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, trow].Value.ToString().Trim() != "")
                        {
                            

                            oldLon = dataGridView1[LongitudeColumn, trow].Value.ToString();
                            oldLat = dataGridView1[LatitudeColumn, trow].Value.ToString();
                            //替换经纬度
                            newLonLat = ConvertDistanceToLogLat(0.00824f, oldLon,oldLat , 84.15, rB_dmsStyle.Checked);
                            dataGridView1[LongitudeColumn, trow].Value = newLonLat.Split(',')[0];
                            dataGridView1[LatitudeColumn, trow].Value = newLonLat.Split(',')[1];

                        }
                       

                    }

                }
                CreatModelButton.Enabled = true;

            }

        }

        /// <summary>
        /// Passes the three line buttons' BackColor values and the text of textBox3 to
        /// createThreedLine.
        /// </summary>
        private void button35_Click(object sender, EventArgs e)
        {
            createThreedLine(firstline.BackColor, secondline.BackColor, thirdline.BackColor, textBox3.Text);
        }
    }
}
