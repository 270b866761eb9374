/*
 * Reads the Embedded_UEFI_Shell option for each connection record on platform numbers above 8. The
 * lookup lines become Result when a value is found. Older platforms, or a missing value, set Error
 * with the platform-not-met message, and exceptions are stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSEmbeddedUEFIShell")]
    public class GetHPBIOSEmbeddedUEFIShell : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSEmbeddedUEFIShell()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord connRecord in HPBIOSRecords)
            {
                try
                {
                    List<string> finalResult = new List<string>();
                    // Here the get command runs before the platform check, so it runs even for
                    // platforms that are then rejected.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                    int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    if (serverPlatformNum > 8)
                    {
                        connRecord.ConrepName.Add("Embedded_UEFI_Shell");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                        // Index 0 is checked after appending, so this assumes the record's lists
                        // start empty.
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
