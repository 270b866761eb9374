/*
 * Get cmdlet that reads the BIOS_Interface_Mode setting for records whose platform number is below
 * 9 and maps its raw text to one of three output labels. ExecuteGetCommand runs for every record,
 * then GetConrepValue reads the value and the name entry is replaced with InterfaceMode. A
 * non-null value becomes Auto, Command-Line or Full-Screen and puts the gathered lines into
 * Result. Platforms 9 and up, or a null value, set an error status with the platform message, and
 * exceptions are stored on the record.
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
    /// Get-HPBIOSInterfaceMode cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSInterfaceMode")]
    public class GetHPBIOSInterfaceMode : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSInterfaceMode
        /// </summary>
        public GetHPBIOSInterfaceMode()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;

        }

        /// <summary>
        /// Process command
        /// </summary>
        /// <param name="HPBIOSRecords">Cmdlet environment</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> records;
            int platformNum;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    records = new List<string>();
                    // This runs before the platform check, so it executes even for records that
                    // are later rejected.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    #region Chech platform
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    #endregion

                    // Example: platform number 8 continues, while 9 or higher falls to the error
                    // branch.
                    if (platformNum < 9)
                    {
                        oar.ConrepName.Add("BIOS_Interface_Mode");
                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[0] = "InterfaceMode";

                        #region Change value
                        if (oar.ConrepValue[0] != null)
                        {
                            // The comparisons are case-insensitive through ToLower: auto mode
                            // becomes Auto, and cli mode becomes Command-Line.
                            if (oar.ConrepValue[0].ToLower().Equals("auto mode"))
                            {
                                oar.ConrepValue[0] = "Auto";
                            }
                            else if (oar.ConrepValue[0].ToLower().Equals("cli mode"))
                            {
                                oar.ConrepValue[0] = "Command-Line";
                            }
                            else
                            {
                                // Any other non-null text, including an empty string, maps to
                                // Full-Screen.
                                oar.ConrepValue[0] = "Full-Screen";
                            }
                        }
                        #endregion

                        // The mapping above never turns a value null, so this test has the same
                        // outcome as the earlier one.
                        if (oar.ConrepValue[0] != null)
                        {
                            oar.Result = records;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                        }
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
    }
}
