using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NPOI.SS.UserModel;
using Xunit;

namespace ExcelToKml.Tests
{
    public class DatabaseTests
    {
        // ../shared/data beside the repository (CI), or any folder above the tests holding shared/data.
        static string Mdb()
        {
            for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
            {
                string f = Path.Combine(d.FullName, "shared", "data", "DateTestDatabase.mdb");
                if (File.Exists(f)) return f;
            }
            throw new FileNotFoundException("DateTestDatabase.mdb");
        }

        static string[] Row(DataGridView grid, int r)
        {
            return grid.Rows[r].Cells.Cast<DataGridViewCell>().Select(c => Convert.ToString(c.Value)).ToArray();
        }

        [Fact]
        public void DoubleClickedSheetFillsGridAndColumnLists()
        {
            string path = Path.Combine(Ui.TempDir("Sheets"), "多表站点.xls");
            IWorkbook wb = new NPOI.HSSF.UserModel.HSSFWorkbook();
            wb.CreateSheet("北京站点").CreateRow(0).CreateCell(0).SetCellValue("名称");
            ISheet second = wb.CreateSheet("上海站点");
            string[][] rows = { new[] { "编号", "站名" }, new[] { "A1", "徐家汇" }, new[] { "A2", "陆家嘴" } };
            for (int r = 0; r < rows.Length; r++)
                for (int c = 0; c < 2; c++) (second.GetRow(r) ?? second.CreateRow(r)).CreateCell(c).SetCellValue(rows[r][c]);
            using (var fs = File.Create(path)) wb.Write(fs);
            var form = Ui.Start();
            Ui.Call(form, "button17_Click", path);
            var list = Ui.Get<ListBox>(form, "listBox1");
            Assert.Equal(new[] { "北京站点$", "上海站点$" }, list.Items.Cast<string>());
            list.SelectedIndex = 1;
            Ui.Call(form, "listBox1_DoubleClick");
            var grid = Ui.Get<DataGridView>(form, "dataGridView1");
            Assert.Equal(new[] { "A2", "陆家嘴", "" }, Row(grid, 1));
            Assert.Equal(new[] { "编号", "站名", "未选定" }, Ui.Get<ComboBox>(form, "LongitudeColumncomboBox1").Items.Cast<string>());
            form.Close();
        }

        [Fact]
        public void OpenedDatabaseListsTablesAndColumns()
        {
            string[] columns = { "IDCol", "DateTimeCol", "DateCol", "TimeCol", "LongTextCol", "ShortTextCol" };
            var form = Ui.Start();
            Ui.Call(form, "button28_Click", Mdb());
            Assert.Equal(new[] { "DateTest" }, Ui.Get<ComboBox>(form, "comboBox1database").Items.Cast<string>());
            Assert.Equal(columns, Ui.Get<CheckedListBox>(form, "checkedListBox1database").Items.Cast<string>());
            Assert.Equal(columns, Ui.Get<ComboBox>(form, "comboBox1name").Items.Cast<string>());
            Ui.Call(form, "button30_Click", Mdb());
            Assert.Equal(columns, Ui.Get<CheckedListBox>(form, "checkedListBox1").Items.Cast<string>());
            form.Close();
        }

        [Fact]
        public void JoinAddsTableRowsToSheetRowsByKeyAndSkipsUnknownKey()
        {
            string sheet = Ui.Sheet(Path.Combine(Ui.TempDir("Join"), "站点关联表.xls"), new[] { "名称", "关键字", "经度" },
                new[] { "甲站", "Hello", "116.1" }, new[] { "乙站", "不在表中", "117.2" }, new[] { "丙站", "Year 1999", "118.3" });
            var form = Ui.Start();
            Ui.Run(() => Ui.Get<Button>(form, "button2").PerformClick(), sheet);
            Ui.Call(form, "button28_Click", Mdb());
            Ui.Get<ComboBox>(form, "comboBox1name").SelectedItem = "ShortTextCol";
            Ui.Get<ComboBox>(form, "comboBox1").SelectedIndex = 1;
            Assert.Empty(Ui.Call(form, "button29_Click"));
            var grid = Ui.Get<DataGridView>(form, "dataGridView1");
            Assert.Equal(3, grid.Rows.Count);
            Assert.Equal(new[] { "1", "2021-12-02 00:00:00", "2021-12-02 00:00:00", "2021-12-02 00:00:00", "Hello", "Hello", "甲站", "Hello", "116.1", "" }, Row(grid, 0));
            Assert.Equal(new[] { "2", "Year 9999", "Year 1999", "丙站" }, Row(grid, 1).Where((v, i) => i == 0 || i == 4 || i == 5 || i == 6));
            Assert.Equal("名称6", Ui.Get<ComboBox>(form, "comboBox1").Items[6]);
            form.Close();
        }

        [Fact]
        public void SqlQueryFillsGridAndBadSqlOnlyShowsMessage()
        {
            var form = Ui.Start();
            Ui.Call(form, "button30_Click", Mdb());
            var sql = Ui.Get<TextBox>(form, "textBox3SQL");
            sql.Text = "select count(*) from DateTest group by ShortTextCol";
            Assert.Contains("OleDbException", Ui.Call(form, "button31_Click").Single());
            sql.Text = "select ShortTextCol, IDCol from [DateTest] where IDCol > 2 and ShortTextCol like 'Pre%' order by IDCol desc";
            Ui.Call(form, "button31_Click");
            var grid = Ui.Get<DataGridView>(form, "dataGridView1");
            Assert.Equal(new[] { "Pre-1000 years", "4", "" }, Row(grid, 0));
            Assert.Equal(new[] { "Pre-1900 years", "3", "" }, Row(grid, 1));
            Assert.Equal(3, grid.Rows.Count);
            Assert.Equal(new[] { "ShortTextCol", "IDCol", "未选定" }, Ui.Get<ComboBox>(form, "comboBox1").Items.Cast<string>());
            form.Close();
        }
    }
}
