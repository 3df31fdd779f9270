namespace LANDETRO.SEP.Core.Telemetry.Base.Xml
{
    using System;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.Runtime.Serialization;

    /// <summary>
    /// Collection of Property Bag items for TelemetryData, collection cannot be null.
    /// </summary>
    [CollectionDataContract]
    public class PropertyBagCollection : Collection<PropertyBagItem>
    {
        /// <summary>
        /// Adds a string based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, string item)
        {
            // Spaces become underscores so the key can later serve as an XML element name; other
            // characters invalid in names are not handled, and a null key throws
            // NullReferenceException.
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), item));
        }

        /// <summary>
        /// Adds a int based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, int item)
        {
            // Numeric values are formatted with the current culture, so a decimal separator or
            // grouping can differ between machines that produce the same data.
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// Adds a bool based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, bool item)
        {
            // Produces "True" or "False", the same text bool.TryParse accepts.
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// Adds a short based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, short item)
        {
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// Adds a Long based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, long item)
        {
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// Adds a float based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, float item)
        {
            // Float and double text depends on the current culture, so 1.5 may be written as "1,5"
            // and will not read back under the invariant culture.
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// Adds a Double based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, double item)
        {
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }

        /// <summary>
        /// Adds a char based PropertyBagItem with given key and item
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, char item)
        {
            base.Add(new PropertyBagItem(key.Replace(' ', '_'), Convert.ToString(item, CultureInfo.CurrentCulture)));
        }
        
        /// <summary>
        /// Adds a custom TelemetryBlock based PropertyBagItem with given key and item generating an individual PropertyBag entry per call as XML
        /// </summary>
        /// <param name="key">Key Name.</param>
        /// <param name="item">Value to be assigned to item.</param>
        public void Add(string key, TelemetryBlock item)
        {
            // A null block still records the key, with an empty value, so the key is present in
            // the output.
            if (item == null)
            {
                base.Add(new PropertyBagItem(key.Replace(' ', '_'), string.Empty));
                return;
            }

            // One bag item is added per top-level element of the block's XML; an empty block adds
            // nothing at all. As in the other overloads, spaces in the key become underscores.
            foreach (var block in item.AsXml())
            {
                // The value is serialized XML text beginning with '<', which AsXml later parses
                // back into a nested element instead of storing as text.
                base.Add(new PropertyBagItem(key.Replace(' ', '_'), block.ToString()));
            }
        }
    }

    /// <summary>
    /// Property Bag Item, holds item's name and value
    /// </summary>
    [DataContract]
    public class PropertyBagItem
    {
        /// <summary>
        /// item's name
        /// </summary>
        [DataMember]
        public string Key { get; set; }

        /// <summary>
        /// item's value in string format -leave empty if null-
        /// </summary>
        [DataMember]
        public string Item { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertyBagItem" /> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="item">The item.</param>
        public PropertyBagItem(string key, string item)
        {
            this.Key = key;
            this.Item = item;
        }
    }
}
