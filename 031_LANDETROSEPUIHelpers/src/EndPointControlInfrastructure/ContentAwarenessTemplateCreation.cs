using LANDETRO.SEP.UI.Models.Group.Policies;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;

namespace LANDETRO.SEP.UI.Helpers.EndPointControlInfrastructure
{
    /// <summary>
    /// creates content templates used in Content Aware endpoint control
    /// </summary>
    public static class ContentAwarenessTemplateCreation
    {
        /// <summary>
        /// Edits the dictionary file associated with the specified dictionary name
        /// </summary>
        /// <param name="dictionaryName">Name of the dictionary whose associated file needs to be edited</param>
        public static void EditDictionaryFile(string dictionaryName)
        {
            string dictionaryFilename = ContentTemplates.RetrieveDictionaryFilename(dictionaryName);
            if (!File.Exists(dictionaryFilename))
            {
                throw new FileNotFoundException("The file name associated with this dictionary name not found. Invalid dictionary name.");
            }

            if (IsEncryptedDictionary(dictionaryFilename))
            {
                throw new EncryptedDictionaryException();
            }

            try
            {
                //try to open the file using file associations
                Process.Start(dictionaryFilename);
            }
            catch (Exception associationEx)
            {
                try
                {
                    //try to open the file using notepad
                    Process.Start("notepad.exe", dictionaryFilename);
                }
                catch (Exception notepadEx)
                {
                    throw new DictionaryEditFailedException(string.Format("Failed to edit the selected file: {0}; Failed to open with notepad: {1}", associationEx.Message, notepadEx.Message), notepadEx);
                }
            }
        }

        /// <summary>
        /// Creates content template from the passed parameters
        /// </summary>
        /// <param name="templateModel"></param>
        /// <returns></returns>
        public static ContentTemplateModel CreateTemplate(ContentTemplateCreationModel templateModel)
        {
            ContentTemplateModel newTemplate = new ContentTemplateModel
            {
                Guid = System.Guid.NewGuid().ToString()
            };
            newTemplate.Name = templateModel.TemplateName;
            newTemplate.Description = templateModel.TemplateDescription;
            newTemplate.Type = templateModel.TemplateType;

            switch (newTemplate.Type)
            {
                case TemplateTypeModel.RegularExpression:
                    {
                        newTemplate.Value = templateModel.RegularExpression;
                        break;
                    }
                case TemplateTypeModel.Dictionary:
                    {
                        if (templateModel.DictionaryName == null)
                        {
                            newTemplate.Value = string.Empty;
                        }
                        else
                        {
                            newTemplate.Value = templateModel.DictionaryName + ContentTemplates.DictionaryFileExtension;
                        }
                        break;
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }
            return newTemplate;
        }

        /// <summary>
        /// Validates the selected content template
        /// </summary>
        /// <param name="template">Template to be validated</param>
        /// <returns>True of valid, false otherwise</returns>
        public static bool ValidateTemplate(ContentTemplateModel template)
        {
            // template name, expression/dictionary name must not be empty
            if (string.IsNullOrEmpty(template.Name))
            {
                return false;
            }
            if (string.IsNullOrEmpty(template.Value))
            {
                return false;
            }
            bool validTemplate = false;
            switch (template.Type)
            {
                case TemplateTypeModel.RegularExpression:
                    {
                        validTemplate = ValidateTemplateRegex(template.Value);
                        break;
                    }
                case TemplateTypeModel.Dictionary:
                    {
                        validTemplate = ValidateTemplateFileName(template.Value);
                        break;
                    }
                default:
                    {
                        throw new ArgumentOutOfRangeException();
                    }
            }
            return validTemplate;
        }

        /// <summary>
        /// Validates the user content expression
        /// </summary>
        /// <param name="pattern">The user content expression (regex pattern).</param>
        /// <returns>true, if valid; false, otherwise</returns>
        private static bool ValidateTemplateRegex(string pattern)
        {
            if (string.IsNullOrWhiteSpace(pattern))
            {
                return false;
            }
            try
            {
                Regex.Match(string.Empty, pattern);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Validates the Template's associated file to check its existence
        /// </summary>
        /// <param name="dictionaryFilename">Name of the dictionary file.</param>
        /// <returns>
        /// true if it is valid, false otherwise
        /// </returns>
        private static bool ValidateTemplateFileName(string dictionaryFilename)
        {
            try
            {
                ContentTemplates.RetrieveDictionaryFilename(Path.GetFileNameWithoutExtension(dictionaryFilename));
            }
            catch (FileNotFoundException)
            {
                return false;
            }
            return true;
        }

        private static bool IsEncryptedDictionary(string filename)
        {
            const string EncryptedFileFingerprint = "4DA51B539A3141A8BD5CDE7F4B4F4500";
            char[] encryptedDictionaryASCIIRepresentation = EncryptedFileFingerprint.ToCharArray();
            int length = encryptedDictionaryASCIIRepresentation.Length;
            var chars = new char[length];
            var fileHeaderReader = new StreamReader(filename);
            fileHeaderReader.Read(chars, 0, length);
            fileHeaderReader.Close();
            //checks if the associated file is encrypted
            return encryptedDictionaryASCIIRepresentation.SequenceEqual(chars);
        }
    }

    /// <summary>
    /// Exception class for dictionary edit failure
    /// </summary>
    [Serializable]
    public class DictionaryEditFailedException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryEditFailedException" /> class.
        /// </summary>
        public DictionaryEditFailedException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryEditFailedException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public DictionaryEditFailedException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryEditFailedException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public DictionaryEditFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DictionaryEditFailedException" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        protected DictionaryEditFailedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Exception class for Edit Dictionary failure because of encryption
    /// </summary>
    [Serializable]
    public class EncryptedDictionaryException : System.Exception
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedDictionaryException" /> class.
        /// </summary>
        public EncryptedDictionaryException()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedDictionaryException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public EncryptedDictionaryException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedDictionaryException" /> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public EncryptedDictionaryException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="EncryptedDictionaryException" /> class.
        /// </summary>
        /// <param name="info">The information.</param>
        /// <param name="context">The context.</param>
        protected EncryptedDictionaryException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
    }
}
