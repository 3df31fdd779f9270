// Stands in for DevExpress.XtraCharts (DevExpress Charts v15.1, commercial): a chart series holds
// its points, or the members it reads from the chart's data source; the export writes them as
// text rows (no drawing).
using System.Collections.Generic;

namespace DevExpress.XtraCharts
{
    /// <summary>
    /// DevExpress's ViewType has many more chart kinds; this stub keeps only these four.
    /// </summary>
    public enum ViewType
    {
        Bar,
        Line,
        Pie,
        Doughnut
    }

    public enum LegendDirection
    {
        TopToBottom,
        BottomToTop,
        LeftToRight,
        RightToLeft
    }

    public enum LegendAlignmentVertical
    {
        Top,
        TopOutside,
        Center,
        Bottom,
        BottomOutside
    }

    public enum LegendAlignmentHorizontal
    {
        Left,
        LeftOutside,
        Center,
        Right,
        RightOutside
    }

    public class Legend
    {
        public Utils.DefaultBoolean Visibility { get; set; }

        public LegendDirection Direction { get; set; }

        public LegendAlignmentVertical AlignmentVertical { get; set; }

        public LegendAlignmentHorizontal AlignmentHorizontal { get; set; }
    }

    public class SeriesPoint
    {
        public SeriesPoint(object argument, params double[] values)
        {
            Argument = argument;
            Values = values;
        }

        public object Argument { get; private set; }

        public double[] Values { get; private set; }
    }

    public class SeriesPointCollection : List<SeriesPoint>
    {
    }

    public class ValueDataMemberCollection : List<string>
    {
        public void AddRange(string[] members)
        {
            base.AddRange(members);
        }
    }

    public class Series
    {
        public Series(string name, ViewType viewType)
        {
            Name = name;
            ViewType = viewType;
            Points = new SeriesPointCollection();
            ValueDataMembers = new ValueDataMemberCollection();
        }

        public string Name { get; set; }

        public ViewType ViewType { get; private set; }

        public string ArgumentDataMember { get; set; }

        public ValueDataMemberCollection ValueDataMembers { get; private set; }

        public string LegendTextPattern { get; set; }

        public SeriesPointCollection Points { get; private set; }
    }

    public class SeriesCollection : List<Series>
    {
    }
}
