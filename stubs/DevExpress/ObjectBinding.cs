// Stands in for DevExpress.DataAccess.ObjectBinding (DevExpress DataAccess v15.1, commercial): the
// object data source a report binds to; DataSource holds the bound object (or only its type at
// design time).
using System.ComponentModel;

namespace DevExpress.DataAccess.ObjectBinding
{
    public class ObjectDataSource : Component, ISupportInitialize
    {
        public object DataSource { get; set; }

        public string Name { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }
}
