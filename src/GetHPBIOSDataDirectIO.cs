/*
 * Reads the Data_Direct_I/O option for each connection record, but only on platform 8 with a
 * processor manufacturer containing "INTEL". A found value leads to the lookup lines becoming
 * Result. A wrong platform or a missing value sets Error with the platform-not-met message, while
 * a wrong processor uses the processor-not-met message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSDataDirectIO")]
    public class GetHPBIOSDataDirectIO : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSDataDirectIO()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord connRecord in HPBIOSRecords)
            {
                // This line runs outside the try block. An exception here is not stored on the
                // record and leaves the loop, so later records are not processed.
                int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connRecord.Connection.ConnectionInfo.OriginatingPlatform);
                // Only platform number 8 qualifies; both lower and higher numbers take the error
                // branch.
                if (serverPlatformNum == 8)
                {
                    try
                    {
                        // Unlike the exact match used elsewhere, this is a case-insensitive
                        // substring test, so any manufacturer text containing "intel" passes.
                        if (connRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                        {
                            List<string> finalResult = new List<string>();
                            HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                            connRecord.ConrepName.Add("Data_Direct_I/O");
                            connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[connRecord.ConrepName.Count - 1]));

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
                            connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
                        }
                    }
                    catch (Exception e)
                    {
                        connRecord.RecordException = e;
                    }
                }
                else
                {
                    connRecord.Status = SelviDortatus.Error;
                    connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                }
            }
        }
    }
}
