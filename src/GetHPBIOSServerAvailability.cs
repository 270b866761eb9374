/*
 * Reads a fixed series of availability settings for each record, then one or two more chosen by
 * platform number. After the get command runs, each name is appended and its value is looked up
 * under it, so the name and value lists stay aligned. Several names are then replaced by display
 * names. The shared result list becomes Result, and exceptions stay on the record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Resources;

namespace SelviDor { 
    [Cmdlet(VerbsCommon.Get, "HPBIOSServerAvailability")]
    public class GetHPBIOSServerAvailability : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSServerAvailability()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            List<String> result;            
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The platform number is computed before the get command and drives only the
                    // last two choices.
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    result = new List<String>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                                       
                    // ASR and the next two settings keep their lookup names; only later entries
                    // are renamed.
                    oar.ConrepName.Add("ASR");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));

                    oar.ConrepName.Add("ASR_Timeout");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));

                    oar.ConrepName.Add("Thermal_Shutdown");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));

                    oar.ConrepName.Add("System_WOL");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    // The lookup has already used System_WOL, so the rename only changes what is
                    // reported beside the value.
                    oar.ConrepName[oar.ConrepName.Count - 1] = "WakeOnLAN";

                    oar.ConrepName.Add("ACPI_Power_Button");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "PowerButton";

                    oar.ConrepName.Add("Power-On_Delay");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "PowerOnDelay";
                    // The two branches cover every platform number, so exactly one automatic
                    // power-on key is read. Platform 7 or below uses Automatic_Poweron, and 8 or
                    // above uses the _Gen8 key; both are reported as AutomaticPowerOn.
                    if (platformNum <= 7)
                    {
                        oar.ConrepName.Add("Automatic_Poweron");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "AutomaticPowerOn";                        
                    }
                    else if (platformNum >= 8)
                    {
                        oar.ConrepName.Add("Automatic_Poweron_Gen8");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "AutomaticPowerOn";                        
                    }
                    // The F1 prompt is read only below platform 9: for example, platform 8 ends
                    // with eight entries and platform 9 with seven.
                    if (platformNum < 9)
                    {
                        oar.ConrepName.Add("POST_F1_Prompt");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    }
                    oar.Result = result;
                }
                catch (Exception ex)
                {
                    oar.RecordException = ex;
                }
            }
        } 
    }
}
