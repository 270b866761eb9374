/*
 * Get cmdlet that reads the memory channel mode setting, only for records whose processor
 * manufacturer contains INTEL and whose platform number is exactly 8. Passing records run
 * ExecuteGetCommand, read Intel_Memory_Channel_Mode_Gen8 from the data file with GetConrepValue,
 * and rename the name entry to MemoryChannelMode for output. A failed manufacturer check sets the
 * processor message, and a failed platform check or a null value sets the platform message.
 * Exceptions inside the try are stored on the record.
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
    /// Get-HPBIOSMemoryChannel cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSMemoryChannel")]
    public class GetHPBIOSMemoryChannel : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSMemoryChannel
        /// </summary>
        public GetHPBIOSMemoryChannel()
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
                // This is evaluated outside the try, so an exception from GetServerPlatformNum
                // leaves ProcessCommand rather than being stored on the record.
                platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                try
                {
                    // Trim plus ToUpper means surrounding spaces and letter case do not affect the
                    // match.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim().Contains("INTEL"))
                    {
                        if (platformNum == 8)
                        {
                            records = new List<string>();
                            HPBIOSNet.GetInstance().ExecuteGetCommand(oar);


                            oar.ConrepName.Add("Intel_Memory_Channel_Mode_Gen8");
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                            // The rename happens after the lookup, which already used the full
                            // setting name as its key.
                            oar.ConrepName[0] = "MemoryChannelMode";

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
