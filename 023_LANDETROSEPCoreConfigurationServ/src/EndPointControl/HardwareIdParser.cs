/*
 * Splits device identification strings of the form ENUMERATOR\ID\INSTANCE into vendor, product and
 * serial parts. The public entry point takes the text before the first backslash, uppercases it,
 * and picks a bus-specific parser. Before that parser runs, RemoveEnumerator removes the
 * enumerator and its separator. Some parsers first use RemoveDeviceType with one of the type-name
 * arrays to drop a leading device type such as "Disk". Each parser writes whatever parts it finds
 * into the ref arguments and returns false when the ID does not fit its layout. The entry point
 * then turns underscores in the vendor and product into spaces and trims them.
 */
using System;

namespace LANDETRO.SEP.Core.ConfigurationService.Base.EndPointControl
{
    public class HardwareIdParser
    {
        #region Device Type String Array

        /// <summary>
        /// Type prefixes searched by the IDE and SBP2 parsers; RemoveDeviceType takes the first
        /// entry that matches, in this order.
        /// </summary>
        private string[] IDE_DEVICE_TYPES = new string[]
        {
            "Disk",
            "Sequential",
            "Printer",
            "Processor",
            "Worm",
            "CdRom",
            "Scanner",
            "Optical",
            "Changer",
            "Net",
            "Other"
        };

        /// <summary>
        /// Type prefixes for SCSI IDs; this list has every IDE entry and adds several more before
        /// "Other".
        /// </summary>
        private string[] SCSI_DEVICE_TYPES = new string[]
        {
            "Disk",
            "Sequential",
            "Printer",
            "Processor",
            "Worm",
            "CdRom",
            "Scanner",
            "Optical",
            "Changer",
            "Net",
            "ASCIT8",
            "Array",
            "Enclosure",
            "RBC",
            "CardReader",
            "Bridge",
            "Other"
        };

        /// <summary>
        /// Type prefixes for USBSTOR IDs.
        /// </summary>
        private string[] USBSTOR_DEVICE_TYPES = new string[]
        {
            "Disk",
            "SFloppy",
            "Sequential",
            "Worm",
            "CdRom",
            "Optical",
            "Changer",
            "Other"
        };

        #endregion

        #region Device Identification Parsing

        /// <summary>
        /// Only vendorId and productId are reset here; serial keeps the caller's value unless the
        /// chosen parser finds one. A null szDeviceID throws on the first IndexOf.
        /// </summary>
        public bool ParseDeviceIdentificationString(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            vendorId = "";
            productId = "";
            bool retVal = false;
            string szFirstEnumerator = "";

            // The enumerator is taken only when a backslash appears after index 0; with none, or
            // with one at the very start, no branch below matches and the result is false.
            int iBeginPosition = szDeviceID.IndexOf(@"\");

            if (iBeginPosition > 0)
            {
                // The name is uppercased here, so the comparisons below ignore the case of the
                // input.
                szFirstEnumerator = szDeviceID.Substring(0, iBeginPosition).ToUpper();
            }

            if (szFirstEnumerator == "IDE")
            {
                retVal = ParseDeviceAsIDE(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "SCSI")
            {
                retVal = ParseDeviceAsSCSI(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "USB" || szFirstEnumerator == "DOT4" || szFirstEnumerator == "HID")
            {
                // USB, DOT4 and HID IDs all share the VID_/PID_ layout parser.
                retVal = ParseDeviceAsUSB(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "USBSTOR")
            {
                retVal = ParseDeviceAsUSBSTOR(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "USBPRINT")
            {
                retVal = ParseDeviceAsUSBPRINT(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "V1394")
            {
                retVal = ParseDeviceAsV1394(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "SBP2")
            {
                retVal = ParseDeviceAsSBP2(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "SD")
            {
                retVal = ParseDeviceAsSD(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "PCMCIA")
            {
                retVal = ParseDeviceAsPCMCIA(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }
            else if (szFirstEnumerator == "PCI")
            {
                retVal = ParseDeviceAsPCI(RemoveEnumerator(szDeviceID, szFirstEnumerator), ref vendorId, ref productId, ref serial);
            }

            // Underscores inside the parsed parts become spaces, and padding is trimmed. Example:
            // a product of "DRIVE" followed by thirty underscores becomes "DRIVE".
            if (vendorId != "")
            {
                vendorId = vendorId.Replace('_', ' ');
                vendorId = vendorId.Trim();
            }

            if (productId != "")
            {
                productId = productId.Replace('_', ' ');
                productId = productId.Trim();
            }

            // Returns the chosen parser's result; an unrecognized enumerator returns false.
            return retVal;
        }

        private string RemoveEnumerator(string szDeviceID, string szEnumerator)
        {
            // Compares without case, then removes the enumerator and the one character after it.
            // Example: "USB\VID_1234&PID_5678\ABC" becomes "VID_1234&PID_5678\ABC".
            if (szDeviceID.Substring(0, szEnumerator.Length).ToLower() == szEnumerator.ToLower())
            {
                return szDeviceID.Substring(szEnumerator.Length + 1, szDeviceID.Length - szEnumerator.Length - 1);
            }

            return szDeviceID;
        }

        private bool ParseDeviceAsSCSI(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            int iPosition = -1;
            int iBeginPosition;
            // A matched type is removed along with the separator after it, so the text that
            // remains should begin with "VEN_".
            string szPossibleIdentification = RemoveDeviceType(szDeviceID, SCSI_DEVICE_TYPES, ref iPosition);

            if (iPosition != -1)
            {
                szPossibleIdentification = szPossibleIdentification.Substring(1, szPossibleIdentification.Length - 1);
            }

            string szPossibleIdentificationUpper = szPossibleIdentification.ToUpper();

            if (szPossibleIdentificationUpper.Substring(0, 4) == "VEN_")
            {
                iBeginPosition = szPossibleIdentificationUpper.IndexOf('&');

                if (iBeginPosition > 0)
                {
                    // Vendor is the text between "VEN_" and the first '&'.
                    vendorId = szPossibleIdentification.Substring(4, iBeginPosition - 4);
                }

                if (szPossibleIdentificationUpper.IndexOf("PROD_") > 0)
                {
                    int iEndPosition = szPossibleIdentificationUpper.IndexOf('&', iBeginPosition + 1);
                    // Product starts six characters past that '&', which skips "&PROD_", and runs
                    // to the next '&'.
                    productId = szPossibleIdentification.Substring(iBeginPosition + 6, iEndPosition - (iBeginPosition + 6));
                }
            }
            else
            {
                return false;
            }

            // The serial is the text after the first backslash, and it is kept only when that text
            // holds no '&'.
            iBeginPosition = szPossibleIdentificationUpper.IndexOf(@"\");

            if (iBeginPosition > 0)
            {
                string szPossibleSerial = szPossibleIdentification.Substring(iBeginPosition + 1, szPossibleIdentification.Length - iBeginPosition - 1);
                iBeginPosition = szPossibleSerial.IndexOf('&');

                if (iBeginPosition == -1)
                {
                    serial = szPossibleSerial;
                }
            }

            return true;
        }

        private bool ParseDeviceAsIDE(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            string szPossibleIdentification = szDeviceID;
            string szSerial;
            string szModel;
            int iPosition = -1;
            // Here no separator is removed after the type, so the fixed layout below is counted
            // from the end of the type name.
            szPossibleIdentification = RemoveDeviceType(szDeviceID, IDE_DEVICE_TYPES, ref iPosition);

            // The ID is accepted only when it is longer than 50 characters with a backslash at
            // index 48; otherwise this returns false and nothing is set.
            if (szPossibleIdentification.Length > 50 && szPossibleIdentification[48] == '\\')
            {
                string szFirmwareAndPNP = szPossibleIdentification.Substring(0, 48);
                szSerial = szPossibleIdentification.Substring(49, szPossibleIdentification.Length - 49);
                string szHardwareInfo = szFirmwareAndPNP.Substring(40, 8);
                // The first 40 characters form the model, and characters 40 to 47 go to
                // szHardwareInfo.
                szModel = szFirmwareAndPNP.Substring(0, 40);

                // The model is split at its first underscore. Example: "ACME_DRIVE" padded with
                // underscores gives vendor "ACME", and the product, with its padding, becomes
                // "DRIVE" after the entry point replaces underscores and trims.
                int iEndPosition = szModel.IndexOf('_');

                if (iEndPosition > 0)
                {
                    vendorId = szModel.Substring(0, iEndPosition);
                    productId = szModel.Substring(iEndPosition + 1, szModel.Length - iEndPosition - 1);
                }

                iEndPosition = szSerial.IndexOf('&');

                if (iEndPosition == -1)
                {
                    // Text after index 48 is kept as the serial only when it holds no '&'.
                    serial = szSerial;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        private bool ParseDeviceAsUSB(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            string szPossibleIdentification = szDeviceID;
            int iBeginPosition;
            string szPossibleIdentificationUpper = szPossibleIdentification.ToUpper();

            if (szPossibleIdentificationUpper.Length > 4 && szPossibleIdentificationUpper.Substring(0, 4) == "VID_")
            {
                // Vendor is the four characters after "VID_", and product is the four characters
                // after "PID_". Example: "VID_1234&PID_5678\ABC" gives 1234 and 5678.
                vendorId = szPossibleIdentification.Substring(4, 4);
                iBeginPosition = szPossibleIdentificationUpper.IndexOf("PID_");

                if (iBeginPosition > 0)
                {
                    productId = szPossibleIdentification.Substring(iBeginPosition + 4, 4);
                }
            }
            else if (szPossibleIdentificationUpper.Length > 6 && szPossibleIdentificationUpper.Substring(0, 6) == "CLASS_")
            {
                // For class-style IDs, vendorId holds the two characters after "CLASS_".
                vendorId = szPossibleIdentification.Substring(6, 2);
                iBeginPosition = szPossibleIdentificationUpper.IndexOf("SUBCLASS_");

                if (iBeginPosition > 0)
                {
                    // Starts just past "SUBCLASS_", so productId holds the two subclass
                    // digits.
                    productId = szPossibleIdentification.Substring(iBeginPosition + 9, 2);
                }
            }
            else
            {
                return false;
            }

            // With "VID_1234&PID_5678\ABC" the backslash is at 17, so the serial is "ABC"; it is
            // kept only when it holds no '&'.
            iBeginPosition = szPossibleIdentification.IndexOf(@"\");

            if (iBeginPosition > 0)
            {
                string szPossibleSerial = szDeviceID.Substring(iBeginPosition + 1, szDeviceID.Length - iBeginPosition - 1);
                iBeginPosition = szPossibleSerial.IndexOf('&');

                if (iBeginPosition == -1)
                {
                    serial = szPossibleSerial;
                }
            }

            return true;
        }

        private bool ParseDeviceAsUSBSTOR(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            int iPosition = -1;
            int iBeginPosition;
            // Example: "Disk&Ven_ABC&Prod_XYZ&Rev_1.0\SER1" loses "Disk" and then '&', leaving
            // "Ven_ABC&Prod_XYZ&Rev_1.0\SER1".
            string szPossibleIdentification = RemoveDeviceType(szDeviceID, USBSTOR_DEVICE_TYPES, ref iPosition);

            if (iPosition != -1)
            {
                szPossibleIdentification = szPossibleIdentification.Substring(1, szPossibleIdentification.Length - 1);
            }

            string szPossibleIdentificationUpper = szPossibleIdentification.ToUpper();

            if (szPossibleIdentificationUpper.Length > 4 && szPossibleIdentificationUpper.Substring(0, 4) == "VEN_")
            {
                iBeginPosition = szPossibleIdentification.IndexOf('&');

                if (iBeginPosition > 0)
                {
                    vendorId = szPossibleIdentification.Substring(4, iBeginPosition - 4);
                }

                if (szPossibleIdentificationUpper.IndexOf("PROD_") > 0)
                {
                    int iEndPosition = szPossibleIdentification.IndexOf('&', iBeginPosition + 1);
                    // In that example the first '&' is at 7, so the vendor is "ABC", and the
                    // product runs from 13 to the '&' at 16, giving "XYZ"; the serial after the
                    // backslash is "SER1".
                    productId = szPossibleIdentification.Substring(iBeginPosition + 6, iEndPosition - (iBeginPosition + 6));
                }
            }
            else
            {
                return false;
            }

            iBeginPosition = szPossibleIdentification.IndexOf(@"\");

            if (iBeginPosition > 0)
            {
                string szPossibleSerial = szPossibleIdentification.Substring(iBeginPosition + 1, szPossibleIdentification.Length - iBeginPosition - 1);
                iBeginPosition = szPossibleSerial.IndexOf('&');

                if (iBeginPosition == -1)
                {
                    serial = szPossibleSerial;
                }
            }

            return true;
        }

        private bool ParseDeviceAsUSBPRINT(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            // Splits at the first underscore: the text before it is the vendor and the rest is the
            // product, and serial is never set here.
            int iBeginPosition = szDeviceID.IndexOf('_');

            if (iBeginPosition > 0)
            {
                vendorId = szDeviceID.Substring(0, iBeginPosition);
                productId = szDeviceID.Substring(iBeginPosition + 1, szDeviceID.Length - iBeginPosition - 1);
            }
            else
            {
                return false;
            }

            return true;
        }

        private bool ParseDeviceAsV1394(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            // Text before the first backslash becomes the vendor and text after it the serial;
            // product is left empty.
            int iBeginPosition = szDeviceID.IndexOf('\\');

            if (iBeginPosition > 0)
            {
                vendorId = szDeviceID.Substring(0, iBeginPosition);
                serial = szDeviceID.Substring(iBeginPosition + 1, szDeviceID.Length - iBeginPosition - 1);
            }
            else
            {
                return false;
            }

            return true;
        }

        private bool ParseDeviceAsSBP2(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            int iPosition = -1;
            // Uses the IDE type list and removes no separator, so the ID fails here when the first
            // '&' is at index 0 or missing.
            string szPossibleIdentification = RemoveDeviceType(szDeviceID, IDE_DEVICE_TYPES, ref iPosition);

            int iBeginPosition = szPossibleIdentification.IndexOf('&');

            if (iBeginPosition > 0)
            {
                vendorId = szPossibleIdentification.Substring(0, iBeginPosition);
            }
            else
            {
                return false;
            }

            // Product is the text between the first and second '&'; with no second '&' it stays
            // empty.
            int iEndPosition = szPossibleIdentification.IndexOf('&', iBeginPosition + 1);

            if (iEndPosition > 0)
            {
                productId = szPossibleIdentification.Substring(iBeginPosition + 1, iEndPosition - iBeginPosition - 1);
            }

            // Everything after the first backslash is taken as the serial, with no '&' check.
            iBeginPosition = szPossibleIdentification.IndexOf('\\');

            if (iBeginPosition > 0)
            {
                serial = szPossibleIdentification.Substring(iBeginPosition + 1, szPossibleIdentification.Length - iBeginPosition - 1);
            }

            return true;
        }

        private bool ParseDeviceAsSD(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            string szPossibleIdentification = szDeviceID;
            string szPossibleIdentificationUpper = szPossibleIdentification.ToUpper();

            // Every accepted SD ID starts with "VID_"; the branches below depend on whether "OID_"
            // appears.
            if (szPossibleIdentificationUpper.Length > 4 && szPossibleIdentificationUpper.Substring(0, 4) == "VID_")
            {
                int iBeginPositionVendor = szPossibleIdentificationUpper.IndexOf("PID_");
                int iBeginPositionDevice = szPossibleIdentificationUpper.IndexOf("OID_");

                if (iBeginPositionDevice == -1)
                {
                    if (iBeginPositionVendor != -1)
                    {
                        // Without "OID_", the vendor ends one character before "PID_", leaving out
                        // the separator. Example: "VID_12&PID_34&REV_1\S" gives vendor "12" and
                        // product "34".
                        vendorId = szPossibleIdentification.Substring(4, iBeginPositionVendor - 5);
                        int iEndPosition = szPossibleIdentification.IndexOf('&', iBeginPositionVendor + 1);

                        if (iEndPosition != -1)
                        {
                            productId = szPossibleIdentification.Substring(iBeginPositionVendor + 4, iEndPosition - (iBeginPositionVendor + 4));
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    if (szPossibleIdentificationUpper.Length <= 4)
                    {
                        return false;
                    }

                    // With "OID_", the vendor instead ends one character before "OID_".
                    vendorId = szPossibleIdentification.Substring(4, iBeginPositionDevice - 5);

                    if (iBeginPositionVendor != -1)
                    {
                        int iEndPosition = szPossibleIdentification.IndexOf('&', iBeginPositionVendor + 1);

                        if (iEndPosition != -1)
                        {
                            productId = szPossibleIdentification.Substring(iBeginPositionVendor + 4, iEndPosition - (iBeginPositionVendor + 4));
                        }
                        else
                        {
                            // With no '&' after "PID_", the product takes the rest of the string.
                            productId = szPossibleIdentification.Substring(iBeginPositionVendor + 4, szPossibleIdentification.Length - (iBeginPositionVendor + 4));
                        }
                    }
                }

                // The serial is everything after the first backslash, with no '&' check, unlike
                // the USB parser.
                int iBeginPosition = szPossibleIdentification.IndexOf('\\');

                if (iBeginPosition > 0)
                {
                    serial = szPossibleIdentification.Substring(iBeginPosition + 1, szPossibleIdentification.Length - iBeginPosition - 1);
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        private bool ParseDeviceAsPCI(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            string szPossibleIdentification = szDeviceID;
            string szPossibleIdentificationUpper = szPossibleIdentification.ToUpper();
            int iBeginPosition;

            if (szPossibleIdentificationUpper.Length > 4 && szPossibleIdentificationUpper.Substring(0, 4) == "VEN_")
            {
                iBeginPosition = szPossibleIdentificationUpper.IndexOf('&');

                if (iBeginPosition > 0)
                {
                    // Vendor is the text between "VEN_" and the first '&'.
                    vendorId = szPossibleIdentification.Substring(4, iBeginPosition - 4);
                }

                // Product is read only when "DEV_" appears after index 0, starting six characters
                // past the first '&' and ending at the next '&'.
                if (szPossibleIdentificationUpper.IndexOf("DEV_") > 0)
                {
                    int iEndPosition = szPossibleIdentificationUpper.IndexOf('&', iBeginPosition + 1);
                    productId = szPossibleIdentification.Substring(iBeginPosition + 6, iEndPosition - (iBeginPosition + 6));
                }
            }
            else
            {
                return false;
            }

            // Same serial rule as the USB parser: the text after the first backslash, kept only
            // when it holds no '&'.
            iBeginPosition = szPossibleIdentificationUpper.IndexOf(@"\");

            if (iBeginPosition > 0)
            {
                string szPossibleSerial = szPossibleIdentification.Substring(iBeginPosition + 1, szDeviceID.Length - iBeginPosition - 1);
                iBeginPosition = szPossibleSerial.IndexOf('&');

                if (iBeginPosition == -1)
                {
                    serial = szPossibleSerial;
                }
            }

            return true;
        }

        private bool ParseDeviceAsPCMCIA(string szDeviceID, ref string vendorId, ref string productId, ref string serial)
        {
            int iEndPosition;
            // Splits on hyphens: the vendor comes before the first one and the product lies
            // between the first and second; serial is never set.
            int iBeginPosition = szDeviceID.IndexOf('-');

            if (iBeginPosition > 0)
            {
                vendorId = szDeviceID.Substring(0, iBeginPosition);
                iEndPosition = szDeviceID.IndexOf('-', iBeginPosition + 1);

                if (iEndPosition > 0)
                {
                    productId = szDeviceID.Substring(iBeginPosition + 1, iEndPosition - (iBeginPosition + 1));
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the first listed type name that prefixes the ID, ignoring case, and reports its
        /// array index through iPosition, or -1 when none matches and the ID is returned unchanged.
        /// </summary>
        private string RemoveDeviceType(string szDeviceID, string[] strArray, ref int iPosition)
        {
            string szModifiedID = szDeviceID;
            iPosition = -1;

            for (int i = 0; i < strArray.Length; i++)
            {
                // The length check keeps Substring from running past the end of IDs shorter than a
                // type name.
                if (strArray[i].Length <= szDeviceID.Length && szDeviceID.Substring(0, strArray[i].Length).ToLower() == strArray[i].ToLower())
                {
                    szModifiedID = szModifiedID.Substring(strArray[i].Length, szModifiedID.Length - strArray[i].Length);
                    iPosition = i;

                    break;
                }
            }

            return szModifiedID;
        }

        #endregion
    }
}
