/*
 * Builds and checks temporary-access keys as packed bit strings, written as text at six bits per
 * character. A request key carries a 128-bit device GUID, random bits and checksums.
 * GenerateRequestKey produces it, and GetDeviceIdentfier plus IsRequestKeyValid decode it, look
 * the device up through a configuration-service client and verify its checksums. GetTempAccessCode
 * validates a request key, then packs times, duration, a time-derived value, device classes,
 * request-key bits and a six-bit checksum into an access key, and shuffles its nibbles into the
 * returned code. All methods share three instance byte arrays through SetBit and GetBit, so
 * validation reads whatever request-key bits the latest decode left, and concurrent calls on one
 * instance would overwrite each other's bits.
 */
using System;
using System.Globalization;
using System.Linq;
using LANDETRO.Common.Utilities;
using LANDETRO.Common.WCF.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base;
using LANDETRO.SEP.Core.ConfigurationService.Base.CSObjects;
using LANDETRO.SEP.Core.ConfigurationService.Client;
using LANDETRO.SEP.Core.TempAccess.Base;

namespace LANDETRO.SEP.Core.TempAccess
{
    public class TempAccess : WCFServiceBase, Base.ITempAccess
    {
        #region Private fields
        /// <summary>
        /// Request-key bit buffer of 168 bits, of which 162 (27 characters) are used: 0–127 GUID,
        /// 128–137 checksum, 138–149 copy of bits 116–127, 150–161 random bits.
        /// </summary>
        private byte[] reqKeyArray;
        /// <summary>
        /// Access-key bit buffer of 184 bits; the first 180 (30 characters) are rendered.
        /// </summary>
        private byte[] accessKeyArray;
        /// <summary>
        /// Holds the nibble-shuffled access key that EncodeAccessKey builds and GetTempAccessCode
        /// renders.
        /// </summary>
        private byte[] cryptedAccessKey;
        private CsClient CsClient
        {
            // Each access creates a new client, so every use within one method goes through a
            // separate instance.
            get { return new CsClient(); }
        }
        #endregion

        private const string CAT = "TempAccess";

        #region Public members
        /// <summary>
        /// A 64-symbol alphabet: a six-bit value 0–63 indexes a character, and IndexOf maps a
        /// character back to its value.
        /// </summary>
        private string characters = "ABCDEFGHJKLMNOPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz0123456789$*@#";
        public TempAccess()
        {
            reqKeyArray = new byte[21];
            accessKeyArray = new byte[22 + 1];
            cryptedAccessKey = new byte[22 + 1];
        }
        /// <summary>
        /// Generates a request key to be sent to the central manager.
        /// </summary>
        /// <param name="computerGuid">The computer guid for which we need the temporary access</param>
        /// <returns></returns>
        public string GenerateRequestKey(string computerGuid)
        {
            int i, j, crc;
            for (i = 0; i < 21; i++)
                this.reqKeyArray[i] = 0;

            crc = 0;

            // Expects an even number of hex digits, 32 for a GUID without braces or dashes; each
            // pair becomes one byte in bits 0–127. An odd length throws IndexOutOfRange, a non-hex
            // digit throws FormatException, and more than 42 digits overruns the 21-byte buffer.
            for (i = 0; i < computerGuid.Length; i += 2)
            {
                int high = int.Parse(computerGuid[i].ToString(), NumberStyles.HexNumber);
                j = int.Parse(computerGuid[i + 1].ToString(), NumberStyles.HexNumber);
                // The checksum base is the sum of every hex digit value, which IsRequestKeyValid
                // recomputes from the decoded GUID.
                crc += high + j;
                high <<= 4;
                high |= j;

                // OR is enough here because the buffer was cleared above.
                this.reqKeyArray[i / 2] |= (byte)high;
            }

            Random rand = new Random();
            // get random bits

            for (i = 0; i < 12; i++)
            {
                // Next(1, 12) yields 1–11, so the bit is set for the six odd values and cleared
                // for the five even ones.
                if (rand.Next(1, 12) % 2 == 0)
                    this.SetBit(150 + i, false, KeyType.RequestKey);
                else
                    this.SetBit(150 + i, true, KeyType.RequestKey);

            }

            // Reads bits 150–161 as three four-bit nibbles, MSB first, and adds each to crc. After
            // the fourth bit z is 3, so mask restarts at 16 and the shift brings it back to 8;
            // e.g. bits 1010 0000 0001 add 10, 0 and 1.
            int mask = 8;
            int value = 0;
            int z = 0;
            for (i = 0; i < 12; i++)
            {
                if (this.GetBit(150 + i, KeyType.RequestKey))
                    value |= mask;
                if (z == 3)
                {
                    z = -1;
                    mask = 16;
                    crc += value;
                    value = 0;
                }
                mask >>= 1;
                z++;
            }
            //we need to calculate the checksum
            mask = 512;// we calculate agains 10bits checksum
            long checkSum = 0;
            // Stores crc MSB first in bits 128–137; 32 digits of at most 15 plus three nibbles of
            // at most 15 give at most 525, below 1024, so no bit is lost.
            for (i = 0; i < 10; i++)
            {
                checkSum = crc & mask;
                if (checkSum != 0)
                    this.SetBit(128 + i, true, KeyType.RequestKey);
                else
                    this.SetBit(128 + i, false, KeyType.RequestKey);

                mask >>= 1;
            }

            // Duplicates bits 116–127, the last three GUID nibbles, into 138–149;
            // IsRequestKeyValid checks this copy.
            for (i = 0; i < 12; i++)
            {
                this.SetBit(138 + i, this.GetBit(116 + i, KeyType.RequestKey), KeyType.RequestKey);
            }

            // 27 characters cover bits 0–161.
            return this.ConvertBitArrayToCString(KeyType.RequestKey);
        }

        /// <summary>
        /// Parses the request key and returns the agent id which requested the temporary access
        /// </summary>
        /// <param name="requestKey"></param>
        /// <returns></returns>
        public string GetDeviceIdentfier(string requestKey)
        {
            int bitpos;
            int mask = 32;
            int ch = 0;
            // Needs at least 27 characters, else IndexOutOfRange. A character outside the alphabet
            // gives IndexOf -1, whose six low bits all test as set.
            for (int i = 0; i < 27; i++)
            {
                ch = characters.IndexOf(requestKey[i]);
                mask = 32;
                for (int j = 0; j < 6; j++)
                {
                    if ((mask & ch) != 0)
                        this.SetBit(i * 6 + j, true, KeyType.RequestKey);
                    else
                        this.SetBit(i * 6 + j, false, KeyType.RequestKey);
                    mask >>= 1;
                }
            }
            int z = 0;
            bitpos = 8;
            byte value = 0;
            string guid = "";
            // Only bits 0–127 become the GUID, as 32 lowercase hex digits of four bits each, MSB
            // first; the rest of the buffer stays loaded for IsRequestKeyValid.
            for (int i = 0; i < 128; i++)
            {
                if (this.GetBit(i, KeyType.RequestKey))
                    value |= (byte)bitpos;
                bitpos >>= 1;
                z++;

                if (z == 4)
                {
                    z = 0;

                    guid += value.ToString("x");

                    value = 0;
                    bitpos = 8;
                }
            }

            return guid;
        }

        /// <summary>
        /// Generates the temporary access code for the given request key.
        /// </summary>
        /// <param name="requestKey">The request key for which the production has taken place</param>
        /// <param name="keyStructure">The complete structure of the key</param>
        /// <returns>Temporary Access Code for the given request key.</returns>
        public string GetTempAccessCode(string requestKey, KeyStructure keyStructure)
        {
            var accessCode = "";

            try
            {
                // Clears the request buffer before validation refills it from requestKey via
                // GetDeviceIdentfier; bits 120–141 below are copied from it.
                reqKeyArray = new byte[21];

                RequestKeyCode code = this.IsRequestKeyValid(requestKey);

                // Any result other than ValidKey returns the empty string, as does any exception
                // below.
                if (code != RequestKeyCode.ValidKey)
                {
                    return accessCode;
                }

                // The access buffer must start cleared because the packing loops below only set
                // bits.
                accessKeyArray = new byte[22 + 1];

                uint value, mask;

                // The value's en-US text must parse as a uint, else the catch returns an empty
                // code; its 32 bits go MSB first into bits 0–31, leaving 32–33 clear.
                value = uint.Parse(keyStructure.StartTime.ToString(new CultureInfo("en-US")));
                mask = 0x80000000;

                for (int i = 0; i < 32; i++)
                {
                    if ((mask & value) != 0)
                        this.SetBit(0 + i, true, KeyType.AccessKey);
                    mask >>= 1;
                }

                // EndTime fills bits 34–65, leaving 66–67 clear.
                value = uint.Parse(keyStructure.EndTime.ToString(new CultureInfo("en-US")));
                mask = 0x80000000;

                for (int i = 0; i < 32; i++)
                {
                    if ((mask & value) != 0)
                        this.SetBit(34 + i, true, KeyType.AccessKey);
                    mask >>= 1;
                }

                // The lowest 18 bits of Duration go into bits 68–85; higher bits are dropped.
                mask = 0x00020000;

                for (int i = 0; i < 18; i++)
                {
                    if ((mask & keyStructure.Duration) != 0)
                        this.SetBit(68 + i, true, KeyType.AccessKey);
                    mask >>= 1;
                }

                DateTime actualTime = DateTime.Now;

                var time = actualTime.ToOADate().ToString(new CultureInfo("en-US")).Split('.');//10786.714747276 -> retrieve 71474
                // A whole-number date has no '.' and gives 0; leading zeros in the fraction vanish
                // when parsed.
                var seconds = 0;
                if (time.Length == 2)
                    seconds = int.Parse(time[1].Substring(0, Math.Min(5, time[1].Length)));

                // E.g. 71474 % 4096 = 1842, stored MSB first in bits 86–97.
                seconds = seconds % (4096); // 12 bits

                mask = 0x00000800;
                for (int i = 0; i < 12; i++)
                {
                    if ((mask & seconds) != 0)
                        this.SetBit(86 + i, true, KeyType.AccessKey);
                    mask >>= 1;
                }
                // The lowest 22 bits of DeviceClasses go into bits 98–119.
                mask = 0x00200000;

                for (int i = 0; i < 22; i++)
                {
                    if ((keyStructure.DeviceClasses & mask) != 0)
                        this.SetBit(98 + i, true, KeyType.AccessKey);
                    mask >>= 1;
                }

                // Copies request bits 128–149, the checksum and the GUID-nibble copy, into access
                // bits 120–141.
                for (int i = 0; i < 22; i++)
                {
                    this.SetBit(120 + i, this.GetBit(128 + i, KeyType.RequestKey), KeyType.AccessKey);
                }

                //Calculate the crc
                int cr = 0;
                long crcValue = 0;
                mask = 32;
                int bitpos2 = 0;
                // Sums six-bit groups of bits 0–141, MSB first. 142 bits make 23 full groups, and
                // the four leftover bits 138–141 are cleared by the reset below without being
                // added.
                for (int j = 0; j < 142; j++)
                {
                    if (GetBit(j, KeyType.AccessKey))
                        crcValue |= mask;
                    mask >>= 1;
                    bitpos2++;

                    if (bitpos2 == 6)
                    {
                        bitpos2 = 0;
                        cr += (int)crcValue;
                        crcValue = 0;
                        mask = 32;
                    }
                }
                mask = 32;
                crcValue = 0;
                bitpos2 = 0;
                // Adds bits 148–179 as five full groups plus two leftover bits; nothing is set
                // there at this point, so these groups add 0.
                for (int j = 148; j < 180; j++)
                {
                    if (GetBit(j, KeyType.AccessKey))
                        crcValue |= mask;
                    mask >>= 1;

                    bitpos2++;
                    if (bitpos2 == 6)
                    {
                        bitpos2 = 0;
                        cr += (int)crcValue;
                        crcValue = 0;
                        mask = 32;
                    }
                }
                // The sum mod 64 fills bits 142–147, e.g. a sum of 1000 gives 40.
                cr = cr % (64);
                mask = 32;

                for (int j = 0; j < 6; j++)
                {
                    if ((cr & mask) != 0)
                        this.SetBit(142 + j, true, KeyType.AccessKey);
                    mask >>= 1;
                }

                string key = this.ConvertBitArrayToCString(KeyType.AccessKey);

                // Fills cryptedAccessKey from the access buffer; the next line reads that field
                // directly.
                this.EncodeAccessKey();

                accessCode = this.ConvertBitArrayToCString(KeyType.CryptedAccessKey);

                return accessCode;
            }
            catch (Exception ex)
            {
                Logger.Error("Unexpected error when creating temporary access key: {0}!", CAT, ex.Message);
                return accessCode;
            }
        }

        /// <summary>
        /// Parses the request key and returns the key information.
        /// </summary>
        /// <param name="requestKey">The request key.</param>
        /// <returns></returns>
        public RequestKeyInfo GetRequestCodeInfo(string requestKey)
        {
            // Spaces are stripped so a key typed in groups still decodes.
            requestKey = requestKey.Replace(" ", string.Empty);
            var requestKeyCode = IsRequestKeyValid(requestKey);
            var info = new RequestKeyInfo
            {
                RequestKeyCode = requestKeyCode,
                RequestKey = requestKey
            };

            // Only a valid key triggers a second device lookup, whose friendly name is stored in
            // DeviceIp.
            if (requestKeyCode == RequestKeyCode.ValidKey)
            {
                //get tracked device name
                var deviceGuid = GetDeviceIdentfier(requestKey);
                var devicename = CsClient.GetDevices(CsClient.TenantName()).FindDeviceByAgentId(new Guid(deviceGuid).ToString("B")).FriendlyName;
                info.DeviceIp = devicename;
            }
            return info;
        }

        /// <summary>
        /// Determines whether the specified request key is valid.
        /// </summary>
        /// <param name="requestKey">The request key.</param>
        /// <returns>
        /// The result of the request key validation.
        /// </returns>
        public RequestKeyCode IsRequestKeyValid(string requestKey)
        {
            try
            {
                // The decode also loads reqKeyArray, which the checksum checks below read.
                requestKey = requestKey.Replace(" ", string.Empty);
                //get guid
                var deviceGuid = GetDeviceIdentfier(requestKey);

                var tenantName = CsClient.TenantName();
                var csDevices = CsClient.GetDevices(tenantName);
                
                var agentId = new Guid(deviceGuid);
                // The lookup uses the braced "B" GUID format.
                var device = csDevices.FindDeviceByAgentId(agentId.ToString("B"));
                if (device == null)
                {
                    Logger.Warn("The computer which requested the temporary access having guid {0} does not exist in the computer list!", CAT, deviceGuid);
                    return RequestKeyCode.NoDevice;
                }
                // Requires a MainAgent status reporting Installed; a missing entry counts as not
                // installed.
                var serviceStatus = device.ServiceStatuses.FirstOrDefault(p => p.Service == Service.MainAgent);
                if (serviceStatus == null || (serviceStatus.SubagentStatus != AgentStatus.Installed))
                {
                    Logger.Warn("The computer {0} has installation pending. Please install the agent first and then try again.", CAT, device.FriendlyName);
                    return RequestKeyCode.AgentNotInstalled;
                }
                int crc = 0;

                // Same digit sum as GenerateRequestKey, followed by the same nibble additions, so
                // a key it produced yields the same crc.
                for (int i = 0; i < deviceGuid.Length; i++)
                {
                    crc += int.Parse(deviceGuid[i].ToString(), System.Globalization.NumberStyles.HexNumber);
                }

                //get the crc
                int mask = 8;
                byte value = 0;
                int z = 0;
                for (int i = 0; i < 12; i++)
                {

                    if (GetBit(150 + i, KeyType.RequestKey))
                        value |= (byte)mask;
                    if (z == 3)
                    {
                        z = -1;
                        mask = 16;
                        crc += value;
                        value = 0;
                    }
                    mask >>= 1;
                    z++;
                }

                mask = 512;
                long nrCRC = 0;
                for (int i = 128; i < 128 + 10; i++)
                {
                    if (GetBit(i, KeyType.RequestKey))
                        nrCRC += mask;

                    mask >>= 1;
                }

                // A direct comparison works because the sum stays below 1024 and fits the 10
                // stored bits.
                if (nrCRC != crc)
                {
                    Logger.Warn("Invalid request key checksum!", CAT);
                    return RequestKeyCode.InvalidRequesstKey;
                }
                // Also rejects the key if the copied bits 138–149 differ from 116–127.
                for (int i = 0; i < 12; i++)
                {
                    if (GetBit(138 + i, KeyType.RequestKey) != GetBit(116 + i, KeyType.RequestKey))
                    {
                        Logger.Warn("Invalid request key checksum!", CAT);
                        return RequestKeyCode.InvalidRequesstKey;
                    }
                    
                }
                return RequestKeyCode.ValidKey;
            }
            catch (Exception ex)
            {
                // Any failure, including parse errors or service calls, is reported as an invalid
                // key.
                Logger.Error("Error while determining whether the request key is valid: {0}", CAT, ex.Message);
                return RequestKeyCode.InvalidRequesstKey;
            }

        }
        #endregion

        #region Security functions
        /// <summary>
        /// Sets the bit on the specified keytype
        /// </summary>
        /// <param name="bitpos">Position to set</param>
        /// <param name="value">bitValue to be loaded</param>
        /// <param name="keytype">Type of key</param>
        private void SetBit(int bitpos, bool value, KeyType keytype)
        {
            // Bit 0 is the most significant bit of byte 0, e.g. bitpos 10 is byte 1, mask 128 >> 2
            // = 0x20; positions past the array throw IndexOutOfRange.
            int bytepos = bitpos / 8;
            int actbitpos = bitpos % 8;
            int b = 128 >> actbitpos;

            if (keytype == KeyType.RequestKey)
            {
                if (value == true)
                    this.reqKeyArray[bytepos] |= (byte)b;
                else
                    this.reqKeyArray[bytepos] &= (byte)(~b);
            }
            if (keytype == KeyType.AccessKey)
            {
                if (value == true)
                    this.accessKeyArray[bytepos] |= (byte)b;
                else
                    this.accessKeyArray[bytepos] &= (byte)(~b);
            }
            if (keytype == KeyType.CryptedAccessKey)
            {
                if (value == true)
                    this.cryptedAccessKey[bytepos] |= (byte)b;
                else
                    this.cryptedAccessKey[bytepos] &= (byte)(~b);
            }
        }

        /// <summary>
        /// this function know to retrieve bit value from desired keytype
        /// </summary>
        /// <param name="bitpos">Position of bit loaded</param>
        /// <param name="keyType">Type of key</param>
        /// <returns>bit value</returns>
        private bool GetBit(int bitpos, KeyType keyType)
        {
            // Uses the same MSB-first layout as SetBit.
            int bytepos = bitpos / 8;
            var actbitpos = bitpos % 8;
            int b = 128 >> actbitpos;
            bool value = false;

            if (keyType == KeyType.RequestKey)
            {
                value = ((b & this.reqKeyArray[bytepos]) != 0);
            }
            if (keyType == KeyType.AccessKey)
                value = ((b & this.accessKeyArray[bytepos]) != 0);
            if (keyType == KeyType.CryptedAccessKey)
                value = ((b & this.cryptedAccessKey[bytepos]) != 0);

            // An unrecognised key type reads as false.
            return value;
        }
        /// <summary>
        /// Converts BitArray to char array
        /// </summary>
        /// <param name="keyType">Type of bit array</param>
        /// <returns>converted character array</returns>
        private string ConvertBitArrayToCString(KeyType keyType)
        {
            string retVal = "";

            // Emits one character per six bits, MSB first; e.g. bits 000001 give index 1, the
            // character 'B'.
            int z = 0;
            var bitpos = 32;
            byte value = 0;
            var maxbits = 0;

            if (keyType == KeyType.AccessKey || keyType == KeyType.CryptedAccessKey)
                maxbits = 30 * 6;

            if (keyType == KeyType.RequestKey)
                maxbits = 27 * 6;

            for (int i = 0; i < maxbits; i++)
            {

                if (GetBit(i, keyType))
                    value |= (byte)bitpos;
                bitpos >>= 1;
                z++;

                if (z == 6)
                {
                    z = 0;
                    retVal += characters[value];
                    value = 0;
                    bitpos = 32;
                }
            }
            return retVal;
        }

        /// <summary>
        /// Encodes access key
        /// </summary>
        /// <returns>Crypted Access Key</returns>
        private byte[] EncodeAccessKey()
        {
            // Rebuilt on each call so no bits remain from an earlier code.
            cryptedAccessKey = new byte[22 + 1];
            // The high nibbles of all 23 access bytes go to bits 0–91, in byte order.
            for (int i = 0; i < 22 + 1; i++)
            {
                this.SetBit(i * 4, this.GetBit(i * 8, KeyType.AccessKey), KeyType.CryptedAccessKey);
                this.SetBit(i * 4 + 1, this.GetBit(i * 8 + 1, KeyType.AccessKey), KeyType.CryptedAccessKey);
                this.SetBit(i * 4 + 2, this.GetBit(i * 8 + 2, KeyType.AccessKey), KeyType.CryptedAccessKey);
                this.SetBit(i * 4 + 3, this.GetBit(i * 8 + 3, KeyType.AccessKey), KeyType.CryptedAccessKey);

            }
            // The low nibbles of the first 22 bytes follow at bits 92–179; e.g. bytes 0xAB, 0xCD
            // put nibbles A, C at the start and B, D from bit 92.
            for (int i = 0; i < 22; i++)
            {
                this.SetBit((22 + 1) * 4 + i * 4, this.GetBit(i * 8 + 4, KeyType.AccessKey), KeyType.CryptedAccessKey);
                this.SetBit((22 + 1) * 4 + 1 + i * 4, this.GetBit(i * 8 + 5, KeyType.AccessKey), KeyType.CryptedAccessKey);
                this.SetBit((22 + 1) * 4 + 2 + i * 4, this.GetBit(i * 8 + 6, KeyType.AccessKey), KeyType.CryptedAccessKey);
                this.SetBit((22 + 1) * 4 + 3 + i * 4, this.GetBit(i * 8 + 7, KeyType.AccessKey), KeyType.CryptedAccessKey);
            }

            return cryptedAccessKey;
        }
        #endregion     
    }
}
