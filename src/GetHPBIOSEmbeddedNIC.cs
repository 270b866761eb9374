/*
 * Reports the boot option of each embedded NIC for each connection record on platform 8. The RCU
 * data file must exist, and its text decides which NIC numbers are listed. The child elements of
 * the Embedded_NIC section in the conrep XML supply each NIC's code in order. Codes "00", "01" and
 * "02" become Disabled, Network Boot and iSCSI in ConrepName and ConrepValue, and the section XML
 * becomes Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Management.Automation;
using System.Xml;

namespace SelviDor
{
    [Cmdlet("Get", "HPBIOSEmbeddedNIC")]
    public class GetHPBIOSEmbeddedNIC : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSEmbeddedNIC()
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
                    // The get command runs for every record before the platform test, so
                    // non-platform-8 records run it too.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connRecord);
                    int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connRecord.Connection.ConnectionInfo.OriginatingPlatform);
                    if (serverPlatformNum == 8)
                    {
                        // A null here means the RCU file does not exist. The record then gets an
                        // error and no Result, and the loop moves on.
                        String rcuFileContent = GetRcuTableContent(connRecord.Connection.ConnectionInfo.RcuDataFile);
                        if (rcuFileContent == null)
                        {
                            connRecord.Status = SelviDortatus.Error;
                            connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                            continue;
                        }

                        XmlDocument xmlDoc = new XmlDocument();
                        xmlDoc.Load(HPBIOSUtil.ConvertUNCPath(connRecord.Connection.ConnectionInfo.ConrepDataFile));
                        // Selects Section elements named Embedded_NIC under the Conrep root. None
                        // found is reported as the platform not being met.
                        XmlNodeList xnList = xmlDoc.SelectNodes("/Conrep/Section[@name='Embedded_NIC']");
                        if (xnList.Count == 0)
                        {
                            connRecord.Status = SelviDortatus.Error;
                            connRecord.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                            continue;
                        }

                        foreach (XmlNode xn in xnList)
                        {
                            if (xn.HasChildNodes)
                            {
                                for (int i = 0; i < xn.ChildNodes.Count; i++)
                                {
                                    // Child position i maps to NIC number i + 1. For example, the
                                    // third child is NIC 3, looked up as "nic 3 boot options" in
                                    // the lower-cased RCU text.
                                    String nicName = string.Format("NIC{0}BootOptions", i + 1);
                                    String nic = string.Format("NIC {0} Boot Options", i + 1);
                                    // A NIC whose label is missing from the RCU text is skipped,
                                    // so the number of entries can be smaller than the number of
                                    // child elements.
                                    if (rcuFileContent.ToLower().Contains(nic.ToLower()))
                                    {
                                        connRecord.ConrepName.Add(nicName);
                                        // Codes other than 00, 01 and 02 add no value, and the
                                        // name added above is removed again.
                                        switch (xn.ChildNodes[i].InnerText.Trim())
                                        {
                                            case "00":
                                                connRecord.ConrepValue.Add("Disabled");
                                                break;
                                            case "01":
                                                connRecord.ConrepValue.Add("Network Boot");
                                                break;
                                            case "02":
                                                connRecord.ConrepValue.Add("iSCSI");
                                                break;
                                            default:
                                                connRecord.ConrepName.RemoveAt(connRecord.ConrepName.Count - 1);
                                                break;
                                        }
                                    }
                                }
                            }
                            // The section XML is added even when none of its NICs were listed.
                            finalResult.Add(xn.OuterXml);
                        }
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

        protected string GetRcuTableContent(string rcuFilePath)
        {
            // The path is converted once for the existence test and again for the reader. A
            // missing file returns null, which the caller treats as an unmet platform.
            if (File.Exists(HPBIOSUtil.ConvertUNCPath(rcuFilePath)))
            {
                // The whole file is read as one string using Encoding.Default, and the using block
                // disposes the reader after the read.
                using (StreamReader sr = new StreamReader(HPBIOSUtil.ConvertUNCPath(rcuFilePath), System.Text.Encoding.Default))
                {
                    return sr.ReadToEnd();
                }
            }
            return null;
        }
    }
}
