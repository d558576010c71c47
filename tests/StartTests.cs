using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ExcelToKml.Tests
{
    public class StartTests
    {
        [Fact]
        public void WindowStartsAsProgramStartsIt()
        {
            var form = Ui.Start();
            Assert.True(form.Visible);
            Assert.Contains(form.Controls.OfType<MenuStrip>().Single().Items.Cast<ToolStripItem>(), i => i.Text == "生成");
            Assert.EndsWith("ylw-pushpin.png", Ui.Get<Button>(form, "NormalIcon").BackgroundImage.Tag.ToString());
            Assert.EndsWith("red-pushpin.png", Ui.Get<Button>(form, "HiglightIcon").BackgroundImage.Tag.ToString());
            Assert.Contains(Ui.Messages, m => m.StartsWith("您已经使用了"));
            form.Close();
        }

        [Fact]
        public void TrialUsedUpAsksAboutRegistration()
        {
            Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen", "cs", 30, RegistryValueKind.DWord);
            try
            {
                var form = Ui.Start();
                Assert.True(Ui.Get<bool>(form, "cantuse"));
                Assert.Contains("试用次数已到！您是否需要注册？", Ui.Messages);
                Assert.False(Ui.Get<Button>(form, "button17").Enabled);
                form.Close();
            }
            finally
            {
                Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen", "cs", 0, RegistryValueKind.DWord);
            }
        }

        [Theory]
        [InlineData("站点表.xls")]
        [InlineData("站点表.xlsx")]
        [InlineData("站点表.csv")]
        public void Button2OpensSpreadsheet(string name)
        {
            string path = Path.Combine(Ui.TempDir("Open"), name);
            string[][] rows = { new[] { "名称", "经度", "纬度" }, new[] { "北京站", "116.427", "39.903" }, new[] { "上海站", "121.47", "31.23" } };
            if (name.EndsWith(".csv")) File.WriteAllLines(path, rows.Select(r => string.Join(",", r)));
            else Ui.Sheet(path, rows);
            var form = Ui.Start();
            Ui.Run(() => Ui.Get<Button>(form, "button2").PerformClick(), path);
            var grid = Ui.Get<DataGridView>(form, "dataGridView1");
            Assert.Equal("北京站", grid[0, 0].Value.ToString());
            Assert.Equal("31.23", grid[2, 1].Value.ToString());
            Assert.Equal(new[] { "名称", "经度", "纬度", "未选定" }, Ui.Get<ComboBox>(form, "LongitudeColumncomboBox1").Items.Cast<string>());
            Assert.Equal(4, Ui.Get<CheckedListBox>(form, "IconNameColumns").Items.Count);
            form.Close();
        }

        [Fact]
        public void Button2RefusesOtherFiles()
        {
            string path = Path.Combine(Ui.TempDir("Open"), "说明.txt");
            File.WriteAllText(path, "名称,经度");
            var form = Ui.Start();
            Ui.Run(() => Ui.Get<Button>(form, "button2").PerformClick(), path);
            Assert.Null(Ui.Get<DataGridView>(form, "dataGridView1").DataSource);
            Assert.Empty(Ui.Get<ComboBox>(form, "LongitudeColumncomboBox1").Items);
            form.Close();
        }
    }
}
