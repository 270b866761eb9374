/*
 * Reads the video option setting for each server record, choosing the conrep name by platform
 * number and relabelling it Video_Option in both cases. Platforms 8 and lower read Video_Options,
 * while higher ones read Video_Options_Gen9 plus Embedded_Video_Connection. Exceptions are stored
 * on the record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSVideoOption")]
    public class GetHPBIOSVideoOption : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSVideoOption()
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
                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    // The two conditions together cover every integer, so exactly one branch runs.
                    // For example, 8 reads Video_Options and 9 reads the Gen9 pair.
                    if (platform_num <= 8)
                    {
                        oar.ConrepName.Add("Video_Options");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "Video_Option";
                    }
                    else if (platform_num > 8)
                    {
                        oar.ConrepName.Add("Video_Options_Gen9");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "Video_Option";
                        // Embedded_Video_Connection is not relabelled, so it appears under its
                        // conrep name.
                        oar.ConrepName.Add("Embedded_Video_Connection");                                        
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    }                  

                    oar.Result = result;
                }
                catch(Exception ex)
                {
                    oar.RecordException = ex;
                }
            }
        }
    }//end of class
}
