/*
 * Get cmdlet that reads One_Terabyte_Memory_Limit for records that pass three checks. The platform
 * number must be 8 or lower, the ROM family must pass CheckRomFamily against a list holding A16,
 * and the processor manufacturer must contain AMD. The checks run before ExecuteGetCommand, so
 * rejected records never issue the command. A passing record reads the value with GetConrepValue
 * and keeps the gathered lines as Result when the value is non-null. A platform or family failure
 * and a null value report the platform message, a wrong manufacturer reports the processor
 * message, and exceptions are stored on the record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Xml.Xsl;
using System.Xml.XPath;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// Get-HPBIOSOneTerabyteMemoryLimit cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSOneTerabyteMemoryLimit")]
    public class GetHPBIOSOneTerabyteMemoryLimit : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSOneTerabyteMemoryLimit
        /// </summary>
        public GetHPBIOSOneTerabyteMemoryLimit()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Each record is handled in its own try, so one failing record does not stop the rest.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            List<string> records;
            List <string> checkRomFamily;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    
                    // A fresh list holding only A16 is built for each record and passed to
                    // CheckRomFamily together with the record's family.
                    checkRomFamily = new List<string>();
                    checkRomFamily.Add("A16");
                    // The platform is checked first; && short-circuits, so CheckRomFamily is not
                    // called when the platform number exceeds 8.
                    if (platformNum <= 8 && CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily,checkRomFamily))
                    {
                        // ToUpper makes this match case-insensitive, so Amd or amd also pass.
                        if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("AMD"))
                        {
                            records = new List<string>();
                            HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                            oar.ConrepName.Add("One_Terabyte_Memory_Limit");
                            oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            if (oar.ConrepValue[0] != null)
                            {
                                oar.Result = records;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                            }
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
                        }
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                    }
                }
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }

    }
}
