/*
 * Checks how NetworkDiscovery takes its six settings when it is constructed. The test sets the
 * keys in the in-memory application settings through the configuration system's non-public
 * members, constructs the plug-in, and reads its private fields by reflection. Three passes run:
 * every key unset gives the defaults; explicit values without the global mutex are taken as given;
 * and with the mutex the interval field stays 0 while the mutex wait is read. The finally block
 * clears every key again for the other tests of the collection.
 */
namespace Plugins.Tests
{
    using System;
    using System.Configuration;
    using System.Reflection;
    using LANDETRO.SEP.Core.NetworkDiscovery;
    using Xunit;

    [Collection("PluginServices")]
    public class NetworkDiscoveryTests
    {
        /// <summary>
        /// The order of these keys matches the argument positions of Set.
        /// </summary>
        private static readonly string[] Keys = { "UseGlobalMutex", "DiscoveryInterval", "MutexWaitTimeout", "NetworkDiscoveryTimeout", "LastLogonDays", "CleanupManagedDevices" };

        /// <summary>
        /// Without the global mutex a pass comes every DiscoveryInterval ms (five minutes when unset);
        /// with it the interval is not read and the mutex wait paces the passes. Unset keys take their
        /// defaults.
        /// </summary>
        [Fact]
        public void ScheduleComesFromTheIntervalOrTheGlobalMutex()
        {
            try
            {
                // Every key unset: interval and discovery timeout of 300000 ms (five minutes),
                // mutex wait of 60000 ms, 60 for LastLogonDays and no cleanup.
                Set(null, null, null, null, null, null);
                var discovery = new NetworkDiscovery();
                Assert.Equal(300000, Field<int>(discovery, "DISCOVERY_INTERVAL"));
                Assert.Equal(60000, Field<int>(discovery, "MUTEX_WAIT_TIMEOUT"));
                Assert.Equal(300000, Field<int>(discovery, "NETWORK_DISCOVERY_TIMEOUT"));
                Assert.Equal(60, Field<int>(discovery, "LAST_LOGON_START"));
                Assert.False(Field<bool>(discovery, "CLEANUP_MANAGED_DEVICES"));

                // Without the mutex each value is taken as given, including -1 for LastLogonDays;
                // the mutex wait is not checked here.
                Set("false", "120000", "5000", "1000", "-1", "true");
                discovery = new NetworkDiscovery();
                Assert.Equal(120000, Field<int>(discovery, "DISCOVERY_INTERVAL"));
                Assert.Equal(1000, Field<int>(discovery, "NETWORK_DISCOVERY_TIMEOUT"));
                Assert.Equal(-1, Field<int>(discovery, "LAST_LOGON_START"));
                Assert.True(Field<bool>(discovery, "CLEANUP_MANAGED_DEVICES"));

                Set("true", "120000", "5000", null, null, null);
                discovery = new NetworkDiscovery();
                Assert.True(Field<bool>(discovery, "useGlobalMutex"));
                // The interval of 120000 is set, yet the field stays 0 once the mutex is used.
                Assert.Equal(0, Field<int>(discovery, "DISCOVERY_INTERVAL"));
                Assert.Equal(5000, Field<int>(discovery, "MUTEX_WAIT_TIMEOUT"));
            }
            finally
            {
                Set(null, null, null, null, null, null);
            }
        }

        private static T Field<T>(object instance, string name)
        {
            return (T)instance.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(instance);
        }

        /// <summary>
        /// Sets the plug-in's keys in the test's configuration file (null: unset).
        /// </summary>
        private static void Set(params string[] values)
        {
            // Reaches the configuration that the application settings are read from through
            // non-public properties; the change stays in memory.
            object system = typeof(ConfigurationManager).GetProperty("ConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var configuration = (Configuration)system.GetType().GetProperty("Configuration", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(system);
            AppSettingsSection section = configuration.AppSettings;
            // Reads one value per key by position, so fewer than six values throws
            // IndexOutOfRangeException.
            for (int i = 0; i < Keys.Length; i++)
            {
                section.Settings.Remove(Keys[i]);
                if (values[i] != null)
                {
                    section.Settings.Add(Keys[i], values[i]);
                }
            }
        }
    }
}
