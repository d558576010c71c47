// Stand-in for System.Data.Odbc with the "Microsoft Text Driver" (no such driver on Linux): only the members
// this program calls. `select * from [x.csv]` over the folder named by Dbq= reads <folder>/x.csv, first row as
// column names, UTF-8 (with or without BOM) or else GB2312. Compiled into the program, it takes the place of
// System.Data's types of the same names (warning CS0436, expected). TextTable is shared with the OleDb stand-in.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.Odbc
{
    public class OdbcConnection
    {
        public OdbcConnection(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; set; }
    }

    public class OdbcDataAdapter
    {
        readonly string sql;
        readonly OdbcConnection connection;

        public OdbcDataAdapter(string selectCommandText, OdbcConnection selectConnection)
        {
            sql = selectCommandText;
            connection = selectConnection;
        }

        public int Fill(DataSet dataSet)
        {
            string folder = Regex.Match(connection.ConnectionString, @"Dbq=([^;]*)", RegexOptions.IgnoreCase).Groups[1].Value;
            string file = Regex.Match(sql, @"from\s+\[((?:[^\]]|\]\])+)\]", RegexOptions.IgnoreCase).Groups[1].Value.Replace("]]", "]");
            byte[] bytes = File.ReadAllBytes(Path.Combine(folder, file));
            string text;
            try { text = new UTF8Encoding(false, true).GetString(bytes).TrimStart('\uFEFF'); }
            catch (DecoderFallbackException) { text = Encoding.GetEncoding("GB2312").GetString(bytes); }
            DataTable table = TextTable.ToTable(TextTable.ParseCsv(text), true, null);
            table.TableName = "Table";
            dataSet.Tables.Add(table);
            return table.Rows.Count;
        }
    }

    internal static class TextTable
    {
        public static List<string[]> ParseCsv(string text)
        {
            List<string[]> rows = new List<string[]>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i <= text.Length; i++)
            {
                char ch = i < text.Length ? text[i] : '\n';
                if (quoted && ch == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else if (ch == '"') quoted = !quoted;
                else if (quoted || (ch != ',' && ch != '\r' && ch != '\n')) field.Append(ch);
                else
                {
                    if (ch == '\r' && i + 1 < text.Length && text[i + 1] == '\n') i++;
                    if (ch == ',' || row.Count > 0 || field.Length > 0) row.Add(field.ToString());
                    field.Clear();
                    if (ch != ',' && row.Count > 0) { rows.Add(row.ToArray()); row.Clear(); }
                }
            }
            return rows;
        }

        // First row as column names when header is true (empty or repeated ones become F1, F2, ... as the
        // Jet drivers name them); empty fields are NULL; types maps column names to non-text types.
        public static DataTable ToTable(List<string[]> rows, bool header, IDictionary<string, Type> types)
        {
            DataTable table = new DataTable { Locale = CultureInfo.InvariantCulture };
            int width = 0;
            foreach (string[] r in rows) width = Math.Max(width, r.Length);
            for (int c = 0; c < width; c++)
            {
                string name = header && c < rows[0].Length ? rows[0][c].Trim() : "";
                if (name == "" || table.Columns.Contains(name)) name = "F" + (c + 1);
                table.Columns.Add(name, types != null && types.ContainsKey(name) ? types[name] : typeof(string));
            }
            for (int r = header ? 1 : 0; r < rows.Count; r++)
            {
                object[] values = new object[width];
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c] != "") values[c] = rows[r][c];
                table.Rows.Add(values);
            }
            return table;
        }
    }
}
