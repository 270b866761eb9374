/*
 * Get cmdlet that reads the Intel_NIC_DMA_Channels setting for each connection record, but only
 * when the record's processor manufacturer text contains INTEL. For a matching record it calls
 * ExecuteGetCommand, fetches the value from the data file with GetConrepValue, and renames the
 * stored name entry to the singular form used in output. A null value or a non-matching
 * manufacturer sets an error status with a platform or processor message. Exceptions are stored on
 * the record so other records still run.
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
    /// Get-HPBIOSIntelNICDMAChannel cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSIntelNICDMAChannel")]
    public class GetHPBIOSIntelNICDMAChannel : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSIntelNICDMAChannel
        /// </summary>
        public GetHPBIOSIntelNICDMAChannel()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }

        /// <summary>
        /// Process command
        /// </summary>
        /// <param name="HPBIOSRecords">Cmdlet environment</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> records;

             foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
             {
                 try
                 {
                     // ToUpper makes the check case-insensitive, so Intel or intel also match. An
                     // exception thrown while reading the manufacturer lands in the catch below.
                     if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                     {
                         records = new List<string>();
                         HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                         oar.ConrepName.Add("Intel_NIC_DMA_Channels");
                         // Uses the last name entry, the one just appended, as the lookup key.
                         oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                         // Indexes the name list by the value count, which points at the name just
                         // added when both lists held the same number of entries before the two
                         // Adds.
                         oar.ConrepName[oar.ConrepValue.Count - 1] = "Intel_NIC_DMA_Channel";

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
                 catch (Exception e)
                 {
                     oar.RecordException = e;
                 }
             }
        }
    }
}
