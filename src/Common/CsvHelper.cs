// CSV 读成 DataTable：第一行为列名；支持带引号的字段（内含逗号、引号、换行）；UTF-8（可带 BOM），否则按 GBK 读。
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;

namespace DotNet.Utilities
{
    public class CsvHelper
    {
        public static DataTable OpenCSV(string filePath)
        {
            byte[] bytes = File.ReadAllBytes(filePath);
            string text;
            try
            {
                text = new UTF8Encoding(false, true).GetString(bytes);
            }
            catch (ArgumentException)
            {
                text = Encoding.GetEncoding(936).GetString(bytes);
            }
            text = text.TrimStart('\uFEFF');

            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; i++)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                        field.Append(c);
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                        field.Append(text[++i]);
                    else
                        quoted = false;
                }
                else if (c == '"')
                    quoted = true;
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n' || c == '\r')
                {
                    if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n')
                        i++;
                    row.Add(field.ToString());
                    field.Clear();
                    rows.Add(row);
                    row = new List<string>();
                }
                else
                    field.Append(c);
            }
            if (field.Length > 0 || row.Count > 0)
            {
                row.Add(field.ToString());
                rows.Add(row);
            }

            DataTable dt = new DataTable();
            if (rows.Count == 0)
                return dt;
            for (int c = 0; c < rows[0].Count; c++)
            {
                string name = rows[0][c].Trim();
                dt.Columns.Add(name == "" || dt.Columns.Contains(name) ? "Column" + c : name);
            }
            for (int r = 1; r < rows.Count; r++)
            {
                if (rows[r].TrueForAll(s => s.Trim() == ""))
                    continue;
                object[] values = new object[dt.Columns.Count];
                for (int c = 0; c < values.Length; c++)
                    values[c] = c < rows[r].Count ? rows[r][c] : "";
                dt.Rows.Add(values);
            }
            return dt;
        }
    }
}
