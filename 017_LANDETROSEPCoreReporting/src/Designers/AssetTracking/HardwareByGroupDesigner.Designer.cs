#pragma warning disable 1591

namespace LANDETRO.SEP.Core.Reporting.Designers.AssetTracking
{
    using LANDETRO.SEP.Core.Reporting.Designers.AssetTracking.Models;

    partial class HardwareByGroupDesigner
    {
        private const string _cat = "HardwareByGroupDesigner";

        private System.ComponentModel.IContainer components = null;

        private System.Windows.Forms.BindingSource HardwareByGroupBindSource;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.HardwareByGroupBindSource = new System.Windows.Forms.BindingSource(this.components);
            this.HardwareByGroupBindSource.DataSource = typeof(HardwareByGroupModel);
            this.Bands.Add(TableLayout.Caption(this.HardwareByGroupBindSource, "GroupsHeader", "Group(s):", "GroupNamesSummary"));
            this.Bands.AddRange(TableLayout.HardwareTable(this.HardwareByGroupBindSource, "HardwareTable"));
        }
    }
}

#pragma warning restore 1591
