using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.Policies
{
    /// <summary>
    /// Define methods to transfer and edit account protection policy
    /// </summary>
    #region End point control policy
    [DataContract]
    public class EndPointControlProtectionPolicy: Policy
    {
        /// <summary>
        /// Rules are serialized through this field; the PolicyRules setter below marks the policy
        /// changed when a different rule list is assigned.
        /// </summary>
        [DataMember]
        private List<EndPointControlPolicyRule> _policyRules;
        /// <summary>
        /// path to endpoint control data
        /// </summary>
        [DataMember]
        private string _pathToProgramDataDictionaries;
        /// <summary>
        /// path to endpoint control UI dictionaries
        /// </summary>
        [DataMember]
        private string _pathToUIDictionaries;
        /// <summary>
        /// path to endpoint control content wareness templates folder
        /// </summary>
        [DataMember]
        private string _pathToProgramDataContentTemplateXml;
        /// <summary>
        /// path to endpoint control UI content templates folder
        /// </summary>
        [DataMember]
        private string _pathToUIContentTemplateXml;
        public EndPointControlProtectionPolicy()
        {
            // The constructor sets the field, so new policies start with an empty rule list; a
            // deserialized policy does not run this and may hold null.
            this._policyRules = new List<EndPointControlPolicyRule>();
            // Fixes the service type for this policy kind; the base Policy type uses it to tell
            // policy kinds apart.
            this.ServiceType = Service.EndPointControl;
        }
        public List<EndPointControlPolicyRule> PolicyRules
        {
            get { return _policyRules; }
            // Like the path properties, assigning a different list here sets EntityChanged;
            // changes inside the rules are seen through the getter below.
            set
            {
                if (value != _policyRules)
                {
                    this.EntityChanged = true;
                }
                _policyRules = value;
            }
        }

        public string PathToProgramDataDictionaries
        {
            get { return this._pathToProgramDataDictionaries; }
            set
            {
                if (value != this._pathToProgramDataDictionaries)
                {
                    this.EntityChanged = true;
                }
                this._pathToProgramDataDictionaries = value; 
            }
        }

        public string PathToUIDictionaries
        {
            get { return this._pathToUIDictionaries; }
            set
            {
                if (value != this._pathToUIDictionaries)
                {
                    this.EntityChanged = true;
                }
                this._pathToUIDictionaries = value; 
            }
        }

        public string PathToProgramDataContentTemplateXml
        {
            get { return this._pathToProgramDataContentTemplateXml; }
            set
            {
                if (value != this._pathToProgramDataContentTemplateXml)
                {
                    this.EntityChanged = true;
                }
                this._pathToProgramDataContentTemplateXml = value; 
            }
        }

        public string PathToUIContentTemplateXml
        {
            get { return this._pathToUIContentTemplateXml; }
            set
            {
                if (value != this._pathToUIContentTemplateXml)
                {
                    this.EntityChanged = true;
                }
                this._pathToUIContentTemplateXml = value; 
            }
        }

        /// <summary>
        /// The policy is changed if its own flag is set or any rule reports a change, and a rule in
        /// turn reports changes in its nested items.
        /// </summary>
        public override bool EntityChanged
        {
            get
            {
                bool _isChanged = false;
                if (this.PolicyRules != null)
                {
                    if (this.PolicyRules.Any(r => r.EntityChanged))
                    {
                        _isChanged = true;
                    }
                }
                return _isChanged || base.EntityChanged;
            }
            set
            {
                // Clearing the flag cascades down to every rule and, through each rule, to their
                // nested items.
                base.EntityChanged = value;
                if (!value)
                {
                    this.PolicyRules?.ForEach(r => r.EntityChanged = false);
                }
            }
        }

        /// <summary>
        /// Clear UnInteded User flag with the given tenant.
        /// <param name="forTenant">The tenant (for which the entity/user is consumed)</param>
        /// </summary>
        public override void PrepareForConsumption(string forTenant)
        {
            // The base is prepared first, then each rule, which in turn prepares its own nested
            // lists.
            base.PrepareForConsumption(forTenant);
            this.PolicyRules?.ForEach(r => r.PrepareForConsumption(forTenant));
        }
    }
    #endregion
}
