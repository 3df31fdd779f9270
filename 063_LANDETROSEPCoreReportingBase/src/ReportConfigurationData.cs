using System.Runtime.Serialization;
using System.ServiceModel;
using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using System.Linq;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Report configuration data
    /// </summary>
    [KnownType("GetDerivedTypes")]
    public partial class ReportConfigData
    {
        /// <summary>
        /// Get or set the configuration GUID
        /// </summary>
        [DataMember]
        public string ConfigurationGuid { get; set; }

        /// <summary>
        /// Return derived types of this class
        /// </summary>
        /// <returns>List of derived types of this class</returns>
        public static IEnumerable<Type> GetDerivedTypes()
        {
            // KnownType calls this to list every loaded subclass, so derived configurations need
            // no attribute here. A subclass is found only if its assembly is already loaded in the
            // current AppDomain.
            Type objType = typeof(ReportConfigData);
            // If any loaded assembly cannot supply all its types, GetTypes throws
            // ReflectionTypeLoadException, and the whole lookup fails rather than skipping that
            // assembly.
            return AppDomain.CurrentDomain.GetAssemblies()
                .SelectMany(assembly => assembly.GetTypes())
                .Where(type => type.IsSubclassOf(objType))
                .ToArray();
        }
    }

    /// <summary>
    /// Identifies the type of the shared access to the report
    /// </summary>
    [DataContract]
    public enum ReportAccessType
    {
        /// <summary>
        /// Private report
        /// </summary>
        [EnumMember]
        Private = 0,

        /// <summary>
        /// Public report
        /// </summary>
        [EnumMember]
        Public = 1,

        /// <summary>
        /// Shared report
        /// </summary>
        [EnumMember]
        Shared = 2,
    }
}
