/*
 * Offers platform updates over WCF: list the available and installed updates, start installing the
 * available ones, poll whether that installation has finished, and read any manual major upgrade.
 * Failures come back as SEPPEUException faults.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using LANDETRO.SEP.Core.PEU.Base;

namespace LANDETRO.SEP.Core.PEU.API
{
    /// <summary>
    /// Service contract of the PEU platform-update service.
    /// </summary>
    [ServiceContract]
    public interface IAutoUpdate
    {
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        UpdatesListMessage GetAvailableUpdates();

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        UpdatesListMessage GetInstalledUpdates();

        /// <summary>
        /// Returns no result, so the caller learns the outcome by polling InstallationFinished.
        /// </summary>
        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        void InstallAvailableUpdates();

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        bool InstallationFinished();

        [OperationContract]
        [FaultContract(typeof(SEPPEUException))]
        ManualMajorUpgrade GetManualMajorUpgrade();

    }
}
