using System;
using System.Configuration;
using System.Data;

using MySqlConnector;

namespace DataAccessLayer
{
    /// <summary>
    /// Program Name : AccessDB
    /// Description : Gives a page its data manager over the connection string "Security" in Web.config
    /// </summary>
    public class AccessDB
    {
        public DBManager dbManager = new DBManager(ConfigurationManager.ConnectionStrings["Security"].ConnectionString);
    }

    /// <summary>
    /// Program Name : DBManager
    /// Description : Holds one connection and the parameters of the next command
    /// </summary>
    public class DBManager : IDisposable
    {
        private readonly string connectionString;
        private MySqlConnection connection;

        public DBManager(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// The parameters of the last command; output values can be read here after the call.
        /// </summary>
        public MySqlParameter[] Parameters { get; private set; }

        /// <summary>
        /// Opens the connection, or keeps it when it is open already.
        /// </summary>
        public void Open()
        {
            if (connection == null)
            {
                connection = new MySqlConnection(connectionString);
            }
            if (connection.State != ConnectionState.Open)
            {
                connection.Open();
            }
        }

        public void CreateParameters(int paramsCount)
        {
            Parameters = new MySqlParameter[paramsCount];
        }

        /// <param name="direction">A ParameterDirection name: "Input" or "Output"</param>
        /// <param name="size">The size of an output value; 0 leaves it unset</param>
        public void AddParameters(int index, string paramName, object objValue, string direction, int size)
        {
            MySqlParameter parameter = new MySqlParameter(paramName, objValue);
            parameter.Direction = (ParameterDirection)Enum.Parse(typeof(ParameterDirection), direction);
            if (size > 0)
            {
                parameter.Size = size;
            }
            Parameters[index] = parameter;
        }

        public DataSet ExecuteDataSet(CommandType commandType, string commandText)
        {
            DataSet ds = new DataSet();
            using (MySqlDataAdapter adapter = new MySqlDataAdapter(CreateCommand(commandType, commandText)))
            {
                adapter.Fill(ds);
            }
            return ds;
        }

        public int ExecuteNonQuery(CommandType commandType, string commandText)
        {
            using (MySqlCommand command = CreateCommand(commandType, commandText))
            {
                return command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Commits the work of this connection. Outside an explicit transaction MariaDB commits each
        /// statement itself, and then this changes nothing.
        /// </summary>
        public void CommitTransaction()
        {
            using (MySqlCommand command = new MySqlCommand("COMMIT", connection))
            {
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Closes the connection; a later Open opens it again.
        /// </summary>
        public void Dispose()
        {
            if (connection != null)
            {
                connection.Close();
            }
        }

        private MySqlCommand CreateCommand(CommandType commandType, string commandText)
        {
            MySqlCommand command = new MySqlCommand(commandText, connection);
            command.CommandType = commandType;
            command.Parameters.AddRange(Parameters);
            return command;
        }
    }
}
