/*
 * Reads four service-contact settings for each server record after running its get command. Each
 * value is stored beside a display label that replaces the raw conrep name once the value is read.
 * The four labels are registered in NotReplaceList before any reading, and an exception inside the
 * try is stored on the record while the loop goes on.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSServiceContact")]
    public class GetHPBIOSServiceContact : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSServiceContact()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {            
            List<string> result;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                // These Add calls sit outside the try. An exception from them is not stored on the
                // record; it leaves the method and skips all remaining records.
                oar.NotReplaceList.Add("ServiceContactName", "ServiceContactName");
                oar.NotReplaceList.Add("ServicePhoneNumber", "ServicePhoneNumber");
                oar.NotReplaceList.Add("ServicePagerNumber", "ServicePagerNumber");
                oar.NotReplaceList.Add("ServiceContactOtherInfo", "ServiceContactOtherInfo");
                try
                {
                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    oar.ConrepName.Add("IMD_ServiceName");
                    // The just-added raw name is the lookup key and is read before the next line
                    // relabels it. The same add, read and rename order repeats for each field
                    // below.
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServiceContactName";

                    oar.ConrepName.Add("IMD_ServicePhone");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServicePhoneNumber";

                    oar.ConrepName.Add("IMD_ServicePager");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServicePagerNumber";

                    oar.ConrepName.Add("IMD_ServiceMisc");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ServiceContactOtherInfo";

                    // result is the list passed by ref into each GetConrepValue call above.
                    oar.Result = result;
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }
            }
        }
    }//end of class
}
