/*
 * Get cmdlet that reads the turbo boost setting for records whose processor manufacturer contains
 * INTEL, choosing between two setting names by platform number. After ExecuteGetCommand, platforms
 * numbered 7 or lower use Intel_Turbo_Boost_Optimization and all higher ones use the _Gen8 name.
 * The value is read with GetConrepValue, and the name entry is then replaced with IntelTurboBoost
 * for output. A null value or a non-matching manufacturer sets an error status with a message, and
 * exceptions are kept on the record.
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
    /// Get-HPBIOSIntelTurboBoost cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSIntelTurboBoost")]
    public class GetHPBIOSIntelTurboBoost : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSIntelTurboBoost
        /// </summary>
        public GetHPBIOSIntelTurboBoost()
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
            List<string> records;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        // Computed only on the INTEL path and inside the try, so a failure here is
                        // stored on the record.
                        platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                        records = new List<string>();

                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                        
                        // Example: platform number 7 reads the first name, while 8 or 9 read the
                        // _Gen8 name.
                        if (platformNum <= 7)
                        {
                            oar.ConrepName.Add("Intel_Turbo_Boost_Optimization");
                        }
                        else
                        {
                            oar.ConrepName.Add("Intel_Turbo_Boost_Optimization_Gen8");
                        }

                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        // Overwrites slot 0, which is the name just added only when the list was
                        // empty. The lookup has already used the original name, so renaming
                        // afterward does not change the value read.
                        oar.ConrepName[0] = "IntelTurboBoost";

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
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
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
