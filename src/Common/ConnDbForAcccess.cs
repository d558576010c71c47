// 通过 OleDb（Jet 4.0）查询 Access 数据库。
using System.Data;
using System.Data.OleDb;

namespace ACCESS连接类
{
    public class ConnDbForAcccess
    {
        private OleDbConnection connection;

        public ConnDbForAcccess(string path)
        {
            connection = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + path);
        }

        public DataTable SelectToDataTable(string sql)
        {
            DataTable dt = new DataTable();
            new OleDbDataAdapter(sql, connection).Fill(dt);
            return dt;
        }
    }
}
