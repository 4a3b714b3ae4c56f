/*
 * Base for repositories that run raw SQL against SQL Server. ExecuteNonQuery opens and disposes
 * its own connection on each call, while GetReader passes ownership of the connection to the
 * returned reader. The static helpers build commands and parameters and map DBNull back to null.
 * Without a connection string, the local SqlExpress Deployment database is used with Windows
 * authentication.
 */
namespace Jalridor.DeploymentWorkFlow.Repositories
{
    using System;
    using System.Data.SqlClient;
    using System.Data;

    public abstract class SqlHelper
    {
        private const string DefaultConnectionString = "Server=.\\SqlExpress;Database=Deployment;Integrated Security=True;";
        private readonly string connectionString;

        protected SqlHelper()
            : this(DefaultConnectionString)
        {
        }

        protected SqlHelper(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>
        /// Maps a column value to a string: DBNull becomes null and any other value is cast, so a
        /// non-string column throws InvalidCastException.
        /// </summary>
        public static string GetValue(Object databaseValue)
        {
            if (databaseValue is DBNull)
            {
                return null;
            }

            return (string)databaseValue;
        }

        protected static SqlCommand GetCommand(
            SqlConnection connection,
            string commandText,
            params SqlParameter[] parameters)
        {
            var command = new SqlCommand(commandText, connection);
            foreach (var parameter in parameters)
            {
                command.Parameters.Add(parameter);
            }

            return command;
        }

        protected static SqlParameter GetNvarcharParameter(
            string name,
            string value)
        {
            var parameter = new SqlParameter();
            parameter.ParameterName = name;
            // Null and empty strings are both stored as SQL NULL, so an empty string written here
            // reads back through GetValue as null.
            if (string.IsNullOrEmpty(value))
            {
                parameter.Value = DBNull.Value;
            }
            else
            {
                parameter.Value = value;
            }

            return parameter;
        }

        protected void ExecuteNonQuery(
            string commandText,
            params SqlParameter[] parameters)
        {
            // The connection opens only after the command and its parameters are built, and both
            // are disposed whether the statement succeeds or throws.
            using (var connection = new SqlConnection(this.connectionString))
            {
                using (SqlCommand command = GetCommand(
                    connection,
                    commandText,
                    parameters))
                {
                    connection.Open();
                    command.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// The connection is disposed here only when the query fails. Otherwise
        /// CommandBehavior.CloseConnection ties it to the reader, so callers must dispose the
        /// reader.
        /// </summary>
        protected SqlDataReader GetReader(
            string commandText,
            params SqlParameter[] parameters)
        {
            var connection = new SqlConnection(this.connectionString);
            try
            {
                using (SqlCommand command = GetCommand(
                    connection,
                    commandText,
                    parameters))
                {
                    connection.Open();
                    // The reader is returned from inside the using, so the command is disposed
                    // while the connection stays open for the reader.
                    return command.ExecuteReader(
                        CommandBehavior.CloseConnection);
                }
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }
    }
}
