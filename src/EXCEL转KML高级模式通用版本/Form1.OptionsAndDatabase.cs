/*
 * Handles the options and database actions of the main form. It builds a line-only KML file from
 * grid rows, undoes registered-only options for unregistered users, and picks colours and level
 * bounds. It also reads Access .mdb tables over OLE DB to fill combo boxes, run a query, or merge
 * database rows into the grid. The KML export and model handlers first copy combo-box selections
 * into form fields, then rebuild the checked column lists, then walk dataGridView1 from the
 * configured start row. The three schema methods share the conn field, set its connection string
 * before each open and close it in finally. On close, the form kills EXCEL processes that have no
 * main window.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.IO;
using Permission.Reg;
using System.Data.OleDb;
using System.Diagnostics;
using 读取EXCEL;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Builds one KML LineString placemark per segment, in one of three layouts chosen by the
        /// isSameColumn, isinsamexls and isSameRow flags. It collects styles in linestyletxt and
        /// placemarks in linecolcet, then writes both into a single .kml file.
        /// </summary>
        private void button20_Click(object sender, EventArgs e)
        {
            // Unregistered users leave here before any field is changed or the export button is
            // disabled.
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");

                return;
            }
            // button4 stays disabled while the file is built and is re-enabled after the save
            // dialog closes.
            button4.Enabled = false;

            // Convert.ToInt32 throws FormatException if the text box does not hold an integer.
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            // textBox6 holds a row number counted from 1, stored minus one, and the loops below
            // subtract one more: entering 3 gives LonLatStartRow 2 and a first grid row index of
            // 1.
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            // A combo box's SelectedIndex is used directly as a grid column index, so item order
            // must match grid column order; -1 means nothing is selected.
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;

            // End-point columns are read only by the isSameRow branch.
            endLongitudeColumn = this.LongitudeColumncomboBox2.SelectedIndex;
            endLatitudeColumn = this.LatitudeColumncomboBox2.SelectedIndex;

            //描述图标的默认颜色，默认值
            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            //图标的默认比例，默认值
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            //图标的默认样式，以数字为值
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
            //图标的高亮颜色，默认值
            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            //图标的高亮图片显示比例，以数字为值
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            //图标高亮样式，以数字为值
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
            //图标的默认标签比例样式，以数字为值
            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            //正常标签颜色
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            //高亮标签比值
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            //高亮时的样式
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;


            //描述线的正常颜色，默认值
            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            //描述线的正常比例样式，以数字为值
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            //描述线的高亮颜色，默认值
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            //描述线的高亮比例样式，以数字为值
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;
            //描述线的高度
            LineHight = this.comboBoxLineHight.SelectedIndex;
            // Both indexes name grid columns that the isinsamexls branch reads on every row: the
            // coordinate text and the altitude mode.
            LonLatColumn = this.comboBox1LonLatarray.SelectedIndex;
            LineHightMode = this.comboBox1LineMode.SelectedIndex;

            // The lists are cleared so that column indexes from an earlier export do not pile up.
            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();

            // Reset the text accumulators so that a second export starts from an empty document
            // body.
            kmldata = "";
            linecolcet = "";
            linestyletxt = "";
            sameicon = true;

            #region 读出名称、描述、图片点列
            // Each checked item's position is stored as a string and later turned back into a grid
            // column index with Convert.ToInt32; item i therefore stands for grid column i.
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
            #endregion

            // In the isSameColumn and isSameRow branches this one description, holding the
            // advertisement when unregistered, is shared by every placemark.
            string description = "";
            if (!isreg)
            {
                description += advertisement;
            }
            #region 在同一行内的KML内容
            // Consecutive rows are joined, so rows holding points A, B and C give the segments A到B
            // and B到C. The bound RowCount - 2 keeps i + 1 below the last grid row.
            if (isSameColumn)
            {
                for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount - 2; i++)
                {
                    // Row i is only tested for null here; a segment is written when row i + 1 has
                    // both longitude and latitude non-blank.
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        if (dataGridView1[LongitudeColumn, i + 1].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i + 1].Value.ToString().Trim() != "")
                        {
                            // Both ends are written as lon,lat,height, with the same height from
                            // LineHightNumbericUpdown and the altitude mode from
                            // LineModecomboBox1. Every segment points to the shared #lineshare
                            // style that is defined after the loops.
                            kmldata = conplacemarkname + creatpointname(i) + "到" + creatpointname(i + 1) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[LongitudeColumn, i + 1].Value.ToString() + "," + dataGridView1[LatitudeColumn, i + 1].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }
                }
            }
            #endregion

            #region 同属一列点列
            // Here each row already holds a whole coordinate string in LonLatColumn, and each row
            // gets its own style built from that row's cells.
            if (isinsamexls)
            {
                for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LonLatColumn, i].Value != null)
                    {
                        if (dataGridView1[LonLatColumn, i].Value.ToString().Trim() != "")
                        {
                            // The description is rebuilt for every row, so one row's fields do not
                            // carry into the next.
                            description = isreg ? "" : advertisement;
                            for (int k = 0; k < pointdescriptionarray.Count; k++)
                            {
                                // Each checked description column adds header:value inside an hr
                                // tag; for example, header 名称 with cell value A adds
                                // <hr>名称:A</hr>.
                                description += "<hr>" + dataGridView1.Columns[Convert.ToInt32(pointdescriptionarray[k])].HeaderCell.Value.ToString() + ":" + dataGridView1[Convert.ToInt32(pointdescriptionarray[k]), i].Value.ToString() + "</hr>";
                            }


                            // The style id is "linestyle" plus the row index, matching the
                            // styleUrl written just below, so each row's id is unique. The four
                            // column indexes pick the cells in this row whose text supplies the
                            // colours and widths.
                            linestyletxt += cr.creatlinearraystyle("linestyle" + i.ToString(), dataGridView1[NormalLineColor, i].Value.ToString(), dataGridView1[NormalLineScale, i].Value.ToString(), dataGridView1[HighlightLineColor, i].Value.ToString(), dataGridView1[HighlightLineScale, i].Value.ToString());

                           

                            // The altitude mode text comes from this row's LineHightMode column,
                            // and the coordinate text is copied from the LonLatColumn cell as it
                            // stands.
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#linestyle" + i.ToString() + conattiduemode + dataGridView1[LineHightMode, i].Value.ToString() + linemodend + dataGridView1[LonLatColumn, i].Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }
                }
            }
            #endregion

            #region 在同一行内的KML内容
            // Each row describes one segment, from the start longitude and latitude columns to the
            // end columns of the same row.
            if (isSameRow)
            {
                for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
                {
                    if (dataGridView1[LongitudeColumn, i].Value != null)
                    {
                        // Only the start columns are checked for blanks; the end columns are read
                        // as they are.
                        if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "" && dataGridView1[LatitudeColumn, i].Value.ToString().Trim() != "")
                        {
                            kmldata = conplacemarkname + creatpointname(i) + condescriptiontxt + description + "</description><styleUrl>#lineshare</styleUrl><LineString><tessellate>1</tessellate><altitudeMode>" + LineModecomboBox1.Text + linemodend + dataGridView1[LongitudeColumn, i].Value.ToString() + "," + dataGridView1[LatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + " " + dataGridView1[endLongitudeColumn, i].Value.ToString() + "," + dataGridView1[endLatitudeColumn, i].Value.ToString() + "," + LineHightNumbericUpdown.Value.ToString() + lineplaceend;
                            linecolcet += kmldata;
                        }
                    }
                }
            }
            #endregion
            // This assignment replaces linestyletxt, so when isinsamexls is also set the per-row
            // styles built above are dropped and only the shared lineshare style, taken from the
            // colour buttons and width spinners, is written.
            if (isSameColumn || isSameRow)
            { linestyletxt = cr.creatlinearraystyle("lineshare", ToHexColor(NormalLineColorButton8.BackColor).ToString(), NormalLineScalnumericUpDown6.Value.ToString(), ToHexColor(HighLightLineColorbutton9.BackColor), HighlighLineScalnumericUpDown8.Value.ToString()); }
            // If the dialog is cancelled, the built text is discarded and no file is written.
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string patttt = saveFileDialog1.FileName;
                // The comparison is case-sensitive, so "route.KML" is saved as "route.KML.kml".
                if (Path.GetExtension(patttt) != ".kml")
                {
                    patttt += ".kml";
                }
                // The document name comes from the dialog's file name without extension, styles
                // come before placemarks, and WriteAllText overwrites any existing file.
                File.WriteAllText(patttt, kmlstartconname + Path.GetFileNameWithoutExtension(saveFileDialog1.FileName) + "</name>" + linestyletxt + linecolcet + "</Document></kml>");
            }
            button4.Enabled = true;
        }

        /// <summary>
        /// For unregistered users the tick is undone as soon as it is made.
        /// </summary>
        private void checkBox5DMS_CheckedChanged(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                checkBox5DMS.Checked = false;
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Every process named EXCEL that has no main window handle is killed; instances
            // showing a window are left running.
            Process[] processes = Process.GetProcessesByName("EXCEL");
            foreach (Process p in processes)
            {
                if (p.MainWindowHandle == IntPtr.Zero)
                {
                    p.Kill();
                }
            }
        }

        private void PTKcheckBox5_CheckedChanged(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                PTKcheckBox5.Checked = false;
            }
        }

        /// <summary>
        /// When allowed, each change of RTK flips PTK, so ticking RTK while PTK is ticked unticks
        /// PTK, and unticking RTK flips PTK again.
        /// </summary>
        private void RTKcheckBox5_CheckedChanged(object sender, EventArgs e)
        {
            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");
                RTKcheckBox5.Checked = false;
            }
            else
            {
                PTKcheckBox5.Checked = !PTKcheckBox5.Checked;
            }
        }

        private void Level3numericUpDown8_ValueChanged(object sender, EventArgs e)
        {
            // Keeps Level3's maximum two increments below Level4's value; with Level4 at 10 and an
            // increment of 0.5 the maximum is 9. If the new maximum is below Level3's current
            // value, NumericUpDown lowers that value to the maximum.
            Level3numericUpDown8.Maximum = Level4numericUpDown6.Value - (2 * Level3numericUpDown8.Increment);
        }

        private void Level2numericUpDown10_VisibleChanged(object sender, EventArgs e)
        {
            // Runs when Level2's visibility changes rather than when a value changes, and it uses
            // Level3's increment to set Level2's maximum below Level3's value.
            Level2numericUpDown10.Maximum = Level3numericUpDown8.Value - (2 * Level3numericUpDown8.Increment);
        }

        private void Level1numericUpDown9_ValueChanged(object sender, EventArgs e)
        {
            // Sets Level1's value, not its maximum, to two Level2 increments below Level2's value,
            // so any edit to Level1 is replaced. Writing the same value again raises no further
            // event, and a result outside Level1's range throws ArgumentOutOfRangeException.
            Level1numericUpDown9.Value = Level2numericUpDown10.Value - (2 * Level2numericUpDown10.Increment);
        }

        private void button20_Click_1(object sender, EventArgs e)
        {
            // The chosen colour is kept only as the button's BackColor; cancelling keeps the
            // previous colour.
            if (colorDialog1.ShowDialog() == DialogResult.OK)
            {
                button20.BackColor = colorDialog1.Color;
            }
        }

        private void button21_Click(object sender, EventArgs e)
        {
            // colorDialog1 is shared by these buttons, so it opens on the last colour picked with
            // any of them.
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
        /// 获得Access数据库中表名
        /// </summary>
        public string[] GetShemaTableName(string database_path, string database_password)
        {
            // On success the connection is closed and disposed in finally before the result
            // reaches the caller.
            try
            {
                //连接数据源

                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + database_path + ";Jet OLEDB:Database Password=" + database_password ?? "";
                conn.Open();
                // The restriction array filters on TABLE_TYPE "TABLE", so system tables and views
                // are left out.
                DataTable dt = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
                int count = dt.Rows.Count;
                string[] st2 = new string[count];
                // The TABLE_NAME column is located by name instead of by an assumed position in
                // the schema table.
                int c = dt.Columns.IndexOf("TABLE_NAME");
                for (int i = 0; i < count; i++)
                {
                    DataRow dr3 = dt.Rows[i];
                    st2[i] = dr3.ItemArray.GetValue(c).ToString();
                }
                return st2;
            }
            catch (OleDbException ex2)
            {
                // Only OleDbException is caught: it shows the message and returns null, so a
                // control bound to the result gets a null DataSource. Other exceptions pass to the
                // caller.
                MessageBox.Show("指定的限制集无效:/n" + ex2.Message);

                return null;
            }
            finally
            {
                // Unlike the two column methods, which only close conn, this method also disposes
                // it.
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// 获得表里面的列名
        /// </summary>
        public string[] GetTableColumn(string database_path, string varTableName, string database_password)
        {
            // Returns the column names of varTableName ordered by their position in the table.
            DataTable tbSchema = new DataTable();

            try
            {
                //连接数据源
                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + database_path + ";Jet OLEDB:Database Password=" + database_password ?? "";
                conn.Open();
                // The third restriction entry filters the schema rows to the named table.
                tbSchema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, varTableName, null });
                int count = tbSchema.Rows.Count;
                string[] st1 = new string[count];
                int c = tbSchema.Columns.IndexOf("COLUMN_NAME");
                int d = tbSchema.Columns.IndexOf("ORDINAL_POSITION");
                for (int i = 0; i < count; i++)
                {
                    DataRow dr = tbSchema.Rows[i];
                    // ORDINAL_POSITION counts from 1, so a column at ordinal 3 goes into st1[2];
                    // the array follows the table's column order whatever order the schema rows
                    // come in.
                    int k = Convert.ToInt32(dr[d]) - 1;
                    st1[k] = dr.ItemArray.GetValue(c).ToString();
                }
                return st1;
            }
            catch (Exception ex)
            {
                // Errors reach the caller after finally has closed the connection.
                throw ex;
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// 获得表里面的列名
        /// </summary>
        public DataTable GetTableColumndt(string database_path, string varTableName, string database_password)
        {
            // Returns the raw column schema rows for the table, one per column, in the order the
            // provider gives them.
            DataTable tbSchema = new DataTable();

            try
            {
                //连接数据源
                conn.ConnectionString = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + database_path + ";Jet OLEDB:Database Password=" + database_password ?? "";
                conn.Open();
                tbSchema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, new object[] { null, null, varTableName, null });
                return tbSchema;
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

        private void button28_Click(object sender, EventArgs e)
        {
            // Only .mdb files are offered.
            openFileDialog1.Filter = "access文件|*.mdb";
            openFileDialog1.InitialDirectory = Application.StartupPath;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                datapath = openFileDialog1.FileName;
                ACCESS连接类.ConnDbForAcccess acc = new ACCESS连接类.ConnDbForAcccess(datapath);
                // An empty password string is passed. Binding a non-empty array selects its first
                // table, which raises comboBox1database_SelectedIndexChanged to load that table's
                // columns.
                this.comboBox1database.DataSource = GetShemaTableName(datapath, "");
            }
            else
            {
                // When the dialog is cancelled, point.mdb in the startup folder is used and its
                // tables are still listed before the message is shown.
                datapath = Application.StartupPath + "\\point.mdb";
                ACCESS连接类.ConnDbForAcccess acc = new ACCESS连接类.ConnDbForAcccess(datapath);
                this.comboBox1database.DataSource = GetShemaTableName(datapath, "");
                MessageBox.Show("无法选择数据库，使用默认数据库，选择数据库功能为专业版本功能");
            }


        }

        /// <summary>
        /// Copies a grid into an all-string DataTable whose columns are named after the grid column
        /// Names. Row 0 repeats those names as a header row and is followed by one row per grid
        /// row. For example, columns 经度 and 纬度 with two grid rows give three table rows.
        /// </summary>
        public DataTable GetDgvToTable(DataGridView dgv)
        {
            DataTable table = new DataTable();
            for (int i = 0; i < dgv.Columns.Count; i++)
            {
                DataColumn column = new DataColumn(dgv.Columns[i].Name.ToString());
                table.Columns.Add(column);
                // The header row is created once, when the first column is added, so that cells in
                // row 0 can be set as each column is added.
                if (i == 0) table.Rows.Add(table.NewRow());
                table.Rows[0][i] = dgv.Columns[i].Name.ToString();
            }
            for (int j = 0; j < dgv.Rows.Count; j++)
            {
                DataRow dr = table.NewRow();
                for (int k = 0; k < dgv.Columns.Count; k++)
                {
                    // Convert.ToString turns a null cell into an empty string, so every cell holds
                    // text.
                    dr[k] = Convert.ToString(dgv.Rows[j].Cells[k].Value);
                }
                table.Rows.Add(dr);
            }

            return table;
        }
        private void comboBox1database_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The schema is read twice, giving each control its own array of column names.
            checkedListBox1database.DataSource = GetTableColumn(datapath, comboBox1database.SelectedItem.ToString(), "");
            comboBox1name.DataSource = GetTableColumn(datapath, comboBox1database.SelectedItem.ToString(), "");
        }

        private void button29_Click(object sender, EventArgs e)
        {
            // The code expects datashema, in ordinal order, to line up by position with the
            // columns that "select *" returns below.
            datashema = GetTableColumn(datapath, comboBox1database.Text, "");
            //在数据库中指定列名
            dtexcel = GetDgvToTable(this.dataGridView1);
            ACCESS连接类.ConnDbForAcccess acc = new ACCESS连接类.ConnDbForAcccess(datapath);
            dtdatabase = acc.SelectToDataTable("select * from [" + comboBox1database.Text.Trim() + "]");
            //在数据库中指定列名
            for (int i = 0; i < dtdatabase.Columns.Count; i++)
            {
                // Each database column becomes a string column named with its name plus its
                // position, for example 站名0. The suffix keeps names distinct when the database and
                // the grid share a header.
                DataColumn column4 = new DataColumn(datashema[i] + i.ToString(), System.Type.GetType("System.String"));
                dt1.Columns.Add(column4);
            }
            
            // Count - 1 leaves out the last grid column, and the suffixes continue after the
            // database columns: with three database columns, grid column 0 named X becomes X3.
            for (int i = 0; i < dtexcel.Columns.Count - 1; i++)
            {
                DataColumn column4 = new DataColumn(dtexcel.Rows[0][i].ToString() + (dtdatabase.Columns.Count + i).ToString(), System.Type.GetType("System.String"));
                dt1.Columns.Add(column4);
            }
            //添加头一行
            drnew = dt1.NewRow();
            // Fills drnew with the database's first data row and the grid's header names; the loop
            // below assigns a new drnew for each matched row.
            for (int i = 0; i < dtdatabase.Columns.Count; i++)
            {
                drnew[datashema[i].ToString() + i.ToString()] = dtdatabase.Rows[0][i].ToString();
            }
            for (int i = 0; i < dtexcel.Columns.Count - 1; i++)
            {
                drnew[dtexcel.Rows[0][i].ToString() + (dtdatabase.Columns.Count + i).ToString()] = dtexcel.Rows[0][i].ToString();
            }

            // Starts at 1 to skip the header row in dtexcel and stops before its last row.
            for (int i = 1; i < dtexcel.Rows.Count - 1; i++)
            {
                // The lookup key comes from the grid column picked in comboBox1, which has the
                // same position in dtexcel.
                tempname = dtexcel.Rows[i][this.comboBox1.SelectedIndex].ToString();
                if(tempname.Trim()!="")
                {
                // The filter column is named by comboBox1name, and single quotes in the key are
                // doubled, so a'b is matched as 'a''b'.
                DataRow[] found = dtdatabase.Select(comboBox1name.Text + "='" + tempname.Replace("'", "''") + "'");
                // Grid rows with no database match are skipped; when several rows match, only the
                // first is used.
                if (found.Length == 0) continue;
                dr = found[0];
                drnew = dt1.NewRow();
                // Database values come first and grid values follow, in the same order as dt1's
                // columns.
                for (int j = 0; j < dtdatabase.Columns.Count; j++)
                {
                    drnew[j] = dr[j];
                }
                for (int j = 0; j < dtexcel.Columns.Count - 1; j++)
                {
                    drnew[dtdatabase.Columns.Count + j] = dtexcel.Rows[i][j];
                }
                dt1.Rows.Add(drnew);
                }
            }

            // The grid is rebound to the merged table, and the settings are then rebuilt from its
            // new columns.
            dataGridView1.DataSource = dt1;
            initializeSettingFromDataGridView(dataGridView1);
        }

        private void tabPage21_Click(object sender, EventArgs e)
        {

        }

        private void button30_Click(object sender, EventArgs e)
        {
            openFileDialog1.Filter = "access文件|*.mdb";
            openFileDialog1.InitialDirectory = Application.StartupPath;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                datapath = openFileDialog1.FileName;
                ACCESS连接类.ConnDbForAcccess acc = new ACCESS连接类.ConnDbForAcccess(datapath);
                // As in button28_Click, except that the table list goes to comboBox3.
                this.comboBox3.DataSource = GetShemaTableName(datapath, "");
            }
            else
            {
                datapath = Application.StartupPath + "\\point.mdb";
                ACCESS连接类.ConnDbForAcccess acc = new ACCESS连接类.ConnDbForAcccess(datapath);
                this.comboBox3.DataSource = GetShemaTableName(datapath, "");
                MessageBox.Show("无法选择数据库，使用默认数据库，选择数据库功能为专业版本功能");
            }
        }

        private void comboBox3_SelectedIndexChanged(object sender, EventArgs e)
        {
            checkedListBox1.DataSource = GetTableColumn(datapath, comboBox3.SelectedItem.ToString(), "");
        }

        private void button31_Click(object sender, EventArgs e)
        {
            //使用对应的数据库连接类
            ACCESS连接类.ConnDbForAcccess acc = new ACCESS连接类.ConnDbForAcccess(datapath);
            try
            {
                // The SQL in textBox3SQL runs as typed. On failure the full exception text is
                // shown and the grid keeps its previous source, but the settings are still
                // rebuilt.
                this.dataGridView1.DataSource = acc.SelectToDataTable(textBox3SQL.Text);
            }
            catch (Exception ord)
            {
                MessageBox.Show(ord.ToString());
            }
            initializeSettingFromDataGridView(dataGridView1);
        }

        private void button33_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.checkedListBoxTable.Items.Count; i++)
            {
                // Ticks every table in the list.
                this.checkedListBoxTable.SetItemChecked(i, true);
            }
        }

        private void button32_Click(object sender, EventArgs e)
        {
            for (int i = 0; i < this.checkedListBoxTable.Items.Count; i++)
            {
                // Inverts the tick on every table in the list.
                if (this.checkedListBoxTable.GetItemChecked(i)) { this.checkedListBoxTable.SetItemChecked(i, false); }
                else
                { this.checkedListBoxTable.SetItemChecked(i, true); }
            }
        }

        /// <summary>
        /// Checks registration, copies the same style selections as the KML export plus the model
        /// heading, resets the accumulators and column lists, and then converts the grid's
        /// coordinates in place.
        /// </summary>
        private void button34_Click(object sender, EventArgs e)
        {

            if (cantuse)
            {
                MessageBox.Show("限止使用此功能,注册后才能使用");

                return;
            }
            CreatModelButton.Enabled = false;
            TablehasLonStart = Convert.ToInt32(textBox1.Text);
            LonLatStartRow = Convert.ToInt32(textBox6.Text) - 1;
            LongitudeColumn = this.LongitudeColumncomboBox1.SelectedIndex;
            LatitudeColumn = this.LatitudeColumncomboBox1.SelectedIndex;

            //描述图标的默认颜色，默认值
            NormalIconColor = this.NormalIconColorcomboBox7.SelectedIndex;
            //图标的默认比例，默认值
            NormalIconScal = this.NormalIconScalcomboBox6.SelectedIndex;
            //图标的默认样式，以数字为值
            NormalIconHref = this.NormalIconHrefcomboBox5.SelectedIndex;
            //图标的高亮颜色，默认值
            HighlightIconColor = this.HighlightIconColorcomboBox9.SelectedIndex;
            //图标的高亮图片显示比例，以数字为值
            HighlightIconScale = this.HighlightIconScalecomboBox8.SelectedIndex;
            //图标高亮样式，以数字为值
            HighlightIconHref = this.HighlightIconHrefcomboBox4.SelectedIndex;
            //图标的默认标签比例样式，以数字为值
            NormalLabelScal = this.NormalLabelScalcomboBox3.SelectedIndex;
            //正常标签颜色
            NormalLabelColor = this.NormalLabelColorcomboBox1.SelectedIndex;
            //高亮标签比值
            HighlightLabelScale = this.HighlightLabelScalecomboBox10.SelectedIndex;
            //高亮时的样式
            HighlightLabelColor = this.HighlightLabelColorcomboBox11.SelectedIndex;

            //描述线的正常颜色，默认值
            NormalLineColor = this.NormalLineColorcomboBox13.SelectedIndex;
            //描述线的正常比例样式，以数字为值
            NormalLineScale = this.NormalLineScalecomboBox12.SelectedIndex;
            //描述线的高亮颜色，默认值
            HighlightLineColor = this.HighlightLineColorcomboBox15.SelectedIndex;
            //描述线的高亮比例样式，以数字为值
            HighlightLineScale = this.HightlightLineScalecomboBox14.SelectedIndex;

            // This handler also reads the model heading index.
            modelHeadingIndex = this.modelHeadingcomboBox2.SelectedIndex;

            pointnamearray.Clear();
            pointdescriptionarray.Clear();
            pointpicturearray.Clear();

            description = "";
            yyfg = "";
            kmldata = "";
            IconSyle = "";
            plackname = "";
            // modelist is emptied so that models from an earlier run are not kept.
            modelist.Clear();

            #region 读出名称、描述、图片点列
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
            #endregion
            #region 转换中国坐标为WGS-84
            // The converted values overwrite the grid cells, so each click converts whatever the
            // grid holds at that moment.
            for (int i = LonLatStartRow - 1; i < this.dataGridView1.RowCount; i++)
            {
                if (dataGridView1[LongitudeColumn, i].Value != null)
                {
                    // Only the longitude cell is checked; the latitude cell in the same row is
                    // read as it is.
                    if (dataGridView1[LongitudeColumn, i].Value.ToString().Trim() != "")
                    {
                        oldLon = dataGridView1[LongitudeColumn, i].Value.ToString();
                        oldLat = dataGridView1[LatitudeColumn, i].Value.ToString();
                        // The returned string is split on its comma: part 0 becomes the longitude
                        // and part 1 the latitude.
                        newLonLat = ConvertDistanceToLogLat(0.00824f, oldLon, oldLat, 84.15, true);
                        dataGridView1[LongitudeColumn, i].Value = newLonLat.Split(',')[0];
                        dataGridView1[LatitudeColumn, i].Value = newLonLat.Split(',')[1];
                    }
                }
            }
            #endregion
        }

        private void button35_Click(object sender, EventArgs e)
        {
            // Passes the three colour buttons' BackColor and the text of textBox3 to
            // createThreedLine.
            createThreedLine(firstline.BackColor, secondline.BackColor, thirdline.BackColor, textBox3.Text);
        }


    }



}
