using MySqlConnector;
using System;
using System.Configuration;
using System.Data;

namespace IxneNia.DAL
{
    /// <summary>
    /// Runs one stored procedure on the "IxneNia" connection string of the config and returns its
    /// result sets. Parameters come as name, value pairs; a null value goes in as NULL.
    /// </summary>
    public static class DBHelper
    {
        public static DataSet ExecuteProcedure(string procedure, params object[] nameValues)
        {
            DataSet ds = new DataSet();
            using (MySqlConnection con = new MySqlConnection(ConfigurationManager.ConnectionStrings["IxneNia"].ConnectionString))
            using (MySqlCommand cmd = new MySqlCommand(procedure, con))
            {
                cmd.CommandType = CommandType.StoredProcedure;
                for (int i = 0; i < nameValues.Length; i += 2)
                {
                    cmd.Parameters.AddWithValue((string)nameValues[i], nameValues[i + 1] ?? DBNull.Value);
                }
                new MySqlDataAdapter(cmd).Fill(ds);
            }
            return ds;
        }
    }
}
