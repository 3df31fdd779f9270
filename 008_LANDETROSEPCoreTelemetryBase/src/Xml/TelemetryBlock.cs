namespace LANDETRO.SEP.Core.Telemetry.Base.Xml
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.XPath;
    using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;

    /// <summary>
    /// Information Types used to determine behavior of telemetry merging
    /// </summary>
    [DataContract]
    public enum InfoType
    {
        /// <summary>
        /// Daily telemetrics, is not merged with opposing location entries on push. Values for opposing Data location keys are overwritten on pull
        /// </summary>
        [EnumMember]
        Daily,

        /// <summary>
        /// Accumulative telemetrics, is merged with opposing Data location keys on push. Values for opposing Data keys are treated as summative results on pull.
        /// </summary>
        [EnumMember]
        Accumulative,

        /// <summary>
        /// Invalid information type.
        /// </summary>
        [EnumMember]
        None
    }
    
    /// <summary>
    /// Telemetry Block is the envelope that holds information for a given location
    /// </summary>
    [DataContract]
    public class TelemetryBlock
    {
        /// <summary>
        /// Generic Root Node static value
        /// </summary>
        private static readonly string RootNodeName = "root";

        /// <summary>
        /// INITIAL XML CHARACTER
        /// </summary>
        private static readonly string InitialXmlCharacter = "<";

        /// <summary>
        /// XPath / string
        /// </summary>
        private static readonly string XPathSeperatorString = "/";

        /// <summary>
        /// String representing a single '.'
        /// </summary>
        private const string Dot = ".";

        /// <summary>
        /// Holds the enum of the type of information being encapsulated in the current block.
        /// </summary>
        [DataMember]
        public InfoType InformationType { get; set; }

        /// <summary>
        /// Gets name of the telemetry Attribute reserved by the telemetry management service
        /// </summary>
        public static string InformationAttributeName
        {
            get { return "InformationType"; }
        }

        /// <summary>
        /// Gets name of the telemetry Timestamp Attribute reserved by the telemetry management service
        /// </summary>
        public static string TimestampAttributeName
        {
            get { return "Timestamp"; }
        }

        /// <summary>
        /// Key/Value pair as a PropertyBag
        /// </summary>
        [DataMember]
        public PropertyBagCollection PropertyBag { get; private set; }

        /// <summary>
        /// Gets the character to use to separate the keys on the keypath.
        /// </summary>
        [DataMember]
        public char KeySeparator { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TelemetryBlock" /> class using given information type and key separator
        /// </summary>
        /// <param name="informationType">The information type.</param>
        /// <param name="keySeparator">The key separator.</param>
        public TelemetryBlock(InfoType informationType, char keySeparator)
        {
            // An alphanumeric separator would split ordinary key names, and '\0' is treated as "no
            // separator", so both are rejected before any state is set.
            if (!this.IsKeySeperatorValid(keySeparator))
            {
                throw new SEPTelemetryException(TelemetryErrorType.InvalidSeperatorCharacter,
                    new ArgumentException("Value must not be alphanumeric or empty.", "keySeperator"));
            }

            this.InformationType = informationType;
            this.KeySeparator = keySeparator;

            this.PropertyBag = new PropertyBagCollection();
        }

        /// <summary>
        /// Gets Data as XML
        /// </summary>
        /// <returns>Data information as XML element</returns>
        public IEnumerable<XElement> AsXml()
        {
            // An empty bag yields no elements instead of an empty root element.
            if (this.PropertyBag.Count == 0)
            {
                return Enumerable.Empty<XElement>();
            }

            XElement rootElement = new XElement(RootNodeName);

            foreach (var entry in this.PropertyBag)
            {
                // A key "a.b.c" with separator '.' gives hierarchy ["a","b","c"], built as a/b/c
                // beneath the synthetic root. Each segment must be a valid XML name or XElement
                // throws.
                string[] hierarchy = entry.Key.Split(this.KeySeparator);
                // The path starts at "." so every XPath query is relative to the root element,
                // e.g. "./a/b".
                StringBuilder hierarchyTree = new StringBuilder(Dot);

                string rootXPathPath = Dot + XPathSeperatorString + hierarchy[0];

                // The first segment either creates the top element or, for a single-segment key
                // that already exists, appends to it; nested keys then go through
                // ProcessHierarchy.
                if (rootElement.XPathSelectElement(rootXPathPath) == null)
                {
                    ProcessNonExistingRoot(hierarchy, entry, rootElement);
                }
                else if (hierarchy.Length == 1)
                {
                    ProcessExistingRoot(entry, rootElement, hierarchy);
                }
                
                this.ProcessHierarchy(hierarchy, hierarchyTree, rootElement, entry);
            }

            // Only the children are returned; the "root" wrapper never appears in the output.
            return rootElement.Elements();
        }

        private void ProcessNonExistingRoot(string[] hierarchy, PropertyBagItem entry, XElement rootElement)
        {
            if (hierarchy.Length == 1)
            {
                // A value starting with '<' is tried as an XML fragment so that nested blocks
                // become real child elements.
                if (entry.Item != null && entry.Item.StartsWith(InitialXmlCharacter, StringComparison.OrdinalIgnoreCase))
                {
                    try
                    {
                        rootElement.Add(new XElement(hierarchy[0], XElement.Parse(entry.Item)));
                    }
                    catch (XmlException)
                    {
                        // Unparsable markup is stored as encoded name text instead of failing the
                        // whole conversion.
                        XElement xe = new XElement(hierarchy[0], XmlConvert.EncodeName(entry.Item));
                        xe.SetAttributeValue(InformationAttributeName, InformationType);
                        rootElement.Add(xe);
                    }
                }
                else
                {
                    XElement xe = new XElement(hierarchy[0], entry.Item);
                    xe.SetAttributeValue(InformationAttributeName, InformationType);

                    rootElement.Add(xe);
                    return;
                }
            }
            else
            {
                // For a nested key only an empty top element is created here; ProcessHierarchy
                // fills in the deeper levels.
                rootElement.Add(new XElement(hierarchy[0]));
            }
        }

        private static void ProcessExistingRoot(PropertyBagItem entry, XElement rootElement, string[] hierarchy)
        {
            string rootXPathPath = Dot + XPathSeperatorString + hierarchy[0];
            if (entry.Item != null && entry.Item.StartsWith(InitialXmlCharacter, StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    // A repeated single-segment key with XML content adds another child under the
                    // existing element, so values accumulate rather than replace.
                    rootElement.XPathSelectElement(rootXPathPath).Add(XElement.Parse(entry.Item));
                }
                catch (XmlException)
                {
                    rootElement.XPathSelectElement(rootXPathPath).Add(
                        new XElement(hierarchy[0], XmlConvert.EncodeName(entry.Item)));
                }
            }
            else
            {
                rootElement.XPathSelectElement(rootXPathPath).Add(
                    new XElement(hierarchy[0], XmlConvert.EncodeName(entry.Item)));
            }
        }

        private void ProcessHierarchy(string[] hierarchy, StringBuilder hierarchyTree, XElement rootElement, PropertyBagItem entry)
        {
            for (int index = 1; index < hierarchy.Length; index++)
            {
                // The path grows by one parent segment per step: index 1 queries "./a", index 2
                // queries "./a/b".
                hierarchyTree.Append(XPathSeperatorString).Append(hierarchy[index - 1]);

                // XPathSelectElement returns the first match, so duplicate sibling names always
                // resolve to the earliest one.
                XElement branchElement = rootElement.XPathSelectElement(hierarchyTree.ToString());
                if (branchElement != null)
                {
                    bool leafIsNull = false;
                    if (index == hierarchy.Length - 1)
                    {
                        // Only on the last segment is the leaf appended to the path; the builder
                        // is not reused after this.
                        hierarchyTree.Append(XPathSeperatorString).Append(hierarchy[index]);
                        XElement leafElement = rootElement.XPathSelectElement(hierarchyTree.ToString());
                        leafElement = ProcessHierarchyNoLeaf(hierarchy, leafElement, index, ref leafIsNull);
                        if (entry.Item != null && entry.Item.StartsWith(InitialXmlCharacter, StringComparison.OrdinalIgnoreCase))
                        {
                            ProcessHierarchyAddTextBlock(entry, leafElement);
                        }
                        else if (!string.IsNullOrWhiteSpace(entry.Item))
                        {
                            // Setting Value replaces any earlier content, so a repeated scalar key
                            // keeps the last value written.
                            leafElement.Value = entry.Item;

                            // The attribute is written only for Daily or Accumulative leaves.
                            if (this.InformationType != InfoType.None)
                            {
                                leafElement.SetAttributeValue(InformationAttributeName, this.InformationType);
                            }
                        }

                        // A newly created leaf is attached only after its content is set; an
                        // existing leaf is already in the tree.
                        if (leafIsNull)
                        {
                            branchElement.Add(leafElement);
                        }
                    }
                    else if (branchElement.XPathSelectElement(Dot + XPathSeperatorString + hierarchy[index]) == null)
                    {
                        // Intermediate levels are created once and reused by later keys that share
                        // the same prefix.
                        branchElement.Add(new XElement(hierarchy[index]));
                    }
                }
            }
        }

        private static void ProcessHierarchyAddTextBlock(PropertyBagItem entry, XElement leafElement)
        {
            try
            {
                leafElement.Add(XElement.Parse(entry.Item));
            }
            catch (XmlException)
            {
                leafElement.Value = XmlConvert.EncodeName(entry.Item);
            }
        }

        private static XElement ProcessHierarchyNoLeaf(string[] hierarchy, XElement leafElement, int index, ref bool leafIsNull)
        {
            if (leafElement == null)
            {
                leafElement = new XElement(hierarchy[index]);
                leafIsNull = true;
            }
            return leafElement;
        }

        /// <summary>
        /// Determines whether a given character is alphanumeric or not.
        /// </summary>
        /// <param name="keySeperator">A keySeperator char to check.</param>
        /// <returns>True if the char is a non-alphanumeric and not empty, false otherwise.</returns>
        protected bool IsKeySeperatorValid(char keySeperator)
        {
            // char 0 is the default char, so this rejects a separator that was never set.
            return !char.IsLetterOrDigit(keySeperator) && keySeperator != 0;
        }
    }
}
