// Stand-in for Microsoft.Office.Interop.Excel (Excel is a host program, not available on Linux): only the
// members this program calls (ExportExcel, Excel2Html, ExcelToHtml), doing the work through NPOI.
// It also holds System.Runtime.InteropServices.Marshal with ReleaseComObject only: Mono's throws
// ArgumentException for objects that are not COM objects. Compiled into the program, this one takes the place
// of mscorlib's for the program's code (warning CS0436, expected); the program uses no other Marshal member.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace Microsoft.Office.Interop.Excel
{
    public enum XlFileFormat { xlHtml }
    public enum XlSaveAsAccessMode { xlNoChange }
    public enum XlWBATemplate { xlWBATWorksheet }

    // An interface as in Excel's library, so that both `new Application()` and `new ApplicationClass()` work.
    [System.Runtime.InteropServices.ComImport, System.Runtime.InteropServices.Guid("6f1b1a3e-2a4c-4d61-9a8e-0c5d7e1f2b30")]
    [System.Runtime.InteropServices.CoClass(typeof(ApplicationClass))]
    public interface Application
    {
        Application Application { get; }
        Workbooks Workbooks { get; }
        bool UserControl { get; set; }
        bool DisplayAlerts { get; set; }
        void Quit();
    }

    public class ApplicationClass : Application
    {
        readonly Workbooks workbooks = new Workbooks();
        public Application Application { get { return this; } }
        public Workbooks Workbooks { get { return workbooks; } }
        public bool UserControl { get; set; }
        public bool DisplayAlerts { get; set; }
        public void Quit() { workbooks.Close(); }
    }

    public class Workbooks
    {
        readonly List<Workbook> books = new List<Workbook>();

        // The options after the file name are Excel's (update links, read-only, ...) and are not used here.
        public Workbook Open(string Filename, object o2, object o3, object o4, object o5, object o6, object o7,
            object o8, object o9, object o10, object o11, object o12, object o13, object o14, object o15)
        {
            using (FileStream fs = new FileStream(Filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return Keep(WorkbookFactory.Create(fs));
        }

        public Workbook Add(object Template)
        {
            IWorkbook book = new HSSFWorkbook();
            book.CreateSheet("Sheet1");
            return Keep(book);
        }

        Workbook Keep(IWorkbook book)
        {
            Workbook w = new Workbook(book, books);
            books.Add(w);
            return w;
        }

        public Workbook get_Item(object Index) { return books[Convert.ToInt32(Index) - 1]; }
        public void Close() { books.Clear(); }
    }

    public class Workbook
    {
        readonly IWorkbook book;
        readonly List<Workbook> owner;

        internal Workbook(IWorkbook book, List<Workbook> owner)
        {
            this.book = book;
            this.owner = owner;
            Worksheets = new Sheets(book);
        }

        public Sheets Worksheets { get; private set; }
        public bool Saved { get; set; }

        public void SaveCopyAs(object Filename)
        {
            using (FileStream fs = File.Create(Filename.ToString()))
                book.Write(fs);
        }

        // The only format the program asks for is xlHtml: every sheet's used range as an HTML table of cell texts.
        public void SaveAs(object Filename, object FileFormat, object o3, object o4, object o5, object o6,
            XlSaveAsAccessMode AccessMode, object o8, object o9, object o10, object o11, object o12)
        {
            StringBuilder sb = new StringBuilder("<html><head><meta charset=\"utf-8\"></head><body>\n");
            for (int i = 1; i <= Worksheets.Count; i++)
            {
                Range used = ((Worksheet)Worksheets[i]).UsedRange;
                sb.AppendLine("<table border=1>");
                for (int r = 1; r <= used.Rows.Count; r++)
                {
                    sb.Append("<tr>");
                    for (int c = 1; c <= used.Columns.Count; c++)
                        sb.Append("<td>" + System.Security.SecurityElement.Escape((string)((Range)used[r, c]).Text) + "</td>");
                    sb.AppendLine("</tr>");
                }
                sb.AppendLine("</table>");
            }
            File.WriteAllText(Filename.ToString(), sb.Append("</body></html>").ToString());
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { owner.Remove(this); }
    }

    public class Sheets
    {
        readonly IWorkbook book;
        internal Sheets(IWorkbook book) { this.book = book; }
        public int Count { get { return book.NumberOfSheets; } }
        [System.Runtime.CompilerServices.IndexerName("_Default")]
        public object this[object Index] { get { return get_Item(Index); } }
        public object get_Item(object Index) { return new Worksheet(book, book.GetSheetAt(Convert.ToInt32(Index) - 1)); }
    }

    public class Worksheet
    {
        readonly ISheet sheet;
        readonly DataFormatter formatter = new DataFormatter();
        readonly IFormulaEvaluator evaluator;

        internal Worksheet(IWorkbook book, ISheet sheet)
        {
            this.sheet = sheet;
            evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
        }

        public Range Cells { get { return new Range(this, 1, 1, 65536, 256); } }

        // first used column and one past the last, over all rows (the OleDb stand-in reads sheets with it too)
        internal static void ColumnSpan(ISheet sheet, out int first, out int last)
        {
            first = int.MaxValue;
            last = 0;
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null || row.LastCellNum <= 0) continue;
                first = Math.Min(first, row.FirstCellNum);
                last = Math.Max(last, row.LastCellNum);
            }
        }

        public Range UsedRange
        {
            get
            {
                int first, last;
                ColumnSpan(sheet, out first, out last);
                if (first > last) return new Range(this, 1, 1, 1, 1);
                return new Range(this, sheet.FirstRowNum + 1, first + 1, sheet.LastRowNum - sheet.FirstRowNum + 1, last - first);
            }
        }

        public Range get_Range(object Cell1, object Cell2)
        {
            Range a = (Range)Cell1, b = (Range)Cell2;
            return new Range(this, a.Row, a.Column, b.Row - a.Row + 1, b.Column - a.Column + 1);
        }

        internal string Text(int row, int col)
        {
            ICell cell = sheet.GetRow(row - 1)?.GetCell(col - 1);
            return cell == null ? "" : formatter.FormatCellValue(cell, evaluator);
        }

        // As Excel does for typed values: a leading ' keeps the text as text, a number becomes a number.
        internal void Set(int row, int col, object value)
        {
            IRow r = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            ICell cell = r.GetCell(col - 1) ?? r.CreateCell(col - 1);
            string s = Convert.ToString(value);
            double d;
            if (s.StartsWith("'")) cell.SetCellValue(s.Substring(1));
            else if (double.TryParse(s, out d)) cell.SetCellValue(d);
            else cell.SetCellValue(s);
        }
    }

    public class Range
    {
        readonly Worksheet sheet;
        readonly int rows, cols;

        internal Range(Worksheet sheet, int row, int col, int rows, int cols)
        {
            this.sheet = sheet;
            Row = row;
            Column = col;
            this.rows = rows;
            this.cols = cols;
        }

        public int Row { get; private set; }
        public int Column { get; private set; }
        public int Count { get { return rows * cols; } }
        public Range Rows { get { return new Range(sheet, Row, Column, rows, 1); } }
        public Range Columns { get { return new Range(sheet, Row, Column, 1, cols); } }
        public object Text { get { return sheet.Text(Row, Column); } }

        public object this[int RowIndex, int ColumnIndex]
        {
            get { return new Range(sheet, Row + RowIndex - 1, Column + ColumnIndex - 1, 1, 1); }
            set { sheet.Set(Row + RowIndex - 1, Column + ColumnIndex - 1, value); }
        }
    }
}

namespace System.Runtime.InteropServices
{
    public static class Marshal
    {
        public static int ReleaseComObject(object o)
        {
            Microsoft.Office.Interop.Excel.Application app = o as Microsoft.Office.Interop.Excel.Application;
            Microsoft.Office.Interop.Excel.Workbooks books = o as Microsoft.Office.Interop.Excel.Workbooks;
            Microsoft.Office.Interop.Excel.Workbook book = o as Microsoft.Office.Interop.Excel.Workbook;
            if (app != null) app.Quit();
            if (books != null) books.Close();
            if (book != null) book.Close(false, null, null);
            return 0;
        }
    }
}
