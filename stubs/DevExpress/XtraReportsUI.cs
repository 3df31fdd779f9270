// Stands in for DevExpress.XtraReports.UI (DevExpress XtraReports v15.1, commercial): the report,
// its bands and controls, and their data bindings, as plain objects. There is no layout engine:
// ReportRenderer turns the bound data into rows of text, which ExportToPdf and ExportToXlsx write.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.XtraPrinting;

namespace DevExpress.XtraReports.UI
{
    public class XRControlStyle
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
        public bool UseBorderColor { get; set; }
        public bool UseBorders { get; set; }
        public bool UseBorderWidth { get; set; }
        public bool UsePadding { get; set; }
        public bool UseTextAlignment { get; set; }
    }

    /// <summary>Binds a property of a control (only "Text" is read) to a data member.</summary>
    public class XRBinding
    {
        public XRBinding(string propertyName, object dataSource, string dataMember)
        {
            PropertyName = propertyName;
            DataSource = dataSource;
            DataMember = dataMember;
        }

        public string PropertyName { get; private set; }

        public object DataSource { get; private set; }

        public string DataMember { get; private set; }
    }

    public class XRBindingCollection : List<XRBinding>
    {
        public new void AddRange(IEnumerable<XRBinding> bindings)
        {
            base.AddRange(bindings);
        }
    }

    public class XRControlCollection : List<XRControl>
    {
        private readonly XRControl owner;

        public XRControlCollection(XRControl owner)
        {
            this.owner = owner;
        }

        public new void Add(XRControl control)
        {
            control.Parent = owner;
            base.Add(control);
        }

        public new void AddRange(IEnumerable<XRControl> controls)
        {
            foreach (var control in controls)
                Add(control);
        }

        public void SetChildIndex(XRControl control, int index)
        {
            if (Remove(control))
                Insert(Math.Min(index, Count), control);
        }
    }

    public class XRControl : Component
    {
        public XRControl()
        {
            DataBindings = new XRBindingCollection();
            Controls = new XRControlCollection(this);
            StylePriority = new XRControlStyle();
            Visible = true;
        }

        public XRControl Parent { get; internal set; }

        public string Name { get; set; }

        public virtual string Text { get; set; }

        public Font Font { get; set; }

        public Color ForeColor { get; set; }

        public Color BackColor { get; set; }

        public Color BorderColor { get; set; }

        public BorderSide Borders { get; set; }

        public float BorderWidth { get; set; }

        public PaddingInfo Padding { get; set; }

        public PointFloat LocationFloat { get; set; }

        public SizeF SizeF { get; set; }

        public float WidthF
        {
            get { return SizeF.Width; }
            set { SizeF = new SizeF(value, SizeF.Height); }
        }

        public float HeightF
        {
            get { return SizeF.Height; }
            set { SizeF = new SizeF(SizeF.Width, value); }
        }

        public TextAlignment TextAlignment { get; set; }

        public bool Multiline { get; set; }

        public bool Visible { get; set; }

        public XRControlStyle StylePriority { get; private set; }

        public XRBindingCollection DataBindings { get; private set; }

        public XRControlCollection Controls { get; private set; }
    }

    public class XRLabel : XRControl
    {
    }

    public class XRLine : XRControl
    {
    }

    public class XRPageInfo : XRControl
    {
    }

    public class XRPictureBox : XRControl
    {
        public Image Image { get; set; }

        public ImageSizeMode Sizing { get; set; }
    }

    public class XRChart : XRControl, ISupportInitialize
    {
        public XRChart()
        {
            Series = new XtraCharts.SeriesCollection();
            Legend = new XtraCharts.Legend();
        }

        public object DataSource { get; set; }

        public XtraCharts.SeriesCollection Series { get; private set; }

        public XtraCharts.Legend Legend { get; private set; }

        public XtraCharts.Series[] SeriesSerializable
        {
            get { return Series.ToArray(); }
            set
            {
                Series.Clear();
                Series.AddRange(value);
            }
        }

        public string AppearanceNameSerializable { get; set; }

        public string PaletteName { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class Band : XRControl
    {
    }

    public class BandCollection : XRControlCollection
    {
        public BandCollection(XRControl owner)
            : base(owner)
        {
        }

        public void AddRange(Band[] bands)
        {
            base.AddRange(bands);
        }
    }

    public class DetailBand : Band
    {
    }

    public class TopMarginBand : Band
    {
    }

    public class BottomMarginBand : Band
    {
    }

    public class ReportHeaderBand : Band
    {
    }

    public class ReportFooterBand : Band
    {
    }

    public class PageHeaderBand : Band
    {
    }

    public class PageFooterBand : Band
    {
    }

    public class GroupFooterBand : Band
    {
    }

    public enum XRColumnSortOrder
    {
        None,
        Ascending,
        Descending
    }

    public class GroupField
    {
        public GroupField(string fieldName, XRColumnSortOrder sortOrder)
        {
            FieldName = fieldName;
            SortOrder = sortOrder;
        }

        public string FieldName { get; set; }

        public XRColumnSortOrder SortOrder { get; set; }
    }

    public class GroupFieldCollection : List<GroupField>
    {
        public new void AddRange(IEnumerable<GroupField> fields)
        {
            base.AddRange(fields);
        }
    }

    public class GroupHeaderBand : Band
    {
        public GroupHeaderBand()
        {
            GroupFields = new GroupFieldCollection();
        }

        public GroupFieldCollection GroupFields { get; private set; }

        public int Level { get; set; }
    }

    /// <summary>A band that repeats its own bands for every item of DataMember in DataSource.</summary>
    public class DetailReportBand : Band
    {
        public DetailReportBand()
        {
            Bands = new BandCollection(this);
        }

        public BandCollection Bands { get; private set; }

        public object DataSource { get; set; }

        public string DataMember { get; set; }

        public int Level { get; set; }
    }

    public class ComponentStorageCollection : List<IComponent>
    {
        public new void AddRange(IEnumerable<IComponent> components)
        {
            base.AddRange(components);
        }
    }

    /// <summary>
    /// The report: its bands are its Controls; DataSource is the object (or a binding source holding
    /// it) that the bindings read.
    /// </summary>
    public class XtraReport : Component, ISupportInitialize
    {
        public XtraReport()
        {
            // Bands added to the report get this hidden band as their Parent. In DevExpress,
            // XtraReport is itself a control and is the Parent of its bands.
            Root = new DetailReportBand();
            Bands = Root.Bands;
            Controls = Root.Bands;
            Margins = new System.Drawing.Printing.Margins(100, 100, 100, 100);
            ComponentStorage = new ComponentStorageCollection();
        }

        /// <summary>Components (data sources) the report keeps with it.</summary>
        public ComponentStorageCollection ComponentStorage { get; private set; }

        internal DetailReportBand Root { get; private set; }

        public BandCollection Bands { get; private set; }

        public BandCollection Controls { get; private set; }

        public object DataSource { get; set; }

        public string DataMember { get; set; }

        public System.Drawing.Printing.Margins Margins { get; set; }

        public string Version { get; set; }

        public bool Landscape { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        /// <summary>Writes the report's rows as a PDF document of text lines.</summary>
        public void ExportToPdf(string path)
        {
            // Both exports hand a writer only the rows of text that ReportRenderer builds.
            // DevExpress instead lays out pages from the bands and controls, with their fonts,
            // colors, pictures and charts.
            PdfWriter.Write(path, ReportRenderer.Render(this));
        }

        /// <summary>Writes the report's rows as a single-sheet XLSX workbook, one cell per control.</summary>
        public void ExportToXlsx(string path)
        {
            XlsxWriter.Write(path, ReportRenderer.Render(this));
        }
    }
}
