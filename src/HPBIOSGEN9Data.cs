/*
 * Holds one process-wide set of lookup tables that relate Conrep setting names and values, read
 * from conrep.xml, to REST attribute names and values, along with REST schema objects loaded from
 * JSON files through PowerShell. GetInstance builds the single instance under a lock. Its
 * constructor reads the XML sections first, then fills the name map and its reverse, then the
 * value map, and finally creates an empty schema list. LoadRESTData later appends schemas for one
 * ROM family and skips the work when that family is already present. GenerateValueMapping walks
 * the sections against the name map and the loaded schemas, and it only writes what it finds to
 * the log.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Management.Automation;

using System.Xml;


namespace SelviDor
{
    /// <summary>
    /// The constructor is private, so outside code reaches the instance through GetInstance, and
    /// every caller shares the same dictionaries and schema list. The public setters let any caller
    /// replace a whole dictionary. That change is then seen by every other user of the instance,
    /// because there is no second copy.
    /// </summary>
    public class HPBIOSGEN9Data
    {
        /// <summary>
        /// Guards both the null check and the construction in GetInstance, so two threads asking at
        /// the same moment cannot both build an instance. It is static and readonly, so every call
        /// locks the same object.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Stays null until the first GetInstance call that finishes constructing. After that it is
        /// never cleared, so later calls reuse the same tables and the same schema list instead of
        /// reading conrep.xml again.
        /// </summary>
        private static HPBIOSGEN9Data _uniqueInstance;

        /// <summary>
        /// Keyed by the name attribute of each Section element in conrep.xml. It holds only the
        /// sections that have a format or value child element. It is assigned inside the
        /// constructor's try block after the XML has loaded, so it stays null when loading fails
        /// before that point.
        /// </summary>
        public Dictionary<string, ConrepSection> DicConrepName2Sections { get; set; }

        // list of the REST data from all the systems
        //  all unique instance (of the same ROM family) should have same content
        public List<HPRESTSchemaData> AllSchemaData { get; set; }

        ~HPBIOSGEN9Data()
        {
        }

        /// <summary>
        /// The order of steps matters. The XML is read first, then both name maps are built, then
        /// the value map. AllSchemaData is created last, so it is empty until LoadRESTData or
        /// LoadAllRESTData adds schemas. A failure while reading the XML is caught and logged, and
        /// it does not stop the two mapping methods from running.
        /// </summary>
        private HPBIOSGEN9Data()
        {
            #region load all Conrep Xml File

            try
            {
                var conrepdoc = new XmlDocument();

                // The file is expected in a min_conrep subfolder of the tools path returned by
                // HPBIOSUtil. XmlDocument.Load throws for a missing file or malformed XML. The
                // catch below turns that into a log line, and DicConrepName2Sections then remains
                // null because it is only created after this call succeeds.
                conrepdoc.Load(System.IO.Path.Combine(HPBIOSUtil.GetHPBIOSInstallToolsPath(), @"min_conrep\conrep.xml"));

                // The XPath selects only Section elements that sit directly under a root element
                // named Conrep. Sections nested deeper, or under a root with another name, are not
                // picked up. An empty result leaves the dictionary empty rather than null.
                XmlNodeList conrepsections = conrepdoc.SelectNodes("/Conrep/Section");

                // load all sections from the default conrep
                DicConrepName2Sections = new Dictionary<string, ConrepSection>();

                foreach (XmlNode section in conrepsections)
                {
                    // The XmlNode indexer returns the first child element with the given name, or
                    // null, so a section is kept when it has either a format or a value child,
                    // whatever those children contain. Sections with neither are dropped, and
                    // GenerateValueMapping never sees them.
                    if (section["format"] != null || section["value"] != null)
                    {
                        // Dictionary.Add throws on a repeated section name, and a section with no
                        // name attribute makes Attributes["name"] null so that .Value throws.
                        // Either case jumps to the catch and ends the loop, which leaves only the
                        // sections added before that point.
                        DicConrepName2Sections.Add(section.Attributes["name"].Value, new ConrepSection(section));
                    }
                }

            }
            catch
            {
                // Any exception from loading the file, selecting nodes, building a ConrepSection
                // or adding to the dictionary ends up here. Construction then carries on, so the
                // instance still gets its name and value maps even when it has no sections.
                HPBIOSSingletonResource.GetInstance().WriteLog("Attention: exception in reading conrep.xml {0}");
            }

            #endregion

            // Must run before anything reads DicConrepName2RESTName or DicRESTName2ConrepNames,
            // because it creates both. It is outside the try block, so an exception from it leaves
            // the constructor and GetInstance, and no instance is stored.
            AddMappingBetweenConrepAndREST();
            // Creates DicConrepValue2RESTValue from scratch, replacing any table set before.
            // GenerateValueMapping relies on it existing, because it calls ContainsKey on it for
            // every enumeration section.
            AddMappingValues();

            // list to include all loaded REST
            AllSchemaData = new List<HPRESTSchemaData>();
        }

        /// <summary>
        /// mapping between the values of Special cases
        /// </summary>
        private void AddMappingValues()
        {
            // The outer key is a Conrep section name, spelled as in DicConrepName2RESTName. The
            // inner key is a Conrep value and the inner value is the REST value. Example: under
            // Extended_Ambient_Temperature_Support, Enabled_for_ASHRAE_3 becomes ASHRAE3. Outer
            // entries are set with the indexer, so a repeated section name would keep the last
            // table. Inner Add calls throw on a repeated Conrep value.
            DicConrepValue2RESTValue =
                new Dictionary<string, Dictionary<string, string>>();

            #region
            {
                Dictionary<string, string> joRBSU_LanguageMapping =
                    new Dictionary<string, string>();

                // Entries whose two sides are equal still matter. GenerateValueMapping skips every
                // section that has a table here, so listing a section, even with identity pairs,
                // keeps the automatic text matching from running for it.
                joRBSU_LanguageMapping.Add("English", "English");
                joRBSU_LanguageMapping.Add("Japanese", "Japanese");
                // Simplified_Chinese turning into Chinese shows why these tables exist: the Conrep
                // value and the REST value differ, so a plain comparison of the two texts would
                // not connect them.
                joRBSU_LanguageMapping.Add("Simplified_Chinese", "Chinese");

                DicConrepValue2RESTValue["RBSU_Language"] = joRBSU_LanguageMapping;


                Dictionary<string, string> joMixed_Power_Supply_ReportingMapping =
                    new Dictionary<string, string>();

                joMixed_Power_Supply_ReportingMapping.Add("Enabled", "Enabled");
                joMixed_Power_Supply_ReportingMapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Mixed_Power_Supply_Reporting"] = joMixed_Power_Supply_ReportingMapping;


                Dictionary<string, string> joACPI_RTC_SupportMapping =
                    new Dictionary<string, string>();

                joACPI_RTC_SupportMapping.Add("Enabled", "Enabled");
                joACPI_RTC_SupportMapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["ACPI_RTC_Support"] = joACPI_RTC_SupportMapping;



                Dictionary<string, string> joExtended_Ambient_Temperature_SupportMapping =
                    new Dictionary<string, string>();

                joExtended_Ambient_Temperature_SupportMapping.Add("Disabled", "Disabled");
                // Keys must match the Conrep value text exactly, because these dictionaries use
                // the default ordinal string comparison. A value that differs in case, or has a
                // space where an underscore is listed, misses the lookup.
                joExtended_Ambient_Temperature_SupportMapping.Add("Enabled_for_ASHRAE_3", "ASHRAE3");
                joExtended_Ambient_Temperature_SupportMapping.Add("Enabled_for_ASHRAE_4", "ASHRAE4");

                DicConrepValue2RESTValue["Extended_Ambient_Temperature_Support"] = joExtended_Ambient_Temperature_SupportMapping;



                Dictionary<string, string> joFan_Failure_Policy =
                    new Dictionary<string, string>();

                // Shutdown_Halt becomes Shutdown and Allow_Operation becomes Allow. The REST side
                // keeps only part of the text, so these pairs cannot be produced by stripping
                // underscores from the Conrep value.
                joFan_Failure_Policy.Add("Shutdown_Halt", "Shutdown");
                joFan_Failure_Policy.Add("Allow_Operation", "Allow");

                DicConrepValue2RESTValue["Fan_Failure_Policy"] = joFan_Failure_Policy;

                Dictionary<string, string> joFanInstallationRequirementsMapping =
                    new Dictionary<string, string>();

                joFanInstallationRequirementsMapping.Add("Enable_Messaging", "EnableMessaging");
                joFanInstallationRequirementsMapping.Add("Disable_Messaging", "DisableMessaging");

                DicConrepValue2RESTValue["Fan_Installation_Requirements"] = joFanInstallationRequirementsMapping;



                Dictionary<string, string> joMemory_Proximity_ReportingMapping =
                    new Dictionary<string, string>();

                joMemory_Proximity_ReportingMapping.Add("Enabled", "Enabled");
                joMemory_Proximity_ReportingMapping.Add("Disabled", "Disabled");

                // The outer key contains a slash, written exactly as the same Conrep name is
                // written in DicConrepName2RESTName, where it maps to AcpiRootBridgePxm. Both
                // spellings must stay identical for the two tables to line up.
                DicConrepValue2RESTValue["Memory_Proximity_Reporting_for_I/O"] = joMemory_Proximity_ReportingMapping;


                Dictionary<string, string> joEmbedded_User_PartitionMapping =
                    new Dictionary<string, string>();

                joEmbedded_User_PartitionMapping.Add("Enabled", "Enabled");
                joEmbedded_User_PartitionMapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Embedded_User_Partition"] = joEmbedded_User_PartitionMapping;


                Dictionary<string, string> joChannel_Interleaving_Gen8 =
                    new Dictionary<string, string>();

                joChannel_Interleaving_Gen8.Add("Enabled", "Enabled");
                joChannel_Interleaving_Gen8.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Channel_Interleaving_Gen8"] = joChannel_Interleaving_Gen8;

                Dictionary<string, string> joEmbedded_Video_Connection =
                    new Dictionary<string, string>();

                joEmbedded_Video_Connection.Add("Auto", "Auto");                
                joEmbedded_Video_Connection.Add("Always_Disabled", "AlwaysDisabled");
                joEmbedded_Video_Connection.Add("Always_Enabled", "AlwaysEnabled");

                DicConrepValue2RESTValue["Embedded_Video_Connection"] = joEmbedded_Video_Connection;

                Dictionary<string, string> joVideoOptions =
                    new Dictionary<string, string>();

                // Only the two Conrep values listed here have a REST counterpart in this table.
                // Looking up any other value with the Dictionary indexer throws
                // KeyNotFoundException, so readers of these tables need TryGetValue or
                // ContainsKey.
                joVideoOptions.Add("Add-in_Video_Enabled_Embedded_Video_Disabled", "OptionalVideoOnly");
                joVideoOptions.Add("Both_Add-in_and_Embedded_Video_Enabled", "BothVideoEnabled");

                DicConrepValue2RESTValue["Video_Options_Gen9"] = joVideoOptions;

                Dictionary<string, string> jousb30modeMapping =
                    new Dictionary<string, string>();

                jousb30modeMapping.Add("Enabled", "Enabled");
                jousb30modeMapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["USB_3.0_Mode"] = jousb30modeMapping;


                Dictionary<string, string> joQPI_Snoop_ConfigurationMapping =
                    new Dictionary<string, string>();

                joQPI_Snoop_ConfigurationMapping.Add("Standard", "Standard");
                joQPI_Snoop_ConfigurationMapping.Add("Cluster_on_Die", "ClusterOnDie");
                joQPI_Snoop_ConfigurationMapping.Add("Early_Snoop", "EarlySnoop");

                DicConrepValue2RESTValue["QPI_Snoop_Configuration"] = joQPI_Snoop_ConfigurationMapping;


                Dictionary<string, string> joEnhanced_System_Boot_Memory_RAS_Mapping =
                    new Dictionary<string, string>();

                joEnhanced_System_Boot_Memory_RAS_Mapping.Add("Enabled", "Enabled");
                joEnhanced_System_Boot_Memory_RAS_Mapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Enhanced_System_Boot_Memory_RAS"] = joEnhanced_System_Boot_Memory_RAS_Mapping;


                Dictionary<string, string> jsonProcessorX2ApicSupport =
                    new Dictionary<string, string>();

                jsonProcessorX2ApicSupport.Add("Enabled", "Enabled");
                jsonProcessorX2ApicSupport.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Processor_X2Apic_Support"] = jsonProcessorX2ApicSupport;


                Dictionary<string, string> jsonbootordermapping =
                    new Dictionary<string, string>();

                jsonbootordermapping.Add("Retry_Indefinitely", "RetryIndefinitely");
                jsonbootordermapping.Add("Attempt_Once", "AttemptOnce");
                jsonbootordermapping.Add("Reset_After_Failed", "ResetAfterFailed");

                DicConrepValue2RESTValue["Boot_Order_Policy"] = jsonbootordermapping;


                Dictionary<string, string> jouefioptimizedboot =
                    new Dictionary<string, string>();

                jouefioptimizedboot.Add("Enabled", "Enabled");
                jouefioptimizedboot.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["UEFI_Optimized_Boot"] = jouefioptimizedboot;

                Dictionary<string, string> joBootModeMapping =
                    new Dictionary<string, string>();

                // UEFI_Mode becomes Uefi and Legacy_BIOS_Mode becomes LegacyBios. The REST form
                // drops the underscores and also drops the trailing word Mode, so it is not a
                // mechanical rewrite of the Conrep text.
                joBootModeMapping.Add("UEFI_Mode", "Uefi");
                joBootModeMapping.Add("Legacy_BIOS_Mode", "LegacyBios");

                DicConrepValue2RESTValue["Boot_Mode"] = joBootModeMapping;


                Dictionary<string, string> joAddEmbeddedUEFIShellToBootOrder =
                    new Dictionary<string, string>();

                joAddEmbeddedUEFIShellToBootOrder.Add("Enabled", "Enabled");
                joAddEmbeddedUEFIShellToBootOrder.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Add_Embedded_UEFI_Shell_to_Boot_Order"] = joAddEmbeddedUEFIShellToBootOrder;


                Dictionary<string, string> joUEFIShellScriptAutoStart =
                    new Dictionary<string, string>();

                joUEFIShellScriptAutoStart.Add("Enabled", "Enabled");
                joUEFIShellScriptAutoStart.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["UEFI_Shell_Script_Auto-Start"] = joUEFIShellScriptAutoStart;

                Dictionary<string, string> joEmbeddedUEFIShell =
                    new Dictionary<string, string>();

                joEmbeddedUEFIShell.Add("Enabled", "Enabled");
                joEmbeddedUEFIShell.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Embedded_UEFI_Shell"] = joEmbeddedUEFIShell;



                Dictionary<string, string> joROMSelectionMapping =
                    new Dictionary<string, string>();

                joROMSelectionMapping.Add("Use_Current_ROM", "CurrentRom");
                joROMSelectionMapping.Add("Switch_to_Backup_ROM", "BackupRom");

                DicConrepValue2RESTValue["ROM_Selection"] = joROMSelectionMapping;


                Dictionary<string, string> joConsistent_Device_NamingMapping =
                    new Dictionary<string, string>();

                joConsistent_Device_NamingMapping.Add("CDN_Support_for_LOMs_Only", "LomsOnly");
                joConsistent_Device_NamingMapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Consistent_Device_Naming"] = joConsistent_Device_NamingMapping;

                Dictionary<string, string> joBootMode_P87_Mapping =
                    new Dictionary<string, string>();

                // Same pairs as Boot_Mode, because both Conrep sections map to the single REST
                // name BootMode. Keeping the two tables equal means either section yields the same
                // REST values.
                joBootMode_P87_Mapping.Add("UEFI_Mode", "Uefi");
                joBootMode_P87_Mapping.Add("Legacy_BIOS_Mode", "LegacyBios");

                DicConrepValue2RESTValue["Boot_Mode_P87"] = joBootMode_P87_Mapping;


                Dictionary<string, string> joSATA_Secure_Erase =
                    new Dictionary<string, string>();

                joSATA_Secure_Erase.Add("Enabled", "Enabled");
                joSATA_Secure_Erase.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["SATA_Secure_Erase"] = joSATA_Secure_Erase;


                Dictionary<string, string> joIntel_NIC_DMA_Channels =
                    new Dictionary<string, string>();

                joIntel_NIC_DMA_Channels.Add("Enabled", "Enabled");
                joIntel_NIC_DMA_Channels.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Intel_NIC_DMA_Channels"] = joIntel_NIC_DMA_Channels;



                Dictionary<string, string> joNetworkBootRetrySupport =
                   new Dictionary<string, string>();

                joNetworkBootRetrySupport.Add("Enabled", "Enabled");
                joNetworkBootRetrySupport.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Network_Boot_Retry_Support"] = joNetworkBootRetrySupport;


                Dictionary<string, string> jouSR_IOV =
                   new Dictionary<string, string>();

                jouSR_IOV.Add("Enabled", "Enabled");
                jouSR_IOV.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["SR-IOV"] = jouSR_IOV;


                Dictionary<string, string> jouDynamicPowerCapping_Functionality =
                    new Dictionary<string, string>();

                jouDynamicPowerCapping_Functionality.Add("Auto", "Auto");
                jouDynamicPowerCapping_Functionality.Add("Enabled", "Enabled");
                jouDynamicPowerCapping_Functionality.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Dynamic_Power_Capping_Functionality"] = jouDynamicPowerCapping_Functionality;


                Dictionary<string, string> jouUserDefinedDefaultsMapping =
                   new Dictionary<string, string>();

                // Save becomes Yes and Erase becomes No, which fits the REST name SaveUserDefaults
                // that the name map gives this section: the REST side stores a yes or no answer
                // instead of an action word.
                jouUserDefinedDefaultsMapping.Add("Save", "Yes");
                jouUserDefinedDefaultsMapping.Add("Erase", "No");

                DicConrepValue2RESTValue["User_Defined_Defaults"] = jouUserDefinedDefaultsMapping;

                Dictionary<string, string> jouProcessorCoreDisableG8 = 
                    new Dictionary<string, string>();

                // Only All_Cores_Enabled has a REST value of its own, and every other core count
                // maps to one shared value. The table therefore cannot be inverted: a REST value
                // alone does not identify which Conrep core count it came from.
                jouProcessorCoreDisableG8.Add("All_Cores_Enabled", "0");
                jouProcessorCoreDisableG8.Add("1_Core_Enabled", "99");
                jouProcessorCoreDisableG8.Add("2_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("3_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("4_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("5_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("6_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("7_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("8_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("9_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("10_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("11_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("12_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("13_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("14_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("15_Cores_Enabled", "99");
                jouProcessorCoreDisableG8.Add("16_Cores_Enabled", "99");

                DicConrepValue2RESTValue["Processor_Core_Disable_Gen8"] = jouProcessorCoreDisableG8;


                Dictionary<string, string> jouenergyPerformancebias = new Dictionary<string, string>();

                jouenergyPerformancebias.Add("Balanced_Performance", "BalancedPerf");
                jouenergyPerformancebias.Add("Maximum_Performance", "MaxPerf");
                jouenergyPerformancebias.Add("Balanced_Power", "BalancedPower");
                jouenergyPerformancebias.Add("Power_Savings_Mode", "PowerSavingsMode");

                DicConrepValue2RESTValue["Energy_Performance_Bias_Gen9"] = jouenergyPerformancebias;

                Dictionary<string, string> jouIntelligentProvisioning_F10_Prompt =
                   new Dictionary<string, string>();

                jouIntelligentProvisioning_F10_Prompt.Add("Enabled", "Enabled");
                jouIntelligentProvisioning_F10_Prompt.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Intelligent_Provisioning_F10_Prompt"] = jouIntelligentProvisioning_F10_Prompt;

                Dictionary<string, string> jouF11BootMenuPrompt_Gen9 =
                  new Dictionary<string, string>();

                jouF11BootMenuPrompt_Gen9.Add("Enabled", "Enabled");
                jouF11BootMenuPrompt_Gen9.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["F11_Boot_Menu_Prompt_UEFI"] = jouF11BootMenuPrompt_Gen9;

                Dictionary<string, string> joQPI_Bandwidth_Optimization_Gen8 =
                new Dictionary<string, string>();

                joQPI_Bandwidth_Optimization_Gen8.Add("Balanced", "Balanced");
                joQPI_Bandwidth_Optimization_Gen8.Add("Optimized_for_IO", "OptimizedForIo");

                DicConrepValue2RESTValue["QPI_Bandwidth_Optimization_Gen8"] = joQPI_Bandwidth_Optimization_Gen8;


                Dictionary<string, string> joDCU_Prefetcher =
                new Dictionary<string, string>();

                joDCU_Prefetcher.Add("Enabled", "Enabled");
                joDCU_Prefetcher.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["DCU_Prefetcher"] = joDCU_Prefetcher;


                Dictionary<string, string> joDCU_IP_Prefetcher =
                new Dictionary<string, string>();

                joDCU_IP_Prefetcher.Add("Enabled", "Enabled");
                joDCU_IP_Prefetcher.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["DCU_IP_Prefetcher"] = joDCU_IP_Prefetcher;


                Dictionary<string, string> joCollaborative_Power_Control =
               new Dictionary<string, string>();

                joCollaborative_Power_Control.Add("Enabled", "Enabled");
                joCollaborative_Power_Control.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Collaborative_Power_Control"] = joCollaborative_Power_Control;


                Dictionary<string, string> joRedundant_Power_Supply_Mode =
               new Dictionary<string, string>();

                joRedundant_Power_Supply_Mode.Add("Balanced_Mode", "BalancedMode");
                joRedundant_Power_Supply_Mode.Add("High_Efficiency_Auto", "HighEfficiencyAuto");
                joRedundant_Power_Supply_Mode.Add("High_Efficiency_Odd_Standby", "HighEfficiencyOddStandby");
                joRedundant_Power_Supply_Mode.Add("High_Efficiency_Even_Standby", "HighEfficiencyEvenStandby");

                DicConrepValue2RESTValue["Redundant_Power_Supply_Mode"] = joRedundant_Power_Supply_Mode;



                Dictionary<string, string> joPower_on_Logo =
              new Dictionary<string, string>();

                joPower_on_Logo.Add("Enabled", "Enabled");
                joPower_on_Logo.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Power-on_Logo"] = joPower_on_Logo;

                Dictionary<string, string> joPCI_Bus_Padding_Option =
              new Dictionary<string, string>();

                joPCI_Bus_Padding_Option.Add("Enabled", "Enabled");
                joPCI_Bus_Padding_Option.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["PCI_Bus_Padding_Option"] = joPCI_Bus_Padding_Option;


                Dictionary<string, string> joIntel_Hyperthreading =
              new Dictionary<string, string>();

                joIntel_Hyperthreading.Add("Enabled", "Enabled");
                joIntel_Hyperthreading.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Intel_Hyperthreading"] = joIntel_Hyperthreading;


                Dictionary<string, string> joNode_Interleaving =
              new Dictionary<string, string>();

                joNode_Interleaving.Add("Enabled", "Enabled");
                joNode_Interleaving.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Node_Interleaving"] = joNode_Interleaving;


                Dictionary<string, string> joThermalConfiguration =
              new Dictionary<string, string>();

                joThermalConfiguration.Add("Optimal_Cooling", "OptimalCooling");
                joThermalConfiguration.Add("Increased_Cooling", "IncreasedCooling");
                joThermalConfiguration.Add("Maximum_Cooling", "MaxCooling");

                DicConrepValue2RESTValue["Thermal_Configuration"] = joThermalConfiguration;


                Dictionary<string, string> joMaximum_Memory_Bus_Frequency =
              new Dictionary<string, string>();

                joMaximum_Memory_Bus_Frequency.Add("Auto", "Auto");
                // The MHz suffix is dropped, so 1600MHz becomes 1600. The unit appears in the REST
                // name MaxMemBusFreqMHz instead. Auto is kept as text and is not a number.
                joMaximum_Memory_Bus_Frequency.Add("800MHz", "800");
                joMaximum_Memory_Bus_Frequency.Add("1066MHz", "1066");
                joMaximum_Memory_Bus_Frequency.Add("1333MHz", "1333");
                joMaximum_Memory_Bus_Frequency.Add("1600MHz", "1600");
                joMaximum_Memory_Bus_Frequency.Add("1867MHz", "1867");
                joMaximum_Memory_Bus_Frequency.Add("2133MHz", "2133");

                DicConrepValue2RESTValue["Maximum_Memory_Bus_Frequency"] = joMaximum_Memory_Bus_Frequency;


                Dictionary<string, string> joIntel_Minimum_Processor_Idle_Power_Package_State =
              new Dictionary<string, string>();

                joIntel_Minimum_Processor_Idle_Power_Package_State.Add("No_Package_State", "NoState");
                joIntel_Minimum_Processor_Idle_Power_Package_State.Add("Package C3 State", "C6NonRetention");
                joIntel_Minimum_Processor_Idle_Power_Package_State.Add("Package_C6_State", "C6Retention");

                DicConrepValue2RESTValue["Intel_Minimum_Processor_Idle_Power_Package_State"] = joIntel_Minimum_Processor_Idle_Power_Package_State;


                Dictionary<string, string> joIntel_Minimum_Processor_Idle_Power_State =
              new Dictionary<string, string>();

                joIntel_Minimum_Processor_Idle_Power_State.Add("No_C-States", "NoCStates");
                joIntel_Minimum_Processor_Idle_Power_State.Add("C1E_State", "C1E");
                joIntel_Minimum_Processor_Idle_Power_State.Add("C3_State", "C3");
                joIntel_Minimum_Processor_Idle_Power_State.Add("C6_State", "C6");

                DicConrepValue2RESTValue["Intel_Minimum_Processor_Idle_Power_State"] = joIntel_Minimum_Processor_Idle_Power_State;


                Dictionary<string, string> joIntel_QPI_Link_Frequency =
                new Dictionary<string, string>();

                joIntel_QPI_Link_Frequency.Add("Auto", "Auto");
                joIntel_QPI_Link_Frequency.Add("Min_QPI_Speed", "MinQpiSpeed");

                DicConrepValue2RESTValue["Intel_QPI_Link_Frequency"] = joIntel_QPI_Link_Frequency;


                Dictionary<string, string> joIntel_QPI_Link_Power_Management =
                new Dictionary<string, string>();

                joIntel_QPI_Link_Power_Management.Add("Enabled", "Enabled");
                joIntel_QPI_Link_Power_Management.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Intel_QPI_Link_Power_Management"] = joIntel_QPI_Link_Power_Management;


                Dictionary<string, string> joHP_Power_Profile =
                new Dictionary<string, string>();

                // Balanced becomes BalancedPowerPerf in this table, while the same word Balanced
                // maps to itself under QPI_Bandwidth_Optimization_Gen8. A value must always be
                // translated through the table of its own section, never through a shared lookup.
                joHP_Power_Profile.Add("Balanced", "BalancedPowerPerf");
                joHP_Power_Profile.Add("Minimum_Power", "MinPower");
                joHP_Power_Profile.Add("Maximum_Performance", "MaxPerf");
                joHP_Power_Profile.Add("Custom", "Custom");

                DicConrepValue2RESTValue["HP_Power_Profile"] = joHP_Power_Profile;



                Dictionary<string, string> joIntel_VT_d2 =
                new Dictionary<string, string>();

                joIntel_VT_d2.Add("Enabled", "Enabled");
                joIntel_VT_d2.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Intel_VT-d2"] = joIntel_VT_d2;


                Dictionary<string, string> joUSB_Boot_Support =
                new Dictionary<string, string>();

                joUSB_Boot_Support.Add("Enabled", "Enabled");
                joUSB_Boot_Support.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["USB_Boot_Support"] = joUSB_Boot_Support;

                Dictionary<string, string> joRemovable_Flash_Media_Boot_Sequence =
                new Dictionary<string, string>();

                joRemovable_Flash_Media_Boot_Sequence.Add("Internal_Drivekeys_First", "InternalKeysFirst");
                joRemovable_Flash_Media_Boot_Sequence.Add("External_Drivekeys_First", "ExternalKeysFirst");
                joRemovable_Flash_Media_Boot_Sequence.Add("Internal_SD_Card_First", "InternalSdCardFirst");

                DicConrepValue2RESTValue["Removable_Flash_Media_Boot_Sequence"] = joRemovable_Flash_Media_Boot_Sequence;


                Dictionary<string, string> joAsset_Tag_Protection_UEFI =
                new Dictionary<string, string>();

                joAsset_Tag_Protection_UEFI.Add("Unlocked", "Unlocked");
                joAsset_Tag_Protection_UEFI.Add("Locked", "Locked");

                DicConrepValue2RESTValue["Asset_Tag_Protection_UEFI"] = joAsset_Tag_Protection_UEFI;


                Dictionary<string, string> jonoDelayPoweron_DELAY =
                new Dictionary<string, string>();

                // No_Delay becomes None, and each seconds value is shortened, so 15_Second becomes
                // 15Sec. Random is the only entry whose text stays the same.
                jonoDelayPoweron_DELAY.Add("No_Delay", "None");
                jonoDelayPoweron_DELAY.Add("Random", "Random");
                jonoDelayPoweron_DELAY.Add("15_Second", "15Sec");
                jonoDelayPoweron_DELAY.Add("30_Second", "30Sec");
                jonoDelayPoweron_DELAY.Add("45_Second", "45Sec");
                jonoDelayPoweron_DELAY.Add("60_Second", "60Sec");

                DicConrepValue2RESTValue["Power-On_Delay"] = jonoDelayPoweron_DELAY;


                Dictionary<string, string> jouPower_On_Mode =
                new Dictionary<string, string>();

                jouPower_On_Mode.Add("Always_Power_On", "AlwaysPowerOn");
                jouPower_On_Mode.Add("Always_Remain_Off", "AlwaysPowerOff");
                jouPower_On_Mode.Add("Restore_Last_Power_State", "RestoreLastState");

                // The outer key is the Conrep section name Automatic_Poweron_Gen8, not a name
                // derived from the local variable. The name map sends that section to AutoPowerOn.
                DicConrepValue2RESTValue["Automatic_Poweron_Gen8"] = jouPower_On_Mode;


                Dictionary<string, string> joAdvanced_Memory_Protection =
                new Dictionary<string, string>();

                joAdvanced_Memory_Protection.Add("Advanced_ECC_Support", "AdvancedEcc");
                joAdvanced_Memory_Protection.Add("Online_Spare_with_Advanced_ECC", "OnlineSpareAdvancedEcc");
                joAdvanced_Memory_Protection.Add("Mirrored_Memory_with_Advanced_ECC_Support", "MirroredAdvancedEcc");
                joAdvanced_Memory_Protection.Add("Lockstep_Mode_with_ECC_DDDC", "Locksteps");

                DicConrepValue2RESTValue["Advanced_Memory_Protection_Gen8"] = joAdvanced_Memory_Protection;


                Dictionary<string, string> joMemory_Protection =
                new Dictionary<string, string>();

                // Repeats four REST targets from Advanced_Memory_Protection_Gen8 under partly
                // different Conrep spellings, and adds RAID and HotAdd. Both sections map to
                // AdvancedMemProtection, so their REST values agree where they overlap. Example:
                // Mirrored_with_Advanced_ECC here and Mirrored_Memory_with_Advanced_ECC_Support
                // there both give MirroredAdvancedEcc.
                joMemory_Protection.Add("Advanced_ECC_Support", "AdvancedEcc");
                joMemory_Protection.Add("Online_Spare_with_Advanced_ECC", "OnlineSpareAdvancedEcc");
                joMemory_Protection.Add("Mirrored_with_Advanced_ECC", "MirroredAdvancedEcc");
                joMemory_Protection.Add("Lockstep_Mode_with_Advanced_ECC", "Locksteps");
                joMemory_Protection.Add("RAID", "RAID");
                joMemory_Protection.Add("Advanced_ECC_with_Hot-Add_support", "HotAdd");

                DicConrepValue2RESTValue["Memory_Protection"] = joMemory_Protection;



                Dictionary<string, string> joIntel_Processor_Virtualization =
                new Dictionary<string, string>();

                joIntel_Processor_Virtualization.Add("Enabled", "Enabled");
                joIntel_Processor_Virtualization.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["CPU_Virtualization"] = joIntel_Processor_Virtualization;


                Dictionary<string, string> joNo_Execute_Memory_Protection =
                new Dictionary<string, string>();

                joNo_Execute_Memory_Protection.Add("Enabled", "Enabled");
                joNo_Execute_Memory_Protection.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["No_Execute_Memory_Protection"] = joNo_Execute_Memory_Protection;


                Dictionary<string, string> joAdjacent_Sector_Prefetch =
                new Dictionary<string, string>();

                joAdjacent_Sector_Prefetch.Add("Enabled", "Enabled");
                joAdjacent_Sector_Prefetch.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Adjacent_Sector_Prefetch"] = joAdjacent_Sector_Prefetch;


                Dictionary<string, string> joHW_Prefetch =
                new Dictionary<string, string>();

                joHW_Prefetch.Add("Enabled", "Enabled");
                joHW_Prefetch.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["HW_Prefetch"] = joHW_Prefetch;



                Dictionary<string, string> joHP_Power_Regulator =
                new Dictionary<string, string>();

                joHP_Power_Regulator.Add("OS_Control_Mode", "OsControl");
                joHP_Power_Regulator.Add("HP_Static_Low_Power_Mode", "StaticLowPower");
                joHP_Power_Regulator.Add("HP_Dynamic_Power_Savings_Mode", "DynamicPowerSavings");
                joHP_Power_Regulator.Add("HP_Static_High_Performance_Mode", "StaticHighPerf");

                DicConrepValue2RESTValue["HP_Power_Regulator"] = joHP_Power_Regulator;


                Dictionary<string, string> joVirtual_Install_Disk =
                new Dictionary<string, string>();

                joVirtual_Install_Disk.Add("Enabled", "Enabled");
                joVirtual_Install_Disk.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Virtual_Install_Disk"] = joVirtual_Install_Disk;

                Dictionary<string, string> joSystem_EMS_Console =
                new Dictionary<string, string>();

                joSystem_EMS_Console.Add("Disabled", "Disabled");
                joSystem_EMS_Console.Add("Local", "Local");
                joSystem_EMS_Console.Add("Remote", "Remote");
                // COM1 and COM2 become Com1Irq4 and Com2Irq3 here and in the two serial port
                // tables below, but Physical and Virtual under BIOS_Console. The same Conrep text
                // therefore translates differently depending on the section.
                joSystem_EMS_Console.Add("COM1", "Com1Irq4");
                joSystem_EMS_Console.Add("COM2", "Com2Irq3");

                DicConrepValue2RESTValue["EMS_Console"] = joSystem_EMS_Console;


              
                Dictionary<string, string> joBIOS_Type_Mapping =
                new Dictionary<string, string>();

                joBIOS_Type_Mapping.Add("VT100", "Vt100");
                joBIOS_Type_Mapping.Add("ANSI", "Ansi");
                joBIOS_Type_Mapping.Add("VT100+", "Vt100Plus");

                DicConrepValue2RESTValue["BIOS_Type"] = joBIOS_Type_Mapping;


                Dictionary<string, string> joBIOS_Baud_Rate_Mapping =
               new Dictionary<string, string>();

                // Each listed rate maps to itself. A rate that is not listed has no entry, so the
                // lookup misses instead of passing the number through unchanged.
                joBIOS_Baud_Rate_Mapping.Add("9600", "9600");
                joBIOS_Baud_Rate_Mapping.Add("19200", "19200");
                joBIOS_Baud_Rate_Mapping.Add("57600", "57600");
                joBIOS_Baud_Rate_Mapping.Add("115200", "115200");
                joBIOS_Baud_Rate_Mapping.Add("38400", "38400");

                DicConrepValue2RESTValue["BIOS_Baud_Rate"] = joBIOS_Baud_Rate_Mapping;


                Dictionary<string, string> joBIOS_Console =
              new Dictionary<string, string>();

                joBIOS_Console.Add("Disabled", "Disabled");
                joBIOS_Console.Add("Auto", "Auto");
                joBIOS_Console.Add("COM1", "Physical");
                joBIOS_Console.Add("COM2", "Virtual");

                DicConrepValue2RESTValue["BIOS_Console"] = joBIOS_Console;


                Dictionary<string, string> joThermalShutdown =
              new Dictionary<string, string>();

                joThermalShutdown.Add("Enabled", "Enabled");
                joThermalShutdown.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["Thermal_Shutdown"] = joThermalShutdown;


                Dictionary<string, string> joASR_Timeout_Mapping =
              new Dictionary<string, string>();

                // These keys use spaces rather than underscores, so 2 Minutes maps to 2. The unit
                // moves into the REST name AsrTimeoutMinutes.
                joASR_Timeout_Mapping.Add("2 Minutes", "2");
                joASR_Timeout_Mapping.Add("5 Minutes", "5");
                joASR_Timeout_Mapping.Add("10 Minutes", "10");
                joASR_Timeout_Mapping.Add("15 Minutes", "15");
                joASR_Timeout_Mapping.Add("20 Minutes", "20");
                joASR_Timeout_Mapping.Add("30 Minutes", "30");

                DicConrepValue2RESTValue["ASR_Timeout"] = joASR_Timeout_Mapping;


                Dictionary<string, string> joASR_Status =
              new Dictionary<string, string>();

                joASR_Status.Add("Enabled", "Enabled");
                joASR_Status.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["ASR"] = joASR_Status;


                Dictionary<string, string> joACPI_Power_Button =
              new Dictionary<string, string>();

                joACPI_Power_Button.Add("Enabled", "Enabled");
                joACPI_Power_Button.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["ACPI_Power_Button"] = joACPI_Power_Button;


                Dictionary<string, string> joNMI_BUTTONT_SUPPORT =
              new Dictionary<string, string>();

                joNMI_BUTTONT_SUPPORT.Add("Enabled", "Enabled");
                joNMI_BUTTONT_SUPPORT.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["NMI_Debug_Button"] = joNMI_BUTTONT_SUPPORT;


                Dictionary<string, string> joPOST_F1Prompt =
             new Dictionary<string, string>();

                // Enabled does not map to Enabled here. It becomes Delayed2Sec, and Delayed
                // becomes Delayed20Sec, so the REST side encodes a delay length where the Conrep
                // side names a state.
                joPOST_F1Prompt.Add("Enabled", "Delayed2Sec");
                joPOST_F1Prompt.Add("Disabled", "Disabled");
                joPOST_F1Prompt.Add("Delayed", "Delayed20Sec");

                DicConrepValue2RESTValue["POST_F1_Prompt"] = joPOST_F1Prompt;

                

                Dictionary<string, string> joSystem_USB_ControlMapping =
                  new Dictionary<string, string>();

                // Enabled becomes UsbEnabled, and the last two keys contain spaces that the lookup
                // must match exactly. Disabled is the only entry that stays the same.
                joSystem_USB_ControlMapping.Add("Enabled", "UsbEnabled");
                joSystem_USB_ControlMapping.Add("Disabled", "Disabled");
                joSystem_USB_ControlMapping.Add("Legacy USB Disabled", "LegacyUsbDisabled");
                joSystem_USB_ControlMapping.Add("External Ports Disabled", "ExternalUsbDisabled");

                DicConrepValue2RESTValue["System_USB_Control"] = joSystem_USB_ControlMapping;


                Dictionary<string, string> joSystem_Virtual_Serial_Port_Mapping =
                new Dictionary<string, string>();

                joSystem_Virtual_Serial_Port_Mapping.Add("Disabled", "Disabled");
                joSystem_Virtual_Serial_Port_Mapping.Add("COM1", "Com1Irq4");
                joSystem_Virtual_Serial_Port_Mapping.Add("COM2", "Com2Irq3");

                DicConrepValue2RESTValue["System_Virtual_Serial_Port"] = joSystem_Virtual_Serial_Port_Mapping;


                Dictionary<string, string> joSystem_COMA =
              new Dictionary<string, string>();

                joSystem_COMA.Add("Disabled", "Disabled");
                joSystem_COMA.Add("COM1", "Com1Irq4");
                joSystem_COMA.Add("COM2", "Com2Irq3");

                DicConrepValue2RESTValue["System_COMA"] = joSystem_COMA;


                Dictionary<string, string> joSystem_WOL =
              new Dictionary<string, string>();

                joSystem_WOL.Add("Enabled", "Enabled");
                joSystem_WOL.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["System_WOL"] = joSystem_WOL;

                Dictionary<string, string> jouSystemLocalityInformationTableG8 =
                new Dictionary<string, string>();

                jouSystemLocalityInformationTableG8.Add("Enabled", "Enabled");
                jouSystemLocalityInformationTableG8.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["System_Locality_Information_Table_Gen8"] = jouSystemLocalityInformationTableG8;

                Dictionary<string, string> jouTPM_12_FunctionalityG9 =
                new Dictionary<string, string>();

                // Enabled and Disabled become Enable and Disable, without the trailing d. The name
                // map sends this section to TpmOperation.
                jouTPM_12_FunctionalityG9.Add("Enabled", "Enable");
                jouTPM_12_FunctionalityG9.Add("Disabled", "Disable");

                DicConrepValue2RESTValue["TPM_12_Functionality_Gen9"] = jouTPM_12_FunctionalityG9;


                Dictionary<string, string> jouTPMVisibilityG9 =
                new Dictionary<string, string>();

                jouTPMVisibilityG9.Add("Visible", "Visible");
                jouTPMVisibilityG9.Add("Hidden", "Hidden");

                DicConrepValue2RESTValue["TPM_12_Visibility_Gen9"] = jouTPMVisibilityG9;


                Dictionary<string, string> joTPM_Binding_Mapping =
                new Dictionary<string, string>();

                joTPM_Binding_Mapping.Add("Enabled", "Enabled");
                joTPM_Binding_Mapping.Add("Disabled", "Disabled");

                DicConrepValue2RESTValue["TPM_Binding_Gen9"] = joTPM_Binding_Mapping;

            }
            #endregion
        }

        /// <summary>
        /// Compares Conrep enumeration sections with REST enumeration attributes and writes the
        /// outcome to the log. Nothing is stored, so the log text is the only result. It reads
        /// DicConrepName2Sections, both forward maps and AllSchemaData, so it has something to
        /// match only after construction and at least one schema load. Enumerating
        /// DicConrepName2Sections throws NullReferenceException when conrep.xml failed to load
        /// before that dictionary was created.
        /// </summary>
        void GenerateValueMapping()
        {
            foreach(ConrepSection conrepsec in DicConrepName2Sections.Values)
            {
                // Stays empty unless the lookup in the condition below runs. Because ||
                // short-circuits, the indexer and its assignment run only after ContainsKey has
                // succeeded, so a name that is not in the map never reaches the indexer.
                string strrestname = "";

                // first check if there are rest names corresponding to the Conrep one
                // logging them out if not
                if (!DicConrepName2RESTName.ContainsKey(conrepsec.Section) ||
                    (strrestname = DicConrepName2RESTName[conrepsec.Section]) == "N/A")
                {
                    // Logged both for Conrep names absent from DicConrepName2RESTName and for
                    // names mapped to N/A. In both cases continue moves on to the next section.
                    HPBIOSSingletonResource.GetInstance().WriteLog(
                        String.Format("Conrep feature {0} does not have a match in REST",
                        conrepsec.Section));

                    continue;
                }
                else
                {
                    // Only ENUM sections are examined. Sections of any other type that do have a
                    // REST name fall through without any log entry.
                    if(conrepsec.sectionType == ConrepSection.SectionType.ENUM)
                    {
                        // Sections with a table in DicConrepValue2RESTValue are skipped silently,
                        // because that table already gives their value pairs.
                        if(!DicConrepValue2RESTValue.ContainsKey(conrepsec.Section))
                        {
                            List<HPRESTSchemaData.RESTAttribute> lorestattribute = 
                                new List<HPRESTSchemaData.RESTAttribute>();

                            // Collects the attribute with this REST name from every loaded schema
                            // that defines it, at most one per schema. Example: with three schemas
                            // loaded, of which two define BootMode, the list holds two attributes.
                            foreach(HPRESTSchemaData schemadata in AllSchemaData)
                            {
                                if(schemadata.Attributes.ContainsKey(strrestname))
                                {
                                    lorestattribute.Add(schemadata.Attributes[strrestname]);
                                }
                            }

                            // Zero means no loaded schema defines this REST name. That is also the
                            // outcome for every section when no schema has been loaded yet.
                            if(lorestattribute.Count == 0)
                            {
                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                String.Format("NOT FOUND REST feature {0}({1})",
                                strrestname, conrepsec.Section));

                                continue;
                            }

                            // The first collected attribute is the base, and the others are merged
                            // into it below. The order of AllSchemaData therefore decides whose
                            // value is kept when two schemas share an enum key.
                            HPRESTSchemaData.RESTAttribute repattr = lorestattribute[0];

                            // A REST attribute that is not an enumeration cannot be matched value
                            // by value, so the pair is logged and the section is skipped.
                            if(repattr.Type != HPRESTSchemaData.RESTAttribute.RESTAttributeType.Enumeration ||
                                conrepsec.sectionType != ConrepSection.SectionType.ENUM)
                            {
                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                    String.Format("Conrep feature {0} and REST feature {1} are not of enumeration)",
                                        conrepsec.Section, strrestname));

                                continue;
                            }

                            // first union all the enumerations
                            for(int i = 1; i < lorestattribute.Count; i++)
                            {
                                // An attribute whose type differs from the base is logged and left
                                // out of the merge. This continue moves to the next schema's
                                // attribute, not to the next section.
                                if(repattr.Type != lorestattribute[i].Type) 
                                {
                                    HPBIOSSingletonResource.GetInstance().WriteLog(
                                        String.Format("REST feature {0} has different types in different system",
                                        strrestname));

                                    continue;
                                }

                                // Adds only keys that the base lacks, so for a shared key the base
                                // keeps its own value. Example: base {A:a} and other {A:x, B:b}
                                // give {A:a, B:b}.
                                foreach(var kv in lorestattribute[i].EnumValues)
                                {
                                    if(!repattr.EnumValues.ContainsKey(kv.Key))
                                    {
                                        repattr.EnumValues.Add(kv.Key, kv.Value);
                                    }
                                }
                            }
                            if(repattr.Type == HPRESTSchemaData.RESTAttribute.RESTAttributeType.Enumeration &&
                                conrepsec.sectionType == ConrepSection.SectionType.ENUM)
                            {
                                string conrepenum = "";
                                string restenum1 = "";
                                string restenum2 = "";

                                // Each pass places the running text before the new value, so the
                                // result starts with a separator. Example: values Auto then Manual
                                // give "; Auto; Manual".
                                foreach(string str in conrepsec.EnumValues)
                                {
                                    conrepenum = String.Format("{0}; {1}", conrepenum, str);
                                }

                                // restenum1 gathers the keys and restenum2 the values of the
                                // merged REST enumeration in the same pass. Their entries are
                                // therefore in the same order, and the two log lines below can be
                                // read side by side.
                                foreach(var kv in repattr.EnumValues)
                                {
                                    restenum1 = String.Format("{0}; {1}", restenum1, kv.Key);
                                    restenum2 = String.Format("{0}; {1}", restenum2, kv.Value);
                                }

                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                    String.Format("Conrep feature {0} takes the following values {1}",
                                    conrepsec.Section, conrepenum));

                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                    String.Format("HPREST  feature {0} takes the following values {1}",
                                    strrestname, restenum1));

                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                    String.Format("HPREST  feature {0} takes the following values {1}",
                                    strrestname, restenum2));

                                // try to map Conrep value to REST value
                                string ConrepToREST = "";

                                // For each Conrep value, the first REST entry whose key or value
                                // passes HPBIOSUtil.ContainsString, called with a space and an
                                // underscore, is taken, and the inner loop breaks. Later entries
                                // that would also pass are ignored. Example output: "; Enabled ==>
                                // Enabled; Foo ==> NONE".
                                foreach (string cenum in conrepsec.EnumValues)
                                {
                                    bool bFound = false;

                                    foreach (var kv in repattr.EnumValues)
                                    {
                                        if (HPBIOSUtil.ContainsString(cenum, kv.Key, new string[] { " ", "_" }) ||
                                            HPBIOSUtil.ContainsString(cenum, kv.Value, new string[] { " ", "_" }))
                                        {
                                            // Records the REST key as the target, even when the
                                            // match came from the entry's value.
                                            ConrepToREST = String.Format("{0}; {1} ==> {2}", ConrepToREST, cenum, kv.Key);
                                            bFound = true;
                                            break;
                                        }
                                    }
                                    // bFound is reset for every Conrep value, so one unmatched
                                    // value is written as NONE without affecting the others.
                                    if(!bFound)
                                    {
                                        ConrepToREST = String.Format("{0}; {1} ==> NONE", ConrepToREST, cenum);
                                    }
                                }

                                // The mapping string is only written to the log.
                                // DicConrepValue2RESTValue is not updated from it, so later
                                // lookups do not see these matches.
                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                    String.Format("mapping values  {0}", ConrepToREST));


                            }
                            else if(repattr.Type == HPRESTSchemaData.RESTAttribute.RESTAttributeType.Enumeration ||
                                conrepsec.sectionType == ConrepSection.SectionType.ENUM)
                            {
                                HPBIOSSingletonResource.GetInstance().WriteLog(
                                    String.Format("One of Conrep feature {0} and REST feature {1} is not in Enumeration type",
                                        conrepsec.Section, strrestname));

                                continue;
                            }
                        }
                    }
                }

            }
        }

        /// <summary>
        /// these are mapping rules from IXVEVO RBSU Conrep std to iLO5 REST
        /// </summary>
        private void AddMappingBetweenConrepAndREST()
        {
            // Creates a new forward map, so a second call discards the earlier entries instead of
            // failing on them. Within one run each Conrep name may appear only once:
            // Dictionary.Add throws ArgumentException on a repeated key, and that exception
            // escapes the constructor because it is outside the try block.
            DicConrepName2RESTName = new Dictionary<string, string>();

            #region Boot Mode and Boot Order Control

            // N/A marks a Conrep name that has no REST attribute. It stays in the forward map so
            // that lookups find the name, but the reverse map below leaves it out, and
            // GenerateValueMapping logs it as unmatched.
            DicConrepName2RESTName.Add("IPL_Order", "N/A");
            DicConrepName2RESTName.Add("Controller_Order", "N/A");
            DicConrepName2RESTName.Add("Boot_Mode", "BootMode");
            // Two Conrep names may share one REST name. Boot_Mode and Boot_Mode_P87 both lead to
            // BootMode, which is why the reverse map keeps a set of names for each REST key.
            DicConrepName2RESTName.Add("Boot_Mode_P87", "BootMode");
            DicConrepName2RESTName.Add("UEFI_Optimized_Boot", "UefiOptimizedBoot");
            DicConrepName2RESTName.Add("Boot_Order_Policy", "BootOrderPolicy");
            DicConrepName2RESTName.Add("UEFI_Boot_Order", "N/A");

            #endregion

            #region Power Menu

            DicConrepName2RESTName.Add("HP_Power_Profile", "PowerProfile");
            DicConrepName2RESTName.Add("HP_Power_Regulator", "PowerRegulator");
            DicConrepName2RESTName.Add("Redundant_Power_Supply_Mode", "RedundantPowerSupply");
            DicConrepName2RESTName.Add("Intel_QPI_Link_Power_Management", "IntelQpiPowerManagement");
            DicConrepName2RESTName.Add("Intel_QPI_Link_Frequency", "IntelQpiFreq");
            DicConrepName2RESTName.Add("Intel_Minimum_Processor_Idle_Power_State", "MinProcIdlePower");
            DicConrepName2RESTName.Add("AMD_Minimum_Processor_Idle_Power_State", "N/A");
            DicConrepName2RESTName.Add("Intel_Minimum_Processor_Idle_Power_Package_State", "MinProcIdlePkgState");
            DicConrepName2RESTName.Add("Energy_Performance_Bias_Gen9", "EnergyPerfBias");
            // Has a REST name but no table in DicConrepValue2RESTValue. If its section is an
            // enumeration, GenerateValueMapping therefore runs the automatic text matching for it.
            DicConrepName2RESTName.Add("Dynamic_Power_Savings_Mode_Response", "DynamicPowerResponse");
            DicConrepName2RESTName.Add("Collaborative_Power_Control", "CollabPowerControl");
            DicConrepName2RESTName.Add("HyperTransport", "N/A");
            DicConrepName2RESTName.Add("HyperTransport_G7", "N/A");
            DicConrepName2RESTName.Add("Maximum_Memory_Bus_Frequency", "MaxMemBusFreqMHz");
            DicConrepName2RESTName.Add("Channel_Interleaving_Gen8", "ChannelInterleaving");
            DicConrepName2RESTName.Add("Memory_Interleaving", "N/A");
            DicConrepName2RESTName.Add("AMD_Memory_Interleaving", "N/A");
            DicConrepName2RESTName.Add("AMD_Memory_Interleaving_Gen8", "N/A");
            DicConrepName2RESTName.Add("DIMM_Idle_Power_Saving_Mode", "N/A");
            DicConrepName2RESTName.Add("Intel_DIMM_Voltage_Preference", "N/A");
            DicConrepName2RESTName.Add("AMD_DIMM_Voltage_Preference", "N/A");
            DicConrepName2RESTName.Add("Memory_Power_Savings_Mode", "N/A");
            DicConrepName2RESTName.Add("AMD_PCI_Express_Generation_20_Support", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Generation_20_Support", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Embedded_Storage_Device_Control", "N/A");

            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Embedded_NIC_1_Device_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Embedded_NIC_2_Device_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_1_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_2_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_3_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_4_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_5_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_6_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_7_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_System_Specific_Device_8_Control", "N/A");

            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_1_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_2_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_3_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_4_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_5_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_6_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_7_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_8_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_9_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_10_Control", "N/A");

            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_11_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_12_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_13_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_14_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_15_Control", "N/A");
            DicConrepName2RESTName.Add("Intel_PCI_Express_Gen3_Slot_16_Control", "N/A");

            DicConrepName2RESTName.Add("PCI_Express_Power_Management_Options", "N/A");
            DicConrepName2RESTName.Add("PCI_Express_64Bit_BAR_Support", "N/A");
            DicConrepName2RESTName.Add("Memory_Power_Capping", "N/A");
            DicConrepName2RESTName.Add("Dynamic_Power_Capping_Functionality", "DynamicPowerCapping");

            #endregion

            #region Serial Port Options

            // System_COMA goes to EmbeddedSerialPort, and its table in AddMappingValues turns COM1
            // into Com1Irq4.
            DicConrepName2RESTName.Add("System_COMA", "EmbeddedSerialPort");
            DicConrepName2RESTName.Add("System_COMA_IRQ", "N/A");
            DicConrepName2RESTName.Add("System_Virtual_Serial_Port", "VirtualSerialPort");
            DicConrepName2RESTName.Add("System_Virtual_Serial_Port_IRQ", "N/A");
            DicConrepName2RESTName.Add("Embedded_Serial_Port_Connector", "N/A");
            DicConrepName2RESTName.Add("BIOS_Console", "SerialConsolePort");
            DicConrepName2RESTName.Add("BIOS_Type", "SerialConsoleEmulation");
            DicConrepName2RESTName.Add("BIOS_Baud_Rate", "SerialConsoleBaudRate");
            DicConrepName2RESTName.Add("EMS_Console", "EmsConsole");
            DicConrepName2RESTName.Add("BIOS_Interface_Mode", "N/A");

            #endregion

            #region Server Availability

            DicConrepName2RESTName.Add("PCI_Devices", "N/A");
            DicConrepName2RESTName.Add("ASR", "AsrStatus");
            DicConrepName2RESTName.Add("ASR_Timeout", "AsrTimeoutMinutes");
            DicConrepName2RESTName.Add("Thermal_Shutdown", "ThermalShutdown");
            DicConrepName2RESTName.Add("System_WOL", "WakeOnLan");

            #endregion

            #region Server Power On and Power Management

            DicConrepName2RESTName.Add("POST_F1_Prompt", "PostF1Prompt");
            DicConrepName2RESTName.Add("ACPI_Power_Button", "PowerButton");
            DicConrepName2RESTName.Add("Automatic_Poweron_Gen8", "AutoPowerOn");
            DicConrepName2RESTName.Add("Power-On_Delay", "PowerOnDelay");
            DicConrepName2RESTName.Add("Intelligent_Provisioning_F10_Prompt", "IntelligentProvisioning");
            DicConrepName2RESTName.Add("F11_Boot_Menu_Prompt_UEFI", "F11BootMenu");
            DicConrepName2RESTName.Add("Embedded_Diagnostics", "N/A");
            DicConrepName2RESTName.Add("Embedded_Diagnostics_Mode", "N/A");

            #endregion

            #region Trusted Platform Module

            DicConrepName2RESTName.Add("Intel_TPM_Functionality", "N/A");
            DicConrepName2RESTName.Add("AMD_TPM_Functionality", "N/A");
            DicConrepName2RESTName.Add("TPM_Functionality_Gen8", "N/A");
            DicConrepName2RESTName.Add("TPM_12_Functionality_Gen9", "TpmOperation");
            DicConrepName2RESTName.Add("Intel_TPM_Visibility", "N/A");
            DicConrepName2RESTName.Add("AMD_TPM_Visibility", "N/A");
            DicConrepName2RESTName.Add("TPM_Visibility_Gen8", "N/A");
            DicConrepName2RESTName.Add("TPM_12_Visibility_Gen9", "TpmVisibility");
            DicConrepName2RESTName.Add("TPM_Binding_Gen9", "TpmBinding");
            DicConrepName2RESTName.Add("Intel_TPM_Expansion_ROM_Measuring", "N/A");
            DicConrepName2RESTName.Add("AMD_TPM_Expansion_ROM_Measuring", "N/A");
            DicConrepName2RESTName.Add("TPM_Expansion_ROM_Measuring_Gen8", "N/A");

            #endregion

            #region Performance Memory Options

            DicConrepName2RESTName.Add("HW_Prefetch", "HwPrefetcher");
            DicConrepName2RESTName.Add("Adjacent_Sector_Prefetch", "AdjSecPrefetch");
            DicConrepName2RESTName.Add("DCU_Prefetcher", "DcuStreamPrefetcher");
            DicConrepName2RESTName.Add("DCU_IP_Prefetcher", "DcuIpPrefetcher");
            DicConrepName2RESTName.Add("QPI_Snoop_Configuration", "QpiSnoopConfig");
            DicConrepName2RESTName.Add("QPI_Bandwidth_Optimization_Gen8", "QpiBandwidthOpt");
            DicConrepName2RESTName.Add("Intel_Memory_Channel_Mode_Gen8", "N/A");
            DicConrepName2RESTName.Add("Memory_Speed_with_2_DIMMs_per_Channel", "N/A");
            DicConrepName2RESTName.Add("Data_Reuse", "N/A");
            DicConrepName2RESTName.Add("Node_Interleaving", "NodeInterleaving");
            DicConrepName2RESTName.Add("1333_MHz_support_for_3DPC_PC3-10600H_HP_SmartMemory", "N/A");
            DicConrepName2RESTName.Add("Data_Direct_I/O", "N/A");
            DicConrepName2RESTName.Add("Hemisphere_Mode", "N/A");
            DicConrepName2RESTName.Add("Intel_Performance_Counter_Monitor", "N/A");
            DicConrepName2RESTName.Add("Intel_NIC_DMA_Channels", "IntelNicDmaChannels");
            DicConrepName2RESTName.Add("Memory_Proximity_Reporting_for_I/O", "AcpiRootBridgePxm");
            DicConrepName2RESTName.Add("AMD_HPC_Optimization_Mode", "N/A");
            // Keys are matched verbatim, including the space and parentheses. This entry applies
            // only to a section whose name attribute in conrep.xml is written exactly the same
            // way.
            DicConrepName2RESTName.Add("Intel_Turbo_Boost_Optimization (Gen7)", "N/A");
            DicConrepName2RESTName.Add("Intel_Turbo_Boost_Optimization_Gen8", "N/A");
            DicConrepName2RESTName.Add("System_Locality_Information_Table_Gen8", "AcpiSlit");
            DicConrepName2RESTName.Add("Advanced_Memory_Protection_Gen8", "AdvancedMemProtection");
            // Shares its REST name with Advanced_Memory_Protection_Gen8, so AdvancedMemProtection
            // ends up with two Conrep names in the reverse map.
            DicConrepName2RESTName.Add("Memory_Protection", "AdvancedMemProtection");
            DicConrepName2RESTName.Add("No_Execute_Memory_Protection", "ProcNoExecute");
            DicConrepName2RESTName.Add("Intel_Hyperthreading", "ProcHyperthreading");
            DicConrepName2RESTName.Add("HP_ProLiant_Voodoo_Technology_Processor_Core_Disable", "N/A");
            DicConrepName2RESTName.Add("Processor_Core_Disable_Gen8", "ProcCoreDisable");
            DicConrepName2RESTName.Add("AMD_Processor_Core_Disable_G7", "N/A");
            DicConrepName2RESTName.Add("AMD_Core_Performance_Boost", "N/A");
            DicConrepName2RESTName.Add("Processor_X2Apic_Support", "ProcX2Apic");

            #endregion

            #region System Options

            DicConrepName2RESTName.Add("System_USB_Control", "UsbControl");
            DicConrepName2RESTName.Add("System_USB_EHCI_Controller", "N/A");
            DicConrepName2RESTName.Add("USB_Boot_Support", "UsbBoot");
            DicConrepName2RESTName.Add("Removable_Flash_Media_Boot_Sequence", "RemovableFlashBootSeq");
            DicConrepName2RESTName.Add("USB_Drive_Key_Enumeration", "N/A");
            DicConrepName2RESTName.Add("Embedded_User_Partition", "EmbeddedUserPartition");
            DicConrepName2RESTName.Add("USB_3.0_Mode", "Usb3Mode");

            DicConrepName2RESTName.Add("Embedded_NIC", "NicBoot#");
            DicConrepName2RESTName.Add("NIC_X_Personality(X 1,2,3,4,5,6,7,8)", "N/A");
            DicConrepName2RESTName.Add("Embedded_SATA_Configuration", "SataOptions");
            DicConrepName2RESTName.Add("ATA_Drive_Write_Cache", "N/A");
            DicConrepName2RESTName.Add("HP_Dynamic_Smart_Array_RAID_Controller", "N/A");
            DicConrepName2RESTName.Add("SATA_Secure_Erase", "SataSecureErase");
            DicConrepName2RESTName.Add("Option_ROM_Loading_Sequence", "N/A");
            DicConrepName2RESTName.Add("System_APIC", "N/A");
            DicConrepName2RESTName.Add("ROM_Selection", "RomSelection");
            DicConrepName2RESTName.Add("NMI_Debug_Button", "NmiDebugButton");
            DicConrepName2RESTName.Add("Virtual_Install_Disk", "VirtualInstallDisk");
            DicConrepName2RESTName.Add("PCI_Bus_Padding_Option", "PciBusPadding");
            DicConrepName2RESTName.Add("Memory_Mapped_IO_Options", "N/A");
            DicConrepName2RESTName.Add("Address_Mode_44bit", "N/A");
            DicConrepName2RESTName.Add("Consistent_Device_Naming", "ConsistentDevNaming");
            DicConrepName2RESTName.Add("Network_Boot_Retry_Support", "NetworkBootRetry");
            DicConrepName2RESTName.Add("Hide_Option_ROM_Messages", "N/A");
            DicConrepName2RESTName.Add("Reset_on_Boot_Device_Not_Found", "N/A");
            DicConrepName2RESTName.Add("HP_Option_ROM_Prompting", "N/A");
            DicConrepName2RESTName.Add("Mixed_Power_Supply_Reporting", "MixedPowerSupplyReporting");
            DicConrepName2RESTName.Add("ACPI_RTC_Support", "AcpiRtcSupport");
            DicConrepName2RESTName.Add("Video_Options_Gen9", "VideoOptions");
            DicConrepName2RESTName.Add("Embedded_Video_Connection", "EmbVideoConnection");
            DicConrepName2RESTName.Add("Power_Supply_Requirements_Override", "N/A");
            DicConrepName2RESTName.Add("Power_Supply_Requirements_Override_DL580G7", "N/A");
            DicConrepName2RESTName.Add("Thermal_Configuration", "ThermalConfig");
            DicConrepName2RESTName.Add("Fan_Installation_Requirements", "FanInstallReq");
            DicConrepName2RESTName.Add("Fan_Failure_Policy", "FanFailPolicy");
            DicConrepName2RESTName.Add("Extended_Ambient_Temperature_Support", "ExtendedAmbientTemp");
            DicConrepName2RESTName.Add("One_Terabyte_Memory_Limit", "N/A");

            #endregion

            #region Integrated Management Display

            DicConrepName2RESTName.Add("NumLock", "N/A");
            // The IMD_ entries map server and contact details to REST names. None of them has a
            // table in AddMappingValues. If their sections are not ENUM, GenerateValueMapping
            // passes over them without logging.
            DicConrepName2RESTName.Add("IMD_ServerName", "ServerName");
            DicConrepName2RESTName.Add("IMD_ServerAssetTag", "ServerAssetTag");
            DicConrepName2RESTName.Add("Asset_Tag_Protection_UEFI", "AssetTagProtection");
            DicConrepName2RESTName.Add("IMD_ServerPrimaryOS", "ServerPrimaryOs");
            DicConrepName2RESTName.Add("IMD_ServerMiscInfo", "ServerOtherInfo");
            DicConrepName2RESTName.Add("Power-on_Logo", "PowerOnLogo");
            DicConrepName2RESTName.Add("IMD_AdminName", "AdminName");
            DicConrepName2RESTName.Add("IMD_AdminPhone", "AdminPhone");
            DicConrepName2RESTName.Add("IMD_AdminPager", "N/A");
            DicConrepName2RESTName.Add("IMD_AdminEmail", "AdminEmail");
            DicConrepName2RESTName.Add("IMD_AdminMisc", "AdminOtherInfo");
            DicConrepName2RESTName.Add("IMD_ServiceName", "ServiceName");
            DicConrepName2RESTName.Add("IMD_ServicePhone", "ServicePhone");
            DicConrepName2RESTName.Add("IMD_ServicePager", "N/A");
            DicConrepName2RESTName.Add("IMD_ServiceEmail", "ServiceEmail");
            DicConrepName2RESTName.Add("IMD_ServiceMisc", "ServiceOtherInfo");
            DicConrepName2RESTName.Add("Custom_Post_Message", "CustomPostMessage");
            DicConrepName2RESTName.Add("CPU_Virtualization", "ProcVirtualization");
            DicConrepName2RESTName.Add("Intel_VT-d2", "IntelProcVtd");
            DicConrepName2RESTName.Add("SR-IOV", "Sriov");
            DicConrepName2RESTName.Add("AMD-Vi_IOMMU", "N/A");
            DicConrepName2RESTName.Add("Enhanced_System_Boot_Memory_RAS", "ExtendedMemTest");
            DicConrepName2RESTName.Add("Embedded_UEFI_Shell", "EmbeddedUefiShell");
            DicConrepName2RESTName.Add("Add_Embedded_UEFI_Shell_to_Boot_Order", "UefiShellBootOrder");
            DicConrepName2RESTName.Add("UEFI_Shell_Script_Auto-Start", "UefiShellStartup");
            DicConrepName2RESTName.Add("User_Defined_Defaults", "SaveUserDefaults");
            DicConrepName2RESTName.Add("RBSU_Language", "UtilityLang");

            #endregion
            
            // Built only after the forward map is complete, so it reflects every non-N/A entry.
            // Example: BootMode collects {Boot_Mode, Boot_Mode_P87}, and AdvancedMemProtection
            // collects {Advanced_Memory_Protection_Gen8, Memory_Protection}.
            DicRESTName2ConrepNames = new Dictionary<string, HashSet<string>>();

            foreach (var kv in DicConrepName2RESTName)
            {
                // N/A entries are left out, so no key named N/A exists in the reverse map. A REST
                // name used only by N/A rows does not appear at all.
                if (kv.Value != "N/A")
                {
                    // map REST name to Conrep Names
                    if (DicRESTName2ConrepNames.ContainsKey(kv.Value))
                    {
                        // Forward keys are unique, so each Conrep name lands in exactly one set,
                        // and a set grows only when several Conrep names share a REST name.
                        DicRESTName2ConrepNames[kv.Value].Add(kv.Key);
                    }
                    else
                    {
                        // The first Conrep name seen for a REST name starts a new set with one
                        // element.
                        DicRESTName2ConrepNames[kv.Value] = new HashSet<string>(new string[] { kv.Key });
                    }
                }
            }
        }

        /// <summary>
        /// DicConrepName2RESTName stores a mapping from Conrep name to REST Name
        /// </summary>
        public Dictionary<string, string> DicConrepName2RESTName { get; set; }

        /// <summary>
        /// DicRESTName2ConrepNames stores a mapping from REST name to Conrep name
        /// it is the opposite of DicConrepName2RESTName
        /// </summary>
        public Dictionary<string, HashSet<string>> DicRESTName2ConrepNames { get; set; }

        /// <summary>
        /// DicConrepVale2RESTValue stores a mapping between values of Conrep to 
        /// for special cases
        /// for instance, English may be en or eng through iLO REST
        /// </summary>
        public Dictionary<string, Dictionary<string, string>> DicConrepValue2RESTValue { get; set; }

        /// <summary>
        /// The lock covers both the check and the construction, so the constructor runs once even
        /// when several first calls arrive together. Every call takes the lock, including calls
        /// made after the instance exists. If the constructor throws, for example on a repeated
        /// name-map key, the field stays null and the next call tries again.
        /// </summary>
        public static HPBIOSGEN9Data GetInstance()
        {
            // http://msdn.microsoft.com/en-us/library/ff650316.aspx
            lock (locker)   //多线程操作时，对线程加锁
            {
                //对象只会被创建一次，所以第一次为空，才创建。
                if (_uniqueInstance == null)
                {
                    _uniqueInstance = new HPBIOSGEN9Data();
                }
            }

            //返回一个惟一的实例
            return _uniqueInstance;
        }


        /// <summary>
        /// Loads every file in the schema data folder regardless of ROM family, and appends one
        /// HPRESTSchemaData for each object the script returns. It does not look at what is already
        /// in AllSchemaData, so schemas that were loaded before are not filtered out. It returns
        /// true whether or not the script succeeded.
        /// </summary>
        private bool LoadAllRESTData()
        {
            RunPSSript runscript = new RunPSSript();

            // The folder path is joined from the ProgramFiles environment variable and a fixed
            // relative path. Each file is read as text and parsed with ConvertFrom-Json, and
            // $AllData += gathers the parsed objects into the array that is returned to the host.
            string strscript =
@"param()
$AllData=@();
$RESTdataDir = ""$env:ProgramFiles"",""MellaDor\PowerShell\Modules\SelviDor\HPRESTData"" -join ""\"";
$JSONFiles = Get-ChildItem $RESTdataDir;
foreach($file in $JSONFiles)
{
    $obj =  [System.IO.File]::ReadAllText($file.FullName) | ConvertFrom-Json;
    $AllData += $obj;
}
return $AllData;";

            runscript.AddScript(strscript);

            // RunPSScriptSync reports success as a bool. On false, no schema is added and nothing
            // is logged here.
            if (runscript.RunPSScriptSync())
            {
                foreach (var psvariable in runscript.Results)
                {
                    // Schemas are appended in the order PowerShell returned them.
                    // GenerateValueMapping uses that order when it picks the base attribute to
                    // merge into.
                    AllSchemaData.Add(new HPRESTSchemaData(psvariable));
                }
            }

            return true;
        }

        /// <summary>
        /// load rest data of the specified rom family
        /// if all the date have been load, return directly
        /// otherwise, load the REST data specified by the rom family in the format of json
        /// </summary>
        /// <param name="romfamily"></param>
        /// <returns></returns>
        public bool LoadRESTData(string romfamily, string romdate)
        {
            // Skips loading when any loaded schema's SystemId equals romfamily, compared by exact,
            // case-sensitive string equality. An empty list, as right after construction, always
            // goes on to load.
            foreach(var rs in AllSchemaData)
            {
                if (rs.SystemId == romfamily)
                    return true;
            }

            RunPSSript runscript = new RunPSSript();

            // The path ends in \* because Get-ChildItem applies -Include to the items matched by a
            // wildcard path. The filter is the family followed by *.json, so a romfamily of ABC
            // picks ABC.json and ABC_2.json but not xABC.json.
            string strscript =
@"param($romfamily)
$AllData=@();
$RESTdataDir = ""$env:ProgramFiles"",""MellaDor\PowerShell\Modules\SelviDor\HPRESTData\*"" -join ""\"";
$includestr = $romfamily + ""*.json"" ;
$JSONFiles = Get-ChildItem $RESTdataDir -include $includestr;
foreach($file in $JSONFiles)
{
    $obj =  [System.IO.File]::ReadAllText($file.FullName) | ConvertFrom-Json;
    $AllData += $obj;
}
return $AllData;";

            runscript.AddScript(strscript);
            // Supplies the value for the script's param($romfamily). Wildcard characters inside
            // romfamily still become part of the -Include pattern and widen the match.
            runscript.AddInputParam("romfamily", romfamily);

            if (runscript.RunPSScriptSync())
            {
                foreach (var psvariable in runscript.Results)
                {
                    // Appends to the shared list. Once a schema whose SystemId equals romfamily
                    // has been added, the check at the top returns early on the next call for that
                    // family.
                    AllSchemaData.Add(new HPRESTSchemaData(psvariable));
                }
            }

            // Returns true even when no file matched or the script failed, so the result does not
            // tell callers whether anything was loaded. Callers have to inspect AllSchemaData for
            // that.
            return true;
        }
    }
}
