/*
 * Get cmdlet that reads the HP_Power_Profile setting for every connection record, with no
 * processor or platform check. Each record runs ExecuteGetCommand and looks the value up in the
 * connection's data file through GetConrepValue, keeping the name unchanged. A non-null value
 * makes the gathered lines the record's Result, and null sets an error status with the platform
 * message. Exceptions are stored on the record so later records still run.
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
    /// Get-HPBIOSPowerProfile cmdlet
    /// </summary>
    [Cmdlet("Get", "HPBIOSPowerProfile")]
    public class GetHPBIOSPowerProfile : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Constructor of GetHPBIOSPowerProfile
        /// </summary>
        public GetHPBIOSPowerProfile()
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
                    oar.ConrepName.Add("HP_Power_Profile");
                    // The key and the checked value both use index 0, which are the entries just
                    // added when both lists start empty.
                    oar.ConrepValue.Add(this.GetConrepValue(ref records, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[0]));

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
                    // The exception is kept on this record and the loop continues with the next
                    // one.
                    oar.RecordException = e;
                }
            }
        }
    }
}
