using System.ServiceModel;
using LANDETRO.SEP.WCF.Base;
using LANDETRO.SEP.Core.DirectoryManagement.Base;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;

namespace LANDETRO.SEP.Core.Reporting.Base
{
    /// <summary>
    /// Event handler interface for the Reporting Service
    /// </summary>
    public interface IReportingCallback : ISEPDuplexSubscriber
    {
        /// <summary>
        /// A new report has been added
        /// </summary>
        /// <param name="handler">The reporting event arguments</param>
        [OperationContract(IsOneWay = true)]
        void OnReportAdded(ReportingEventArgs handler);

        /// <summary>
        /// A new schedule configuration has been added
        /// </summary>
        /// <param name="handler">The reporting event arguments</param>
        [OperationContract(IsOneWay = true)]
        void OnReportScheduleConfigurationAdded(ReportingEventArgs handler);

        /// <summary>
        /// A schedule configuration has been updated
        /// </summary>
        /// <param name="handler">The reporting event arguments</param>
        [OperationContract(IsOneWay = true)]
        void OnReportScheduleConfigurationUpdated(ReportingEventArgs handler);

        /// <summary>
        /// A schedule configuration has been removed
        /// </summary>
        /// <param name="handler">The reporting event arguments</param>
        [OperationContract(IsOneWay = true)]
        void OnReportScheduleConfigurationRemoved(ReportingEventArgs handler);        
    }
}
