using System;
using System.CodeDom.Compiler;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;
    
namespace LANDETRO.SEP.Store.Repo.Migrations.AssetTracking
{
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed class ChangedDateTimeColumnsToDateTime2 : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(ChangedDateTimeColumnsToDateTime2));
        
        string IMigrationMetadata.Id
        {
            get { return "201708131502218_ChangedDateTimeColumnsToDateTime2"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            AlterColumn("dbo.AntiPhishingSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.SpecificSoftwareEntry", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.AntispywareSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.AntivirusSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.AssetTrackingInfoes", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.Hardware", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.ComputerSystems", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.DisplayAdapters", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.Drives", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.NetworkCards", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.HardwareDevices", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.Memories", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.Motherboards", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.AssetTrackingProcessors", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.StorageDevices", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.UsbDevices", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.AssetTrackingSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.GenericSoftware", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.SpecificSoftware", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.BackupClientSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.DataLossPreventionSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.DeviceAccessControlSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.DiskEncryptionSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.FirewallSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.HealthAgentSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.InstantMessengerSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.P2pSoftware", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.PatchManagementSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.SoftwareDetail", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.SoftwareUpdate", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.UrlFilteringSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.VirtualMachineSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.VpnClientSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
            AlterColumn("dbo.WebBrowserSoftwares", "Timestamp", c => c.DateTime(false, 7, storeType: "datetime2"));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.WebBrowserSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.VpnClientSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.VirtualMachineSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.UrlFilteringSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.SoftwareUpdate", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.SoftwareDetail", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.PatchManagementSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.P2pSoftware", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.InstantMessengerSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.HealthAgentSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.FirewallSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.DiskEncryptionSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.DeviceAccessControlSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.DataLossPreventionSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.BackupClientSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.SpecificSoftware", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.GenericSoftware", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.AssetTrackingSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.UsbDevices", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.StorageDevices", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.AssetTrackingProcessors", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.Motherboards", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.Memories", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.HardwareDevices", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.NetworkCards", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.Drives", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.DisplayAdapters", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.ComputerSystems", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.Hardware", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.AssetTrackingInfoes", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.AntivirusSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.AntispywareSoftwares", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.SpecificSoftwareEntry", "Timestamp", c => c.DateTime(false));
            AlterColumn("dbo.AntiPhishingSoftwares", "Timestamp", c => c.DateTime(false));
        }
    }
}
