/*
 * Reads three serial console settings for each record and stores them in the record's ConrepDat
 * map under display keys. After the get command runs for a record, each GetConrepValue call looks
 * up one key in that record's ConrepDataFile. All three calls share one result list, which becomes
 * the record's Result. An exception is kept on its record and the loop moves on to the next one.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Resources;

namespace SelviDor.BIOSCmdlets
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSSerialConsole")]
    public class GetHPBIOSSerialConsole : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSSerialConsole()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<String> result;            
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    result = new List<String>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);                   
                    // The display key differs from the lookup key: for example, the value read for
                    // BIOS_Console is stored as SerialConsolePort.
                    oar.ConrepDat.Add("SerialConsolePort", GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, "BIOS_Console"));
                    oar.ConrepDat.Add("SerialConsoleEmulationMode", GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, "BIOS_Type"));
                    oar.ConrepDat.Add("SerialConsoleBaudRate", GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, "BIOS_Baud_Rate"));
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
