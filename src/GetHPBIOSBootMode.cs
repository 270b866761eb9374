/*
 * Reads the boot mode for each connection record on platforms numbered above 9 or higher. Family
 * P87 uses the option name Boot_Mode_P87, and every other family uses Boot_Mode. A found value is
 * relabelled Boot_Mode, and the lookup lines become Result. Older platforms, or a missing value,
 * give an Error status with the platform-not-met message. Exceptions are stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSBootMode")]
    public class GetHPBIOSBootMode : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSBootMode()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord connRecord in HPBIOSRecords)
            {
                try
                {
                    int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    // The platform is checked before the get command, so older platforms fail
                    // without running it.
                    if (serverPlatformNum > 8)
                    {
                        HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                        List<string> finalResult = new List<string>();
                        String optionName = null;
                        // The family is compared after upper-casing, so "p87" also selects the P87
                        // option name.
                        if (connRecord.Connection.ConnectionInfo.OriginatingFamily.ToUpper().Equals("P87"))
                        {
                            optionName = "Boot_Mode_P87";
                        }
                        else
                        {
                            optionName = "Boot_Mode";
                        }
                        connRecord.ConrepName.Add(optionName);
                        // Index 0 is used for the name and the value, so this relies on both lists
                        // being empty for each record.
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[0]));
                        if (connRecord.ConrepValue[0] != null)
                        {
                            connRecord.Result = finalResult;

                            //rename
                            connRecord.ConrepName[0] = "Boot_Mode";
                        }
                        else
                        {
                            connRecord.Status = SelviDortatus.Error;
                            connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                        }
                    }
                    else
                    {
                        connRecord.Status = SelviDortatus.Error;
                        connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                    }
                }
                catch (Exception e)
                {
                    connRecord.RecordException = e;
                }
            }
        }
    }
}
