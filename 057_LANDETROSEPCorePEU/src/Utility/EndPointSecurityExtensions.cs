/*
 * Converts one endpoint security event into either a device access alert or an endpoint control
 * alert by copying its fields across and translating its message type. The two methods are
 * independent, stateless and share no data. Several enum fields are converted by numeric value, so
 * the source and target enums must keep matching underlying values.
 */
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;
using System;

namespace LANDETRO.SEP.Core.PEU.Utility
{
    /// <summary>
    /// Helper class for conversion of the EndpointSecurityEvent class 
    /// to a DeviceAccessAlert or an EndPointControlAlert class.
    /// </summary>
    public static class EndPointSecurityExtensions
    {
        /// <summary>
        /// The message type is compared through int casts, which matches on underlying values.
        /// AccessType is Read only for INAlert and Write for every other type. Status is Allow for
        /// exactly four types (trusted, read-only allowed, full access allowed, file injection
        /// allowed) and Block for anything else, including unlisted values. Date treats
        /// MessageTimestamp as an OLE Automation date, a count of days with the time of day as the
        /// fraction. Category holds the category enum's name as text, while Device casts the same
        /// value numerically.
        /// </summary>
        public static DeviceAccessAlert ToDeviceAccessAlert(EndPointSecurityEvent evt)
        {
            return new DeviceAccessAlert
            {
                AccessType = ((int)evt.MessageType == (int)MessageType.INAlert) ? AccessType.Read : AccessType.Write,
                ApplicationName = evt.ApplicationName,
                Category = evt.CategoryName.ToString(),
                ComputerName = evt.ComputerName,
                ConnectivityPort = evt.ConnectivityPort.ToString(),
                Date = DateTime.FromOADate(evt.MessageTimestamp),
                Description = evt.DeviceDescription,
                Device = (LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory)evt.CategoryName,
                DeviceId = evt.DeviceClassName,
                FilePath = evt.DevicePath,
                ProcessId = evt.ProcessId.ToString(),
                ProductId = evt.ProductId,
                RequestedAccess = evt.RequestedAccess,
                Serial = evt.ProductSerial,
                Status = ((int)evt.MessageType == (int)MessageType.TrustedAlert || (int)evt.MessageType == (int)MessageType.ReadOnlyAllowed || (int)evt.MessageType == (int)MessageType.FullAccessAlowed || (int)evt.MessageType == (int)MessageType.FileInjectionAllowed) ? AccessStatus.Allow : AccessStatus.Block,
                SystemClass = evt.DeviceClassDescription,
                UserName = evt.UserName,
                VendorId = evt.ProductVendorName
            };
        }

        /// <summary>
        /// AlertType comes from the message type's ToAlertType conversion, while ConnectivityPort
        /// and Device are numeric casts with no range check. RequestedAccess fills both AccessMask
        /// and RequestAccess.
        /// </summary>
        public static EndPointControlAlert ToEndPointControlAlert(EndPointSecurityEvent evt)
        {
            return new EndPointControlAlert
            {
                AccessMask = evt.RequestedAccess,
                AlertType = evt.MessageType.ToAlertType(),
                Application = evt.ApplicationName,
                ConnectivityPort = (LANDETRO.SEP.Store.Base.Data.EndpointControl.DevicePort)evt.ConnectivityPort,
                Description = evt.DeviceDescription,
                Device = (LANDETRO.SEP.Store.Base.Data.EndpointControl.DeviceCategory)evt.CategoryName,
                DeviceName = evt.DeviceClassName,
                ProcessID = evt.ProcessId.ToString(),
                ProductID = evt.ProductId,
                RequestAccess = evt.RequestedAccess,
                Serial = evt.ProductSerial,
                SystemClass = evt.DeviceClassName,
                UserName = evt.UserName,
                VendorID = evt.ProductVendorName
            };
        }
    }
}
