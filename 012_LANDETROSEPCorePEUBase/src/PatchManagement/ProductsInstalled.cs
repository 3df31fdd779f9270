namespace LANDETRO.SEP.Core.PEU.Base.PatchManagement
{
    /// <summary>
    /// A product of the scan's patch lists; its patches are the hotfix elements of the derived
    /// lists.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class Product
    {
    }

    /// <summary>
    /// A product with the patches installed on the host; each hotfix element repeats directly
    /// under the product with no wrapper element.
    /// </summary>
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class ProductsInstalled : Product
    {
        [System.Xml.Serialization.XmlElementAttribute("hotfix")]
        public System.Collections.Generic.List<PatchesInstalled> hotfix { get; set; }
    }
}
