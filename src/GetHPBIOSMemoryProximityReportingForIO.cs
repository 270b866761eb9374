/*
 * Get cmdlet that reads the Memory_Proximity_Reporting_for_I/O setting for every connection
 * record, with no processor or platform check. Each record runs ExecuteGetCommand, then
 * GetConrepValue reads the value from the data file and the name entry is replaced with
 * MemoryProximityReportingForIO. A non-null value sets Result to the gathered lines, and null sets
 * an error status with the platform message. Exceptions are stored on the record.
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
    /// Get-HPBIOSMemoryProximityReportingForIO cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSMemoryProximityReportingForIO")]
    public class GetHPBIOSMemoryProximityReportingForIO : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSMemoryProximityReportingForIO
        /// </summary>
        public GetHPBIOSMemoryProximityReportingForIO()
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
                    records = new List<string>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    oar.ConrepName.Add("Memory_Proximity_Reporting_for_I/O");
                    // The lookup key is the last name entry, the one just added, so the setting
                    // name reaches GetConrepValue with its slash unchanged.
                    oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                    // Renamed only after the read; slot 0 is the new entry when the list started
                    // empty.
                    oar.ConrepName[0] = "MemoryProximityReportingForIO";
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
                catch (Exception e)
                {
                    oar.RecordException = e;
                }
            }
        }
    }
}
