/*
 * Reads the RBSU_Language setting for each server record, relabels it Language and turns its
 * numeric code into a language name. The shared result list becomes the record's output, unless
 * the first value is null, which marks the record as an error with the platform message.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSUtilityLanguage")]
    public class GetHPBIOSUtilityLanguage : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSUtilityLanguage()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> result;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    oar.ConrepName.Add("RBSU_Language");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "Language";

                    // Code 01 maps to English, 06 to Japanese and 07 to Simplified Chinese. Any
                    // other code, including a null value, falls to default and is kept as read.
                    switch (oar.ConrepValue[oar.ConrepValue.Count - 1])
                    {
                        case "01":
                            oar.ConrepValue[oar.ConrepValue.Count - 1] = "English";
                            break;
                        case "06":
                            oar.ConrepValue[oar.ConrepValue.Count - 1] = "Japanese";
                            break;
                        case "07":
                            oar.ConrepValue[oar.ConrepValue.Count - 1] = "Simplified Chinese";
                            break;
                        default:
                            break;
                    }

                    // Checks the first value, which is the language value only if ConrepValue was
                    // empty before this record was processed.
                    if (oar.ConrepValue[0] != null)
                        oar.Result = result;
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
