/*
 * Reads four prefetcher settings for records whose processor manufacturer contains "intel" and
 * reports an error for every other record. For a matching record the get command runs first. Each
 * setting name is then appended to ConrepName and its value is looked up under that name, so names
 * and values stay paired by index. The shared result list becomes the record's Result; exceptions
 * are kept on the record and the loop continues.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Resources;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSPrefetcher")]
    public class GetHPBIOSPrefetcher : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSPrefetcher()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<String> result;
            

            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The manufacturer string is lower-cased before the check, so "Intel" and
                    // "INTEL" both match. No get command runs for records that fail the check.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("intel"))
                    {
                        result = new List<String>();
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        
                        oar.ConrepName.Add("HW_Prefetch");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        // The lookup has already used HW_Prefetch, so renaming the last entry only
                        // changes the name reported beside that value.
                        oar.ConrepName[oar.ConrepName.Count - 1] = "HWPrefetcher";

                        oar.ConrepName.Add("Adjacent_Sector_Prefetch");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));

                        oar.ConrepName.Add("DCU_Prefetcher");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));

                        oar.ConrepName.Add("DCU_IP_Prefetcher");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));

                        oar.Result = result;
                    }
                    else
                    {
                        // A record that fails the check gets an error status and the
                        // MSG_PROCESSOR_NOT_MEET message, and no Result.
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
