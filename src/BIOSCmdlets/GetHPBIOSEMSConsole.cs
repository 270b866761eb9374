/*
 * For each connection record, runs the shared get command, then looks up the EMS_Console option in
 * the record's conrep data file and stores the value in ConrepDat under the key EMSConsole. The
 * lines collected by that lookup become the record's Result. An exception is kept on its own
 * record, and the loop moves on to the next one.
 */
using System;
using System.Collections.Generic;

using System.Management.Automation;

namespace SelviDor.BIOSCmdlets
{
    [Cmdlet("Get", "HPBIOSEMSConsole")]
    public class GetHPBIOSEMSConsole : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSEMSConsole()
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
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                    connRecord.ConrepDat.Add("EMSConsole", GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, "EMS_Console"));
                    connRecord.Result = finalResult;
                }
                catch (Exception e)
                {
                    connRecord.RecordException = e;
                }
            }
        }
    }
}
