/*
 * Get cmdlet that reads up to two power capping settings per record, chosen by family and platform
 * number. After ExecuteGetCommand, family P66 reads Memory_Power_Capping and platform 8 or higher
 * reads Dynamic_Power_Capping_Functionality. Both may apply, and each adds a name and value pair.
 * isErr becomes true once either setting is read. If it stays false, the record gets an error
 * status and the platform message after Result is set, and exceptions are stored on the record.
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
    /// GetHPBIOSPowerCapping
    /// </summary>
    [Cmdlet("Get", "HPBIOSPowerCapping")]
    public class GetHPBIOSPowerCapping : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSPowerCapping
        /// </summary>
        public GetHPBIOSPowerCapping()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Process command
        /// </summary>
        /// <param name="HPBIOSRecords">Cmdlet environment</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            string family;
            bool isErr;
            List<string> records;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Upper-cased and trimmed so a lower-case or space-padded P66 still matches.
                    family = oar.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Trim();
                    isErr = false;
                    records = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    if (family.Equals("P66"))
                    {
                        oar.ConrepName.Add("Memory_Power_Capping");
                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                        // Set whatever value came back, so a null value here does not lead to an
                        // error status.
                        isErr = true;
                    }
                    // Example: P66 on platform 7 yields one pair, and P66 on platform 8 yields
                    // two. Another family on platform 7 yields none and takes the error branch.
                    if (platformNum >= 8)
                    {
                        oar.ConrepName.Add("Dynamic_Power_Capping_Functionality");
                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                        isErr = true;
                    }
                    
                    // Result is assigned even on the error path, holding whatever lines were
                    // gathered, possibly none.
                    oar.Result = records;

                    if (!isErr)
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
