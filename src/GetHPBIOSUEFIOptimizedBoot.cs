/*
 * Reads the UEFI_Optimized_Boot setting, under its raw conrep name, for each server record with a
 * platform number above 8. A null value, or a platform of 8 or lower, marks the record as an error
 * with the platform message, and exceptions are stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSUEFIOptimizedBoot")]
    public class GetHPBIOSUEFIOptimizedBoot : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSUEFIOptimizedBoot()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platform_num;
            List<string> result;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try{
                    platform_num = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    if (platform_num > 8)
                    {
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        result = new List<string>();
                        oar.ConrepName.Add("UEFI_Optimized_Boot");
                        // Index 0 is used as the lookup key, which assumes the name added above is
                        // the first entry in ConrepName. The check below likewise reads the first
                        // value.
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[0]));
                        // A null value is reported with the same platform message as an
                        // unsupported platform.
                        if (oar.ConrepValue[0] != null)
                            oar.Result = result;
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                        }
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                    }
                }
                catch(Exception ex)
                {
                    oar.RecordException = ex;
                }

            }
        }
    }//end of class
}
