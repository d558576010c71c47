// Stand-in for System.Data.OleDb: Mono's `new OleDbConnection()` throws NotImplementedException, and there are
// no Jet/ACE providers on Linux. Compiled into the program, it takes the place of System.Data's types of the
// same names (warning CS0436, expected). Only the members this program calls. Excel files (an "Excel" connection
// string or an .xls/.xlsx data source) are read with NPOI: sheets are the tables `Sheet$`, cells give their text.
// Access files are read with mdbtools (mdb-tables, mdb-schema, mdb-export). A query is a simple SELECT
// (columns or *, one table, optional WHERE and ORDER BY), evaluated here with DataView's expression syntax.
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
    public static class OleDbSchemaGuid
    {
        public static readonly Guid Tables = Guid.NewGuid();
        public static readonly Guid Columns = Guid.NewGuid();
    }

    public class OleDbException : DbException
    {
        public OleDbException(string message) : base(message) { }
    }

    public class OleDbCommand
    {
        public string CommandText { get; set; }
        public OleDbConnection Connection { get; set; }
    }

    public class OleDbDataAdapter
    {
        public OleDbDataAdapter() { }
        public OleDbDataAdapter(string selectCommandText, string selectConnectionString)
            : this(selectCommandText, new OleDbConnection(selectConnectionString)) { }
        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            SelectCommand = new OleDbCommand { CommandText = selectCommandText, Connection = selectConnection };
        }

        public OleDbCommand SelectCommand { get; set; }

        public int Fill(DataTable dataTable)
        {
            DataTable result = SelectCommand.Connection.Select(SelectCommand.CommandText);
            dataTable.Load(result.CreateDataReader());
            return result.Rows.Count;
        }
    }

    public class OleDbConnection : IDisposable
    {
        static readonly Regex selectSql = new Regex(
            @"^\s*select\s+(?<cols>.+?)\s+from\s+(?:\[(?<table>(?:[^\]]|\]\])+)\]|(?<table>[^\s\[\];]+))" +
            @"(?:\s+where\s+(?<where>.+?))?(?:\s+order\s+by\s+(?<order>.+?))?\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.Singleline);

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { ConnectionString = connectionString; }

        public string ConnectionString { get; set; }
        public ConnectionState State { get; private set; }

        DbConnectionStringBuilder Settings { get { return new DbConnectionStringBuilder { ConnectionString = ConnectionString }; } }
        string DataSource { get { return Settings["Data Source"].ToString(); } }
        string ExtendedProperties { get { object v; return Settings.TryGetValue("Extended Properties", out v) ? v.ToString() : ""; } }
        bool IsExcel { get { return ExtendedProperties.Contains("Excel") || Regex.IsMatch(DataSource, @"\.xls[xm]?$", RegexOptions.IgnoreCase); } }

        public void Open()
        {
            if (!File.Exists(DataSource)) throw new OleDbException("Could not find file '" + DataSource + "'.");
            State = ConnectionState.Open;
        }

        public void Close() { State = ConnectionState.Closed; }
        public void Dispose() { Close(); }

        public DataTable GetSchema(string collectionName)
        {
            return GetOleDbSchemaTable(collectionName == "Columns" ? OleDbSchemaGuid.Columns : OleDbSchemaGuid.Tables, null);
        }

        // The OLE DB layout: TABLE_NAME is column 2 of both rowsets. Tables restricts nothing (all are TABLE);
        // Columns may be restricted to one table by restrictions[2].
        public DataTable GetOleDbSchemaTable(Guid schema, object[] restrictions)
        {
            DataTable result = new DataTable();
            foreach (string name in new[] { "TABLE_CATALOG", "TABLE_SCHEMA", "TABLE_NAME" }) result.Columns.Add(name);
            if (schema == OleDbSchemaGuid.Tables)
            {
                result.Columns.Add("TABLE_TYPE");
                foreach (string table in TableNames()) result.Rows.Add(null, null, table, "TABLE");
                return result;
            }
            result.Columns.Add("COLUMN_NAME");
            result.Columns.Add("ORDINAL_POSITION", typeof(long));
            string only = restrictions == null ? null : restrictions[2] as string;
            foreach (string table in TableNames())
            {
                if (only != null && !string.Equals(only, table, StringComparison.OrdinalIgnoreCase)) continue;
                foreach (DataColumn column in LoadTable(table).Columns)
                    result.Rows.Add(null, null, table, column.ColumnName, column.Ordinal + 1);
            }
            return result;
        }

        internal DataTable Select(string sql)
        {
            Match m = selectSql.Match(sql);
            if (!m.Success) throw new OleDbException("Invalid SQL statement; expected 'DELETE', 'INSERT', 'PROCEDURE', 'SELECT', or 'UPDATE'.");
            DataTable table = LoadTable(m.Groups["table"].Value.Replace("]]", "]"));
            try
            {
                DataView view = new DataView(table, m.Groups["where"].Value, m.Groups["order"].Value, DataViewRowState.CurrentRows);
                string cols = m.Groups["cols"].Value.Trim();
                if (cols == "*") return view.ToTable();
                return view.ToTable(false, Array.ConvertAll(cols.Split(','), c => c.Trim().TrimStart('[').TrimEnd(']')));
            }
            catch (Exception ex) when (ex is DataException || ex is ArgumentException)
            {
                throw new OleDbException(ex.Message);
            }
        }

        List<string> TableNames()
        {
            if (!IsExcel)
                return new List<string>(Run("mdb-tables", "-1 " + Quote(DataSource)).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries));
            IWorkbook book = ReadWorkbook();
            List<string> names = new List<string>();
            for (int i = 0; i < book.NumberOfSheets; i++) names.Add(book.GetSheetName(i) + "$");
            return names;
        }

        DataTable LoadTable(string name)
        {
            if (!IsExcel)
            {
                name = TableNames().Find(t => string.Equals(t, name, StringComparison.OrdinalIgnoreCase)) ?? name;
                Dictionary<string, Type> types = new Dictionary<string, Type>();
                foreach (Match m in Regex.Matches(Run("mdb-schema", "-T " + Quote(name) + " " + Quote(DataSource)),
                    @"^\s*\[(.+?)\]\s+(Long Integer|Integer|Byte|Single|Double|Currency|Numeric)\b", RegexOptions.Multiline))
                    types[m.Groups[1].Value] = m.Groups[2].Value.Contains("Integer") || m.Groups[2].Value == "Byte" ? typeof(int) : typeof(double);
                string csv = Run("mdb-export", "-T \"%Y-%m-%d %H:%M:%S\" " + Quote(DataSource) + " " + Quote(name));
                return TextTable.ToTable(TextTable.ParseCsv(csv), true, types);
            }
            IWorkbook book = ReadWorkbook();
            ISheet sheet = book.GetSheet(name.TrimEnd('$'));
            if (sheet == null) throw new OleDbException("The Microsoft Access database engine could not find the object '" + name + "'.");
            DataFormatter formatter = new DataFormatter();
            IFormulaEvaluator evaluator = book.GetCreationHelper().CreateFormulaEvaluator();
            int first, last;
            Microsoft.Office.Interop.Excel.Worksheet.ColumnSpan(sheet, out first, out last);
            List<string[]> rows = new List<string[]>();
            for (int r = sheet.FirstRowNum; r <= sheet.LastRowNum && first < last; r++)
            {
                IRow row = sheet.GetRow(r);
                string[] texts = new string[last - first];
                for (int c = first; c < last; c++)
                {
                    ICell cell = row == null ? null : row.GetCell(c);
                    texts[c - first] = cell == null ? "" : formatter.FormatCellValue(cell, evaluator);
                }
                rows.Add(texts);
            }
            return TextTable.ToTable(rows, !Regex.IsMatch(ExtendedProperties, @"HDR\s*=\s*NO", RegexOptions.IgnoreCase), null);
        }

        IWorkbook ReadWorkbook()
        {
            using (FileStream fs = new FileStream(DataSource, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                return WorkbookFactory.Create(fs);
        }

        static string Quote(string s) { return "\"" + s + "\""; }

        // Runs an mdbtools program; its error text becomes the exception's message.
        static string Run(string tool, string args)
        {
            ProcessStartInfo info = new ProcessStartInfo(tool, args)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8
            };
            using (Process p = Process.Start(info))
            {
                var error = p.StandardError.ReadToEndAsync();
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                if (p.ExitCode != 0) throw new OleDbException(error.Result.Trim());
                return output;
            }
        }
    }
}
