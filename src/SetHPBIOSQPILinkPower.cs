/*
 * Implements the Set-HPBIOSQPILinkPower cmdlet, which sets the QPI link power management state and
 * the link frequency in the BIOS of servers with Intel processors. ProcessCommand checks each
 * record's processor maker, fills the record's name and value maps and runs the get command. It
 * then stages each supplied value with SaveConrepValue under its Intel_QPI section name.
 * Parameters that cannot be saved are collected into one message, and the set command and the
 * conrep output check run only while the record's status is OK.
 */
using System;
using System.Management.Automation;
using System.Collections.Generic;

using Renci.SshNet;
using SelviDor;

namespace SelviDor
{
    [Cmdlet(VerbsCommon.Set, "HPBIOSQPILinkPower")]
    public class SetHPBIOSQPILinkPower : HPBIOSGetSetCmdletBase
    {
        public SetHPBIOSQPILinkPower()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Both properties are optional object values limited by ValidateSet; the same lists are
        /// registered as validate values in InitAllOtherParameterProperties.
        /// </summary>
        private object m_State;
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, Position = 1)]
        [ValidateSet(new String[] { "Enabled", "Disabled" })]
        public object State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        private object m_Frequency;
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, Position = 2)]
        [ValidateSet(new String[] { "Auto", "Min_QPI_Speed" })]
        public object Frequency
        {
            get { return m_Frequency; }
            set { m_Frequency = value; }
        }
       
        /// <summary>
        /// Per record: only Intel processors go on. The parameters are checked against the server
        /// and the current settings are fetched. Each given value is saved, and the set command is
        /// sent only if the status is still OK.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {                
                try
                {
                    // The maker string is upper-cased and trimmed before the substring test, so a
                    // value such as ' Intel ' becomes 'INTEL' and passes. Any other maker goes to
                    // the else branch with MSG_PROCESSOR_NOT_MEET.
                    string originatingProcessorManu = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    
                    string notMeetParameters = null;
                    if (originatingProcessorManu.Contains("INTEL"))
                    {
                        // Mappings are filled only for Intel records, before the input checks. A
                        // failed check skips the record without running the get or set command.
                        InitInputMapping(oar);
                        if (CheckInputByServSpecific(oar, "State") == false || CheckInputByServSpecific(oar, "Frequency") == false)
                        {
                            continue;
                        }

                        var result = new List<String>();
                        // The get command runs before any value is saved.
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                        // Each supplied parameter is tried even if an earlier one failed. Its
                        // conrep section name is added to ConrepName before the save is attempted.
                        if (oar.Parameters["State"] != null)
                        {
                            // State                            
                            oar.ConrepName.Add("Intel_QPI_Link_Power_Management");
                            if (SaveConrepValue(oar, ref result, "State"
                                , "Intel_QPI_Link_Power_Management"
                                , oar.Parameters["State"].ToString()))
                            {
                                oar.Result = result;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                notMeetParameters = "State";
                            }
                        }

                        if (oar.Parameters["Frequency"] != null)
                        {
                            // Frequency                       
                            oar.ConrepName.Add("Intel_QPI_Link_Frequency");
                            if (SaveConrepValue(oar, ref result, "Frequency"
                                , "Intel_QPI_Link_Frequency"
                                , oar.Parameters["Frequency"].ToString()))
                            {
                                oar.Result = result;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                // notMeetParameters grows into a comma-separated list: a State
                                // failure alone gives 'State', and both failing gives 'State,
                                // Frequency'.
                                if (notMeetParameters == null)
                                    notMeetParameters = "Frequency";
                                else
                                    notMeetParameters = string.Format("{0}, Frequency", notMeetParameters);
                            }
                        }

                        // The not-met message is added only if the record has no messages yet. A
                        // message already placed in ListMessage during this record's checks or
                        // saves is kept instead.
                        if (notMeetParameters != null && oar.ListMessage.Count == 0)
                        {
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString(
                                "MSG_PLATFORM_NOT_MEET_SET"), notMeetParameters));
                        }
                        
                        // The set command runs only when neither save marked the record as Error.
                        // A failed conrep output check then sets Error and records its message.
                        if (oar.Status == SelviDortatus.OK)
                        {
                            string returnMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                            // check status of load conrep command:
                            if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref returnMessage))
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(returnMessage);
                            }
                        }
                        
                    }
                    else
                    {
                        // Non-Intel records get an empty ConrepName entry and the Error status
                        // without any command being run.
                        oar.ConrepName.Add("");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString(
                        "MSG_PROCESSOR_NOT_MEET")));
                    }
                }
                catch (Exception e)
                {
                    // An exception ends processing for this record only; it is kept on
                    // RecordException, and the loop moves on.
                    oar.RecordException = e;
                }
            }
        }

        /// <summary>
        ///     InitInputMapping 
        /// </summary>
        /// <param name="oar"></param>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {        
            #region QPILinkPower Input Parameter
            // pParameterMapToRcuName
            // Intel_QPI_Link_Power_Management <-> 208
            // Intel_QPI_Link_Frequency <-> 266
            oar.ParameterMapToRcuName.Add("State", new List<string>() { "208" });
            // pParameterMapConrepValueToRcuValues
            // key: Intel_QPI_Link_Frequency, value: Auto
            // key: Intel_QPI_Link_Frequency, value: Min_QPI_Speed
            oar.ParameterMapConrepValueToRcuValues.Add("State", new Dictionary<string, string>());

            // Frequency values are translated for RCU: Min_QPI_Speed becomes 'Min QPI Speed' and
            // Auto stays unchanged. State's value map is left empty.
            oar.ParameterMapToRcuName.Add("Frequency", new List<string>() { "266" });
            oar.ParameterMapConrepValueToRcuValues.Add("Frequency", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["Frequency"].Add("Auto", "Auto");
            oar.ParameterMapConrepValueToRcuValues["Frequency"].Add("Min_QPI_Speed", "Min QPI Speed");

            // output    
            oar.ParameterMapToConrepName.Add("State", new List<string>() { "Intel_QPI_Link_Power_Management" });
            // These section names match the literals ProcessCommand passes directly to
            // SaveConrepValue, so both places must change together.
            oar.ParameterMapToConrepName.Add("Frequency", new List<string>() { "Intel_QPI_Link_Frequency" });
            #endregion

        }

        /// <summary>
        ///     Initialize all parameters besides parameter 'Force' and 'FilePath'
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            // The two names are registered in separate calls, and they must match the keys read
            // from m_InputData in InitAllOtherParameterProperties.
            AddParameterList(new List<string>() { "State" });
            AddParameterList(new List<string>() { "Frequency" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail param = new ParameterDetail();
            param = (ParameterDetail)m_InputData["State"];
            param.parameterNeedInput = false;
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("Enabled",
                                                   "Enabled");
            param.parameterValidateValues.Add("Disabled",
                                                   "Disabled");

            param = new ParameterDetail();
            param = (ParameterDetail)m_InputData["Frequency"];
            param.parameterNeedInput = false;
            // Only Frequency's detail also gets a conrep name, an RCU name and a value map, which
            // mirror the Min_QPI_Speed to 'Min QPI Speed' mapping in InitInputMapping. State's
            // detail gets only its need-input flag and validate values here.
            param.parameterMapToConrepName = new List<string> { "Intel_QPI_Link_Frequency" };
            param.parameterMapToRCUName = "Intel QPI Link Frequency";
            param.parameterValidateValues = new InsertedStringDictionary();            
            param.parameterValidateValues.Add("Auto",
                                                    "Auto");
            param.parameterValidateValues.Add("Min_QPI_Speed",
                                                    "Min_QPI_Speed");
            param.parameterMapConrepValueToRCUValues = new InsertedStringDictionary();
            param.parameterMapConrepValueToRCUValues.Add("Auto",
                                                         "Auto");
            param.parameterMapConrepValueToRCUValues.Add("Min_QPI_Speed",
                                                         "Min QPI Speed");            
        }

    }
}
