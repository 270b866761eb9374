/*
 * Reads virtualization settings for each server record: CPU virtualization and SR-IOV always, and
 * an IOMMU setting chosen by processor maker. Conrep names containing hyphens are read first and
 * then relabelled with underscores, matching the four keys registered in NotReplaceNameList.
 * Exceptions are stored on the record and the next record is processed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSVirtualization")]
    public class GetHPBIOSVirtualization : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSVirtualization()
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
                    oar.NotReplaceNameList.Add("CPU_Virtualization", "CPU_Virtualization");
                    oar.NotReplaceNameList.Add("Intel_VT_d2", "Intel_VT_d2");
                    oar.NotReplaceNameList.Add("AMD_Vi_IOMMU", "AMD_Vi_IOMMU");
                    oar.NotReplaceNameList.Add("SR_IOV", "SR_IOV");

                    result = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    // CPU_Virtualization needs no relabel because its conrep name has no hyphen.
                    oar.ConrepName.Add("CPU_Virtualization");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName.Add("SR-IOV");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    oar.ConrepName[oar.ConrepName.Count - 1] = "SR_IOV";
                    // Maker matching is case-insensitive. A maker containing neither intel nor amd
                    // gets no IOMMU entry, and one containing both takes the Intel branch.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("intel"))
                    {
                        oar.ConrepName.Add("Intel_VT-d2");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "Intel_VT_d2";
                    }
                    else if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("amd"))
                    {
                        // AMD-Vi_IOMMU becomes AMD_Vi_IOMMU, the same hyphen-to-underscore change
                        // made for SR-IOV and Intel_VT-d2.
                        oar.ConrepName.Add("AMD-Vi_IOMMU");
                        oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                        oar.ConrepName[oar.ConrepName.Count - 1] = "AMD_Vi_IOMMU";
                    }
                    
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
