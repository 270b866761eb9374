/*
 * Reads the HP_Power_Regulator setting for each record. After the get command runs, the value
 * looked up in the record's ConrepDataFile is appended to ConrepValue at the same index as its
 * name. A null value marks the record as an error with the MSG_PLATFORM_NOT_MEET message instead
 * of setting Result. Exceptions are stored on the record, so later records still run.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.Resources;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Get,"HPBIOSPowerRegulator")]
    public class GetHPBIOSPowerRegulator : HPBIOSGetSetCmdletBase
    {
        public GetHPBIOSPowerRegulator()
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
                    oar.ConrepName.Add("HP_Power_Regulator");
                    // Index 0 holds the name just added only when the record's ConrepName list was
                    // empty on entry.
                    oar.ConrepValue.Add(GetConrepValue(ref result, oar.Connection.ConnectionInfo.ConrepDataFile, oar.ConrepName[0]));
                    if (oar.ConrepValue[0] != null)
                    {
                        oar.Result = result;
                    }
                    else
                    {
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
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
