/*
 * Reads the redundant power supply mode for each record and decides whether the platform supports
 * it. Records whose second platform word starts with SL or BL are rejected before any get command
 * runs. Other records have the setting looked up, and a null value rejects them too. On platform 9
 * a record is accepted only if a REST adapter select on the mapped REST name succeeds; other
 * platforms accept any non-null value. Each rejection sets an error status and the
 * MSG_PLATFORM_NOT_MEET message, and exceptions stay on the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Resources;
using SelviDor.Data;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSRedundantPowerSupplyMode")]
    public class GetHPBIOSRedundantPowerSupplyMode : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSRedundantPowerSupplyMode()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            String[] platformName;
            String newPlatformName;
            List<String> result;
            int platformNum;
            IDataAdapter restAPIAdapter;
            String oemRESTName;
            AData restAPIAdapterData;            
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    platformName = oar.Connection.ConnectionInfo.OriginatingPlatform.Split(new String[] { " " }, StringSplitOptions.RemoveEmptyEntries);
                    // Splitting on spaces drops empty entries, so for "Server  SLx Y" index 1 is
                    // SLx, upper-cased to SLX. A platform string with fewer than two words throws
                    // here, and the exception is recorded on the record.
                    newPlatformName = platformName[1].ToUpper().Trim();                    
                    if (!(newPlatformName.StartsWith("SL") || newPlatformName.StartsWith("BL")))
                    {
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        result = new List<String>();                        
                        oar.ConrepName.Add("Redundant_Power_Supply_Mode");
                        // Index 0 holds the name just added only when ConrepName was empty on
                        // entry.
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[0]));                        
                        if (oar.ConrepValue[0] != null)
                        {
                            platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                            if (platformNum == 9)
                            {
                                restAPIAdapter = new RestAPIAdapter();
                                restAPIAdapterData = null;
                                // If the Gen9 data map has no REST name for this key, no select is
                                // made and the data stays null, which leads to the error branch.
                                if (HPBIOSGEN9Data.GetInstance().DicConrepName2RESTName.TryGetValue(oar.ConrepName[0],out oemRESTName))
                                {
                                    restAPIAdapterData = restAPIAdapter.Select(oar, oemRESTName);
                                }
                                // Result is set only when select returned data with status
                                // SUCCESS; null data or any other status is treated as
                                // unsupported.
                                if (restAPIAdapterData != null && restAPIAdapterData.Status == ADataReCode.SUCCESS)
                                {                                    
                                    oar.Result = result;
                                }
                                else
                                { 
                                    oar.Status = SelviDortatus.Error;
                                    oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                                }
                            }
                            else
                            {
                                // Platforms other than 9 accept the record on the non-null conrep
                                // value alone.
                                oar.Result = result;
                            }
                        }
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
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }


            }
        } 
    }
}
