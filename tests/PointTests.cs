using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Linq;
using EXCEL转KML高级模式通用版本改版;
using Xunit;

namespace ExcelToKml.Tests
{
    public class PointTests
    {
        static readonly XNamespace K = "http://www.opengis.net/kml/2.2";

        /// <summary>Writes a sheet (名称, 经度, 纬度, 照片, 表格, 类别, 图标) with real photos, an .xls table and an icon, and opens it with button2.</summary>
        static Form1 Open(string dir, params string[] lonlat)
        {
            string table = Ui.Sheet(Path.Combine(dir, "设备Table.xls"), new[] { "设备", "数量" }, new[] { "变压器", "2" }, new[] { "开关柜", "5" });
            string icon = Path.Combine(dir, "塔Icon.png");
            using (var b = new Bitmap(32, 32)) b.Save(icon, ImageFormat.Png);
            string[] names = { "北京站", "天津站", "上海站" }, kinds = { "甲类", "甲类", "乙类" };
            var rows = new[] { new[] { "名称", "经度", "纬度", "照片", "表格", "类别", "图标" } }.Concat(Enumerable.Range(0, 3).Select(i =>
            {
                string photo = Path.Combine(dir, "现场Photo" + names[i] + ".jpg");
                using (var b = new Bitmap(400, 300)) b.Save(photo, ImageFormat.Jpeg);
                return new[] { names[i], lonlat[2 * i], lonlat[2 * i + 1], photo, table, kinds[i], icon };
            })).ToArray();
            var form = Ui.Open(Ui.Sheet(Path.Combine(dir, "站点List表.xls"), rows));
            Ui.Get<CheckedListBox>(form, "IconInnerTextColumns").SetItemChecked(5, true);
            Ui.Get<CheckedListBox>(form, "IconInnerImageColumns").SetItemChecked(3, true);
            Ui.Get<CheckedListBox>(form, "checkedListBoxTable").SetItemChecked(4, true);
            return form;
        }

        /// <summary>Reads the KML inside the KMZ; every icon href and photo src must name an entry of the KMZ.</summary>
        static XDocument ReadKmz(string kmz)
        {
            string[] entries;
            string text = Ui.KmlInKmz(kmz, out entries);
            var doc = XDocument.Parse(text);
            var refs = doc.Descendants(K + "href").Select(h => h.Value).Concat(Regex.Matches(text, "src=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value)).ToList();
            Assert.Equal(5, refs.Distinct().Count(r => r.EndsWith(".png") || r.EndsWith(".jpg")));
            Assert.All(refs, r => Assert.Contains(r, entries));
            return doc;
        }

        static string[] Placemarks(XDocument doc)
        {
            return doc.Descendants(K + "Placemark").Select(p => (string)p.Element(K + "name") + " " + (string)p.Descendants(K + "coordinates").Single()).ToArray();
        }

        static readonly string[] Decimal = { "116.427", "39.903", "117.2", "39.13", "121.47", "31.23" };
        static readonly string[] Expected = { "北京站 116.427,39.903,0", "天津站 117.2,39.13,0", "上海站 121.47,31.23,0" };

        [Fact]
        public void MenuEntryWritesKmzAndGisExports()
        {
            string dir = Ui.TempDir("点位Menu");
            var form = Open(dir, Decimal);
            foreach (string c in new[] { "checkBox8", "checkBox9", "checkBox10", "checkBox11", "checkBox12" }) Ui.Get<CheckBox>(form, c).Checked = true;
            string kml = Path.Combine(dir, "输出Points.kml");
            for (int run = 0; run < 2; run++) // 再次导出到同一处，导出的文件夹已在
            {
                File.Delete(kml); // 保存对话框不再询问是否覆盖
                Assert.Contains("已经生成点文件", Ui.Run(() => Ui.Get<ToolStripMenuItem>(form, "生成点ToolStripMenuItem").PerformClick(), kml));
            }
            var doc = ReadKmz(Path.ChangeExtension(kml, ".kmz"));
            Assert.Equal(Expected, Placemarks(doc));
            Assert.All(doc.Descendants(K + "description"), d => Assert.Contains("<td>变压器</td>", d.Value));
            foreach (string ext in new[] { "Shp文件/ShuChuPoints.shp", "CAD文件/ShuChuPoints.dxf", "GML文件/ShuChuPoints.gml", "Gpx文件/ShuChuPoints.gpx", "Mapinfo文件/ShuChuPoints.tab" })
                Assert.True(File.Exists(Path.Combine(dir, "输出Points" + ext)), ext);
            Assert.Contains("北京站", System.Text.Encoding.GetEncoding(936).GetString(File.ReadAllBytes(Path.Combine(dir, "输出PointsShp文件/ShuChuPoints.dbf"))));
            form.Close();
        }

        [Fact]
        public void Button3WritesKmzWithIconColumn()
        {
            string dir = Ui.TempDir("点位Button3");
            var form = Open(dir, Decimal);
            Ui.Get<CheckBox>(form, "ShareIconCheckedBox").Checked = false;
            Ui.Get<ComboBox>(form, "NormalIconHrefcomboBox5").SelectedIndex = 6;
            string kml = Path.Combine(dir, "输出Points.kml");
            Ui.Run(() => Ui.Get<Button>(form, "button3").PerformClick(), kml);
            var doc = ReadKmz(Path.ChangeExtension(kml, ".kmz"));
            Assert.Equal(Expected, Placemarks(doc));
            Assert.Contains("files/塔Icon.png", doc.Descendants(K + "href").Select(h => h.Value));
            form.Close();
        }

        [Fact]
        public void GroupedModeWritesOneFolderPerCategory()
        {
            string dir = Ui.TempDir("点位Group");
            var form = Open(dir, Decimal);
            Ui.Get<ComboBox>(form, "comboBox1kindtag").SelectedIndex = 5;
            string kml = Path.Combine(dir, "分类Points.kml");
            for (int run = 0; run < 2; run++) // 第二次不再带上第一次的文件夹
            {
                File.Delete(kml);
                Ui.Run(() => Ui.Get<ToolStripMenuItem>(form, "生成点ToolStripMenuItem").PerformClick(), kml);
            }
            var folders = ReadKmz(Path.ChangeExtension(kml, ".kmz")).Descendants(K + "Folder").Where(f => f.Elements(K + "Placemark").Any());
            Assert.Equal(new[] { "甲类:北京站,天津站", "乙类:上海站" }, folders.Select(f => (string)f.Element(K + "name") + ":" + string.Join(",", f.Elements(K + "Placemark").Select(p => (string)p.Element(K + "name")))));
            form.Close();
        }

        /// <summary>A sheet (名称, 经度, 纬度, 大小, 类别) opened by double-click, grouped by 类别, the label scale from 大小 (自动 off).</summary>
        static Form1 OpenScaleSheet(string dir)
        {
            var form = Ui.OpenSheet(Ui.Sheet(Path.Combine(dir, "站点Sheet表.xls"), new[] { "名称", "经度", "纬度", "大小", "类别" },
                new[] { "北京站", "116.427", "39.903", "1.5", "甲类" }, new[] { "天津站", "117.2", "39.13", "2", "乙类" }));
            Ui.Get<CheckBox>(form, "ShareIconCheckedBox").Checked = false;
            Ui.Get<CheckBox>(form, "checkBox6").Checked = false;
            Ui.Get<ComboBox>(form, "NormalLabelScalcomboBox3").SelectedIndex = 3;
            Ui.Get<ComboBox>(form, "comboBox1kindtag").SelectedIndex = 4;
            return form;
        }

        [Fact]
        public void Button3ReadsADoubleClickedSheetWithScaleColumnsSilently()
        {
            string dir = Ui.TempDir("点位Sheet");
            var form = OpenScaleSheet(dir);
            Ui.Get<ComboBox>(form, "NormalIconScalcomboBox6").SelectedIndex = 3;
            string kml = Path.Combine(dir, "输出Points.kml");
            Assert.Equal(new[] { "已经生成点文件" }, Ui.Run(() => Ui.Get<Button>(form, "button3").PerformClick(), kml));
            string[] entries;
            var doc = XDocument.Parse(Ui.KmlInKmz(Path.ChangeExtension(kml, ".kmz"), out entries));
            Assert.Equal(new[] { "北京站 116.427,39.903,0", "天津站 117.2,39.13,0" }, Placemarks(doc));
            var scales = doc.Descendants(K + "LabelStyle").Select(l => (string)l.Element(K + "scale")).ToList();
            Assert.Contains("1.5", scales);
            Assert.Contains("2", scales);
            // the button3 overload that is handed the file, ungrouped
            Ui.Get<ComboBox>(form, "comboBox1kindtag").Text = "未选定";
            string file = Path.Combine(dir, "输出File.kml");
            Ui.Run(() => form.button3_Click(form, EventArgs.Empty, file));
            scales = XDocument.Parse(Ui.KmlInKmz(Path.ChangeExtension(file, ".kmz"), out entries)).Descendants(K + "LabelStyle").Select(l => (string)l.Element(K + "scale")).ToList();
            Assert.Equal(new[] { "1.5", "2" }, scales.Where(s => s != "1.2"));
            form.Close();
        }

        [Fact]
        public void Createpoin20160613WritesGroupedToTheChosenFileAndUngroupedToTheGivenOne()
        {
            string dir = Ui.TempDir("点位20160613");
            var form = OpenScaleSheet(dir);
            string given = Path.Combine(Ui.TempDir("给定Given"), "给定.kml"), chosen = Path.Combine(dir, "选定Chosen.kml");
            Ui.Run(() => form.createpoin20160613(0, 2, given), chosen);
            string[] entries;
            var doc = XDocument.Parse(Ui.KmlInKmz(Path.ChangeExtension(chosen, ".kmz"), out entries));
            Assert.False(File.Exists(Path.ChangeExtension(given, ".kmz")));
            Assert.Equal(new[] { "1.5", "2" }, doc.Descendants(K + "LabelStyle").Select(l => (string)l.Element(K + "scale")).Where(s => s != "1.2"));
            Ui.Get<ComboBox>(form, "comboBox1kindtag").Text = "未选定";
            Ui.Run(() => form.createpoin20160613(0, 2, given));
            Assert.Equal(new[] { "北京站 116.427,39.903,0", "天津站 117.2,39.13,0" }, Placemarks(XDocument.Parse(Ui.KmlInKmz(Path.ChangeExtension(given, ".kmz"), out entries))));
            form.Close();
        }

        [Theory]
        [InlineData("rB_dmsStyle", "116°25′37.2″", "39°54′10.8″", "117°12′30.15″", "39°7′48.25″")]
        [InlineData("rb_dfmne", "116:25:37.2E", "39:54:10.8N", "117:12:30.15E", "39:7:48.25N")]
        [InlineData("rbDMSLikeDStyle", "116.253720", "39.541080", "117.123015", "39.074825")]
        public void DegreeMinuteSecondColumnsAreConverted(string radio, string lon1, string lat1, string lon2, string lat2)
        {
            string dir = Ui.TempDir("点位DMS");
            var form = Open(dir, lon1, lat1, lon2, lat2, lon1, lat1);
            Ui.Get<RadioButton>(form, radio).PerformClick();
            string kml = Path.Combine(dir, "度分秒Points.kml");
            Ui.Run(() => Ui.Get<Button>(form, "button3").PerformClick(), kml);
            var coords = ReadKmz(Path.ChangeExtension(kml, ".kmz")).Descendants(K + "coordinates").Select(c => c.Value.Split(',').Take(2).Select(double.Parse).ToArray()).ToList();
            Assert.Equal(116.427, coords[0][0], 6);
            Assert.Equal(39.903, coords[0][1], 6);
            Assert.Equal(117 + 12 / 60.0 + 30.15 / 3600, coords[1][0], 6);
            Assert.Equal(39 + 7 / 60.0 + 48.25 / 3600, coords[1][1], 6);
            form.Close();
        }
    }
}
