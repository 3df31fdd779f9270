namespace LANDETRO.SEP.Core.ConfigurationService.Dal.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.3-40302")]
    public sealed partial class AddedEndPointControlServiceToAlraDex : IMigrationMetadata {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedEndPointControlServiceToAlraDex));
        
        string IMigrationMetadata.Id {
            get { return "201708221300551_AddedEndPointControlServiceToAlraDex"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return Resources.GetString("Target"); }
        }
    }
}
