/*
 * Serves the reports pages of a web UI: it reads the report template catalogue from
 * Settings\Reports.xml once and caches it, builds the sidebar counts and report tile lists, and
 * calls the remote reporting service through RemoteReporting.Singleton to read, save, generate,
 * delete and download reports for the active tenant. Saved configurations flow two ways.
 * GetReportInfo turns a stored ReportConfigData and its filter object into a ReportCardInfoModel
 * subclass. CreateReportConfigDataFromModel and GetReportFilters turn such a model back into a
 * ReportConfigData with a type-specific filter. Many Convert overloads map between the UI model
 * enums and the reporting enums. The only shared state is the cached settings object, whose first
 * load needs a live HTTP request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Web;
using System.Web.UI;
using System.Xml.Serialization;
using LANDETRO.SEP.Core.Reporting.Base;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.Antivirus;
using LANDETRO.SEP.Core.Reporting.Base.WCF.ReportFilters.EndPointControl;
using LANDETRO.SEP.UI.Gateway.Communication;
using LANDETRO.SEP.UI.Localization;
using LANDETRO.SEP.UI.Models.Group.Policies;
using LANDETRO.SEP.UI.Models.Reports;
using LANDETRO.SEP.UI.Models.Reports.AntiVirus;
using LANDETRO.SEP.UI.Models.Reports.AssetTracking;
using LANDETRO.SEP.UI.Models.Reports.EndPointControl;
using LANDETRO.SEP.UI.Models.Reports.Page;
using LANDETRO.SEP.UI.Models.Reports.PatchManagement;

namespace LANDETRO.SEP.UI.Helpers
{
	/// <summary>
	/// Helper for dealing with all things Reports
	/// </summary>
	public class ReportsHelper : HelperBase
	{
		#region Fields
		/// <summary>
		/// Category tag passed to LogError so that failures from this helper can be told apart in
		/// the log.
		/// </summary>
		private const string _cat = "ReportsHelper";

		/// <summary>
		/// Deserialized template catalogue, null until ReportSettings first reads it and then
		/// reused by every later call in the application domain; this class never clears it, so
		/// edits to Reports.xml are not seen until the application restarts.
		/// </summary>
		internal static ReportsTemplatesSettings _reportSettings = null;

		#endregion Fields

		#region Constructor

		#endregion Constructor

		#region Properties

		/// <summary>
		/// Extracts the default report categories and names from the configuration file
		/// </summary>
		public static List<ReportsSidebarItemModel> DefaultReports
		{
			// Builds a new list on every read, so callers may change it freely; the first entry is
			// a synthetic "All" category whose count is the sum of every category's template
			// count. Example: categories with 3 and 2 templates give All:5, then 3, then 2.
			get
			{
				// Order of this list is the sidebar order: "All" first, then categories in the
				// order they appear in Reports.xml.
				List<ReportsSidebarItemModel> reportsDefaultSidebar = new List<ReportsSidebarItemModel>();

				//"all" doesn't exist in the settings and  has to manually be added
				var allSidebarItem = new ReportsSidebarItemModel
				{
					CategoryName = "All",
					Count = 0
				};

				// Added before the loop so it stays at index 0; the loop below increments its
				// Count through the same reference, so the listed item ends with the total.
				reportsDefaultSidebar.Add(allSidebarItem);

				// One sidebar item per configured category; an empty category still appears, with
				// a count of zero.
				ReportSettings.DefaultReports.ForEach(defRep =>
				{
					reportsDefaultSidebar.Add(
						new ReportsSidebarItemModel
						{
							CategoryName = defRep.Name,
							Count = defRep.ReportTemplates.Count
						});
					// Running total for the "All" item; it changes the object already in the list,
					// not a copy.
					allSidebarItem.Count += defRep.ReportTemplates.Count;
				});

				return reportsDefaultSidebar;
			}
		}

		/// <summary>
		/// Lazily loads the template catalogue on first access and returns the cached instance
		/// afterwards; all template lookups in this class (tiles, GetReportInfo, GetReportTemplate)
		/// go through it.
		/// </summary>
		private static ReportsTemplatesSettings ReportSettings
		{
			get
			{
				// Fast path once loaded: no file access and no HttpContext is needed after the
				// first successful load.
				if (_reportSettings != null)
					return _reportSettings;

				// Resolves the file against the physical root of the web application, so the first
				// access must happen inside a request where HttpContext.Current is set; the result
				// is <app root>\Settings\Reports.xml.
				var filePath = Path.Combine(Path.Combine(HttpContext.Current.Request.PhysicalApplicationPath, "Settings"), "Reports.xml");

				// The XML root and elements must match the ReportsTemplatesSettings serialization
				// shape; Deserialize throws InvalidOperationException on malformed or mismatched
				// XML, and in that case the cache stays null and the next access tries again.
				XmlSerializer serializer = new XmlSerializer(typeof(ReportsTemplatesSettings));

				//configure read stream
				StreamReader reader = new StreamReader(filePath);

				// The cache is assigned only after deserialization succeeds, so a failed read
				// never leaves a partial object behind.
				_reportSettings = (ReportsTemplatesSettings)serializer.Deserialize(reader);

				//close stream and free all resources used by it
				reader.Close();

				// Returns the instance just stored, the same object later calls receive.
				return _reportSettings;
			}
		}
		
		#endregion Properties
		
		#region Report Counts
		/// <summary>
		/// Method used to extract the number of reports of each category.
		/// Used when loading the page for the first time
		/// </summary>
		/// <returns>the ReportsCountModel with information on how many reports of each category we have</returns>
		public static ReportsCountModel GetReportCounts()
		{
			// Starts with a model whose counts are the type defaults, and those are what the
			// caller gets if the service returns null.
			var reportCounts = new ReportsCountModel();

			try
			{
				// One remote call returns all category counts for the active tenant as key/value
				// pairs keyed by ReportConfigurationTypes.
				var reportCountsDic = RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetReportCounts(AuthenticationHelper.ActiveTenant);

				//in case of null because isn't logged on...
				if (reportCountsDic != null)
				{
					// FirstOrDefault over the pairs returns a default KeyValuePair when the key is
					// absent, so a missing category yields the default of the value type rather
					// than an exception; each line scans the collection once.
					reportCounts.FavouritesCount = reportCountsDic.FirstOrDefault(rep => rep.Key == ReportConfigurationTypes.Favourite).Value;
					reportCounts.CustomCount = reportCountsDic.FirstOrDefault(rep => rep.Key == ReportConfigurationTypes.Custom).Value;
					reportCounts.ScheduledCount = reportCountsDic.FirstOrDefault(rep => rep.Key == ReportConfigurationTypes.Scheduled).Value;
					reportCounts.GeneratedCount = reportCountsDic.FirstOrDefault(rep => rep.Key == ReportConfigurationTypes.Generated).Value;
					reportCounts.SharedCount = reportCountsDic.FirstOrDefault(rep => rep.Key == ReportConfigurationTypes.Shared).Value;
				}
			}
			catch (Exception ex)
			{
				// Any failure in the remote call is logged and swallowed, so the page still
				// renders with empty counts.
				LogError(ex, _cat, "Failed getting report count");

				// Resets all five counts in one chained assignment, so a failure partway through
				// the assignments above cannot leave mixed values.
				reportCounts.GeneratedCount = reportCounts.SharedCount = reportCounts.ScheduledCount = reportCounts.CustomCount = reportCounts.FavouritesCount = 0;
			}

			// Returns normally in every case, so callers never need their own exception handling
			// for counts.
			return reportCounts;
		}

		/// <summary>
		/// Method used to initialise the ReportsViewModel
		/// </summary>
		/// <returns>ReportsViewModel</returns>
		public static ReportsViewModel InitialiseReportsViewModelInfo()
		{
			// The nested initializer "Sidebar = { ... }" does not create a Sidebar; it sets
			// ReportsCount on the object ReportsViewModel already holds, so that property must be
			// non-null after construction or a NullReferenceException follows.
			var viewModel = new ReportsViewModel
			{
				Sidebar =
				{
					ReportsCount = GetReportCounts()
				}
			};

			return viewModel;
		}
		#endregion Report Counts
		
		#region Convert Methods
		/// <summary>
		/// Converts <see cref="Location"/> to <see cref="LocationTypeModel"/>.
		/// </summary>
		public static LocationTypeModel ConvertLocation(Location locationType)
		{
			// One-to-one mapping from the reporting Location enum to the UI LocationTypeModel; the
			// initial Active value is never returned for unlisted input, because the default case
			// throws. Example: Location.Quarantine gives LocationTypeModel.Quarantine.
			var result = LocationTypeModel.Active;  // Default
			switch (locationType)
			{
				case Location.All:
					result = LocationTypeModel.All;
					break;

				case Location.Active:
					result = LocationTypeModel.Active;
					break;

				case Location.Quarantine:
					result = LocationTypeModel.Quarantine;
					break;

				case Location.Other:
					result = LocationTypeModel.Other;
					break;

				case Location.Logging:
					result = LocationTypeModel.Logging;
					break;

				case Location.Exclusions:
					result = LocationTypeModel.Exclusions;
					break;

				default:
					// Reached for values with no named member, such as an integer cast to the
					// enum, or a member added to Location without a case here.
					throw new ArgumentOutOfRangeException(nameof(locationType), locationType, null);
			}

			return result;
		}

		/// <summary>
		/// Converts <see cref="LocationTypeModel"/> to <see cref="Location"/>.
		/// </summary>
		public static Location ConvertLocation(LocationTypeModel locationType)
		{
			// Inverse of the overload above; the two must gain matching cases together, or a round
			// trip through GetReportInfo and GetReportFilters throws.
			var result = Location.Active;  // Default
			switch (locationType)
			{
				case LocationTypeModel.All:
					result = Location.All;
					break;

				case LocationTypeModel.Active:
					result = Location.Active;
					break;

				case LocationTypeModel.Quarantine:
					result = Location.Quarantine;
					break;

				case LocationTypeModel.Other:
					result = Location.Other;
					break;

				case LocationTypeModel.Logging:
					result = Location.Logging;
					break;

				case LocationTypeModel.Exclusions:
					result = Location.Exclusions;
					break;

				default:
					// Unknown UI location values stop the save with ArgumentOutOfRangeException
					// instead of mapping silently to a default.
					throw new ArgumentOutOfRangeException(nameof(locationType), locationType, null);
			}

			return result;
		}

		/// <summary>
		/// Converts list of report templates to the list of report tile models
		/// </summary>
		/// <param name="reportTemplates">The report templates</param>
		/// <param name="category">The report category</param>
		/// <returns>list of <see cref="ReportTileModel"/></returns>
		private static List<ReportTileModel> Convert(List<ReportTemplate> reportTemplates, string category)
		{
			// Produces one tile per template in the same order, all tagged with the same category
			// name; an empty template list gives an empty result.
			var reportsTileList = new List<ReportTileModel>();

			// Calls the single-template overload below; with a null list this throws, since
			// ForEach is called on it directly.
			reportTemplates.ForEach(repTempl => reportsTileList.Add(Convert(repTempl, category)));

			return reportsTileList;
		}

		/// <summary>
		/// Converts the report template to the report tile
		/// </summary>
		/// <param name="reportTemplate">the report template</param>
		/// <param name="category">The report category</param>
		/// <returns>ReportTileModel</returns>
		private static ReportTileModel Convert(ReportTemplate reportTemplate, string category)
		{
			// Templates have no generation time, so LastDateGenerated is set to the current time;
			// every other field is copied from the template, and routing (Controller, Action,
			// View) decides which page the tile opens.
			return new ReportTileModel
			{
				LastDateGenerated = DateTime.Now,
				CategoryNameInXML = category,
				NameInXML = reportTemplate.Name,
				DescriptionInXML = reportTemplate.Description,
				Controller = reportTemplate.Controller,
				Action = reportTemplate.Action,
				ChartTypeInXML = reportTemplate.ChartType,
				ReportTypeId = reportTemplate.ReportTypeId,
				NewReport = reportTemplate.NewReport,
				View = reportTemplate.View,
			};
		}

		/// <summary>
		/// Converts the report config data to the report model
		/// </summary>
		/// <param name="cfgData">The report config data informaton</param>
		/// <param name="reportTemplate">the report template</param>
		/// <param name="category">The report category</param>
		/// <returns>ReportModel</returns>
		private static ReportTileModel Convert(ReportConfigData cfgData, ReportTemplate reportTemplate, string category, Report report = null)
		{
			// Builds a tile for a saved configuration: the name and description come from the
			// user's configuration, while routing, chart type and report type come from the
			// matching template.
			var repModel = new ReportTileModel
			{
				CategoryNameInXML = category,
				NameInXML = cfgData.Name,
				DescriptionInXML = cfgData.Description,
				Controller = reportTemplate.Controller,
				Action = reportTemplate.Action,
				ChartTypeInXML = reportTemplate.ChartType,
				ReportTypeId = reportTemplate.ReportTypeId,
				NewReport = reportTemplate.NewReport,
				View = reportTemplate.View
			};
			
			/*
			 * if the report object is not null means this is a "Generated" or "Shared" report and some
			 * additional information needs to be extracted
			 */
			if (report != null)
			{
				// Only tiles built from a Report object are marked generated and carry a report
				// GUID, generation time and output format; configuration-only tiles keep the
				// defaults for these.
				repModel.IsGenerated = true;
				repModel.ReportGuid = report.Guid;
				repModel.LastDateGenerated = report.DateGenerated;
				// The format comes from the configuration's document type through
				// Convert(ReportDocumentType), which maps unknown types to PDF.
				repModel.Format = Convert(cfgData.ReportDocumentType);
			}

			// The configuration GUID is what later edit, favourite, share and delete calls receive
			// as reportConfigId.
			if (cfgData != null)
			{
				repModel.ReportConfigId = cfgData.Guid;
			}

			return repModel;
		}

		/// <summary>
		/// Maps the reporting access-control enum to the UI enum; three named members map
		/// one-to-one and anything else throws.
		/// </summary>
		private static Models.Reports.AccessControlType Convert(Core.Reporting.Base.AccessControlType accessType)
		{
			switch (accessType)
			{
				case Core.Reporting.Base.AccessControlType.DenyAll:
					return Models.Reports.AccessControlType.DenyAll;
				case Core.Reporting.Base.AccessControlType.AllowAll:
					return Models.Reports.AccessControlType.AllowAll;
				case Core.Reporting.Base.AccessControlType.AllowOnly:
					return Models.Reports.AccessControlType.AllowOnly;
				default:
					throw new ArgumentOutOfRangeException(nameof(accessType), accessType,
						"Core.Reporting.Base.AccessControlType is not one of the enum values.");
			}
		}

		/// <summary>
		/// Reverse of the mapping above, used when building EndPointControl filters from the UI
		/// model.
		/// </summary>
		private static Core.Reporting.Base.AccessControlType Convert(Models.Reports.AccessControlType accessType)
		{
			switch (accessType)
			{
				case Models.Reports.AccessControlType.DenyAll:
					return Core.Reporting.Base.AccessControlType.DenyAll;
				case Models.Reports.AccessControlType.AllowAll:
					return Core.Reporting.Base.AccessControlType.AllowAll;
				case Models.Reports.AccessControlType.AllowOnly:
					return Core.Reporting.Base.AccessControlType.AllowOnly;
				default:
					throw new ArgumentOutOfRangeException(nameof(accessType), accessType,
						"Models.Reports.AccessControlType value is not one of the enum values.");
			}
		}

		/// <summary>
		/// Maps the UI device category to the reporting one member by member; the ten cases must
		/// match the enum in both directions, and the default throws for anything else.
		/// </summary>
		private static Core.Reporting.Base.DeviceCategory Convert(Models.Reports.DeviceCategory category)
		{
			switch (category)
			{
				case Models.Reports.DeviceCategory.Printers:
					return Core.Reporting.Base.DeviceCategory.Printers;
				case Models.Reports.DeviceCategory.ESataController:
					return Core.Reporting.Base.DeviceCategory.ESataController;
				case Models.Reports.DeviceCategory.Bluetooth:
					return Core.Reporting.Base.DeviceCategory.Bluetooth;
				case Models.Reports.DeviceCategory.NetworkAdapters:
					return Core.Reporting.Base.DeviceCategory.NetworkAdapters;
				case Models.Reports.DeviceCategory.InfraredDevice:
					return Core.Reporting.Base.DeviceCategory.InfraredDevice;
				case Models.Reports.DeviceCategory.Keyboard:
					return Core.Reporting.Base.DeviceCategory.Keyboard;
				case Models.Reports.DeviceCategory.AudioVideo:
					return Core.Reporting.Base.DeviceCategory.AudioVideo;
				case Models.Reports.DeviceCategory.COMAndLPTPorts:
					return Core.Reporting.Base.DeviceCategory.COMAndLPTPorts;
				case Models.Reports.DeviceCategory.FirewireController:
					return Core.Reporting.Base.DeviceCategory.FirewireController;
				case Models.Reports.DeviceCategory.ModemUndefined:
					return Core.Reporting.Base.DeviceCategory.ModemUndefined;
				default:
					throw new ArgumentOutOfRangeException(nameof(category), category,
						"Models.Reports.DeviceCategory value is not one of the enum values.");
			}
		}

		/// <summary>
		/// Reverse of the device-category mapping, used when reading hardware-usage filters back
		/// into card models.
		/// </summary>
		private static Models.Reports.DeviceCategory Convert(Core.Reporting.Base.DeviceCategory category)
		{
			switch (category)
			{
				case Core.Reporting.Base.DeviceCategory.Printers:
					return Models.Reports.DeviceCategory.Printers;
				case Core.Reporting.Base.DeviceCategory.ESataController:
					return Models.Reports.DeviceCategory.ESataController;
				case Core.Reporting.Base.DeviceCategory.Bluetooth:
					return Models.Reports.DeviceCategory.Bluetooth;
				case Core.Reporting.Base.DeviceCategory.NetworkAdapters:
					return Models.Reports.DeviceCategory.NetworkAdapters;
				case Core.Reporting.Base.DeviceCategory.InfraredDevice:
					return Models.Reports.DeviceCategory.InfraredDevice;
				case Core.Reporting.Base.DeviceCategory.Keyboard:
					return Models.Reports.DeviceCategory.Keyboard;
				case Core.Reporting.Base.DeviceCategory.AudioVideo:
					return Models.Reports.DeviceCategory.AudioVideo;
				case Core.Reporting.Base.DeviceCategory.COMAndLPTPorts:
					return Models.Reports.DeviceCategory.COMAndLPTPorts;
				case Core.Reporting.Base.DeviceCategory.FirewireController:
					return Models.Reports.DeviceCategory.FirewireController;
				case Core.Reporting.Base.DeviceCategory.ModemUndefined:
					return Models.Reports.DeviceCategory.ModemUndefined;
				default:
					throw new ArgumentOutOfRangeException(nameof(category), category,
						"Core.Reporting.Base.DeviceCategory value is not one of the enum values.");
			}
		}

		/// <summary>
		/// Gets a specific report info based on its Id (from database)
		/// </summary>
		/// <param name="reportConfigId">the report options Id of the report</param>
		/// <param name="reportId">the report Id of the (already generated) report</param>
		/// <param name="reportTypeId">the id of the report type (like system vulnerabilities)</param>
		/// <returns>the report summary</returns>
		public static ReportCardInfoModel GetReportInfo(string reportConfigId, string reportId, int reportTypeId)
		{
			//extrat the template minimum information
			ReportTemplate reportTempl = null;
			// Scans categories in file order and stops at the first template with the requested
			// type id; if two categories list the same type id, the earlier one wins.
			foreach (var defRep in ReportSettings.DefaultReports)
			{
				// Per category, FirstOrDefault returns null when no template matches, so the loop
				// goes on to the next category.
				reportTempl = defRep.ReportTemplates.FirstOrDefault(rep => rep.ReportTypeId == reportTypeId);
				if (reportTempl != null)
					break;
			}

			// Filled by one of the two branches below; both stay null when neither a report id nor
			// a configuration id is given, and then the template alone describes the card.
			ReportConfigData reportConfigData = null;
			Report report = null;
			var repModel = new ReportCardInfoModel();
			
			//ok, "generated" and "shared" reports don't have a report config ID
			// but other categories do so if the report config id is not empty to check in the configs
			if (string.IsNullOrWhiteSpace(reportId))
			{
				// With no report id, a stored configuration is loaded only if a configuration id
				// is present; blank ids skip the remote call.
				if (!string.IsNullOrWhiteSpace(reportConfigId))
				{
					// The service returns a custom configuration wrapper, and the wrapper's
					// runtime type tells scheduled configurations apart from plain custom ones.
					var config = (RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetCustomReportConfiguration(AuthenticationHelper.ActiveTenant, reportConfigId));
					// Scheduled configurations carry occurrence data, copied into the model below;
					// plain custom ones are marked not scheduled.
					if (config is ScheduledReportConfigData)
					{
						var schCfgData = (config as ScheduledReportConfigData);
						reportConfigData = schCfgData.ReportConfiguration;
						repModel.IsScheduled = true;

						// Writes Occurrence, RunOnDateTime and the weekday fields into repModel
						// before the model may be replaced; those values only survive if the
						// ReportCardInfoModel subclass copy constructors used below copy them.
						FillOccurrenceDetails(repModel, schCfgData);
					}
					else
					{
						reportConfigData = config.ReportConfiguration;
						repModel.IsScheduled = false;
					}
				}
			}
			//if it is a shared report, get linked report info
			else
			{
				// A report id means an already generated or shared report; its embedded
				// configuration is used, and the report object is kept for the generation date and
				// share link.
				report = RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetReport(AuthenticationHelper.ActiveTenant, reportId);
				reportConfigData = report.ReportConfiguration;
			}

			//if still nothing is returned, there is an issue with whatever was sent
			if (reportTempl != null)
			{
				/*
				 * due to having report config AND a report template (which we got by reportTypeId),
				 * model needs to be filled from the report config if possible in the case where categories equal
				 */
				if (reportConfigData != null)
				{
					// A saved configuration overrides the template text; the helper may return a
					// new subclass instance, so the result must be reassigned here.
					repModel = UpdateReportCardInfoModelBasedOnReportConfiguration(repModel, reportConfigData);
				}
				else
				{
					// Localized text is looked up by keys built from the template name; an empty
					// result falls back to the raw template text below. Example: template
					// "Malware" uses "ReportTileModel_Name_Malware".
					repModel.Name = GetString("ReportTileModel_Name_" + reportTempl.Name);
					repModel.Description = GetString("ReportTileModel_Desc_" + reportTempl.Name);

					if (string.IsNullOrWhiteSpace(repModel.Name))
					{
						repModel.Name = reportTempl.Name;
					}

					if (string.IsNullOrWhiteSpace(repModel.Description))
					{
						repModel.Description = reportTempl.Description;
					}
				}

				if (report != null)
				{
					// Only generated or shared reports get a generation date, the share permission
					// flag and a download link.
					repModel.GeneratedOn = report.DateGenerated;
					repModel.AllowedToShareReports = PermissionsHelper.IsUserAllowedToShareReports();
					repModel.ShareLink = GetShareLink(report);
				}

				// Only returned when the type id matched a template; the configuration itself does
				// not decide this.
				return repModel;
			}
			else
			{
				// A null result means the type id matched no template, even if a configuration or
				// report was already fetched above.
				return null;
			}
		}

		/// <summary>
		/// Builds an absolute download URL for a generated report from the current request: scheme
		/// and authority, then the application-relative path under the "company" route value with
		/// the report GUID and download=true.
		/// </summary>
		private static string GetShareLink(Report reportObj)
		{
			// Scheme and Authority (host plus any non-default port) come from the incoming
			// request, so the link points back at the host the user reached.
			string protocolAndHost = string.Format("{0}://{1}",
						HttpContext.Current.Request.Url.Scheme,
						HttpContext.Current.Request.Url.Authority);

			// The "~" prefix is resolved by VirtualPathUtility.ToAbsolute below into the
			// application's virtual root, so the link stays correct when the site runs under a
			// sub-path.
			string reportWebFormPath = string.Format("~/{0}/Reports/GetReportFile?reportGuid={1}&download=true",
				HttpContext.Current.Request.RequestContext.RouteData.Values["company"], reportObj.Guid);

			return string.Format("{0}{1}", protocolAndHost, VirtualPathUtility.ToAbsolute(reportWebFormPath));
		}

		/// <summary>
		/// Runs the four family-specific updaters in a fixed order, each of which may swap the
		/// model for a subclass copy, then sets the common fields on whatever object results;
		/// setting them last makes sure they land on the final instance.
		/// </summary>
		private static ReportCardInfoModel UpdateReportCardInfoModelBasedOnReportConfiguration(ReportCardInfoModel model, ReportConfigData cfgData)
		{
			model = UpdateReportCardInfoModelBasedOnPatchMgmtConfiguration(model, cfgData);
			model = UpdateReportCardInfoModelBasedOnAssetTrackingConfiguration(model, cfgData);
			model = UpdateReportCardInfoModelBasedOnAntiVirusConfiguration(model, cfgData);
			model = UpdateReportCardInfoModelBasedOnEndPointControlConfiguration(model, cfgData);

			// Common fields follow; the type id, name and description always come from the stored
			// configuration.
			model.ReportTypeId = cfgData.ReportTypeId;
			model.Name = cfgData.Name;
			model.Description = cfgData.Description;
			// FromDate and ToDate are nullable and read through Value, so stored configurations
			// are expected to have both dates set; the model keeps them as ticks.
			model.DateFromLng = cfgData.ReportFilters.FromDate.Value.Ticks;
			model.DateToLng = cfgData.ReportFilters.ToDate.Value.Ticks;
			// Unknown document types show as PDF, because of the default case in
			// Convert(ReportDocumentType).
			model.Format = Convert(cfgData.ReportDocumentType);
			model.IsFavourite = cfgData.IsFavourite;
			model.SendNotification = cfgData.SendNotification;
			model.IsAttachment = cfgData.IsAttachment;
			model.SharedWith = cfgData.ForwardTo;
			// Translates the stored access type into the UI accessibility enum; unknown values
			// read as Private.
			model.ShareAccessibility = Convert(cfgData.ReportAccessType);
			if (cfgData.ReportFilters.DeviceHostNames != null)
			{
				model.DeviceNames = cfgData.ReportFilters.DeviceHostNames.ToList();
			}

			return model;
		}

		/// <summary>
		/// EndPointControl filters: the first matching filter type decides which card model
		/// subclass wraps the current model, and that filter's groups, devices or categories are
		/// copied into it.
		/// </summary>
		private static ReportCardInfoModel UpdateReportCardInfoModelBasedOnEndPointControlConfiguration(ReportCardInfoModel model, ReportConfigData cfgData)
		{
			if (cfgData.ReportFilters is HardwareDeviceUsageSummaryFilter)
			{
				// The copy constructor carries over the fields already set, and the initializer
				// then adds the filter's group GUIDs.
				model = new HardwareDeviceUsageSummaryInfoModel(model)
				{
					GroupGuids = (cfgData.ReportFilters as HardwareDeviceUsageSummaryFilter).Groups.ToList()
				};
			}
			else if (cfgData.ReportFilters is EncryptionAlertsByDeviceFilter)
			{
				model = new EncryptionAlertsByDevCardInfoModel(model)
				{
					DeviceNames = (cfgData.ReportFilters as EncryptionAlertsByDeviceFilter).DeviceHostNames.ToList()
				};
			}
			else if (cfgData.ReportFilters is EncryptionAlertsAttachedToGroupFilter)
			{
				model = new EncryptionAlertsAttachedToGroupCardInfoModel(model)
				{
					DeviceNames = (cfgData.ReportFilters as EncryptionAlertsAttachedToGroupFilter).DeviceHostNames.ToList()
				};
			}
			else if (cfgData.ReportFilters is AllHardwareDevicesByDeviceFilter)
			{
				// This filter keeps device names in Devices rather than DeviceHostNames.
				model = new AllHardwareDevicesByDeviceInfoModel(model)
				{
					DeviceNames = (cfgData.ReportFilters as AllHardwareDevicesByDeviceFilter).Devices.ToList()
				};
				cfgData.ReportFilters.DeviceHostNames = new HashSet<string>(model.DeviceNames);

			}
			else if (cfgData.ReportFilters is AllHardwareDevicesByGroupFilter)
			{
				// Created first and then filled; the AccessControlType setter is reached through a
				// cast, because the variable has the base type.
				model = new AllHardwareDvcsByGrpCardInfoModel(model);
				var hardwareDeviceUsageByDeviceInfoData = cfgData.ReportFilters as AllHardwareDevicesByGroupFilter;
				model.GroupGuids = hardwareDeviceUsageByDeviceInfoData.Groups.ToList();
				(model as AllHardwareDvcsByGrpCardInfoModel).AccessControlType = Convert(hardwareDeviceUsageByDeviceInfoData.AccessControlType);
			}
			else if (cfgData.ReportFilters is HardwareDeviceUsageInDeviceFilter)
			{
				// Device-usage-in-device cards carry only the category and access type here; their
				// device names come from the common DeviceHostNames step.
				var hardwareDeviceUsageByDeviceInfoData = cfgData.ReportFilters as HardwareDeviceUsageInDeviceFilter;
				model = new HardwareDeviceUsageByDeviceInfoModel(model)
				{
					AccessControlType = Convert(hardwareDeviceUsageByDeviceInfoData.AccessControlType),
					DeviceCategory = Convert(hardwareDeviceUsageByDeviceInfoData.DeviceCategory),
				};
			}
			else if (cfgData.ReportFilters is HardwareUsageInGroupFilter)
			{
				// The group variant maps category and access type the same way; any group list
				// comes from the filter's constructor arguments when saving.
				var hardwareUsageInGroupInfoData = cfgData.ReportFilters as HardwareUsageInGroupFilter;
				model = new HardwareDeviceUsageInGroupCardInfoModel(model)
				{
					DeviceCategory = Convert(hardwareUsageInGroupInfoData.DeviceCategory),
					AccessControlType = Convert(hardwareUsageInGroupInfoData.AccessControlType)
				};
			}

			// Returns the original model unchanged when the filter is not an EndPointControl type.
			return model;
		}

		/// <summary>
		/// AntiVirus filters: each recognized type wraps the model in its card subclass and copies
		/// groups plus the scan type, location or threat name; the checks run in order and the
		/// first match wins.
		/// </summary>
		private static ReportCardInfoModel UpdateReportCardInfoModelBasedOnAntiVirusConfiguration(ReportCardInfoModel model, ReportConfigData cfgData)
		{
			if (cfgData.ReportFilters is LastScanDateFilter)
			{
				model = new LastScanDateInfoModel(model);
				model.GroupGuids = (cfgData.ReportFilters as LastScanDateFilter).Groups.ToList();
				// The boolean QuickScan flag becomes the two-valued ScanTypeModel: true gives
				// QuickScan and false gives FullScan.
				var quickScan = (cfgData.ReportFilters as LastScanDateFilter).QuickScan;
				(model as LastScanDateInfoModel).ScanType = quickScan ? ScanTypeModel.QuickScan : ScanTypeModel.FullScan;
			}
			else if (cfgData.ReportFilters is DeviceMalwareFilter)
			{
				model = new DeviceMalwareInfoModel(model);
				model.GroupGuids = (cfgData.ReportFilters as DeviceMalwareFilter).Groups.ToList();
				// ConvertLocation throws for locations with no UI equivalent, which stops the
				// whole GetReportInfo call.
				var locationType = ConvertLocation((cfgData.ReportFilters as DeviceMalwareFilter).Location);
				(model as DeviceMalwareInfoModel).LocationType = locationType;
			}
			else if (cfgData.ReportFilters is DetectedMalwareFilter)
			{
				model = new DetectedMalwareInfoModel(model);
				model.GroupGuids = (cfgData.ReportFilters as DetectedMalwareFilter).Groups.ToList();
				var locationType = ConvertLocation((cfgData.ReportFilters as DetectedMalwareFilter).Location);
				(model as DetectedMalwareInfoModel).LocationType = locationType;
			}
			else if (cfgData.ReportFilters is MalwareFilter)
			{
				// Malware detail cards also carry the threat name filter.
				model = new MalwareInfoModel(model);
				model.GroupGuids = (cfgData.ReportFilters as MalwareFilter).Groups.ToList();
				var locationType = ConvertLocation((cfgData.ReportFilters as MalwareFilter).Location);
				(model as MalwareInfoModel).LocationType = locationType;
				(model as MalwareInfoModel).ThreatName = (cfgData.ReportFilters as MalwareFilter).ThreatName;
			}

			return model;
		}

		/// <summary>
		/// Asset-tracking filters: category reports get a dedicated subclass holding the mapped
		/// category, while device and group reports only fill DeviceNames or GroupGuids on the
		/// existing model.
		/// </summary>
		private static ReportCardInfoModel UpdateReportCardInfoModelBasedOnAssetTrackingConfiguration(ReportCardInfoModel model, ReportConfigData cfgData)
		{
			if (cfgData.ReportFilters is ComputersSummaryFilter)
			{
				model.GroupGuids = (cfgData.ReportFilters as ComputersSummaryFilter).Groups.ToList();
			}
			else if (cfgData.ReportFilters is HardwareByCategoryFilter)
			{
				// The hardware category maps through Convert(HardwareCategories), which turns
				// unknown values into the default enum member.
				model = new HardwareByCategoryCardInfoModel(model)
				{
					HardwareCategory = Convert((cfgData.ReportFilters as HardwareByCategoryFilter).HardwareCategory),
					GroupGuids = (cfgData.ReportFilters as HardwareByCategoryFilter).Groups.ToList()
				};
			}
			else if (cfgData.ReportFilters is HardwareByDeviceFilter)
			{
				model.DeviceNames = (cfgData.ReportFilters as HardwareByDeviceFilter).DeviceHostNames.ToList();
			}
			else if (cfgData.ReportFilters is HardwareByGroupFilter)
			{
				model.GroupGuids = (cfgData.ReportFilters as HardwareByGroupFilter).Groups.ToList();
			}
			else if (cfgData.ReportFilters is SoftwareByCategoryFilter)
			{
				var softwareByCategoryInfoData = cfgData.ReportFilters as SoftwareByCategoryFilter;
				// The software category maps the same way, with unknown values becoming the
				// default SoftwareCategoryModel member.
				model = new SoftwareByCategoryCardInfoModel(model)
				{
					SoftwareCategory = Convert(softwareByCategoryInfoData.SoftwareCategory),
					GroupGuids = softwareByCategoryInfoData.Groups.ToList()
				};
			}
			else if (cfgData.ReportFilters is SoftwareByDeviceFilter)
			{
				model.DeviceNames = (cfgData.ReportFilters as SoftwareByDeviceFilter).DeviceHostNames.ToList();
			}
			else if (cfgData.ReportFilters is SoftwareByGroupFilter)
			{
				model.GroupGuids = (cfgData.ReportFilters as SoftwareByGroupFilter).Groups.ToList();
			}

			return model;
		}

		/// <summary>
		/// Patch-management filters only contribute group GUIDs; the by-device patch filters are
		/// not matched here, so their device names come only from the common DeviceHostNames step.
		/// </summary>
		private static ReportCardInfoModel UpdateReportCardInfoModelBasedOnPatchMgmtConfiguration(ReportCardInfoModel model, ReportConfigData cfgData)
		{
			if (cfgData.ReportFilters is GroupPatchReportFilters)
			{
				model.GroupGuids = (cfgData.ReportFilters as GroupPatchReportFilters).Groups.ToList();
			}
			else if (cfgData.ReportFilters is InstalledUpdatesBySeverityFilter)
			{
				model.GroupGuids = (cfgData.ReportFilters as InstalledUpdatesBySeverityFilter).Groups.ToList();
			}
			else if (cfgData.ReportFilters is MissingUpdatesBySeverityFilter)
			{
				model.GroupGuids = (cfgData.ReportFilters as MissingUpdatesBySeverityFilter).Groups.ToList();
			}

			return model;
		}

		/// <summary>
		/// Fills in details related to report occurrence in the report model
		/// </summary>
		/// <param name="model">the current report card information</param>
		/// <param name="schCfgData">the schedule report configuration data</param>
		private static void FillOccurrenceDetails(ReportCardInfoModel model, ScheduledReportConfigData schCfgData)
		{
			// Copies the schedule into the model: Daily and Once use OnTime, the monthly variants
			// read the day and time from the first daily schedule, and Weekly lists every
			// scheduled weekday with the first entry's time.
			switch (schCfgData.ReportOccurrence)
			{
				case ReportOccurrence.Daily:
					model.Occurrence = ReportOccurrenceModel.Daily;
					model.RunOnDateTime = schCfgData.OnTime;
					break;

				case ReportOccurrence.MonthlyStarting:
				case ReportOccurrence.MonthlyEnding:
					// One case handles both monthly variants; this comparison picks which of the
					// two model values to store.
					model.Occurrence = schCfgData.ReportOccurrence == ReportOccurrence.MonthlyStarting ?
						ReportOccurrenceModel.MonthlyStarting : ReportOccurrenceModel.MonthlyEnding;
					// Monthly schedules hold their single weekday and time as the first element of
					// DailySchedules, the same shape CreateScheduleReportConfigDataFromModel
					// writes.
					DailyScheduleData dailyScheduleDataForMonthly = schCfgData.DailySchedules.FirstOrDefault();
					model.DayOfWeekForMonthly = ScheduleHelper.Convert(dailyScheduleDataForMonthly.DayOfWeek);
					model.RunOnDateTime = dailyScheduleDataForMonthly.Time;
					break;

				case ReportOccurrence.Once:
					model.Occurrence = ReportOccurrenceModel.Once;
					model.RunOnDateTime = schCfgData.OnTime;
					break;

				case ReportOccurrence.Weekly:
					model.Occurrence = ReportOccurrenceModel.Weekly;
					// Weekdays keep the set's enumeration order; all entries share one time, so
					// only the first is read for RunOnDateTime.
					model.WeekDays = schCfgData.DailySchedules.Select(kvp => ScheduleHelper.Convert(kvp.DayOfWeek)).ToList();
					DailyScheduleData dailyScheduleDataFirst = schCfgData.DailySchedules.FirstOrDefault();
					model.RunOnDateTime = dailyScheduleDataFirst.Time;
					break;

				default:
					// Any other occurrence value stops GetReportInfo with NotImplementedException.
					throw new NotImplementedException("CreateScheduleReportConfigDataFromModel ReportOccurrence");
			}
		}

		/// <summary>
		/// Converts a ReportFormatModel variable into the equivalent report format
		/// </summary>
		/// <param name="format">The report format model to convert</param>
		/// <returns>the equivalend ReportDocumentType variable</returns>
		public static ReportDocumentType Convert(ReportFormatModel format)
		{
			// PDF and XLS map one-to-one; any other UI format falls back to PDF.
			switch (format)
			{
				case ReportFormatModel.PDF:
					return ReportDocumentType.Pdf;
				case ReportFormatModel.XLS:
					return ReportDocumentType.Excel;
				default:
					return ReportDocumentType.Pdf;
			}
		}

		/// <summary>
		/// Converts a ReportDocumentType variable into the equivalent report format model
		/// </summary>
		/// <param name="format">The report format to convert</param>
		/// <returns>the equivalend ReportFormatModel variable </returns>
		public static ReportFormatModel Convert(ReportDocumentType format)
		{
			// Reverse mapping: unknown document types are shown as PDF.
			switch (format)
			{
				case ReportDocumentType.Pdf:
					return ReportFormatModel.PDF;
				case ReportDocumentType.Excel:
					return ReportFormatModel.XLS;
				default:
					return ReportFormatModel.PDF;
			}
		}

		/// <summary>
		/// Converts a SoftwareCategoryModel variable into the equivalent SoftwareCategories variable
		/// </summary>
		/// <param name="format">The category model to convert</param>
		/// <returns>the equivalend SoftwareCategories variable </returns>
		public static SoftwareCategoryModel Convert(SoftwareCategories format)
		{
			// Maps the reporting software category to the UI one member by member; an unlisted
			// value returns default(SoftwareCategoryModel), the member with numeric value zero,
			// with no error.
			switch (format)
			{
				case SoftwareCategories.Antivirus:
					return SoftwareCategoryModel.Antivirus;
				case SoftwareCategories.Backup:
					return SoftwareCategoryModel.Backup;
				case SoftwareCategories.EmailClients:
					return SoftwareCategoryModel.EmailClients;
				case SoftwareCategories.VirtualMachines:
					return SoftwareCategoryModel.VirtualMachines;
				case SoftwareCategories.Networking:
					return SoftwareCategoryModel.Networking;
				case SoftwareCategories.OfficeSoftware:
					return SoftwareCategoryModel.OfficeSoftware;
				case SoftwareCategories.OperatingSystem:
					return SoftwareCategoryModel.OperatingSystem;
				case SoftwareCategories.Remote:
					return SoftwareCategoryModel.Remote;
				case SoftwareCategories.Security:
					return SoftwareCategoryModel.Security;
				case SoftwareCategories.WebBrowser:
					return SoftwareCategoryModel.WebBrowser;
				case SoftwareCategories.WebServers:
					return SoftwareCategoryModel.WebServers;
				case SoftwareCategories.WebTechnologies:
					return SoftwareCategoryModel.WebTechnologies;
				case SoftwareCategories.All:
					return SoftwareCategoryModel.All;
				case SoftwareCategories.DatabaseServer:
					return SoftwareCategoryModel.DatabaseServer;
				case SoftwareCategories.EnterpriseManagement:
					return SoftwareCategoryModel.EnterpriseManagement;
				case SoftwareCategories.RemoteControlApp:
					return SoftwareCategoryModel.RemoteControlApp;
				case SoftwareCategories.SyncAndShare:
					return SoftwareCategoryModel.SyncAndShare;
				default:
					return default(SoftwareCategoryModel);
			}
		}

		/// <summary>
		/// Converts a SoftwareCategories variable into the equivalent SoftwareCategoryModel variable
		/// </summary>
		/// <param name="format">The category to convert</param>
		/// <returns>the equivalend SoftwareCategoriesModel variable </returns>
		public static SoftwareCategories Convert(SoftwareCategoryModel format)
		{
			// Reverse of the mapping above, with the same silent fallback to the zero-valued
			// member.
			switch (format)
			{
				case SoftwareCategoryModel.Antivirus:
					return SoftwareCategories.Antivirus;
				case SoftwareCategoryModel.Backup:
					return SoftwareCategories.Backup;
				case SoftwareCategoryModel.EmailClients:
					return SoftwareCategories.EmailClients;
				case SoftwareCategoryModel.VirtualMachines:
					return SoftwareCategories.VirtualMachines;
				case SoftwareCategoryModel.Networking:
					return SoftwareCategories.Networking;
				case SoftwareCategoryModel.OfficeSoftware:
					return SoftwareCategories.OfficeSoftware;
				case SoftwareCategoryModel.OperatingSystem:
					return SoftwareCategories.OperatingSystem;
				case SoftwareCategoryModel.Remote:
					return SoftwareCategories.Remote;
				case SoftwareCategoryModel.Security:
					return SoftwareCategories.Security;
				case SoftwareCategoryModel.WebBrowser:
					return SoftwareCategories.WebBrowser;
				case SoftwareCategoryModel.WebServers:
					return SoftwareCategories.WebServers;
				case SoftwareCategoryModel.WebTechnologies:
					return SoftwareCategories.WebTechnologies;
				case SoftwareCategoryModel.All:
					return SoftwareCategories.All;
				case SoftwareCategoryModel.DatabaseServer:
					return SoftwareCategories.DatabaseServer;
				case SoftwareCategoryModel.EnterpriseManagement:
					return SoftwareCategories.EnterpriseManagement;
				case SoftwareCategoryModel.RemoteControlApp:
					return SoftwareCategories.RemoteControlApp;
				case SoftwareCategoryModel.SyncAndShare:
					return SoftwareCategories.SyncAndShare;
				default:
					return default(SoftwareCategories);
			}
		}

		/// <summary>
		/// Converts a HardwareCategoryModel variable into the equivalent HardwareCategories variable
		/// </summary>
		/// <param name="format">The category model to convert</param>
		/// <returns>the equivalend HardwareCategories variable </returns>
		public static HardwareCategoryModel Convert(HardwareCategories format)
		{
			// Maps the reporting hardware category to the UI model; unlisted values return the
			// zero-valued enum member instead of throwing.
			switch (format)
			{
				case HardwareCategories.ComputerSystem:
					return HardwareCategoryModel.ComputerSystem;
				case HardwareCategories.DiskDrives:
					return HardwareCategoryModel.DiskDrives;
				case HardwareCategories.DisplayAdapters:
					return HardwareCategoryModel.DisplayAdapters;
				case HardwareCategories.NetworkDevices:
					return HardwareCategoryModel.NetworkDevices;
				case HardwareCategories.Processors:
					return HardwareCategoryModel.Processors;
				case HardwareCategories.Memory:
					return HardwareCategoryModel.Memory;
				case HardwareCategories.Monitors:
					return HardwareCategoryModel.Monitors;
				case HardwareCategories.SoundCard:
					return HardwareCategoryModel.SoundCard;
				case HardwareCategories.OperatingSystem:
					return HardwareCategoryModel.OperatingSystem;
				default:
					return default(HardwareCategoryModel);
			}
		}

		/// <summary>
		/// Maps UI accessibility to the service access type; unknown values become Private, so an
		/// invalid choice ends up as the most restrictive setting.
		/// </summary>
		public static ReportAccessType Convert(ReportAccessibility format)
		{
			switch (format)
			{
				case ReportAccessibility.Private:
					return ReportAccessType.Private;
				case ReportAccessibility.Public:
					return ReportAccessType.Public;
				case ReportAccessibility.Shared:
					return ReportAccessType.Shared;
				default:
					return ReportAccessType.Private;
			}
		}

		/// <summary>
		/// Reverse mapping, again falling back to Private.
		/// </summary>
		public static ReportAccessibility Convert(ReportAccessType format)
		{
			switch (format)
			{
				case ReportAccessType.Private:
					return ReportAccessibility.Private;
				case ReportAccessType.Public:
					return ReportAccessibility.Public;
				case ReportAccessType.Shared:
					return ReportAccessibility.Shared;
				default:
					return ReportAccessibility.Private;
			}
		}

		/// <summary>
		/// Converts a HardwareCategories variable into the equivalent HardwareCategoryModel variable
		/// </summary>
		/// <param name="format">The category to convert</param>
		/// <returns>the equivalend HardwareCategoriesModel variable </returns>
		public static HardwareCategories Convert(HardwareCategoryModel format)
		{
			// Reverse of the hardware category mapping, used when saving HardwareByCategory
			// filters.
			switch (format)
			{
				case HardwareCategoryModel.ComputerSystem:
					return HardwareCategories.ComputerSystem;
				case HardwareCategoryModel.DiskDrives:
					return HardwareCategories.DiskDrives;
				case HardwareCategoryModel.DisplayAdapters:
					return HardwareCategories.DisplayAdapters;
				case HardwareCategoryModel.NetworkDevices:
					return HardwareCategories.NetworkDevices;
				case HardwareCategoryModel.Processors:
					return HardwareCategories.Processors;
				case HardwareCategoryModel.Memory:
					return HardwareCategories.Memory;
				case HardwareCategoryModel.Monitors:
					return HardwareCategories.Monitors;
				case HardwareCategoryModel.SoundCard:
					return HardwareCategories.SoundCard;
				case HardwareCategoryModel.OperatingSystem:
					return HardwareCategories.OperatingSystem;
				default:
					return default(HardwareCategories);
			}
		}

		/// <summary>
		/// For cases where group GUIDs are part of an object, this method is for converting the IEnumerable of groups in them to
		/// the IEnumerable of GUIDs needed in the report type
		/// </summary>
		/// <param name="grps">The given IEnumerable of group GUIDs, of type Tuple<string,string></param>
		/// <returns>The hasset list of group GUIDs</returns>
		public static IEnumerable<string> ExtractGroupsFromObject(List<Tuple<string, string>> grps)
		{
			// A null list means "no selection" and expands to every group GUID; otherwise each
			// tuple's Item1 is taken as the group GUID. The Select is deferred, so the tuples are
			// read when the result is enumerated.
			if (grps != null)
			{
				return grps.Select(t => t.Item1);
			}
			else
			{
				return GroupsHelper.GetAllGroupGuids();
			}
		}

		/// <summary>
		/// Converts a ReportOccurrenceModel to the respective enumerable in report occurrence
		/// </summary>
		/// <param name="model">the report occurrence to convert</param>
		/// <returns>the equivalend ReportOccurrence variable </returns>
		public static ReportOccurrence Convert(ReportOccurrenceModel model)
		{
			// The five UI occurrences map one-to-one; any other value throws
			// NotImplementedException.
			switch (model)
			{
				case ReportOccurrenceModel.Once:
					return ReportOccurrence.Once;

				case ReportOccurrenceModel.Daily:
					return ReportOccurrence.Daily;

				case ReportOccurrenceModel.Weekly:
					return ReportOccurrence.Weekly;

				case ReportOccurrenceModel.MonthlyStarting:
					return ReportOccurrence.MonthlyStarting;

				case ReportOccurrenceModel.MonthlyEnding:
					return ReportOccurrence.MonthlyEnding;

				default:
					throw new NotImplementedException("Convert(ReportOccurrenceModel)");
			}
		}

		/// <summary>
		/// Converts a list of days of week to the hashset of DailyScheduleData
		/// </summary>
		/// <param name="wkDays">the list of week days to convert</param>
		/// <param name="dt">the hour and minute of the day</param>
		/// <returns>HashSet of DailyScheduleData</returns>
		public static HashSet<DailyScheduleData> Convert(List<DayOfWeekEnumModel> wkDays, DateTime dt)
		{
			// One DailyScheduleData per weekday, all sharing the same time; whether duplicate
			// weekdays collapse depends on how DailyScheduleData defines equality.
			HashSet<DailyScheduleData> result = new HashSet<DailyScheduleData>();

			wkDays.ForEach(wkDy => result.Add(new DailyScheduleData(ScheduleHelper.Convert(wkDy), dt)));

			return result;
		}

		/// <summary>
		/// From the report configuration data in this page view model creates the schedule report configuration data
		/// </summary>
		/// <param name="repConfigData">The page view model report configuration data</param>
		/// <returns>The ReportScheduleConfigData</returns>
		public static ScheduledReportConfigData CreateScheduleReportConfigDataFromModel(ReportCardInfoModel repConfigData)
		{
			// Builds the plain configuration first, so scheduled and unscheduled saves share the
			// same filter and access rules.
			var reportConfigData = CreateReportConfigDataFromModel(repConfigData);
			// The constructor receives default(ReportOccurrence) and the current time for both
			// time arguments; the occurrence is replaced on the next line, and each case below
			// sets only the field its occurrence uses.
			ScheduledReportConfigData result = new ScheduledReportConfigData(reportConfigData, default(ReportOccurrence), DateTime.Now, DateTime.Now);
			result.ReportOccurrence = Convert(repConfigData.Occurrence);
			// Once and Daily set OnTime and keep the DailySchedules from the constructor; Monthly
			// and Weekly set DailySchedules and keep the constructor's current time in OnTime.
			switch (result.ReportOccurrence)
			{
				case ReportOccurrence.Once:
					result.OnTime = repConfigData.RunOnDateTime;
					break;

				case ReportOccurrence.MonthlyStarting:
				case ReportOccurrence.MonthlyEnding:
					HashSet<DailyScheduleData> wkDaysForMonthys = new HashSet<DailyScheduleData>();
					// A monthly schedule is stored as a one-element set holding the chosen weekday
					// and the run time, the shape FillOccurrenceDetails reads back.
					wkDaysForMonthys.Add(new DailyScheduleData(ScheduleHelper.Convert(repConfigData.DayOfWeekForMonthly), repConfigData.RunOnDateTime));
					result.DailySchedules = wkDaysForMonthys;
					break;

				case ReportOccurrence.Daily:
					result.OnTime = repConfigData.RunOnDateTime;
					break;

				case ReportOccurrence.Weekly:
					// Weekly schedules store one entry per selected weekday, all at RunOnDateTime.
					result.DailySchedules = Convert(repConfigData.WeekDays, repConfigData.RunOnDateTime);
					break;

				default:
					// Unreachable for values Convert(ReportOccurrenceModel) accepts, since that
					// call already throws for anything else.
					throw new NotImplementedException("CreateScheduleReportConfigDataFromModel ReportOccurrence");
			}

			return result;
		}

		/// <summary>
		/// From the report configuration data in this page view model creates the report configuration data
		/// </summary>
		/// <param name="repConfigData">The page view model report configuration data</param>
		/// <returns>The ReportConfigData</returns>
		public static ReportConfigData CreateReportConfigDataFromModel(ReportCardInfoModel repConfigData)
		{
			// The logged-in user becomes the originator and the only owner of the configuration,
			// and it starts as Private.
			var loggedInGuid = AuthenticationHelper.LoggedInGuid;
			var result = new ReportConfigData(repConfigData.Name, 
				repConfigData.Description, 
				AuthenticationHelper.LoggedInGuid, 
				repConfigData.ReportTypeId, 
				Convert(repConfigData.Format), 
				ReportAccessType.Private, 
				new List<string>() {loggedInGuid}, 
				repConfigData.SharedWith, 
				null, 
				repConfigData.IsAttachment, 
				repConfigData.IsFavourite, 
				repConfigData.SendNotification);

			// Access type rule: any SharedWith entry makes it Shared; otherwise more than one
			// owner on the model makes it Public; otherwise it stays Private. Example: no
			// SharedWith and Owners of count 2 gives Public. SharedWith and Owners must both be
			// non-null.
			if (repConfigData.SharedWith.Count > 0)
			{
				result.ReportAccessType = ReportAccessType.Shared;
			}
			else if (repConfigData.Owners.Count > 1)
			{
				result.ReportAccessType = ReportAccessType.Public;
			}

			// ToUniversalTime treats Local and Unspecified kinds as local server time, so the
			// filters always carry UTC dates.
			DateTime utcDtFrom = repConfigData.DateFrom.ToUniversalTime();
			DateTime utcDtTo = repConfigData.DateTo.ToUniversalTime();

			// Can throw for an unknown type id, and can return null for AntiVirus or
			// EndPointControl types when the model is not the expected subclass.
			result.ReportFilters = GetReportFilters(repConfigData, utcDtFrom, utcDtTo);

			// A non-blank model GUID marks an existing configuration; SaveReport then uses it to
			// choose update over insert.
			if (!string.IsNullOrWhiteSpace(repConfigData.Guid))
			{
				result.Guid = repConfigData.Guid;
			}

			// Every configuration is tied to the tenant active for the current user.
			result.TenantName = AuthenticationHelper.ActiveTenant;
			return result;
		}

		/// <summary>
		/// Dispatches on the family of the report type; the four Is...Report sets are checked in
		/// order and a type that belongs to none throws.
		/// </summary>
		private static ReportFilters GetReportFilters(ReportCardInfoModel repConfigData, DateTime dateFrom, DateTime dateTo)
		{
			string loggedInGuid = AuthenticationHelper.LoggedInGuid;

			if (IsPatchManagementReport((ReportType)repConfigData.ReportTypeId))
			{
				return GetPatchManagementReportFilters(repConfigData, dateFrom, dateTo, loggedInGuid);
			}

			if (IsAssetTrackingReport((ReportType)repConfigData.ReportTypeId))
			{
				return GetAssetTrackingReportFilters(repConfigData, loggedInGuid);
			}

			if (IsAntiVirusReport((ReportType)repConfigData.ReportTypeId))
			{
				return GetAntiVirusReportFilters(repConfigData, dateFrom, dateTo, loggedInGuid);
			}

			if (IsEndPointControlReport((ReportType)repConfigData.ReportTypeId))
			{
				return GetEndPointControlReportFilters(repConfigData, dateFrom, dateTo, loggedInGuid);
			}

			throw new Exception("Report type is unknown!");
		}

		/// <summary>
		/// Patch-management family; a new report type must be added to exactly one of these sets
		/// and handled in the matching filter builder.
		/// </summary>
		private static bool IsPatchManagementReport(ReportType reportType)
		{
			return reportType == ReportType.GroupPatchReportDetailed
				   || reportType == ReportType.GroupPatchReportSummary
				   || reportType == ReportType.InstalledUpdatesByDevice
				   || reportType == ReportType.MissingUpdatesByDevice
				   || reportType == ReportType.InstalledUpdatesBySeverity
				   || reportType == ReportType.MissingUpdatesBySeverity
				   || reportType == ReportType.NetworkPatchStatus;
		}

		/// <summary>
		/// Asset-tracking family; its filters take no date range.
		/// </summary>
		private static bool IsAssetTrackingReport(ReportType reportType)
		{
			return reportType == ReportType.ComputerSummary
				   || reportType == ReportType.SoftwareByGroup
				   || reportType == ReportType.HardwareByDevice
				   || reportType == ReportType.HardwareByGroup
				   || reportType == ReportType.SoftwareByCategory
				   || reportType == ReportType.HardwareByCategory
				   || reportType == ReportType.SoftwareByDevice;
		}

		/// <summary>
		/// AntiVirus family, built into filters that accept property setters.
		/// </summary>
		private static bool IsAntiVirusReport(ReportType reportType)
		{
			return reportType == ReportType.LastScanDate
				   || reportType == ReportType.DeviceMalware
				   || reportType == ReportType.DetectedMalware
				   || reportType == ReportType.Malware;
		}

		/// <summary>
		/// EndPointControl family, including the EPC detailed report and both encryption-alert
		/// types.
		/// </summary>
		private static bool IsEndPointControlReport(ReportType reportType)
		{
			return reportType == ReportType.HardwareDeviceUsageSummary
				|| reportType == ReportType.HardwareDeviceInGroup
				|| reportType == ReportType.HardwareDeviceUsageInDevice
				|| reportType == ReportType.EPCDetailedReport
				|| reportType == ReportType.AllHardwareDevicesByDevice
				|| reportType == ReportType.AllHardwareDevicesByGroup
				|| reportType == ReportType.EncryptionAlertsByDevice
				|| reportType == ReportType.EncryptionAlertsAttachedToGroup;
		}

		/// <summary>
		/// Each case casts the model with "as" to the subclass expected for that report type and
		/// passes its group or device list to the matching filter constructor together with the UTC
		/// dates and originator.
		/// </summary>
		private static ReportFilters GetPatchManagementReportFilters(ReportCardInfoModel repConfigData, DateTime dateFrom, DateTime dateTo, string loggedInGuid)
		{
			switch ((ReportType)repConfigData.ReportTypeId)
			{
				case ReportType.GroupPatchReportDetailed:
					var grpPatchDetailedConfigData =
						repConfigData as GrpPatchReportDetailedCardInfoModel;
					return new GroupPatchReportFilters(ReportType.GroupPatchReportDetailed, dateFrom, dateTo, loggedInGuid,
						grpPatchDetailedConfigData.GroupGuids);

				case ReportType.GroupPatchReportSummary:
					var grpPatchSummaryConfigData =
						repConfigData as GrpPatchReportSummaryCardInfoModel;
					return new GroupPatchReportFilters(ReportType.GroupPatchReportSummary, dateFrom, dateTo, loggedInGuid,
						grpPatchSummaryConfigData.GroupGuids);

				case ReportType.InstalledUpdatesByDevice:
					var installedPatchesByDevConfigData =
						repConfigData as InstalledUpdatesByDevCardInfoModel;
					return new InstalledUpdatesByDeviceFilter(dateFrom, dateTo, loggedInGuid,
						installedPatchesByDevConfigData.DeviceNames);

				case ReportType.InstalledUpdatesBySeverity:
					var installedPatchedBySevConfigData =
						repConfigData as InstalledUpdatedBySevCardInfoModel;
					return new InstalledUpdatesBySeverityFilter(dateFrom, dateTo, loggedInGuid,
						installedPatchedBySevConfigData.GroupGuids);

				case ReportType.MissingUpdatesByDevice:
					var missingPatchesByDevConfigData =
						repConfigData as MissingUpdatedByDevCardInfoModel;
					return new MissingUpdatesByDeviceFilter(dateFrom, dateTo, loggedInGuid,
						missingPatchesByDevConfigData.DeviceNames);

				case ReportType.MissingUpdatesBySeverity:
					var missingPatchedBySevConfigData =
						repConfigData as MissingUpdatedBySevCardInfoModel;
					return new MissingUpdatesBySeverityFilter(dateFrom, dateTo, loggedInGuid,
						missingPatchedBySevConfigData.GroupGuids);

				case ReportType.NetworkPatchStatus:
					// The network-wide status takes an empty list in the position the other
					// constructors use for groups or devices.
					return new NetworkPatchReportFilters(dateFrom, dateTo, Enumerable.Empty<string>(), loggedInGuid);

				default:
					throw new Exception("Report type is unknown!");
			}
		}

		/// <summary>
		/// Asset-tracking filters carry only groups or devices and the originator; the date range
		/// of the model is not passed on.
		/// </summary>
		private static ReportFilters GetAssetTrackingReportFilters(ReportCardInfoModel repConfigData, string loggedInGuid)
		{
			switch ((ReportType)repConfigData.ReportTypeId)
			{
				case ReportType.ComputerSummary:
					var compSumConfigData = repConfigData as ComputersSummaryCardInfoModel;
					return new ComputersSummaryFilter(ReportType.ComputerSummary, compSumConfigData.GroupGuids,
						loggedInGuid);

				case ReportType.HardwareByCategory:
					var hardwareByCatConfigData = repConfigData as HardwareByCategoryCardInfoModel;
					// The UI hardware category is mapped back through
					// Convert(HardwareCategoryModel), whose unknown values become the default
					// member.
					return new HardwareByCategoryFilter(hardwareByCatConfigData.GroupGuids, loggedInGuid, Convert(hardwareByCatConfigData.HardwareCategory));

				case ReportType.HardwareByDevice:
					var hardwareByDevConfigData = repConfigData as HardwareByDevCardInfoModel;
					return new HardwareByDeviceFilter(hardwareByDevConfigData.DeviceNames, loggedInGuid);

				case ReportType.HardwareByGroup:
					var hardwareByGrpConfigData = repConfigData as HardwareByGrpCardInfoModel;
					return new HardwareByGroupFilter(hardwareByGrpConfigData.GroupGuids, loggedInGuid);

				case ReportType.SoftwareByCategory:
					var softwareByCatConfigData = repConfigData as SoftwareByCategoryCardInfoModel;
					return new SoftwareByCategoryFilter(softwareByCatConfigData.GroupGuids, loggedInGuid, Convert(softwareByCatConfigData.SoftwareCategory));

				case ReportType.SoftwareByDevice:
					var softwareByDevConfigData = repConfigData as SoftwareByDevCardInfoModel;
					return new SoftwareByDeviceFilter(softwareByDevConfigData.DeviceNames, loggedInGuid);

				case ReportType.SoftwareByGroup:
					var softwareByGrpConfigData = repConfigData as SoftwareByGrpCardInfoModel;
					return new SoftwareByGroupFilter(softwareByGrpConfigData.GroupGuids, loggedInGuid);

				default:
					throw new Exception("Report type is unknown!");
			}
		}

		/// <summary>
		/// Each AntiVirus case needs the model to be its own subclass; a model of any other class
		/// returns null rather than throwing.
		/// </summary>
		private static ReportFilters GetAntiVirusReportFilters(ReportCardInfoModel repConfigData, DateTime dateFrom,
			DateTime dateTo, string loggedInGuid)
		{
			switch ((ReportType)repConfigData.ReportTypeId)
			{
				case ReportType.LastScanDate:
					LastScanDateInfoModel lastScanDateInfoModel = repConfigData as LastScanDateInfoModel;
					if (lastScanDateInfoModel != null)
					{
						var lastScanDateInfoData = new LastScanDateFilter
						{
							QuickScan = lastScanDateInfoModel.ScanType == ScanTypeModel.QuickScan,
							Groups = lastScanDateInfoModel.GroupGuids
						};
						lastScanDateInfoData.FromDate = dateFrom;
						lastScanDateInfoData.ToDate = dateTo;
						lastScanDateInfoData.ReportOriginatorGuid = loggedInGuid;
						return lastScanDateInfoData;
					}

					return null;

				case ReportType.DeviceMalware:
					DeviceMalwareInfoModel devMalwareInfoModel = repConfigData as DeviceMalwareInfoModel;
					if (devMalwareInfoModel != null)
					{
						var devMalwareInfoData = new DeviceMalwareFilter
						{
							Groups = devMalwareInfoModel.GroupGuids
						};
						devMalwareInfoData.FromDate = dateFrom;
						devMalwareInfoData.ToDate = dateTo;
						devMalwareInfoData.ReportOriginatorGuid = loggedInGuid;
						// ConvertLocation throws for undefined UI location values, which stops the
						// save.
						devMalwareInfoData.Location = ConvertLocation(devMalwareInfoModel.LocationType);

						return devMalwareInfoData;
					}

					return null;

				case ReportType.DetectedMalware:
					DetectedMalwareInfoModel detMalwareInfoModel = repConfigData as DetectedMalwareInfoModel;
					if (detMalwareInfoModel != null)
					{
						var detMalwareInfoData = new DetectedMalwareFilter
						{
							Groups = detMalwareInfoModel.GroupGuids
						};
						detMalwareInfoData.FromDate = dateFrom;
						detMalwareInfoData.ToDate = dateTo;
						detMalwareInfoData.ReportOriginatorGuid = loggedInGuid;
						detMalwareInfoData.Location = ConvertLocation(detMalwareInfoModel.LocationType);
						
						return detMalwareInfoData;
					}

					return null;

				case ReportType.Malware:
					MalwareInfoModel malwareDetailsInfoModel = repConfigData as MalwareInfoModel;
					if (malwareDetailsInfoModel != null)
					{
						var malwareDetailsInfoData = new MalwareFilter
						{
							Groups = malwareDetailsInfoModel.GroupGuids
						};
						malwareDetailsInfoData.FromDate = dateFrom;
						malwareDetailsInfoData.ToDate = dateTo;
						malwareDetailsInfoData.ReportOriginatorGuid = loggedInGuid;
						malwareDetailsInfoData.Location = ConvertLocation(malwareDetailsInfoModel.LocationType);
						malwareDetailsInfoData.ThreatName = malwareDetailsInfoModel.ThreatName;

						return malwareDetailsInfoData;
					}

					return null;

				default:
					throw new Exception("Report type is unknown!");
			}
		}

		private static ReportFilters GetEndPointControlReportFilters(ReportCardInfoModel repConfigData, DateTime dateFrom,
			DateTime dateTo, string loggedInGuid)
		{
			// Stays null when the model is not the expected subclass, and then the caller stores a
			// configuration with no filters.
			ReportFilters reportFilters = null;
			switch ((ReportType)repConfigData.ReportTypeId)
			{
				case ReportType.HardwareDeviceUsageSummary:
					HardwareDeviceUsageSummaryInfoModel hardwareDeviceUsageSummaryInfoModel = repConfigData as HardwareDeviceUsageSummaryInfoModel;
					if (hardwareDeviceUsageSummaryInfoModel != null)
					{
						reportFilters = new HardwareDeviceUsageSummaryFilter
						{
							Groups = hardwareDeviceUsageSummaryInfoModel.GroupGuids
						};
					}
					break;
				case ReportType.HardwareDeviceInGroup:
					var hardwareDeviceUsageInGroupModel = repConfigData as HardwareDeviceUsageInGroupCardInfoModel;
					if (hardwareDeviceUsageInGroupModel != null)
					{
						// This filter also takes dates and the originator through its constructor;
						// the common step after the switch sets the same values again.
						reportFilters = new HardwareUsageInGroupFilter((ReportType)repConfigData.ReportTypeId, dateFrom,
							dateTo, loggedInGuid,
							hardwareDeviceUsageInGroupModel.Groups)
						{
							DeviceCategory = Convert(hardwareDeviceUsageInGroupModel.DeviceCategory),
							AccessControlType = Convert(hardwareDeviceUsageInGroupModel.AccessControlType)
						};
					}
					break;
				case ReportType.HardwareDeviceUsageInDevice:
					HardwareDeviceUsageByDeviceInfoModel hardwareDeviceUsageByDeviceInfoModel = repConfigData as HardwareDeviceUsageByDeviceInfoModel;
					if (hardwareDeviceUsageByDeviceInfoModel != null)
					{
						reportFilters = new HardwareDeviceUsageInDeviceFilter
						{
							DeviceHostNames = new HashSet<string>(hardwareDeviceUsageByDeviceInfoModel.DeviceNames, StringComparer.Ordinal),
							DeviceCategory = Convert(hardwareDeviceUsageByDeviceInfoModel.DeviceCategory),
							AccessControlType = Convert(hardwareDeviceUsageByDeviceInfoModel.AccessControlType)
						};
					}
					break;
				case ReportType.EPCDetailedReport:
					EPCDetailedReportCardInfoModel epcDetailedReportCardInfoModel = repConfigData as EPCDetailedReportCardInfoModel;
					if (epcDetailedReportCardInfoModel != null)
					{
						reportFilters = new EPCDetailedReportFilter(ReportType.EPCDetailedReport, dateFrom, dateTo, loggedInGuid, epcDetailedReportCardInfoModel.DeviceNames);
					}
					break;
				case ReportType.AllHardwareDevicesByDevice:
					AllHardwareDevicesByDeviceInfoModel allHardwareDevicesByDeviceInfoModel = repConfigData as AllHardwareDevicesByDeviceInfoModel;
					if (allHardwareDevicesByDeviceInfoModel != null)
					{
						reportFilters = new AllHardwareDevicesByDeviceFilter
						{
							Devices = allHardwareDevicesByDeviceInfoModel.DeviceNames
						};
					}
					break;
				case ReportType.AllHardwareDevicesByGroup:
					AllHardwareDvcsByGrpCardInfoModel allHardwareDvcsByGrpCardInfoModel = repConfigData as AllHardwareDvcsByGrpCardInfoModel;
					if (allHardwareDvcsByGrpCardInfoModel != null)
					{
						reportFilters = new AllHardwareDevicesByGroupFilter
						{
							Groups = allHardwareDvcsByGrpCardInfoModel.GroupGuids,
							AccessControlType = Convert(allHardwareDvcsByGrpCardInfoModel.AccessControlType)
						};
					}
					break;
				case ReportType.EncryptionAlertsByDevice:
					EncryptionAlertsByDevCardInfoModel encryptionAlertsByDevCardInfoModel = repConfigData as EncryptionAlertsByDevCardInfoModel;
					if (encryptionAlertsByDevCardInfoModel != null)
					{
						// The same ordinal, duplicate-free set is used for encryption alerts by
						// device.
						var deviceNamesHashSet = new HashSet<string>(encryptionAlertsByDevCardInfoModel.DeviceNames, StringComparer.Ordinal);
						reportFilters = new EncryptionAlertsByDeviceFilter { DeviceHostNames = deviceNamesHashSet };
					}
					break;
				case ReportType.EncryptionAlertsAttachedToGroup:
					{
						var encryptionAlertsAttachedToGroupCardInfoModel = repConfigData as EncryptionAlertsAttachedToGroupCardInfoModel;
						if (encryptionAlertsAttachedToGroupCardInfoModel != null)
						{
							reportFilters = new Core.Reporting.Base.WCF.ReportFilters.EndPointControl.EncryptionAlertsAttachedToGroupFilter
							{
								Groups = encryptionAlertsAttachedToGroupCardInfoModel.GroupGuids
							};
						}
						break;
					}
				default:
					throw new Exception("Report type is unknown!");
			}
			// Date range and originator are set once for every EndPointControl filter built above.
			if (reportFilters != null)
			{
				reportFilters.FromDate = dateFrom;
				reportFilters.ToDate = dateTo;
				reportFilters.ReportOriginatorGuid = loggedInGuid;
			}
			return reportFilters;
		}

		/// <summary>
		/// Saves (updates or inserts) the report configuration in DB or if it already
		/// exists the report is generated
		/// </summary>
		/// <param name="reportOptions">The report options object</param>
		/// <param name="operation">the operation to perform</param>
		public static void SaveReport(ReportCardInfoModel reportOptions, SaveReportOperation operation)
		{
			// Only Generate and Save are handled; any other operation value returns without doing
			// anything.
			switch (operation)
			{
				case SaveReportOperation.Generate:
					GenerateReport(reportOptions);
					break;
					
				case SaveReportOperation.Save:
					SaveReport(reportOptions);
					break;
			}
		}

		/// <summary>
		/// Edits the report favourite flag 
		/// </summary>
		public static void EditReportFavourite(string reportConfigId, bool favourite)
		{
			// Blank ids are ignored silently, as in the edit and delete methods below, so no
			// remote call is made for them.
			if(!string.IsNullOrWhiteSpace(reportConfigId))
				RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).SetCustomConfigFavouriteStatus(
				AuthenticationHelper.ActiveTenant, reportConfigId, favourite);
		}

		/// <summary>
		/// Edits the report shared status 
		/// </summary>
		public static void EditReportShare(string reportConfigId, ReportAccessibility sharedType)
		{
			// The UI accessibility is mapped to the service access type, with unknown values
			// stored as Private.
			if (!string.IsNullOrWhiteSpace(reportConfigId))
				RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).SetCustomConfigSharedStatus(
				AuthenticationHelper.ActiveTenant, reportConfigId, Convert(sharedType));
		}

		/// <summary>
		/// Deletes the report configuration scheduling from DB (no longer runs)
		/// </summary>
		public static void DeleteReportScheduleConfig(string reportConfigGuid)
		{
			// Removes the schedule for the configuration; whether the custom configuration itself
			// stays is up to the service.
			if (!string.IsNullOrWhiteSpace(reportConfigGuid))
				RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).DeleteReportScheduleConfiguration(AuthenticationHelper.ActiveTenant, reportConfigGuid);
		}

		/// <summary>
		/// Deletes the report configuration options from DB
		/// </summary>
		/// <param name="reportConfigGuid">the Guid of the config</param>
		public static void DeleteReportCustomConfig(string reportConfigGuid)
		{
			if (!string.IsNullOrWhiteSpace(reportConfigGuid))
			RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).DeleteCustomReportConfiguration(AuthenticationHelper.ActiveTenant, reportConfigGuid);
		}

		/// <summary>
		/// Deletes the report from DB
		/// </summary>
		/// <param name="reportGuid">the Guid of the report</param>
		public static void DeleteReport(string reportGuid)
		{
			if (!string.IsNullOrWhiteSpace(reportGuid))
			RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).DeleteReport(AuthenticationHelper.ActiveTenant, reportGuid);
		}

		/// <summary>
		/// Saves the custom report to the DB
		/// </summary>
		public static void SaveReport(ReportCardInfoModel repConfigData)
		{
			// Dates before 2000-01-01 are treated as unset, and the range becomes 2000-01-01 until
			// now.
			if(repConfigData.DateFrom < DateTime.Parse("2000-01-01"))
			{
				repConfigData.DateFromLng = DateTime.Parse("2000-01-01").Ticks;
				repConfigData.DateToLng = DateTime.Now.Ticks;
			}

			// A blank GUID means a new configuration, so add is used, otherwise update;
			// IsScheduled picks between schedule and custom configuration calls, and scheduled
			// ones go through CreateScheduleReportConfigDataFromModel.
			if (string.IsNullOrWhiteSpace(repConfigData.Guid))
			{
				if (repConfigData.IsScheduled)
					RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AddReportScheduleConfiguration(AuthenticationHelper.ActiveTenant, CreateScheduleReportConfigDataFromModel(repConfigData));
				else
					RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).AddCustomReportConfiguration(AuthenticationHelper.ActiveTenant, new CustomReportConfigData(CreateReportConfigDataFromModel(repConfigData)));
			}
			else
			{
				if (repConfigData.IsScheduled)
					RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).UpdateReportScheduleConfiguration(AuthenticationHelper.ActiveTenant, CreateScheduleReportConfigDataFromModel(repConfigData));
				else
					RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).UpdateCustomReportConfiguration(AuthenticationHelper.ActiveTenant, new CustomReportConfigData(CreateReportConfigDataFromModel(repConfigData)));
			}
		}

		/// <summary>
		/// Generates the report and saves it in database
		/// </summary>
		public static void GenerateReport(ReportCardInfoModel repConfigData)
		{
			// Same lower-bound rule as SaveReport; in-range ticks are converted to local time
			// first, and CreateReportConfigDataFromModel later converts them back to UTC.
			if (repConfigData.DateFrom < DateTime.Parse("2000-01-01"))
			{
				repConfigData.DateFromLng = DateTime.Parse("2000-01-01").Ticks;
				repConfigData.DateToLng = DateTime.Now.Ticks;
			}
			else
			{
				// new DateTime(ticks) has Unspecified kind, which ToLocalTime treats as UTC.
				// Example: ticks for 10:00 on a UTC+2 server become 12:00.
				repConfigData.DateFromLng = new DateTime(repConfigData.DateFromLng).ToLocalTime().Ticks;
				repConfigData.DateToLng = new DateTime(repConfigData.DateToLng).ToLocalTime().Ticks;
			}

			var reportConfigData = CreateReportConfigDataFromModel(repConfigData);

			// Generation runs from a one-off configuration built from the model; nothing is saved
			// as a custom configuration here.
			RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GenerateReport(AuthenticationHelper.ActiveTenant, reportConfigData);
		}

		/// <summary>
		/// Returns a generated report document, used for downloading it
		/// </summary>
		/// <param name="reportGuid">the generated report Guid</param>
		/// <returns>the report (.pdf or .xlsx)</returns>
		public static ReportFileInfoModel GetReportFile(string reportGuid)
		{
			// Fetches the stored document and its metadata; the bytes and size go into the
			// download model unchanged.
			var result = RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetReportInfo(AuthenticationHelper.ActiveTenant, reportGuid);
			var reportFile = new ReportFileInfoModel
			{
				Bytes = result.Report,
				SizeInBytes = result.SizeInBytes,
			};

			// The file name is the report type, an underscore and the generation date in
			// year-month-day form, with the extension added below.
			var fileName = string.Format("{0}_{1}", result.ReportType, result.DateGenerated.ToString("yyyy-MM-dd"));

			// Only PDF and Excel set a MIME type and file name; any other document type leaves
			// both unset on the result.
			switch (result.ReportDocumentType)
			{
				case ReportDocumentType.Pdf:
					reportFile.MimeType = "application/pdf";
					reportFile.FileName = string.Format("{0}.{1}", fileName, "pdf");
					break;

				case ReportDocumentType.Excel:
					reportFile.MimeType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
					reportFile.FileName = string.Format("{0}.{1}", fileName, "xlsx");
					break;
			}

			return reportFile;
		}

		/// <summary>
		/// Extracts all the report tiles belonging to a specific report template category
		/// </summary>
		/// <param name="categoryReportTemplate">The report template to extract from configuration</param>
		/// <returns>List of report tiles within the specified category</returns>
		public static List<ReportTileModel> GetTemplateReports(string categoryReportTemplate)
		{
			List<ReportTileModel> catReports = new List<ReportTileModel>();

			// Category names match case-insensitively. "All" joins every template category in file
			// order, the five user categories query the service, and any other name must match a
			// category in Reports.xml or an exception is thrown.
			if (categoryReportTemplate.Equals("All", StringComparison.InvariantCultureIgnoreCase))
			{
				ReportSettings.DefaultReports.ForEach(defRep => catReports.AddRange(Convert(defRep.ReportTemplates, defRep.Name)));
			}
			else if (categoryReportTemplate.Equals("Favourites", StringComparison.InvariantCultureIgnoreCase))
			{
				catReports = ExtractReportTileInfo(RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllFavouriteReportConfigsForUser(AuthenticationHelper.ActiveTenant));
			}
			else if (categoryReportTemplate.Equals("Custom", StringComparison.InvariantCultureIgnoreCase))
			{
				catReports = ExtractReportTileInfo(RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllCustomReportConfigsForUser(AuthenticationHelper.ActiveTenant));
			}
			else if (categoryReportTemplate.Equals("Scheduled", StringComparison.InvariantCultureIgnoreCase))
			{
				catReports = ExtractReportTileInfo(RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllScheduleConfigsForUser(AuthenticationHelper.ActiveTenant));
			}
			else if (categoryReportTemplate.Equals("Generated", StringComparison.InvariantCultureIgnoreCase))
			{
				// Generated and shared lists go through the Report overload with isGenerated true,
				// so their tiles are marked generated and carry report GUIDs.
				catReports = ExtractReportTileInfo(RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllGeneratedReportsForUser(AuthenticationHelper.ActiveTenant), true);
			}
			else if (categoryReportTemplate.Equals("Shared", StringComparison.InvariantCultureIgnoreCase))
			{
				catReports = ExtractReportTileInfo(RemoteReporting.Singleton(AuthenticationHelper.AutoAuthUserWithCurrContextActTen()).GetAllSharedReportsForUser(AuthenticationHelper.ActiveTenant), true);
			}
			else
			{
				// Template category lookup ignores case, so "malware" and "Malware" select the
				// same category.
				var reportCategory = ReportSettings.DefaultReports.FirstOrDefault(defRep => defRep.Name.Equals(categoryReportTemplate, StringComparison.InvariantCultureIgnoreCase));
				if (reportCategory != null)
				{
					catReports = Convert(reportCategory.ReportTemplates, reportCategory.Name);
				}
				else
				{
					throw new Exception("Report category specified not found");
				}
			}
			return catReports;
		}

		/// <summary>
		/// Extracts report tile information from the scheduled report configuration list
		/// </summary>
		public static List<ReportTileModel> ExtractReportTileInfo(IEnumerable<ScheduledReportConfigData> schedReps)
		{
			// Relies on IEnumerable<T> covariance to reuse the custom overload; that overload's
			// per-item "is" check then marks these tiles as scheduled.
			return ExtractReportTileInfo((IEnumerable<CustomReportConfigData>)schedReps);
		}

		/// <summary>
		/// Extracts report tile information from the custom report configuration list
		/// </summary>
		public static List<ReportTileModel> ExtractReportTileInfo(IEnumerable<CustomReportConfigData> custReps)
		{
			List<ReportTileModel> result = new List<ReportTileModel>();

			if (custReps != null)
			{
				ReportTileModel currentReport = null;
				// Each configuration becomes a tile through its template, found by report type id;
				// the template's name is used as the tile category.
				custReps.ToList().ForEach(report =>
				{
					var reportTemplate = GetReportTemplate(report.ReportConfiguration.ReportTypeId);

					currentReport = ReportsHelper.Convert(report.ReportConfiguration, reportTemplate, reportTemplate.Name, null);
					// Configuration tiles are never generated and always marked custom, and only
					// scheduled ones are flagged scheduled.
					currentReport.IsGenerated = false;
					currentReport.IsCustom = true;
					if (report is ScheduledReportConfigData)
					{
						currentReport.IsScheduled = true;
					}

					currentReport.ReportGuid = currentReport.ReportGuid;
					result.Add(currentReport);
				});

				// Sorts newest first by LastDateGenerated; configuration tiles leave that date at
				// its default, and OrderByDescending is stable, so tiles with equal dates keep the
				// service's order.
				result = result.OrderByDescending(repTile => repTile.LastDateGenerated).ToList();
			}

			return result;
		}

		/// <summary>
		/// Extracts report tile information from configuration data
		/// </summary>
		public static List<ReportTileModel> ExtractReportTileInfo(IEnumerable<Report> enumeReports, bool isGenerated = false)
		{
			List<ReportTileModel> result = new List<ReportTileModel>();

			if (enumeReports != null)
			{
				ReportTileModel currentReport = null;
				enumeReports.ToList().ForEach(report =>
				{
					// Same template lookup as above, but the Report object is passed, so Convert
					// fills the GUID, generation date and format.
					var reportTemplate = GetReportTemplate(report.ReportConfiguration.ReportTypeId);

					currentReport = ReportsHelper.Convert(report.ReportConfiguration, reportTemplate, reportTemplate.Name, report);
					// The caller chooses the generated flag; GetTemplateReports passes true for
					// both generated and shared reports.
					currentReport.IsGenerated = isGenerated;
					currentReport.ReportGuid = currentReport.ReportGuid;
					result.Add(currentReport);
				});

				// Newest generated report first, by its real generation date.
				result = result.OrderByDescending(repTile => repTile.LastDateGenerated).ToList();
			}

			return result;
		}

		/// <summary>
		/// Extracts a report template from the settings file and compares
		/// </summary>
		/// <param name="reportyTypeId">the report type id</param>
		private static ReportTemplate GetReportTemplate(int reportyTypeId)
		{
			// Finds the first category holding a template with this type id and then takes that
			// template; returns null when no category has it.
			var defaultReport = ReportsHelper.ReportSettings.DefaultReports.FirstOrDefault(defRep => defRep.ReportTemplates.FirstOrDefault(rep => rep.ReportTypeId == reportyTypeId) != null);
			if (defaultReport != null)
			{
				return defaultReport.ReportTemplates.FirstOrDefault(rep => rep.ReportTypeId == reportyTypeId);
			}
			return null;
		}
		#endregion Convert Methods
	}
}
