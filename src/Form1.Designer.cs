using System;

namespace EXCEL转KML高级模式通用版本改版
{
    public partial class Form1 : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        public System.Windows.Forms.NumericUpDown numericUpDown9;
        public System.Windows.Forms.NumericUpDown numericUpDown10;
        public System.Windows.Forms.NumericUpDown numericUpDown11;
        public System.Windows.Forms.NumericUpDown numericUpDown12;
        public System.Windows.Forms.NumericUpDown numericUpDown15;
        public System.Windows.Forms.NumericUpDown numericUpDown14;
        public System.Windows.Forms.NumericUpDown numericUpDown13;     
        public System.Windows.Forms.Button button26;
        public System.Windows.Forms.Button button25;
        public System.Windows.Forms.Button button24;
        public System.Windows.Forms.Button button23;
        public System.Windows.Forms.Button button22;
        public System.Windows.Forms.Button button21;
        public System.Windows.Forms.Button button20;
        public System.Windows.Forms.Button button27;
        public string getColorFromLevelNumber红玫红蓝白(string s)
        {
            decimal dBm = decimal.Parse(s);
            if (dBm >= this.numericUpDown12.Value)
            {
                return Form1.ToHexColor(this.button20.BackColor, 70);
            }
            else if (dBm >= this.numericUpDown11.Value)
            {
                return Form1.ToHexColor(this.button21.BackColor, 70);
            }
            else if (dBm >= this.numericUpDown10.Value)
            {
                return Form1.ToHexColor(this.button22.BackColor, 70);
            }
            else if (dBm >=this.numericUpDown9.Value)
            {
                return Form1.ToHexColor(this.button23.BackColor, 70);
            }
            else if (dBm >= this.numericUpDown13.Value)
            {
                return Form1.ToHexColor(this.button24.BackColor, 70);
            }
            else if (dBm >= this.numericUpDown14.Value)
            {
                return Form1.ToHexColor(this.button25.BackColor, 70);
            }
            else if (dBm >= this.numericUpDown15.Value)
            {
                return Form1.ToHexColor(this.button26.BackColor, 70);
            }
            else
            {
                return Form1.ToHexColor(this.button27.BackColor, 70);
            }
        }

        public string ExcelToHtml(string excelFileName)
        {
            if (excelFileName != "")
            {
                Microsoft.Office.Interop.Excel.Application excel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                Microsoft.Office.Interop.Excel.Workbook workbook = null;
                Microsoft.Office.Interop.Excel.Worksheet worksheet = null;

                workbook = excel.Application.Workbooks.Open(excelFileName, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                worksheet = (Microsoft.Office.Interop.Excel.Worksheet)workbook.Worksheets.get_Item(1);
                //保存为html格式
                string HtmlFileName = excelFileName.ToString();
                HtmlFileName = HtmlFileName.Substring(0, HtmlFileName.Length - 3) + "html";
                object Html = HtmlFileName;
                object format = Microsoft.Office.Interop.Excel.XlFileFormat.xlHtml;
                workbook.SaveAs(Html, format, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                //所有sheet表另存为html格式的代码
                object saveChanges = false;
                workbook.Close(saveChanges, Type.Missing, Type.Missing);
                excel.Quit();
                System.Runtime.InteropServices.Marshal.ReleaseComObject(worksheet);
                worksheet = null;
                System.GC.Collect();//垃圾回收
                System.Runtime.InteropServices.Marshal.ReleaseComObject(workbook);
                workbook = null;
                System.GC.Collect();//垃圾回收
                System.Runtime.InteropServices.Marshal.ReleaseComObject(excel.Application.Workbooks);
                System.GC.Collect();//垃圾回收
                System.Runtime.InteropServices.Marshal.ReleaseComObject(excel);
                excel = null;
                System.GC.Collect();//垃圾回收
                //删除进程
                System.Diagnostics.Process[] ps = System.Diagnostics.Process.GetProcessesByName("EXCEL");
                foreach (System.Diagnostics.Process p in ps)
                {
                    if (System.DateTime.Now.Second - p.StartTime.Second > 0 && System.DateTime.Now.Second - p.StartTime.Second < 5)
                    {
                        p.Kill();
                    }
                }
                return Html.ToString();
            }
            else
            {
                return null;   
            }
        }



        public string Excel2Html(string fileName)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (!System.IO.File.Exists(fileName)) return "没有找到" + fileName + "文件!";

            sb.AppendLine("<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.0 Transitional//EN\">");
            sb.AppendLine("<html>");
            sb.AppendLine("<head>");
            sb.AppendLine("<title>" + fileName + "</title>");
            sb.AppendLine("<meta http-equiv=\"content-type\" content=\"text/html; charset=gb2312\" />");
            sb.AppendLine("<meta name=\"generator\" content=\"Sample generator of htmlgen.example\">");
            sb.AppendLine("</head>");
            sb.AppendLine("<body>");

            Microsoft.Office.Interop.Excel.Application m_objExcel = null;
            Microsoft.Office.Interop.Excel.Workbooks m_objBooks = null;
            Microsoft.Office.Interop.Excel.Workbook m_objBook = null;
            Microsoft.Office.Interop.Excel.Worksheet m_objSheet = null;
            Microsoft.Office.Interop.Excel.Range m_objCells = null;
            object m_objOpt = System.Reflection.Missing.Value;

            try
            {
                m_objExcel = new Microsoft.Office.Interop.Excel.ApplicationClass();
                m_objExcel.UserControl = true;
                m_objExcel.DisplayAlerts = false;
                m_objExcel.Application.Workbooks.Open(fileName, m_objOpt, m_objOpt, m_objOpt, m_objOpt, m_objOpt,
                                                    m_objOpt, m_objOpt, m_objOpt, m_objOpt, m_objOpt, m_objOpt,
                                                    m_objOpt, m_objOpt, m_objOpt);

                m_objBooks = (Microsoft.Office.Interop.Excel.Workbooks)m_objExcel.Workbooks;
                m_objBook = (Microsoft.Office.Interop.Excel.Workbook)m_objBooks.get_Item(1);

                for (int i = 0; i < m_objBook.Worksheets.Count; i++)
                {
                    m_objSheet = (Microsoft.Office.Interop.Excel.Worksheet)m_objBook.Worksheets.get_Item(i + 1);
                    if (m_objSheet == null) break;
                    int rowsInt = m_objSheet.UsedRange.Rows.Count;
                    int columnsInt = m_objSheet.UsedRange.Columns.Count;

                    if (rowsInt < 2 || columnsInt < 2) break;

                    sb.AppendLine("<table width=\"100%\" cellpadding=0 cellspacing=0 border=1 bordercolor=\"#888888\" style=\"border-collapse:collapse;padding:4px;\">");
                    for (int iRow = 0; iRow < rowsInt; iRow++)
                    {
                        sb.AppendLine("<tr>");
                        for (int iCol = 0; iCol < columnsInt; iCol++)
                        {
                            m_objCells = m_objSheet.get_Range(m_objSheet.Cells[iRow + 1, iCol + 1],
                                                              m_objSheet.Cells[iRow + 1, iCol + 1]);

                            if (m_objCells != null)
                            {
                                sb.AppendLine("<td>" + m_objCells.Text + "</td>");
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
                if (m_objExcel != null)
                {
                    if (m_objBooks != null)
                    {
                        if (m_objBook != null)
                        {
                            if (m_objSheet != null)
                            {
                                if (m_objCells != null)
                                {
                                    //释放COM资源
                                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objCells);
                                    m_objCells = null;
                                }
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objSheet);
                                m_objSheet = null;
                            }
                            m_objBook.Close(false, m_objOpt, m_objOpt);
                            System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objBook);
                            m_objBook = null;
                        }
                        m_objBooks.Close();
                        System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objBooks);
                        m_objBooks = null;
                    }
                    m_objExcel.Application.Workbooks.Close();
                    m_objExcel.Quit();
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(m_objExcel);
                    m_objExcel = null;
                    //强制垃圾回收
                    System.GC.Collect();
                }
            }

            sb.AppendLine("</body>");
            sb.AppendLine("</html>");

            return sb.ToString();
        }


       


        public static string GetUrlFileName(string url)
        {
            if (url == null || url == "")
            {
                return "";
            }
            else
            {
                string[] arrsUrl = url.Split('/');
                return arrsUrl[arrsUrl.Length - 1].Split('?')[0];
            }
        }


    }
}
