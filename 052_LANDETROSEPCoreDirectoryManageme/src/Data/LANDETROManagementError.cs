/*
 * Serializable holder for one WCFError code, set through the constructor or the DirectoryError
 * property; the parameterless constructor leaves it at Empty, the enum's zero value.
 */
using System;

namespace LANDETRO.SEP.Core.DirectoryManagement.Base.Data
{
    [Serializable]
    public class LANDETROManagementError
    {
        private WCFError directoryError;

        public WCFError DirectoryError
        {
            get { return directoryError; }
            set { directoryError = value; }
        }

        public LANDETROManagementError()
        {
        }

        public LANDETROManagementError(WCFError error)
        {
            this.directoryError = error;
        }
    }
}
