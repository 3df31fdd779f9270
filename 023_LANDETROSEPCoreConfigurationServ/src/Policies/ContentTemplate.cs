/*
 * Holds one content-awareness template as a serializable entity: a name, a description, a template
 * type and a value. Data-contract serialization moves the private fields. Each property setter
 * compares the incoming value with the stored one and raises the inherited EntityChanged flag when
 * they differ, so callers can tell an edited template from an untouched one.
 */
using System;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Define methods to transfer and edit content awareness templates
    /// </summary>
    #region Content aware templates

    [DataContract]
    public class ContentTemplate : Entity
    {
        /// <summary>
        /// Serialization reads and writes these private fields directly, so a deserialized template
        /// gets its values without passing through the setters and without raising EntityChanged.
        /// </summary>
        [DataMember]
        private String _name;
        [DataMember]
        private String _description;
        [DataMember]
        private TemplateType _type;
        [DataMember]
        private String _value;

        public ContentTemplate()
        {
            // Every template built with new gets a fresh random GUID string, so separately created
            // templates get distinct identities.
            this.Guid = System.Guid.NewGuid().ToString();
        }

        public string Name
        {
            get { return this._name; }
            set
            {
                // String inequality compares content. Assigning an equal string, or null over
                // null, leaves the flag alone, and nothing in this class clears it.
                if (value != this._name)
                {
                    this.EntityChanged = true;
                }
                this._name = value;
            }
        }
        public string Description
        {
            get { return this._description; }
            set
            {
                if (value != this._description)
                {
                    this.EntityChanged = true;
                }
                this._description = value;
            }
        }
        /// <summary>
        /// property defining the type of template
        /// Either plainText or regex
        /// </summary>
        public TemplateType Type
        {
            get { return this._type; }
            set 
            {
                if (value != this._type)
                {
                    this.EntityChanged = true;
                }
                this._type = value; 
            }
        }
        /// <summary>
        /// property defining the value of the content template
        /// </summary>
        public string Value
        {
            get { return this._value; }
            set 
            {
                if (value != this._value)
                {
                    this.EntityChanged = true;
                }
                this._value = value; 
            }
        }
    }
    #endregion
}
