/*
 * This is the shared base for the asset tracking contexts. It declares the hardware and software
 * entity sets and forwards connection arguments to DbContext. Its model setup adds the SQL column
 * type convention only on a SqlConnection. It then configures the one-to-many links from
 * AssetTrackingHardware to its device collections and from AssetTrackingSpecificSoftware to its
 * P2pSoftware collection, which both derived contexts inherit.
 */
using System;
using System.Data.Entity;
using System.Linq.Expressions;
using LANDETRO.SEP.Store.Base;
using Data = LANDETRO.SEP.Store.Base.Data;
namespace LANDETRO.SEP.Store.Repo.Context.AssetTracking
{
  #region BaseAssetTrackingDbContext Class
  public abstract class BaseAssetTrackingDbContext : DbContext
  {
    #region Constructors

    /// <summary>
    /// The flag is handed to DbContext and decides whether disposing the context disposes the
    /// connection.
    /// </summary>
    public BaseAssetTrackingDbContext(System.Data.Common.DbConnection connection, bool contextOwnsConnection)
      : base(connection, contextOwnsConnection)
    {
    }

    public BaseAssetTrackingDbContext(string connectionString)
      : base(connectionString)
    {

    }

    #endregion

    #region Entity Sets

    /// <summary>
    /// DbContext fills each public settable set property on construction, whether it is written on
    /// one line or spread across several.
    /// </summary>
    public virtual DbSet<Data.AntiPhishingSoftware> AntiPhishingSoftwares
    {
      get;
      set;
    }

    public virtual DbSet<Data.AntispywareSoftware> AntispywareSoftwares
    {
      get;
      set;
    }

    public virtual DbSet<Data.AntivirusSoftware> AntivirusSoftwares { get; set; }

    public virtual DbSet<Data.AssetTrackingInfo> AssetTrackingInfoes { get; set; }

    public virtual DbSet<Data.AssetTrackingProcessor> AssetTrackingProcessors { get; set; }

    public virtual DbSet<Data.AssetTrackingSoftware> AssetTrackingSoftwares { get; set; }

    public virtual DbSet<Data.BackupClientSoftware> BackupClientSoftwares { get; set; }

    public virtual DbSet<Data.ComputerSystem> ComputerSystems { get; set; }

    public virtual DbSet<Data.DataLossPreventionSoftware> DataLossPreventionSoftwares
    {
      get;
      set;
    }

    public virtual DbSet<Data.DeviceAccessControlSoftware> DeviceAccessControlSoftwares
    {
      get;
      set;
    }

    public virtual DbSet<Data.DiskEncryptionSoftware> DiskEncryptionSoftwares
    {
      get;
      set;
    }

    public virtual DbSet<Data.DisplayAdapter> DisplayAdapters
    {
      get;
      set;
    }

    public virtual DbSet<Data.Drive> Drives { get; set; }

    public virtual DbSet<Data.FirewallSoftware> FirewallSoftwares { get; set; }

    /// <summary>
    /// The property name drops the AssetTracking prefix of the mapped type, as Hardwares does next.
    /// </summary>
    public virtual DbSet<Data.AssetTrackingGenericSoftware> GenericSoftwares { get; set; }

    public virtual DbSet<Data.AssetTrackingHardware> Hardwares { get; set; }

    public virtual DbSet<Data.HardwareDevice> HardwareDevices { get; set; }

    public virtual DbSet<Data.HealthAgentSoftware> HealthAgentSoftwares { get; set; }

    public virtual DbSet<Data.InstantMessengerSoftware> InstantMessengerSoftwares { get; set; }

    public virtual DbSet<Data.Memory> Memories { get; set; }

    public virtual DbSet<Data.Motherboard> Motherboards { get; set; }

    public virtual DbSet<Data.NetworkCard> NetworkCards { get; set; }

    /// <summary>
    /// The property is singular, unlike its neighbours, and shares its name with the collection
    /// configured at the end of the model setup.
    /// </summary>
    public virtual DbSet<Data.P2pSoftware> P2pSoftware { get; set; }

    public virtual DbSet<Data.PatchManagementSoftware> PatchManagementSoftwares
    {
      get;
      set;
    }

    public virtual DbSet<Data.AssetTrackingSoftwareDetail> SoftwareDetails { get; set; }

    public virtual DbSet<Data.AssetTrackingSoftwareUpdate> SoftwareUpdates { get; set; }

    public virtual DbSet<Data.AssetTrackingSpecificSoftware> SpecificSoftwares { get; set; }

		/// <summary>
		/// This set maps Data.Software, a different type from the AssetTrackingSpecificSoftware
		/// behind SpecificSoftwares, even though the names are close.
		/// </summary>
		public virtual DbSet<Data.Software> SpecificSoftwareEntries { get; set; }

    public virtual DbSet<Data.StorageDevice> StorageDevices { get; set; }

    public virtual DbSet<Data.UrlFilteringSoftware> UrlFilteringSoftwares { get; set; }

    public virtual DbSet<Data.UsbDevice> UsbDevices { get; set; }

    public virtual DbSet<Data.VirtualMachineSoftware> VirtualMachineSoftwares { get; set; }

    public virtual DbSet<Data.VpnClientSoftware> VpnClientSoftwares { get; set; }

    public virtual DbSet<Data.WebBrowserSoftware> WebBrowserSoftwares { get; set; }

    #endregion

    #region OnCreate Implementation		
    /// <summary>
    /// Model configuration shared with the derived contexts
    /// </summary>
    /// <param name="modelBuilder"></param>
    protected override void OnModelCreating(DbModelBuilder modelBuilder)
    {
      //Sets the convention
      if (Database.Connection is System.Data.SqlClient.SqlConnection)
        modelBuilder.Conventions.Add(new SqlColumnTypeAttributeConvention());




      // HasMany marks this collection on AssetTrackingHardware as the many end and leaves the
      // other end to EF conventions. The following calls that add WithOptional make the child's
      // Hardware navigation the inverse. That inverse is optional, so a drive, hardware device or
      // USB device can exist without a hardware row, and its key column allows null.
      modelBuilder.Entity<Data.AssetTrackingHardware>().HasMany(e => e.DisplayAdapters);

      //for some reason EF doesn't recognize this as a One-to-Many relationship automatically so we have to specify this manually
      modelBuilder.Entity<Data.AssetTrackingHardware>().HasMany(e => e.Drives).WithOptional(e => e.Hardware);

      //for some reason EF doesn't recognize this as a One-to-Many relationship automatically so we have to specify this manually
      modelBuilder.Entity<Data.AssetTrackingHardware>().HasMany(e => e.HardwareDevices).WithOptional(e => e.Hardware);

      // Like the display adapters, storage devices get no explicit inverse, so the other end comes
      // from conventions.
      modelBuilder.Entity<Data.AssetTrackingHardware>().HasMany(e => e.StorageDevices);

      //for some reason EF doesn't recognize this as a One-to-Many relationship automatically so we have to specify this manually
      modelBuilder.Entity<Data.AssetTrackingHardware>().HasMany(e => e.UsbDevices).WithOptional(e => e.Hardware);

      // This applies the same one-sided HasMany to the P2pSoftware collection on
      // AssetTrackingSpecificSoftware.
      modelBuilder.Entity<Data.AssetTrackingSpecificSoftware>().HasMany(e => e.P2pSoftware);
    }
    #endregion
  }
  #endregion





}
