/*
 * Reads the Custom_Post_Message option for each connection record on any platform. The lookup
 * lines become Result when a value is found. A missing value sets Error with the platform-not-met
 * message, and an exception is stored on its record.
 */
using System;
using System.Collections.Generic;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSCustomPostMessage")]
    public class GetHPBIOSCustomPostMessage : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSCustomPostMessage()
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
                    connRecord.ConrepName.Add("Custom_Post_Message");
                    connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));

                    // The value is looked up with the last name added but checked at index 0. The
                    // two are the same entry only when the lists start empty.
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
