/*
 * Reads the system locality table section from the conrep XML data file of each connected record
 * and stores it under one common name. The section name depends on the platform number. A record
 * whose processor manufacturer text lacks INTEL is marked as an error with a resource message
 * instead. An exception is stored on its record rather than thrown, so later records are still
 * processed.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Management;

namespace SelviDor
{
    /// <summary>
    /// cmdlet Get-HPBIOSACPI_SLIT.
    /// function: Get-HPBIOSACPI_SLIT.
    /// </summary>
    [Cmdlet(VerbsCommon.Get, "HPBIOSACPI_SLIT")]
    public class GetHPBIOSACPI_SLIT : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Sets the GET kind in the constructor, so CmdletType already holds it before any
        /// processing runs.
        /// </summary>
        public GetHPBIOSACPI_SLIT()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// override function ProcessCommand.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOS records.</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // The cast to HPBIOSSSHConnectionRecord happens in the foreach, outside the try. A
            // record of another type throws there and is not stored on any record.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    List<string> sectionResult = new List<string>();

                    // Runs before any section lookup; the code below reads
                    // oar.Connection.ConnectionInfo only after this call returns.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    int platformVal = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Because of ToUpper, intel in any letter case matches. A null manufacturer
                    // string throws, and the catch stores that exception on the record.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        // Platform numbers up to 7 pick the G7 section name and anything higher
                        // picks Gen8. For example, 7 picks G7 and 8 picks Gen8.
                        if (platformVal <= 7)
                        {
                            oar.ConrepName.Add("System_Locality_Information_Table_G7");
                            oar.ConrepValue.Add(this.GetConrepValue(ref sectionResult,
                                                                            oar.Connection.ConnectionInfo.ConrepDataFile,
                                                                             oar.ConrepName[oar.ConrepName.Count - 1]));
                            // The lookup used the raw section name; the last slot is then renamed,
                            // so ConrepName and ConrepValue stay paired by index under a
                            // platform-neutral name.
                            oar.ConrepName[oar.ConrepName.Count - 1] = "SystemLocalityInformationTable";
                        }
                        else
                        {
                            oar.ConrepName.Add("System_Locality_Information_Table_Gen8");
                            oar.ConrepValue.Add(this.GetConrepValue(ref sectionResult,
                                                                            oar.Connection.ConnectionInfo.ConrepDataFile,
                                                                             oar.ConrepName[oar.ConrepName.Count - 1]));
                            oar.ConrepName[oar.ConrepName.Count - 1] = "SystemLocalityInformationTable";
                        }

                        // Holds the outer XML of the matched section, or stays empty when
                        // GetConrepValue found nothing and added a null value.
                        oar.Result = sectionResult;
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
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
