/*
 * Reads QPI settings for records whose processor manufacturer contains INTEL in any case, and
 * marks all other records as errors. For a matching record it computes the platform number, builds
 * a ROM family list and runs the get command. It then chooses which bandwidth key to read by
 * whether CheckRomFamily matches that list. Names and values are appended in pairs, the shared
 * result list becomes the record's Result, and exceptions stay on the record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using System.Resources;

namespace SelviDor { 
    [Cmdlet(VerbsCommon.Get, "HPBIOSQPI")]
    public class GetHPBIOSQPI : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSQPI()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            int platformNum;
            List<String> result;
            List<String> listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07;            
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        // The platform number is computed only inside this branch, because only
                        // the snoop check below uses it.
                        platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                        result = new List<String>();
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07 = new List<String>();                        

                        
                        // Sixteen families are listed: R02, P62 to P64, P67 to P69, D22, I21, I22,
                        // I24, I26 to I29 and W07. The list is rebuilt for each record.
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("R02");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("P62");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("P63");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("P64");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("P67");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("P68");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("P69");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("D22");

                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I21");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I22");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I24");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I26");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I27");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I28");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("I29");
                        listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07.Add("W07");
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        // A listed family reads QPI_Bandwidth_Optimization and any other family
                        // reads the _Gen8 key; both are reported as QPIBandwidthOptimization. For
                        // example, family P68 takes the first key and P70 the second.
                        if (CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, listP62_P64_P67_P69_D22_I21_I22_I24_I26_I28_I29_W07))
                        {
                            oar.ConrepName.Add("QPI_Bandwidth_Optimization");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "QPIBandwidthOptimization";
                        }
                        else
                        {
                            oar.ConrepName.Add("QPI_Bandwidth_Optimization_Gen8");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "QPIBandwidthOptimization";
                        }
                        // Snoop configuration is read only above platform 8, so a platform 8
                        // record ends with one entry and a platform 9 record with two.
                        if (platformNum > 8)
                        {
                            oar.ConrepName.Add("QPI_Snoop_Configuration");
                            oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        }
                        oar.Result = result;
                    }
                    else
                    {
                        // No get command runs for a rejected record. It gets an error status and
                        // the MSG_PROCESSOR_NOT_MEET message, but no Result.
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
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
