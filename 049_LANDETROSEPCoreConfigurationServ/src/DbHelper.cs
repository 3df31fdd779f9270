/*
 * Detaches a database from the LocalDB v11.0 instance by running sp_detach_db while connected to
 * master, and returns whether the call succeeded. Any exception from connecting or executing is
 * logged under the "ConfigurationDal" category and turned into a false result, so callers never
 * see the exception.
 */
using LANDETRO.Common.Utilities;
using System;
using System.Data;

namespace LANDETRO.SEP.Core.ConfigurationService.Dal
{
    public static class DbHelper
    {
        const string CAT = "ConfigurationDal";
        public static bool DeleteDatabase(string databaseName)
        {
            try
            {
                using (var conn = new System.Data.SqlClient.SqlConnection(@"Data Source=(LocalDB)\v11.0;Initial Catalog=master;Integrated Security=True"))
                {
                    conn.Open();
                    using (var com = conn.CreateCommand())
                    {
                        com.CommandType = CommandType.Text;
                        // sp_detach_db removes the database from the instance but leaves its data
                        // and log files on disk.
                        com.CommandText = @"EXEC sp_detach_db @dbname";
                        // A null name is sent as DBNull rather than omitted, so the parameter is
                        // always declared for the statement.
                        com.Parameters.AddWithValue("@dbname", (object)databaseName ?? DBNull.Value);
                        com.ExecuteNonQuery();
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Logger.Error("DeleteDatabase: {0}", CAT, ex.ToString());
                return false;
            }
        }
    }
}
