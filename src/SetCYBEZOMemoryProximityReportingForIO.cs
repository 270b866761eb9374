/*
 * Sets the memory proximity reporting option for I/O on each server record, with no processor or
 * platform test of its own. Each record gets its parameter maps filled and a server-specific input
 * check, is read with a get command, has the requested value staged, and is written with a set
 * command whose load output file decides success. Failures go onto the record's Status,
 * ListMessage or RecordException.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using Microsoft.PowerShell.Commands;
using System.Management.Automation.Runspaces;
using System.Management;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "CYBEZOMemoryProximityReportingForIO")]
    public class SetCYBEZOMemoryProximityReportingForIO : HPBIOSGetSetCmdletBase
    {

        private object m_MemoryProximityReportingForIO;
        [ValidateSet("Enabled", "Disabled")]       
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object MemoryProximityReportingForIO
        {
            get { return m_MemoryProximityReportingForIO; }
            set { m_MemoryProximityReportingForIO = value; }
        }



        public SetCYBEZOMemoryProximityReportingForIO()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }


        protected override void ProcessCommand(List<HPBIOSRecord> CYBEZORecords)
        {
            // The foreach casts each element, so an element of another type throws before the
            // per-record try block is entered.
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    // Runs for every record before the check, since the check and the save both
                    // receive the same record.
                    InitInputMapping(oar);

                    if (CheckInputByServSpecific(oar, "MemoryProximityReportingForIO"))
                    {
                        List<String> lstGeneratedOutput = new List<string>();
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                        // The parameter is optional. When it is null nothing is saved, and the
                        // write below still runs if Status is still OK.
                        if (oar.Parameters["MemoryProximityReportingForIO"] != null)
                        {
                            bool result = false;
                            // The setting name contains a slash; the save below targets it as the
                            // last element of ConrepName.
                            oar.ConrepName.Add("Memory_Proximity_Reporting_for_I/O");
                            result = SaveConrepValue(oar, ref lstGeneratedOutput, "MemoryProximityReportingForIO", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["MemoryProximityReportingForIO"].ToString());
                            if (result)
                            {
                                oar.Result = lstGeneratedOutput;
                            }
                            else
                            {
                                // On a failed save, the generic platform message below is added
                                // only if no other message exists.
                                oar.Status = SelviDortatus.Error;
                            }
                        }


                        if (oar.Status == SelviDortatus.OK)
                        {
                            String strMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                            // The output file path comes from the connection info; on failure the
                            // text placed in strMessage is added to the record's messages.
                            if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref  strMessage))
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(strMessage);
                            }
                        }
                        else if (oar.ListMessage.Count == 0)
                        {
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "MemoryProximityReportingForIO"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Stores the exception and moves to the next record; Status is not changed.
                    oar.RecordException = ex;
                    continue;
                }
            }
        }
        /// <summary>
        /// Registers the entry "233", an empty value map and the setting name with the slash, once
        /// per record.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("MemoryProximityReportingForIO", new List<string> { "233" });
            oar.ParameterMapConrepValueToRcuValues.Add("MemoryProximityReportingForIO", new Dictionary<string, string>());

            oar.ParameterMapToConrepName.Add("MemoryProximityReportingForIO", new List<string> { "Memory_Proximity_Reporting_for_I/O" });
        }
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "MemoryProximityReportingForIO" });
        }
        protected override void InitAllOtherParameterProperties()
        {
            // Marks the parameter as requiring input, with two accepted values, each mapped to
            // itself.
            ParameterDetail parameterDetail = (ParameterDetail)m_InputData["MemoryProximityReportingForIO"];
            parameterDetail.parameterNeedInput = true;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            parameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
