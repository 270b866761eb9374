/*
 * Reads the memory protection option for each connection record. It tries the option name
 * Advanced_Memory_Protection_Gen8 first and falls back to Memory_Protection. Whichever name is
 * read, the entry is renamed AdvancedMemoryProtection, so the output carries one label. If neither
 * name yields a value, the record is marked Error with the platform-not-met message. Exceptions
 * are stored on the record, and the loop continues.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSAdvancedMemoryProtection")]
    public class GetHPBIOSAdvancedMemoryProtection : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSAdvancedMemoryProtection()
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
                    List<string> finalResult = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                    connRecord.ConrepName.Add("Advanced_Memory_Protection_Gen8");
                    // The name just added is read back as the lookup key, and the next line
                    // overwrites it with the display label.
                    connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                    connRecord.ConrepName[connRecord.ConrepName.Count - 1] = "AdvancedMemoryProtection";
                    // Index 0 is checked, so this relies on both lists being empty when the record
                    // arrives. A null means the first name gave no value, so both lists are
                    // cleared and the second name is tried in the same way.
                    if (connRecord.ConrepValue[0] == null)
                    {
                        connRecord.ConrepName.Clear();
                        connRecord.ConrepValue.Clear();
                        connRecord.ConrepName.Add("Memory_Protection");
                        connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));
                        connRecord.ConrepName[connRecord.ConrepName.Count - 1] = "AdvancedMemoryProtection";
                    }

                    // finalResult becomes the Result only when one of the two names produced a
                    // value.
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
                catch (Exception e)
                {
                    connRecord.RecordException = e;
                }
            }
        }
    }
}
