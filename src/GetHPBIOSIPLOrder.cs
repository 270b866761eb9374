/*
 * Implements a Get cmdlet that reads the IPL_Order setting for each connection record and rewrites
 * its raw two-character codes into readable boot device names. For every record, ProcessCommand
 * calls ExecuteGetCommand, then reads the setting from the connection's data file through the
 * inherited GetConrepValue. Only when the value is non-null does it store the gathered lines and
 * pass the value through ConvertCurrentBootOrder. A null value marks the record as an error, and
 * an exception is kept on the record so the loop moves on to the next one.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// Get-HPBIOSIPLOrder cmdlet
    /// </summary>
    [Cmdlet("Get","HPBIOSIPLOrder")]
    public class GetHPBIOSIPLOrder : HPBIOSGetSetCmdletBase
    {

        public GetHPBIOSIPLOrder()
        {
            // Marks the cmdlet as a get operation for the shared base class.
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Process command
        /// </summary>
        /// <param name="HPBIOSRecords">Cmdlet environment</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> records;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    records = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    oar.ConrepName.Add("IPL_Order");
                    // The lookup key is ConrepName[0], which is the name just added only when the
                    // record's name list was empty on entry. GetConrepValue fills records through
                    // ref.
                    oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[0]));
                    if (oar.ConrepValue[0] != null)
                    {
                        oar.Result = records;
                        // Conversion happens after Result is assigned, so Result keeps the
                        // gathered lines while ConrepValue[0] holds the readable form.
                        oar.ConrepValue[0] = ConvertCurrentBootOrder(oar.ConrepValue[0]);
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                    }
                }
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }


        /// <summary>
        /// Walks the string two characters at a time. It maps 00, 01, 02 and 03 to device names,
        /// maps any other pair to pxe- followed by that pair, and stops at ff. Example: 000302ff
        /// gives cdrom, usb and hd, then ff ends the loop, so the method returns "cdrom usb hd".
        /// </summary>
        private string ConvertCurrentBootOrder(string str)
        {
            string result = "";

            // A single leftover character fails this test and is dropped, and an empty input
            // returns an empty string.
            while (str.Length >= 2)
            {
                string temp = "";
                temp = str.Substring(0, 2).Trim();
                // Trimming after removal skips spaces between pairs, so "00 03" reads as the same
                // two pairs as "0003".
                str = str.Remove(0, 2).Trim();
                if (temp == "ff")
                {
                    break;
                }
                switch (temp)
                {
                    case "00":
                        temp = "cdrom";
                        break;
                    case "01":
                        temp = "floppy";
                        break;
                    case "03":
                        temp = "usb";
                        break;
                    case "02":
                        temp = "hd";
                        break;
                    default:
                        temp = string.Format("pxe-{0}", temp);
                        break;
                }

                // Each name is followed by a space, and the Trim below removes the trailing one.
                result = string.Format("{0}{1} ",result,temp);
            }
            result = result.Trim(); 
            return result;
        }
    }
}
