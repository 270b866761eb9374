/*
 * Implements a PowerShell Set cmdlet that writes up to eight BIOS availability settings to each
 * target record. For every record, ProcessCommand first refuses POSTF1Prompt on platform numbers
 * above 8. It then fills the record's parameter maps through InitInputMapping, runs
 * CheckInputByServSpecific for each parameter, and loads the current conrep data with
 * ExecuteGetCommand. Each supplied parameter is staged with SaveConrepValue under a conrep name
 * appended to the record's ConrepName list; a failure marks the record Error and adds the
 * parameter's name to failParas. ExecuteSetCommand runs only while the record is still OK, and its
 * output file is checked afterwards; InitAllOtherParameterProperties reads a ParameterDetail from
 * m_InputData for each name InitAllOtherParameters registers, so those entries must exist by then.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// Every parameter is typed Object but limited by ValidateSet, so PowerShell rejects any value
    /// outside the listed names before ProcessCommand sees it. None is mandatory, and
    /// ProcessCommand acts only on parameters whose entry in the record's Parameters collection is
    /// non-null.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "CYBEZOServerAvailability")]
    public class SetCYBEZOServerAvailability : HPBIOSGetSetCmdletBase
    {
        public SetCYBEZOServerAvailability()
        {
            // Set in the constructor, so the CmdletType value is already in place before any
            // base-class processing can run.
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Backing store for ASR; it stays null when the parameter is not bound.
        /// </summary>
        private Object m_ASR;

        [ValidateSet("Enabled", "Disabled")]
        [Parameter(
            Position = 1,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ASR
        {
            get { return m_ASR; }
            set { m_ASR = value; }
        }


        private Object m_ASRTimeout;

        /// <summary>
        /// The accepted names use underscores instead of spaces; ProcessCommand turns '10_Minutes'
        /// into '10 Minutes' before staging it.
        /// </summary>
        [ValidateSet("5_Minutes", "10_Minutes", "15_Minutes", "20_Minutes", "30_Minutes")]
        [Parameter(
            Position = 2,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ASRTimeout
        {
            get { return m_ASRTimeout; }
            set { m_ASRTimeout = value; }
        }


        private Object m_POSTF1Prompt;

        /// <summary>
        /// The binder accepts this on any platform, but ProcessCommand refuses the whole record
        /// when POSTF1Prompt is given and the platform number is above 8.
        /// </summary>
        [ValidateSet("Enabled", "Disabled", "Delayed")]
        [Parameter(
            Position = 3,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object POSTF1Prompt
        {
            get { return m_POSTF1Prompt; }
            set { m_POSTF1Prompt = value; }
        }


        private Object m_ThermalShutdown;

        [ValidateSet("Enabled", "Disabled")]
        [Parameter(
            Position = 4,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object ThermalShutdown
        {
            get { return m_ThermalShutdown; }
            set { m_ThermalShutdown = value; }
        }


        private Object m_WakeOnLAN;

        [ValidateSet("Enabled", "Disabled")]
        [Parameter(
            Position = 5,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object WakeOnLAN
        {
            get { return m_WakeOnLAN; }
            set { m_WakeOnLAN = value; }
        }


        private Object m_PowerButton;

        [ValidateSet("Enabled", "Disabled")]
        [Parameter(
            Position = 6,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object PowerButton
        {
            get { return m_PowerButton; }
            set { m_PowerButton = value; }
        }


        private Object m_PowerOnDelay;

        /// <summary>
        /// ProcessCommand passes these names through unchanged; InitInputMapping holds a table
        /// pairing each one with another string, such as '15_Second' with '15'.
        /// </summary>
        [ValidateSet("No_Delay", "Random", "15_Second", "30_Second", "45_Second", "60_Second")]
        [Parameter(
            Position = 7,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object PowerOnDelay
        {
            get { return m_PowerOnDelay; }
            set { m_PowerOnDelay = value; }
        }


        private Object m_AutomaticPowerOn;
 
        /// <summary>
        /// The conrep setting written for this value depends on the platform: 7 or lower uses
        /// Automatic_Poweron, anything higher uses Automatic_Poweron_Gen8.
        /// </summary>
        [ValidateSet("Always_Power_On", "Always_Remain_Off", "Restore_Last_Power_State")]
        [Parameter(
            Position = 8,
            ValueFromPipelineByPropertyName = true,
            Mandatory = false)]
        public Object AutomaticPowerOn
        {
            get { return m_AutomaticPowerOn; }
            set { m_AutomaticPowerOn = value; }
        }

        /// <summary>
        /// Each record is handled on its own: a rejection or exception on one record only changes
        /// that record's Status, ListMessage or RecordException, and the loop moves on. The foreach
        /// casts every element of CYBEZORecords to HPBIOSSSHConnectionRecord, and that cast sits
        /// outside the try block.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> CYBEZORecords)
        {
            foreach (HPBIOSSSHConnectionRecord oar in CYBEZORecords)
            {
                try
                {
                    // The platform number drives two decisions below: POSTF1Prompt is refused
                    // above 8, and AutomaticPowerOn picks its conrep name by comparing against 7.
                    int platformNum = HPBIOSUtil.GetServerPlatformNum(oar.Connection.ConnectionInfo.OriginatingPlatform);
                    if (oar.Parameters["POSTF1Prompt"] != null)
                    {
                        // Example: platform 9 with POSTF1Prompt supplied gets Error and the
                        // platform message naming POSTF1Prompt, and no other parameter of that
                        // record is applied, even valid ones. Platform 8 carries on normally.
                        if (platformNum > 8)
                        {
                            oar.ConrepName.Add("POST_F1_Prompt");
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "POSTF1Prompt"));
                            continue;
                        }
                    }
                    // Fills the record's lookup tables before the checks and saves below, which
                    // are all given the same record.
                    InitInputMapping(oar);
                    // The checks are chained with ||, so evaluation stops at the first parameter
                    // that fails. The record is then skipped before ExecuteGetCommand runs, so
                    // nothing is loaded or written for it.
                    if (!CheckInputByServSpecific(oar, "ASR") || !CheckInputByServSpecific(oar, "ASRTimeout") || !CheckInputByServSpecific(oar, "POSTF1Prompt")
                        || !CheckInputByServSpecific(oar, "ThermalShutdown") || !CheckInputByServSpecific(oar, "WakeOnLAN") || !CheckInputByServSpecific(oar, "PowerButton")
                        || !CheckInputByServSpecific(oar, "PowerOnDelay")|| !CheckInputByServSpecific(oar, "AutomaticPowerOn"))
                    {
                        continue;
                    }

                    // failParas collects the names of parameters whose staging failed,
                    // comma-separated, for example 'ASR, WakeOnLAN'. ListResultSet is one list
                    // shared by every SaveConrepValue call for this record.
                    StringBuilder failParas = new StringBuilder();
                    List<string> ListResultSet = new List<string>();
                    //Call get cmd to load conrep xml
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                    // Each block below follows the same pattern: append the conrep name, pass the
                    // last ConrepName element to SaveConrepValue, and on success point Result at
                    // the shared ListResultSet. The blocks run even after an earlier failure, so
                    // every failing parameter ends up named in failParas.
                    if (oar.Parameters["ASR"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("ASR");
                        // The conrep name is read back as the last ConrepName element, which is
                        // the one appended on the line above.
                        bRet = SaveConrepValue(oar, ref ListResultSet, "ASR", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ASR"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            // No comma check is needed here: ASR is the first block, so failParas
                            // is always empty at this point.
                            failParas.Append("ASR");
                        }
                    }
                    if (oar.Parameters["ASRTimeout"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("ASR_Timeout");
                        // Underscores become spaces, so '30_Minutes' is saved as '30 Minutes', the
                        // same spelling used as the value in InitAllOtherParameterProperties.
                        bRet = SaveConrepValue(oar, ref ListResultSet, "ASRTimeout", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ASRTimeout"].ToString().Replace("_", " "));
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            // A comma is prefixed only when an earlier parameter has already
                            // failed, so two failures read 'ASR, ASRTimeout'.
                            if (failParas.Length == 0)
                            {
                                failParas.Append("ASRTimeout");
                            }
                            else
                            {
                                failParas.Append(", ASRTimeout");
                            }
                        }
                    }
                    if (oar.Parameters["POSTF1Prompt"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("POST_F1_Prompt");
                        // Reaching this point with POSTF1Prompt set means the platform number is 8
                        // or lower, because higher ones were skipped at the top of the loop.
                        bRet = SaveConrepValue(oar, ref ListResultSet, "POSTF1Prompt", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["POSTF1Prompt"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("POSTF1Prompt");
                            }
                            else
                            {
                                failParas.Append(", POSTF1Prompt");
                            }                        
                        }
                    }
                    if (oar.Parameters["ThermalShutdown"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("Thermal_Shutdown");
                        bRet = SaveConrepValue(oar, ref ListResultSet, "ThermalShutdown", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["ThermalShutdown"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("ThermalShutdown");
                            }
                            else
                            {
                                failParas.Append(", ThermalShutdown");
                            }
                        }
                    }
                    if (oar.Parameters["WakeOnLAN"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("System_WOL");
                        bRet = SaveConrepValue(oar, ref ListResultSet, "WakeOnLAN", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["WakeOnLAN"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("WakeOnLAN");
                            }
                            else
                            {
                                failParas.Append(", WakeOnLAN");
                            }
                        }
                    }
                    if (oar.Parameters["PowerButton"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("ACPI_Power_Button");
                        bRet = SaveConrepValue(oar, ref ListResultSet, "PowerButton", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["PowerButton"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("PowerButton");
                            }
                            else
                            {
                                failParas.Append(", PowerButton");
                            }
                        }
                    }
                    // AutomaticPowerOn is staged before PowerOnDelay, so when both fail it is
                    // listed first in failParas.
                    if (oar.Parameters["AutomaticPowerOn"] != null)
                    {
                        bool bRet = false;
                        // Example: platform 7 writes Automatic_Poweron, while platform 8 writes
                        // Automatic_Poweron_Gen8.
                        if (platformNum <= 7)
                        {
                            oar.ConrepName.Add("Automatic_Poweron");
                        }
                        else
                        {
                            oar.ConrepName.Add("Automatic_Poweron_Gen8");
                        }
                        
                        // The raw name such as 'Restore_Last_Power_State' is passed as the value;
                        // ASRTimeout is the only parameter this method rewrites.
                        bRet = SaveConrepValue(oar, ref ListResultSet, "AutomaticPowerOn", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AutomaticPowerOn"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("AutomaticPowerOn");
                            }
                            else
                            {
                                failParas.Append(", AutomaticPowerOn");
                            }
                        }
                    }
                    if (oar.Parameters["PowerOnDelay"] != null)
                    {
                        bool bRet = false;
                        oar.ConrepName.Add("Power-On_Delay");
                        bRet = SaveConrepValue(oar, ref ListResultSet, "PowerOnDelay", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["PowerOnDelay"].ToString());
                        if (bRet)
                        {
                            oar.Result = ListResultSet;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (failParas.Length == 0)
                            {
                                failParas.Append("PowerOnDelay");
                            }
                            else
                            {
                                failParas.Append(", PowerOnDelay");
                            }
                        }
                    }
                    // Set runs only while Status is still OK. Any failure above sets Error, which
                    // skips the write for the whole record rather than sending the parameters that
                    // did succeed.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        //Do Set is there is no error hanpened above
                        string loadResult = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                        // The outcome of ExecuteSetCommand is judged from the conrep output file;
                        // a failed load turns the record to Error and adds the text
                        // CheckLoadConrepStatus left in loadResult.
                        if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref loadResult))
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(loadResult);                        
                        }
                    }
                    else
                    {                        
                        // A message already on the record takes precedence, so the generic
                        // platform message is added only when nothing has been reported yet.
                        if (oar.ListMessage.Count == 0)
                        {
                            // failParas is a StringBuilder that string.Format renders through
                            // ToString, giving for example 'ASR, PowerButton' inside the message.
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), failParas));
                        }                       
                    }
                }
                catch (Exception e)
                {
                    // The exception is stored on the record instead of being rethrown, so the
                    // remaining records are still processed.
                    oar.RecordException = e;
                    continue;
                }
            }
        }

        /// <summary>
        /// Create the parameter and conrep mapping which not same for DL and SL
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            //========== ASR
            oar.ParameterMapToRcuName.Add("ASR", new List<string>() { "49" });
            // Every parameter gets an entry in ParameterMapConrepValueToRcuValues even when its
            // dictionary stays empty, as ASR's does. Only PowerOnDelay and AutomaticPowerOn
            // receive value pairs.
            oar.ParameterMapConrepValueToRcuValues.Add("ASR", new Dictionary<string, string>());

            //========== ASRTimeout
            oar.ParameterMapToRcuName.Add("ASRTimeout", new List<string>() { "50" });
            oar.ParameterMapConrepValueToRcuValues.Add("ASRTimeout", new Dictionary<string, string>());

            //========== POSTF1Prompt
            oar.ParameterMapToRcuName.Add("POSTF1Prompt", new List<string>() { "18" });
            oar.ParameterMapConrepValueToRcuValues.Add("POSTF1Prompt", new Dictionary<string, string>());

            //========== ThermalShutdown
            oar.ParameterMapToRcuName.Add("ThermalShutdown", new List<string>() { "91" });
            oar.ParameterMapConrepValueToRcuValues.Add("ThermalShutdown", new Dictionary<string, string>());

            //========== WakeOnLAN
            oar.ParameterMapToRcuName.Add("WakeOnLAN", new List<string>() { "63" });
            oar.ParameterMapConrepValueToRcuValues.Add("WakeOnLAN", new Dictionary<string, string>());

            //========== PowerButton
            oar.ParameterMapToRcuName.Add("PowerButton", new List<string>() { "137" });
            oar.ParameterMapConrepValueToRcuValues.Add("PowerButton", new Dictionary<string, string>());

            //========== PowerOnDelay
            oar.ParameterMapToRcuName.Add("PowerOnDelay", new List<string>() { "150" });
            oar.ParameterMapConrepValueToRcuValues.Add("PowerOnDelay", new Dictionary<string, string>());
            // Each accepted PowerOnDelay name is paired with another string: 'No_Delay' with 'No
            // Delay', '45_Second' with '45', and 'Random' with itself.
            oar.ParameterMapConrepValueToRcuValues["PowerOnDelay"].Add("No_Delay", "No Delay");
            oar.ParameterMapConrepValueToRcuValues["PowerOnDelay"].Add("15_Second", "15");
            oar.ParameterMapConrepValueToRcuValues["PowerOnDelay"].Add("30_Second", "30");
            oar.ParameterMapConrepValueToRcuValues["PowerOnDelay"].Add("45_Second", "45");
            oar.ParameterMapConrepValueToRcuValues["PowerOnDelay"].Add("60_Second", "60");
            oar.ParameterMapConrepValueToRcuValues["PowerOnDelay"].Add("Random", "Random");

            //========== AutomaticPowerOn
            oar.ParameterMapToRcuName.Add("AutomaticPowerOn", new List<string>() { "136" });
            oar.ParameterMapConrepValueToRcuValues.Add("AutomaticPowerOn", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["AutomaticPowerOn"].Add("Always_Power_On", "Always Power On");
            oar.ParameterMapConrepValueToRcuValues["AutomaticPowerOn"].Add("Always_Remain_Off", "Always Remain Off");
            // Restore_Last_Power_State pairs with the short form 'Last', not with a spaced copy of
            // its own name like the other two.
            oar.ParameterMapConrepValueToRcuValues["AutomaticPowerOn"].Add("Restore_Last_Power_State", "Last");

            // ParameterMapToConrepName gives each parameter one conrep name, such as WakeOnLAN to
            // System_WOL and PowerButton to ACPI_Power_Button, the same names ProcessCommand
            // appends for them.
            oar.ParameterMapToConrepName.Add("ASR", new List<string>() { "ASR" });
            oar.ParameterMapToConrepName.Add("ASRTimeout", new List<string>() { "ASR_Timeout" });
            oar.ParameterMapToConrepName.Add("POSTF1Prompt", new List<string>() { "POST_F1_Prompt" });
            oar.ParameterMapToConrepName.Add("ThermalShutdown", new List<string>() { "Thermal_Shutdown" });
            oar.ParameterMapToConrepName.Add("WakeOnLAN", new List<string>() { "System_WOL" });
            oar.ParameterMapToConrepName.Add("PowerButton", new List<string>() { "ACPI_Power_Button" });
            oar.ParameterMapToConrepName.Add("AutomaticPowerOn", new List<string>() { "Automatic_Poweron_Gen8" });
            oar.ParameterMapToConrepName.Add("PowerOnDelay", new List<string>() { "Power-On_Delay" });
        }

        /// <summary>
        /// Init all parameters.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            //========== ASR
            AddParameterList(new List<string>() { "ASR" });

            //========== ASRTimeout
            AddParameterList(new List<string>() { "ASRTimeout" });

            //========== POSTF1Prompt
            AddParameterList(new List<string>() { "POSTF1Prompt" });

            //========== ThermalShutdown
            AddParameterList(new List<string>() { "ThermalShutdown" });

            //========== WakeOnLAN
            AddParameterList(new List<string>() { "WakeOnLAN" });

            //========== PowerButton
            AddParameterList(new List<string>() { "PowerButton" });

            //========== AutomaticPowerOn
            AddParameterList(new List<string>() { "AutomaticPowerOn" });

            //========== PowerOnDelay
            AddParameterList(new List<string>() { "PowerOnDelay" });
        }

        /// <summary>
        /// Init all parameter's properties, other parameter means the parameter is not related with server special.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            // Each block below casts an m_InputData entry to ParameterDetail and overwrites its
            // settings; the lookups assume an entry exists under every name InitAllOtherParameters
            // registers.
            ParameterDetail pd = null;
            //========== ASR
            pd = (ParameterDetail)m_InputData["ASR"];
            // parameterNeedInput is set to false for all eight parameters, in line with Mandatory
            // = false on the properties.
            pd.parameterNeedInput = false;
            // A new InsertedStringDictionary replaces any earlier list of accepted values, so
            // after this method only the entries added here are present.
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            //========== ASRTimeout
            pd = (ParameterDetail)m_InputData["ASRTimeout"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            // The keys use underscores like the ValidateSet names and the values use spaces:
            // '5_Minutes' pairs with '5 Minutes', the same form the Replace call in ProcessCommand
            // produces.
            pd.parameterValidateValues.Add("5_Minutes", "5 Minutes");
            pd.parameterValidateValues.Add("10_Minutes", "10 Minutes");
            pd.parameterValidateValues.Add("15_Minutes", "15 Minutes");
            pd.parameterValidateValues.Add("20_Minutes", "20 Minutes");
            pd.parameterValidateValues.Add("30_Minutes", "30 Minutes");

            //========== POSTF1Prompt
            pd = (ParameterDetail)m_InputData["POSTF1Prompt"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Delayed", "Delayed");

            //========== ThermalShutdown
            pd = (ParameterDetail)m_InputData["ThermalShutdown"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            //========== WakeOnLAN
            pd = (ParameterDetail)m_InputData["WakeOnLAN"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            //========== PowerButton
            pd = (ParameterDetail)m_InputData["PowerButton"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            //========== AutomaticPowerOn
            pd = (ParameterDetail)m_InputData["AutomaticPowerOn"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            // Here keys and values are identical; the pairing with strings such as 'Last' is kept
            // in InitInputMapping instead.
            pd.parameterValidateValues.Add("Always_Power_On", "Always_Power_On");
            pd.parameterValidateValues.Add("Always_Remain_Off", "Always_Remain_Off");
            pd.parameterValidateValues.Add("Restore_Last_Power_State", "Restore_Last_Power_State");

            //========== PowerOnDelay
            pd = (ParameterDetail)m_InputData["PowerOnDelay"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            // PowerOnDelay likewise pairs each name with itself. The six names match those in
            // InitInputMapping, though they are listed in a different order.
            pd.parameterValidateValues.Add("No_Delay", "No_Delay");
            pd.parameterValidateValues.Add("Random", "Random");
            pd.parameterValidateValues.Add("15_Second", "15_Second");
            pd.parameterValidateValues.Add("30_Second", "30_Second");
            pd.parameterValidateValues.Add("45_Second", "45_Second");
            pd.parameterValidateValues.Add("60_Second", "60_Second");
        }
    }
}
