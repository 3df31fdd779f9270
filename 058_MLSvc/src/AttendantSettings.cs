/*
 * A typed DataSet that holds one table, PlugIn, with Path, StartupObject and Enabled columns. The
 * constructor builds the table and adds it to Tables, so loading or saving the DataSet as XML
 * fills or writes that table, and each PlugInRow reads its values through the column objects of
 * the table that owns it.
 */
namespace ML.Svc
{
    using System;
    using System.Data;

    /// <summary>
    /// Typed settings of the host, read from ASettings.xml in the settings folder: one PlugIn row a
    /// plug-in, in start order.
    /// </summary>
    public class AttendantSettings : DataSet
    {
        /// <summary>
        /// Created once in the constructor; the PlugIn property returns this same instance, which
        /// is also the one held in Tables.
        /// </summary>
        private readonly PlugInDataTable tablePlugIn;

        public AttendantSettings()
        {
            // DataSetName and TableName give the XML root and row element names when the DataSet
            // is read or written as XML.
            DataSetName = "AttendantSettings";
            tablePlugIn = new PlugInDataTable();
            Tables.Add(tablePlugIn);
        }

        public PlugInDataTable PlugIn
        {
            get { return tablePlugIn; }
        }

        /// <summary>
        /// The plug-ins: assembly path, plug-in type and whether it is started.
        /// </summary>
        public class PlugInDataTable : TypedTableBase<PlugInRow>
        {
            public PlugInDataTable()
            {
                TableName = "PlugIn";
                PathColumn = Columns.Add("Path", typeof(string));
                StartupObjectColumn = Columns.Add("StartupObject", typeof(string));
                EnabledColumn = Columns.Add("Enabled", typeof(bool));
            }

            public DataColumn PathColumn { get; }

            public DataColumn StartupObjectColumn { get; }

            public DataColumn EnabledColumn { get; }

            /// <summary>
            /// These overrides make the table build PlugInRow objects for new rows and
            /// PlugInDataTable instances when it is cloned, which is what lets the PlugInRow
            /// constructor cast its Table.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new PlugInDataTable();
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new PlugInRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(PlugInRow);
            }
        }

        public class PlugInRow : DataRow
        {
            private readonly PlugInDataTable tablePlugIn;

            internal PlugInRow(DataRowBuilder rb) : base(rb)
            {
                // Table is the owning table set through the builder, and rows are built by
                // PlugInDataTable.NewRowFromBuilder, so this cast holds.
                tablePlugIn = (PlugInDataTable)Table;
            }

            /// <summary>
            /// If a column was never set, it holds DBNull, and these getters' casts then throw
            /// InvalidCastException.
            /// </summary>
            public string Path
            {
                get { return (string)this[tablePlugIn.PathColumn]; }
                set { this[tablePlugIn.PathColumn] = value; }
            }

            public string StartupObject
            {
                get { return (string)this[tablePlugIn.StartupObjectColumn]; }
                set { this[tablePlugIn.StartupObjectColumn] = value; }
            }

            public bool Enabled
            {
                get { return (bool)this[tablePlugIn.EnabledColumn]; }
                set { this[tablePlugIn.EnabledColumn] = value; }
            }
        }
    }
}
