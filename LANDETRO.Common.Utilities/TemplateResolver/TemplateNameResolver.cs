namespace LANDETRO.Common.Utilities.TemplateResolver
{
    using System;
    using System.IO;

    /// <summary>
    /// Maps a template URL to the folder holding the template's files: the URL prefix is taken off
    /// and the rest of the URL is read as a relative path under the base folder.
    /// </summary>
    public static class TemplateNameResolver
    {
        /// <summary>
        /// Returns an empty string when the URL does not start with the prefix or names nothing
        /// after it.
        /// </summary>
        public static string ResolveTemplateName(string templateUrl, string basePath, string urlPrefix)
        {
            if (string.IsNullOrEmpty(templateUrl) || urlPrefix == null ||
                !templateUrl.StartsWith(urlPrefix, StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            string relative = templateUrl.Substring(urlPrefix.Length).Trim('/');
            if (relative.Length == 0)
            {
                return string.Empty;
            }

            return Path.Combine(basePath ?? string.Empty, relative.Replace('/', Path.DirectorySeparatorChar));
        }
    }
}
