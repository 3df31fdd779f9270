using System.Collections.Generic;
using System.Configuration;
using System.IO;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.Utilities.TemplateResolver;
using LANDETRO.SEP.Core.NotificationServices.Base;

namespace LANDETRO.SEP.Core.NotificationServices
{
    /// <summary>
    /// Represents the event notification object.
    /// </summary>
    public class TemplateEventObject
    {
        /// <summary>
        /// Gets or sets the body of the event.
        /// </summary>
        /// <value>
        /// The body.
        /// </value>
        public string Body { get; set; }

        /// <summary>
        /// Gets or sets the resolved notification body.
        /// </summary>
        /// <value>
        /// The resolved notification body.
        /// </value>
        public string ResolvedNotificationBody { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateEventObject"/> class.
        /// </summary>
        public TemplateEventObject()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TemplateEventObject"/> class.
        /// </summary>
        /// <param name="templateUrl">The template URL.</param>
        public TemplateEventObject(string templateUrl)
        {
            // The template file is read from disk during construction, so a missing template path
            // throws from the constructor before ResolveTemplates can be called.
            this.Body = ResolveTemplateBody(templateUrl);
        }

        /// <summary>
        /// Resolves the templates.
        /// </summary>
        /// <param name="parameters">The parameters to resolve in the template.</param>
        public void ResolveTemplates(Dictionary<string, string> parameters)
        {
            ResolvedNotificationBody = TemplateValuesResolver.ResolveTemplateValues(this.Body, parameters);
        }

        /// <summary>
        /// Resolves the template body.
        /// </summary>
        /// <param name="templateUrl">The template URL.</param>
        /// <returns>The event template body.</returns>
        /// <exception cref="SEPNotificationServiceException">
        /// - Template path is empty
        /// </exception>
        private string ResolveTemplateBody(string templateUrl)
        {
            string appSettingsPrefix;
            // An empty or missing TemplateUrlPrefix setting falls back to the built-in prefix. The
            // prefix is presumably stripped from the URL by TemplateNameResolver to form a path,
            // so it must match the start of the URLs the resolvers build.
            if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["TemplateUrlPrefix"]))
            {
                appSettingsPrefix = ConfigurationManager.AppSettings["TemplateUrlPrefix"];
            }
            else
            {
                appSettingsPrefix = "http://templates.landetro.com/alradex/";
            }

            // The template is looked up relative to the process's current directory, so the result
            // depends on where the host was started rather than on where the assembly is.
            string pathTemplate = TemplateNameResolver.ResolveTemplateName(templateUrl, Directory.GetCurrentDirectory(),
                        appSettingsPrefix);

            if (string.IsNullOrEmpty(pathTemplate))
            {
                throw new SEPNotificationServiceException(NotificationServiceErrorType.NotificationTemplateNotFound);
            }

            // Each template folder must contain a file named text.txt; if it is missing,
            // File.ReadAllText throws FileNotFoundException, which is not wrapped in
            // SEPNotificationServiceException.
            return File.ReadAllText(Path.Combine(pathTemplate, "text.txt"));
        }
    }
}
