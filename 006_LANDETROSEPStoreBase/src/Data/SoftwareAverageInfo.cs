/*
 * A serializable pair of counts; unlike the records around it, it does not derive from Entry.
 */
using System.Runtime.Serialization;


namespace LANDETRO.SEP.Store.Base.Data
{
    [DataContract]
    public class SoftwareAverageInfo
    {
        [DataMember]
        public int AppsUsed { get; set; }

        [DataMember]
        public int BrowsersUsed { get; set; }
    }
}
