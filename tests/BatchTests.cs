using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using EXCEL转KML高级模式通用版本改版;
using Xunit;

namespace ExcelToKml.Tests
{
    public class BatchTests
    {
        static readonly XNamespace K = "http://www.opengis.net/kml/2.2";

        /// <summary>A folder of three spreadsheets (one in a subfolder) with a photo column; the template opened with button17, columns and boxes set.</summary>
        static Form1 Template(out string dir, params string[] boxes)
        {
            dir = Ui.TempDir("批量A");
            Directory.CreateDirectory(Path.Combine(dir, "Sub子目录"));
            string photo = Path.Combine(dir, "塔照片A.jpg");
            using (var bmp = new Bitmap(40, 30)) bmp.Save(photo, System.Drawing.Imaging.ImageFormat.Jpeg);
            string[] head = { "名称", "经度", "纬度", "照片", "连接" };
            Ui.Sheet(Path.Combine(dir, "Tower塔位一.xls"), head, new[] { "一号塔", "116.1", "39.1", photo }, new[] { "二号塔", "116.2", "39.2", photo }, new[] { "三号塔", "116.3", "39.3", photo, "Line线路二" });
            Ui.Sheet(Path.Combine(dir, "Line线路二.xls"), head, new[] { "四号塔", "117.1", "38.1", photo }, new[] { "五号塔", "117.2", "38.2", photo });
            Ui.Sheet(Path.Combine(dir, "Sub子目录", "Branch支线三.xls"), head, new[] { "六号塔", "118.1", "37.1", photo }, new[] { "七号塔", "118.2", "37.2", photo });
            var form = Ui.Start();
            Ui.Call(form, "button17_Click", Path.Combine(dir, "Tower塔位一.xls"));
            Ui.Get<ComboBox>(form, "LongitudeColumncomboBox1").SelectedIndex = 1;
            Ui.Get<ComboBox>(form, "LatitudeColumncomboBox1").SelectedIndex = 2;
            Ui.Get<CheckedListBox>(form, "IconNameColumns").SetItemChecked(0, true);
            foreach (string box in boxes) Ui.Get<CheckBox>(form, box).Checked = true;
            return form;
        }

        static XDocument Kml(string path)
        {
            string[] entries;
            return path.EndsWith(".kml") ? XDocument.Load(path) : XDocument.Parse(Ui.KmlInKmz(path, out entries));
        }

        static string[] Coords(XDocument kml, string geometry)
        {
            return kml.Descendants(K + geometry).Select(g => g.Element(K + "coordinates").Value.Trim()).ToArray();
        }

        [Fact]
        public void Button16ConvertsEveryXlsOfTheChosenFolder()
        {
            string dir;
            var form = Template(out dir, "isCreatePointChk", "checkBox3", "checkBox4", "isconnectotherline");
            Ui.Get<ComboBox>(form, "targetexcelnamecomboBox1").SelectedIndex = 4;
            Ui.Get<CheckedListBox>(form, "IconInnerTextColumns").SetItemChecked(3, true);
            Ui.Call(form, "button16_Click", dir);
            Assert.Equal(new[] { "116.3,39.3,0 117.1,38.1,0" }, Coords(Kml(Path.Combine(dir, "bridage0.kml")), "LineString"));
            var tower = Kml(Path.Combine(dir, "Tower塔位一.kmz"));
            Assert.Equal(new[] { "116.1,39.1,0", "116.2,39.2,0", "116.3,39.3,0" }, Coords(tower, "Point"));
            Assert.All(tower.Descendants(K + "description"), d => Assert.EndsWith("<td>照片</td><td>" + Path.Combine(dir, "塔照片A.jpg") + "</td></tr></table> ", d.Value));
            Assert.Equal(new[] { "117.1,38.1,0 117.2,38.2,0" }, Coords(Kml(Path.Combine(dir, "Line线路二线段.kml")), "LineString"));
            string sub = Path.Combine(dir, "Sub子目录", "Branch支线三");
            Assert.Equal("六号塔", Kml(sub + ".kmz").Descendants(K + "Placemark").First().Element(K + "name").Value);
            Assert.Equal(new[] { "118.1,37.1,0 118.2,37.2,0" }, Coords(Kml(sub + "线段.kml"), "LineString"));
            Assert.Single(Kml(sub + "线条.kml").Descendants(K + "LineString"));
            Assert.Equal("3", Ui.Get<Button>(form, "button16").Text);
            form.Close();
        }

        [Fact]
        public void BatchMenuConvertsTheTemplateFolderAndWritesTheCombinedLines()
        {
            string dir;
            var form = Template(out dir, "isCreatePointChk", "checkBox3");
            Assert.Contains("已经生成,是否打开所在文件夹", Ui.Call(form, "批量生成ToolStripMenuItem1_Click"));
            foreach (string xls in new[] { "Tower塔位一", "Line线路二", Path.Combine("Sub子目录", "Branch支线三") })
            {
                string path = Path.Combine(dir, xls);
                Assert.Equal(Path.GetFileName(path), Kml(path + ".kmz").Root.Element(K + "Document").Element(K + "name").Value);
                Assert.True(File.Exists(path + ".kml"), path);
            }
            string combined = Path.Combine(Application.StartupPath, "批量A.kml");
            Assert.Equal(new[] { "116.1,39.1,0 116.2,39.2,0", "116.2,39.2,0 116.3,39.3,0", "117.1,38.1,0 117.2,38.2,0", "118.1,37.1,0 118.2,37.2,0" },
                Coords(Kml(combined), "LineString").OrderBy(c => c));
            File.Delete(combined);
            form.Close();
        }

        [Fact]
        public void PointAndSegmentKmzHoldsPointsSegmentsModelsAndTheirFiles()
        {
            string dir;
            var form = Template(out dir, "checkBox15", "checkBox14");
            Ui.Get<CheckedListBox>(form, "IconInnerImageColumns").SetItemChecked(3, true);
            Ui.Call(form, "button16_Click", dir);
            string kmz = Path.Combine(dir, "Sub子目录", "Branch支线三点线段模型.kmz");
            var kml = Kml(kmz);
            Assert.Equal(new[] { "点", "线段", "模型" }, kml.Descendants(K + "Folder").Select(f => f.Element(K + "name").Value));
            Assert.Equal(new[] { "118.1,37.1,0", "118.2,37.2,0" }, Coords(kml, "Point"));
            Assert.Equal(new[] { "118.1,37.1,0 118.2,37.2,0" }, Coords(kml, "LineString"));
            Assert.Equal(new[] { "118.1", "118.2" }, kml.Descendants(K + "longitude").Select(l => l.Value));
            using (var zip = Ionic.Zip.ZipFile.Read(kmz))
            {
                var names = zip.EntryFileNames.ToList();
                foreach (string href in kml.Descendants(K + "href").Select(h => h.Value).Distinct()) Assert.Contains(href, names);
                Assert.Contains("files/tazhaopianathumbnail.jpg", names);
                Assert.Contains("texture0.png", names);
            }
            Assert.Contains("src=\"files/tazhaopianathumbnail.jpg", kml.ToString());
            Assert.Equal(2, Coords(Kml(Path.Combine(dir, "Sub子目录", "Branch支线三点线段.kmz")), "Point").Length);
            form.Close();
        }
    }
}
