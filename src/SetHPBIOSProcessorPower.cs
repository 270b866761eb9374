/*
 * Applies processor idle-state and power-management BIOS settings to each connected server record
 * as a PowerShell Set cmdlet. Six optional parameters, each limited by ValidateSet, are read back
 * from each record's Parameters table by name. ProcessCommand takes every record through a fixed
 * sequence: platform and processor-vendor checks, InitInputMapping, one input check per parameter,
 * a GET, one SaveConrepValue per supplied parameter, then a SET whose Conrep output file is
 * checked. Each record is handled on its own, and a failure marks only that record with Error and
 * a message. InitAllOtherParameters and InitAllOtherParameterProperties register the same six
 * names and their accepted values with the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SelviDor
{
    // Change Processor Power Settings
    [System.Management.Automation.Cmdlet("Set", "HPBIOSProcessorPower")]
    public class SetHPBIOSProcessorPower : HPBIOSGetSetCmdletBase
    {

        /// <summary>
        /// Backing store for the Intel idle-state parameter, where null means the parameter was not
        /// given. Like the other m_ fields, ProcessCommand never reads it directly and looks the
        /// value up in each record's Parameters table under the property name instead.
        /// </summary>
        private object m_IntelMinimumProcessorIdlePowerState = null;
        /// <summary>
        /// Position 1 lets the value be passed positionally. ValidateSet rejects anything outside
        /// the four listed states before ProcessCommand runs, and InitAllOtherParameterProperties
        /// repeats the same four names.
        /// </summary>
        [System.Management.Automation.ParameterAttribute(Position = 1,
                                                         ValueFromPipelineByPropertyName = true,
                                                         Mandatory = false)]
        [System.Management.Automation.ValidateSet(
            "C6_State",
            "C3_State",
            "C1E_State",
            "No_C-States"
            )]
        public object IntelMinimumProcessorIdlePowerState
        {
            get
            {
                return m_IntelMinimumProcessorIdlePowerState;
            }
            set
            {
                m_IntelMinimumProcessorIdlePowerState = value;
            }
        }

        /// <summary>
        /// AMD counterpart to the Intel state, with no C3_State. ProcessCommand accepts it only
        /// when the platform number is 7 or 8 and the manufacturer does not contain INTEL.
        /// </summary>
        private object m_AMDMinimumProcessorIdlePowerState = null;
        [System.Management.Automation.ParameterAttribute(Position = 2,
           ValueFromPipelineByPropertyName = true,
           Mandatory = false)]
        [System.Management.Automation.ValidateSet(
            "C6_State",
            "C1E_State",
            "No_C-States"
            )]
        public object AMDMinimumProcessorIdlePowerState
        {
            get
            {
                return m_AMDMinimumProcessorIdlePowerState;
            }
            set
            {
                m_AMDMinimumProcessorIdlePowerState = value;
            }
        }

        /// <summary>
        /// Package-level idle state. ProcessCommand rejects it on AMD processors and saves it under
        /// the Intel_Minimum_Processor_Idle_Power_Package_State Conrep name.
        /// </summary>
        private object m_MinimumProcessorIdlePowerPackageState = null;
        [System.Management.Automation.ParameterAttribute(Position = 3,
           ValueFromPipelineByPropertyName = true,
           Mandatory = false)]
        [System.Management.Automation.ValidateSet(
            "Package_C6_State",
            "Package_C3_State",
            "No_Package_State"
            )]
        public object MinimumProcessorIdlePowerPackageState
        {
            get
            {
                return m_MinimumProcessorIdlePowerPackageState;
            }
            set
            {
                m_MinimumProcessorIdlePowerPackageState = value;
            }
        }

        /// <summary>
        /// Accepted only on platform 8 or higher with a non-AMD processor. The Conrep name it is
        /// saved under depends on the platform number, as chosen in ProcessCommand.
        /// </summary>
        private object m_EnergyPerformanceBias = null;
        [System.Management.Automation.ValidateSet(
            "Maximum_Performance",
            "Balanced_Performance",
            "Balanced_Power",
            "Power_Savings_Mode"
            )]
        [System.Management.Automation.ParameterAttribute(Position = 4,
          ValueFromPipelineByPropertyName = true,
          Mandatory = false)]
        public object EnergyPerformanceBias
        {
            get
            {
                return m_EnergyPerformanceBias;
            }
            set
            {
                m_EnergyPerformanceBias = value;
            }
        }

        /// <summary>
        /// On platform 8 the Slow value is rewritten to Slow_Gen8 before saving, while Fast is
        /// passed through unchanged.
        /// </summary>
        private object m_DynamicPowerSavingsModeResponse = null;
        [System.Management.Automation.ParameterAttribute(Position = 5,
           ValueFromPipelineByPropertyName = true,
           Mandatory = false)]
        [System.Management.Automation.ValidateSet(
            "Fast",
            "Slow"
            )]
        public object DynamicPowerSavingsModeResponse
        {
            get
            {
                return m_DynamicPowerSavingsModeResponse;
            }
            set
            {
                m_DynamicPowerSavingsModeResponse = value;
            }
        }

        /// <summary>
        /// The platform check rejects this only when the platform number is below 8 and the
        /// processor is AMD together, and any other combination passes.
        /// </summary>
        private object m_CollaborativePowerControl = null;
        [System.Management.Automation.ValidateSet(
            "Enabled",
            "Disabled"
            )]
        [System.Management.Automation.ParameterAttribute(Position = 6,
                                                         ValueFromPipelineByPropertyName = true,
                                                         Mandatory = false)]
        public object CollaborativePowerControl
        {
            get
            {
                return m_CollaborativePowerControl;
            }
            set
            {
                m_CollaborativePowerControl = value;
            }
        }
        
        // Set specific parameters
        public SetHPBIOSProcessorPower()
        {
            // Set in the constructor so that the base class sees this cmdlet as the SET kind
            // before any record is processed.
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        #region Override methods of HPBIOSCmdletBase
        /// <summary>
        /// Process the command
        /// </summary>
        protected override void ProcessCommand(System.Collections.Generic.List<HPBIOSRecord> HPBIOSRecords)
        {
            // foreach casts each HPBIOSRecord to HPBIOSSSHConnectionRecord, so the list must hold
            // only that type. The cast runs outside the try, so the handler below does not catch
            // it.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The numeric platform value that the checks below compare against 7 and 8.
                    int serverNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Upper-cased and trimmed so that the Contains tests for AMD and INTEL below
                    // ignore case. A null manufacturer throws here, and the exception is stored on
                    // the record by the catch.
                    string secCpuMfg = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();
                    // unmatchParaName collects the names of supplied parameters that this platform
                    // cannot take, joined with ', '. setErrorCpuStatus does the same for
                    // parameters whose save fails later.
                    String unmatchParaName = null;
                    String setErrorCpuStatus = null;

                    // In the platform check phase, each supplied parameter that does not fit this
                    // server adds its Conrep name to ConrepName, sets Error and appends its own
                    // name. The phase keeps going after a failure so that one message can list
                    // every mismatch.
                    if (oar.Parameters["IntelMinimumProcessorIdlePowerState"] != null)
                    {
                        // Only a manufacturer containing AMD refuses the Intel state, so any other
                        // string passes, including an empty one.
                        if (secCpuMfg.Contains("AMD"))
                        {
                            oar.ConrepName.Add("Intel_Minimum_Processor_Idle_Power_State");
                            // Marking Error here is what stops the record at the status check that
                            // follows all the platform checks.
                            oar.Status = SelviDortatus.Error;
                            unmatchParaName = "IntelMinimumProcessorIdlePowerState";
                        }
                    }

                    if (oar.Parameters["AMDMinimumProcessorIdlePowerState"] != null)
                    {
                        // Accepted only when serverNum is 7 or 8 and the manufacturer does not
                        // contain INTEL. For example, serverNum 9 and an Intel processor each lead
                        // to rejection.
                        if ((serverNum < 7 || serverNum > 8) || secCpuMfg.Contains("INTEL"))
                        {
                            oar.ConrepName.Add("AMD_Minimum_Processor_Idle_Power_State");
                            oar.Status = SelviDortatus.Error;
                            if (unmatchParaName == null)
                            {
                                unmatchParaName = "AMDMinimumProcessorIdlePowerState";
                            }
                            else
                            {
                                // Example: on an AMD platform 9, both checks fail, so the text
                                // becomes 'IntelMinimumProcessorIdlePowerState,
                                // AMDMinimumProcessorIdlePowerState'.
                                unmatchParaName = string.Format("{0}, AMDMinimumProcessorIdlePowerState", unmatchParaName);
                            }
                        }
                    }

                    if (oar.Parameters["MinimumProcessorIdlePowerPackageState"] != null)
                    {
                        // Rejected whenever the manufacturer contains AMD, whatever the platform
                        // number.
                        if (secCpuMfg.Contains("AMD")) 
                        {
                            oar.ConrepName.Add("Intel_Minimum_Processor_Idle_Power_Package_State");
                            oar.Status = SelviDortatus.Error;
                            if (unmatchParaName == null)
                            {
                                unmatchParaName = "MinimumProcessorIdlePowerPackageState";
                            }
                            else
                            {
                                unmatchParaName = string.Format("{0}, MinimumProcessorIdlePowerPackageState", unmatchParaName);
                            }
                        }
                    }

                    if (oar.Parameters["EnergyPerformanceBias"] != null)
                    {
                        // Rejected below platform 8 or on AMD. For example, serverNum 7 on Intel
                        // is rejected, while serverNum 8 or 9 on Intel passes.
                        if (serverNum < 8 || secCpuMfg.Contains("AMD"))
                        {
                            oar.ConrepName.Add("Energy_Performance_Bias");
                            oar.Status = SelviDortatus.Error;
                            if (unmatchParaName == null)
                            {
                                unmatchParaName = "EnergyPerformanceBias";
                            }
                            else
                            {
                                unmatchParaName = string.Format("{0}, EnergyPerformanceBias", unmatchParaName);
                            }
                        }
                    }

                    // Unlike the checks above, both conditions must hold for a rejection.
                    // serverNum 7 with AMD is rejected, but serverNum 7 with Intel passes, and so
                    // does serverNum 9 with AMD.
                    if (oar.Parameters["CollaborativePowerControl"] != null
                        && (serverNum < 8 && secCpuMfg.Contains("AMD"))) 
                    {
                        oar.ConrepName.Add("Collaborative_Power_Control");
                        oar.Status = SelviDortatus.Error;
                        if (unmatchParaName == null)
                        {
                            unmatchParaName = "CollaborativePowerControl";
                        }
                        else
                        {
                            unmatchParaName = string.Format("{0}, CollaborativePowerControl", unmatchParaName);
                        }
                    }

                    // If any platform check failed, the record gets one message naming every
                    // rejected parameter and stops here, before any mapping, GET or SET.
                    if (oar.Status == SelviDortatus.Error)
                    {
                        if (unmatchParaName != null)
                        {
                            // The resource text is used as a format string, with the joined names
                            // as its single argument.
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), unmatchParaName));
                        }

                        // continue skips only this record, so the records after one that fails a
                        // platform check are still processed.
                        continue;
                    }

                    // Fills this record's mapping tables. It runs once for each record that passed
                    // the platform checks, ahead of the input checks and the saves that read the
                    // record.
                    InitInputMapping(oar);

                    // A failed input check skips this record with continue, with no GET or SET.
                    // As with a platform failure, the remaining records still run.
                    if (!CheckInputByServSpecific(oar, "IntelMinimumProcessorIdlePowerState"))
                    {
                        continue;
                    }
                    // The AMD parameter is the only one that passes true as the extra argument to
                    // CheckInputByServSpecific.
                    if (!CheckInputByServSpecific(oar, "AMDMinimumProcessorIdlePowerState", true))
                    {
                        continue;
                    }
                    if (!CheckInputByServSpecific(oar, "MinimumProcessorIdlePowerPackageState"))
                    {
                        continue;
                    }
                    if (!CheckInputByServSpecific(oar, "EnergyPerformanceBias"))
                    {
                        continue;
                    }
                    if (!CheckInputByServSpecific(oar, "DynamicPowerSavingsModeResponse"))
                    {
                        continue;
                    }
                    if (!CheckInputByServSpecific(oar, "CollaborativePowerControl"))
                    {
                        continue;
                    }

                    // One list is shared by all six save blocks and passed by ref. Result is set
                    // to this same list after each successful save.
                    List<string> convertedList = new List<string>();

                    //  Perform the GET command to init Result
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    // In the save phase, each supplied parameter adds its Conrep name and then
                    // passes that last ConrepName entry to SaveConrepValue. A failed save sets
                    // Error and adds the parameter name to setErrorCpuStatus, but the later
                    // parameters are still attempted.
                    if (oar.Parameters["IntelMinimumProcessorIdlePowerState"] != null)
                    {
                        oar.ConrepName.Add("Intel_Minimum_Processor_Idle_Power_State");

                        // The parameter value reaches SaveConrepValue in its ToString form, which
                        // is one of the ValidateSet strings.
                        if (SaveConrepValue(oar, ref convertedList, "IntelMinimumProcessorIdlePowerState", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["IntelMinimumProcessorIdlePowerState"].ToString()))
                        {
                            oar.Result = convertedList;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            // This is the first save block, so the name is assigned without a
                            // separator. Later failures are appended after ', '.
                            setErrorCpuStatus = "IntelMinimumProcessorIdlePowerState";
                        }
                    }
                    if (oar.Parameters["AMDMinimumProcessorIdlePowerState"] != null)
                    {
                        // No vendor test is repeated here, because any supplied parameter that
                        // reaches this point already passed the platform checks.
                        oar.ConrepName.Add("AMD_Minimum_Processor_Idle_Power_State");

                        if (SaveConrepValue(oar, ref convertedList, "AMDMinimumProcessorIdlePowerState", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AMDMinimumProcessorIdlePowerState"].ToString()))
                        {
                            oar.Result = convertedList;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (setErrorCpuStatus == null)
                            {
                                setErrorCpuStatus = "AMDMinimumProcessorIdlePowerState";
                            }
                            else
                            {
                                setErrorCpuStatus = string.Format("{0}, AMDMinimumProcessorIdlePowerState", setErrorCpuStatus);
                            }
                        }
                    }
                    if (oar.Parameters["MinimumProcessorIdlePowerPackageState"] != null)
                    {
                        oar.ConrepName.Add("Intel_Minimum_Processor_Idle_Power_Package_State");

                        if (SaveConrepValue(oar, ref convertedList, "MinimumProcessorIdlePowerPackageState", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["MinimumProcessorIdlePowerPackageState"].ToString()))
                        {
                            oar.Result = convertedList;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (setErrorCpuStatus == null)
                            {
                                setErrorCpuStatus = "MinimumProcessorIdlePowerPackageState";
                            }
                            else
                            {
                                setErrorCpuStatus = string.Format("{0}, MinimumProcessorIdlePowerPackageState", setErrorCpuStatus);
                            }
                        }
                    }

                    // The Conrep name depends on the platform. serverNum 8 uses
                    // Energy_Performance_Bias, and any other value that got this far, such as 9,
                    // uses Energy_Performance_Bias_Gen9.
                    if (oar.Parameters["EnergyPerformanceBias"] != null)
                    {
                        if (serverNum == 8)
                        {
                            oar.ConrepName.Add("Energy_Performance_Bias");
                        }
                        else 
                        {
                            oar.ConrepName.Add("Energy_Performance_Bias_Gen9");
                        }

                        if (SaveConrepValue(oar, ref convertedList, "EnergyPerformanceBias", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["EnergyPerformanceBias"].ToString()))
                        {
                            oar.Result = convertedList;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (setErrorCpuStatus == null)
                            {
                                setErrorCpuStatus = "EnergyPerformanceBias";
                            }
                            else
                            {
                                setErrorCpuStatus = string.Format("{0}, EnergyPerformanceBias", setErrorCpuStatus);
                            }
                        }
                    }
                    
                    if (oar.Parameters["DynamicPowerSavingsModeResponse"] != null)
                    {
                        // On platform 8, Slow in any letter case or with padding (for example '
                        // SLOW ') is replaced in the record's own Parameters entry.
                        // SaveConrepValue below therefore receives Slow_Gen8, while Fast and other
                        // platforms keep the value as given.
                        if (serverNum == 8 && oar.Parameters["DynamicPowerSavingsModeResponse"].ToString().ToLower().Trim().Equals("slow"))
                        {
                            oar.Parameters["DynamicPowerSavingsModeResponse"] = "Slow_Gen8";
                        }

                        oar.ConrepName.Add("Dynamic_Power_Savings_Mode_Response");

                        if (SaveConrepValue(oar, ref convertedList, "DynamicPowerSavingsModeResponse", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["DynamicPowerSavingsModeResponse"].ToString()))
                        {
                            oar.Result = convertedList;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (setErrorCpuStatus == null)
                            {
                                setErrorCpuStatus = "DynamicPowerSavingsModeResponse";
                            }
                            else
                            {
                                setErrorCpuStatus = string.Format("{0}, DynamicPowerSavingsModeResponse", setErrorCpuStatus);
                            }
                        }
                    }
                    if (oar.Parameters["CollaborativePowerControl"] != null)
                    {
                        oar.ConrepName.Add("Collaborative_Power_Control");

                        if (SaveConrepValue(oar, ref convertedList, "CollaborativePowerControl", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["CollaborativePowerControl"].ToString()))
                        {
                            oar.Result = convertedList;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (setErrorCpuStatus == null)
                            {
                                setErrorCpuStatus = "CollaborativePowerControl";
                            }
                            else
                            {
                                setErrorCpuStatus = string.Format("{0}, CollaborativePowerControl", setErrorCpuStatus);
                            }
                        }
                    }

                    // The save-failure message is added only when ListMessage is still empty, so
                    // any message already on the record stays the only one.
                    if (setErrorCpuStatus != null && oar.ListMessage.Count == 0)
                    {
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), setErrorCpuStatus));
                    }

                    //  Perform the SET command
                    if (oar.Status == SelviDortatus.OK)
                    {
                        string bmcMessage = "";
                        // ExecuteSetCommand runs only when every save succeeded, because any
                        // failed save set Status to Error above.
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                        //  Check if the loadconrep executed successful
                        if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref bmcMessage))
                        {
                            // Nothing more is needed on success, so the record keeps Status OK and
                            // the loop moves on.
                            continue;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            // bmcMessage was filled through ref by CheckLoadConrepStatus, and it
                            // becomes the record's message only on this failure path.
                            oar.ListMessage.Add(bmcMessage);
                        }
                    }
                }
                catch (Exception exp)
                {
                    // Any exception while handling this record is stored on it, and the loop goes
                    // on to the next record.
                    oar.RecordException = exp;
                }   //  End the Try/Catch clause
            }   //  End the foreach clause
        }   //  End Function


        // Define all the necessary mapping fields for the parameters' input.
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //  Register the parameter mapping fields.

            oar.ParameterMapToRcuName.Add("IntelMinimumProcessorIdlePowerState", new List<string>() { "204" });  // Define the mapping Rcu value of the parameter.
            // Each parameter gets an entry in three maps: its Rcu names, a dictionary from Conrep
            // value to Rcu value, and its Conrep names. Each of the four Intel Conrep values maps
            // to its spaced Rcu spelling, for example C1E_State to 'C1E State'.
            oar.ParameterMapConrepValueToRcuValues.Add("IntelMinimumProcessorIdlePowerState", new Dictionary<string, string>());
            //  Define the mapping between the Conrep setting and the Rcu values of the parameter
            oar.ParameterMapConrepValueToRcuValues["IntelMinimumProcessorIdlePowerState"].Add("No_C-States", "No C-states");
            oar.ParameterMapConrepValueToRcuValues["IntelMinimumProcessorIdlePowerState"].Add("C1E_State", "C1E State");
            oar.ParameterMapConrepValueToRcuValues["IntelMinimumProcessorIdlePowerState"].Add("C3_State", "C3 State");
            oar.ParameterMapConrepValueToRcuValues["IntelMinimumProcessorIdlePowerState"].Add("C6_State", "C6 State");

            // The AMD parameter lists two Rcu names rather than one entry. Like
            // DynamicPowerSavingsModeResponse and CollaborativePowerControl, it gets an empty
            // value dictionary.
            oar.ParameterMapToRcuName.Add("AMDMinimumProcessorIdlePowerState", new List<string>() { "Minimum Processor Idle Power C1e State", "Minimum Processor Idle Power Core C6 State" });  // Define the mapping Rcu value of the parameter.
            oar.ParameterMapConrepValueToRcuValues.Add("AMDMinimumProcessorIdlePowerState", new Dictionary<string, string>());
            
            //PACKAGE_STATE
            oar.ParameterMapToRcuName.Add("MinimumProcessorIdlePowerPackageState", new List<string>() { "247" });  // Define the mapping Rcu value of the parameter.
            oar.ParameterMapConrepValueToRcuValues.Add("MinimumProcessorIdlePowerPackageState", new Dictionary<string, string>());
            //  Define the mapping between the Conrep setting and the Rcu values of the parameter
            oar.ParameterMapConrepValueToRcuValues["MinimumProcessorIdlePowerPackageState"].Add("No_Package_State", "No Package State");
            // The key here is the spaced form 'Package C3 State', not an underscore name.
            oar.ParameterMapConrepValueToRcuValues["MinimumProcessorIdlePowerPackageState"].Add("Package C3 State", "Package C6 (non-retention) State");
            oar.ParameterMapConrepValueToRcuValues["MinimumProcessorIdlePowerPackageState"].Add("Package_C6_State", "Package C6 (retention) State");
            
            //ENERGY
            oar.ParameterMapToRcuName.Add("EnergyPerformanceBias", new List<string>() { "308" });  // Define the mapping Rcu value of the parameter.
            oar.ParameterMapConrepValueToRcuValues.Add("EnergyPerformanceBias", new Dictionary<string, string>());
            //  Define the mapping between the Conrep setting and the Rcu values of the parameter
            oar.ParameterMapConrepValueToRcuValues["EnergyPerformanceBias"].Add("Balanced_Performance", "Balanced Performance");
            oar.ParameterMapConrepValueToRcuValues["EnergyPerformanceBias"].Add("Maximum_Performance", "Maximum Performance");
            oar.ParameterMapConrepValueToRcuValues["EnergyPerformanceBias"].Add("Balanced_Power", "Balanced Power");
            oar.ParameterMapConrepValueToRcuValues["EnergyPerformanceBias"].Add("Power_Savings_Mode", "Power Savings Mode");

            //POWER_MODE
            oar.ParameterMapToRcuName.Add("DynamicPowerSavingsModeResponse", new List<string>() { "191" });  // Define the mapping Rcu value of the parameter.
            oar.ParameterMapConrepValueToRcuValues.Add("DynamicPowerSavingsModeResponse", new Dictionary<string, string>());
           
            oar.ParameterMapToRcuName.Add("CollaborativePowerControl", new List<string>() { "192" });  // Define the mapping Rcu value of the parameter.
            oar.ParameterMapConrepValueToRcuValues.Add("CollaborativePowerControl", new Dictionary<string, string>());


            // Define the mapping file between the parameters and the Conrep file
            oar.ParameterMapToConrepName.Add("IntelMinimumProcessorIdlePowerState", new List<string>() { "Intel_Minimum_Processor_Idle_Power_State" });  // Define the mapping Conrep file
            oar.ParameterMapToConrepName.Add("AMDMinimumProcessorIdlePowerState", new List<string>() { "AMD_Minimum_Processor_Idle_Power_State" });  // Define the mapping Conrep file
            oar.ParameterMapToConrepName.Add("MinimumProcessorIdlePowerPackageState", new List<string>() { "Intel_Minimum_Processor_Idle_Power_Package_State" }); // Define the mapping Conrep file
            // EnergyPerformanceBias is registered only under the Gen9 Conrep name, while
            // ProcessCommand picks Energy_Performance_Bias on platform 8 when it saves.
            oar.ParameterMapToConrepName.Add("EnergyPerformanceBias", new List<string>() { "Energy_Performance_Bias_Gen9" });  // Define the mapping Conrep file
            oar.ParameterMapToConrepName.Add("DynamicPowerSavingsModeResponse", new List<string>() { "Dynamic_Power_Savings_Mode_Response" });  // Define the mapping Conrep file
            oar.ParameterMapToConrepName.Add("CollaborativePowerControl", new List<string>() { "Collaborative_Power_Control" });  // Define the mapping Conrep file

        }
        #endregion

        #region Override methods
        /// <summary>
        /// Registers each parameter as a separate one-name list with the base class. These same
        /// strings are the keys that ProcessCommand and InitAllOtherParameterProperties use.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "IntelMinimumProcessorIdlePowerState" });
            this.AddParameterList(new List<string> { "AMDMinimumProcessorIdlePowerState" });
            this.AddParameterList(new List<string> { "MinimumProcessorIdlePowerPackageState" });
            this.AddParameterList(new List<string> { "EnergyPerformanceBias" });
            this.AddParameterList(new List<string> { "DynamicPowerSavingsModeResponse" });
            this.AddParameterList(new List<string> { "CollaborativePowerControl" });
        }
        /// <summary>
        /// For each registered name, fetches its ParameterDetail from m_InputData, marks it as not
        /// needing input, and replaces its accepted values with a fresh InsertedStringDictionary of
        /// name-to-value pairs.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pDetail = new ParameterDetail();

            pDetail = (ParameterDetail)this.m_InputData["IntelMinimumProcessorIdlePowerState"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("C6_State", "C6_State");
            pDetail.parameterValidateValues.Add("C3_State", "C3_State");
            pDetail.parameterValidateValues.Add("C1E_State", "C1E_State");
            pDetail.parameterValidateValues.Add("No_C-States", "No_C-States");

            pDetail = new ParameterDetail();
            pDetail = (ParameterDetail)this.m_InputData["AMDMinimumProcessorIdlePowerState"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("C6_State", "C6_State");
            pDetail.parameterValidateValues.Add("C1E_State", "C1E_State");
            pDetail.parameterValidateValues.Add("No_C-States", "No_C-States");
            
            pDetail = new ParameterDetail();
            pDetail = (ParameterDetail)this.m_InputData["MinimumProcessorIdlePowerPackageState"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("Package_C6_State", "Package_C6_State");
            // The stored value is the spaced 'Package C3 State', which matches the key used in the
            // Conrep-to-Rcu map. Every other entry here stores its key unchanged.
            pDetail.parameterValidateValues.Add("Package_C3_State", "Package C3 State");
            pDetail.parameterValidateValues.Add("No_Package_State", "No_Package_State");

            pDetail = new ParameterDetail();
            pDetail = (ParameterDetail)this.m_InputData["EnergyPerformanceBias"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("Maximum_Performance", "Maximum_Performance");
            pDetail.parameterValidateValues.Add("Balanced_Performance", "Balanced_Performance");
            pDetail.parameterValidateValues.Add("Balanced_Power", "Balanced_Power");
            pDetail.parameterValidateValues.Add("Power_Savings_Mode", "Power_Savings_Mode");

            pDetail = new ParameterDetail();
            pDetail = (ParameterDetail)this.m_InputData["DynamicPowerSavingsModeResponse"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("Fast", "Fast");
            // These two values match the property's ValidateSet. Slow is the one that
            // ProcessCommand may rewrite to Slow_Gen8 on platform 8.
            pDetail.parameterValidateValues.Add("Slow", "Slow");

            pDetail = new ParameterDetail();
            pDetail = (ParameterDetail)this.m_InputData["CollaborativePowerControl"];
            pDetail.parameterNeedInput = false;
            pDetail.parameterValidateValues = new InsertedStringDictionary();
            // Define the accepted value of the parameter.
            pDetail.parameterValidateValues.Add("Enabled", "Enabled");
            pDetail.parameterValidateValues.Add("Disabled", "Disabled");
        }
        #endregion
    }
}
