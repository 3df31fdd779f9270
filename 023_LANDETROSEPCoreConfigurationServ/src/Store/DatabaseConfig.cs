using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Store
{
    /// <summary>
    /// This explains where the configuration information is located at, and where patches are located.
    /// </summary>
    [DataContract()]
    [KnownType(typeof(SqlConfig))]
    public class DatabaseConfig
    {
        [DataMember]
        public DatabaseType DatabaseType
        {
            get;
            set;
        }

        public DatabaseConfig() { }

        public DatabaseConfig(DatabaseType databaseType)
        {
            this.DatabaseType = databaseType;
        }
    }

    /// <summary>
    /// The DatabaseConfig for SQL.
    /// </summary>
    [DataContract()]
    public class SqlConfig : DatabaseConfig
    {
        [DataMember()]
        public bool IsEmbedded
        {
            get;
            set;
        }

        /// <summary>
        /// The read connection string that represents the configuration location of the SQL database.
        /// </summary>
        [DataMember]
        public string ReadConnectionString
        {
            get;
            set;
        }

        /// <summary>
        /// The write connection string that represents the configuration location of the SQL database.
        /// </summary>
        [DataMember]
        public string WriteConnectionString
        {
            get;
            set;
        }

        public SqlConfig() { }

        public SqlConfig(DatabaseType databaseType, string connectionString, bool isEmbedded) : base(databaseType)
        {
            // With a single connection string, reads and writes go to the same database.
            this.ReadConnectionString = connectionString;
            this.WriteConnectionString = connectionString;
            this.IsEmbedded = isEmbedded;
        }
    }
}
