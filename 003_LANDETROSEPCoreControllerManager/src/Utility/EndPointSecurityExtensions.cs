/*
 * Converts an endpoint control policy rule into a zipped configuration package, and converts agent
 * log items into endpoint security events. ConvertToPolicySettings builds one PolicySettings
 * document by calling the private helpers in a fixed order: power users, per-user port and
 * device-category access, the controlled-port and controlled-category strings, device exceptions,
 * file filters, content blocking, file options, volume encryption and BitLocker sections, then
 * logging and alerting. Most helpers act on whatever node or sub-node the shared PolicySettings
 * cursor has selected, so the order of Select, Add and Set calls matters. The finished document is
 * saved as an XML entry in an in-memory zip, together with an optional content templates file and
 * a nested dictionaries zip, and the bytes are returned in an EndPointSecuritySettingsPolicy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using AgentFramework;
using LANDETRO.SEP.Core.ConfigurationService.Base.Policies;
using System.IO;
using LANDETRO.SEP.Core.ControllerManager.Utility.EPS;
using System.ServiceModel;
using System.ServiceModel.Configuration;
using LANDETRO.SEP.Core.ControllerManager.Base;
using LANDETRO.Common.Utilities;
using System.IO.Compression;
using DeviceCategory = LANDETRO.SEP.Core.ControllerManager.Base.DeviceCategory;

namespace LANDETRO.SEP.Core.ControllerManager.Utility
{    
    /// <summary>
    /// The class keeps no per-call state in fields; everything a conversion builds lives in the
    /// PolicySettings instance passed from helper to helper.
    /// </summary>
    public static class EndPointSecurityExtensions
    {
        /// <summary>
        /// Category string passed with every log message written by this class.
        /// </summary>
        private static string CAT = "EndPointSecurityExtensions";
        /// <summary>
        /// Key handed to EncryptStr when the volume encryption recovery password is written into
        /// the policy.
        /// </summary>
        private static string ECSubagentKey = "<SUBAGENT_KEY>";

        /// <summary>
        /// Turns Data into printable text: each UTF-16 byte is shifted by the next key character,
        /// reduced into 0..255 and written as two characters, so the result has four characters per
        /// input character. Null or empty data, and any exception, are logged and give an empty
        /// string.
        /// </summary>
        private static string EncryptStr(string Key, string Data)
        {
            try
            {
                if (Data == null || Data.Length == 0)
                {
                    Logger.Error("The data to be encoded is empty!", CAT);
                    return "";
                }
	            string encodedData = "";
	            // Encoding.Unicode is UTF-16 little-endian, so every character yields two bytes;
	            // "A" gives 65 then 0, and both bytes are encoded separately.
	            byte[] asciiData = Encoding.Unicode.GetBytes(Data);
	            int unicodeIndex = 0;
	            int keyIndex = 0;
	            int encDataLength = 0;
	            // Each pass consumes exactly one byte and appends exactly two characters.
	            while(unicodeIndex < asciiData.Length)
	            {
		            char asciiChar;
		            //If there is no key, the unicode value of the string is used
		            if(Key[0] == 0)
			            asciiChar = (char)asciiData[unicodeIndex++];
		            else
		            {
			            //If there is a key,it is checked to restart if its end is found
			            asciiChar = (char)(asciiData[unicodeIndex++] + Key[keyIndex++]);
			            // keyIndex advances once per byte, not per character, so a single input
			            // character uses two successive key characters; it wraps to 0 after the
			            // last key character.
			            if(keyIndex == Key.Length)
				            keyIndex = 0;
		            }
		            //If the result is unicode greater then 255 then 256 is subtracted until
		            //the result is unicde less then 256
		            while(asciiChar > 255)
		            {
			            // Repeated subtraction is the same as reducing modulo 256: a byte of 65
			            // plus a key character of 300 gives 365, which becomes 109.
			            asciiChar -= (char)256;
		            }

		            // The 0..255 value is split by 90 into a quotient of 0, 1 or 2 and a remainder
		            // of 0..89; 200 gives quotient 2 and remainder 20.
		            int firstValue = asciiChar/90;
		            int secondValue = asciiChar%90;
		            Random random = new Random();
		            // Random filler in 0..88 whose low two bits are then cleared so they can carry
		            // the quotient; because the upper bits vary, encoding the same input twice
		            // gives different text.
		            byte byChar = (byte)random.Next(89);
		            byChar &= 0xfc;
		            byChar |= (byte)firstValue;
		            if(firstValue == 2)
		            {
			            // For quotient 2 the low bit is set at random, so the low two bits read 2
			            // or 3; as the quotient never exceeds 2, both values mean 2.
			            byChar |= (byte)(random.Next() % 2);
		            }
		            // Adding 33 keeps both characters printable: the first falls in 33..124 and
		            // the second in 33..122, so a remainder of 20 becomes '5'.
		            encodedData += ((char)(byChar + 33)).ToString();
		            encodedData += ((char)((secondValue) + 33)).ToString();
		            encDataLength++;
	            }
	            return encodedData;
            }
            catch (Exception e)
            {
                Logger.Error("Error encrypting string: {0}", CAT, e.Message);
                return "";
            }
        }

        /// <summary>
        /// Writes the four shared user attributes onto the currently selected sub-node, so the
        /// caller must have just added the User sub-node; IsGroup is stored as "1" or "0".
        /// </summary>
        private static void SetUser(PolicySettings ecPolicy, UserRow user)
        {
            ecPolicy.SetSubNodeProperty("name", user.Name);
            ecPolicy.SetSubNodeProperty("sid", user.SID);
            ecPolicy.SetSubNodeProperty("isGroup", user.IsGroup ? "1" : "0");
            ecPolicy.SetSubNodeProperty("description", user.UserDescription);
        }

        /// <summary>
        /// Like SetUser, but adds read and write flags from the BitLocker level: Read gives 1/0,
        /// Write gives 0/1, Full gives 1/1 and any other level 0/0.
        /// </summary>
        private static void SetBitLockerUser(PolicySettings ecPolicy, UserRow user, BitLockerAccessLevel bitlockerAccessType)
        {
            ecPolicy.SetSubNodeProperty("name", user.Name);
            ecPolicy.SetSubNodeProperty("sid", user.SID);
            ecPolicy.SetSubNodeProperty("isGroup", user.IsGroup ? "1" : "0");
            ecPolicy.SetSubNodeProperty("readAccess", bitlockerAccessType == BitLockerAccessLevel.Read || bitlockerAccessType == BitLockerAccessLevel.Full ? "1" : "0");
            ecPolicy.SetSubNodeProperty("writeAccess", bitlockerAccessType == BitLockerAccessLevel.Write || bitlockerAccessType == BitLockerAccessLevel.Full ? "1" : "0");
            ecPolicy.SetSubNodeProperty("description", user.UserDescription);
        }

        /// <summary>
        /// Drops any existing top-level node of this name and adds an empty one under the root, so
        /// a section is rebuilt from scratch; returns whether the new node could be selected, and
        /// callers write properties only when it is true.
        /// </summary>
        private static bool RecreateNode(PolicySettings ecPolicy, string node)
        {
            if (ecPolicy.SelectNode(node))            
                ecPolicy.RemoveNode();

            ecPolicy.AddSubNode(string.Empty, node);
            return ecPolicy.SelectNode(node);
        }

        /// <summary>
        /// Keeps one PowerUsers entry per name: the first User with the same Name is removed, then
        /// a fresh entry is appended with the current values.
        /// </summary>
        private static void AddPowerUser(PolicySettings ecPolicy, UserRow powerUser)
        {
            Logger.Info("+++AddPowerUser()", CAT);

            ecPolicy.SelectNode("PowerUsers");
            bool found = ecPolicy.MoveFirstSubNode("User");

            // search for specific PowerUser and delete it, if found, in order to re-add it properly in list
            while (found)
            {
                string powerUserName = ecPolicy.GetSubNodeProperty("name");
                if (powerUserName == powerUser.Name)
                {                    
                    ecPolicy.RemoveSubNode();
                    break;
                }
                found = ecPolicy.MoveNextSubNode("User");
            };            
            // The search loop has moved the sub-node cursor, so the container is selected again
            // before the new User is added.
            ecPolicy.SelectNode("PowerUsers");
            ecPolicy.MoveFirstSubNode("User");
            ecPolicy.AddSubNode("PowerUsers", "User");
            SetUser(ecPolicy, powerUser);

            Logger.Info("---AddPowerUser()", CAT);
        }


        /// <summary>
        /// Adds a port entry for the user made current by MoveToUser in ConvertToPolicySettings and
        /// records the port in the map later turned into the ControlledPorts string.
        /// </summary>
        private static void SetPortProperty(PolicySettings ecPolicy, DevicePort port, AccessLevel accessLevel, SortedDictionary<int, string> controlledCategoryMap)
        {
            Logger.Info("+++SetPortProperty() port: {0}, accessLevel: {1}", CAT, port.ToString(), accessLevel.ToString());
            // The port counts as controlled at every access level, so a port with neither read nor
            // write access still shows "1" in ControlledPorts.
            controlledCategoryMap[(int)port] = "1";
            ecPolicy.AddNewUserPort(((int)port).ToString());
            ecPolicy.SetUserPortProperty("priority", "1");

            // Write implies read here, so Read, Write and Full all give readAccess "1"; any other
            // level gives "0".
            if (accessLevel == AccessLevel.Read || accessLevel == AccessLevel.Full || accessLevel == AccessLevel.Write)
                ecPolicy.SetUserPortProperty("readAccess", "1");
            else
                ecPolicy.SetUserPortProperty("readAccess", "0");

            // Only Full and Write grant writeAccess; Read alone gives "0".
            if (accessLevel == AccessLevel.Full || accessLevel == AccessLevel.Write)
                ecPolicy.SetUserPortProperty("writeAccess", "1");
            else
                ecPolicy.SetUserPortProperty("writeAccess", "0");
            Logger.Info("---SetPortProperty() port: {0}, accessLevel: {1}", CAT, port.ToString(), accessLevel.ToString());
        }

        /// <summary>
        /// Mirrors SetPortProperty for a device category: it marks the category as controlled, adds
        /// it to the current user with priority 1, and derives read and write flags the same way.
        /// </summary>
        private static void SetDeviceCategoryProperty(PolicySettings ecPolicy, DeviceCategory deviceCategory, AccessLevel accessLevel, SortedDictionary<int, string> controlledCategoryMap)
        {
            Logger.Info("+++SetDeviceCategoryProperty() deviceCategory: {0}, accessLevel: {1}", CAT, deviceCategory.ToString(), accessLevel.ToString());
            controlledCategoryMap[(int)deviceCategory] = "1";
            ecPolicy.AddNewUserDeviceCategory(((int)deviceCategory).ToString());
            ecPolicy.SetUserDeviceCategoryProperty("priority", "1");

            if (accessLevel == AccessLevel.Read || accessLevel == AccessLevel.Full || accessLevel == AccessLevel.Write)
                ecPolicy.SetUserDeviceCategoryProperty("readAccess", "1");
            else
                ecPolicy.SetUserDeviceCategoryProperty("readAccess", "0");

            if (accessLevel == AccessLevel.Full || accessLevel == AccessLevel.Write)
                ecPolicy.SetUserDeviceCategoryProperty("writeAccess", "1");
            else
                ecPolicy.SetUserDeviceCategoryProperty("writeAccess", "0");

            Logger.Info("---SetDeviceCategoryProperty() deviceCategory: {0}, accessLevel: {1}", CAT, deviceCategory.ToString(), accessLevel.ToString());
        }

        /// <summary>
        /// Builds one character per DeviceCategory value, from 0 up to the largest value, holding
        /// the map entry or "0"; if the largest value were 4 and only 1 and 3 were mapped, the
        /// result would be "01010".
        /// </summary>
        private static void SetControlledDeviceCategories(PolicySettings ecPolicy, SortedDictionary<int, string> controlledCategoryMap)
        {
            Logger.Info("+++SetControlledDeviceCategories()", CAT);
            string result = "";
            // Largest enum value plus one, so every defined value has its own position; negative
            // values would never be reached.
            int maxValue = Enum.GetValues(typeof(DeviceCategory)).Cast<int>().Max() + 1;
            for (int value = 0; value < maxValue; value++)
            {
                if (controlledCategoryMap.ContainsKey(value))
                    result += controlledCategoryMap[value];
                else
                    result += "0";                    
            }

            // The value is written only if a ControlledDeviceCategories node already exists; this
            // method does not create it.
            if (ecPolicy.SelectNode("ControlledDeviceCategories"))            
                ecPolicy.SetNodeProperty("deviceCategory", result);       
            Logger.Info("---SetControlledDeviceCategories()", CAT);
        }

        /// <summary>
        /// Same construction as SetControlledDeviceCategories but sized by DevicePort;
        /// ConvertToPolicySettings passes the port map here.
        /// </summary>
        private static void SetControlledPorts(PolicySettings ecPolicy, SortedDictionary<int, string> controlledCategoryMap)
        {
            Logger.Info("+++SetControlledPorts()", CAT);
            string result = "";
            int maxValue = Enum.GetValues(typeof(DevicePort)).Cast<int>().Max() + 1;
            for (int value = 0; value < maxValue; value++)
            {                
                if (controlledCategoryMap.ContainsKey(value))
                    result += controlledCategoryMap[value];
                else
                    result += "0";
            }

            if (ecPolicy.SelectNode("ControlledPorts"))
                ecPolicy.SetNodeProperty("ports", result);
            Logger.Info("---SetControlledPorts()", CAT);
        }

        /// <summary>
        /// Replaces any Device entry with the same id, then appends a new one with the row's
        /// identifiers; listType is "black" or "white".
        /// </summary>
        private static void SetDeviceException(PolicySettings ecPolicy, DeviceExceptionRow device, DeviceExceptionListMode exceptionsMode, string listType)
        {
            Logger.Info("+++SetDeviceException()", CAT);
            ecPolicy.SelectNode("DeviceExceptions");
            // The loop does not stop at the first match, so every Device with this id is removed.
            bool found = ecPolicy.MoveFirstSubNode("Device");            
            while (found)            
            {
                if (ecPolicy.GetSubNodeProperty("id") == device.Guid)
                    ecPolicy.RemoveSubNode();
                            
                found = ecPolicy.MoveNextSubNode("Device");
            }
            // The container is still selected from the search, and the new Device is appended to
            // it; the Set calls after this line apply to that new sub-node.
            ecPolicy.MoveFirstSubNode("Device");
            ecPolicy.AddSubNode("DeviceExceptions", "Device");
            ecPolicy.SetSubNodeProperty("id", device.Guid);
            ecPolicy.SetSubNodeProperty("type", listType);            
            ecPolicy.SetSubNodeProperty("description", device.Description);
            ecPolicy.SetSubNodeProperty("deviceCategory", ((int)device.Category).ToString());
            ecPolicy.SetSubNodeProperty("vendorID", device.VendorID);
            ecPolicy.SetSubNodeProperty("originalDeviceID", device.ProductID);
            // The serials attribute is written empty for every exception.
            ecPolicy.SetSubNodeProperty("serials", "");
            ecPolicy.SetSubNodeProperty("hardwareId", device.HardwareID);
            Logger.Info("---SetDeviceException()", CAT);
        }

        /// <summary>
        /// Removes every User under FileUsers; an empty container leaves the loop at once.
        /// </summary>
        private static void ClearFileUsers(PolicySettings ecPolicy)
        {
            Logger.Info("+++ClearFileUsers()", CAT);
            ecPolicy.SelectNode("FileUsers");
            // After each removal the first User is looked up again, so the loop ends only when
            // none remain.
            while (ecPolicy.MoveFirstSubNode("User"))                            
                ecPolicy.RemoveSubNode();

            Logger.Info("---ClearFileUsers()", CAT);
        }

        /// <summary>
        /// Keeps one FileUsers entry per SID: the first User with the same SID is removed, then the
        /// user is appended again.
        /// </summary>
        private static void AddFileUser(PolicySettings ecPolicy, UserRow user)
        {
            Logger.Info("+++AddFileUser()", CAT);
            ecPolicy.SelectNode("FileUsers");            
            if (ecPolicy.MoveFirstSubNode("User"))
            {
                string newSid = user.SID;
                do
                {
                    string oldSid = ecPolicy.GetSubNodeProperty("sid");
                    if (oldSid == newSid)
                    {
                        ecPolicy.RemoveSubNode();
                        break;
                    }
                } while (ecPolicy.MoveNextSubNode("User"));
            }
            ecPolicy.AddSubNode("FileUsers", "User");
            SetUser(ecPolicy, user);
            Logger.Info("---AddFileUser()", CAT);
        }

        /// <summary>
        /// Writes the global file filter: the allow or deny operation, one File entry per type
        /// listing the user names, and the FileUsers list.
        /// </summary>
        private static void AddFileFilterTypes(PolicySettings epsPolicy, List<FileType> fileTypes, List<UserRow> usersList, FileFilterRestrictionType filterRestrictionType)
        {
            Logger.Info("+++AddFileFilterTypes()", CAT);

            // Clearing first means the per-type calls to AddFileUser, which each remove one match,
            // end with exactly one FileUsers entry per SID.
            ClearFileUsers(epsPolicy); // Clearing file users before adding new ones

            epsPolicy.SelectNode("FileFilter");
            // The operation is written even when fileTypes is null, in which case no File entries
            // or FileUsers are added.
            epsPolicy.SetNodeProperty("operation", filterRestrictionType == FileFilterRestrictionType.Allow ? "allowAll" : "denyAll");
            if (fileTypes != null)
            {
                foreach (ConfigurationService.Base.Policies.FileType type in fileTypes)
                {
                    // AddFileUser leaves FileUsers selected, so FileFilter must be selected again
                    // before the next File is added.
                    epsPolicy.SelectNode("FileFilter");
                    epsPolicy.AddSubNode("FileFilter", "File");
                    epsPolicy.SetSubNodeProperty("type", type.Extension);
                    // Names are joined with semicolons, so users named "Users" and "Guests" give
                    // "Users;Guests"; an empty list gives an empty string.
                    epsPolicy.SetSubNodeProperty("users", string.Join(";", usersList.Select(u => u.Name)));
                    foreach (var user in usersList)
                        AddFileUser(epsPolicy, user);
                }
            }
            Logger.Info("---AddFileFilterTypes()", CAT);
        }

        /// <summary>
        /// Creates the ContentBlockingUsers container if needed, then keeps one entry per SID by
        /// removing the first match before appending.
        /// </summary>
        private static void AddContentBlockingUser(PolicySettings ecPolicy, UserRow user)
        {
            Logger.Info("+++AddContentBlockingUser()", CAT);
            if (!ecPolicy.SelectNode("ContentBlockingUsers"))
                ecPolicy.AddSubNode(string.Empty, "ContentBlockingUsers");            

            ecPolicy.SelectNode("ContentBlockingUsers");

            bool found = ecPolicy.MoveFirstSubNode("User");
            while (found)
            {
                string sid = ecPolicy.GetSubNodeProperty("sid");
                if (sid == user.SID)
                {
                    ecPolicy.RemoveSubNode();
                    break;
                }

                found = ecPolicy.MoveNextSubNode("User");
            };
           
            ecPolicy.AddSubNode("ContentBlockingUsers", "User");
            SetUser(ecPolicy, user);
            Logger.Info("---AddContentBlockingUser()", CAT);
        }

        /// <summary>
        /// Adds one Template per content template, each listing all user names, and registers every
        /// user in ContentBlockingUsers; the container is created if missing but not cleared.
        /// </summary>
        private static void AddContentFilters(PolicySettings ecPolicy, List<ContentTemplate> contentTemplates, List<UserRow> users)
        {
            Logger.Info("+++AddContentFilters()", CAT);
            if (!ecPolicy.SelectNode("ContentBlocking"))
                ecPolicy.AddSubNode(string.Empty, "ContentBlocking");
            

            foreach (ContentTemplate template in contentTemplates)
            { 
                // AddContentBlockingUser leaves its own container selected, so ContentBlocking is
                // selected again on every pass.
                ecPolicy.SelectNode("ContentBlocking");
                // Set inside the loop, so with an empty template list the operation is never
                // written.
                ecPolicy.SetNodeProperty("operation", "allowAll");
                ecPolicy.AddSubNode("ContentBlocking", "Template");
                ecPolicy.SetSubNodeProperty("id", template.Guid);
                ecPolicy.SetSubNodeProperty("users", string.Join(";", users.Select(u => u.Name)));

                foreach (var user in users)
                    AddContentBlockingUser(ecPolicy, user);
            }

            Logger.Info("---AddContentFilters()", CAT);
        }


        /// <summary>
        /// Rebuilds the FileOptions section; Block maps to "block" and every other operation to
        /// "ignore".
        /// </summary>
        private static void AddFileOptions(PolicySettings epsPolicy, FileOptionsOperation operation, long maxFileSize, bool searchArchives, int maxArchiveNestingLevel)
        {
            Logger.Info("+++AddFileOptions()", CAT);
            if (RecreateNode(epsPolicy, "FileOptions"))
            {
                // A negative size is stored by its magnitude, so -1024 is written as "1024".
                long normalFileSize = Math.Abs(maxFileSize);                
                epsPolicy.SetNodeProperty("operation", operation == FileOptionsOperation.Block ? "block" : "ignore");
                epsPolicy.SetNodeProperty("maxFileSize", normalFileSize.ToString());                                  
                epsPolicy.SetNodeProperty("searchArchives", searchArchives ? "1" : "0");
                epsPolicy.SetNodeProperty("maxArchiveNestingLevel", maxArchiveNestingLevel.ToString());                
            }
            Logger.Info("---AddFileOptions()", CAT);
        }

        /// <summary>
        /// Appends a User with name and SID under VolumeEncryption/Users, creating Users first if
        /// missing; no existing entry is checked for.
        /// </summary>
        public static void AddVolumeEncryptionUser(PolicySettings epsPolicy, UserRow user)
        {
            Logger.Info("+++AddVolumeEncryptionUser()", CAT);
            if (!epsPolicy.SelectNode("VolumeEncryption/Users"))
                epsPolicy.AddSubNode("VolumeEncryption", "Users");

            epsPolicy.SelectNode("VolumeEncryption/Users");
            epsPolicy.AddSubNode("VolumeEncryption/Users", "User");
            epsPolicy.SetSubNodeProperty("name", user.Name);
            epsPolicy.SetSubNodeProperty("sid", user.SID);
            Logger.Info("---AddVolumeEncryptionUser()", CAT);
        }

        /// <summary>
        /// Same as AddVolumeEncryptionUser but for the TravelerUsers list.
        /// </summary>
        public static void AddTravelerUser(PolicySettings epsPolicy, UserRow user)
        {
            Logger.Info("+++AddTravelerUser()", CAT);
            if (!epsPolicy.SelectNode("VolumeEncryption/TravelerUsers"))
                epsPolicy.AddSubNode("VolumeEncryption", "TravelerUsers");

            epsPolicy.SelectNode("VolumeEncryption/TravelerUsers");
            epsPolicy.AddSubNode("VolumeEncryption/TravelerUsers", "User");
            epsPolicy.SetSubNodeProperty("name", user.Name);
            epsPolicy.SetSubNodeProperty("sid", user.SID);
            Logger.Info("+++AddTravelerUser()", CAT);
        }

        /// <summary>
        /// Rebuilds the VolumeEncryption section from scratch, so its Users list starts empty
        /// before each user is appended.
        /// </summary>
        public static void SetVolumeEncryption(PolicySettings epsPolicy, string recoveryPasswd, VolumeEncryptionOperation operation, bool volumeEncryptionPasswordEnabled, int minimumPasswordLength, VolumeEncryptionAlgorithm encAlgorithm, List<UserRow> users)
        {
            Logger.Info("+++SetVolumeEncryption()", CAT);
            if (RecreateNode(epsPolicy, "VolumeEncryption"))
            {
                epsPolicy.SetNodeProperty("enabled", "True");
                epsPolicy.SetNodeProperty("operation", operation == VolumeEncryptionOperation.AllInList ? "AllInList" : "AllNotInList");
                epsPolicy.SetNodeProperty("securityEnabled", volumeEncryptionPasswordEnabled ? "True" : "False");
                // The recovery password is stored only in EncryptStr form; a null or empty
                // password is stored as "".
                epsPolicy.SetNodeProperty("key", EncryptStr(ECSubagentKey, recoveryPasswd));
                epsPolicy.SetNodeProperty("pwdMinLen", minimumPasswordLength.ToString());
                epsPolicy.SetNodeProperty("encMethod", encAlgorithm == VolumeEncryptionAlgorithm.Aes128 ? "Aes128" : "Aes256");
                foreach (var user in users)
                    AddVolumeEncryptionUser(epsPolicy, user);
            }
            Logger.Info("---SetVolumeEncryption()", CAT);
        }

        /// <summary>
        /// Writes travelerOperation onto an existing VolumeEncryption node and appends traveler
        /// users, so it must run after SetVolumeEncryption has rebuilt that node.
        /// </summary>
        private static void SetTravelerOperation(PolicySettings epsPolicy, VolumeEncryptionOperation operation, List<UserRow> users)
        {
            Logger.Info("+++SetTravelerOperation()", CAT);
            if (epsPolicy.SelectNode("VolumeEncryption"))
            {
                epsPolicy.SetNodeProperty("travelerOperation", operation == VolumeEncryptionOperation.AllInList ? "AllInList" : "AllNotInList");
            }
            foreach (var user in users)
                AddTravelerUser(epsPolicy, user);
            Logger.Info("---SetTravelerOperation()", CAT);
        }

        /// <summary>
        /// Appends a User with BitLocker read and write flags under EncryptionSupport/Users,
        /// creating Users first if missing.
        /// </summary>
        public static void AddBitlockerUser(PolicySettings epsPolicy, UserRow user, BitLockerAccessLevel bitlockerAccessType)
        {
            Logger.Info("+++AddBitlockerUser()", CAT);
            if (!epsPolicy.SelectNode("EncryptionSupport/Users"))
                epsPolicy.AddSubNode("EncryptionSupport", "Users");

            epsPolicy.SelectNode("EncryptionSupport/Users");
            epsPolicy.AddSubNode("EncryptionSupport/Users", "User");
            SetBitLockerUser(epsPolicy, user, bitlockerAccessType);
            Logger.Info("---AddBitlockerUser()", CAT);
        }

        /// <summary>
        /// Appends a User under EncryptionSupport/FileUsers, creating that container first if
        /// missing; unlike AddFileUser, no entry with the same SID is removed first.
        /// </summary>
        private static void AddBitLockerFileFilterUser(PolicySettings epsPolicy, UserRow user)
        {
            Logger.Info("+++AddBitLockerFileFilterUser()", CAT);

            if (!epsPolicy.SelectNode("EncryptionSupport/FileUsers"))
            {
                epsPolicy.SelectNode("EncryptionSupport");
                epsPolicy.AddSubNode("EncryptionSupport", "FileUsers");
            }
            epsPolicy.SelectNode("EncryptionSupport/FileUsers");
            epsPolicy.AddSubNode("EncryptionSupport/FileUsers", "User");
            SetUser(epsPolicy, user);
            Logger.Info("---AddBitLockerFileFilterUser()", CAT);
        }

        /// <summary>
        /// Adds a FileFilter under EncryptionSupport, either inheriting the global filter or
        /// carrying its own operation and file types.
        /// </summary>
        private static void AddBitLockerFileFilter(PolicySettings epsPolicy, BitLockerFileFilterRestrictionMode mode, FileFilterRestrictionType fileFilterMode, List<FileType> restrictedTypes, List<UserRow> usersList)
        {
            Logger.Info("+++AddBitLockerFileFilter()", CAT);

            epsPolicy.SelectNode("EncryptionSupport");
            epsPolicy.AddSubNode("EncryptionSupport", "FileFilter");

            // Inheriting mode writes an empty operation with inherit "1" and no File entries, so
            // restrictedTypes and usersList are not read.
            if (mode == BitLockerFileFilterRestrictionMode.GlobalFileFilter)
            {
                epsPolicy.SetSubNodeProperty("operation", "");
                epsPolicy.SetSubNodeProperty("inherit", "1");
            }
            else
            {
                epsPolicy.SetSubNodeProperty("operation", fileFilterMode == FileFilterRestrictionType.Allow ? "allowAll" : "denyAll");
                epsPolicy.SetSubNodeProperty("inherit", "0");
                foreach (ConfigurationService.Base.Policies.FileType type in restrictedTypes)
                {                    
                    // AddBitLockerFileFilterUser leaves FileUsers selected, so the filter node is
                    // selected again before each File is added.
                    epsPolicy.SelectNode("EncryptionSupport/FileFilter");
                    epsPolicy.AddSubNode("EncryptionSupport/FileFilter", "File");
                    epsPolicy.SetSubNodeProperty("type", type.Extension);
                    epsPolicy.SetSubNodeProperty("users", string.Join(";", usersList.Select(u => u.Name)));
                    foreach (var user in usersList)
                        AddBitLockerFileFilterUser(epsPolicy, user);
                }
            }
            Logger.Info("---AddBitLockerFileFilter()", CAT);
        }

        /// <summary>
        /// Rebuilds EncryptionSupport with bitLocker "1", one access entry per user, and the
        /// BitLocker file filter.
        /// </summary>
        private static void SetBitlockerEncryptionSupport(PolicySettings ecPolicy, FileFilterRestrictionType fileFilterMode, BitLockerFileFilterRestrictionMode mode, List<FileType> restrictedTypes, List<UserRow> users, BitLockerAccessLevel bitlockerAccessType)
        {
            Logger.Info("+++SetBitlockerEncryptionSupport()", CAT);
            if (RecreateNode(ecPolicy, "EncryptionSupport"))
            {
                ecPolicy.SetNodeProperty("bitLocker", "1");
                foreach (var user in users)
                    AddBitlockerUser(ecPolicy, user, bitlockerAccessType);

                AddBitLockerFileFilter(ecPolicy, mode, fileFilterMode, restrictedTypes, users);
            }
            Logger.Info("---SetBitlockerEncryptionSupport()", CAT);
        }

        /// <summary>
        /// Rebuilds EncryptionSupport with bitLocker "0" only. When BitLocker support is also
        /// enabled, SetBitlockerEncryptionSupport runs later and rebuilds the node again, so
        /// bitLocker ends as "1".
        /// </summary>
        private static void SetVolumeEncryptionSupport(PolicySettings ecPolicy)
        {
            Logger.Info("+++SetVolumeEncryptionSupport()", CAT);
            if (RecreateNode(ecPolicy, "EncryptionSupport"))            
                ecPolicy.SetNodeProperty("bitLocker", "0");
            Logger.Info("---SetVolumeEncryptionSupport()", CAT);
        }

        /// <summary>
        /// One flag drives both log targets and all six event-type characters, set to all ones or
        /// all zeros.
        /// </summary>
        private static void SetLogger(PolicySettings epsPolicy, bool enable)
        {
            Logger.Info("+++SetLogger() enable: {0}", CAT, enable);
            if (RecreateNode(epsPolicy, "Logger"))
            {
                epsPolicy.SetNodeProperty("windowsLog", enable ? "1" : "0");
                epsPolicy.SetNodeProperty("centralDB", enable ? "1" : "0");                
                epsPolicy.SetNodeProperty("logEventTypes", enable ? "111111" : "000000");                
            }
            Logger.Info("---SetLogger()", CAT);
        }

        /// <summary>
        /// Rebuilds Alerting with all six event-type characters on or off; ConvertToPolicySettings
        /// always passes false.
        /// </summary>
        private static void SetAlerting(PolicySettings epsPolicy, bool enable)
        {
            Logger.Info("+++SetAlerting() enable: {0}", CAT, enable);
            if (RecreateNode(epsPolicy, "Alerting"))            
                epsPolicy.SetNodeProperty("alertEventTypes", enable ? "111111" : "000000");                            
            Logger.Info("---SetAlerting()", CAT);
        }


        /// <summary>
        /// Gives a default rule with no users the built-in Users group (well-known SID
        /// S-1-5-32-545), so its access settings reach every user; other rules are left as they
        /// are.
        /// </summary>
        private static void SetupUsersForDefaultRule(EndPointControlPolicyRule policyRule)
        {
            // Default rule but without any user assigned
            if (policyRule.IsDefaultRule)
            {
                // Null and empty lists are both treated as having no users.
                if (policyRule.PolicyUsers == null || policyRule.PolicyUsers.Count == 0) // adding “Users” group
                {
                    Logger.Info("SetupUsersForDefaultRule() adding All Users user", CAT);
                    LANDETRO.SEP.Core.ConfigurationService.Base.Policies.UserRow userRow = new LANDETRO.SEP.Core.ConfigurationService.Base.Policies.UserRow()
                    {
                        Name = "Users",
                        SID = "S-1-5-32-545",    // All users group                        
                        IsGroup = true,
                        UserDescription = "All Users"
                    };

                    // The rule object itself is changed, so the caller's PolicyUsers holds this
                    // entry after the call returns.
                    policyRule.PolicyUsers = new List<LANDETRO.SEP.Core.ConfigurationService.Base.Policies.UserRow>() { userRow };
                }
            }
        }

        /// <summary>
        /// Passes null for every location, so the package holds only the settings XML and a
        /// dictionaries entry built from no files.
        /// </summary>
        public static EndPointSecuritySettingsPolicy ConvertToPolicySettings(this EndPointControlPolicyRule policyRule)
        {
            return ConvertToPolicySettings(policyRule, null, null, null, null);
        }

        /// <summary>
        /// Builds the settings in a fixed order, then zips them with the optional content templates
        /// and dictionaries and returns the bytes.
        /// </summary>
        public static EndPointSecuritySettingsPolicy ConvertToPolicySettings(this EndPointControlPolicyRule policyRule, string dictionariesDefaultLocation, string dictionariesCustomLocation, string contentTemplatesXmlDefaultLocation, string contentTemplatesXmlCustomLocation)
        {
            Logger.Info("+++ConvertToPolicySettings()", CAT);

            // The settings document is tied to the rule's GUID.
            PolicySettings ecPolicy = new PolicySettings(policyRule.Guid);

            // Filled while each user is processed and later flattened into the
            // ControlledDeviceCategories and ControlledPorts strings.
            SortedDictionary<int, string> controlledCategoryMap = new SortedDictionary<int, string>();
            SortedDictionary<int, string> controlledPortMap = new SortedDictionary<int, string>();

            if (policyRule.PowerUsers != null)
            {
                foreach (UserRow user in policyRule.PowerUsers)
                    AddPowerUser(ecPolicy, user);
            }

            // Must run before PolicyUsers is read below, so a default rule with no users still
            // gets one user entry.
            SetupUsersForDefaultRule(policyRule);

            if (policyRule.PolicyUsers != null)
            {

                foreach (UserRow user in policyRule.PolicyUsers)
                {
                    Logger.Info("user.Name: {0}", CAT, (user.Name == null ? "null" : user.Name));
                    ecPolicy.AddNewUser(user.Name);
                    // Makes the new user current, so the SetUserProperty, port and category calls
                    // that follow apply to this user.
                    ecPolicy.MoveToUser(ecPolicy.GetUserIndex(user.Name));
                    ecPolicy.SetUserProperty("sid", user.SID);
                    ecPolicy.SetUserProperty("isGroup", user.IsGroup ? "1" : "0");
                    ecPolicy.SetUserProperty("description", user.UserDescription);

                    // Every user gets all eight ports with the rule's access levels; the map gains
                    // the same keys on each pass, so its contents do not depend on the user count.
                    SetPortProperty(ecPolicy, DevicePort.Bluetooth, policyRule.BluetoothPortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.FireWire, policyRule.FirewirePortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.Infrared, policyRule.InfraredPortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.Internal, policyRule.InternalPortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.PCMCIA, policyRule.PCMCIAPortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.SD, policyRule.SecureDigitalPortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.SerialParallel, policyRule.SerialAndParallelPortAccess, controlledPortMap);
                    SetPortProperty(ecPolicy, DevicePort.USB, policyRule.USBPortAccess, controlledPortMap);

                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.CDDVD, policyRule.CDDVDsAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.FloppyDisk, policyRule.FloppyDisksAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.HID, policyRule.HumanInterfaceDevicesAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.ImagingDevices, policyRule.ImagingDevicesAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.Modems, policyRule.ModemsAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.NetworkAdapters, policyRule.NetworkAdaptersAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.Others, policyRule.OtherDevicesAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.PDA, policyRule.PDADevicesAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.Printers, policyRule.PrintersAccess, controlledCategoryMap);
                    SetDeviceCategoryProperty(ecPolicy, DeviceCategory.StorageDevices, policyRule.StorageDevicesAccess, controlledCategoryMap);
                    
                }
            }

            // Runs after the user loop; with no users both maps are empty and every position is
            // written as "0".
            SetControlledPorts(ecPolicy, controlledPortMap);
            SetControlledDeviceCategories(ecPolicy, controlledCategoryMap);
            
            if (policyRule.CustomBlacklistedExceptions != null)
            {
                foreach (DeviceExceptionRow device in policyRule.CustomBlacklistedExceptions)
                    SetDeviceException(ecPolicy, device, policyRule.BlacklistedExceptionsMode, "black");
            }

            if (policyRule.CustomWhitelistedExceptions != null)
            {
                foreach (DeviceExceptionRow device in policyRule.CustomWhitelistedExceptions)
                    SetDeviceException(ecPolicy, device, policyRule.WhitelistedExceptionsMode, "white");

            }
            
            // A null user list is replaced with an empty one so the helpers can iterate it; file
            // types may still be null.
            AddFileFilterTypes(ecPolicy, policyRule.FileTypes, policyRule.PolicyUsers ?? new List<UserRow>(), policyRule.FileFilterRestrictionType);

            // Content blocking is written only when awareness is on and templates exist.
            if (policyRule.EnableContentAwareness && policyRule.ContentTemplates != null)
            {
                AddContentFilters(ecPolicy, policyRule.ContentTemplates, policyRule.PolicyUsers ?? new List<UserRow>());
            }

            AddFileOptions(ecPolicy, policyRule.FileOptionsOperation, policyRule.MaxFileSize, policyRule.SearchArchives, policyRule.MaxArchiveNestingLevel);

            // SetVolumeEncryption must come first: it rebuilds VolumeEncryption, which
            // SetTravelerOperation then extends.
            if (policyRule.IsVolumeEncryptionEnabled)
            {
                SetVolumeEncryption(ecPolicy, policyRule.VolumeEncryptionRecoveryKey, policyRule.VolumeEncryptionOperation, policyRule.VolumeEncryptionIsPasswordSecurityEnabled, policyRule.VolumeEncryptionMinimumPasswordLength, policyRule.VolumeEncryptionAlgorithm, policyRule.PolicyUsers ?? new List<UserRow>());
                SetTravelerOperation(ecPolicy, policyRule.VolumeEncryptionTravelerOperation, policyRule.PolicyUsers ?? new List<UserRow>());
                SetVolumeEncryptionSupport(ecPolicy);
            }

            // Placed after the volume encryption block so its EncryptionSupport node replaces the
            // one SetVolumeEncryptionSupport created.
            if (policyRule.EnableBitLockerEncryptionSupport)
            {
                SetBitlockerEncryptionSupport(ecPolicy, policyRule.BitLockerFileRestrictionType, policyRule.BitLockerFileRestrictionMode, policyRule.BitLockerRestrictedFileTypes, policyRule.PolicyUsers ?? new List<UserRow>(), policyRule.BitLockerAccessType);
            }            
            // Logging follows EnableAlerts, while alerting is always written as off.
            SetLogger(ecPolicy, policyRule.EnableAlerts);
            SetAlerting(ecPolicy, false);

            byte[] policyFile;

            using (var zipContentMemoryStream = new MemoryStream())
            {
                // leaveOpen is true so the memory stream survives disposing the archive; disposal
                // writes the zip's central directory, so the bytes are read only after this block
                // ends.
                using (var zipArchive = new ZipArchive(zipContentMemoryStream, ZipArchiveMode.Create, true))
                {
                    AddPolicySettingsXml(zipArchive, ecPolicy);
                    AddContentTemplatesXml(zipArchive, contentTemplatesXmlDefaultLocation, contentTemplatesXmlCustomLocation);
                    AddDictionaries(zipArchive, dictionariesDefaultLocation, dictionariesCustomLocation);
                }

                policyFile = zipContentMemoryStream.ToArray();
            }

            // The zipped bytes are the only field set on the returned policy.
            EndPointSecuritySettingsPolicy ecsPolicy = new EndPointSecuritySettingsPolicy();
            ecsPolicy.zippedconfig = policyFile;
            Logger.Info("---ConvertToPolicySettings()", CAT);
            return ecsPolicy;
        }
     
        /// <summary>
        /// Copies the stream's full contents into a new Optimal-compressed entry; the entry stream
        /// is disposed before returning, so the next entry can be created.
        /// </summary>
        private static void AddArchiveEntry(ZipArchive archive, string entryFileName, MemoryStream entryFileData)
        {
            Logger.Info("+++AddArchiveEntry(). entryFileName: {0}", CAT, entryFileName);

            // ToArray returns the whole buffer regardless of Position, so callers need not rewind
            // after writing.
            var entryData = entryFileData.ToArray();

            using (var entry = archive.CreateEntry(entryFileName, CompressionLevel.Optimal).Open())
            {
                using (var entryDataStream = new MemoryStream(entryData))
                {
                    entryDataStream.CopyTo(entry);                    
                }
            }

            Logger.Info("---AddArchiveEntry(). entryFileName: {0}", CAT, entryFileName);
        }

        /// <summary>
        /// Stores the saved settings document as the _PolicySettings.xml entry.
        /// </summary>
        private static void AddPolicySettingsXml(ZipArchive archive, PolicySettings ecPolicy)
        {
            var policyDataMemoryStream = new MemoryStream();
            ecPolicy.Save(policyDataMemoryStream);
            
            AddArchiveEntry(archive, "_PolicySettings.xml", policyDataMemoryStream);            
        }

        /// <summary>
        /// Adds _toolcfg_contentTemplates.xml from the custom path if that file exists, otherwise
        /// from the default path; with neither present, no entry is added.
        /// </summary>
        private static void AddContentTemplatesXml(ZipArchive archive, string defaultPath, string customPath)
        {            
            FileStream fileStream = null;

            if (!string.IsNullOrEmpty(customPath) && System.IO.File.Exists(customPath))
            {
                fileStream = System.IO.File.Open(customPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                Logger.Info("Content templates file found in custom location. Path: {0}", CAT, customPath);
            }
            else
            {
                Logger.Warn("Content templates not loaded from custom location. Path: {0}", CAT, (customPath == null ? "null" : customPath));
            }

            // The default path is tried only when no custom file was opened.
            if (fileStream == null && !string.IsNullOrEmpty(defaultPath) && System.IO.File.Exists(defaultPath))
            {
                fileStream = System.IO.File.Open(defaultPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                Logger.Info("Content templates file found in default location. Path: {0}", CAT, defaultPath);
            }
            else
            {
                Logger.Warn("Content templates file not loaded from default location. Path: {0}", CAT, defaultPath);
            }

            if (fileStream != null)
            {
                using (fileStream)
                {
                    var memDataStream = new MemoryStream();
                    fileStream.CopyTo(memDataStream);
                    AddArchiveEntry(archive, "_toolcfg_contentTemplates.xml", memDataStream);
                }
            }                
             
        }

        /// <summary>
        /// Packs the top-level files of the custom and default directories into a nested zip added
        /// as _dictionaries.zip; a custom file replaces a default file with the same name.
        /// </summary>
        private static void AddDictionaries(ZipArchive parentArchive, string defaultPath, string customPath)
        {
            Logger.Info("+++AddDictionaries(), defaultPath: {0}, customPath: {1}", CAT, (defaultPath == null ? "null" : defaultPath), (customPath == null ? "null" : customPath));
                        
            var defaultDictionaryFiles = new List<string>();
            var customDictionaryFiles = new List<string>();
            
            if (!string.IsNullOrEmpty(defaultPath) && System.IO.Directory.Exists(defaultPath))
            {
                // EnumerateFiles without options lists only the top directory, not subfolders.
                defaultDictionaryFiles = System.IO.Directory.EnumerateFiles(defaultPath).ToList();
            }

            if (!string.IsNullOrEmpty(customPath) && System.IO.Directory.Exists(customPath))
            {
                customDictionaryFiles = System.IO.Directory.EnumerateFiles(customPath).ToList();
            }

            // Custom files come first; a default file is added only if no custom file has its
            // name, so defaults a.dic and b.dic with custom b.dic give custom b.dic plus default
            // a.dic.
            var filesToAdd = new List<string>(customDictionaryFiles);
            foreach (var defaultFilePath in defaultDictionaryFiles)
            {
                var fileName = Path.GetFileName(defaultFilePath);
                bool found = false;
                foreach (var customFilePath in customDictionaryFiles)
                {
                    // Plain string equality, so names differing only in letter case both get
                    // added.
                    if (Path.GetFileName(customFilePath) == fileName)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                {
                    Logger.Info("AddDictionaries(). Adding default file: {0}", CAT, defaultFilePath);
                    filesToAdd.Add(defaultFilePath);
                }
            }

            using (var archiveDataMemoryStream = new MemoryStream())
            {

                // leaveOpen keeps the inner stream usable after the nested archive is disposed and
                // its central directory written.
                using (var zipArchive = new ZipArchive(archiveDataMemoryStream, ZipArchiveMode.Create, true))
                {
                    foreach (var filePath in filesToAdd)
                    {
                        Logger.Info("AddDictionaries(). filePath: {0}", CAT, filePath);
                        FileStream fileStream = null;

                        // Existence is checked again because a listed file may be gone by the time
                        // it is opened.
                        if (System.IO.File.Exists(filePath))
                        {
                            Logger.Info("AddDictionaries(). filePath: {0} found.", CAT, filePath);
                            fileStream = System.IO.File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        }
                        else
                        {
                            Logger.Warn("AddDictionaries(). filePath: {0} not found", CAT);
                        }

                        if (fileStream != null)
                        {
                            using (fileStream)
                            {
                                var memDataStream = new MemoryStream();
                                fileStream.CopyTo(memDataStream);
                                // Entries use the bare file name, so the nested zip is flat.
                                AddArchiveEntry(zipArchive, Path.GetFileName(filePath), memDataStream);
                            }
                        }
                    }                    
                }

                // The nested zip is added to the parent only when its stream holds data.
                if (archiveDataMemoryStream.Length > 0)
                {
                    AddArchiveEntry(parentArchive, "_dictionaries.zip", archiveDataMemoryStream);
                }                
            }

            Logger.Info("---AddDictionaries()", CAT);
        }

        /// <summary>
        /// Copies an agent log item field by field into an event stamped with the tenant name; a
        /// null item gives null.
        /// </summary>
        public static LANDETRO.SEP.Core.ControllerManager.Base.EndPointSecurityEvent ConvertToEndPointSecurityEvent(this AgentFramework.EndPointSecurityAgent.AgentLogsItem item, string tenantName)
        {            
            EndPointSecurityEvent result = null;
            if (item != null)
            {
                result = new EndPointSecurityEvent();
                result.ApplicationName = item.applicationName;
                // Numeric codes are cast straight to enums; C# does not check the cast, so an
                // undefined code passes through as an unnamed value.
                result.CategoryName = (DeviceCategory)item.categoryName;
                result.ComputerName = item.computerName;
                result.ConnectivityPort = (DevicePort)item.connectivityPort;
                result.Destination = (Destination)item.destination;
                result.DeviceClassDescription = item.deviceClassDescription;
                result.DeviceClassName = item.deviceClassName;
                result.DeviceDescription = item.deviceDescription;
                result.DevicePath = item.devicePath;
                result.MessageTimestamp = item.messageTimestamp;
                result.MessageType = (MessageType)item.messageType;
                result.PolicyGuid = item.policyGuid;
                result.ProcessId = item.processId;
                result.ProductId = item.productId;
                result.ProductName = item.productName;
                result.ProductSerial = item.productSerial;
                result.ProductVendorName = item.productVendorName;
                result.RequestedAccess = item.requestedAccess;
                result.UserName = item.userName;                
                result.TenantName = tenantName;
            }
            
            return result;
        }
    }
}
