using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EXCEL转KML高级模式通用版本改版;
using Xunit;

namespace ExcelToKml.Tests
{
    public class ModelTests
    {
        static readonly XNamespace K = "http://www.opengis.net/kml/2.2";
        static readonly string[] Textures = Enumerable.Range(0, 5).Select(i => "texture" + i + ".png").ToArray();

        // 名称, 经度, 纬度, 模型, 方向角
        static Form1 Open(params string[][] rows)
        {
            return Ui.Open(Ui.Sheet(Path.Combine(Ui.TempDir("Model"), "杆塔Tower表.xls"),
                new[] { new[] { "名称", "经度", "纬度", "模型", "方向角" } }.Concat(rows).ToArray()));
        }

        static XDocument Kmz(string kmz, out string[] entries)
        {
            return XDocument.Parse(Ui.KmlInKmz(kmz, out entries));
        }

        [Fact]
        public void SharedDefaultModelKmz()
        {
            var form = Open(new[] { "一号塔", "118.5", "32.25", "", "45" }, new[] { "二号塔", "118.6", "32.3", "", "" });
            Ui.Get<ComboBox>(form, "modelHeadingcomboBox2").SelectedIndex = 4;
            string kml = Path.Combine(Ui.TempDir("Out"), "塔模型Model.kml");
            Ui.Call(form, "CreatModelButton_Click", kml);
            string[] entries;
            var doc = Kmz(Path.ChangeExtension(kml, ".kmz"), out entries);
            Assert.Equal(Textures.Concat(new[] { "SUPreview2.dae", "塔模型Model.kml" }).OrderBy(x => x), entries.OrderBy(x => x));
            var marks = doc.Descendants(K + "Model").ToList();
            Assert.Equal(2, marks.Count);
            Assert.Equal("118.5", marks[0].Descendants(K + "longitude").Single().Value);
            Assert.Equal("32.3", marks[1].Descendants(K + "latitude").Single().Value);
            Assert.Equal(new[] { "45", "0" }, marks.Select(m => m.Descendants(K + "heading").Single().Value));
            Assert.All(marks, m => Assert.Equal("SUPreview2.dae", m.Descendants(K + "href").Single().Value));
            Assert.False(File.Exists(kml));
            form.Close();
        }

        [Fact]
        public void ModelPerRowKmzFromMenu()
        {
            string models = Ui.TempDir("模型库Models");
            foreach (string m in new[] { "塔A.dae", "Tower&二.dae" })
                File.Copy(Path.Combine(Application.StartupPath, "model", "SUPreview2.dae"), Path.Combine(models, m));
            var form = Open(new[] { "一号塔", "118°40′10″", "32°15′0″", "塔A.dae", "90" }, new[] { "二号塔<支线>", "118°41′0″", "32°16′30″", "Tower&二.dae", "180" },
                new[] { "三号塔", "118°42′0″", "32°17′0″", "塔A.dae", "270" });
            Ui.Get<RadioButton>(form, "rB_dmsStyle").Checked = true;
            Ui.Get<CheckBox>(form, "ShareModelcheckBox1").Checked = false;
            Ui.Get<TextBox>(form, "ModelSourceFoldertextBox2").Text = models;
            Ui.Get<ComboBox>(form, "ModelColumnscomboBox1").SelectedIndex = 3;
            Ui.Get<ComboBox>(form, "modelHeadingcomboBox2").SelectedIndex = 4;
            string kml = Path.Combine(Ui.TempDir("Out"), "线路Line模型.kml");
            var menu = Ui.Get<ToolStripMenuItem>(form, "生成三维架空线路ToolStripMenuItem");
            menu.Enabled = true;
            Ui.Run(() => menu.PerformClick(), kml);
            string[] entries;
            var doc = Kmz(Path.ChangeExtension(kml, ".kmz"), out entries);
            var marks = doc.Descendants(K + "Model").ToList();
            Assert.Equal(3, marks.Count);
            Assert.Equal("二号塔<支线>模型", marks[1].Parent.Element(K + "name").Value);
            Assert.Equal(new[] { "塔A.dae", "Tower&二.dae", "塔A.dae" }, marks.Select(m => m.Descendants(K + "href").Single().Value));
            Assert.Equal(Textures.Concat(new[] { "塔A.dae", "Tower&二.dae", "线路Line模型.kml" }).OrderBy(x => x), entries.OrderBy(x => x));
            Assert.Equal(118 + 40 / 60.0 + 10 / 3600.0, double.Parse(marks[0].Descendants(K + "longitude").Single().Value), 9);
            Assert.Equal(32.275, double.Parse(marks[1].Descendants(K + "latitude").Single().Value), 9);
            Assert.Equal("270", marks[2].Descendants(K + "heading").Single().Value);
            // the handler's overload that is handed the file: the models folder has no textures
            string file = Path.Combine(Ui.TempDir("Out"), "线路File模型.kml");
            Ui.Run(() => form.CreatModelButton_Click(form, EventArgs.Empty, file));
            Kmz(Path.ChangeExtension(file, ".kmz"), out entries);
            Assert.Equal(new[] { "Tower&二.dae", "塔A.dae", "线路File模型.kml" }, entries.OrderBy(x => x, StringComparer.Ordinal));
            form.Close();
        }

        [Fact]
        public void OffsetMovesEveryRow()
        {
            var form = Open(new[] { "一号塔", "118°40′10″", "32°15′0″", "", "" }, new[] { "二号塔", "120°0′0″", "60°0′0″", "", "" });
            Ui.Get<RadioButton>(form, "rB_dmsStyle").Checked = true;
            Ui.Get<Button>(form, "CreatModelButton").Enabled = true;
            Ui.Call(form, "button34_Click");
            AssertMoved(form, 0, 118 + 40 / 60.0 + 10 / 3600.0, 32.25);
            AssertMoved(form, 1, 120, 60);
            Assert.True(Ui.Get<Button>(form, "CreatModelButton").Enabled);
            form.Close();
            form = Open(new[] { "一号塔", "118.5", "32.25", "", "" });
            Ui.Call(form, "button34_Click");
            AssertMoved(form, 0, 118.5, 32.25);
            form.Close();
        }

        // 8.24 m toward 84.15° on a sphere of 6371 km, within 1 %
        static void AssertMoved(Form1 form, int row, double lon, double lat)
        {
            var grid = Ui.Get<DataGridView>(form, "dataGridView1");
            double lon2 = double.Parse(grid[1, row].Value.ToString()) * Math.PI / 180, lat2 = double.Parse(grid[2, row].Value.ToString()) * Math.PI / 180;
            double lon1 = lon * Math.PI / 180, lat1 = lat * Math.PI / 180;
            double d = 2 * 6371000 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin((lat2 - lat1) / 2), 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Pow(Math.Sin((lon2 - lon1) / 2), 2)));
            double bearing = Math.Atan2(Math.Sin(lon2 - lon1) * Math.Cos(lat2), Math.Cos(lat1) * Math.Sin(lat2) - Math.Sin(lat1) * Math.Cos(lat2) * Math.Cos(lon2 - lon1)) * 180 / Math.PI;
            Assert.InRange(d, 8.24 * 0.99, 8.24 * 1.01);
            Assert.InRange(bearing, 84.15 - 0.5, 84.15 + 0.5);
        }

        [Fact]
        public void ThreePhaseLine()
        {
            var form = Open(new[] { "一号塔", "118.5", "32.25", "", "" }, new[] { "二号塔", "118.6", "32.3", "", "" }, new[] { "三号塔", "118.7", "32.35", "", "" });
            Ui.Get<TextBox>(form, "textBox3").Text = "110kV 三相线路";
            Ui.Get<NumericUpDown>(form, "line2HeightnumericUpDown17").Value = 25.5m;
            string kml = Path.Combine(Ui.TempDir("Out"), "三相Line线路.kml");
            Ui.Call(form, "button35_Click", kml);
            var doc = XDocument.Load(kml);
            var lines = doc.Descendants(K + "Placemark").ToList();
            Assert.Equal(3, lines.Count);
            string[] heights = { "30", "25.5", "24" }, colors = { "ff00ffff", "ff00ff00", "ff0000ff" };
            for (int k = 0; k < 3; k++)
            {
                Assert.Equal("relativeToGround", lines[k].Descendants(K + "altitudeMode").Single().Value);
                Assert.Equal(new[] { "118.5,32.25," + heights[k], "118.6,32.3," + heights[k], "118.7,32.35," + heights[k] },
                    lines[k].Descendants(K + "coordinates").Single().Value.Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                string style = lines[k].Element(K + "styleUrl").Value.TrimStart('#') + "正常";
                Assert.Equal(colors[k], doc.Descendants(K + "Style").Single(x => (string)x.Attribute("id") == style).Descendants(K + "color").Single().Value);
                Assert.Equal("110kV 三相线路", lines[k].Element(K + "description").Value);
            }
            form.Close();
        }
    }
}
