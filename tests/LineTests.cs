using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EXCEL转KML高级模式通用版本改版;
using Xunit;

namespace ExcelToKml.Tests
{
    public class LineTests
    {
        static readonly XNamespace K = "http://www.opengis.net/kml/2.2";
        static readonly string[] Head = { "名称", "经度", "纬度", "高度", "说明", "坐标串", "终经度", "终纬度" };

        /// <summary>Opens the rows with button2; longitude, latitude and name columns chosen.</summary>
        static Form1 Open(params string[][] rows)
        {
            return Ui.Open(Ui.Sheet(Path.Combine(Ui.TempDir("In"), "线路Data表.xls"), new[] { Head }.Concat(rows).ToArray()));
        }

        static XElement[] Marks(string kml) => XDocument.Load(kml).Descendants(K + "Placemark").ToArray();

        static string Coords(XElement mark) =>
            string.Join(" ", mark.Descendants(K + "coordinates").Single().Value.Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));

        static string[] Style(string kml, string id) =>
            XDocument.Load(kml).Descendants(K + "Style").Single(s => (string)s.Attribute("id") == id).Descendants().Where(e => !e.HasElements).Select(e => e.Value).ToArray();

        static double Rad(double d) => d * Math.PI / 180;

        // 大圆距离（地球半径 6378137 米）
        static double Haversine(double lat1, double lon1, double lat2, double lon2)
        {
            double a = Math.Pow(Math.Sin(Rad(lat2 - lat1) / 2), 2) + Math.Cos(Rad(lat1)) * Math.Cos(Rad(lat2)) * Math.Pow(Math.Sin(Rad(lon2 - lon1) / 2), 2);
            return 2 * 6378137 * Math.Asin(Math.Sqrt(a));
        }

        [Fact]
        public void LineMenuDrawsTheRowsAtTheirHeightsAndExportsAgainIntoTheSameFolder()
        {
            var form = Open(new[] { "北京站", "116°25′37.2″", "39°54′10.8″", "10", "起点" },
                new[] { "天津站", "117°12′0″", "39°7′48″", "20", "中间" },
                new[] { "济南站", "117°0′0″", "36°40′12″", "30", "终点" });
            Ui.Get<RadioButton>(form, "rB_dmsStyle").Checked = true;
            Ui.Get<ComboBox>(form, "comboBoxLineHight").SelectedIndex = 3;
            Ui.Get<CheckedListBox>(form, "IconInnerTextColumns").SetItemChecked(4, true);
            Ui.Get<TextBox>(form, "textBox6").Text = "3";
            Ui.Get<Button>(form, "NormalLineColorButton8").BackColor = Color.Lime;
            Ui.Get<NumericUpDown>(form, "NormalLineScalnumericUpDown6").Value = 4;
            string[] exports = { "checkBox8", "checkBox9", "checkBox10", "checkBox11", "checkBox12" };
            foreach (string box in exports) Ui.Get<CheckBox>(form, box).Checked = true;
            string dir = Ui.TempDir("线Out"), kml = Path.Combine(dir, "京津线路.kml");
            Ui.Call(form, "生成线ToolStripMenuItem_Click", kml);
            File.Delete(kml);
            Assert.Contains("已经生成", Ui.Call(form, "生成线ToolStripMenuItem_Click", kml));
            var mark = Marks(kml).Single();
            Assert.Equal("天津站到济南站", mark.Element(K + "name").Value);
            Assert.Equal("117.2,39.13,20 117,36.67,30", Coords(mark));
            Assert.Contains("中间", mark.Element(K + "description").Value);
            Assert.DoesNotContain("起点", mark.Element(K + "description").Value);
            Assert.Equal(new[] { "ff00ff00", "4" }, Style(kml, "ABC正常"));
            foreach (string folder in new[] { "Shp线文件/*.shp", "CAD线文件/*.dxf", "GML线文件/*.gml", "Gpx线文件/*.gpx", "Mapinfo线文件/*.tab" })
                Assert.Single(Directory.GetFiles(Path.Combine(dir, "京津线路" + Path.GetDirectoryName(folder)), Path.GetFileName(folder)));
            form.Close();
        }

        [Fact]
        public void SegmentMenuWritesEachLengthIntoTheKmlAndTheExportedSheet()
        {
            var form = Open(new[] { "北京站", "116.427", "39.903", "10", "起点" },
                new[] { "天津站", "117.2", "39.13", "20", "中间" },
                new[] { "济南站", "117.0", "36.67", "30", "终点" });
            Ui.Get<CheckedListBox>(form, "checkedListBox2").SetItemChecked(4, true);
            Ui.Get<CheckBox>(form, "exportDistExcelChk").Checked = true;
            string kml = Path.Combine(Ui.TempDir("线段Out"), "京津线段.kml");
            Ui.Call(form, "生成线段ToolStripMenuItem_Click", kml);
            var marks = Marks(kml);
            Assert.Equal(new[] { "北京站到天津站", "天津站到济南站" }, marks.Select(m => m.Element(K + "name").Value));
            Assert.Equal(new[] { "116.427,39.903,0 117.2,39.13,0", "117.2,39.13,0 117,36.67,0" }, marks.Select(Coords));
            double[] lengths = { Haversine(39.903, 116.427, 39.13, 117.2), Haversine(39.13, 117.2, 36.67, 117.0) };
            Assert.StartsWith("这条线大概长约:" + Math.Round(lengths[0], 2) + "米", marks[0].Element(K + "description").Value);
            Assert.Contains("中间", marks[1].Element(K + "description").Value);
            using (var fs = File.OpenRead(Path.ChangeExtension(kml, ".xls")))
            {
                var sheet = new NPOI.HSSF.UserModel.HSSFWorkbook(fs).GetSheetAt(0);
                Assert.Equal("当前点与下一点距离", sheet.GetRow(0).GetCell(8).StringCellValue);
                for (int r = 0; r < 2; r++)
                {
                    Assert.Equal(new[] { "北京站", "天津站" }[r], sheet.GetRow(r + 1).GetCell(0).ToString());
                    Assert.Equal(lengths[r], sheet.GetRow(r + 1).GetCell(8).NumericCellValue, 2);
                }
            }
            Assert.Equal(Head.Length + 1, Ui.Get<DataGridView>(form, "dataGridView1").ColumnCount);
            Ui.Get<ComboBox>(form, "LatitudeColumncomboBox1").Text = "未选定"; // 没选纬度：提示后按钮还能用，距离列不留下
            Ui.Call(form, "生成线段ToolStripMenuItem_Click", kml);
            Assert.True(Ui.Get<Button>(form, "button4").Enabled);
            Assert.Equal(Head.Length + 1, Ui.Get<DataGridView>(form, "dataGridView1").ColumnCount);
            form.Close();
        }

        [Fact]
        public void Button4SegmentsFromStartAndEndColumnsAndFromCoordinateLists()
        {
            var form = Open(new[] { "北京站", "116:25:37.2E", "39:54:10.8N", "10", "起点", "116.1,39.9,0 116.2,39.95,0", "116:30:0E", "40:0:0N" },
                new[] { "天津站", "117:12:0E", "39:7:48N", "20", "中间", "117.1,39.1,0 117.3,39.2,0", "117:36:0E", "39:30:0N" });
            Ui.Get<RadioButton>(form, "rb_dfmne").Checked = true;
            Ui.Get<RadioButton>(form, "InSameRowradioButton2").Checked = true;
            Ui.Get<ComboBox>(form, "LongitudeColumncomboBox2").SelectedIndex = 6;
            Ui.Get<ComboBox>(form, "LatitudeColumncomboBox2").SelectedIndex = 7;
            string dir = Ui.TempDir("线段按钮");
            Ui.Call(form, "button4_Click", Path.Combine(dir, "起终点.kml"));
            Assert.Equal(new[] { "116.427,39.903,0 116.5,40,0", "117.2,39.13,0 117.6,39.5,0" }, Marks(Path.Combine(dir, "起终点.kml")).Select(Coords));
            Ui.Get<RadioButton>(form, "radioButton1").Checked = true;
            Ui.Get<RadioButton>(form, "radioButton1isinsamexls").Checked = true;
            Ui.Get<ComboBox>(form, "comboBox1LonLatarray").SelectedIndex = 5;
            Ui.Get<CheckedListBox>(form, "IconInnerTextColumns").SetItemChecked(4, true);
            Ui.Call(form, "button4_Click", Path.Combine(dir, "坐标串.kml"));
            var marks = Marks(Path.Combine(dir, "坐标串.kml"));
            Assert.Equal(new[] { "116.1,39.9,0 116.2,39.95,0", "117.1,39.1,0 117.3,39.2,0" }, marks.Select(Coords));
            Assert.Equal("<table border=\"1\"><tr><td>说明</td><td>中间</td></tr></table>", marks[1].Element(K + "description").Value);
            form.Close();
        }

        [Fact]
        public void PolygonMenuFillsByLevelWithTheChosenColours()
        {
            var form = Open(new[] { "地块甲", "116.1", "39.1", "-80", "甲组", "116.1,39.1,0 116.2,39.1,0 116.1,39.2,0 116.1,39.1,0" },
                new[] { "地块乙", "116.2", "39.1", "-66", "甲组", "117.1,39.1,0 117.2,39.1,0 117.1,39.2,0 117.1,39.1,0" },
                new[] { "地块丙", "116.2", "39.2", "-100", "乙组", "118.1,39.1,0 118.2,39.1,0 118.1,39.2,0 118.1,39.1,0" });
            Ui.Get<ComboBox>(form, "comboBox6PolorFillColor").SelectedIndex = 3;
            Ui.Get<CheckBox>(form, "checkBox5").Checked = true;
            Ui.Get<Button>(form, "outerlinecolorbutton21").BackColor = Color.Lime;
            Ui.Get<NumericUpDown>(form, "outerlinescalenumericUpDown6").Value = 3;
            string dir = Ui.TempDir("多边形Out");
            Ui.Call(form, "生成多边形ToolStripMenuItem_Click", Path.Combine(dir, "地块.kml"));
            var mark = Marks(Path.Combine(dir, "地块.kml")).Single();
            Assert.Equal("地块甲", mark.Element(K + "name").Value);
            Assert.Equal("116.1,39.1,0 116.2,39.1,0 116.2,39.2,0 116.1,39.1,0", Coords(mark));
            Assert.Equal(new[] { "ff00ff00", "3", "ff00ffff" }, Style(Path.Combine(dir, "地块.kml"), "polygonstyleshare"));

            Ui.Get<RadioButton>(form, "radioButton1isinsamexls").Checked = true;
            Ui.Get<ComboBox>(form, "comboBox1LonLatarray").SelectedIndex = 5;
            Ui.Get<ComboBox>(form, "comboBox1kindtag").SelectedIndex = 4;
            Ui.Get<CheckBox>(form, "checkBox7").Checked = true;
            Ui.Get<Button>(form, "button21").BackColor = Color.FromArgb(0x12, 0x34, 0x56);
            Ui.Call(form, "生成多边形ToolStripMenuItem_Click", Path.Combine(dir, "分组.kml"));
            var folders = XDocument.Load(Path.Combine(dir, "分组.kml")).Descendants(K + "Folder").ToArray();
            Assert.Equal(new[] { "甲组", "乙组" }, folders.Select(f => f.Element(K + "name").Value));
            Assert.Equal(new[] { 2, 1 }, folders.Select(f => f.Elements(K + "Placemark").Count()));
            Assert.Equal("118.1,39.1,0 118.2,39.1,0 118.1,39.2,0 118.1,39.1,0", Coords(folders[1].Element(K + "Placemark")));
            Assert.Equal(new[] { "ff00ff00", "3", "b2563412" }, Style(Path.Combine(dir, "分组.kml"), "polygonstyle1"));
            form.Close();
        }

        [Fact]
        public void Button18GroupsTheRowsOfEachNameIntoOnePolygon()
        {
            string[][] rows = { new[] { "地块甲", "116.1", "39.1" }, new[] { "地块甲", "116.2", "39.1" }, new[] { "地块甲", "116.2", "39.2" },
                new[] { "地块乙", "117.1", "38.1" }, new[] { "地块乙", "117.2", "38.1" }, new[] { "地块乙", "117.2", "38.2" } };
            string dir = Ui.TempDir("按名称");
            // button2's sheet ends in a blank row; a double-clicked sheet ends at the last polygon's last row
            foreach (var form in new[] { Open(rows), Ui.OpenSheet(Ui.Sheet(Path.Combine(dir, "地块Sheet表.xls"), new[] { Head }.Concat(rows).ToArray())) })
            {
                Ui.Get<RadioButton>(form, "InSameColumnradioButtonAndName").Checked = true;
                foreach (string job in new[] { "button18_Click", "生成多边形ToolStripMenuItem_Click" })
                {
                    string kml = Path.Combine(Ui.TempDir("按名称"), "地块分组.kml");
                    Ui.Call(form, job, kml);
                    var marks = Marks(kml);
                    Assert.Equal(new[] { "地块甲", "地块乙" }, marks.Select(m => m.Element(K + "name").Value));
                    Assert.Equal(new[] { "116.1,39.1,0 116.2,39.1,0 116.2,39.2,0", "117.1,38.1,0 117.2,38.1,0 117.2,38.2,0" }, marks.Select(Coords));
                }
                form.Close();
            }
        }

        /// <summary>The ring runs from the site along the arc of radius r from azimuth-beam/2 to azimuth+beam/2 and back to the site.</summary>
        static void AssertSector(string coords, double lon, double lat, string height, double r, double azimuth, double beam)
        {
            var points = coords.Split(' ').Select(c => c.Split(',')).ToArray();
            Assert.Equal(new[] { lon.ToString(CultureInfo.InvariantCulture), lat.ToString(CultureInfo.InvariantCulture), height }, points[0]);
            Assert.Equal(points[0], points.Last());
            var arc = points.Skip(1).Take(points.Length - 2).Select(p => p.Take(2).Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()).ToArray();
            Assert.True(arc.Length > 10);
            for (int i = 0; i < arc.Length; i++)
            {
                Assert.Equal(height, points[i + 1][2]);
                Assert.InRange(Haversine(lat, lon, arc[i][1], arc[i][0]), r - 0.05, r + 0.05);
                double y = Math.Sin(Rad(arc[i][0] - lon)) * Math.Cos(Rad(arc[i][1]));
                double x = Math.Cos(Rad(lat)) * Math.Sin(Rad(arc[i][1])) - Math.Sin(Rad(lat)) * Math.Cos(Rad(arc[i][1])) * Math.Cos(Rad(arc[i][0] - lon));
                double turn = Math.Atan2(y, x) * 180 / Math.PI - (azimuth - beam / 2 + beam * i / (arc.Length - 1));
                Assert.InRange((turn + 540) % 360 - 180, -0.01, 0.01);
            }
        }

        [Fact]
        public void BaseStationMenuDrawsOneSectorPerSiteFromTheColumns()
        {
            var form = Open(new[] { "基站一", "116°25′37.2″", "39°54′10.8″", "200", "45" }, new[] { "基站二", "117°12′0″", "39°7′48″", "300", "90" });
            Ui.Get<RadioButton>(form, "rB_dmsStyle").Checked = true;
            Ui.Get<ComboBox>(form, "comboBox1半径").SelectedIndex = 3;
            Ui.Get<ComboBox>(form, "comboBox3方向角").SelectedIndex = 4;
            string kml = Path.Combine(Ui.TempDir("基站Out"), "Site基站.kml"), name = MyPinYin.PinYinConverter.Get("Site基站");
            string[] exports = { Path.Combine(Ui.Get<string>(form, "convertPathShp"), name + ".shp"), Path.Combine(Ui.Get<string>(form, "convertPathMapinfo"), name + ".tab") };
            foreach (string file in exports) File.Delete(file);
            Assert.Contains("生成基站成功", Ui.Call(form, "生成基站ToolStripMenuItem_Click", kml));
            var marks = Marks(kml);
            Assert.Equal(new[] { "基站一", "基站二" }, marks.Select(m => m.Element(K + "name").Value));
            AssertSector(Coords(marks[0]), 116.427, 39.903, "30", 200, 45, 65);
            AssertSector(Coords(marks[1]), 117.2, 39.13, "30", 300, 90, 65);
            Assert.Equal(new[] { "ffff0000", "2", "ff00a5ff" }, Style(kml, "polygonstyleshare"));
            Assert.All(exports, file => Assert.True(File.Exists(file)));
            form.Close();
        }

        [Fact]
        public void Button19DrawsThreeSectorsAroundASite()
        {
            var form = Open(new[] { "基站一", "116°25′37.2″", "39°54′10.8″" });
            Ui.Get<RadioButton>(form, "rB_dmsStyle").Checked = true;
            Ui.Get<CheckBox>(form, "checkBox5基站重复").Checked = true;
            string kml = Path.Combine(Ui.TempDir("三扇区"), "三扇区.kml");
            Ui.Call(form, "button19_Click", kml);
            var marks = Marks(kml);
            Assert.Equal(3, marks.Length);
            double[] azimuths = { 120, 0, 240 };
            for (int s = 0; s < 3; s++)
                AssertSector(Coords(marks[s]), 116.427, 39.903, "30", 100, azimuths[s], 65);
            form.Close();
        }
    }
}
