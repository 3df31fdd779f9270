namespace LANDETRO.SEP.Core.Telemetry.Base
{
    using System.ServiceModel;
    using LANDETRO.SEP.Core.Telemetry.Base.Exceptions;
    using LANDETRO.SEP.Core.Telemetry.Base.Xml;

    /// <summary>
    /// <c>ITelemetry</c> interface is a service contract that defines SEP telemetry Push endpoint
    /// </summary>
    [ServiceContract]
    public interface ITelemetry
    {
        /// <summary>
        /// Push Telemetry information to this telemetry moodule
        /// </summary>
        /// <param name="tenantId">The tenant Identifier.</param>
        /// <param name="moduleId">Module Identifier e.g. "SXCTM".</param>
        /// <param name="statistics">The telemetry statistics.</param>
        [OperationContract]
        [FaultContract(typeof(SEPTelemetryException))]
        void Push(string tenantId, string moduleId, TelemetryBlock statistics);
    }
}
