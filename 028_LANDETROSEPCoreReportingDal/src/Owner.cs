using System;
using System.Collections.Generic;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Data;

namespace LANDETRO.SEP.Core.Reporting.Dal
{
    /// <summary>
    /// EF Object for the owner relationship
    /// </summary>
    public class Owner : Entity
    {
        #region Properties

        /// <summary>
        /// Gets/sets the owner guid
        /// </summary>
        public string OwnerGuid { get; set; }


        /// <summary>
        /// Gets/sets a list of entity framework relationship to link to this owner using this owners's guid
        /// </summary>
        public List<ReportConfiguration> ReportConfigurations { get; set; }
        

        #endregion

        #region Constructors

        /// <summary>
        /// Create an empty object and let the entity framework load the data here
        /// </summary>
        public Owner() { }

        /// <summary>
        /// Tell the entity framework which guid this owner correctly identifies this as
        /// </summary>
        public Owner(string ownerGuid)
        {
            // The guid is stored as given; RemoveUser later matches it case-insensitively.
            this.OwnerGuid = ownerGuid;
        }
        #endregion
    }
}
