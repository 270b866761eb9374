/*
 * Sets the memory channel mode on servers with Intel processors, handling each connection record
 * on its own. For each record it fills the record's parameter maps, runs a server-specific input
 * check, reads current settings with a get command, stages the requested value with
 * SaveConrepValue, and then issues a set command. The load output file of that set command decides
 * whether it succeeded. Results and failures are written onto the record through Result, Status,
 * ListMessage and RecordException, and an exception in one record ends work only on that record.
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
    [Cmdlet(VerbsCommon.Set, "CYBEZOMemoryChannel")]
    public class SetCYBEZOMemoryChannel : HPBIOSGetSetCmdletBase
    {

        /// <summary>
        /// ProcessCommand never reads this field; it reads the value from oar.Parameters under the
        /// same name.
        /// </summary>
        private object m_MemoryChannelMode;
        [ValidateSet("Independent_Channel_Mode", "Combined_Channel_Mode")]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object MemoryChannelMode
        {
            get { return m_MemoryChannelMode; }
            set { m_MemoryChannelMode = value; }
        }



        public SetCYBEZOMemoryChannel()
        {
            // Flags the cmdlet as a SET-type cmdlet for the base class.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }


        protected override void ProcessCommand(List<HPBIOSRecord> CYBEZORecords)
        {
            // The foreach casts each element to HPBIOSSSHConnectionRecord, so an element of
            // another type throws before the per-record try block is entered.
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    // The text is upper-cased and trimmed before a substring test, so "
                    // GenuineIntel" becomes "GENUINEINTEL" and passes; any other manufacturer goes
                    // to the else branch and is marked Error.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim().Contains("INTEL"))
                    {
                        // Fills the maps on the record before the check and save calls below,
                        // which receive the same record.
                        InitInputMapping(oar);

                        if (CheckInputByServSpecific(oar, "MemoryChannelMode"))
                        {
                            // The parameter is optional; when it is absent nothing is read or
                            // staged, but the set command below still runs while Status is OK.
                            if (oar.Parameters["MemoryChannelMode"] != null)
                            {
                                List<String> lstGeneratedOutput = new List<string>();
                                HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                                bool result = false;
                                // The name is appended and then read back as the last element, so
                                // the save always targets the name just added.
                                oar.ConrepName.Add("Intel_Memory_Channel_Mode_Gen8");
                                result = SaveConrepValue(oar, ref lstGeneratedOutput, "MemoryChannelMode", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["MemoryChannelMode"].ToString());
                                if (result)
                                {
                                    oar.Result = lstGeneratedOutput;
                                }
                                else
                                {
                                    // A failed save leaves Result unset; the platform message is
                                    // added further down only if no message was recorded yet.
                                    oar.Status = SelviDortatus.Error;
                                }
                            }


                            if (oar.Status == SelviDortatus.OK)
                            {
                                String strMessage = "";
                                HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                                // Success is judged from the output file named in the connection
                                // info; on failure the text placed in strMessage becomes the
                                // record's message.
                                if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref  strMessage))
                                {
                                    oar.Status = SelviDortatus.Error;
                                    oar.ListMessage.Add(strMessage);
                                }
                            }
                            else
                            {
                                oar.ConrepName.Add("Intel_Memory_Channel_Mode_Gen8");
                                // A message already on the record takes priority over the generic
                                // platform message.
                                if (oar.ListMessage.Count == 0)
                                {
                                    oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "MemoryChannelMode"));
                                }
                            }
                        }
                    }
                    else
                    {
                        oar.ConrepName.Add("Intel_Memory_Channel_Mode_Gen8");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "MemoryChannelMode"));
                    }
                }
                catch (Exception ex)
                {
                    // Status is left as it was; the stored exception alone marks the record, and
                    // the loop moves to the next one.
                    oar.RecordException = ex;
                    continue;
                }
            }
        }
        /// <summary>
        /// Registers three things under the parameter name: the entry "280", a map from each
        /// accepted value to its spaced form (e.g. "Combined_Channel_Mode" to "Combined Channel
        /// Mode"), and the setting name. ProcessCommand calls it once per record.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("MemoryChannelMode", new List<string> { "280" });
            oar.ParameterMapConrepValueToRcuValues.Add("MemoryChannelMode", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["MemoryChannelMode"].Add("Independent_Channel_Mode", "Independent Channel Mode");
            oar.ParameterMapConrepValueToRcuValues["MemoryChannelMode"].Add("Combined_Channel_Mode", "Combined Channel Mode");
            oar.ParameterMapToConrepName.Add("MemoryChannelMode", new List<string> { "Intel_Memory_Channel_Mode_Gen8" });
        }
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "MemoryChannelMode" });
        }
        protected override void InitAllOtherParameterProperties()
        {

            ParameterDetail parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["MemoryChannelMode"];
            // Marks the parameter as requiring input and lists its two accepted values, each
            // mapped to itself.
            parameterDetail.parameterNeedInput = true;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Independent_Channel_Mode", "Independent_Channel_Mode");
            parameterDetail.parameterValidateValues.Add("Combined_Channel_Mode", "Combined_Channel_Mode");
        }
    }
}
