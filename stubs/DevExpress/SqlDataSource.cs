// Stand-in for DevExpress.DataAccess.Sql (a report engine's data layer is not rebuilt here): runs
// a query through SqlClient on a connection string and keeps its rows as a named table.
using System.Data;
using System.Data.SqlClient;

namespace DevExpress.DataAccess.Sql
{
    public class SqlDataSource
    {
        public SqlDataSource(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; }

        /// <summary>One table for each query filled, named as given; filling a name again adds rows to it.</summary>
        public DataSet Result { get; } = new DataSet();

        public void Fill(string tableName, string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var adapter = new SqlDataAdapter(sql, connection))
            {
                adapter.Fill(Result, tableName);
            }
        }
    }
}
