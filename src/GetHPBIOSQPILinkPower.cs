/*
 * Reads QPI link power settings for records whose upper-cased, trimmed manufacturer string
 * contains INTEL, and marks other records as errors with MSG_PROCESSOR_NOT_MEET. The platform
 * number is computed before that check. For a matching record the get command runs, and each name
 * is appended with its looked-up value at the same index. Exceptions, including any raised while
 * computing the platform number, are stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Resources;

namespace SelviDor { 
    [Cmdlet(VerbsCommon.Get, "HPBIOSQPILinkPower")]
    public class GetHPBIOSQPILinkPower : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSQPILinkPower()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)

        {
             int platformNum;
            String processorManufacturer;
            List<String> result;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The platform number is computed for every record, even one that is rejected
                    // later, so a failure here is recorded as that record's exception.
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    processorManufacturer = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();                  

                    if (processorManufacturer.Contains("INTEL"))
                    {
                        result = new List<String>();
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        oar.ConrepName.Add("Intel_QPI_Link_Power_Management");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        // Link frequency is added for platform 8 and above, so platform 7 yields
                        // one entry and platform 8 yields two.
                        if (platformNum >= 8)
                        {
                            oar.ConrepName.Add("Intel_QPI_Link_Frequency");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        }
                        oar.Result = result;
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
                    }
                }
                
                
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }


            }
        } 
    }
}
