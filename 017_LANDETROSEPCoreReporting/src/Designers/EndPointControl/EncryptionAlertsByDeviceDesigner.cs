/*
 * Fills an EncryptionAlertsByDeviceModel from the encryption alert generator and renders it as a
 * report. Generate asks EncryptionAlertsByDeviceReportGenerator, built from ConfigData, for alerts
 * keyed by group. It then resets the model's DeviceNames and EncryptionAlertsTable and turns every
 * alert into one row. Finally it points the binding source at Model and hands off to the base
 * GenerateReport. The layout from InitializeComponent groups those rows by DeviceName, ascending,
 * under a header band, and failures in either call are logged under _cat and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.Designers;
using LANDETRO.SEP.Core.Reporting.Designers.EndPointControl.Models;
using LANDETRO.SEP.Core.Reporting.Generators.EndPointControl;
using LANDETRO.SEP.Store.Base.Data.EndpointControl;

namespace LANDETRO.SEP.Core.Reporting.Designers.EndPointControl
{
    public partial class EncryptionAlertsByDeviceDesigner : BaseReportDesigner, IReportDesigner
    {
        /// <summary>
        /// Log category passed with every Logger call in this class.
        /// </summary>
        const string _cat = "EncryptionAlertsByDeviceDesigner";

        public EncryptionAlertsByDeviceDesigner()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Hands the base a new, empty model together with configData, so each instance fills its
        /// own model.
        /// </summary>
        public EncryptionAlertsByDeviceDesigner(ReportConfigData configData)
            : base(new EncryptionAlertsByDeviceModel(), configData)
        {
            InitializeComponent();
        }

        public GenerateReportResult Generate()
        {
            Dictionary<string, List<DeviceAccessAlert>> result = null;

            try
            {
                LANDETRO.Common.Utilities.Logger.Info("Generating table data for EncryptionAlertsByDevice report...", _cat);
                result = new EncryptionAlertsByDeviceReportGenerator(ConfigData).GenerateReportInfo();
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("EncryptionAlertsByDevice Generator call failed {0}", _cat, ex);
                // throw; rethrows the same exception with its stack, so callers see the
                // generator's failure and not a wrapper.
                throw;
            }

            LANDETRO.Common.Utilities.Logger.Info("Filling model table data for report...", _cat);

            EncryptionAlertsRowTableModel rowData = null;
            var model = Model as EncryptionAlertsByDeviceModel;
            // Resetting both collections first means a second Generate on the same instance starts
            // empty instead of adding to the previous run's rows.
            model.DeviceNames = new List<String>();
            model.EncryptionAlertsTable.Clear();

            if (result != null)
            {
                // Example: {"G1": [alert on PC1, alert on PC2], "G2": [alert on PC1]} yields three
                // rows and DeviceNames of PC1, PC2.
                foreach (var grpResults in result)
                    grpResults.Value.ForEach((DeviceAccessAlert row) =>
                    {
                        // Every alert gets its own row, so a computer with several alerts, even
                        // from another group, appears once per alert under its device.
                        rowData = null;
                        // Encrypted is true only when the alert's Status is AccessStatus.Allow;
                        // every other status is shown as false.
                        if (rowData == null)
                        {
                            // DeviceName keeps the raw name for grouping, while ComputerName goes
                            // through CheckIfValueIsNull for display.
                            rowData = new EncryptionAlertsRowTableModel()
                            { 
                                Group = grpResults.Key,
                                DeviceName = row.ComputerName,
                                DateTime = row.Date, 
                                UserName = CheckIfValueIsNull(row.UserName), 
                                ComputerName = CheckIfValueIsNull(row.ComputerName), 
                                DeviceCategory = CheckIfValueIsNull(row.Device.ToString()), 
                                Encrypted = (row.Status == AccessStatus.Allow)
                            };

                            // The list lists each device once, in the order first seen.
                            if (!model.DeviceNames.Contains(row.ComputerName))
                            {
                                model.DeviceNames.Add(row.ComputerName);
                            }

                            model.EncryptionAlertsTable.Add(rowData);
                        }
                    });
            }
            else
            {
                // A null result still goes on to binding and generation, so the report is produced
                // with an empty table.
                LANDETRO.Common.Utilities.Logger.Info("No data returned from generator", _cat);
            }

            try
            {
                LANDETRO.Common.Utilities.Logger.Info("Binding Source.DataSource = model ...", _cat);
                // Replaces the design-time model type set in InitializeComponent with the filled
                // instance, so the detail band's EncryptionAlertsTable member resolves to the rows
                // just added.
                this.EncryptionAlertsByDeviceBindingSource.DataSource = this.Model;
                return GenerateReport("Encryption Alerts By Device");
            }
            catch (Exception ex)
            {
                LANDETRO.Common.Utilities.Logger.Error("Failed on base generate report {0}", _cat, ex);
                throw;
            }
        }
    }
}
