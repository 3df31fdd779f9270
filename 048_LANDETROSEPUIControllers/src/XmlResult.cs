using System.Web;
using System.Web.Mvc;
using System.Xml.Serialization;
namespace LANDETRO.SEP.UI.Controllers
{
    public class XmlResult : ActionResult
    {
        private string _filename;
        private object _objectToSerialize;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlResult"/> class.
        /// </summary>
        /// <param name="objectToSerialize">The object to serialize to XML.</param>
        public XmlResult(object objectToSerialize, string filename)
        {
            _objectToSerialize = objectToSerialize;
            _filename = filename;
        }
        /// <summary>
        /// Serialises the object that was passed into the constructor to XML and writes the corresponding XML to the result stream.
        /// </summary>
        /// <param name="context">The controller context for the current request.</param>
        public override void ExecuteResult(ControllerContext context)
        {
            if (_objectToSerialize != null)
            {

                XmlSerializer xmls = new XmlSerializer(_objectToSerialize.GetType());

                context.HttpContext.Response.ContentType = "text/xml";
                context.HttpContext.Response.AppendHeader("Content-Disposition", "attachment; filename=" + _filename);

                xmls.Serialize(context.HttpContext.Response.Output, _objectToSerialize);
            }
        }

    }
}
