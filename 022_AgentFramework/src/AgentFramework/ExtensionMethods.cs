/*
 * Converts a protobuf AgentLogs batch into the AgentLogsItem list that EndPointSecurityAgent
 * raises through AgentLogsEvent. Each entry becomes one item, in the same order. Strings and
 * numbers are copied, and the four enums are cast by numeric value, so both enum sets must keep
 * equal numbers. requestedAccess is rendered in base 2, so 6 becomes "110" and -1 becomes
 * thirty-two 1s. An empty entries list gives an empty list.
 */
using System;
using IntegratorEndPointSecurity;
using AgentFramework;
using System.Collections.Generic;

namespace AgentFramework
{
	internal static class ExtensionMethods
    {
		public static List<EndPointSecurityAgent.AgentLogsItem> FromProtobuf(this AgentLogs logs)
	    {
		    List<EndPointSecurityAgent.AgentLogsItem> ret = new List<EndPointSecurityAgent.AgentLogsItem>();

		    foreach (var entry in logs.entries)
		    {
			    var ai = new EndPointSecurityAgent.AgentLogsItem()
			    {
				    computerName = entry.computerName,
				    messageTimestamp = entry.messageTimestamp,
				    messageType = (EndPointSecurityAgent.AgentLogsItem.MessageType)entry.messageType,
				    requestedAccess = Convert.ToString(entry.requestedAccess, 2),
				    processId = entry.processId,
				    destination = (EndPointSecurityAgent.AgentLogsItem.Destination)entry.destination,
				    userName = entry.userName,
				    devicePath = entry.devicePath,
				    applicationName = entry.applicationName,
				    deviceClassName = entry.deviceClassName,
				    deviceClassDescription = entry.deviceClassDescription,
				    categoryName = (EndPointSecurityAgent.AgentLogsItem.DeviceCategory)entry.categoryName,
				    deviceDescription = entry.deviceDescription,
				    connectivityPort = (EndPointSecurityAgent.AgentLogsItem.DevicePort)entry.connectivityPort,
				    productVendorName = entry.productVendorName,
				    productId = entry.productId,
				    productSerial = entry.productSerial,
				    productName = entry.productName,
				    policyGuid = entry.policyGuid,
			    };

				ret.Add(ai);
		    }

		    return ret;
	    }
    }
}
