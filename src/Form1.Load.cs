/*
 * Sets up the main form when it loads. It builds a tree of output folders on the first logical
 * drive (one folder per export format, each with Point, Line, LineSegment and Polygon subfolders,
 * plus a separate temp folder) and creates any that are missing. It then disables the generation
 * buttons and menu items and turns them back on according to which subkey names of retkey match
 * sr.GetRNum1 for tiers "1" to "3", or whether a string from the USB lookup matches
 * usbserailnumberList. If nothing matches, a launch counter in HKLM gates a 30-run trial. Finally
 * it loads the pushpin icons and records the per-tier flags.
 */
namespace EXCEL转KML高级模式通用版本改版
{
    using Microsoft.Win32;

    using photo2kml;

    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    using WindowsFormsApplication7;

    public partial class Form1 : Form
    {
        private void Form1_Load(object sender, EventArgs e)
        {
            // The first entry returned, typically "C:\", already ends in a separator, so plain
            // concatenation gives "C:\gisCovnertFile" with no extra backslash.
            string[] logicalDrives = Directory.GetLogicalDrives();
            this.convertPath = logicalDrives[0] + "gisCovnertFile";


            // Every output path hangs off convertPath as root\format\geometry, e.g.
            // "C:\gisCovnertFile\KML\Point"; the format folders exist only to group the geometry
            // folders below them.
            this.convertPathCad = convertPath + System.IO.Path.DirectorySeparatorChar + @"AutoCad";
            this.convertPathGml = convertPath + System.IO.Path.DirectorySeparatorChar + @"GML";
            this.convertPathKml = convertPath + System.IO.Path.DirectorySeparatorChar + @"KML";
            this.convertPathMapinfo = convertPath + System.IO.Path.DirectorySeparatorChar + @"mapinfo";
            this.convertPathShp = convertPath + System.IO.Path.DirectorySeparatorChar + @"Eris Shape";
            this.convertPathGpx = convertPath + System.IO.Path.DirectorySeparatorChar + @"GPX";
            this.convertPathCadPoint = convertPath + System.IO.Path.DirectorySeparatorChar + @"AutoCad" + System.IO.Path.DirectorySeparatorChar + @"Point";
            this.convertPathGmlPoint = convertPath + System.IO.Path.DirectorySeparatorChar + @"GML" + System.IO.Path.DirectorySeparatorChar + @"Point";
            this.convertPathKmlPoint = convertPath + System.IO.Path.DirectorySeparatorChar + @"KML" + System.IO.Path.DirectorySeparatorChar + @"Point";
            this.convertPathMapinfoPoint = convertPath + System.IO.Path.DirectorySeparatorChar + @"mapinfo" + System.IO.Path.DirectorySeparatorChar + @"Point";
            this.convertPathShpPoint = convertPath + System.IO.Path.DirectorySeparatorChar + @"Eris Shape" + System.IO.Path.DirectorySeparatorChar + @"Point";
            this.convertPathGpxPoint = convertPath + System.IO.Path.DirectorySeparatorChar + @"GPX" + System.IO.Path.DirectorySeparatorChar + @"Point";

            this.convertPathCadLine = convertPath + System.IO.Path.DirectorySeparatorChar + @"AutoCad" + System.IO.Path.DirectorySeparatorChar + @"Line";
            this.convertPathGmlLine = convertPath + System.IO.Path.DirectorySeparatorChar + @"GML" + System.IO.Path.DirectorySeparatorChar + @"Line";
            this.convertPathKmlLine = convertPath + System.IO.Path.DirectorySeparatorChar + @"KML" + System.IO.Path.DirectorySeparatorChar + @"Line";
            this.convertPathMapinfoLine = convertPath + System.IO.Path.DirectorySeparatorChar + @"mapinfo" + System.IO.Path.DirectorySeparatorChar + @"Line";
            this.convertPathShpLine = convertPath + System.IO.Path.DirectorySeparatorChar + @"Eris Shape" + System.IO.Path.DirectorySeparatorChar + @"Line";
            this.convertPathGpxLine = convertPath + System.IO.Path.DirectorySeparatorChar + @"GPX" + System.IO.Path.DirectorySeparatorChar + @"Line";


            this.convertPathCadLineSegment = convertPath + System.IO.Path.DirectorySeparatorChar + @"AutoCad" + System.IO.Path.DirectorySeparatorChar + @"LineSegment";
            this.convertPathGmlLineSegment = convertPath + System.IO.Path.DirectorySeparatorChar + @"GML" + System.IO.Path.DirectorySeparatorChar + @"LineSegment";
            this.convertPathKmlLineSegment = convertPath + System.IO.Path.DirectorySeparatorChar + @"KML" + System.IO.Path.DirectorySeparatorChar + @"LineSegment";
            this.convertPathMapinfoLineSegment = convertPath + System.IO.Path.DirectorySeparatorChar + @"mapinfo" + System.IO.Path.DirectorySeparatorChar + @"LineSegment";
            this.convertPathShpLineSegment = convertPath + System.IO.Path.DirectorySeparatorChar + @"Eris Shape" + System.IO.Path.DirectorySeparatorChar + @"LineSegment";
            this.convertPathGpxLineSegment = convertPath + System.IO.Path.DirectorySeparatorChar + @"GPX" + System.IO.Path.DirectorySeparatorChar + @"LineSegment";

            this.convertPathCadPolygon = convertPath + System.IO.Path.DirectorySeparatorChar + @"AutoCad" + System.IO.Path.DirectorySeparatorChar + @"Polygon";
            this.convertPathGmlPolygon = convertPath + System.IO.Path.DirectorySeparatorChar + @"GML" + System.IO.Path.DirectorySeparatorChar + @"Polygon";
            this.convertPathKmlPolygon = convertPath + System.IO.Path.DirectorySeparatorChar + @"KML" + System.IO.Path.DirectorySeparatorChar + @"Polygon";
            this.convertPathMapinfoPolygon = convertPath + System.IO.Path.DirectorySeparatorChar + @"mapinfo" + System.IO.Path.DirectorySeparatorChar + @"Polygon";
            this.convertPathShpPolygon = convertPath + System.IO.Path.DirectorySeparatorChar + @"Eris Shape" + System.IO.Path.DirectorySeparatorChar + @"Polygon";
            this.convertPathGpxPolygon = convertPath + System.IO.Path.DirectorySeparatorChar + @"GPX" + System.IO.Path.DirectorySeparatorChar + @"Polygon";
            // The temp folder is a sibling of convertPath on the same drive, not a child of it.
            this.gisTemp = logicalDrives[0] + "gisTempFile";

            // Directory.CreateDirectory also creates any missing parent folders and does nothing
            // if the folder already exists, so the Exists checks only skip redundant calls and the
            // order of these blocks does not matter.
            if (!Directory.Exists(this.convertPath))
            {
                Directory.CreateDirectory(this.convertPath);
            }

            if (!Directory.Exists(this.convertPathShp))
            {
                Directory.CreateDirectory(this.convertPathShp);
            }

            if (!Directory.Exists(this.convertPathMapinfo))
            {
                Directory.CreateDirectory(this.convertPathMapinfo);
            }

            if (!Directory.Exists(this.convertPathGml))
            {
                Directory.CreateDirectory(this.convertPathGml);
            }

            if (!Directory.Exists(this.convertPathCad))
            {
                Directory.CreateDirectory(this.convertPathCad);
            }

            if (!Directory.Exists(this.convertPathKml))
            {
                Directory.CreateDirectory(this.convertPathKml);
            }

            if (!Directory.Exists(this.convertPathGpx))
            {
                Directory.CreateDirectory(this.convertPathGpx);
            }

            // From here on, each format/geometry combination (6 formats × 4 geometries = 24
            // folders) gets the same create-if-missing step.
            if (!Directory.Exists(this.convertPathShpPoint))
            {
                Directory.CreateDirectory(this.convertPathShpPoint);
            }

            if (!Directory.Exists(this.convertPathMapinfoPoint))
            {
                Directory.CreateDirectory(this.convertPathMapinfoPoint);
            }

            if (!Directory.Exists(this.convertPathGmlPoint))
            {
                Directory.CreateDirectory(this.convertPathGmlPoint);
            }

            if (!Directory.Exists(this.convertPathCadPoint))
            {
                Directory.CreateDirectory(this.convertPathCadPoint);
            }

            if (!Directory.Exists(this.convertPathKmlPoint))
            {
                Directory.CreateDirectory(this.convertPathKmlPoint);
            }

            if (!Directory.Exists(this.convertPathGpxPoint))
            {
                Directory.CreateDirectory(this.convertPathGpxPoint);
            }

            if (!Directory.Exists(this.convertPathShpLine))
            {
                Directory.CreateDirectory(this.convertPathShpLine);
            }

            if (!Directory.Exists(this.convertPathMapinfoLine))
            {
                Directory.CreateDirectory(this.convertPathMapinfoLine);
            }

            if (!Directory.Exists(this.convertPathGmlLine))
            {
                Directory.CreateDirectory(this.convertPathGmlLine);
            }

            if (!Directory.Exists(this.convertPathCadLine))
            {
                Directory.CreateDirectory(this.convertPathCadLine);
            }

            if (!Directory.Exists(this.convertPathKmlLine))
            {
                Directory.CreateDirectory(this.convertPathKmlLine);
            }

            if (!Directory.Exists(this.convertPathGpxLine))
            {
                Directory.CreateDirectory(this.convertPathGpxLine);
            }

            if (!Directory.Exists(this.convertPathShpLineSegment))
            {
                Directory.CreateDirectory(this.convertPathShpLineSegment);
            }

            if (!Directory.Exists(this.convertPathMapinfoLineSegment))
            {
                Directory.CreateDirectory(this.convertPathMapinfoLineSegment);
            }

            if (!Directory.Exists(this.convertPathGmlLineSegment))
            {
                Directory.CreateDirectory(this.convertPathGmlLineSegment);
            }

            if (!Directory.Exists(this.convertPathCadLineSegment))
            {
                Directory.CreateDirectory(this.convertPathCadLineSegment);
            }

            if (!Directory.Exists(this.convertPathKmlLineSegment))
            {
                Directory.CreateDirectory(this.convertPathKmlLineSegment);
            }

            if (!Directory.Exists(this.convertPathGpxLineSegment))
            {
                Directory.CreateDirectory(this.convertPathGpxLineSegment);
            }

            if (!Directory.Exists(this.convertPathShpPolygon))
            {
                Directory.CreateDirectory(this.convertPathShpPolygon);
            }

            if (!Directory.Exists(this.convertPathMapinfoPolygon))
            {
                Directory.CreateDirectory(this.convertPathMapinfoPolygon);
            }

            if (!Directory.Exists(this.convertPathGmlPolygon))
            {
                Directory.CreateDirectory(this.convertPathGmlPolygon);
            }

            if (!Directory.Exists(this.convertPathCadPolygon))
            {
                Directory.CreateDirectory(this.convertPathCadPolygon);
            }

            if (!Directory.Exists(this.convertPathKmlPolygon))
            {
                Directory.CreateDirectory(this.convertPathKmlPolygon);
            }

            if (!Directory.Exists(this.convertPathGpxPolygon))
            {
                Directory.CreateDirectory(this.convertPathGpxPolygon);
            }

            // gisTemp is created last and independently of the conversion tree.
            if (!Directory.Exists(this.gisTemp))
            {
                Directory.CreateDirectory(this.gisTemp);
            }


            // Everything gated by licensing starts disabled, and the checks below only ever set
            // Enabled to true. The final state is therefore the union of every tier that matches,
            // so a new gated control must be disabled here as well as enabled in the matching
            // branches.
            button4.Enabled = false;
            button5.Enabled = false;
            button6.Enabled = false;
            button7.Enabled = false;
            button16.Enabled = false;
            button17.Enabled = false;
            button18.Enabled = false;
            button19.Enabled = false;
            CreatModelButton.Enabled = false;
            // The default-model checkbox starts checked regardless of licence state.
            chkboxModelDefault.Checked = true;
            以此模板批量生成ToolStripMenuItem.Enabled = false;
            生成多边形ToolStripMenuItem.Enabled = false;
            生成基站ToolStripMenuItem.Enabled = false;
            生成三维架空线路ToolStripMenuItem.Enabled = false;
            一键生成点线ToolStripMenuItem.Enabled = false;
            一键生成点线段ToolStripMenuItem.Enabled = false;
            一键生成点线段模型ToolStripMenuItem.Enabled = false;
            // Each subkey name is compared against all three tier values, so several tiers can
            // match across the loop and their enables add up.
            foreach (string name in retkey.GetSubKeyNames())
            {
                // Tier "3" sets isreg and enables every gated button except button4, plus all
                // gated menu items.
                if (name == sr.GetRNum1("3"))
                {
                    isreg = true;
                    button5.Enabled = true;
                    button6.Enabled = true;
                    button7.Enabled = true;
                    button16.Enabled = true;
                    button17.Enabled = true;
                    button18.Enabled = true;
                    button19.Enabled = true;
                    CreatModelButton.Enabled = true;
                    生成线段ToolStripMenuItem.Enabled = true;
                    生成线ToolStripMenuItem.Enabled = true;
                    生成多边形ToolStripMenuItem.Enabled = true;
                    生成基站ToolStripMenuItem.Enabled = true;
                    生成三维架空线路ToolStripMenuItem.Enabled = true;
                    以此模板批量生成ToolStripMenuItem.Enabled = true;
                    一键生成点线ToolStripMenuItem.Enabled = true;
                    一键生成点线段ToolStripMenuItem.Enabled = true;
                    一键生成点线段模型ToolStripMenuItem.Enabled = true;
                }

                // Tier "2" enables only button4, button5, button18 and button19.
                if (name == sr.GetRNum1("2"))
                {
                    isreg = true;
                    button4.Enabled = true;
                    button5.Enabled = true;
                    button18.Enabled = true;
                    button19.Enabled = true;
                }

                // Tier "1" is tier "2" without button19.
                if (name == sr.GetRNum1("1"))
                {
                    isreg = true;
                    button4.Enabled = true;
                    button5.Enabled = true;
                    button18.Enabled = true;
                }
            }
            // Second route to registration: each string from matchDriveLetterWithSerial is
            // compared with every entry of usbserailnumberList, an O(n×m) scan.
            GetUSBSerailNumber gUSB = new GetUSBSerailNumber();
            List<string> strList= gUSB.matchDriveLetterWithSerial();
            foreach (string str in strList)
            {
                foreach (string s in this.usbserailnumberList)
                {
                    // A match enables every gated button and menu item, including button4, which
                    // tier "3" leaves alone. It also clears cantuse, which is otherwise set to
                    // true only when the trial has run out.
                    if (str.Equals(s))
                    {
                        isreg = true;
                        cantuse = false;
                        button4.Enabled = true;
                        button5.Enabled = true;
                        button6.Enabled = true;
                        button7.Enabled = true;
                        button16.Enabled = true;
                        button17.Enabled = true;
                        button18.Enabled = true;
                        button19.Enabled = true;
                        CreatModelButton.Enabled = true;
                        CreatModelButton.Enabled = true;
                        生成线段ToolStripMenuItem.Enabled = true;
                        生成线ToolStripMenuItem.Enabled = true;
                        生成多边形ToolStripMenuItem.Enabled = true;
                        生成基站ToolStripMenuItem.Enabled = true;
                        生成三维架空线路ToolStripMenuItem.Enabled = true;
                        以此模板批量生成ToolStripMenuItem.Enabled = true;
                        一键生成点线ToolStripMenuItem.Enabled = true;
                        一键生成点线段ToolStripMenuItem.Enabled = true;
                        一键生成点线段模型ToolStripMenuItem.Enabled = true;
                    }
                }
            }

            // isreg is true if any registry tier or USB string matched. Only then is the trial
            // counter skipped.
            if (isreg)
            {
                MessageBox.Show("欢迎使用天下之大奇软件,软件文件夹内带详细说明书,或不清楚,请参看软件说明书");
            }
            else
            {

                int num;
                try
                {
                    // Registry.GetValue returns null when the key itself is missing, so the (int)
                    // cast throws and control drops to the catch. If the key exists but "cs" does
                    // not, the default 0 is returned and no exception occurs. The count shown is
                    // the value before this launch is added.
                    num = (int)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen", "cs", 0);
                    MessageBox.Show("您已经使用了" + num + "次！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                catch (Exception)
                {
                    MessageBox.Show("欢迎使用本软件！", "信息", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    // Seeds the counter as a DWORD so later reads unbox to int. The key is under
                    // HKLM, so the write needs rights to that hive.
                    Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen", "cs", 0, RegistryValueKind.DWord);
                }
                // Re-read so num is set on both the try and catch paths.
                num = (int)Microsoft.Win32.Registry.GetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen", "cs", 0);
                // Trace: the first launch reads 0 and writes 1, launch n writes n, and launch 30
                // writes 30. Launch 31 reads 30 and takes the else branch, so 30 unregistered
                // launches run with whatever controls the tier checks left enabled (none, when no
                // tier matched).
                if (num < 30)
                {
                    int value = num + 1;
                    // This SetValue has no kind argument. Because value is an int it is stored as
                    // a DWORD, matching the seed above.
                    Microsoft.Win32.Registry.SetValue("HKEY_LOCAL_MACHINE\\SOFTWARE\\yanxianluqugaochen", "cs", value);
                }
                else
                {
                    // Re-applies the disabled state, now also covering 生成线段 and 生成线. It sets
                    // cantuse so other code can tell the trial has expired.
                    button4.Enabled = false;
                    button5.Enabled = false;
                    button6.Enabled = false;
                    button7.Enabled = false;
                    button16.Enabled = false;
                    button17.Enabled = false;
                    button18.Enabled = false;
                    button19.Enabled = false;
                    CreatModelButton.Enabled = false;
                    chkboxModelDefault.Checked = true;
                    生成线段ToolStripMenuItem.Enabled = false;
                    生成线ToolStripMenuItem.Enabled = false;
                    生成多边形ToolStripMenuItem.Enabled = false;
                    生成基站ToolStripMenuItem.Enabled = false;
                    生成三维架空线路ToolStripMenuItem.Enabled = false;
                    以此模板批量生成ToolStripMenuItem.Enabled = false;
                    一键生成点线ToolStripMenuItem.Enabled = false;
                    一键生成点线段ToolStripMenuItem.Enabled = false;
                    一键生成点线段模型ToolStripMenuItem.Enabled = false;
                    cantuse = true;
                    // Offers registration. Form2 is shown modally, so Load waits until that dialog
                    // closes and then continues with the controls still disabled.
                    DialogResult dr = MessageBox.Show("试用次数已到！您是否需要注册？", "信息", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk);
                    if (dr == DialogResult.Yes)
                    {
                        photo2kml.Form2 f = new photo2kml.Form2();
                        f.ShowDialog();
                    }
                    else
                    {
                        // Declining only shows a notice; the remaining ungated features of the
                        // form stay usable.
                        MessageBox.Show("很抱歉，你使用的功能有限制，有你的支持，我们才能开发出更强大的软件,感谢长久以来对我们关注，你还可以继续使用部分功能！");
                    }
                }
            }

            // Image.FromFile throws if the icon file is missing under the application's start
            // folder, which would abort the rest of Load.
            NormalIcon.BackgroundImage = Image.FromFile(Path.Combine(Application.StartupPath, "图标", "pushpin", "ylw-pushpin.png"));
            // The path is kept in the image's Tag because the Image object does not expose the
            // file it was loaded from.
            NormalIcon.BackgroundImage.Tag = Path.Combine(Application.StartupPath, "图标", "pushpin", "ylw-pushpin.png");
            // The highlight icon is set up the same way as the normal icon, using the red pushpin.
            HiglightIcon.BackgroundImage = Image.FromFile(Path.Combine(Application.StartupPath, "图标", "pushpin", "red-pushpin.png"));
            HiglightIcon.BackgroundImage.Tag = Path.Combine(Application.StartupPath, "图标", "pushpin", "red-pushpin.png");
            // Turns off WinForms' cross-thread check, so touching these controls from a non-UI
            // thread no longer raises InvalidOperationException.
            Control.CheckForIllegalCrossThreadCalls = false;

            // Repeats the tier comparison only to record which tiers matched as separate flags.
            // The enabling above does not read these flags, and is3/is2/is1 are only ever set to
            // true here, never cleared.
            foreach (string name in retkey.GetSubKeyNames())
            {
                if (name == this.sr.GetRNum1("3"))
                {
                    is3 = true;
                }
                if (name == this.sr.GetRNum1("2"))
                {
                    is2 = true;
                }
                if (name == this.sr.GetRNum1("1"))
                {
                    is1 = true;
                }
            }
        }
    }
}
