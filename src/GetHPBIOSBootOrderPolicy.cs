/*
 * Reads the Boot_Order_Policy option for each connection record, but only on platform numbers
 * above 8. A found value leads to the lookup lines being stored as Result. Older platforms, or a
 * missing value, get Error status with the platform-not-met message, and exceptions are kept on
 * the record.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSBootOrderPolicy")]
    public class GetHPBIOSBootOrderPolicy : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSBootOrderPolicy()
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
                    // The get command runs only after the platform check passes.
                    if (serverPlatformNum > 8)
                    {
                        HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                        List<string> finalResult = new List<string>();
                        connRecord.ConrepName.Add("Boot_Order_Policy");
                        // The name is read back from index 0, and index 0 is checked next, so both
                        // lists are expected to start empty.
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[0]));
                        if (connRecord.ConrepValue[0] != null)
                        {
                            connRecord.Result = finalResult;
                        }
                        else
                        {
                            connRecord.Status = SelviDortatus.Error;
                            connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                        }
                    }
                    else
                    {
                        // The same message is used whether the platform is too old or the option
                        // is absent.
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
