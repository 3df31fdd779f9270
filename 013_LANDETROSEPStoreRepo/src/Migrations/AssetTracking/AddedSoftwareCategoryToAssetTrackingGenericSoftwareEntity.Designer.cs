using System.CodeDom.Compiler;
using System.Data.Entity.Migrations;
using System.Data.Entity.Migrations.Infrastructure;
using System.Resources;

namespace LANDETRO.SEP.Store.Repo.Migrations.AssetTracking 
{
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class AddedSoftwareCategoryToAssetTrackingGenericSoftwareEntity : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(AddedSoftwareCategoryToAssetTrackingGenericSoftwareEntity));
        
        string IMigrationMetadata.Id
        {
            get { return "201811131723143_AddedSoftwareCategoryToAssetTrackingGenericSoftwareEntity"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
