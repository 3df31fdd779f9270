using LANDETRO.SEP.UI.Localization;
using System;

namespace LANDETRO.SEP.UI.Helpers.Exceptions
{
    /// <summary>
    /// Exception class that wraps error information for client side shown messages
    /// </summary>
    public class UIInternalException : Exception
    {
        /// <summary>
        /// A null args array is ignored so the field keeps its empty-array initial value and later
        /// Length checks never see null.
        /// </summary>
        public UIInternalException(string errorId, params string[] errorArgs)
        {
            this._errorId = errorId;
            if (errorArgs != null)
                _errorArgs = errorArgs;
        }

        private string _errorId;
        /// <summary>
        /// Error id
        /// </summary>
        public string ErrorID
        {
            get
            {
                return this._errorId;
            }
        }

        /// <summary>
        /// Starts as an empty array so the message lookup can test Length without a null check.
        /// </summary>
        private string[] _errorArgs = new string[] { };

        /// <summary>
        /// Get localized exception
        /// </summary>
        /// <returns></returns>
        public string GetLocalizedException()
        {
            if (!string.IsNullOrWhiteSpace(this._errorId))
            {
                var stringsProvider = new StringsProvider();
                stringsProvider.BeginInit();

                if (_errorArgs.Length == 0)
                {
                    // Without arguments the resource is returned as is, so braces in the text are
                    // never treated as format placeholders.
                    return stringsProvider.GetString("ERROR_" + _errorId);
                }
                else
                {
                    string errorMessageAux = string.Empty;

                    //check if its a unknown exception with description 
                    if (_errorId == "UNKNOWN" && _errorArgs.Length > 0)
                    {
                        // UNKNOWN with arguments formats the arguments into the ERROR_UNKNOWN
                        // text; for example argument "timeout" fills placeholder {0}.
                        errorMessageAux = string.Format(stringsProvider.GetString("ERROR_UNKNOWN"), _errorArgs);
                    }

                    //its not a UNKNOWN or unknown exception doesnt have description
                    if (string.IsNullOrWhiteSpace(errorMessageAux))
                    {
                        // String.Format throws if the resource text uses a placeholder index
                        // higher than the number of arguments given.
                        return string.Format(stringsProvider.GetString("ERROR_" + _errorId), _errorArgs);
                    }
                    else //UNKNOWN exception
                    {
                        return errorMessageAux;
                    }
                }

            }
            else
            {
                // A blank id gives a fixed English text, since there is no resource key to look
                // up.
                return "Unknown error";
            }
        }
    }
}
