using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EXCEL转KML高级模式通用版本改版;
using NPOI.SS.UserModel;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace ExcelToKml.Tests
{
    /// <summary>
    /// Drives the window as a user would: a timer answers the modal windows the code opens
    /// (message boxes, file dialogs, its own dialogs) while the handler runs.
    /// </summary>
    static class Ui
    {
        public static readonly List<string> Messages = new List<string>();
        public static readonly Queue<string> Files = new Queue<string>();
        /// <summary>Text of the button to press in a message box ("Yes"/"No"); null closes it.</summary>
        public static string Answer;
        /// <summary>Called for the program's own modal forms; returns true when it has handled the form.</summary>
        public static Func<Form, bool> OnForm;

        static Ui()
        {
            // Registry in a fresh folder for the test run (HKLM holds the trial counter).
            string reg = Path.Combine(Path.GetTempPath(), "exceltokml-reg-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", reg);
            // The program opens its art beside its .exe (Application.StartupPath); in a test run that is the
            // test host's folder, so the art built beside the tests is copied there.
            foreach (string dir in new[] { "图标", "model" })
            {
                foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, dir), "*", SearchOption.AllDirectories))
                {
                    string target = Application.StartupPath + file.Substring(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/').Length);
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, true);
                }
            }
        }

        public static string TempDir(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "exceltokml-" + Guid.NewGuid().ToString("N").Substring(0, 8), name);
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs act while a timer answers every modal window, then returns the message texts seen.</summary>
        public static List<string> Run(Action act, params string[] files)
        {
            Messages.Clear();
            Files.Clear();
            foreach (string f in files) Files.Enqueue(f);
            var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) => Answer1();
            timer.Start();
            try { act(); }
            finally { timer.Stop(); timer.Dispose(); }
            return new List<string>(Messages);
        }

        static void Answer1()
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal || !f.Visible) continue;
                string type = f.GetType().FullName;
                if (type.EndsWith("MessageBoxForm"))
                {
                    var text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    Messages.Add(text != null ? (string)text.GetValue(f) : f.Text);
                    Button b = Controls(f).OfType<Button>().FirstOrDefault(x => Answer != null && x.Text == Answer);
                    if (b != null) b.PerformClick(); else f.Close();
                }
                else if (type.EndsWith("DialogForm"))
                {
                    if (Files.Count == 0) { f.Close(); continue; }
                    var folder = f.GetType().GetField("owner", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f) as FolderBrowserDialog;
                    if (folder != null) { folder.SelectedPath = Files.Dequeue(); Controls(f).OfType<Button>().First(x => x.Text == "OK").PerformClick(); continue; }
                    var combos = Controls(f).Where(c => c.GetType() == typeof(ComboBox)).ToList();
                    combos[1].Text = Files.Dequeue();
                    Controls(f).OfType<Button>().First(x => x.Text == "Save" || x.Text == "Open").PerformClick();
                }
                else if (OnForm == null || !OnForm(f))
                {
                    f.Close();
                }
            }
        }

        public static IEnumerable<Control> Controls(Control c)
        {
            foreach (Control x in c.Controls)
            {
                yield return x;
                foreach (Control y in Controls(x)) yield return y;
            }
        }

        /// <summary>Starts the window as Program.Main does, answering the start messages.</summary>
        public static Form1 Start()
        {
            var form = new Form1();
            Run(() => { form.Show(); Application.DoEvents(); });
            return form;
        }

        /// <summary>Starts the window and opens the workbook with button2; longitude, latitude and name columns 1, 2 and 0.</summary>
        public static Form1 Open(string path)
        {
            var form = Start();
            Run(() => Get<Button>(form, "button2").PerformClick(), path);
            return Columns(form);
        }

        static Form1 Columns(Form1 form)
        {
            Get<ComboBox>(form, "LongitudeColumncomboBox1").SelectedIndex = 1;
            Get<ComboBox>(form, "LatitudeColumncomboBox1").SelectedIndex = 2;
            Get<CheckedListBox>(form, "IconNameColumns").SetItemChecked(0, true);
            return form;
        }

        /// <summary>Opens the workbook with button17 and double-clicks its first sheet, so the grid ends without the blank row
        /// button2 adds; columns as Open.</summary>
        public static Form1 OpenSheet(string path)
        {
            var form = Start();
            Call(form, "button17_Click", path);
            Get<ListBox>(form, "listBox1").SelectedIndex = 0;
            Call(form, "listBox1_DoubleClick");
            return Columns(form);
        }

        /// <summary>The text of the KML inside a KMZ, and the names of all its entries.</summary>
        public static string KmlInKmz(string kmz, out string[] entries)
        {
            using (var zip = Ionic.Zip.ZipFile.Read(kmz))
            {
                entries = zip.EntryFileNames.ToArray();
                var ms = new MemoryStream();
                zip.First(e => e.FileName.EndsWith(".kml")).Extract(ms);
                return new StreamReader(new MemoryStream(ms.ToArray())).ReadToEnd();
            }
        }

        public static T Get<T>(Form1 form, string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        public static void Set(Form1 form, string name, object value)
        {
            typeof(Form1).GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);
        }

        /// <summary>Calls a handler or method of the window by name, with modal windows answered.</summary>
        public static List<string> Call(Form1 form, string method, params string[] files)
        {
            MethodInfo m = typeof(Form1).GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)
                .First(x => x.Name == method && (x.GetParameters().Length == 2 || x.GetParameters().Length == 0));
            object[] args = m.GetParameters().Length == 2 ? new object[] { form, EventArgs.Empty } : new object[0];
            return Run(() =>
            {
                try { m.Invoke(form, args); }
                catch (TargetInvocationException e) { throw e.InnerException; }
            }, files);
        }

        /// <summary>Writes a workbook: first row the header, then the rows.</summary>
        public static string Sheet(string path, params string[][] rows)
        {
            IWorkbook wb = path.EndsWith(".xlsx") ? (IWorkbook)new NPOI.XSSF.UserModel.XSSFWorkbook() : new NPOI.HSSF.UserModel.HSSFWorkbook();
            ISheet sheet = wb.CreateSheet("Sheet1");
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    double d;
                    if (r > 0 && double.TryParse(rows[r][c], out d)) row.CreateCell(c).SetCellValue(d);
                    else row.CreateCell(c).SetCellValue(rows[r][c]);
                }
            }
            using (var fs = File.Create(path)) wb.Write(fs);
            return path;
        }
    }
}
