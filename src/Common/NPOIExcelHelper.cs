// 用 NPOI 把 Excel 第一个工作表读成 DataTable：第一行为列名，其余各行按单元格显示的文本。
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace EXCEL转KML高级模式通用版本改版
{
    public class NPOIExcelHelper
    {
        // .xls
        public static DataTable Import(string strFileName)
        {
            return Read(strFileName, false);
        }

        // .xlsx
        public static DataTable Import2007(string strFileName)
        {
            return Read(strFileName, true);
        }

        // 打开对话框也可选 .csv，此时按 CSV 读入
        private static DataTable Read(string path, bool xlsx)
        {
            if (Path.GetExtension(path).ToLower() == ".csv")
                return DotNet.Utilities.CsvHelper.OpenCSV(path);
            IWorkbook workbook;
            using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read))
                workbook = xlsx ? (IWorkbook)new XSSFWorkbook(fs) : new HSSFWorkbook(fs);
            ISheet sheet = workbook.GetSheetAt(0);
            IFormulaEvaluator evaluator = workbook.GetCreationHelper().CreateFormulaEvaluator();
            DataFormatter formatter = new DataFormatter();
            DataTable dt = new DataTable();
            IRow header = sheet.GetRow(sheet.FirstRowNum);
            if (header == null)
                return dt;
            for (int c = 0; c < header.LastCellNum; c++)
            {
                string name = formatter.FormatCellValue(header.GetCell(c), evaluator).Trim();
                dt.Columns.Add(name == "" || dt.Columns.Contains(name) ? "Column" + c : name);
            }
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                    continue;
                object[] values = new object[dt.Columns.Count];
                bool blank = true;
                for (int c = 0; c < values.Length; c++)
                {
                    string text = formatter.FormatCellValue(row.GetCell(c), evaluator);
                    values[c] = text;
                    blank &= text.Trim() == "";
                }
                if (!blank)
                    dt.Rows.Add(values);
            }
            return dt;
        }
    }
}
