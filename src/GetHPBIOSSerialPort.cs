/*
 * Reads serial port settings for each record and reports them as combined display values rather
 * than raw keys. After the get command runs, it looks up the embedded and virtual port settings
 * and their IRQ values, and folds each pair into one string. It then clears the name and value
 * lists and refills them with the two combined entries. The connector setting is appended
 * afterwards, but only for platforms below 9 in family P74 or P75. Exceptions are stored on the
 * record.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Resources;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get, "HPBIOSSerialPort")]
    public class GetHPBIOSSerialPort : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSSerialPort()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_GET;
        }
        
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<String> result;
            int platformNum;
            List<String> listP74_P75;
            String serialComa;
            String virtualSerialPort;
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    result = new List<String>();
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    // The platform number is read after the get command and is used only for the
                    // connector check.
                    platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    listP74_P75 = new List<String>();
                    listP74_P75.Add("P74");
                    listP74_P75.Add("P75");

                    serialComa = "";
                    oar.ConrepName.Add("System_COMA");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    serialComa = oar.ConrepValue[oar.ConrepValue.Count - 1];
                    oar.ConrepName.Add("System_COMA_IRQ");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    // A port value of "disabled", in any case, becomes Disabled without its IRQ.
                    // Any other value gets the IRQ appended: for example, port value "X" with IRQ
                    // "4" becomes "X; 4".
                    if (serialComa.ToLower().Equals("disabled"))
                    {
                        serialComa = "Disabled";
                    }
                    else
                    {
                        serialComa += String.Format("; {0}", oar.ConrepValue[oar.ConrepValue.Count - 1]);
                    }


                    virtualSerialPort = "";
                    oar.ConrepName.Add("System_Virtual_Serial_Port");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    virtualSerialPort = oar.ConrepValue[oar.ConrepValue.Count - 1];
                    oar.ConrepName.Add("System_Virtual_Serial_Port_IRQ");
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[oar.ConrepName.Count - 1]));
                    if (virtualSerialPort.ToLower().Equals("disabled"))
                    {
                        virtualSerialPort = "Disabled";
                    }
                    else
                    {
                        // The virtual port is folded with its IRQ by the same rule as the embedded
                        // port.
                        virtualSerialPort += String.Format("; {0}", oar.ConrepValue[oar.ConrepValue.Count - 1]);
                    }
                    
                    // Clearing discards the four raw names and values, leaving only the combined
                    // strings in ConrepName and ConrepValue. The result list filled by the lookups
                    // is kept.
                    oar.ConrepName.Clear();
                    oar.ConrepValue.Clear();

                    oar.ConrepName.Add("EmbeddedSerialPort");
                    oar.ConrepValue.Add(serialComa);
                    oar.ConrepName.Add("VirtualSerialPort");
                    oar.ConrepValue.Add(virtualSerialPort);

                    // The connector is looked up after the clear, so it becomes the third entry.
                    // For example, platform 8 in family P74 yields three entries, and platform 9
                    // yields two.
                    if (platformNum < 9 && CheckRomFamily(oar.Connection.ConnectionInfo.OriginatingFamily, listP74_P75))
                    {
                        
                        oar.ConrepName.Add("Embedded_Serial_Port_Connector");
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
