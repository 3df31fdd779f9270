/*
 * Implements ISEPAuthentication and IDirectoryAuthentication with the same members as
 * FormsAuthentication, plus an LDAPUrl property. As written, every method and both property
 * getters throw NotImplementedException, so nothing here contacts a directory or returns a value.
 */
using System;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;

namespace LANDETRO.SEP.WCF.Authentication
{
    public class GFIDSAuthentication : ISEPAuthentication, IDirectoryAuthentication
    {

        public void Authenticate(string username, string password)
        {
            throw new NotImplementedException();
        }

        public LANDETRO.Common.DirectoryElements.Person ResolveUser(string name)
        {
            throw new NotImplementedException();
        }

        public string TenantName
        {
            get { throw new NotImplementedException(); }
        }

        public string LDAPUrl
        {
            get { throw new NotImplementedException(); }
        }

        public bool IsAdministrator(string userName)
        {
            throw new NotImplementedException();
        }

        public bool IsSuperUser(string userName)
        {
            throw new NotImplementedException();
        }

        public bool IsDomainAdministrator(string userGuid)
        {
            throw new NotImplementedException();
        }
    }
}
