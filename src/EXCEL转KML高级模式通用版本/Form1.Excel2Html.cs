/*
 * Converts an Excel workbook into an HTML page by driving Excel through COM interop, and extracts
 * file names from URLs. The conversion opens the file in a new Excel instance and walks each
 * worksheet's used range cell by cell. It writes each sheet as a bordered table of the cells'
 * displayed text. A finally block closes and releases the COM objects whether or not the walk
 * succeeded.
 */
using NPOI.HSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Excel = Microsoft.Office.Interop.Excel;

namespace EXCEL转KML高级模式通用版本
{
    public partial class Form1 : Form
    {
        public string Excel2Html(string fileName)
        {
            StringBuilder sb = new StringBuilder();
            // On a missing file the method returns a plain message string rather than HTML, and
            // Excel is never started.
            if (File.Exists(fileName) == false)
                return "没有找到" + fileName + "文件!";
            sb.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<title>" + fileName + "</title>");
            sb.AppendLine("<meta http-equiv=\"content-type\" content=\"text/html; charset=gb2312\" />");
            sb.AppendLine("<meta name=\"generator\" content=\"Html Writer of sample-maker.example\">");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");
            Excel.Application app = null;
            Excel.Workbooks wBooks = null;
            Excel.Workbook wBook = null;
            Excel.Worksheet wSheet = null;
            Excel.Range wRange = null;
            object oMissiong = System.Reflection.Missing.Value;
            try
            {
                //启动excel
                app = new Excel.ApplicationClass();
                // DisplayAlerts is turned off so Excel raises no dialog boxes while the file is
                // read and closed.
                app.UserControl = true;
                app.DisplayAlerts = false;
                app.Application.Workbooks.Open(fileName, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong, oMissiong);
                wBooks = app.Workbooks;
                // COM collections are 1-based, so index 1 is the first workbook in this Excel
                // instance.
                wBook = wBooks[1];
                // The loop counter is 0-based and shifted by one for each COM index.
                for (int sheet = 0; sheet < wBook.Worksheets.Count; sheet++)
                {
                    wSheet = (Excel.Worksheet)wBook.Worksheets[sheet + 1];
                    if (wSheet == null)
                        break;
                    int lines = wSheet.UsedRange.Rows.Count; //获取表格记录行数
                    int columns = wSheet.UsedRange.Columns.Count; //获取表格的列数
                    // Sheets with fewer than two used rows or columns produce no table; for
                    // example, a sheet holding a single header row is skipped.
                    if (lines < 2 || columns < 2)
                    {
                        continue;
                    }
                    sb.AppendLine("<table width=\"100%\" cellpadding=0 cellspacing=0 border=1 bordercolor=\"#888888\" style=\"border-collapse:collapse;padding:4px;\">");
                    for (int r = 0; r < lines; r++)
                    {
                        sb.AppendLine("<tr>");
                        for (int c = 0; c < columns; c++)
                        {
                            // A range whose two corners are the same cell addresses exactly that
                            // cell; Text gives its formatted display string rather than the raw
                            // value.
                            wRange = wSheet.Range[wSheet.Cells[r + 1, c + 1], wSheet.Cells[r + 1, c + 1]];
                            if (wRange != null)
                            {
                                sb.AppendLine("<td>" + wRange.Text + "</td>");
                            }
                            else
                            {
                                sb.AppendLine("<td></td>");
                            }
                        }
                        sb.AppendLine("</tr>");
                    }
                    sb.AppendLine("</table>");
                    sb.AppendLine("<br>");
                }
            }
            finally
            {
                // The nested checks release objects in the reverse order of acquisition (range,
                // sheet, book, collection, application), so a failure partway through cleans up
                // only what was created.
                if (app != null)
                {
                    if (wBooks != null)
                    {
                        if (wBook != null)
                        {
                            if (wSheet != null)
                            {
                                if (wRange != null)
                                {
                                    Marshal.ReleaseComObject(wRange);
                                    wRange = null;
                                }
                                Marshal.ReleaseComObject(wSheet);
                                wSheet = null;
                            }
                            // Passing false closes the workbook without saving changes.
                            wBook.Close(false, oMissiong, oMissiong);
                            Marshal.ReleaseComObject(wBook);
                            wBook = null;
                        }
                        wBooks.Close();
                        Marshal.ReleaseComObject(wBooks);
                        wBooks = null;
                    }
                    app.Application.Workbooks.Close();
                    app.Quit();
                    Marshal.ReleaseComObject(app);
                    app = null;
                    // Forcing a collection lets the runtime finalize any remaining COM wrappers so
                    // the Excel process can exit.
                    GC.Collect();
                }
            }
            sb.AppendLine("</body>");
            sb.AppendLine("</html>");
            return sb.ToString();
        }

        #region 获取网站页面的名称
        /// <summary>// 
        /// 获取URL地址中的文件名，包含扩展名, 如http://www.sample.example/cc/index.html,则返回index.html  
        /// </summary>   
        public static string GetUrlFileName(string url)
        {
            // Null or empty input yields an empty string.
            if (url == null || url == "")
            {
                return "";
            }
            String[] allstr = url.Split('/');
            string result = allstr[allstr.Length - 1].Split('?')[0];
            return result;
        } 
        #endregion
    }
}
