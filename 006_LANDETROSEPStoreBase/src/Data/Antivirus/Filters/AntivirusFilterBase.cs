/*
 * Abstract root of the antivirus filter contracts. The KnownType list lets DataContractSerializer
 * accept each listed concrete filter, including three closed InclusionFilter types, wherever an
 * AntivirusFilterBase is declared.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Store.Base.Data.Antivirus.Filters
{
    [KnownType(typeof(InclusionFilter<string>))]
    [KnownType(typeof(InclusionFilter<ObjectStatus>))]
    [KnownType(typeof(InclusionFilter<StorageLocation>))]
    [KnownType(typeof(DateFoundFilter))]
    [KnownType(typeof(DaldarioIdFilter))]
    [KnownType(typeof(DescriptionFilter))]
    [KnownType(typeof(FileNameFilter))]
    [KnownType(typeof(HostNameFilter))]
    [KnownType(typeof(LastCheckDatabaseFilter))]
    [KnownType(typeof(ObjectStatusFilter))]
    [KnownType(typeof(RestorePathFilter))]
    [KnownType(typeof(StorageLocationFilter))]
    [KnownType(typeof(UserNameFilter))]
    [KnownType(typeof(VirusNameFilter))]
    [DataContract]
    public abstract class AntivirusFilterBase : IAntivirusFilterCategory
    {
        /// <summary>
        /// Subclasses supply FilterType. A new filter subclass must also join the KnownType list
        /// above, or serializing it through this base fails.
        /// </summary>
        [DataMember]
        public abstract AntivirusEntryType FilterType{get;protected set;}
    }

}
