using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;

namespace ExcelToKml.Tests
{
    public class SettingsTests
    {
        static EXCEL转KML高级模式通用版本改版.Form1 Open(string dir)
        {
            string xls = Ui.Sheet(Path.Combine(dir, "站点Data.xls"), new[] { "名称", "经度", "纬度", "高度" },
                new[] { "北京站", "116.4", "39.9", "10" }, new[] { "上海站", "121.47", "31.23", "20" });
            var form = Ui.Start();
            Ui.Run(() => Ui.Get<Button>(form, "button2").PerformClick(), xls);
            return form;
        }

        // 图标配制 is shown modeless: choose an icon in its list as a click would.
        static void PickIcon(string name)
        {
            Form f = Application.OpenForms.Cast<Form>().Single(x => x is KMLPOINTDIALOG.图标配制);
            ListView lv = Ui.Controls(f).OfType<ListView>().Single();
            lv.Items.Cast<ListViewItem>().Single(i => i.Text == name).Selected = true;
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(lv, new object[] { EventArgs.Empty });
        }

        [Fact]
        public void SaveThenLoadGivesTheSettingsBack()
        {
            string dir = Ui.TempDir("设置Ini");
            var form = Open(dir);
            T C<T>(string name) => Ui.Get<T>(form, name);
            C<Button>("button20").BackColor = Color.FromArgb(255, 10, 20, 30);
            Ui.Call(form, "NormalIcon_Click");
            PickIcon("red-pushpin");
            C<RadioButton>("InSameRowradioButton2").Checked = true;
            C<NumericUpDown>("NormalIconScale").Value = 2.5m;
            C<ComboBox>("LongitudeColumncomboBox1").SelectedIndex = 1;
            C<ComboBox>("comboBox1LineMode").SelectedIndex = 3;
            C<ComboBox>("comboBox1kindtag").Text = "未选定";
            C<CheckedListBox>("IconNameColumns").SetItemChecked(2, true);
            C<TextBox>("textBox2").Text = "线路说明";
            C<CheckBox>("checkBox8").Checked = true;
            C<ComboBox>("comboBox3").Items.Add("DateTest");   // a later combo box with other items: a database's tables
            string ini = Path.Combine(dir, "方案A.ini");
            Assert.Contains("保存设置完成", Ui.Call(form, "button6_Click", ini));

            C<Button>("button20").BackColor = Color.White;
            Ui.Call(form, "NormalIcon_Click");
            PickIcon("ylw-pushpin");
            C<RadioButton>("InSameColumnradioButton").Checked = true;
            C<NumericUpDown>("NormalIconScale").Value = 1;
            C<ComboBox>("LongitudeColumncomboBox1").SelectedIndex = 2;
            C<ComboBox>("comboBox1LineMode").SelectedIndex = 0;
            C<ComboBox>("comboBox1kindtag").SelectedIndex = 0;
            C<CheckedListBox>("IconNameColumns").SetItemChecked(2, false);
            C<TextBox>("textBox2").Text = "";
            C<CheckBox>("checkBox8").Checked = false;
            Ui.Run(() => C<ToolStripMenuItem>("读取ini脚本ToolStripMenuItem").PerformClick(), ini);

            Assert.Equal(Color.FromArgb(255, 10, 20, 30).ToArgb(), C<Button>("button20").BackColor.ToArgb());
            Assert.Equal(Path.Combine(Application.StartupPath, "图标", "pushpin", "red-pushpin.png"), C<Button>("NormalIcon").BackgroundImage.Tag);
            Assert.True(C<RadioButton>("InSameRowradioButton2").Checked);
            Assert.Equal(2.5m, C<NumericUpDown>("NormalIconScale").Value);
            Assert.Equal(new[] { "名称", "经度", "纬度", "高度", "未选定" }, C<ComboBox>("LongitudeColumncomboBox1").Items.Cast<string>());
            Assert.Equal("经度", C<ComboBox>("LongitudeColumncomboBox1").Text);
            Assert.Equal("高度", C<ComboBox>("comboBox1LineMode").Text);
            Assert.Equal("未选定", C<ComboBox>("comboBox1kindtag").Text);
            Assert.Equal(new[] { 2 }, C<CheckedListBox>("IconNameColumns").CheckedIndices.Cast<int>());
            Assert.Equal("线路说明", C<TextBox>("textBox2").Text);
            Assert.True(C<CheckBox>("checkBox8").Checked);
            form.Close();
        }

        [Fact]
        public void ChosenIconsAreUsedByThePointRun()
        {
            string dir = Ui.TempDir("图标Run");
            var form = Open(dir);
            T C<T>(string name) => Ui.Get<T>(form, name);
            Ui.Call(form, "NormalIcon_Click");
            Assert.False(C<Button>("NormalIcon").Enabled);
            PickIcon("red-pushpin");
            Ui.Call(form, "HiglightIcon_Click");
            PickIcon("ylw-pushpin");
            Assert.True(C<Button>("NormalIcon").Enabled && C<Button>("HiglightIcon").Enabled);
            C<ComboBox>("LongitudeColumncomboBox1").SelectedIndex = 1;
            C<ComboBox>("LatitudeColumncomboBox1").SelectedIndex = 2;
            C<CheckedListBox>("IconNameColumns").SetItemChecked(0, true);
            Assert.Contains("已经生成点文件", Ui.Call(form, "button3_Click", Path.Combine(dir, "站点Out.kml")));

            string[] entries;
            string kml = Ui.KmlInKmz(Path.Combine(dir, "站点Out.kmz"), out entries);
            Assert.Contains("files/red-pushpin.png", entries);
            Assert.Contains("files/ylw-pushpin.png", entries);
            Assert.Contains("<Style id=\"ABC正常\"><IconStyle><color>ffffffff</color><scale>1</scale><Icon><href>files/red-pushpin.png</href>", kml);
            Assert.Contains("<Icon><href>files/ylw-pushpin.png</href></Icon>", kml.Substring(kml.IndexOf("ABC高亮")));
            form.Close();
        }

        [Fact]
        public void RegistrationRefusesAWrongNumberAndKeepsTheTrialLimits()
        {
            const string counter = "HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen";
            Registry.SetValue(counter, "cs", 30, RegistryValueKind.DWord);
            bool tried = false;
            Ui.Answer = "Yes";
            Ui.OnForm = f =>
            {
                if (f is photo2kml.Form2 && !tried)
                {
                    tried = true;
                    f.BeginInvoke((Action)(() =>
                    {
                        Ui.Controls(f).Single(c => c.Name == "textBox1").Text = "0123456789abcdef01234567";
                        ((Button)Ui.Controls(f).Single(c => c.Name == "button1")).PerformClick();
                        f.Close();
                    }));
                }
                return f is photo2kml.Form2;
            };
            try
            {
                var form = Ui.Start();
                Assert.True(tried);
                Assert.Equal(new[] { "您已经使用了30次！", "试用次数已到！您是否需要注册？", "注册码错误" }, Ui.Messages);
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\txzdqrj\txzdqrj.INI"))
                    Assert.Empty(key == null ? new string[0] : key.GetSubKeyNames());
                Assert.True(Ui.Get<bool>(form, "cantuse"));
                Assert.All(new[] { "button4", "button5", "button6", "button7", "button16", "button17", "button18", "button19", "CreatModelButton" },
                    b => Assert.False(Ui.Get<Button>(form, b).Enabled));
                form.Close();
            }
            finally
            {
                Ui.Answer = null;
                Ui.OnForm = null;
                Registry.SetValue(counter, "cs", 0, RegistryValueKind.DWord);
            }
        }
    }
}
