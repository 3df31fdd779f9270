/*
 * Reads and writes updater configuration held by the native UpdaterAPI.dll library. This covers
 * the update point, installed updates, schedule, update sections and updater status. Most native
 * getters return a pointer that is copied with Marshal.PtrToStructure and then released with the
 * matching Free call; the schedule getter instead fills a struct passed by ref. The UpdatePoint,
 * ScheduleInfo, UpdateSections and Status properties load from native code on the first read and
 * cache a managed copy. Save writes back only the cached parts that are non-null and then calls
 * SaveUpdateSetting. Dispose calls DestroyUpdateSettings, so the usual order is: read the
 * properties, edit them, call Save, then call Dispose.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Updater
{
    public class UpdateSettings : IDisposable
    {
        // ****************************** Update point settings ******************************
        #region UpdatePointSettings
        // Struct used to enclose the data returned by the unmanaged code
        public struct NativeUpdatePoint
        {
            /// <summary>
            /// C# structs default to sequential layout, so these UTF-16 string pointers are laid
            /// out in declaration order. That order must match the native structure that
            /// GetUpdatePoint returns and SetUpdatePoint reads.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public String license;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String email;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String productCode;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String productVersion;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String build;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String installId;
        }

        /// <summary>
        /// Scratch copy of the native struct. GetUpdatePointInternal fills it on load, and
        /// UpdatePointToNative rebuilds it just before SetUpdatePoint.
        /// </summary>
        private NativeUpdatePoint nativeUpdatePoint = new UpdateSettings.NativeUpdatePoint();

        /// <summary>
        /// A nonzero return is treated as failure by every caller in this class. The returned
        /// pointer must be handed to FreeUpdatePointMemory once it has been copied.
        /// </summary>
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUpdatePoint(out IntPtr updatePoint);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeUpdatePointMemory(IntPtr updatePoint);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetUpdatePoint(ref NativeUpdatePoint updatePoint);

        /// <summary>
        /// Null means the update point has not been loaded or assigned, and Save then leaves the
        /// native update point untouched.
        /// </summary>
        private UpdatePointSettings updatePoint = null;

        public class UpdatePointSettings
        {
            public String license;
            public String email;
            public String productCode;
            public String productVersion;
            public String build;
            public String installId;
        }

        /// <summary>
        /// The first read loads from native code and caches the result. Later reads return the same
        /// object, so edits to its fields are written by the next Save.
        /// </summary>
        public UpdatePointSettings UpdatePoint
        {
            get
            {
                if (updatePoint == null)
                {
                    // Must come before UpdatePointFromNative, which copies from nativeUpdatePoint;
                    // in the other order the cache would be built from the previous scratch
                    // values.
                    GetUpdatePointInternal();
                    UpdatePointFromNative();
                }

                return updatePoint;
            }

            // Assigning null makes the next read reload from native code, and makes Save skip the
            // update point.
            set { updatePoint = value; }
        }
        #endregion

        // ****************************** Update Section ******************************
        #region UpdateSection
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetInstalledUpdates(out IntPtr installedUpdates, out int count);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeInstalledUpdatesMemory(IntPtr installedUpdates, int count);

        /// <summary>
        /// Not cached: each read makes a new native call and builds a new array.
        /// </summary>
        public UpdateEntry[] InstalledUpdates
        {
            get
            {
                IntPtr updateSectionsPtr = IntPtr.Zero;
                int count = 0;

                // On failure nothing has been allocated for the caller, so the method throws
                // without calling a Free function.
                if (GetInstalledUpdates(out updateSectionsPtr, out count) != 0)
                {
                    throw new Exception("Failed to get the installed updates!");
                }

                // The conversion has to happen before FreeInstalledUpdatesMemory releases the
                // native list it reads from, and it receives the same count.
                UpdateEntry[] updates = UpdateEntryMarshal.FromNativeUpdatesList(updateSectionsPtr, count);
                FreeInstalledUpdatesMemory(updateSectionsPtr, count);

                return updates;
            }
        }
        #endregion

        // ****************************** Schedule settings ******************************
        #region Schedule
        // Struct used to enclose the data returned by the unmanaged code
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeScheduleData
        {
            /// <summary>
            /// Inside a struct, bool is marshaled by default as a 4-byte Win32 BOOL. The fields are
            /// in sequential layout and must match the native schedule structure field for field.
            /// </summary>
            public bool autoStart;
            /// <summary>
            /// Marshaled as an int: Hourly is 0, Daily 1, Weekly 2 and Monthly 3.
            /// </summary>
            public NativeScheduleType type;
            /// <summary>
            /// The meaning of param1 to param4 depends on type. Hourly and Daily use only param1.
            /// Weekly uses param1 as the recurrence and param2 as the week day. For Monthly, param1
            /// selects the variant: 1 means day and everyMonth are in param2 and param3; any other
            /// value means weeksNumber, weekDay and everyMonth are in param2 to param4.
            /// </summary>
            public int param1;  // first extra data
            public int param2;  // second extra data
            public int param3;  // third extra data
            public int param4;  // fourth extra data
            public Int64 nextSchedule;     //Time of the next schedule in Unix format
            public Int64 lastSchedule;     //Time of the last schedule in Unix format
        }

        /// <summary>
        /// Empty base class; the subclass alone decides the native type. A plain Schedule or a null
        /// schedule matches no branch in ScheduleDataToNative, so the native type stays at its
        /// default, Hourly, with every param zero.
        /// </summary>
        public class Schedule { }

        //Hourly schedule class
        public class HourlySchedule : Schedule
        {
            /// <summary>
            /// Sent and received as param1 of an Hourly schedule.
            /// </summary>
            public int hours;
        }

        //Daily schedule class
        public class DailySchedule : Schedule
        {
            /// <summary>
            /// Sent and received as param1 of a Daily schedule.
            /// </summary>
            public int days;
        }

        //Weekly schedule class
        public class WeeklySchedule : Schedule
        {
            /// <summary>
            /// weeksRecurrence goes to param1 and weekDay to param2 of a Weekly schedule.
            /// </summary>
            public int weeksRecurrence;
            public int weekDay;
        }

        //Monthly schedule class
        public class MonthlySchedule1 : Schedule
        {
            /// <summary>
            /// Written as Monthly with param1 = 1, day in param2 and everyMonth in param3.
            /// </summary>
            public int day;
            public int everyMonth;
        }

        //Monthly schedule class
        public class MonthlySchedule2 : Schedule
        {
            /// <summary>
            /// Written as Monthly with param1 = 0, then weeksNumber, weekDay and everyMonth in
            /// param2 to param4.
            /// </summary>
            public int weeksNumber;
            public int weekDay;
            public int everyMonth;
        }

        /// <summary>
        /// Managed form of NativeScheduleData. The two DateTime fields are converted to and from
        /// the native Unix values through UpdateEntryMarshal.
        /// </summary>
        public class ScheduleData
        {
            public bool autoStart;
            public Schedule schedule;
            public DateTime nextSchedule;
            public DateTime lastSchedule;
        }

        /// <summary>
        /// Scratch buffer shared by the read path (GetUpdateSchedule) and the write path
        /// (ScheduleDataToNative, then SetUpdateSchedule).
        /// </summary>
        private NativeScheduleData nativeData = new UpdateSettings.NativeScheduleData();

        /// <summary>
        /// Fills a struct supplied by the caller instead of returning a pointer, so there is no
        /// matching Free call for the schedule.
        /// </summary>
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUpdateSchedule(ref NativeScheduleData installedUpdates);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetUpdateSchedule(ref NativeScheduleData installedUpdates);

        /// <summary>
        /// Imported under another managed name so that the public CalculateNextSchedule method can
        /// keep the native name.
        /// </summary>
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl, EntryPoint = "CalculateNextSchedule")]
        private static extern int _CalculateNextSchedule(ref Int64 nextSchedule);

        /// <summary>
        /// Null means the schedule is not loaded, and Save then skips the schedule.
        /// </summary>
        private ScheduleData info = null;

        /// <summary>
        /// Schedule type used by the unmanaged code
        /// </summary>
        private enum NativeScheduleType
        {
            /// <summary>
            /// These values must match the native numbering. Monthly covers both MonthlySchedule1
            /// and MonthlySchedule2, which are told apart only by param1.
            /// </summary>
            Hourly,
            Daily,
            Weekly,
            Monthly
        }

        public ScheduleData ScheduleInfo
        {
            get
            {
                if (info == null)
                {
                    // If this throws, info stays null, so the next read tries the native call
                    // again.
                    if (GetUpdateSchedule(ref nativeData) != 0)
                    {
                        throw new Exception("Failed to get the update schedule!");
                    }

                    ScheduleDataFromNative();
                }

                return info;
            }

            set { info = value; }
        }

        /// <summary>
        /// Asks native code for the next run time, starting from a zero value. The result is
        /// returned but not stored in ScheduleInfo, and each call goes back to native code.
        /// </summary>
        public DateTime CalculateNextSchedule()
        {
            Int64 nextSchedule = 0;

            if (_CalculateNextSchedule(ref nextSchedule) != 0)
            {
                throw new Exception("Failed to calculate the next schedule!");
            }

            return UpdateEntryMarshal.FromUnixTime(nextSchedule);
        }
        #endregion

        // ****************************** UpdateSections ******************************
        #region UpdateSections
        public class UpdateSection
        {
            /// <summary>
            /// The id is the key for the native lookups of section details and for matching
            /// sections in RemoveMissingUpdateSections.
            /// </summary>
            public String id;
        }

        /// <summary>
        /// In the native structs this becomes three separate strings: proxy, proxyUser and
        /// proxyPassword.
        /// </summary>
        public class ProxySettings
        {
            //Proxy address
            public String address;
            //Username if the proxy requires authentication (Basic authentication)
            public String user;
            //Password if the proxy requires authentication (Basic authentication)
            public String password;
        }

        //BinariesUpdateSection
        public class BinariesUpdateSection : UpdateSection
        {
            public String server;
            public String key;
            public String relativePath;
            public String updateInfoFile;
            /// <summary>
            /// May be null. On save, a null proxy becomes three empty strings for a binaries
            /// section.
            /// </summary>
            public ProxySettings proxy;
            public String productName;
            public String localRepository;
        }

        //DataUpdateSection
        public class DataUpdateSection : UpdateSection
        {
            public String server;
            public String key;
            public String relativePath;
            public String package;
            public String updateInstallFile;
            /// <summary>
            /// May be null. On save, a null proxy is sent as three null strings for a data section,
            /// unlike a binaries section.
            /// </summary>
            public ProxySettings proxy;
            public String localRepository;
        }

        private enum UpdateSectionType
        {
            /// <summary>
            /// Matches the native type field: Binaries is 0 and Data is 1. Any other value is
            /// skipped when loading.
            /// </summary>
            Binaries,
            Data
        }

        // Struct used to enclose the data returned by the unmanaged code
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeUpdateSection
        {
            /// <summary>
            /// Each element of the array returned by GetUpdateSections has this layout.
            /// Marshal.SizeOf of this struct is the step used to walk that array.
            /// </summary>
            public UpdateSectionType type;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String id;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct NativeBinariesUpdateSection
        {
            /// <summary>
            /// Field order must match the native binaries section. Unlike the managed class, the
            /// proxy is stored here as three flat strings.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public String id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String server;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String key;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String relativePath;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String updateInfoFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String proxy;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String proxyUser;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String proxyPassword;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String productName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String localRepository;
        }

        //Data update section structure
        [StructLayout(LayoutKind.Sequential)]
        private struct NativeDataUpdateSection
        {
            /// <summary>
            /// Field order must match the native data section, with the proxy flattened in the same
            /// way as for binaries.
            /// </summary>
            [MarshalAs(UnmanagedType.LPWStr)]
            public String id;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String server;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String key;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String relativePath;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String package;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String updateInstallFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String proxy;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String proxyUser;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String proxyPassword;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String localRepository;
        }

        /// <summary>
        /// Returns an array of NativeUpdateSection entries with its length. The same count must be
        /// passed back to FreeUpdateSectionsMemory.
        /// </summary>
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUpdateSections(out IntPtr sections, out int count);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeUpdateSectionsMemory(IntPtr sections, int count);

        /// <summary>
        /// Looks up the details of one section by id. The block it returns is separate from the
        /// summary list and is freed with FreeBinariesUpdateSectionMemory.
        /// </summary>
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetBinariesUpdateSection([MarshalAs(UnmanagedType.LPWStr)] string sectionId, out IntPtr section);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeBinariesUpdateSectionMemory(IntPtr section);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetBinariesUpdateSection(ref NativeBinariesUpdateSection section);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetDataUpdateSection([MarshalAs(UnmanagedType.LPWStr)] string sectionId, out IntPtr section);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeDataUpdateSectionMemory(IntPtr section);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int SetDataUpdateSection(ref NativeDataUpdateSection section);

        /// <summary>
        /// Called only from RemoveMissingUpdateSections, and its return value is not checked there.
        /// </summary>
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int RemoveUpdateSection([MarshalAs(UnmanagedType.LPWStr)] string sectionId);

        /// <summary>
        /// Null means the sections have not been loaded or assigned, and Save then neither removes
        /// nor writes any section.
        /// </summary>
        private List<UpdateSection> updateSections = null;

        /// <summary>
        /// The first read builds the full list, including each section's details. On Save, sections
        /// that were removed from this list are deleted in native code, and every remaining section
        /// is written.
        /// </summary>
        public List<UpdateSection> UpdateSections
        {
            get
            {
                if (updateSections == null)
                {
                    updateSections = InternalGetUpdateSections();
                }

                return updateSections;
            }

            set { updateSections = value; }
        }
        #endregion

        // ****************************** Get status ******************************
        #region UpdaterStatus
        // Struct used to enclose the data returned by the unmanaged code
        public struct NativeUpdaterStatus
        {
            /// <summary>
            /// The numbers must line up with UpdaterStatus.StatusType, because the conversion is a
            /// numeric cast: Running (1) becomes inProgress (1) even though the names differ.
            /// </summary>
            public enum StatusType
            {
                None,
                Running,
                Success,
                Failed
            }

            public StatusType value;
            [MarshalAs(UnmanagedType.LPWStr)]
            public String info;
        }

        /// <summary>
        /// Scratch copy that GetUpdaterStatusInternal fills and UpdaterStatusFromNative reads.
        /// </summary>
        private NativeUpdaterStatus nativeUpdaterStatus = new UpdateSettings.NativeUpdaterStatus();

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int GetUpdaterStatus(out IntPtr updaterStatus);

        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern int FreeUpdaterStatusMemory(IntPtr updaterStatus);

        /// <summary>
        /// Has no setter and nothing resets it, so after the first read Status returns the same
        /// snapshot for the life of this object.
        /// </summary>
        private UpdaterStatus updaterStatus = null;

        public class UpdaterStatus
        {
            public enum StatusType
            {
                None,
                inProgress,
                Success,
                Failed
            }

            public StatusType value;
            public String info;
        }

        public UpdaterStatus Status
        {
            get
            {
                if (updaterStatus == null)
                {
                    GetUpdaterStatusInternal();
                    UpdaterStatusFromNative();
                }

                return updaterStatus;
            }
        }
        #endregion

        // ****************************** Save ******************************
        #region Save
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void SaveUpdateSetting();

        // Cleanup
        [DllImport("UpdaterAPI.dll", CallingConvention = CallingConvention.Cdecl)]
        private static extern void DestroyUpdateSettings();

        //=================================================================================
        // Dispose
        //=================================================================================
        public void Dispose()
        {
            // Dispose does not call Save, so cached edits that have not been saved are not
            // written.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        //=================================================================================
        // Dispose
        //=================================================================================
        protected virtual void Dispose(bool disposing)
        {
            // Runs only through Dispose(): the class declares no finalizer, so
            // DestroyUpdateSettings is never called if Dispose is not called.
            if (disposing)
            {
                DestroyUpdateSettings();
            }
        }
        #endregion

        // ****************************** Save ******************************
        #region Save
        /// <summary>
        /// Save updates settings
        /// </summary>
        public void Save()
        {
            // Parts are written in a fixed order: update point, schedule, sections, then
            // SaveUpdateSetting. If one throws, the Set calls before it have already reached
            // native code, but SaveUpdateSetting is not called.
            if (updatePoint != null)
            {
                // Rebuilds nativeUpdatePoint from the cached object. SetUpdatePoint then marshals
                // those strings for the duration of the call.
                UpdatePointToNative();

                // Set the update point
                if (SetUpdatePoint(ref nativeUpdatePoint) != 0)
                {
                    throw new Exception("Failed to set the update point settings!");
                }
            }

            if (info != null)
            {
                ScheduleDataToNative();

                // Set the update schedule
                if (SetUpdateSchedule(ref nativeData) != 0)
                {
                    throw new Exception("Failed to set the update schedule!");
                }
            }

            if (updateSections != null)
            {
                // Deletes the native sections that are missing from the list first, then writes
                // each section in the list.
                SetUpdateSections();
            }

            // Returns nothing, so no failure can be detected here.
            SaveUpdateSetting();
        }
        #endregion

        // ****************************** UpdatePointSettings ******************************
        #region UpdatePointSettingsPrivate
        private void GetUpdatePointInternal()
        {
            IntPtr nativeUpdatePointPtr = IntPtr.Zero;

            if (GetUpdatePoint(out nativeUpdatePointPtr) != 0)
            {
                throw new Exception("Failed to get the update point settings!");
            }

            // PtrToStructure copies each LPWStr field into a managed string. The struct therefore
            // stays valid after FreeUpdatePointMemory releases the native block.
            nativeUpdatePoint = (NativeUpdatePoint)Marshal.PtrToStructure(nativeUpdatePointPtr, typeof(NativeUpdatePoint));

            FreeUpdatePointMemory(nativeUpdatePointPtr);
        }

        private void UpdatePointToNative()
        {
            // Starts from a fresh struct so that no value from an earlier load survives.
            nativeUpdatePoint = new NativeUpdatePoint();

            nativeUpdatePoint.license = updatePoint.license;
            nativeUpdatePoint.email = updatePoint.email;
            nativeUpdatePoint.productCode = updatePoint.productCode;
            nativeUpdatePoint.productVersion = updatePoint.productVersion;
            nativeUpdatePoint.build = updatePoint.build;
            nativeUpdatePoint.installId = updatePoint.installId;
        }

        private void UpdatePointFromNative()
        {
            updatePoint = new UpdatePointSettings();

            updatePoint.license = nativeUpdatePoint.license;
            updatePoint.email = nativeUpdatePoint.email;
            updatePoint.productCode = nativeUpdatePoint.productCode;
            updatePoint.productVersion = nativeUpdatePoint.productVersion;
            updatePoint.build = nativeUpdatePoint.build;
            updatePoint.installId = nativeUpdatePoint.installId;
        }
        #endregion

        // ****************************** Schedule ******************************
        #region SchedulePrivate
        private void ScheduleDataFromNative()
        {
            info = new ScheduleData();

            info.autoStart = nativeData.autoStart;
            info.nextSchedule = UpdateEntryMarshal.FromUnixTime(nativeData.nextSchedule);
            info.lastSchedule = UpdateEntryMarshal.FromUnixTime(nativeData.lastSchedule);

            // There is no default branch, so an unrecognised type value leaves info.schedule null.
            switch (nativeData.type)
            {
                case NativeScheduleType.Hourly:
                    {
                        info.schedule = new HourlySchedule();

                        HourlySchedule sch = (HourlySchedule)info.schedule;
                        sch.hours = nativeData.param1;
                    }
                    break;

                case NativeScheduleType.Daily:
                    {
                        info.schedule = new DailySchedule();

                        DailySchedule sch = (DailySchedule)info.schedule;
                        sch.days = nativeData.param1;
                    }
                    break;

                case NativeScheduleType.Weekly:
                    {
                        info.schedule = new WeeklySchedule();

                        WeeklySchedule sch = (WeeklySchedule)info.schedule;
                        sch.weeksRecurrence = nativeData.param1;
                        sch.weekDay = nativeData.param2;
                    }
                    break;

                case NativeScheduleType.Monthly:
                    {
                        // Only a value of exactly 1 selects MonthlySchedule1. Example: param1 = 1,
                        // param2 = 15 and param3 = 2 give day 15 with everyMonth 2, while param1 =
                        // 0 would read the same slots as weeksNumber 15 and weekDay 2.
                        if (nativeData.param1 == 1)
                        {
                            info.schedule = new MonthlySchedule1();

                            MonthlySchedule1 sch = (MonthlySchedule1)info.schedule;
                            sch.day = nativeData.param2;
                            sch.everyMonth = nativeData.param3;
                        }
                        else
                        {
                            info.schedule = new MonthlySchedule2();

                            MonthlySchedule2 sch = (MonthlySchedule2)info.schedule;
                            sch.weeksNumber = nativeData.param2;
                            sch.weekDay = nativeData.param3;
                            sch.everyMonth = nativeData.param4;
                        }
                    }
                    break;
            }
        }

        private void ScheduleDataToNative()
        {
            nativeData = new NativeScheduleData();
            nativeData.autoStart = info.autoStart;
            nativeData.nextSchedule = UpdateEntryMarshal.ToUnixTime(info.nextSchedule);
            nativeData.lastSchedule = UpdateEntryMarshal.ToUnixTime(info.lastSchedule);
            // Parameters a schedule does not use are sent as zero. For example, Hourly sets only
            // param1, so param2 to param4 stay 0.
            nativeData.param1 = 0;
            nativeData.param2 = 0;
            nativeData.param3 = 0;
            nativeData.param4 = 0;
            if (info.schedule is HourlySchedule)
            {
                nativeData.type = NativeScheduleType.Hourly;

                HourlySchedule sch = (HourlySchedule)info.schedule;

                nativeData.param1 = sch.hours;
            }
            else if (info.schedule is DailySchedule)
            {
                nativeData.type = NativeScheduleType.Daily;

                DailySchedule sch = (DailySchedule)info.schedule;

                nativeData.param1 = sch.days;
            }
            else if (info.schedule is WeeklySchedule)
            {
                nativeData.type = NativeScheduleType.Weekly;

                WeeklySchedule sch = (WeeklySchedule)info.schedule;

                nativeData.param1 = sch.weeksRecurrence;
                nativeData.param2 = sch.weekDay;
            }
            else if (info.schedule is MonthlySchedule1)
            {
                nativeData.type = NativeScheduleType.Monthly;

                MonthlySchedule1 sch = (MonthlySchedule1)info.schedule;

                // The marker that ScheduleDataFromNative checks to rebuild a MonthlySchedule1.
                nativeData.param1 = 1;
                nativeData.param2 = sch.day;
                nativeData.param3 = sch.everyMonth;
            }
            else if (info.schedule is MonthlySchedule2)
            {
                nativeData.type = NativeScheduleType.Monthly;

                MonthlySchedule2 sch = (MonthlySchedule2)info.schedule;

                // Any value other than 1 reads back as MonthlySchedule2; 0 is written here.
                nativeData.param1 = 0;
                nativeData.param2 = sch.weeksNumber;
                nativeData.param3 = sch.weekDay;
                nativeData.param4 = sch.everyMonth;
            }
        }
        #endregion

        // ****************************** UpdateSections ******************************
        #region UpdateSectionsPrivate
        private List<UpdateSection> InternalGetUpdateSections()
        {
            IntPtr updateSectionsPtr = IntPtr.Zero;
            int count = 0;

            if (GetUpdateSections(out updateSectionsPtr, out count) != 0)
            {
                throw new Exception("Failed to get the update sections!");
            }

            // The stride for walking the array. On 64-bit, the 4-byte enum is padded to 8 before
            // the 8-byte pointer, giving 16 bytes, so element 2 starts at base + 32.
            int structSize = Marshal.SizeOf(typeof(NativeUpdateSection));
            // Create the update sections list
            List<UpdateSection> updatesList = new List<UpdateSection>(count);
            for (int i = 0; i < count; ++i)
            {
                // Uses Int64 arithmetic so the address computation works for both 32-bit and
                // 64-bit pointers. Each element is copied, so its id is a managed string.
                NativeUpdateSection nativeSection = (NativeUpdateSection)Marshal.PtrToStructure(new IntPtr(updateSectionsPtr.ToInt64() + structSize * i), typeof(NativeUpdateSection));

                if (nativeSection.type == UpdateSectionType.Binaries)
                {
                    //Get the update section
                    IntPtr updateSectionPtr = IntPtr.Zero;

                    // If this lookup fails, the sections fetched so far are discarded and the
                    // method throws.
                    if (GetBinariesUpdateSection(nativeSection.id, out updateSectionPtr) != 0)
                    {
                        // The outer list allocated from GetUpdateSections is freed before
                        // throwing.
                        FreeUpdateSectionsMemory(updateSectionsPtr, count);
                        throw new Exception("Failed to get the update sections!");
                    }

                    // Copied into managed strings before the native block is freed on the next
                    // line.
                    NativeBinariesUpdateSection native = (NativeBinariesUpdateSection)Marshal.PtrToStructure(updateSectionPtr, typeof(NativeBinariesUpdateSection));

                    FreeBinariesUpdateSectionMemory(updateSectionPtr);

                    // A ProxySettings object is always created, even when all three native proxy
                    // strings are null, so a loaded section never has a null proxy.
                    updatesList.Add(new BinariesUpdateSection()
                    {
                        id = native.id,
                        server = native.server,
                        key = native.key,
                        relativePath = native.relativePath,
                        updateInfoFile = native.updateInfoFile,
                        proxy = new ProxySettings() { address = native.proxy, user = native.proxyUser, password = native.proxyPassword },
                        productName = native.productName,
                        localRepository = native.localRepository
                    });
                }
                else if (nativeSection.type == UpdateSectionType.Data)
                {
                    //Get the update section
                    IntPtr updateSectionPtr = IntPtr.Zero;

                    // Same pattern as for binaries: free the outer list, then throw.
                    if (GetDataUpdateSection(nativeSection.id, out updateSectionPtr) != 0)
                    {
                        FreeUpdateSectionsMemory(updateSectionsPtr, count);
                        throw new Exception("Failed to get the update sections!");
                    }

                    NativeDataUpdateSection native = (NativeDataUpdateSection)Marshal.PtrToStructure(updateSectionPtr, typeof(NativeDataUpdateSection));

                    FreeDataUpdateSectionMemory(updateSectionPtr);

                    updatesList.Add(new DataUpdateSection()
                    {
                        id = native.id,
                        server = native.server,
                        key = native.key,
                        relativePath = native.relativePath,
                        package = native.package,
                        updateInstallFile = native.updateInstallFile,
                        proxy = new ProxySettings() { address = native.proxy, user = native.proxyUser, password = native.proxyPassword },
                        localRepository = native.localRepository
                    });
                }
            }

            // Released only after the loop, because every iteration reads its element and id from
            // this block.
            FreeUpdateSectionsMemory(updateSectionsPtr, count);

            return updatesList;
        }

        private void SetUpdateSections()
        {
            // Must run before the writes, because it compares the stored sections against this
            // list by id.
            RemoveMissingUpdateSections();

            foreach (UpdateSection section in updateSections)
            {
                if (section is BinariesUpdateSection)
                {
                    BinariesUpdateSection binariesUpdateSection = (BinariesUpdateSection)section;

                    // A null proxy is sent as empty strings here.
                    NativeBinariesUpdateSection nativeBinarySection = new NativeBinariesUpdateSection()
                    {
                        id = binariesUpdateSection.id,
                        server = binariesUpdateSection.server,
                        key = binariesUpdateSection.key,
                        relativePath = binariesUpdateSection.relativePath,
                        updateInfoFile = binariesUpdateSection.updateInfoFile,
                        proxy = binariesUpdateSection.proxy != null ? binariesUpdateSection.proxy.address : "",
                        proxyUser = binariesUpdateSection.proxy != null ? binariesUpdateSection.proxy.user : "",
                        proxyPassword = binariesUpdateSection.proxy != null ? binariesUpdateSection.proxy.password : "",
                        productName = binariesUpdateSection.productName,
                        localRepository = binariesUpdateSection.localRepository
                    };

                    // A failure part-way through stops the loop. Removals and sections written
                    // earlier in the loop have already reached native code.
                    if (SetBinariesUpdateSection(ref nativeBinarySection) != 0)
                    {
                        throw new Exception("Failed to set update sections!");
                    }
                }
                else if (section is DataUpdateSection)
                {
                    DataUpdateSection dataUpdateSection = (DataUpdateSection)section;

                    // A section that is only an UpdateSection, neither binaries nor data, is
                    // skipped without being written.
                    NativeDataUpdateSection nativeDataSection = new NativeDataUpdateSection()
                    {
                        id = dataUpdateSection.id,
                        server = dataUpdateSection.server,
                        key = dataUpdateSection.key,
                        relativePath = dataUpdateSection.relativePath,
                        package = dataUpdateSection.package,
                        updateInstallFile = dataUpdateSection.updateInstallFile,
                        proxy = dataUpdateSection.proxy != null ? dataUpdateSection.proxy.address : null,
                        proxyUser = dataUpdateSection.proxy != null ? dataUpdateSection.proxy.user : null,
                        proxyPassword = dataUpdateSection.proxy != null ? dataUpdateSection.proxy.password : null,
                        localRepository = dataUpdateSection.localRepository
                    };

                    if (SetDataUpdateSection(ref nativeDataSection) != 0)
                    {
                        throw new Exception("Failed to set update sections!");
                    }
                }
            }
        }

        private void RemoveMissingUpdateSections()
        {
            // Fetches the current native list again, including each section's details, instead of
            // using the cache.
            List<UpdateSection> actualSections = InternalGetUpdateSections();

            foreach (UpdateSection section in actualSections)
            {
                // The id comparison is ordinal and case-sensitive. Example: native ids A and B
                // with managed ids A and C remove B; C is then written by SetUpdateSections.
                if (updateSections.FindIndex(delegate (UpdateSection us) { return us.id == section.id; }) == -1)
                {
                    RemoveUpdateSection(section.id);
                }
            }
        }
        #endregion

        // ****************************** Get status ******************************
        #region UpdaterStatusPrivate
        private void GetUpdaterStatusInternal()
        {
            IntPtr nativeUpdaterStatusPtr = IntPtr.Zero;

            if (GetUpdaterStatus(out nativeUpdaterStatusPtr) != 0)
            {
                throw new Exception("Failed to get the updater status!");
            }

            // Copies the status, including info as a managed string, before the native block is
            // freed.
            nativeUpdaterStatus = (NativeUpdaterStatus)Marshal.PtrToStructure(nativeUpdaterStatusPtr, typeof(NativeUpdaterStatus));

            FreeUpdaterStatusMemory(nativeUpdaterStatusPtr);
        }

        private void UpdaterStatusFromNative()
        {
            updaterStatus = new UpdaterStatus();

            // Numeric cast between the two enums. A native value outside 0 to 3 is kept as an
            // unnamed value.
            updaterStatus.value = (UpdaterStatus.StatusType)nativeUpdaterStatus.value;
            updaterStatus.info = nativeUpdaterStatus.info;
        }
        #endregion
    }
}
