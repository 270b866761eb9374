/*
 * Sets advanced system ROM options in the BIOS of servers reached through SSH connection records,
 * as a PowerShell Set cmdlet built on HPBIOSGetSetCmdletBase. The cmdlet declares eleven optional
 * parameters and registers them, with their allowed values, through InitAllOtherParameters and
 * InitAllOtherParameterProperties. ProcessCommand handles each record in turn. It first refuses
 * options that the server's platform number or processor maker does not support, then fills the
 * record's maps with InitInputMapping, validates the input, runs the get command and stages each
 * supplied option with SaveConrepValue. It runs the set command only if every step left the status
 * OK, and it reports failures per record, so one server does not stop the others.
 */
using System;
using System.Management.Automation;

namespace SelviDor
{
    /// <summary>
    /// Exposed to PowerShell as Set-HPBIOSAdvancedSystemROMOption. All eleven options are optional,
    /// so a call may set any subset of them, and ProcessCommand acts only on those whose entry in
    /// r.Parameters is not null.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSAdvancedSystemROMOption")]
    public class SetHPBIOSAdvancedSystemROMOption : HPBIOSGetSetCmdletBase
    {
        #region Parameters
        /// <summary>
        /// Positions 1 through 8 let the first eight options be passed without names.
        /// HideOptionROMMessages, ResetOnBootDeviceNotFound and HPOptionROMPrompting have no
        /// position and must be named. ValidateSet compares case-insensitively by default, so
        /// 'full_table' is accepted here, which is why ProcessCommand lowercases MPSTableMode
        /// before matching it.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Auto_Set", "Full_Table_Mapped", "Full_Table", "Disabled")]
        public object MPSTableMode
        {
            get { return m_MPSTableMode; }
            set { m_MPSTableMode = value; }
        }

        /// <summary>
        /// ProcessCommand passes ROMSelection values to SaveConrepValue unchanged, under the conrep
        /// name ROM_Selection.
        /// </summary>
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Use_Current_ROM", "Switch_to_Backup_ROM")]
        public object ROMSelection
        {
            get { return m_ROMSelection; }
            set { m_ROMSelection = value; }
        }

        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object NMIDebugButton
        {
            get { return m_NMIDebugButton; }
            set { m_NMIDebugButton = value; }
        }

        /// <summary>
        /// ProcessCommand writes this option under one of two conrep names, chosen by the server's
        /// platform number.
        /// </summary>
        [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object PCIBusPaddingOption
        {
            get { return m_PCIBusPaddingOption; }
            set { m_PCIBusPaddingOption = value; }
        }

        /// <summary>
        /// InitInputMapping maps both accepted values to a spaced form for the value table.
        /// </summary>
        [Parameter(Position = 5, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("CDN_Support_for_LOMs_Only", "Disabled")]
        public object ConsistentDeviceNaming
        {
            get { return m_ConsistentDeviceNaming; }
            set { m_ConsistentDeviceNaming = value; }
        }

        [Parameter(Position = 6, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object NetworkBootRetrySupport
        {
            get { return m_NetworkBootRetrySupport; }
            set { m_NetworkBootRetrySupport = value; }
        }

        /// <summary>
        /// ProcessCommand refuses this option on platforms numbered below 9 and sends nothing to
        /// that server.
        /// </summary>
        [Parameter(Position = 7, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object MixedPowerSupplyReporting
        {
            get { return m_MixedPowerSupplyReporting; }
            set { m_MixedPowerSupplyReporting = value; }
        }

        /// <summary>
        /// Like MixedPowerSupplyReporting, this option is refused on platforms numbered below 9.
        /// </summary>
        [Parameter(Position = 8, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object ACPI_RTC_Support
        {
            get { return m_ACPI_RTC_Support; }
            set { m_ACPI_RTC_Support = value; }
        }

        /// <summary>
        /// Refused on platforms numbered above 8 and, separately, on AMD processors. Both refusals
        /// can apply to the same record and produce two messages.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object HideOptionROMMessages
        {
            get { return m_HideOptionROMMessages; }
            set { m_HideOptionROMMessages = value; }
        }

        /// <summary>
        /// Refused on platforms numbered above 8.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object ResetOnBootDeviceNotFound
        {
            get { return m_ResetOnBootDeviceNotFound; }
            set { m_ResetOnBootDeviceNotFound = value; }
        }

        /// <summary>
        /// Refused on platforms numbered above 8.
        /// </summary>
        [Parameter(ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object HPOptionROMPrompting
        {
            get { return m_HPOptionROMPrompting; }
            set { m_HPOptionROMPrompting = value; }
        }
        #endregion
        #region members
        /// <summary>
        /// Backing fields for the parameter properties. Each stays null unless its parameter is
        /// bound, and the properties pass values through without conversion.
        /// </summary>
        private object m_MPSTableMode;
        private object m_ROMSelection;
        private object m_NMIDebugButton;
        private object m_PCIBusPaddingOption;
        private object m_ConsistentDeviceNaming;
        private object m_NetworkBootRetrySupport;
        private object m_MixedPowerSupplyReporting;
        private object m_ACPI_RTC_Support;
        private object m_HideOptionROMMessages;
        private object m_ResetOnBootDeviceNotFound;
        private object m_HPOptionROMPrompting;
        #endregion

        public SetHPBIOSAdvancedSystemROMOption()
            : base()
        { 
            // Tags the instance as a SET cmdlet. Nothing else in this class reads CmdletType.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        #region implements

        /// <summary>
        /// Handles every record on its own and leaves the outcome on the record's Status,
        /// ListMessage, Result and RecordException rather than returning it. The steps run in a
        /// fixed order: the platform and processor gate, mapping setup, input checks, the get
        /// command, per-option staging, then the set command and the load check. An exception
        /// thrown inside the try stops only the current record.
        /// </summary>
        protected override void ProcessCommand(System.Collections.Generic.List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord r in HPBIOSRecords)
            {
                try
                {
                    // Because nPlatform is an int, nPlatform > 8 and nPlatform < 9 are
                    // complementary, so exactly one of the two platform blocks below runs for
                    // every record. For example, 8 takes only the second block and 9 only the
                    // first.
                    int nPlatform = HPBIOSUtil.GetServerPlatformNum(r.Connection.ConnectionInfo.OriginatingPlatform);

                    // notMeetBuidler collects options the platform does not support, and
                    // notMeetBuidler2 collects options the processor does not support. They are
                    // kept apart because each feeds a different message resource.
                    System.Text.StringBuilder notMeetBuidler = new System.Text.StringBuilder();
                    System.Text.StringBuilder notMeetBuidler2 = new System.Text.StringBuilder(); ;
                    #region Check if meets platform or processor
                    // The processor maker is compared in lower case, so any casing of AMD matches.
                    // On such a server HideOptionROMMessages is refused whatever the platform
                    // number.
                    if (r.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Equals("amd") && r.Parameters["HideOptionROMMessages"] != null)
                    {
                        r.Status = SelviDortatus.Error;
                        notMeetBuidler2.Append("HideOptionROMMessages");
                    }
                    // Platforms numbered 9 and up refuse these four options. A name gets a ', '
                    // separator only when the builder is not empty, so passing MPSTableMode and
                    // HPOptionROMPrompting on platform 10 yields 'MPSTableMode,
                    // HPOptionROMPrompting'.
                    if (nPlatform>8)
                    {
                        // MPSTableMode is checked first, while the builder is still empty, so it
                        // needs no separator test.
                        if (r.Parameters["MPSTableMode"] != null)
                        {
                            r.Status = SelviDortatus.Error;
                            notMeetBuidler.Append("MPSTableMode");
                        }

                        if (r.Parameters["HideOptionROMMessages"] != null)
                        {
                            r.Status = SelviDortatus.Error;
                            if (notMeetBuidler.Length == 0)
                            {
                                notMeetBuidler.Append("HideOptionROMMessages");
                            }
                            else
                            {
                                notMeetBuidler.Append(", HideOptionROMMessages");
                            }
                        }

                        if (r.Parameters["ResetOnBootDeviceNotFound"] != null)
                        {
                            r.ConrepName.Add("Reset_on_Boot_Device_Not_Found");
                            r.Status = SelviDortatus.Error;
                            if (notMeetBuidler.Length == 0)
                            {
                                notMeetBuidler.Append("ResetOnBootDeviceNotFound");
                            }
                            else
                            {
                                notMeetBuidler.Append(", ResetOnBootDeviceNotFound");
                            }
                        }

                        if (r.Parameters["HPOptionROMPrompting"] != null)
                        {
                            r.Status = SelviDortatus.Error;
                            if (notMeetBuidler.Length == 0)
                            {
                                notMeetBuidler.Append("HPOptionROMPrompting");
                            }
                            else
                            {
                                notMeetBuidler.Append(", HPOptionROMPrompting");
                            }
                        }
                    }

                    // Platforms numbered 8 and below refuse the two options below.
                    // MixedPowerSupplyReporting is checked first on an empty builder, so it needs
                    // no separator test.
                    if (nPlatform < 9)
                    {
                        if (r.Parameters["MixedPowerSupplyReporting"] != null)
                        {
                            r.Status = SelviDortatus.Error;
                            notMeetBuidler.Append("MixedPowerSupplyReporting");
                        }

                        if (r.Parameters["ACPI_RTC_Support"] != null)
                        {
                            r.Status = SelviDortatus.Error;
                            if (notMeetBuidler.Length == 0)
                            {
                                notMeetBuidler.Append("ACPI_RTC_Support");
                            }
                            else
                            {
                                notMeetBuidler.Append(", ACPI_RTC_Support");
                            }
                        }
                    }
                   

                    // Any gate that flagged an error ends work on this record here, before
                    // mapping, validation or any command runs, so nothing is read from or written
                    // to that server. An AMD server on platform 9 given HideOptionROMMessages
                    // receives two messages, one from each builder.
                    if (r.Status == SelviDortatus.Error)
                    {
                        if (notMeetBuidler.Length != 0)
                        {
                            r.ConrepName.Add("ACPI_RTC_Support");
                            r.Status = SelviDortatus.Error;
                            // String.Format calls ToString on the StringBuilder argument, so the
                            // joined option list goes into the resource text.
                            r.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), notMeetBuidler));
                        }

                        // The processor message is added independently of the platform message, so
                        // both can appear on one record.
                        if (notMeetBuidler2.Length != 0)
                        {
                            r.ConrepName.Add("ACPI_RTC_Support");
                            r.Status = SelviDortatus.Error;
                            r.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), notMeetBuidler2));
                        }
                        continue;
                    }
                    #endregion

                    // Fills the record's name and value tables. It runs only for records that
                    // passed the gates, and always before the input checks.
                    InitInputMapping(r);

                    // The checks short-circuit. The first option whose check returns false stops
                    // the chain, the options after it are not checked, and the record is skipped
                    // without running the get or set command.
                    if ((!CheckInputByServSpecific(r, "MPSTableMode")) ||
                        (!CheckInputByServSpecific(r, "ROMSelection")) ||
                        (!CheckInputByServSpecific(r, "ConsistentDeviceNaming")) ||
                        (!CheckInputByServSpecific(r, "NMIDebugButton")) ||
                        (!CheckInputByServSpecific(r, "ACPI_RTC_Support")) ||
                        (!CheckInputByServSpecific(r, "PCIBusPaddingOption")) ||
                        (!CheckInputByServSpecific(r, "NetworkBootRetrySupport")) ||
                        (!CheckInputByServSpecific(r, "MixedPowerSupplyReporting")) ||
                        (!CheckInputByServSpecific(r, "HideOptionROMMessages")) ||
                        (!CheckInputByServSpecific(r, "ResetOnBootDeviceNotFound")) ||
                        (!CheckInputByServSpecific(r, "HPOptionROMPrompting")))
                    {
                        continue;
                    }

                    // unFindConrep lists the options whose SaveConrepValue call failed, for the
                    // fallback message at the end. categoryConrep is passed by ref to every
                    // SaveConrepValue call, so each call shares the same variable, and each
                    // success stores it as r.Result.
                    System.Text.StringBuilder unFindConrep = new System.Text.StringBuilder();
                    System.Collections.Generic.List<string> categoryConrep = new System.Collections.Generic.List<string>();

                    // Runs the get command once per record, before any option is staged, rather
                    // than once per option.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(r);

                    // Each option block follows the same pattern. It pushes the conrep name onto
                    // r.ConrepName and passes that last entry (Count - 1) to SaveConrepValue. On
                    // success r.Result points at categoryConrep; on failure the record is marked
                    // Error and the option is added to unFindConrep. The name must be added before
                    // the call, because the call argument reads it back from the end of the list.
                    if (r.Parameters["MPSTableMode"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("System_APIC");
                        // Only the value full_table, in any casing, is rewritten.
                        // 'Full_Table_Mapped' lowercases to 'full_table_mapped', which does not
                        // match, so it passes through unchanged along with Auto_Set and Disabled.
                        if (r.Parameters["MPSTableMode"].ToString().ToLower().Equals("full_table"))
                        {
                            // The rewrite replaces the entry in r.Parameters, so every later read
                            // of MPSTableMode on this record sees 'Full Table' rather than the
                            // user's input.
                            r.Parameters["MPSTableMode"] = "Full Table";
                        }
                        result = SaveConrepValue(r, ref categoryConrep,"MPSTableMode", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["MPSTableMode"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            // MPSTableMode is the first option that can reach unFindConrep, so it
                            // needs no separator.
                            unFindConrep.Append("MPSTableMode");
                        }
                    }

                    if (r.Parameters["ROMSelection"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("ROM_Selection");
                        result = SaveConrepValue(r, ref categoryConrep, "ROMSelection", r.ConrepName[r.ConrepName.Count - 1], 
                            r.Parameters["ROMSelection"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            // This block and the ones after it use the same separator rule as the
                            // gates: ', ' goes before every name except the first. For example,
                            // failures on ROMSelection and NMIDebugButton give 'ROMSelection,
                            // NMIDebugButton'.
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("ROMSelection");
                            }
                            else
                            {
                                unFindConrep.Append(", ROMSelection");
                            }
                        }
                    }

                    if (r.Parameters["NMIDebugButton"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("NMI_Debug_Button");
                        result = SaveConrepValue(r, ref categoryConrep, "NMIDebugButton", r.ConrepName[r.ConrepName.Count - 1], 
                            r.Parameters["NMIDebugButton"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("NMIDebugButton");
                            }
                            else
                            {
                                unFindConrep.Append(", NMIDebugButton");
                            }
                        }
                    }

                    if (r.Parameters["PCIBusPaddingOption"] != null)
                    {
                        bool result = false;
                        // Platforms 8 and below use the conrep name with the _Gen8 suffix, and
                        // later platforms use the plain name. The choice depends only on
                        // nPlatform, not on the value being set.
                        if (nPlatform < 9)
                        {
                            r.ConrepName.Add("PCI_Bus_Padding_Option_Gen8");
                        }
                        else
                        {
                            r.ConrepName.Add("PCI_Bus_Padding_Option");
                        }
                        result = SaveConrepValue(r, ref categoryConrep, "PCIBusPaddingOption", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["PCIBusPaddingOption"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("PCIBusPaddingOption");
                            }
                            else
                            {
                                unFindConrep.Append(", PCIBusPaddingOption");
                            }
                        }
                    }

                    // ConsistentDeviceNaming values are staged as the user gave them, with
                    // underscores. The spaced forms exist only in InitInputMapping's value table.
                    if (r.Parameters["ConsistentDeviceNaming"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("Consistent_Device_Naming");
                        result = SaveConrepValue(r, ref categoryConrep, "ConsistentDeviceNaming", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["ConsistentDeviceNaming"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("ConsistentDeviceNaming");
                            }
                            else
                            {
                                unFindConrep.Append(", ConsistentDeviceNaming");
                            }
                        }
                    }

                    if (r.Parameters["NetworkBootRetrySupport"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("Network_Boot_Retry_Support");
                        result = SaveConrepValue(r, ref categoryConrep, "NetworkBootRetrySupport", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["NetworkBootRetrySupport"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("NetworkBootRetrySupport");
                            }
                            else
                            {
                                unFindConrep.Append(", NetworkBootRetrySupport");
                            }
                        }
                    }

                    // Reached only on platforms 9 and up, because lower platforms were turned away
                    // by the gate when this option was supplied.
                    if (r.Parameters["MixedPowerSupplyReporting"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("Mixed_Power_Supply_Reporting");
                        result = SaveConrepValue(r, ref categoryConrep, "MixedPowerSupplyReporting", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["MixedPowerSupplyReporting"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("MixedPowerSupplyReporting");
                            }
                            else
                            {
                                unFindConrep.Append(", MixedPowerSupplyReporting");
                            }
                        }
                    }

                    // Like MixedPowerSupplyReporting, this option is reached only on platforms 9
                    // and up.
                    if (r.Parameters["ACPI_RTC_Support"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("ACPI_RTC_Support");
                        result = SaveConrepValue(r, ref categoryConrep, "ACPI_RTC_Support", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["ACPI_RTC_Support"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("ACPI_RTC_Support");
                            }
                            else
                            {
                                unFindConrep.Append(", ACPI_RTC_Support");
                            }
                        }
                    }

                    // Reached only on platforms 8 and below whose processor maker is not AMD,
                    // because both other cases were refused by the gates.
                    if (r.Parameters["HideOptionROMMessages"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("Hide_Option_ROM_Messages");
                        result = SaveConrepValue(r, ref categoryConrep, "HideOptionROMMessages", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["HideOptionROMMessages"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("HideOptionROMMessages");
                            }
                            else
                            {
                                unFindConrep.Append(", HideOptionROMMessages");
                            }
                        }
                    }

                    // Reached only on platforms 8 and below.
                    if (r.Parameters["ResetOnBootDeviceNotFound"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("Reset_on_Boot_Device_Not_Found");
                        result = SaveConrepValue(r, ref categoryConrep, "ResetOnBootDeviceNotFound", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["ResetOnBootDeviceNotFound"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("ResetOnBootDeviceNotFound");
                            }
                            else
                            {
                                unFindConrep.Append(", ResetOnBootDeviceNotFound");
                            }
                        }
                    }

                    // Reached only on platforms 8 and below. This is the last option staged before
                    // the set decision.
                    if (r.Parameters["HPOptionROMPrompting"] != null)
                    {
                        bool result = false;
                        r.ConrepName.Add("HP_Option_ROM_Prompting");
                        result = SaveConrepValue(r, ref categoryConrep, "HPOptionROMPrompting", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["HPOptionROMPrompting"].ToString());
                        if (result == true)
                        {
                            r.Result = categoryConrep;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            if (unFindConrep.Length == 0)
                            {
                                unFindConrep.Append("HPOptionROMPrompting");
                            }
                            else
                            {
                                unFindConrep.Append(", HPOptionROMPrompting");
                            }
                        }
                    }

                    // The set command runs only while the status is still OK. One parameter
                    // whose SaveConrepValue returned false therefore blocks every other parameter
                    // on this record, so nothing is written to that server.
                    if (r.Status == SelviDortatus.OK)
                    {
                        // CheckLoadConrepStatus fills conrepResult by ref. The text is added as a
                        // message only when that check fails.
                        string conrepResult = "";
                        // After the set command, the connection's conrep output file is read. A
                        // failed load turns the record to Error even though the set command itself
                        // returned.
                        HPBIOSNet.GetInstance().ExecuteSetCommand(r);
                        if (!CheckLoadConrepStatus(r.Connection.ConnectionInfo.ConrepOutputFile, ref conrepResult))
                        {
                            r.Status = SelviDortatus.Error;
                            r.ListMessage.Add(conrepResult);
                        }
                    }
                    else if (r.ListMessage.Count == 0)
                    {
                        // Fallback message for a record whose staging failed when nothing else has
                        // added a message. It reuses the platform resource text and fills it with
                        // the options SaveConrepValue rejected, for example 'ROMSelection,
                        // NMIDebugButton'.
                        r.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), unFindConrep));
                    }
                }
                catch (System.Exception e)
                {
                    // The exception is kept on the record, and the loop moves on to the next
                    // record instead of ending the whole command.
                    r.RecordException = e;
                    continue;
                }
            }
        }
        // valid value mapping
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("MPSTableMode", new System.Collections.Generic.List<string>() { "20" });
            oar.ParameterMapConrepValueToRcuValues.Add("MPSTableMode", new System.Collections.Generic.Dictionary<string, string>());
            // Only Full_Table and Disabled have value entries. Auto_Set and Full_Table_Mapped are
            // accepted by ValidateSet but have no entry in this table.
            oar.ParameterMapConrepValueToRcuValues["MPSTableMode"].Add("Full_Table", "Full Table APIC");
            oar.ParameterMapConrepValueToRcuValues["MPSTableMode"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("ConsistentDeviceNaming", new System.Collections.Generic.List<string>() { "310" });
            oar.ParameterMapConrepValueToRcuValues.Add("ConsistentDeviceNaming", new System.Collections.Generic.Dictionary<string, string>());
            // The underscored input is mapped to a spaced form, for example
            // CDN_Support_for_LOMs_Only becomes 'CDN Support for LOMs Only'.
            oar.ParameterMapConrepValueToRcuValues["ConsistentDeviceNaming"].Add("CDN_Support_for_LOMs_Only", "CDN Support for LOMs Only");
            oar.ParameterMapConrepValueToRcuValues["ConsistentDeviceNaming"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("ROMSelection", new System.Collections.Generic.List<string>() { "29" });
            oar.ParameterMapConrepValueToRcuValues.Add("ROMSelection", new System.Collections.Generic.Dictionary<string, string>());
            // ROMSelection values are likewise mapped from underscored to spaced forms, for
            // example Switch_to_Backup_ROM becomes 'Switch to Backup ROM'.
            oar.ParameterMapConrepValueToRcuValues["ROMSelection"].Add("Use_Current_ROM", "Use Current ROM");
            oar.ParameterMapConrepValueToRcuValues["ROMSelection"].Add("Switch_to_Backup_ROM", "Switch to Backup ROM");

            oar.ParameterMapToRcuName.Add("NMIDebugButton", new System.Collections.Generic.List<string>() { "86" });
            oar.ParameterMapConrepValueToRcuValues.Add("NMIDebugButton", new System.Collections.Generic.Dictionary<string, string>());
            // For the Enabled/Disabled options, the value table maps each value to the same
            // string.
            oar.ParameterMapConrepValueToRcuValues["NMIDebugButton"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["NMIDebugButton"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("PCIBusPaddingOption", new System.Collections.Generic.List<string>() { "203" });
            oar.ParameterMapConrepValueToRcuValues.Add("PCIBusPaddingOption", new System.Collections.Generic.Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["PCIBusPaddingOption"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["PCIBusPaddingOption"].Add("Disabled", "Disabled");

            // ACPI_RTC_Support gets a list holding one empty string and an empty value table.
            // MixedPowerSupplyReporting and HideOptionROMMessages below are set up the same way.
            oar.ParameterMapToRcuName.Add("ACPI_RTC_Support", new System.Collections.Generic.List<string>() { "" });
            oar.ParameterMapConrepValueToRcuValues.Add("ACPI_RTC_Support", new System.Collections.Generic.Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("NetworkBootRetrySupport", new System.Collections.Generic.List<string>() { "313" });
            oar.ParameterMapConrepValueToRcuValues.Add("NetworkBootRetrySupport", new System.Collections.Generic.Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["NetworkBootRetrySupport"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["NetworkBootRetrySupport"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("MixedPowerSupplyReporting", new System.Collections.Generic.List<string>() { "" });
            oar.ParameterMapConrepValueToRcuValues.Add("MixedPowerSupplyReporting", new System.Collections.Generic.Dictionary<string, string>());
            
            oar.ParameterMapToRcuName.Add("HideOptionROMMessages", new System.Collections.Generic.List<string>() { "" });
            oar.ParameterMapConrepValueToRcuValues.Add("HideOptionROMMessages", new System.Collections.Generic.Dictionary<string, string>());
            
            oar.ParameterMapToRcuName.Add("ResetOnBootDeviceNotFound", new System.Collections.Generic.List<string>() { "320" });
            oar.ParameterMapConrepValueToRcuValues.Add("ResetOnBootDeviceNotFound", new System.Collections.Generic.Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["ResetOnBootDeviceNotFound"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["ResetOnBootDeviceNotFound"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("HPOptionROMPrompting", new System.Collections.Generic.List<string>() { "321" });
            oar.ParameterMapConrepValueToRcuValues.Add("HPOptionROMPrompting", new System.Collections.Generic.Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["HPOptionROMPrompting"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["HPOptionROMPrompting"].Add("Disabled", "Disabled");


            // These conrep names match the ones ProcessCommand pushes onto r.ConrepName. The one
            // exception is PCIBusPaddingOption on platforms 8 and below, which ProcessCommand
            // writes as PCI_Bus_Padding_Option_Gen8.
            oar.ParameterMapToConrepName.Add("MPSTableMode", new System.Collections.Generic.List<string>() { "System_APIC" });
            oar.ParameterMapToConrepName.Add("ROMSelection", new System.Collections.Generic.List<string>() {  "ROM_Selection" })
            ;
            oar.ParameterMapToConrepName.Add("NMIDebugButton", new System.Collections.Generic.List<string>() { "NMI_Debug_Button" });

            oar.ParameterMapToConrepName.Add("ACPI_RTC_Support", new System.Collections.Generic.List<string>() { "ACPI_RTC_Support" });
            oar.ParameterMapToConrepName.Add("PCIBusPaddingOption", new System.Collections.Generic.List<string>() { "PCI_Bus_Padding_Option" });
            oar.ParameterMapToConrepName.Add("ConsistentDeviceNaming", new System.Collections.Generic.List<string>() { "Consistent_Device_Naming" });
            oar.ParameterMapToConrepName.Add("NetworkBootRetrySupport", new System.Collections.Generic.List<string>() { "Network_Boot_Retry_Support" });
            oar.ParameterMapToConrepName.Add("MixedPowerSupplyReporting", new System.Collections.Generic.List<string>() { "Mixed_Power_Supply_Reporting" });
            oar.ParameterMapToConrepName.Add("HideOptionROMMessages", new System.Collections.Generic.List<string>() { "Hide_Option_ROM_Messages" });
            oar.ParameterMapToConrepName.Add("ResetOnBootDeviceNotFound", new System.Collections.Generic.List<string>() { "Reset_on_Boot_Device_Not_Found" });
            oar.ParameterMapToConrepName.Add("HPOptionROMPrompting", new System.Collections.Generic.List<string>() { "HP_Option_ROM_Prompting" });
        }

        /// <summary>
        /// Registers each option with the base class as its own single-name list, in the same order
        /// as the parameter positions. AddParameterList is called eleven times, once per option.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new System.Collections.Generic.List<string> { "MPSTableMode" });
            AddParameterList(new System.Collections.Generic.List<string> { "ROMSelection" });
            AddParameterList(new System.Collections.Generic.List<string> { "NMIDebugButton" });
            AddParameterList(new System.Collections.Generic.List<string> { "PCIBusPaddingOption" });
            AddParameterList(new System.Collections.Generic.List<string> { "ConsistentDeviceNaming" });
            AddParameterList(new System.Collections.Generic.List<string> { "NetworkBootRetrySupport" });
            AddParameterList(new System.Collections.Generic.List<string> { "MixedPowerSupplyReporting" });
            AddParameterList(new System.Collections.Generic.List<string> { "ACPI_RTC_Support" });
            AddParameterList(new System.Collections.Generic.List<string> { "HideOptionROMMessages" });
            AddParameterList(new System.Collections.Generic.List<string> { "ResetOnBootDeviceNotFound" });
            AddParameterList(new System.Collections.Generic.List<string> { "HPOptionROMPrompting" });
        }

        /// <summary>
        /// Looks up the ParameterDetail for each option in m_InputData and marks it as not needing
        /// input. It then replaces the allowed values with a fresh InsertedStringDictionary whose
        /// keys and values are the same strings. These lists repeat the ValidateSet lists on the
        /// properties, so a change to allowed values has to be made in both places, and in
        /// InitInputMapping where a value translation exists.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pd;
            // The lookup names match the ones passed to AddParameterList in
            // InitAllOtherParameters.
            pd = (ParameterDetail)m_InputData["MPSTableMode"];
            // Every option is marked as not needing input, which matches Mandatory = false on the
            // properties.
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Auto_Set", "Auto_Set");
            // Full_Table_Mapped and Full_Table are separate keys here. ProcessCommand rewrites
            // only Full_Table before staging it.
            pd.parameterValidateValues.Add("Full_Table_Mapped", "Full_Table_Mapped");
            pd.parameterValidateValues.Add("Full_Table", "Full_Table");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["ROMSelection"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Use_Current_ROM", "Use_Current_ROM");
            pd.parameterValidateValues.Add("Switch_to_Backup_ROM", "Switch_to_Backup_ROM");

            pd = (ParameterDetail)m_InputData["NMIDebugButton"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["PCIBusPaddingOption"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["ConsistentDeviceNaming"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("CDN_Support_for_LOMs_Only", "CDN_Support_for_LOMs_Only");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["NetworkBootRetrySupport"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["MixedPowerSupplyReporting"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            // ACPI_RTC_Support accepts Enabled and Disabled here, although InitInputMapping gives
            // it an empty value table.
            pd = (ParameterDetail)m_InputData["ACPI_RTC_Support"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["HideOptionROMMessages"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = (ParameterDetail)m_InputData["ResetOnBootDeviceNotFound"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            // HPOptionROMPrompting uses the same Enabled/Disabled pair as the other switch
            // options. It is the last option registered, matching its place in
            // InitAllOtherParameters.
            pd = (ParameterDetail)m_InputData["HPOptionROMPrompting"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");
        }

        #endregion
    }
}
