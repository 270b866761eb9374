/*
 * Get cmdlet that reads the Intel_Performance_Counter_Monitor setting. It is restricted to records
 * whose processor manufacturer contains INTEL and whose platform number, from
 * GetServerPlatformNum, is exactly 8. Each passing record runs ExecuteGetCommand and a
 * GetConrepValue lookup in the connection's data file, and a non-null value becomes the record's
 * result. Failing either check, or getting a null value, sets an error status with the processor
 * or platform message. Exceptions inside the try are stored on the record instead of stopping the
 * loop.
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
    /// Get -HPBIOSIntelPCM cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSIntelPCM")]
    public class GetHPBIOSIntelPCM : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSIntelPCM
        /// </summary>
        public GetHPBIOSIntelPCM()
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
                // This runs outside the try, so an exception here propagates out of ProcessCommand
                // rather than being stored on the record.
                platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                try
                {
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        // Any other platform number, lower or higher, is rejected with the
                        // platform message.
                        if (platformNum == 8)
                        {
                            records = new List<string>();
                            HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                            oar.ConrepName.Add("Intel_Performance_Counter_Monitor");
                            // The lookup key is the name just appended.
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                            // Index 0 is the value just added only when the value list started
                            // empty.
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
