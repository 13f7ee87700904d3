// Stand-in for DevExpress.DataAccess.Sql (a report engine's data layer is not rebuilt here): runs
// a query through SqlClient on a connection string and keeps its rows as a named table.
using System.Data;
using System.Data.SqlClient;
using DevExpress.DataAccess.Sql.DataApi;

namespace DevExpress.DataAccess.Sql
{
    public class SqlDataSource
    {
        private readonly DataSet wyniki = new DataSet();

        public SqlDataSource(string connectionString)
        {
            ConnectionString = connectionString;
            Result = new ResultSet(wyniki);
        }

        public string ConnectionString { get; }

        /// <summary>One table for each query filled, named as given; filling a name again adds rows to it.</summary>
        public IResultSet Result { get; }

        public void Fill(string tableName, string sql)
        {
            using (var connection = new SqlConnection(ConnectionString))
            using (var adapter = new SqlDataAdapter(sql, connection))
            {
                adapter.Fill(wyniki, tableName);
            }
        }

        private class ResultSet : IResultSet
        {
            private readonly DataSet dataSet;
            public ResultSet(DataSet dataSet) { this.dataSet = dataSet; }
            public ITable this[string tableName] => new Table(dataSet.Tables[tableName]);
        }

        private class Table : ITable
        {
            private readonly DataTable table;
            public Table(DataTable table) { this.table = table; }
            public IRow this[int rowIndex] => new Row(table.Rows[rowIndex]);
        }

        private class Row : IRow
        {
            private readonly DataRow row;
            public Row(DataRow row) { this.row = row; }
            public object this[string columnName] => row[columnName];
        }
    }
}

namespace DevExpress.DataAccess.Sql.DataApi
{
    /// <summary>The tables that a SqlDataSource filled, by name.</summary>
    public interface IResultSet
    {
        ITable this[string tableName] { get; }
    }

    /// <summary>A filled table's rows, by index.</summary>
    public interface ITable
    {
        IRow this[int rowIndex] { get; }
    }

    /// <summary>A row's values, by column name.</summary>
    public interface IRow
    {
        object this[string columnName] { get; }
    }
}
