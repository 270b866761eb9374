using System;
using System.Management.Automation;
using System.Collections.Generic;
using Renci.SshNet;
using SelviDor;

namespace SelviDor
{
    /// <summary>
    /// Cmdlet that sets the power supply redundancy mode. Platforms whose second word starts with
    /// SL or BL are refused before any command is sent.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSRedundantPowerSupplyMode")]
    public class SetHPBIOSRedundantPowerSupplyMode : HPBIOSGetSetCmdletBase
    {
        public SetHPBIOSRedundantPowerSupplyMode()
            : base()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        private object m_Mode;
        [Parameter(Mandatory = false, ValueFromPipelineByPropertyName = true, Position = 1)]
        [ValidateSet(new String[] { "Balanced",
                                    "Auto",
                                    "Odd_Standby",
                                    "Even_Standby"})]
        public object Mode
        {
            get { return m_Mode; }
            set { m_Mode = value; }
        }


        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The mappings are added for every record, even when Mode is not given,
                    // because the checks below read them from the record.
                    InitInputMapping(oar);
                    //1.Get one or more parameter
                    if (oar.Parameters["Mode"] != null)
                    {
                        //2.Verify whether such parameter is accepted on specified platform, could specify multiple platforms
                        // note: SL server's platform should always start with 'SL'
                        // adaptation: 423671, hard code for BL platform
                        string[] serverPlatform = oar.Connection.ConnectionInfo.OriginatingPlatform.Split( new string[]{" "}, StringSplitOptions.RemoveEmptyEntries);
                        // The second space-separated word is tested, e.g. "Server BL460c Gen8"
                        // gives "BL460C". A string with fewer than two words throws, and the
                        // exception is stored on the record below.
                        string processor = serverPlatform[1].ToUpper().Trim();
                        if (processor.StartsWith("SL") || processor.StartsWith("BL"))
                        {
                            // The parameter name is recorded so the error report says which
                            // setting was refused.
                            oar.ConrepName.Add("Mode");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString(
                                    "MSG_PLATFORM_NOT_MEET_SET"), "Mode"));
                            continue;
                        }

                        //3.Verify whether the parameter is accepted on current user's platform
                        if (CheckInputByServSpecific(oar, "Mode") == false)
                        {
                            continue;
                        }

                        //4.Retrieve conrep.dat file and conrep schema file in command line
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
 
                        //5. get conrep xml
                        List<String> result = new List<String>();
                        oar.ConrepName.Add("Redundant_Power_Supply_Mode");
                        // The user's short word, e.g. "Auto", stands for the conrep value
                        // "High_Efficiency_Auto" in parameterValidateValues.
                        if (SaveConrepValue(oar, ref result,"Mode"
                            ,"Redundant_Power_Supply_Mode"
                            , oar.Parameters["Mode"].ToString()))
                        {
                            oar.Result = result;

                            // set section
                            string returnMessage = "";
                            // The set is sent only after the value was saved.
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                            // check status of load conrep command:
                            if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref returnMessage))
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(returnMessage);
                            }
                        }
                        else 
                        {
                            // Status is set to Error here only when no message exists yet. If a
                            // message is already on the record, the status is left as it is.
                            if (oar.ListMessage.Count == 0)
                            {
                                oar.Status = SelviDortatus.Error;
                                oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString(
                                    "MSG_PLATFORM_NOT_MEET_SET"), "Mode"));
                            }
                        }                        
                    }
                }
                catch (Exception e)
                {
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
            #region RedundantPowerSupplyMode Input Parameter

            // pParameterMapToRcuName
            // Redundant_Power_Supply_Mode <->    214
            oar.ParameterMapToRcuName.Add("Mode", new List<string>() { "214" });
            // pParameterMapConrepValueToRcuValues
            // key: Redundant_Power_Supply_Mode, value: Balanced_Mode
            // key: Redundant_Power_Supply_Mode, value: High_Efficiency_Auto
            // key: Redundant_Power_Supply_Mode, value: High_Efficiency_Odd_Standby
            // key: Redundant_Power_Supply_Mode, value: High_Efficiency_Even_Standby
            oar.ParameterMapConrepValueToRcuValues.Add("Mode", new Dictionary<string, string>());
            // Keys are conrep value names and values are the long display texts. The texts in
            // InitAllOtherParameterProperties are shorter, e.g. "Balanced Mode" there against
            // "Balanced" here.
            oar.ParameterMapConrepValueToRcuValues["Mode"].Add("Balanced_Mode", "Balanced");
            oar.ParameterMapConrepValueToRcuValues["Mode"].Add("High_Efficiency_Auto", "High Efficiency Mode (Auto)");
            oar.ParameterMapConrepValueToRcuValues["Mode"].Add("High_Efficiency_Odd_Standby", "High Efficiency Mode (Odd Supply Standby)");
            oar.ParameterMapConrepValueToRcuValues["Mode"].Add("High_Efficiency_Even_Standby", "High Efficiency Mode (Even Supply Standby)");

            // output            
            oar.ParameterMapToConrepName.Add("Mode", new List<string>() { "Redundant_Power_Supply_Mode" });

            #endregion

        }

        /// <summary>
        ///     Initialize all parameters besides parameter 'Force' and 'FilePath'
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "Mode" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail param = (ParameterDetail)m_InputData["Mode"];
            // Mode is marked as needing input even though the cmdlet parameter is not mandatory.
            param.parameterNeedInput = true;
            param.parameterMapToConrepName = new List<string> { "Redundant_Power_Supply_Mode" };
            param.parameterMapToRCUName = "Redundant Power Supply Mode";
            param.parameterValidateValues = new InsertedStringDictionary();
            // Keys must match the ValidateSet words. Each maps to a conrep value, e.g.
            // "Odd_Standby" to "High_Efficiency_Odd_Standby".
            param.parameterValidateValues.Add("Balanced", 
                                                "Balanced_Mode");
            param.parameterValidateValues.Add("Auto",
                                                "High_Efficiency_Auto");
            param.parameterValidateValues.Add("Odd_Standby",
                                                "High_Efficiency_Odd_Standby");
            param.parameterValidateValues.Add("Even_Standby",
                                                "High_Efficiency_Even_Standby");

            param.parameterMapConrepValueToRCUValues = new InsertedStringDictionary();
            param.parameterMapConrepValueToRCUValues.Add("Balanced_Mode", 
                                                        "Balanced Mode");
            param.parameterMapConrepValueToRCUValues.Add("High_Efficiency_Auto", 
                                                        "Auto");
            param.parameterMapConrepValueToRCUValues.Add("High_Efficiency_Odd_Standby", 
                                                        "Odd");
            param.parameterMapConrepValueToRCUValues.Add("High_Efficiency_Even_Standby", 
                                                        "Even");
            
        }

    }
}
