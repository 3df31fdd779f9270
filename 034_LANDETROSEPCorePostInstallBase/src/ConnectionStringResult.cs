using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.PostInstall.Base
{
    /// <summary>
    /// Validated result
    /// </summary>
    public enum ConnectionStringResultType
    {
        /// <summary>
        /// OK, No Problems
        /// </summary>
        Successful = 0,

        /// <summary>
        /// Invalid format of the provided connection string
        /// </summary>
        InvalidFormat,

        /// <summary>
        /// Unable to reach the database server
        /// </summary>
        ServerNotFound,

        /// <summary>
        /// The database was not found in the provided database server
        /// </summary>
        DatabaseNotFound,

        /// <summary>
        /// The credentials provided are incorrect
        /// </summary>
        InvalidCredentials,

        /// <summary>
        /// It was not possible alter database's schema
        /// </summary>
        AlterSchemaAccessDenied,

        /// <summary>
        /// TheDatabase is already an running instance of SEP Manager
        /// </summary>
        DatabaseInUse,

        /// <summary>
        /// Unknown database connectivity failure
        /// </summary>
        Unknown,

        /// <summary>
        /// The connection string can be reused
        /// </summary>
        Reuse,

        /// <summary>
        /// The connection string is already given for another database
        /// </summary>
        Duplicate
    }

    /// <summary>
    /// Validation result
    /// </summary>
    [DataContract]
    public class ConnectionStringResult
    {
        /// <summary>
        /// Used to initialize a new object of Connection String Result type
        /// </summary>
        public ConnectionStringResult()
        {
            // A new result reads as Successful until validation sets another outcome, so a caller
            // that only fills in failures gets success by default.
            ResultType = ConnectionStringResultType.Successful;
            // NewConnectionString starts empty rather than null, so it serializes as an empty
            // string when validation produced no replacement. DuplicateAsDb is left at its
            // default, ConfigurationServices, the first DbType member.
            NewConnectionString = string.Empty;
        }

        /// <summary>
        /// Indicate the special type of validation done to the connection the provided connection string
        /// </summary>
        [DataMember]
        public ConnectionStringResultType ResultType { get; set; }

        /// <summary>
        /// Provide the new connection string after fix the connection string based on certain validation rules
        /// </summary>
        [DataMember]
        public string NewConnectionString { get; set; }

        /// <summary>
        /// Provide the database type where the new connection string should be duplicated in.
        /// </summary>
        [DataMember]
        public LANDETRO.SEP.Core.PostInstall.Base.DbType DuplicateAsDb { get; set; }
    }
}
