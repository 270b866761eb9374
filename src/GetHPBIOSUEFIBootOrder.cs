/*
 * Reads the UEFI boot order for each server record whose platform number is 9 or higher. Each
 * matching UEFI_Boot_Order section of the conrep XML file becomes one space-separated value.
 * Unlike the other getters, it parses the file itself with XmlDocument instead of calling
 * GetConrepValue, and the raw XML of each section becomes the record's result. Lower platforms, a
 * missing section or a failed parse all mark the record as an error with the platform message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Xml;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSUEFIBootOrder")]
    public class GetHPBIOSUEFIBootOrder : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSUEFIBootOrder()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platform_num;
            string tempValue;
            List<string> conrepResult;
            XmlDocument xmlDoc;
            XmlNodeList selectNodes;
            int i;

            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    platform_num = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    if (platform_num >= 9)
                    {
                        // tempValue starts as null once per record and is not reset between
                        // sections. A second matching section therefore continues from the first
                        // section's text.
                        tempValue = null;
                        conrepResult = new List<string>(); 
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);            
                        oar.ConrepName.Add("UEFI_Boot_Order");
                        try
                        {
                            xmlDoc = new XmlDocument();
                            xmlDoc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                            selectNodes = xmlDoc.SelectNodes("/Conrep/Section[@name='UEFI_Boot_Order']");
                            if (selectNodes.Count == 0)
                            {
                                oar.ConrepValue = null;
                            }
                            else
                            {
                                foreach (XmlNode section in selectNodes)
                                {
                                    if (section.HasChildNodes)
                                    {
                                        for (i = 0; i < section.ChildNodes.Count; i++)
                                        {
                                            // Joins the child texts with single spaces. With
                                            // children Boot0001 and Boot0002, the first step gives
                                            // " Boot0001", trimmed to "Boot0001", and the second
                                            // gives "Boot0001 Boot0002".
                                            tempValue = String.Format(tempValue + " {0}", section.ChildNodes[i].InnerText.Trim());
                                            tempValue = tempValue.Trim();
                                        }
                                    }
                                    // A section without children adds the current tempValue, which
                                    // is null if no earlier section set it.
                                    oar.ConrepValue.Add(tempValue);
                                    conrepResult.Add(section.OuterXml);
                                }
                            }
                        }
                        catch
                        {
                            // Any failure loading or querying the file is handled the same way as
                            // a missing section.
                            oar.ConrepValue = null;
                        }

                        // Succeeds only when at least one value was added and the first one is
                        // non-null. A null ConrepValue short-circuits before the index is read.
                        if(oar.ConrepValue != null && oar.ConrepValue[0] !=null)
                            oar.Result = conrepResult;
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                        }
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                    }
                }
                catch(Exception ex)
                {
                    oar.RecordException = ex;
                }
                
            }
        }
    }//end of class
}
