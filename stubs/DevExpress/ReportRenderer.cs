// Part of the stand-in for DevExpress XtraReports v15.1 (commercial): instead of laying out pages,
// the report's bands are walked in print order and every visible control gives the text of its
// "Text" binding (read from the bound object) or its own Text. Each band printed gives one row.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.XtraReports.UI;

namespace DevExpress.XtraReports
{
    internal static class ReportRenderer
    {
        private class Context
        {
            public string Prefix;
            public object Item;
        }

        public static List<string[]> Render(XtraReport report)
        {
            var rows = new List<string[]>();
            object root = Unwrap(report.DataSource);
            var contexts = new List<Context> { new Context { Prefix = string.Empty, Item = root } };
            RenderContainer(report.Bands, new[] { root }, string.Empty, contexts, rows);
            return rows;
        }

        private static void RenderContainer(IEnumerable<XRControl> bands, IEnumerable items, string prefix, List<Context> contexts, List<string[]> rows)
        {
            var list = bands.OfType<Band>().Where(b => b.Visible).ToList();
            foreach (var band in list.Where(b => b is ReportHeaderBand || b is PageHeaderBand))
                AddRow(band, contexts, rows);

            var groupHeaders = list.OfType<GroupHeaderBand>().OrderByDescending(g => g.Level).ToList();
            var lastGroupValues = new Dictionary<GroupHeaderBand, string>();
            bool any = false;
            foreach (object item in items)
            {
                any = true;
                var itemContexts = new List<Context>(contexts);
                if (prefix.Length > 0)
                    itemContexts.Add(new Context { Prefix = prefix, Item = item });
                else
                    itemContexts[itemContexts.Count - 1] = new Context { Prefix = itemContexts[itemContexts.Count - 1].Prefix, Item = item ?? itemContexts[itemContexts.Count - 1].Item };

                foreach (var header in groupHeaders)
                {
                    string value = string.Join("|", header.GroupFields.Select(f => Format(Evaluate(f.FieldName, itemContexts))));
                    string last;
                    if (!lastGroupValues.TryGetValue(header, out last) || last != value)
                    {
                        lastGroupValues[header] = value;
                        AddRow(header, itemContexts, rows);
                    }
                }

                foreach (var band in list.Where(b => b is DetailBand))
                    AddRow(band, itemContexts, rows);

                foreach (var detailReport in list.OfType<DetailReportBand>().OrderBy(d => d.Level))
                {
                    object source = Unwrap(detailReport.DataSource);
                    var subContexts = source != null && !itemContexts.Any(c => ReferenceEquals(c.Item, source))
                        ? new List<Context> { new Context { Prefix = string.Empty, Item = source } }
                        : itemContexts;
                    object value = string.IsNullOrEmpty(detailReport.DataMember) ? source : Evaluate(detailReport.DataMember, subContexts);
                    var subItems = value is string || !(value is IEnumerable) ? (value == null ? new object[0] : new[] { value }) : (IEnumerable)value;
                    RenderContainer(detailReport.Bands, subItems, detailReport.DataMember ?? string.Empty, subContexts, rows);
                }
            }

            if (!any)
                foreach (var header in groupHeaders.Where(g => g.GroupFields.Count == 0))
                    AddRow(header, contexts, rows);

            foreach (var band in list.Where(b => b is GroupFooterBand || b is ReportFooterBand || b is PageFooterBand))
                AddRow(band, contexts, rows);
        }

        private static void AddRow(XRControl band, List<Context> contexts, List<string[]> rows)
        {
            var cells = new List<string>();
            foreach (var control in Flatten(band).OrderBy(c => c.LocationFloat.Y).ThenBy(c => c.LocationFloat.X))
            {
                var chart = control as XRChart;
                if (chart != null)
                {
                    AddChartRows(chart, contexts, rows);
                    continue;
                }

                string text = TextOf(control, contexts);
                if (!string.IsNullOrEmpty(text))
                    cells.Add(text);
            }

            if (cells.Count > 0)
                rows.Add(cells.ToArray());
        }

        private static IEnumerable<XRControl> Flatten(XRControl parent)
        {
            foreach (var control in parent.Controls.Where(c => c.Visible))
            {
                if (!(control is Band))
                    yield return control;
                foreach (var child in Flatten(control))
                    yield return child;
            }
        }

        private static string TextOf(XRControl control, List<Context> contexts)
        {
            if (control is XRLine || control is XRPictureBox)
                return null;
            if (control is XRPageInfo)
                return "Page 1";
            var binding = control.DataBindings.FirstOrDefault(b => b.PropertyName == "Text");
            if (binding != null)
            {
                object source = Unwrap(binding.DataSource);
                var bindingContexts = source != null && !contexts.Any(c => ReferenceEquals(c.Item, source))
                    ? new List<Context> { new Context { Prefix = string.Empty, Item = source } }
                    : contexts;
                return Format(Evaluate(binding.DataMember, bindingContexts));
            }

            return control.Text;
        }

        private static void AddChartRows(XRChart chart, List<Context> contexts, List<string[]> rows)
        {
            object source = Unwrap(chart.DataSource);
            foreach (var series in chart.Series)
            {
                if (series.Points.Count > 0)
                {
                    foreach (var point in series.Points)
                        rows.Add(new[] { series.Name, Format(point.Argument) }.Concat(point.Values.Select(v => Format(v))).ToArray());
                }
                else if (source is IEnumerable && !string.IsNullOrEmpty(series.ArgumentDataMember))
                {
                    foreach (object item in (IEnumerable)source)
                    {
                        var itemContexts = new List<Context> { new Context { Prefix = string.Empty, Item = item } };
                        rows.Add(new[] { series.Name, Format(Evaluate(series.ArgumentDataMember, itemContexts)) }
                            .Concat(series.ValueDataMembers.Select(m => Format(Evaluate(m, itemContexts)))).ToArray());
                    }
                }
            }
        }

        /// <summary>
        /// Reads a dotted member path against the innermost context whose data member prefixes it
        /// (so "Table.Column" inside the "Table" detail report reads Column of the current row).
        /// </summary>
        private static object Evaluate(string member, List<Context> contexts)
        {
            if (string.IsNullOrEmpty(member))
                return contexts[contexts.Count - 1].Item;
            for (int i = contexts.Count - 1; i >= 0; i--)
            {
                string prefix = contexts[i].Prefix;
                if (prefix.Length == 0)
                    return Read(contexts[i].Item, member);
                if (member == prefix)
                    return contexts[i].Item;
                if (member.StartsWith(prefix + ".", StringComparison.Ordinal))
                    return Read(contexts[i].Item, member.Substring(prefix.Length + 1));
            }
            return null;
        }

        private static object Read(object item, string path)
        {
            foreach (string part in path.Split('.'))
            {
                if (item == null)
                    return null;
                var type = item.GetType();
                var property = type.GetProperty(part, BindingFlags.Public | BindingFlags.Instance);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    item = property.GetValue(item, null);
                    continue;
                }
                var field = type.GetField(part, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                    return null;
                item = field.GetValue(item);
            }
            return item;
        }

        /// <summary>
        /// A binding source (or object data source) gives its DataSource; a bare type (design-time
        /// source) gives no data.
        /// </summary>
        private static object Unwrap(object dataSource)
        {
            for (int depth = 0; dataSource != null && depth < 8; depth++)
            {
                if (dataSource is Type)
                    return null;
                var inner = dataSource is System.ComponentModel.Component ? dataSource.GetType().GetProperty("DataSource", BindingFlags.Public | BindingFlags.Instance) : null;
                if (inner == null)
                    return dataSource;
                dataSource = inner.GetValue(dataSource, null);
            }
            return dataSource;
        }

        private static string Format(object value)
        {
            if (value == null)
                return string.Empty;
            if (value is IEnumerable && !(value is string))
                return string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Format));
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }
    }
}
