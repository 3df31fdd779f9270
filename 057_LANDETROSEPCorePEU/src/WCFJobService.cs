using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Base;
using LANDETRO.SEP.Store.Base;
using LANDETRO.SEP.Core.PEU.API;
using LANDETRO.SEP.Core.PEU.Base;
using LANDETRO.SEP.Core.PEU.JobQueue;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.ConfigurationService.Base.RBAC;
using System.Threading;

namespace LANDETRO.SEP.Core.PEU
{
	public class WCFJobService : WCFServiceBase
	{
		private static readonly string Category = "WCFJobService";
		protected static IJobManager JobManager;

		//Lazy initialization of PolicyCache
		protected static Lazy<IPolicyCache> policyCache = new Lazy<IPolicyCache>( () => CSPolicyCache.CreateInstance());
		/// <summary>
		/// The backing Lazy is static, so every service instance shares the single cache returned
		/// by CSPolicyCache.CreateInstance.
		/// </summary>
		public  IPolicyCache        PolicyCache { get { return policyCache.Value;} }
		
		static WCFJobService()
		{
			// Runs once per AppDomain, so all service instances share this job manager.
			JobManager = new JobManager();
		}

		public override void UnInit()
		{
			try
			{
				// Checking IsValueCreated avoids building the shared cache, its client and its
				// timer only to dispose them.
				if (policyCache.IsValueCreated)
				{
					policyCache.Value.Dispose();
				}
				base.UnInit();
			}
			catch (Exception e)
			{
				Logger.Error("UnInit: Unhandled error:  {0}", TraceCategory, e.ToString());
			}
		}

		/// <summary>
		/// Devices are handled one at a time. A failing device is logged and left out, so the list
		/// holds one ticket per successful device, and a null device list gives an empty list.
		/// </summary>
		protected List<SEPJobTicket> PerformGroupAction(Func<string, SEPJobTicket> func, string groupGuid, string tenantName)
		{
			List<Device> devices = PolicyCache.GetDevicesForGroup(groupGuid, tenantName);
			List<SEPJobTicket> tickets = new List<SEPJobTicket>();
			if (devices != null)
			{
				foreach (Device d in devices)
				{
					try
					{
						// This cannot be done in parallel. The Job Id is based on the number of jobs currently
						// in the queue of a controller.
						tickets.Add(func.Invoke(d.FriendlyName));
					}
					catch (Exception ex)
					{
						Logger.Warn("PerformGroupAction: Failed with [{0}]", Category, ex.ToString());
					}
				}
			}

			return tickets;
		}

		#region RBAC

		protected bool HasAccess(OperationsPermissionType permission, string deviceName)
		{
			// Principals in the System role skip the device lookup and are always allowed.
			if (Thread.CurrentPrincipal.IsInRole("System"))
			{
				return true;
			}

			var identity = Thread.CurrentPrincipal.Identity as SEPFormsIdentity;
			if (identity != null) {
				
				var companyName = identity.CompanyName;
				var device = PolicyCache.GetDevice(deviceName, companyName);
				if (device != null)
				{
					// Access is granted only when the device's parent group is one of the groups
					// holding this permission; the permission is matched by its enum name.
					return identity.GetAvailableGroupsWithPermission(permission.ToString()).Any(groupGuid => groupGuid == device.ParentGuid);
				}
				
				//device not managed? - error out
				throw new SEPPEUException(SEPPEUErrorType.DeviceNotManaged);
			}
			
			// A principal without an SEPFormsIdentity gets an exception rather than false, so
			// callers cannot treat it as a plain denial.
			throw new SEPPEUException(SEPPEUErrorType.InvalidIdentity); 
		}

		#endregion
	}

	public class PolicyEventArgs : EventArgs
	{
		public bool ClearExistingPolicies;
		public ConfigurationServiceEventArgs<KeyValuePair<string, List<ConfigurationService.Base.Policies.Policy>>> ListOfModifiedPolicies { get; set; }
	}

	public sealed class CSPolicyCache : IPolicyCache, IDisposable
	{
		#region Private Members

		const string CAT = "CSPolicyCache";

		/// <summary>
		/// CreateInstance lets one caller at a time run the constructor, so no second client and timer
		/// are made. PublicationOnly keeps no exception, so a failed first connection is tried again.
		/// </summary>
		private static readonly Lazy<CSPolicyCache> csPolicyCache =
			new Lazy<CSPolicyCache>(() => new CSPolicyCache(), System.Threading.LazyThreadSafetyMode.PublicationOnly);
		private static readonly object createLock = new object();

		private CsClient csClient;
		private Timer pollingTimer;

		#endregion

		#region Public Members

		/// <summary>
		/// These are public delegate fields, so outside code can invoke or overwrite them directly
		/// as well as subscribe to them through the IPolicyCache events.
		/// </summary>
		public EventHandler<PolicyEventArgs> PoliciesChangedGrouped;

		public EventHandler<DevicesMovedEventArgs> DevicesMoved;

		public EventHandler<PolicyChangedEventArgs> PoliciesEnabledChanged;

		public EventHandler<AgentsInstalledArgs> AgentsInstalled;

		public EventHandler<ConfigurationServiceEventArgs<Device>> DevicesChanged;

		public int PollingInterval
		{
			// One hour is 3,600,000 ms, well inside int range, and it serves as both the first
			// delay and the period of the timer.
			get { return Convert.ToInt32(TimeSpan.FromHours(1).TotalMilliseconds); }
		}

		public static CSPolicyCache CreateInstance()
		{
			lock (createLock)
			{
				return csPolicyCache.Value;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor for the policy cache. Creates the ConfigurationService client, sets event handlers and creates 
		/// a new polling timer.
		/// </summary>
		private CSPolicyCache()
		{
			csClient = new CsClient();
			// The handlers are attached before the first reads of Devices and Policies below, so
			// any event raised during those reads is already forwarded.
			csClient.PoliciesChangedGrouped += OnPoliciesChangedGrouped;
			csClient.DevicesMoved += OnDevicesMoved;
			csClient.PoliciesEnabledChanged += OnPoliciesEnabledChanged;
			csClient.AgentsInstalled += OnAgentsInstalled;
			csClient.DevicesChanged += OnDevicesChanged;

			// Subscribe to policy changes
			var devices = csClient.Devices;
			var policies = csClient.Policies;

			// The event below is called even if there is no communication link established with CS. If we are disconnected the 
			// CS objects will be whatever we have cached at the time.
			TimerCallback tcb = RefreshCS;
			// in x milliseconds, refresh at a polling interval of x milliseconds
			pollingTimer = new Timer(tcb, null, PollingInterval, PollingInterval);
		}

		/// <summary>
		/// Event handler for the grouped policies changed event.
		/// </summary>
		/// <param name="policyChanges">Paramater represents a KeyValuePair describing the change.</param>
		public void OnPoliciesChangedGrouped(object sender,
			ConfigurationServiceEventArgs<KeyValuePair<string, List<ConfigurationService.Base.Policies.Policy>>> policyChanges)
		{
			var handler = PoliciesChangedGrouped;
			if (handler != null)
			{
				// ClearExistingPolicies is false here, which marks an incremental change carrying
				// its list; only the timer path sends true.
				handler(sender, new PolicyEventArgs
				{
					ClearExistingPolicies = false,
					ListOfModifiedPolicies = policyChanges,
				});
			}
		}

		public void OnDevicesMoved(object sender, DevicesMovedEventArgs deviceChanges)
		{
			if (DevicesMoved != null)
			{
				DevicesMoved(sender, deviceChanges);
			}
		}

		public void OnDevicesChanged(object sender, ConfigurationServiceEventArgs<Device> deviceChanges)
		{
			if (DevicesChanged != null)
			{
				DevicesChanged(sender, deviceChanges);
			}
		}

		public void OnPoliciesEnabledChanged(object sender, PolicyChangedEventArgs policyChanges)
		{
			if(PoliciesEnabledChanged != null)
			{
				PoliciesEnabledChanged(sender, policyChanges);
			}
		}

		public void OnAgentsInstalled(object sender, AgentsInstalledArgs agentsInstalled)
		{
			if(AgentsInstalled != null)
			{
				AgentsInstalled(sender, agentsInstalled);
			}
		}
		#endregion

		#region IPolicyCache Interface

		// Represent our public event handlers as CS Client event handlers by explicit interface implementation.
		// This allows us to unit test other classes without a (full) connection to CS.

		event EventHandler<AgentsInstalledArgs> IPolicyCache.AgentsInstalled
		{
			add { this.AgentsInstalled += value; }
			// The null check makes removing a handler from an empty event a no-op.
			remove { if (this.AgentsInstalled != null) this.AgentsInstalled -= value; }
		}
		event EventHandler<PolicyEventArgs> IPolicyCache.PoliciesChangedGrouped
		{
			add { this.PoliciesChangedGrouped += value; }
			remove { if (this.PoliciesChangedGrouped != null) this.PoliciesChangedGrouped -= value; }
		}

		event EventHandler<ConfigurationServiceEventArgs<Device>> IPolicyCache.DevicesChanged
		{
			add { this.DevicesChanged += value; }
			remove { if (this.DevicesChanged != null) this.DevicesChanged -= value; }
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Event handler for the Polling Timer.  CSPolicyCache is refreshed at a polling interval of 1 hour.
		/// </summary>
		private void RefreshCS(object obj)
		{
			// Invalidate the cache
			// This causes the policies in the cache to be refreshed the next 
			// time they are retrieved.
			// Also will cause any subscribed listeners to be notified

			var handler = PoliciesChangedGrouped;
			if (handler != null)
			{
				// The hourly refresh passes a null sender, sets ClearExistingPolicies to true and
				// leaves ListOfModifiedPolicies null, so handlers must check the flag before
				// reading the list.
				handler(null, new PolicyEventArgs { ClearExistingPolicies = true });
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Retrieves all effective polcies from our CS Cache. Note this method is expensive and should not
		/// be called often.
		/// </summary>
		/// <typeparam name="T"> The type of policy to retrieve</typeparam>
		/// <returns> A dictionary representing the services and the policies associated with them.</returns>
		public Dictionary<string, T[]> GetAllPolicies<T>() where T : ConfigurationService.Base.Policies.Policy
		{
			Dictionary<string, T[]> services = new Dictionary<string, T[]>();
			var controllers = csClient.Policies;

			if (controllers != null)
			{
				foreach (var controller in controllers)
				{
					var controllerPolicies = controller.Value.GetEffectivePolicies<T>();
					// Controllers with no effective policies of type T add nothing to the result.
					if (controllerPolicies != null && controllerPolicies.Count > 0)
					{
						foreach (var service in controllerPolicies)
						{
							try
							{
								// Dictionary.Add throws on a duplicate service key and the catch
								// swallows it, so when two controllers define the same service,
								// the first controller enumerated keeps its entry.
								services.Add(service.Key, service.Value);
							}
							catch (Exception)
							{
							}
						}
					}
				}
			}
			return services;
		}

		public List<Device> GetDevicesForGroup(String groupGuid, string tenantName)
		{
			// ToList gives the caller its own list, so changes to it do not touch the cached
			// device collection.
			return csClient.GetDevices(tenantName).GetDevicesForGroup(groupGuid).ToList();
		}

		public string GetControllerGuidForDevice(string device, string tenantName)
		{
			var found = csClient.GetDevices(tenantName).FindDeviceByName(device);
			if (found == null)
			{
				throw new SEPPEUException(SEPPEUErrorType.DeviceNotManaged);
			}
			return found.ControllerGuid;
		}

		public ConfigurationService.Base.Policies.Policy GetPolicy(string policyGuid, string tenantName)
		{
			return csClient.GetPolicies(tenantName).FindPolicyByGuid(policyGuid);
		}

		public ConfigurationService.Base.Policies.GroupPolicyRelation GetPolicyForGroup(string groupGuid, ConfigurationService.Base.Service service, string tenantName)
		{
			return csClient.GetPolicies(tenantName).FindEffectiveGroupPolicyRelation(groupGuid, service);
		}

		public ConfigurationService.Base.CSObjects.CSDevices GetDevices(string tenantName)
		{
			return csClient.GetDevices(tenantName);
		}

		public Device GetDevice(string name, string tenantName)
		{
			return csClient.GetDevices(tenantName).FindDeviceByName(name);
		}

		public IDisposable WriteLock(string context)
		{
			// Disposing the returned object releases the client's write lock for this context.
			return new CsPolicyCacheWriteLock(csClient.WriteLock(context));
		}

		private class CsPolicyCacheWriteLock : IDisposable
		{
			private IDisposable holder_;

			/// <summary>
			/// Internal constructor wrapping the write lock held by the ConfigurationService client
			/// </summary>
			/// <param name="obj">The held lock</param>
			public CsPolicyCacheWriteLock(IDisposable obj)
			{
				holder_ = obj;
			}

			#region Supporting IDisposable semantics

			private bool disposed = false;

			/// <summary>
			/// Release the lock held at the time the object was created.
			/// </summary>
			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			protected virtual void Dispose(bool disposing)
			{
				// The disposed flag makes later Dispose calls do nothing, so the client lock is
				// released at most once.
				if (!this.disposed)
				{
					if (disposing)
					{
						if (holder_ != null)
						{
							holder_.Dispose();
						}
						holder_ = null;
					}
					disposed = true;
				}
			}

			#endregion
		}

		/// <summary>
		/// Sets devices based on the CS device storage object. Overrides existing devices.
		/// </summary>
		/// <param name="devices"></param>
		public void SetDevices(ConfigurationService.Base.CSObjects.CSDevices devices, string tenantName)
		{
			csClient.SetDevices(tenantName, devices);
		}

		public ConfigurationService.Base.Group GetGroup(string groupGuid, string tenantName)
		{
			return csClient.GetGroups(tenantName).FindGroup(groupGuid);
		}

		public bool ServiceEnabledForGroup(ConfigurationService.Base.Service service, string groupGuid, string tenantName)
		{
			var relationship = csClient.GetPolicies(tenantName).FindGroupPolicyRelation(groupGuid, service);
			// A group with no relation to the service counts as disabled.
			if (relationship == null)
			{
				return false;
			}

			return relationship.Enabled;
		}

		public ConfigurationService.Base.Settings.Settings GetSettings(string tenantName)
		{
			var settings = csClient.GetSettings(tenantName);
			ConfigurationService.Base.Settings.Settings managedSettings = null;

			if (settings != null)
			{
				managedSettings = settings.Settings;
			}

			// Returns null when the client has no settings for the tenant.
			return managedSettings;
		}

		#endregion

		#region IDisposable Interface
		
		/// <summary>
		/// Disposes the shared client and stops the hourly refresh for every user of the singleton.
		/// </summary>
		public void Dispose()
		{
			if (csClient != null)
			{
				csClient.Dispose();
			}

			if (pollingTimer != null)
			{
				pollingTimer.Dispose();
			}
		}

		#endregion
	}
}
