namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// The model to represent an EC content template
    /// </summary>
    public class ContentTemplateModel
    {
        /// <summary>
        /// The unique identifier of the template
        /// </summary>
        public string Guid { get; set; }

        /// <summary>
        /// The name of the current EC content template
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The description of the current EC content template
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The type of the current content template
        /// </summary>
        public TemplateTypeModel Type { get; set; }

        /// <summary>
        /// The value of the current template
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Shows the template by name, e.g. in lists and debug views; null when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Copies every field including Guid, so afterwards this object has the identity of the
        /// given template. A null template throws.
        /// </summary>
        public void Merge(ContentTemplateModel template)
        {
            Guid = template.Guid;
            Name = template.Name;
            Description = template.Description;
            Type = template.Type;
            Value = template.Value;
        }
    }

    /// <summary>
    /// Input for creating a template; which of RegularExpression or DictionaryName is used is not
    /// decided here.
    /// </summary>
    public class ContentTemplateCreationModel
    {
        public string TemplateName { get; set; }

        /// <summary>
        /// Description of the template. 
        /// </summary>
        public string TemplateDescription { get; set; }
        /// <summary>
        /// RegularExpression and DictionaryName carry the content for the chosen template type.
        /// </summary>
        public TemplateTypeModel TemplateType { get; set; }
        public string RegularExpression { get; set; }
        public string DictionaryName { get; set; }
    }
}
