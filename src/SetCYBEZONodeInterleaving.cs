/*
 * Sets node interleaving on each server record and chooses the Intel or AMD setting name from the
 * processor manufacturer. Each record gets its maps filled, a server-specific input check, a get
 * command and a save of the requested value, followed by a set command while the record is still
 * OK. Unlike the other set cmdlets here, the non-Intel save has its own try block, so an exception
 * there is stored on the record and the loop body goes on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management.Automation;
using Microsoft.PowerShell.Commands;
using System.Management.Automation.Runspaces;
using System.Management;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "CYBEZONodeInterleaving")]
    public class SetCYBEZONodeInterleaving : HPBIOSGetSetCmdletBase
    {

        private object m_NodeInterleaving;
        [ValidateSet("Enabled", "Disabled")]       
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object NodeInterleaving
        {
            get { return m_NodeInterleaving; }
            set { m_NodeInterleaving = value; }
        }



        public SetCYBEZONodeInterleaving()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }


        protected override void ProcessCommand(List<HPBIOSRecord> CYBEZORecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    // Must run before the check and save calls, which receive the same record.
                    InitInputMapping(oar);

                    if (CheckInputByServSpecific(oar, "NodeInterleaving"))
                    {
                        bool result = false;
                        List<String> lstGeneratedOutput = new List<string>();
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                        // Only upper-cased here, not trimmed; the substring match still works with
                        // padding, e.g. " Intel " becomes " INTEL " and matches.
                        if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
                        {
                            oar.ConrepName.Add("Node_Interleaving");
                            // The value has no null check; an absent value makes ToString throw,
                            // and the outer catch stores the exception.
                            result = SaveConrepValue(oar, ref lstGeneratedOutput, "NodeInterleaving", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["NodeInterleaving"].ToString());
                            if (result)
                            {
                                oar.Result = lstGeneratedOutput;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                            }
                        }
                        else
                        {
                            // An exception caught here is stored on the record but Status is not
                            // changed, so the check below can still find OK and run the set
                            // command.
                            try
                            {
                                oar.ConrepName.Add("AMD_RevF_Node_Interleaving");
                                result = SaveConrepValue(oar, ref lstGeneratedOutput, "NodeInterleaving", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["NodeInterleaving"].ToString());
                                if (result)
                                {
                                    oar.Result = lstGeneratedOutput;
                                }
                                else
                                {
                                    oar.Status = SelviDortatus.Error;
                                }
                            }
                            catch (Exception e)
                            {
                                oar.RecordException = e;
                            }
                        }



                        // Reached after either branch; a failed save in either one leads to the
                        // else path.
                        if (oar.Status == SelviDortatus.OK)
                        {
                            String strMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                            if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref  strMessage))
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(strMessage);
                            }
                        }
                        else
                        {
                            // On error this adds "Node_Interleaving" whatever the manufacturer,
                            // including after an AMD attempt.
                            oar.ConrepName.Add("Node_Interleaving");
                            // A message already on the record takes priority over the generic
                            // platform message.
                            if (oar.ListMessage.Count == 0)
                            {
                                oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "NodeInterleaving"));
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Covers everything outside the inner try, including the Intel branch; the
                    // loop then moves to the next record.
                    oar.RecordException = ex;
                    continue;
                }
            }
        }
        /// <summary>
        /// Registers the entry "155", an empty value map, and a setting name chosen by the same
        /// upper-case manufacturer test as ProcessCommand.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("NodeInterleaving", new List<string> { "155" });
            oar.ParameterMapConrepValueToRcuValues.Add("NodeInterleaving", new Dictionary<string, string>());
            if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL"))
            {
                oar.ParameterMapToConrepName.Add("NodeInterleaving", new List<string> { "Node_Interleaving" });
            }
            else
            {
                oar.ParameterMapToConrepName.Add("NodeInterleaving", new List<string> { "AMD_RevF_Node_Interleaving" });
            }
        }
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "NodeInterleaving" });
        }
        protected override void InitAllOtherParameterProperties()
        {

            ParameterDetail parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["NodeInterleaving"];
            // Marks the parameter as requiring input, with two accepted values, each mapped to
            // itself.
            parameterDetail.parameterNeedInput = true;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            parameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
