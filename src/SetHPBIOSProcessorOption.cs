/*
 * Sets five processor-related BIOS options through PowerShell, one server connection record at a
 * time. For each record it first rejects options the target cannot take: X2Apic on a platform
 * number below 9, hyperthreading on an AMD processor, and core boost on an Intel processor. It
 * then fills the parameter maps, validates input and runs the get command. Next it stages each
 * requested value through SaveConrepValue into one shared result list. Only if the record's status
 * is still OK does it run the set command and check the load output; otherwise it reports which
 * options failed. Failures stay inside the record as Error status, messages or RecordException, so
 * the loop moves on to the next server.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Management;
using System.Management.Automation;


// Attribute of this cmdlet set, such as verb name and noun name

namespace SelviDor
{
    /// <example>SetHPBIOSProcessorOption -Address server01.example -Username administrator -Password XXXXXX -NoExecuteMemoryProtection Enabled -ProcessorX2ApicSupport Enabled -ProcessorCoreDisable All_Cores_Enabled -IntelHyperthreading Enabled -AMDCorePerformanceBoost Enabled</example>  
    [Cmdlet(VerbsCommon.Set, "HPBIOSProcessorOption")]
    public class SetHPBIOSProcessorOption : HPBIOSGetSetCmdletBase
    {
        // Parameter fields.

        // Allow to input: Enabled Disabled
        // BIOS variable name: No_Execute_Memory_Protection // Remote console command name: 135
        private object m_NoExecuteMemoryProtection;

        // Allow to input: Enabled Disabled
        // BIOS variable name: Processor_X2Apic_Support
        private object m_ProcessorX2ApicSupport;

        // Allow to input: All_Cores_Enabled 1_Core_Enabled 2_Cores_Enabled 3_Cores_Enabled 4_Cores_Enabled 5_Cores_Enabled 6_Cores_Enabled 7_Cores_Enabled 8_Cores_Enabled 9_Cores_Enabled 10_Cores_Enabled 11_Cores_Enabled 12_Cores_Enabled 13_Cores_Enabled 14_Cores_Enabled 15_Cores_Enabled 16_Cores_Enabled
        // BIOS variable name: Processor_Core_Disable_Gen8 // Remote console command name: 177
        private object m_ProcessorCoreDisable;

        // Allow to input: Enabled Disabled
        // BIOS variable name: Hyperthreading_DL580Gen8 // Remote console command name: 176
        private object m_IntelHyperthreading;

        // Allow to input: Enabled Disabled
        // BIOS variable name: AMD_Core_Performance_Boost // Remote console command name: 73
        private object m_AMDCorePerformanceBoost;

        // Setup parameters allowed to input

        
        // Parameter for actual servers [Required: False]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true)]  
        [ValidateSet("Enabled", "Disabled")]
        public object NoExecuteMemoryProtection
        {  
            // The value is held as a plain object bound by PowerShell. ProcessCommand reads the
            // requested value through connectionRecord.Parameters under this property's name, not
            // through the field.
            get {  
                return m_NoExecuteMemoryProtection;  
            }  
            set {  
                // No check happens here. ValidateSet has already limited the value to Enabled or
                // Disabled, and PowerShell compares those case-insensitively by default.
                this.m_NoExecuteMemoryProtection = value;
            }  
        } 

    
        // Parameter for actual servers [Required: False]
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true)]  
        [ValidateSet("Enabled", "Disabled")]
        public object ProcessorX2ApicSupport
        {  
            // Bound by position 2; a null value means the option was not requested.
            get {  
                return m_ProcessorX2ApicSupport;  
            }  
            set {  
                this.m_ProcessorX2ApicSupport = value;
            }  
        } 

    
        // Parameter for actual servers [Required: False]
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true)]  
        [ValidateSet("All_Cores_Enabled", "1_Core_Enabled", "2_Cores_Enabled", "3_Cores_Enabled", "4_Cores_Enabled", "5_Cores_Enabled", "6_Cores_Enabled", "7_Cores_Enabled", "8_Cores_Enabled", "9_Cores_Enabled", "10_Cores_Enabled", "11_Cores_Enabled", "12_Cores_Enabled", "13_Cores_Enabled", "14_Cores_Enabled", "15_Cores_Enabled", "16_Cores_Enabled")]
        public object ProcessorCoreDisable
        {  
            // Bound by position 3. The seventeen allowed strings here must stay in step with the
            // parameterValidateValues list built in InitAllOtherParameterProperties.
            get {  
                return m_ProcessorCoreDisable;  
            }  
            set {  
                this.m_ProcessorCoreDisable = value;
            }  
        } 

    
        // Parameter for actual servers [Required: False]
        [Parameter(ValueFromPipelineByPropertyName = true)]  
        [ValidateSet("Enabled", "Disabled")]
        public object IntelHyperthreading
        {  
            // Has no Position, so it can only be given by name or from a pipeline property.
            get {  
                return m_IntelHyperthreading;  
            }  
            set {  
                this.m_IntelHyperthreading = value;
            }  
        } 

    
        // Parameter for actual servers [Required: False]
        [Parameter( ValueFromPipelineByPropertyName = true)]  
        [ValidateSet("Enabled", "Disabled")]
        public object AMDCorePerformanceBoost
        {  
            // Also named-only. ProcessCommand rejects it on Intel processors and on ROM families
            // outside its list.
            get {  
                return m_AMDCorePerformanceBoost;  
            }  
            set {  
                this.m_AMDCorePerformanceBoost = value;
            }  
        } 

    
        

        /// <summary>
        /// Constructor.
        /// </summary>
        public SetHPBIOSProcessorOption() 
            : base() 
        {  
            // The base constructor runs first, so this assignment replaces any CmdletType it set
            // and marks the instance as a SET cmdlet.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        } 



        #region Shared Routines.

        // Shared subroutine by all gen server classes
        protected override void ProcessCommand(
            List<HPBIOSRecord> HPBIOSRecords
        ) 
        {  
            // The foreach casts each HPBIOSRecord to HPBIOSSSHConnectionRecord in the loop header,
            // outside the try. A record of another type therefore throws InvalidCastException out
            // of the method instead of landing in RecordException.
            foreach (HPBIOSSSHConnectionRecord connectionRecord in HPBIOSRecords) 
            {  
                try 
                {  
                    // Collects the names of options whose SaveConrepValue returned false,
                    // comma-separated, for the fallback message at the end. It stays null when
                    // every staged option succeeds.
                    string strParameterList = null;

                    // The platform number is derived from the platform string. It is compared with
                    // 9 for X2Apic and with exactly 8 for the DL580 hyperthreading name.
                    int serverPlatformNum = HPBIOSUtil.GetServerPlatformNum(connectionRecord.Connection.ConnectionInfo.OriginatingPlatform);

                    // Both flags are used only in the hyperthreading branch, which resets them
                    // before use.
                    bool isDL580Gen8 = false;
                    bool isHyperthreadingAvailable = false;

                    // Example: X2Apic requested on a platform number of 8 adds
                    // "Processor_X2Apic_Support" to ConrepName, sets Error and adds the formatted
                    // message. The three prechecks do not stop each other, so one record can
                    // collect up to three messages before the skip below.
                    if ( (connectionRecord.Parameters["ProcessorX2ApicSupport"] != null) && serverPlatformNum < 9 ) {
                        connectionRecord.ConrepName.Add("Processor_X2Apic_Support");

                        connectionRecord.Status = SelviDortatus.Error;
                        connectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "ProcessorX2ApicSupport"));
                    }

                    // Uppercasing makes the match case-insensitive, so "amd" or "AMD" anywhere in
                    // the manufacturer string blocks hyperthreading.
                    if ( (connectionRecord.Parameters["IntelHyperthreading"] != null) && connectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("AMD")) {
                        connectionRecord.ConrepName.Add("Intel_Hyperthreading");

                        connectionRecord.Status = SelviDortatus.Error;
                        connectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "IntelHyperthreading"));
                    }

                    // The mirror check: a manufacturer containing "intel" in any case blocks the
                    // AMD boost option.
                    if ( (connectionRecord.Parameters["AMDCorePerformanceBoost"] != null) && connectionRecord.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToUpper().Contains("INTEL")) {
                        connectionRecord.ConrepName.Add("AMD_Core_Performance_Boost");

                        connectionRecord.Status = SelviDortatus.Error;
                        connectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), "AMDCorePerformanceBoost"));
                    }

                    // Checked once after all three prechecks so every mismatch is reported. A
                    // failed record skips validation, the get command and the set command.
                    if (connectionRecord.Status == SelviDortatus.Error) {
                        continue;
                    }

                    // The maps are filled for each record after the prechecks and before the
                    // CheckInputByServSpecific calls below.
                    InitInputMapping(connectionRecord);

                    // Each call passes an empty int array. The else-if chain stops at the first
                    // parameter that fails and continue skips the record, so later parameters go
                    // unchecked for that server.
                    if (!CheckInputByServSpecific(connectionRecord, "NoExecuteMemoryProtection"
                        , new int[] {} )
                    ) {  
                        continue;
                    }
                    else if (!CheckInputByServSpecific(connectionRecord, "ProcessorX2ApicSupport"
                        , new int[] {} )
                    ) {  
                        continue;
                    }
                    else if (!CheckInputByServSpecific(connectionRecord, "ProcessorCoreDisable"
                        , new int[] {} )
                    ) {  
                        continue;
                    }
                    else if (!CheckInputByServSpecific(connectionRecord, "IntelHyperthreading"
                        , new int[] {} )
                    ) {  
                        continue;
                    }
                    else if (!CheckInputByServSpecific(connectionRecord, "AMDCorePerformanceBoost"
                        , new int[] {} )
                    ) {  
                        continue;
                    }

                    // Save the bios parameters to backup file

                    List<string> result = new List<string>();

                    // Runs once per record, after validation and before any SaveConrepValue call
                    // below. Keep that order when adding options.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connectionRecord);

                    // Same pattern for each option. The BIOS name is appended to ConrepName and
                    // the just-appended element is passed as the name. The value's ToString() is
                    // passed, e.g. "Enabled". On success Result points at the shared list; on
                    // failure the status becomes Error and the option name is recorded.
                    if (connectionRecord.Parameters["NoExecuteMemoryProtection"] != null) {
                        bool bRet_NoExecuteMemoryProtection = false;
                        connectionRecord.ConrepName.Add("No_Execute_Memory_Protection");
                        // SaveConrepValue receives result by ref, so every option appends into the
                        // same list. Count - 1 selects the name added on the line above.
                        bRet_NoExecuteMemoryProtection = SaveConrepValue(connectionRecord, ref result, "NoExecuteMemoryProtection", connectionRecord.ConrepName[connectionRecord.ConrepName.Count -1], (connectionRecord.Parameters["NoExecuteMemoryProtection"]).ToString());
                        if (bRet_NoExecuteMemoryProtection) {
                            // Assigning the same list reference each time leaves Result holding
                            // everything staged so far, not just this option.
                            connectionRecord.Result = result;
                        }
                        else {
                            // This is the first possible entry, so a plain assignment is enough
                            // here. Later options must check for null before appending.
                            connectionRecord.Status = SelviDortatus.Error;
                            strParameterList = "NoExecuteMemoryProtection";
                        }
                    }
                    // An X2Apic request only gets this far when the precheck passed, meaning a
                    // platform number of 9 or above.
                    if (connectionRecord.Parameters["ProcessorX2ApicSupport"] != null) {
                        bool bRet_ProcessorX2ApicSupport = false;
                        connectionRecord.ConrepName.Add("Processor_X2Apic_Support");
                        bRet_ProcessorX2ApicSupport = SaveConrepValue(connectionRecord, ref result, "ProcessorX2ApicSupport", connectionRecord.ConrepName[connectionRecord.ConrepName.Count -1], (connectionRecord.Parameters["ProcessorX2ApicSupport"]).ToString());
                        if (bRet_ProcessorX2ApicSupport) {
                            connectionRecord.Result = result;
                        }
                        else {
                            connectionRecord.Status = SelviDortatus.Error;
                            if (strParameterList == null)
                            {
                                strParameterList = "ProcessorX2ApicSupport";
                            }
                            else
                            {
                                // Example: after a NoExecuteMemoryProtection failure this yields
                                // "NoExecuteMemoryProtection, ProcessorX2ApicSupport".
                                strParameterList = string.Format("{0}, ProcessorX2ApicSupport", strParameterList);
                            }
                        }
                    }
                    // Always writes to "Processor_Core_Disable_Gen8", whatever the platform
                    // number.
                    if (connectionRecord.Parameters["ProcessorCoreDisable"] != null) {
                        bool bRet_ProcessorCoreDisable = false;
                        connectionRecord.ConrepName.Add("Processor_Core_Disable_Gen8");
                        bRet_ProcessorCoreDisable = SaveConrepValue(connectionRecord, ref result, "ProcessorCoreDisable", connectionRecord.ConrepName[connectionRecord.ConrepName.Count -1], (connectionRecord.Parameters["ProcessorCoreDisable"]).ToString());
                        if (bRet_ProcessorCoreDisable) {
                            connectionRecord.Result = result;
                        }
                        else {
                            connectionRecord.Status = SelviDortatus.Error;
                            if (strParameterList == null)
                            {
                                strParameterList = "ProcessorCoreDisable";
                            }
                            else
                            {
                                strParameterList = string.Format("{0}, ProcessorCoreDisable", strParameterList);
                            }
                        }
                    }
                    // Chooses between two BIOS names for the same option. Only the BIOS name
                    // differs; the value and error handling are the same in both branches.
                    if (connectionRecord.Parameters["IntelHyperthreading"] != null) {
                        bool bRet_IntelHyperthreading = false;
                        isDL580Gen8 = false;
                        isHyperthreadingAvailable = false;
                        // The one ROM family code the DL580 name accepts; compared as-is by
                        // CheckRomFamily.
                        List<string> romFamilyhyperthreadingDL580Gen8 = new List<string>();
                        romFamilyhyperthreadingDL580Gen8.Add("P79");
                        // Case-insensitive substring test, so a platform string containing "dl580"
                        // also matches.
                        isDL580Gen8 = connectionRecord.Connection.ConnectionInfo.OriginatingPlatform.ToUpper().Contains("DL580");
                        isHyperthreadingAvailable = CheckRomFamily(connectionRecord.Connection.ConnectionInfo.OriginatingFamily, romFamilyhyperthreadingDL580Gen8);
                        // All three conditions must hold. Example: platform number 9 with a DL580
                        // platform string and a matching family still falls to the
                        // "Intel_Hyperthreading" branch.
                        if (serverPlatformNum == 8 && isDL580Gen8 != false && isHyperthreadingAvailable != false)
                        {
                            connectionRecord.ConrepName.Add("Hyperthreading_DL580Gen8");
                            bRet_IntelHyperthreading = SaveConrepValue(connectionRecord, ref result, "IntelHyperthreading", connectionRecord.ConrepName[connectionRecord.ConrepName.Count -1], (connectionRecord.Parameters["IntelHyperthreading"]).ToString());
                            if (bRet_IntelHyperthreading) {
                                connectionRecord.Result = result;
                            }
                            else {
                                connectionRecord.Status = SelviDortatus.Error;
                                if (strParameterList == null)
                                {
                                    strParameterList = "IntelHyperthreading";
                                }
                                else
                                {
                                    // Appends to the names collected from the earlier options,
                                    // e.g. "ProcessorCoreDisable, IntelHyperthreading".
                                    strParameterList = string.Format("{0}, IntelHyperthreading", strParameterList);
                                }
                            }
                       }
                        else
                        {
                            // This name matches the IntelHyperthreading entry that
                            // InitInputMapping puts in ParameterMapToConrepName. The DL580 name
                            // above is not in that map.
                            connectionRecord.ConrepName.Add("Intel_Hyperthreading");
                            bRet_IntelHyperthreading = SaveConrepValue(connectionRecord, ref result, "IntelHyperthreading", connectionRecord.ConrepName[connectionRecord.ConrepName.Count -1], (connectionRecord.Parameters["IntelHyperthreading"]).ToString());
                            if (bRet_IntelHyperthreading) {
                                connectionRecord.Result = result;
                            }
                            else {
                                connectionRecord.Status = SelviDortatus.Error;
                                if (strParameterList == null)
                                {
                                    strParameterList = "IntelHyperthreading";
                                }
                                else
                                {
                                    strParameterList = string.Format("{0}, IntelHyperthreading", strParameterList);
                                }
                            }
                        }
                    }
                    // The boost option is staged only on the ROM families listed here. Any other
                    // family makes the record fail with its own message.
                    if (connectionRecord.Parameters["AMDCorePerformanceBoost"] != null) {
                        bool bRet_AMDCorePerformanceBoost = false;
                        // Ten family codes; CheckRomFamily compares the record's family string
                        // against them.
                        List<string> romFamilySupported = new List<string>();
                        romFamilySupported.Add("A16");
                        romFamilySupported.Add("A18");
                        romFamilySupported.Add("A19");
                        romFamilySupported.Add("A20");
                        romFamilySupported.Add("A26");
                        romFamilySupported.Add("A27");
                        romFamilySupported.Add("A28");
                        romFamilySupported.Add("A29");
                        romFamilySupported.Add("A30");
                        romFamilySupported.Add("A31");

                        if (CheckRomFamily(connectionRecord.Connection.ConnectionInfo.OriginatingFamily, romFamilySupported))
                        {
                            connectionRecord.ConrepName.Add("AMD_Core_Performance_Boost");
                            bRet_AMDCorePerformanceBoost = SaveConrepValue(connectionRecord, ref result, "AMDCorePerformanceBoost", connectionRecord.ConrepName[connectionRecord.ConrepName.Count -1], (connectionRecord.Parameters["AMDCorePerformanceBoost"]).ToString());
                            if (bRet_AMDCorePerformanceBoost) {
                                connectionRecord.Result = result;
                            }
                            else {
                                connectionRecord.Status = SelviDortatus.Error;
                                if (strParameterList == null)
                                {
                                    strParameterList = "AMDCorePerformanceBoost";
                                }
                                else
                                {
                                    strParameterList = string.Format("{0}, AMDCorePerformanceBoost", strParameterList);
                                }
                            }
                        }
                        else
                        {
                            // The name is still added to ConrepName even though nothing is staged.
                            // This branch adds its own message, so ListMessage is no longer empty
                            // and the fallback message at the end is skipped.
                            connectionRecord.ConrepName.Add("AMD_Core_Performance_Boost");
                            connectionRecord.Status = SelviDortatus.Error;
                            connectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "AMDCorePerformanceBoost"));
                        }
                    }

                    // Load new created conrep file to target server
                    if ( connectionRecord.Status == SelviDortatus.OK )
                    {
                        // Filled through ref by CheckLoadConrepStatus only when the load check
                        // fails.
                        string strErrorMsg = "";
                        // Reached only when no precheck, validation or staging step set Error. A
                        // single failed option means nothing is sent to that server.
                        HPBIOSNet.GetInstance().ExecuteSetCommand(connectionRecord);
                        // The outcome is judged from the connection's ConrepOutputFile. A false
                        // result turns the record into Error and adds the returned text.
                        if (!CheckLoadConrepStatus(connectionRecord.Connection.ConnectionInfo.ConrepOutputFile, ref strErrorMsg))
                        {
                            connectionRecord.Status = SelviDortatus.Error;

                            connectionRecord.ListMessage.Add(strErrorMsg);
                        }
                    }
                    else
                    {
                        // The fallback message is added only if some option failed to stage and no
                        // other message exists. Example: strParameterList "ProcessorCoreDisable"
                        // with an empty ListMessage gives one MSG_PLATFORM_NOT_MEET_SET message
                        // naming it.
                        if ( (strParameterList != null) && (connectionRecord.ListMessage.Count == 0) )
                        {
                            connectionRecord.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strParameterList));
                        }
                    }
                }  
                catch (Exception ex) 
                {  
                    // Any exception inside the try, including from the get or set commands, is
                    // stored on the record. The loop then moves on to the next one, and Status is
                    // not changed here.
                    connectionRecord.RecordException = ex;
                }  
            }  
        } 


        /// <summary>
        /// Fills three per-record maps keyed by parameter name: remote console names, value
        /// translations and BIOS names. ProcessCommand calls it once per record, after the
        /// prechecks.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // The remote console names match the numbers given in the field comments. The values
            // are kept as strings and are not interpreted here.
            oar.ParameterMapToRcuName.Add("NoExecuteMemoryProtection"
                , new List<string>() { "135" }
            );
            // Every value-translation dictionary here is left empty, so no mapped value is
            // supplied for any option.
            oar.ParameterMapConrepValueToRcuValues.Add("NoExecuteMemoryProtection"
                , new Dictionary<string, string>()
            );

            // X2Apic gets an empty remote console list, matching its field comment, which gives no
            // command name.
            oar.ParameterMapToRcuName.Add("ProcessorX2ApicSupport"
                , new List<string>() {  }
            );
            oar.ParameterMapConrepValueToRcuValues.Add("ProcessorX2ApicSupport"
                , new Dictionary<string, string>()
            );

            oar.ParameterMapToRcuName.Add("ProcessorCoreDisable"
                , new List<string>() { "177" }
            );
            oar.ParameterMapConrepValueToRcuValues.Add("ProcessorCoreDisable"
                , new Dictionary<string, string>()
            );

            oar.ParameterMapToRcuName.Add("IntelHyperthreading"
                , new List<string>() { "176" }
            );
            oar.ParameterMapConrepValueToRcuValues.Add("IntelHyperthreading"
                , new Dictionary<string, string>()
            );

            oar.ParameterMapToRcuName.Add("AMDCorePerformanceBoost"
                , new List<string>() { "73" }
            );
            oar.ParameterMapConrepValueToRcuValues.Add("AMDCorePerformanceBoost"
                , new Dictionary<string, string>()
            );


            // Maps each parameter to one BIOS name; these agree with the names ProcessCommand
            // appends to ConrepName.
            oar.ParameterMapToConrepName.Add("NoExecuteMemoryProtection"
                , new List<string>() { "No_Execute_Memory_Protection" }
            );

            oar.ParameterMapToConrepName.Add("ProcessorX2ApicSupport"
                , new List<string>() { "Processor_X2Apic_Support" }
            );

            oar.ParameterMapToConrepName.Add("ProcessorCoreDisable"
                , new List<string>() { "Processor_Core_Disable_Gen8" }
            );

            // Only "Intel_Hyperthreading" is mapped. The "Hyperthreading_DL580Gen8" name chosen at
            // runtime appears only in ConrepName.
            oar.ParameterMapToConrepName.Add("IntelHyperthreading"
                , new List<string>() { "Intel_Hyperthreading" }
            );

            oar.ParameterMapToConrepName.Add("AMDCorePerformanceBoost"
                , new List<string>() { "AMD_Core_Performance_Boost" }
            );

        }



        #endregion  // End of Shared Routines.

        #region For other parameters, please overwrite these 

        // Subroutine for derived classes to overwrite
        protected override void InitAllOtherParameters() 
        {  
            // Registers the same five names that ProcessCommand reads from Parameters, each in its
            // own single-item list.
            AddParameterList(new List<string>() { "NoExecuteMemoryProtection" });
            AddParameterList(new List<string>() { "ProcessorX2ApicSupport" });
            AddParameterList(new List<string>() { "ProcessorCoreDisable" });
            AddParameterList(new List<string>() { "IntelHyperthreading" });
            AddParameterList(new List<string>() { "AMDCorePerformanceBoost" });

        } 

        // Subroutine for derived classes to overwrite
        protected override void InitAllOtherParameterProperties() 
        {  
            // Expects an entry for this name to exist in m_InputData. The cast throws
            // InvalidCastException if the stored object is not a ParameterDetail.
            ParameterDetail param = (ParameterDetail)m_InputData["NoExecuteMemoryProtection"];
            // Set to false for all five options, in line with their Parameter attributes, none of
            // which sets Mandatory.
            param.parameterNeedInput = false;
            // Bios Parameter input range
            param.parameterValidateValues = new InsertedStringDictionary();
            // Keys equal values. This list repeats the property's ValidateSet and must be changed
            // together with it.
            param.parameterValidateValues.Add("Enabled","Enabled");
            param.parameterValidateValues.Add("Disabled","Disabled");

            // Same setup for X2Apic: not required, with Enabled and Disabled as the only values.
            param = (ParameterDetail)m_InputData["ProcessorX2ApicSupport"];
            param.parameterNeedInput = false;
            // Bios Parameter input range
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("Enabled","Enabled");
            param.parameterValidateValues.Add("Disabled","Disabled");

            param = (ParameterDetail)m_InputData["ProcessorCoreDisable"];
            param.parameterNeedInput = false;
            // Bios Parameter input range
            param.parameterValidateValues = new InsertedStringDictionary();
            // The seventeen entries keep the property's ValidateSet order: All_Cores_Enabled
            // first, then 1 through 16.
            param.parameterValidateValues.Add("All_Cores_Enabled","All_Cores_Enabled");
            param.parameterValidateValues.Add("1_Core_Enabled","1_Core_Enabled");
            param.parameterValidateValues.Add("2_Cores_Enabled","2_Cores_Enabled");
            param.parameterValidateValues.Add("3_Cores_Enabled","3_Cores_Enabled");
            param.parameterValidateValues.Add("4_Cores_Enabled","4_Cores_Enabled");
            param.parameterValidateValues.Add("5_Cores_Enabled","5_Cores_Enabled");
            param.parameterValidateValues.Add("6_Cores_Enabled","6_Cores_Enabled");
            param.parameterValidateValues.Add("7_Cores_Enabled","7_Cores_Enabled");
            param.parameterValidateValues.Add("8_Cores_Enabled","8_Cores_Enabled");
            param.parameterValidateValues.Add("9_Cores_Enabled","9_Cores_Enabled");
            param.parameterValidateValues.Add("10_Cores_Enabled","10_Cores_Enabled");
            param.parameterValidateValues.Add("11_Cores_Enabled","11_Cores_Enabled");
            param.parameterValidateValues.Add("12_Cores_Enabled","12_Cores_Enabled");
            param.parameterValidateValues.Add("13_Cores_Enabled","13_Cores_Enabled");
            param.parameterValidateValues.Add("14_Cores_Enabled","14_Cores_Enabled");
            param.parameterValidateValues.Add("15_Cores_Enabled","15_Cores_Enabled");
            param.parameterValidateValues.Add("16_Cores_Enabled","16_Cores_Enabled");

            // Same two-value setup; the choice of BIOS name happens later in ProcessCommand, not
            // here.
            param = (ParameterDetail)m_InputData["IntelHyperthreading"];
            param.parameterNeedInput = false;
            // Bios Parameter input range
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("Enabled","Enabled");
            param.parameterValidateValues.Add("Disabled","Disabled");

            // The last of the five entries; same Enabled and Disabled range as the property's
            // ValidateSet.
            param = (ParameterDetail)m_InputData["AMDCorePerformanceBoost"];
            param.parameterNeedInput = false;
            // Bios Parameter input range
            param.parameterValidateValues = new InsertedStringDictionary();
            param.parameterValidateValues.Add("Enabled","Enabled");
            param.parameterValidateValues.Add("Disabled","Disabled");

        } 
        #endregion 

    }  // End of class definition.
} // End of namespace definition.
