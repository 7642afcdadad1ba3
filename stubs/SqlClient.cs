// Stand-in for the System.Data.SqlClient members the program calls: SQL Server can't run here,
// so each call is handed on to MariaDB through MySqlConnector. Compiled into the program, these
// types take precedence over System.Data's own of the same names.
using System.Collections.Generic;
using System.Data.SqlTypes;
using MySqlConnector;

namespace System.Data.SqlClient
{
    /// <summary>
    /// This SqlConnection is not a DbConnection and has no State or ConnectionString, unlike the
    /// library's.
    /// </summary>
    public class SqlConnection : IDisposable
    {
        internal readonly MySqlConnection connection;

        public SqlConnection(string connectionString)
        {
            connection = new MySqlConnection(connectionString);
        }

        public void Open() => connection.Open();

        public void Close() => connection.Close();

        public void Dispose() => connection.Dispose();
    }

    public class SqlParameter
    {
        public SqlParameter() { }

        public SqlParameter(string parameterName, object value)
        {
            ParameterName = parameterName;
            Value = value;
        }

        public string ParameterName { get; set; }
        public object Value { get; set; }
    }

    public class SqlParameterCollection : List<SqlParameter>
    {
    }

    public class SqlCommand
    {
        private readonly MySqlCommand command;

        public SqlCommand(string commandText, SqlConnection connection)
        {
            command = new MySqlCommand(commandText, connection.connection);
        }

        public CommandType CommandType
        {
            get => command.CommandType;
            set => command.CommandType = value;
        }

        public SqlParameterCollection Parameters { get; } = new SqlParameterCollection();

        public object ExecuteScalar() => WithParameters().ExecuteScalar();

        public SqlDataReader ExecuteReader() => new SqlDataReader(WithParameters().ExecuteReader());

        public int ExecuteNonQuery() => WithParameters().ExecuteNonQuery();

        private MySqlCommand WithParameters()
        {
            command.Parameters.Clear();
            foreach (var parameter in Parameters)
                command.Parameters.AddWithValue(parameter.ParameterName, parameter.Value);
            return command;
        }
    }

    /// <summary>
    /// This SqlDataReader has no Dispose, unlike the library's, which is IDisposable through
    /// DbDataReader.
    /// </summary>
    public class SqlDataReader
    {
        private readonly MySqlDataReader reader;

        internal SqlDataReader(MySqlDataReader reader)
        {
            this.reader = reader;
        }

        public bool HasRows => reader.HasRows;

        public int VisibleFieldCount => reader.VisibleFieldCount;

        public bool Read() => reader.Read();

        public string GetString(int i) => reader.GetString(i);

        public int GetInt32(int i) => reader.GetInt32(i);

        public object GetValue(int i) => reader.GetValue(i);

        public SqlMoney GetSqlMoney(int i) => new SqlMoney(reader.GetDecimal(i));

        public void Close() => reader.Close();
    }
}
