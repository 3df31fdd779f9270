namespace LANDETRO.SEP.UI.Models.Group.Policies
{
    /// <summary>
    /// Policy template type.
    /// </summary>
    public enum TemplateTypeModel
    {
        /// <summary>
        /// Explicit values 0 and 1.
        /// </summary>
        RegularExpression = 0,
        Dictionary = 1,
        Builtin = 2,
        Custom = 3
    }
}
