/*
 * Serializable data contract holding an integer id and a GUID string; its two public properties
 * read and write the private fields directly, with no change tracking.
 */
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.RBAC
{
    [DataContract]
    public class DirectoryObject
    {
        [DataMember]
        private int id;
        
        [DataMember]
        private string guid;

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Guid
        {
            get { return guid; }
            set { guid = value; }
        }

        public DirectoryObject()
        {
        }
    }
}
