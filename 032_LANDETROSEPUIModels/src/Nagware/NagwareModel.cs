using System.Collections.Generic;

namespace LANDETRO.SEP.UI.Models.Nagware
{
    /// <summary>
    /// The messages the console shows in its nag bar: custom messages and licence messages.
    /// </summary>
    public class NagwareModel
    {
        public List<NagwareMessageModel> NagwareMessages { get; set; }
    }
}
