/*
 * Reads the HyperTransport option for each connection record whose processor manufacturer contains
 * "AMD". Platform 7 uses the HyperTransport_G7 name, and only for families accepted by
 * CheckRomFamily against a fixed list. Other platforms use HyperTransport directly. A found value
 * is relabelled HyperTransport and the lookup lines become Result. A non-AMD processor gives the
 * processor-not-met message, and a missing value gives the platform-not-met message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Management.Automation;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSHyperTransport")]
    public class GetHPBIOSHyperTransport : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSHyperTransport()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord connRecord in HPBIOSRecords)
            {
                try
                {
                    // The family names passed to CheckRomFamily, which decides whether platform 7
                    // reads the G7 option at all.
                    List<string> romNameList = new List<string>();
                    romNameList.Add("A16");  
                    romNameList.Add("A18");
                    romNameList.Add("A19");
                    romNameList.Add("A20");
                    romNameList.Add("A24");
                    romNameList.Add("A31");
                    int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    // The manufacturer is upper-cased and trimmed, so the AMD test is
                    // case-insensitive and is a substring test.
                    string serverCpuManufacturer = connRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    if (serverCpuManufacturer.Contains("AMD"))
                    {
                        HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                        List<string> finalResult = new List<string>();
                        String optionString = null;
                        // Only platform 7 gets the G7 name. Every other number, including 8 and
                        // above, reads plain HyperTransport.
                        if (serverPlatformNum == 7)
                        {
                            optionString = "HyperTransport_G7";
                        }
                        else
                        {
                            optionString = "HyperTransport";
                        }

                        if (optionString.Equals("HyperTransport_G7"))
                        {
                            if (CheckRomFamily(connRecord.Connection.ConnectionInfo.OriginatingFamily, romNameList))
                            {
                                connRecord.ConrepName.Add(optionString);
                                connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[0]));
                            }
                            else
                            {
                                // A family rejected by CheckRomFamily sets Error without adding
                                // any message, and no value is read.
                                connRecord.Status = SelviDortatus.Error;
                            }
                        }
                        else
                        {
                            connRecord.ConrepName.Add(optionString);
                            connRecord.ConrepValue.Add(GetConrepValue(ref finalResult, connRecord.Connection.ConnectionInfo.ConrepDataFile, connRecord.ConrepName[0]));
                        }
                        // This skips the value check when the family test already failed.
                        // Otherwise the status is expected to still be OK from before.
                        if (connRecord.Status == SelviDortatus.OK)
                        {
                            // Index 0 is checked, which relies on the record's lists being empty
                            // before this cmdlet appended its single entry.
                            if (connRecord.ConrepValue[0] != null)
                            {
                                connRecord.Result = finalResult;

                                //rename
                                connRecord.ConrepName[0] = "HyperTransport";
                            }
                            else
                            {
                                connRecord.Status = SelviDortatus.Error;
                                connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                            }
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
        }
    }
}
