/*
 * Sets up to five memory options per server record: bus frequency, channel interleaving, memory
 * interleaving, DIMM voltage preference and power savings mode. Each record first goes through
 * local checks on the platform number and processor manufacturer, and a rejected parameter stops
 * the record before any server call. A record that passes gets its parameter maps filled, five
 * server-specific input checks and one get command. Each supplied value is then staged with
 * SaveConrepValue under a setting name that depends on the manufacturer or platform. Failed saves
 * are gathered into one comma-separated message, and a final set command runs only if the record
 * is still OK.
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
    [Cmdlet(VerbsCommon.Set, "CYBEZOMemoryPower")]
    public class SetCYBEZOMemoryPower : HPBIOSGetSetCmdletBase
    {

        private object m_MaximumMemoryBusFrequency;
        /// <summary>
        /// Accepts Auto or a bare number; InitAllOtherParameterProperties pairs each number with a
        /// text ending in MHz, e.g. "1333" with "1333MHz".
        /// </summary>
        [ValidateSet("Auto", "800", "1066", "1333", "1600", "1867", "2133")]        
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object MaximumMemoryBusFrequency
        {
            get { return m_MaximumMemoryBusFrequency; }
            set { m_MaximumMemoryBusFrequency = value; }
        }

        private object m_ChannelInterleaving;
        [ValidateSet("Enabled", "Disabled")]       
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object ChannelInterleaving
        {
            get { return m_ChannelInterleaving; }
            set { m_ChannelInterleaving = value; }
        }


        /// <summary>
        /// On Intel, "Channel_Interleaving" is renamed before saving; on AMD, "Full_Interleaving"
        /// is rejected in the local checks.
        /// </summary>
        private object m_MemoryInterleaving;
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("No_Interleaving", "Channel_Interleaving", "Full_Interleaving")]
        public object MemoryInterleaving
        {
            get { return m_MemoryInterleaving; }
            set { m_MemoryInterleaving = value; }
        }


        private object m_DIMMVoltagePreference;
        [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Optimized_for_Power", "Optimized_for_Performance")]
        public object DIMMVoltagePreference
        {
            get { return m_DIMMVoltagePreference; }
            set { m_DIMMVoltagePreference = value; }
        }

        private object m_MemoryPowerSavingsMode;
        [Parameter(Position = 5, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Balanced", "Maximum_Performance")]
        public object MemoryPowerSavingsMode
        {
            get { return m_MemoryPowerSavingsMode; }
            set { m_MemoryPowerSavingsMode = value; }
        }


        public SetCYBEZOMemoryPower()
        {
            // Flags the cmdlet as a SET-type cmdlet for the base class.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }


        protected override void ProcessCommand(List<HPBIOSRecord> CYBEZORecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    // The number is only compared with 8 and 7 below: under 8 rejects
                    // ChannelInterleaving and MemoryPowerSavingsMode, and 7 or lower picks the AMD
                    // memory interleaving name without the Gen8 suffix.
                    int nServerPlatForm = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    // Upper-cased and trimmed for the Contains tests; a manufacturer containing
                    // neither "AMD" nor "INTEL" passes the AMD checks but later takes the
                    // non-Intel setting names.
                    string strProcessMan = oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim();

                    // Collects the parameters rejected by the local checks, before any server
                    // call, as a comma-separated list.
                    string strNotFoundServerPlatformParameter = null;
                    // Collects the parameters whose SaveConrepValue call returned false, built the
                    // same comma-separated way.
                    string strNotMatchPlatformParameter = null;

                    if (oar.Parameters["ChannelInterleaving"] != null)
                    {
                            // Because of this check, ChannelInterleaving reaches the staging code
                            // only with a non-AMD processor and platform 8 or above.
                            if (nServerPlatForm < 8 || strProcessMan.Contains("AMD"))
                            {
                                oar.ConrepName.Add("Channel_Interleaving_Gen8");
                                oar.Status = SelviDortatus.Error;
                                strNotFoundServerPlatformParameter = "ChannelInterleaving";
                            } 
                    }

                    if (oar.Parameters["MemoryInterleaving"] != null)
                    {
                        // This case gets its own fixed English message and is not added to the
                        // platform list, so on its own it produces only that message.
                        if (strProcessMan.Contains("AMD") && oar.Parameters["MemoryInterleaving"].ToString().Equals("Full_Interleaving"))
                        {
                            oar.ConrepName.Add("AMD_Memory_Interleaving");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(@"Value Full_Interleaving is not applicable for MemoryInterleaving on AMD processor servers.");
                        }
                    }

                    if (oar.Parameters["MemoryPowerSavingsMode"] != null)
                    {
                        if (nServerPlatForm < 8)
                        {
                            oar.ConrepName.Add("Memory_Power_Savings_Mode");
                            oar.Status = SelviDortatus.Error;
                            // Appends after a comma, so platform 7 with both parameters gives
                            // "ChannelInterleaving, MemoryPowerSavingsMode".
                            if (strNotFoundServerPlatformParameter == null)
                            {
                                strNotFoundServerPlatformParameter = "MemoryPowerSavingsMode";
                            }
                            else
                            {
                                strNotFoundServerPlatformParameter = String.Format("{0}, MemoryPowerSavingsMode", strNotFoundServerPlatformParameter);
                            }

                        }
                    }

                    // Any local rejection skips all remaining work for the record, including
                    // parameters that passed; the platform message is added only when the platform
                    // list is not null.
                    if (oar.Status == SelviDortatus.Error)
                    {
                        if (strNotFoundServerPlatformParameter != null)
                        {
                            oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strNotFoundServerPlatformParameter));
                        }
                        continue;
                    }

                    InitInputMapping(oar);
                    // The || chain stops at the first false check, so later checks are not run and
                    // the record gets no get or set call.
                    if (!CheckInputByServSpecific(oar, "ChannelInterleaving") ||
                        !CheckInputByServSpecific(oar, "MemoryInterleaving") ||
                        !CheckInputByServSpecific(oar, "DIMMVoltagePreference") ||
                        !CheckInputByServSpecific(oar, "MemoryPowerSavingsMode") ||
                        !CheckInputByServSpecific(oar, "MaximumMemoryBusFrequency")
                       )
                    {
                        continue;
                    }


                    List<String> lstGeneratedOutput = new List<string>();
                    // One get serves all staging below, except that the intermediate set on Intel
                    // is followed by a fresh get.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    // This is the first staged parameter, so strNotMatchPlatformParameter is still
                    // null here and is assigned directly.
                    if (oar.Parameters["MaximumMemoryBusFrequency"] != null)
                    {
                        oar.ConrepName.Add("Maximum_Memory_Bus_Frequency");
                        if (SaveConrepValue(oar, ref lstGeneratedOutput, "MaximumMemoryBusFrequency", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["MaximumMemoryBusFrequency"].ToString()))
                        {
                            oar.Result = lstGeneratedOutput;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            strNotMatchPlatformParameter = "MaximumMemoryBusFrequency";
                        }
                    }
                    if (oar.Parameters["ChannelInterleaving"] != null)
                    {
                            oar.ConrepName.Add("Channel_Interleaving_Gen8");
                            if (SaveConrepValue(oar, ref lstGeneratedOutput, "ChannelInterleaving", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ChannelInterleaving"].ToString()))
                            {
                                oar.Result = lstGeneratedOutput;
                                // Runs only after a successful ChannelInterleaving save when
                                // MemoryInterleaving is also given on Intel. It issues an
                                // intermediate set before MemoryInterleaving is staged, and both
                                // parameters use the entry "187" in InitInputMapping.
                                if (oar.Parameters["MemoryInterleaving"] != null && strProcessMan.Contains("INTEL"))
                                {
                                    String strMessage2 = "";
                                    HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                                    // A fresh get follows only if the load output reports success;
                                    // otherwise the record is marked Error and the final set at
                                    // the end is skipped.
                                    if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref  strMessage2))
                                    {
                                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);                                        
                                    }
                                    else
                                    {
                                        oar.Status = SelviDortatus.Error;
                                        oar.ListMessage.Add(strMessage2);
                                    }
                                }
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                // The first failure is stored as is and later ones are appended
                                // after a comma, e.g. "MaximumMemoryBusFrequency,
                                // ChannelInterleaving".
                                if (strNotMatchPlatformParameter == null)
                                {
                                    strNotMatchPlatformParameter = "ChannelInterleaving";
                                }
                                else
                                {
                                    strNotMatchPlatformParameter = String.Format("{0}, ChannelInterleaving", strNotMatchPlatformParameter);
                                }
                            }
                    }
                    if (oar.Parameters["MemoryInterleaving"] != null)
                    {
                        if (strProcessMan.Contains("INTEL"))
                        {
                            oar.ConrepName.Add("Memory_Interleaving");
                            // Overwrites the value in oar.Parameters, so "Channel_Interleaving" is
                            // saved as "Channel_Only_Interleaving"; "No_Interleaving" and
                            // "Full_Interleaving" pass unchanged.
                            if (oar.Parameters["MemoryInterleaving"].ToString().Equals("Channel_Interleaving"))
                            {
                                oar.Parameters["MemoryInterleaving"] = "Channel_Only_Interleaving";
                            }
                        }
                        else
                        {
                            // Only non-Intel processors reach here, and "Full_Interleaving" was
                            // already rejected for AMD; platform 7 or lower uses the name without
                            // the Gen8 suffix.
                            if (nServerPlatForm <= 7)
                            {
                                oar.ConrepName.Add("AMD_Memory_Interleaving");
                            }
                            else
                            {
                                oar.ConrepName.Add("AMD_Memory_Interleaving_Gen8");
                            }
                        }

                        // The save targets the name just appended, read back as the last element
                        // of ConrepName, whichever branch added it.
                        if (SaveConrepValue(oar, ref lstGeneratedOutput, "MemoryInterleaving", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["MemoryInterleaving"].ToString()))
                        {
                            oar.Result = lstGeneratedOutput;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strNotMatchPlatformParameter == null)
                            {
                                strNotMatchPlatformParameter = "MemoryInterleaving";
                            }
                            else
                            {
                                strNotMatchPlatformParameter = String.Format("{0}, MemoryInterleaving", strNotMatchPlatformParameter);
                            }
                        }
                    }
                    if (oar.Parameters["DIMMVoltagePreference"] != null)
                    {
                        // Any manufacturer string without "INTEL" uses the AMD setting name.
                        if (strProcessMan.Contains("INTEL"))
                        {
                            oar.ConrepName.Add("Intel_DIMM_Voltage_Preference");

                        }
                        else
                        {
                            oar.ConrepName.Add("AMD_DIMM_Voltage_Preference");

                        }

                        if (SaveConrepValue(oar, ref lstGeneratedOutput, "DIMMVoltagePreference", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["DIMMVoltagePreference"].ToString()))
                        {
                            oar.Result = lstGeneratedOutput;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strNotMatchPlatformParameter == null)
                            {
                                strNotMatchPlatformParameter = "DIMMVoltagePreference";
                            }
                            else
                            {
                                strNotMatchPlatformParameter = String.Format("{0}, DIMMVoltagePreference", strNotMatchPlatformParameter);
                            }
                        }
                    }
                    if (oar.Parameters["MemoryPowerSavingsMode"] != null)
                    {
                        // Reaching here means the platform number is 8 or above, since lower
                        // platforms were rejected before staging.
                        oar.ConrepName.Add("Memory_Power_Savings_Mode");
                        if (SaveConrepValue(oar, ref lstGeneratedOutput, "MemoryPowerSavingsMode", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["MemoryPowerSavingsMode"].ToString()))
                        {
                            oar.Result = lstGeneratedOutput;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (strNotMatchPlatformParameter == null)
                            {
                                strNotMatchPlatformParameter = "MemoryPowerSavingsMode";
                            }
                            else
                            {
                                strNotMatchPlatformParameter = String.Format("{0}, MemoryPowerSavingsMode", strNotMatchPlatformParameter);
                            }
                        }
                    }

                    // A message already on the record, such as one from a failed intermediate
                    // load, suppresses the generic platform message naming the failed parameters.
                    if (strNotMatchPlatformParameter != null && oar.ListMessage.Count == 0)
                    {
                        oar.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strNotMatchPlatformParameter));
                    }

                    // Runs only if no save and no intermediate load marked the record Error;
                    // otherwise nothing staged is written by this call.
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
                }
                catch (Exception ex)
                {
                    // The exception is stored, Status is left as it was, and the loop moves to the
                    // next record.
                    oar.RecordException = ex;
                    continue;
                }
            }
        }
        /// <summary>
        /// Registers, for each parameter, an entry number, a map from accepted value to display
        /// text, and a setting name. The frequency and ChannelInterleaving value maps stay empty,
        /// and ChannelInterleaving and MemoryInterleaving share the entry "187".
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("MaximumMemoryBusFrequency", new List<string> { "159" });
            oar.ParameterMapConrepValueToRcuValues.Add("MaximumMemoryBusFrequency", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("ChannelInterleaving", new List<string> { "187" });
            oar.ParameterMapConrepValueToRcuValues.Add("ChannelInterleaving", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("MemoryInterleaving", new List<string> { "187" });
            oar.ParameterMapConrepValueToRcuValues.Add("MemoryInterleaving", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["MemoryInterleaving"].Add("No_Interleaving", "No Interleaving");
            oar.ParameterMapConrepValueToRcuValues["MemoryInterleaving"].Add("Channel_Interleaving", "Channel Interleaving");
            oar.ParameterMapConrepValueToRcuValues["MemoryInterleaving"].Add("Full_Interleaving", "Full Interleaving");

            oar.ParameterMapToRcuName.Add("DIMMVoltagePreference", new List<string> { "293" });
            oar.ParameterMapConrepValueToRcuValues.Add("DIMMVoltagePreference", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["DIMMVoltagePreference"].Add("Optimized_for_Power", "Optimized for Power");
            oar.ParameterMapConrepValueToRcuValues["DIMMVoltagePreference"].Add("Optimized_for_Performance", "Optimized for Performance");

            oar.ParameterMapToRcuName.Add("MemoryPowerSavingsMode", new List<string> { "314" });
            oar.ParameterMapConrepValueToRcuValues.Add("MemoryPowerSavingsMode", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["MemoryPowerSavingsMode"].Add("Balanced", "Balanced");
            oar.ParameterMapConrepValueToRcuValues["MemoryPowerSavingsMode"].Add("Maximum_Performance", "Maximum Performance");

            oar.ParameterMapToConrepName.Add("MaximumMemoryBusFrequency", new List<string> { "Maximum_Memory_Bus_Frequency" });
            oar.ParameterMapToConrepName.Add("ChannelInterleaving", new List<string> { "Channel_Interleaving_Gen8" });
            oar.ParameterMapToConrepName.Add("MemoryPowerSavingsMode", new List<string> { "Memory_Power_Savings_Mode" });
            // MemoryInterleaving and DIMMVoltagePreference get Intel or AMD setting names by the
            // same upper-case Contains test used in ProcessCommand.
            if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Trim().Contains("INTEL"))
            {
                oar.ParameterMapToConrepName.Add("MemoryInterleaving", new List<string> { "Memory_Interleaving" });
                oar.ParameterMapToConrepName.Add("DIMMVoltagePreference", new List<string> { "Intel_DIMM_Voltage_Preference" });
            }
            else
            {
                oar.ParameterMapToConrepName.Add("MemoryInterleaving", new List<string> { "AMD_Memory_Interleaving_Gen8" });
                oar.ParameterMapToConrepName.Add("DIMMVoltagePreference", new List<string> { "AMD_DIMM_Voltage_Preference" });
            }
        }
        /// <summary>
        /// One call per name; InitAllOtherParameterProperties reads each of these names back from
        /// m_InputData.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<string> { "MaximumMemoryBusFrequency" });
            this.AddParameterList(new List<string> { "ChannelInterleaving" });
            this.AddParameterList(new List<string> { "MemoryInterleaving" });
            this.AddParameterList(new List<string> { "DIMMVoltagePreference" });
            this.AddParameterList(new List<string> { "MemoryPowerSavingsMode" });
        }
        protected override void InitAllOtherParameterProperties()
        {
            // All five parameters are marked as not requiring input, unlike the single-parameter
            // cmdlets in the other files.
            ParameterDetail parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["MaximumMemoryBusFrequency"];
            parameterDetail.parameterNeedInput = false;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Auto", "Auto");
            parameterDetail.parameterValidateValues.Add("800", "800MHz");
            parameterDetail.parameterValidateValues.Add("1066", "1066MHz");
            parameterDetail.parameterValidateValues.Add("1333", "1333MHz");
            parameterDetail.parameterValidateValues.Add("1600", "1600MHz");
            parameterDetail.parameterValidateValues.Add("1867", "1867MHz");
            parameterDetail.parameterValidateValues.Add("2133", "2133MHz");

            // Each block fetches the detail for the next name and replaces its accepted values
            // with a fresh dictionary.
            parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["ChannelInterleaving"];
            parameterDetail.parameterNeedInput = false;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            parameterDetail.parameterValidateValues.Add("Disabled", "Disabled");

            parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["MemoryInterleaving"];
            parameterDetail.parameterNeedInput = false;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("No_Interleaving", "No_Interleaving");
            parameterDetail.parameterValidateValues.Add("Channel_Interleaving", "Channel_Interleaving");
            parameterDetail.parameterValidateValues.Add("Full_Interleaving", "Full_Interleaving");

            parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["DIMMVoltagePreference"];
            parameterDetail.parameterNeedInput = false;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Optimized_for_Power", "Optimized_for_Power");
            parameterDetail.parameterValidateValues.Add("Optimized_for_Performance", "Optimized_for_Performance");

            parameterDetail = new ParameterDetail();
            parameterDetail = (ParameterDetail)m_InputData["MemoryPowerSavingsMode"];
            parameterDetail.parameterNeedInput = false;
            parameterDetail.parameterValidateValues = new InsertedStringDictionary();
            parameterDetail.parameterValidateValues.Add("Balanced", "Balanced");
            parameterDetail.parameterValidateValues.Add("Maximum_Performance", "Maximum_Performance");
        }
    }
}
