/*
 * Reads processor option settings for each record. Which names it looks up depends on the platform
 * number, the processor manufacturer string and the ROM family. The platform number is taken from
 * the originating platform before the get command runs. Every lookup appends a name and its value
 * at matching indices, and some names are renamed after their value is read. Records whose
 * manufacturer contains neither INTEL nor AMD still get the first two or three settings, and
 * exceptions are stored on the record so the remaining records are processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Resources;

namespace SelviDor { 
    [Cmdlet(VerbsCommon.Get, "HPBIOSProcessorOption")]
    public class GetHPBIOSProcessorOption : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSProcessorOption()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            List<String> result;
            bool isDL580;
            bool isP79;
            List<String> listP79;
            List<String> listA16_A20_A26_A31;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform); 
                    result = new List<String>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    oar.ConrepName.Add("No_Execute_Memory_Protection");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    // X2Apic support is read only when the platform number is above 8. For 8 or
                    // below the name is not added at all, so every later entry sits one index
                    // lower.
                    if (platformNum > 8)
                    {
                        oar.ConrepName.Add("Processor_X2Apic_Support");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    }
                    oar.ConrepName.Add("Processor_Core_Disable_Gen8");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    // Core disable is always looked up under the Gen8 name and reported as
                    // ProcessorCoreDisable, whatever the platform number.
                    oar.ConrepName[oar.ConrepName.Count - 1] = "ProcessorCoreDisable";
                    #region P79:Intel Hyperthreading
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        
                        isDL580 = false;
                        isP79 = false;
                        
                        listP79 = new List<string>(); listP79.Add("P79");
                        isDL580 = oar.Connection.ConnectionInfo.OriginatingPlatform.ToUpper().Contains("DL580");
                        isP79 = CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, listP79);
                        // The DL580 key is used only when all three conditions hold: platform
                        // number 8, a platform string containing DL580, and a CheckRomFamily match
                        // on P79. For example, platform 9 on a DL580 falls through to
                        // Intel_Hyperthreading. Only the DL580 branch renames its entry to
                        // IntelHyperthreading; the other branch keeps Intel_Hyperthreading as the
                        // name.
                        if (platformNum == 8 && isDL580 != false && isP79 != false)
                        {
                            oar.ConrepName.Add("Hyperthreading_DL580Gen8");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "IntelHyperthreading";
                        }
                        else
                        {
                            oar.ConrepName.Add("Intel_Hyperthreading");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        }
                    }
                    #endregion
                    #region A16,A18,A19,A20,A26:A31: AMD Core Performance Boost
                    else if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("AMD"))
                    {
                        // Ten families are checked: A16, A18 to A20, and A26 to A31. The list is
                        // rebuilt for every AMD record.
                        listA16_A20_A26_A31 = new List<String>();
                        listA16_A20_A26_A31.Add("A16");
                        listA16_A20_A26_A31.Add("A18");
                        listA16_A20_A26_A31.Add("A19");
                        listA16_A20_A26_A31.Add("A20");
                        listA16_A20_A26_A31.Add("A26");
                        listA16_A20_A26_A31.Add("A27");
                        listA16_A20_A26_A31.Add("A28");
                        listA16_A20_A26_A31.Add("A29");
                        listA16_A20_A26_A31.Add("A30");
                        listA16_A20_A26_A31.Add("A31");

                        // An AMD record whose family is not in the list gets no extra setting and
                        // keeps only the earlier entries.
                        if (CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, listA16_A20_A26_A31))
                        {
                            oar.ConrepName.Add("AMD_Core_Performance_Boost");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        }
                    }
                    #endregion
                    // Result is set whichever branch ran, so records of other manufacturers or
                    // unlisted AMD families still return the values read so far.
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
