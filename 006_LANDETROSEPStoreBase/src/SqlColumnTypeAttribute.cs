/*
 * Lets a property name its SQL column type through an attribute. Once the convention is added to
 * an Entity Framework model's conventions, it reads each such attribute and sets that type on the
 * mapped column.
 */
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.Entity.ModelConfiguration.Configuration;
using System.Data.Entity.Infrastructure;
using System;

namespace LANDETRO.SEP.Store.Base
{
    public class SqlColumnTypeAttribute : Attribute
    {
        public SqlColumnTypeAttribute(string columnType = null)
        {
            this.ColumnType = columnType;
        }

        public string ColumnType { get; private set; }
    }

    public class SqlColumnTypeAttributeConvention : PrimitivePropertyAttributeConfigurationConvention<SqlColumnTypeAttribute>
    {
        public override void Apply(ConventionPrimitivePropertyConfiguration configuration, SqlColumnTypeAttribute attribute)
        {
            // A null or blank type, which is what the default argument gives, leaves the column
            // with the type Entity Framework would choose.
            if (!string.IsNullOrWhiteSpace(attribute.ColumnType))
            {
                configuration.HasColumnType(attribute.ColumnType);
            }
        }
    }
}
