/*
 * Get cmdlet that reads node interleaving for each record, choosing the setting name by processor
 * manufacturer after ExecuteGetCommand. Records whose manufacturer contains INTEL read
 * Node_Interleaving and keep that name. All others read AMD_RevF_Node_Interleaving and have the
 * name entry replaced with NodeInterleaving. A non-null value at index 0 sets Result, null sets an
 * error status with the platform message, and exceptions are kept on the record.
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
    /// GetHPBIOSNodeInterleaving
    /// </summary>
    [Cmdlet("Get", "HPBIOSNodeInterleaving")]
    public class GetHPBIOSNodeInterleaving : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSNodeInterleaving
        /// </summary>
        public GetHPBIOSNodeInterleaving()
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
                    // This runs before the manufacturer test, so every record issues the get
                    // command.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        
                    // Anything not containing INTEL, including an empty manufacturer string, takes
                    // the AMD name.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                    {
                        oar.ConrepName.Add("Node_Interleaving");
                        // The INTEL branch keeps Node_Interleaving as its output name because no
                        // rename follows.
                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                    }
                    else
                    {
                        oar.ConrepName.Add("AMD_RevF_Node_Interleaving");
                        oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count-1]));
                        oar.ConrepName[0] = "NodeInterleaving";
                    }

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
