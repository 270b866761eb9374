using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">
    /// The Set-HPBIOSServiceSecurity cmdlet sets server security related settings.
    /// </para>
    /// <para type="description">
    /// The Set-HPBIOSServiceSecurity cmdlet sets server security related settings. The supported server security related settings are:
    /// IntelligentProvisioningF10Prompt: This parameter is supported by Gen8 and Gen9 servers. The valid input is "Enabled" | "Disabled".
    /// F11BootMenuPrompt: This parameter is supported by Gen8 and Gen9 servers. The valid input is "Enabled" | "Disabled".
    /// TPMFunctionality: This parameter is supported by Gen8 and Gen9 servers. The valid input is "Enabled" | "Disabled".
    /// TPMVisibility: This parameter is supported by Gen8  and Gen9 servers. The valid input is "Visible" | "Hidden".
    /// TPMBinding: This parameter is supported by Gen9 servers only. The valid input is "Enabled" | "Disabled".
    /// TPMExpansionROMMeasuring: This parameter is supported by Gen8 and Gen9. The valid input is "Enabled" | "Disabled". 
    /// </para>
    /// <para type="link">SelviDor.Get-HPBIOSServerSecurity</para>
    /// </summary>
    /// <example>
    /// <code>
    ///     PS C:\PowerShell\HPBIOS-PowerShell
    /// Cmdlet\SelviDor&gt;$conn=Open-HPBIOSSSHConnection -ipaddress 203.0.113.10 -username Administrator -password PASSWORD
    /// Executing the Open-HPBIOSSSHConnection cmdlet to 203.0.113.10....
    /// 
    /// ServerIP                                 Status
    /// --------                                 ------
    /// 203.0.113.10                             SUCCESS
    /// 
    /// PS C:\PowerShell\HPBIOS-PowerShell
    /// Cmdlet\SelviDor&gt;Set-HPBIOSServerSecurity -Connection $conn -IntelligentProvisioningF10Prompt Enabled -F11BootMenuPrompt
    /// Enabled -TPMBinding Enabled -TPMVisibility visible -TPMFunctionality enabled -TPMExpansionROMMeasuring enabled
    /// 
    /// Connection
    /// ----------
    /// 203.0.113.10
    /// 
    /// </code>
    /// <para>The first example shows Open-HPBIOSSSHConnection cmdlet firstly creating a SSH connection and then Set-HPBIOSServerSecurity cmdlet is calledwith 
    /// -IntelligentProvisioningF10Prompt parameter set as "Enabled",  -F11BootMenuPrompt parameter set as "Enabled", -TPMBinding set as "Enabled", -TPMVisibility set as "Visible",  
    /// -TPMFunctionality as "Enabled", and  -TPMExpansionROMMeasuring set as "Enabled".
    /// </para>
    /// </example>
    /// <example>
    /// <code>
    ///     PS C:\PowerShell\HPBIOS-PowerShell
    /// Cmdlet\SelviDor&gt;$session = New-PSSession remotehost01.example -authentication negotiate
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Import-Module C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Get-HPBIOSSASBackplaneAddressingMode}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Set-HPBIOSTPMFunctionality -TPMFunctionality enabled}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt;  Invoke-Command $session -ScriptBlock {Remove-HPBIOSSSHConnection -Connection $using:conn}
    /// 
    /// 203.0.113.10
    /// 
    /// </code>
    /// <para>The second example shows to call Set-HPBIOSServerSecurity cmdlet by remoting onto
    /// another host first and then importing SelviDor, and calling 
    /// Get-HPBIOSSASBackplaneAddressingMode cmdlet. After wards, Set-HPBIOSServerSecurity
    /// cmdlets is called with  -TPMFunctionality  parameter set as "Enabled".
    /// </para>
    /// </example>
    [Cmdlet(VerbsCommon.Set, "HPBIOSServerSecurity")]
    public class SetHPBIOSServerSecurity : HPBIOSGetSetCmdletBase
    {
        private object m_IntelligentProvisioningF10Prompt;
        private object m_F11BootMenuPrompt;
        private object m_TPMFunctionality;
        private object m_TPMVisibility;
        private object m_TPMBinding;
        private object m_TPMExpansionROMMeasuring;

        /// <summary>
        /// <para type="description">The -IntelligentProvisioningF10Prompt parameter specifies whether a message prompt appears during POST, giving users the opportunity to boot the Intelligent Provisioning image from the array of BIOS. Valid input is "Enabled"| "Disabled".  This parameter is supported by Gen8 and Gen9.</para>
        /// </summary>
        [ValidateSet("Enabled", "Disabled")]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object IntelligentProvisioningF10Prompt
        {
            get { return m_IntelligentProvisioningF10Prompt; }
            set { m_IntelligentProvisioningF10Prompt = value; }
        }

        /// <summary>
        /// <para type="description">The -F11BootMenuPrompt parameter enables you to specify whether a message prompts during POST, giving users the opportunity to boot the USB key. Valid input is "Enabled"| "Disabled". This parameter is supported by Gen8 and Gen9. </para>
        /// </summary>
        [ValidateSet("Enabled", "Disabled")]
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object F11BootMenuPrompt
        {
            get { return m_F11BootMenuPrompt; }
            set { m_F11BootMenuPrompt = value; }
        }

        /// <summary>
        /// <para type="description">The -TPMFunctionality parameter defines the TPM functionality. Valid input is "Enabled"| "Disabled". This parameter is supported by Gen8 and Gen9.</para>
        /// </summary>
        [ValidateSet("Enabled", "Disabled")]
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object TPMFunctionality
        {
            get { return m_TPMFunctionality; }
            set { m_TPMFunctionality = value; }
        }

        /// <summary>
        /// <para type="description">The -TPMVisibility parameter enables and disables assigning the hardware TPM to the OS under dynamic environments.
        /// Valid inputs are "Visible"  | "Hidden".
        /// This parameter is supported by Gen8 and Gen9.</para>
        /// </summary>
        [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Visible", "Hidden")]
        public object TPMVisibility
        {
            get { return m_TPMVisibility; }
            set { m_TPMVisibility = value; }
        }

        /// <summary>
        /// <para type="description">The -TPMBinding parameter specifies the burned-in encryption key that binds the TPM to the system board. 
        /// Valid iputs are "Enabled"| "Disabled".
        /// This parameter is supported by Gen9. </para>
        /// </summary>
        [Parameter(Position = 5, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object TPMBinding
        {
            get { return m_TPMBinding; }
            set { m_TPMBinding = value; }
        }

        /// <summary>
        /// <para type="description">The -TPMExpansionROMMeasuring parameter enables you to control whether the initialization
        /// of PCI expansion ROM (generally video) is measured by the Trusted Platform Module (TPM). </para>
        /// </summary>
        [Parameter(Position = 6, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object TPMExpansionROMMeasuring
        {
            get { return m_TPMExpansionROMMeasuring; }
            set { m_TPMExpansionROMMeasuring = value; }
        }

        public SetHPBIOSServerSecurity()
        {
            // Marks this cmdlet as a setter for the shared base class.
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Implementation of Set-HPBIOSServerSecurity command.
        /// </summary>
        /// <param name="HPBIOSRecords"></param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Each record is one connection, and its status, messages and result are filled in
            // separately from the others.
            foreach (HPBIOSSSHConnectionRecord entry in HPBIOSRecords)
            {
                try
                {
                    // cmdResult is passed by ref to every save below, so each save works on the
                    // same list for this record.
                    List<string> cmdResult = new List<string>();
                    
                    // The current settings are read from the server before the platform checks and
                    // before any save. The read therefore happens even for a record that is then
                    // rejected.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(entry);
                    // The comparisons below treat 8 as Gen8 and any number above 8 as Gen9 or
                    // later.
                    int platformNum = HPBIOSUtil.GetServerPlatformNum(entry.Connection.ConnectionInfo.OriginatingPlatform);
                    StringBuilder strBuilder = new StringBuilder();
                    StringBuilder strRestNotSet = new StringBuilder();

                    // A TPMExpansionROMMeasuring request is rejected when the platform number is
                    // above 8. This runs before any mapping or save, so a rejected record writes
                    // nothing.
                    if (platformNum > 8 && entry.Parameters["TPMExpansionROMMeasuring"] != null)
                    {
                        entry.Status = SelviDortatus.Error;
                        strRestNotSet.Append("TPMExpansionROMMeasuring");
                    }
                    // A TPMBinding request is rejected when the platform number is below 9. This
                    // check is made independently of the one above, so both names can be reported
                    // at once.
                    if (platformNum < 9 && entry.Parameters["TPMBinding"] != null)
                    {
                        entry.Status = SelviDortatus.Error;
                        // Names are joined with ", " and the first one has no separator. With both
                        // rejected, the text becomes "TPMExpansionROMMeasuring, TPMBinding".
                        if (strRestNotSet.Length == 0)
                        {
                            strRestNotSet.Append("TPMBinding");
                        }
                        else
                        {
                            strRestNotSet.Append(", TPMBinding");
                        }
                    }
                    if (entry.Status == SelviDortatus.Error)
                    {
                        entry.ConrepName.Add("TPM_Binding_Gen9");
                        entry.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strRestNotSet));
                        continue;
                    }
                    // Mappings are added only for records that passed the platform checks, and
                    // before any CheckInputByServSpecific call.
                    InitInputMapping(entry);

                    // The checks short-circuit: after the first failure the rest are not run. The
                    // record is then skipped with nothing saved or sent.
                    if (!CheckInputByServSpecific(entry, "TPMFunctionality")|| !CheckInputByServSpecific(entry, "TPMVisibility") ||
                         !CheckInputByServSpecific(entry, "TPMExpansionROMMeasuring") || !CheckInputByServSpecific(entry, "IntelligentProvisioningF10Prompt") ||
                         !CheckInputByServSpecific(entry, "F11BootMenuPrompt") || !CheckInputByServSpecific(entry, "TPMExpansionROMMeasuring"))
                    {
                        continue;
                    }
                    
                    if (entry.Parameters["IntelligentProvisioningF10Prompt"] != null)
                    {
                        bool res = false;

                        // Each block appends its setting name to ConrepName and then passes the
                        // last entry to the save. The name saved is therefore always the one just
                        // added.
                        entry.ConrepName.Add("Intelligent_Provisioning_F10_Prompt");
                        res = this.SaveConrepValue(entry, ref cmdResult, "IntelligentProvisioningF10Prompt", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["IntelligentProvisioningF10Prompt"].ToString());

                        if (res)
                        {
                            // Result refers to the shared cmdResult, so after a success it holds
                            // whatever has been collected so far for this record.
                            entry.Result = cmdResult;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            // Failed names are collected in strBuilder for the closing message.
                            // The blocks after this one put ", " before their name once strBuilder
                            // is not empty.
                            strBuilder.Append("IntelligentProvisioningF10Prompt");
                        }
                    }

                    if (entry.Parameters["F11BootMenuPrompt"] != null)
                    {
                        bool res = false;
                        // Gen9 and later, and any platform string containing "DL580 GEN8" in any
                        // case, use the UEFI name. Other platforms are split by processor
                        // manufacturer: a string containing "intel" in any case picks the Intel
                        // name, and anything else the AMD name. A null manufacturer string throws
                        // in ToLower, and the catch below stores that exception on the record.
                        if(platformNum > 8 || (entry.Connection.ConnectionInfo.OriginatingPlatform.ToUpper().Contains("DL580 GEN8")))
                        {
                            entry.ConrepName.Add("F11_Boot_Menu_Prompt_UEFI");
                            res = this.SaveConrepValue(entry, ref cmdResult, "F11BootMenuPrompt", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["F11BootMenuPrompt"].ToString());
                        }
                        else if (entry.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("intel"))
                        {

                            entry.ConrepName.Add("Intel_F11_Boot_Menu_Prompt");
                            res = this.SaveConrepValue(entry, ref cmdResult, "F11BootMenuPrompt", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["F11BootMenuPrompt"].ToString());
                        }
                        else //AMD
                        {
                            entry.ConrepName.Add("AMD_F11_Boot_Menu_Prompt");
                            res = this.SaveConrepValue(entry, ref cmdResult, "F11BootMenuPrompt", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["F11BootMenuPrompt"].ToString());
                        }

                        if (res)
                        {
                            entry.Result = cmdResult;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (strBuilder.Length == 0)
                            {
                                strBuilder.Append("F11BootMenuPrompt");
                            }
                            else
                            {
                                strBuilder.Append(", F11BootMenuPrompt");
                            }
                        }
                    }

                    if (entry.Parameters["TPMFunctionality"] != null)
                    {
                        bool res = false;
                        // Gen8 and later platforms use different setting names. For a platform
                        // number below 8 no name is added, res stays false, and TPMFunctionality
                        // is reported as not set.
                        if (platformNum == 8)
                        {
                            entry.ConrepName.Add("TPM_Functionality_Gen8");
                            res = this.SaveConrepValue(entry, ref cmdResult, "TPMFunctionality", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["TPMFunctionality"].ToString());
                        }
                        else if(platformNum > 8)
                        {
                            entry.ConrepName.Add("TPM_12_Functionality_Gen9");
                            res = this.SaveConrepValue(entry, ref cmdResult, "TPMFunctionality", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["TPMFunctionality"].ToString());
                        }

                        if (res)
                        {
                            entry.Result = cmdResult;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (strBuilder.Length == 0)
                            {
                                strBuilder.Append("TPMFunctionality");
                            }
                            else
                            {
                                strBuilder.Append(", TPMFunctionality");
                            }
                        }
                    }

                    if (entry.Parameters["TPMVisibility"] != null)
                    {
                        bool res = false;
                        // As with TPMFunctionality, a platform number below 8 adds no name, leaves
                        // res false, and reports TPMVisibility as not set.
                        if (platformNum == 8)
                        {
                            // Gen8 expects different values from the parameter: "Visible" becomes
                            // "Unhide" and "Hidden" becomes "Hide". The comparison is made on
                            // lower case, so "visible" also becomes "Unhide". On Gen9 and later
                            // the value is passed on as given.
                            string rcuVal = "";
                            if (entry.Parameters["TPMVisibility"].ToString().ToLower().Equals("visible"))
                            {
                                rcuVal = "Unhide";
                            }
                            else if (entry.Parameters["TPMVisibility"].ToString().ToLower().Equals("hidden"))
                            {
                                rcuVal = "Hide";
                            }

                            entry.ConrepName.Add("TPM_Visibility_Gen8");
                            res = this.SaveConrepValue(entry, ref cmdResult, "TPMVisibility", entry.ConrepName[entry.ConrepName.Count - 1], rcuVal);
                        }
                        else if(platformNum > 8)
                        {
                            entry.ConrepName.Add("TPM_12_Visibility_Gen9");
                            res = this.SaveConrepValue(entry, ref cmdResult, "TPMVisibility", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["TPMVisibility"].ToString());
                        }

                        if (res)
                        {
                            entry.Result = cmdResult;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (strBuilder.Length == 0)
                            {
                                strBuilder.Append("TPMVisibility");
                            }
                            else
                            {
                                strBuilder.Append(", TPMVisibility");
                            }
                        }
                    }

                    if (entry.Parameters["TPMBinding"] != null)
                    {
                        bool res = false;
                        // Only reached when the platform number is above 8, because lower
                        // platforms were rejected at the top.
                        entry.ConrepName.Add("TPM_Binding_Gen9");
                        res = this.SaveConrepValue(entry, ref cmdResult, "TPMBinding", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["TPMBinding"].ToString());

                        if (res)
                        {
                            entry.Result = cmdResult;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (strBuilder.Length == 0)
                            {
                                strBuilder.Append("TPMBinding");
                            }
                            else
                            {
                                strBuilder.Append(", TPMBinding");
                            }
                        }
                    }

                    if (entry.Parameters["TPMExpansionROMMeasuring"] != null)
                    {
                        bool res = false;
                        // Only reached when the platform number is 8 or below, because a request
                        // above 8 was rejected at the top. So the Gen8 name is the one that
                        // applies here.
                        entry.ConrepName.Add("TPM_Expansion_ROM_Measuring_Gen8");
                        res = this.SaveConrepValue(entry, ref cmdResult, "TPMExpansionROMMeasuring", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["TPMExpansionROMMeasuring"].ToString());

                        if (res)
                        {
                            entry.Result = cmdResult;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (strBuilder.Length == 0)
                            {
                                strBuilder.Append("TPMExpansionROMMeasuring");
                            }
                            else
                            {
                                strBuilder.Append(", TPMExpansionROMMeasuring");
                            }
                        }
                    }

                    // The write is sent only while the record is still OK. One failed save
                    // or a platform rejection means none of the values saved for this record reach
                    // the server. All values that did save go out together in this single
                    // ExecuteSetCommand call.
                    if (entry.Status == SelviDortatus.OK)
                    {
                        String errMsg = "";

                        HPBIOSNet.GetInstance().ExecuteSetCommand(entry);

                        // The outcome of the write is read from the conrep output file. On failure
                        // its text is added to the record's messages.
                        if (!this.CheckLoadConrepStatus(entry.Connection.ConnectionInfo.ConrepOutputFile, ref errMsg))
                        {
                            entry.Status = SelviDortatus.Error;
                            entry.ListMessage.Add(errMsg);
                        }

                    }
                    else if (entry.ListMessage.Count == 0)
                    {
                        // The generic message is added only when nothing earlier left a message.
                        // It lists the names collected in strBuilder.
                        entry.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strBuilder));
                    }              
                }
                catch (Exception ex)
                {
                    // An exception ends work on this record only. It is stored on the record and
                    // the loop moves on to the next one.
                    entry.RecordException = ex; 
                }  
            }
        }

        protected override void InitAllOtherParameters()
        {           
            // Each parameter is registered in its own list.
            this.AddParameterList(new List<String> {"IntelligentProvisioningF10Prompt"});
            this.AddParameterList(new List<String> { "F11BootMenuPrompt" });
            this.AddParameterList(new List<String> { "TPMFunctionality" });
            this.AddParameterList(new List<String> { "TPMVisibility" });
            this.AddParameterList(new List<String> { "TPMBinding" });
            this.AddParameterList(new List<String> { "TPMExpansionROMMeasuring" }); 
        }

        protected override void InitAllOtherParameterProperties()
        {
            // None of the parameters needs input, so any subset may be given. The allowed values
            // repeat the ValidateSet lists on the properties.
            ParameterDetail key = (ParameterDetail)this.m_InputData["IntelligentProvisioningF10Prompt"];
            key.parameterNeedInput = false;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Enabled", "Enabled");
            key.parameterValidateValues.Add("Disabled", "Disabled");

            key = (ParameterDetail)this.m_InputData["F11BootMenuPrompt"];
            key.parameterNeedInput = false;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Enabled", "Enabled");
            key.parameterValidateValues.Add("Disabled", "Disabled");

            key = (ParameterDetail)this.m_InputData["TPMFunctionality"];
            key.parameterNeedInput = false;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Enabled", "Enabled");
            key.parameterValidateValues.Add("Disabled", "Disabled");

            key = (ParameterDetail)this.m_InputData["TPMVisibility"];
            key.parameterNeedInput = false;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Visible", "Visible");
            key.parameterValidateValues.Add("Hidden", "Hidden");

            key = (ParameterDetail)this.m_InputData["TPMBinding"];
            key.parameterNeedInput = false;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Enabled", "Enabled");
            key.parameterValidateValues.Add("Disabled", "Disabled");

            key = (ParameterDetail)this.m_InputData["TPMExpansionROMMeasuring"];
            key.parameterNeedInput = false;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Enabled", "Enabled");
            key.parameterValidateValues.Add("Disabled", "Disabled"); 
        }

        /// <summary>
        /// Fills per-record maps from each parameter to its RCU name, to its RCU value translations
        /// and to its conrep name. ProcessCommand calls this once for each record that passes the
        /// platform checks.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("IntelligentProvisioningF10Prompt", new List<String> { "306" });
            oar.ParameterMapConrepValueToRcuValues.Add("IntelligentProvisioningF10Prompt", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["IntelligentProvisioningF10Prompt"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["IntelligentProvisioningF10Prompt"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("F11BootMenuPrompt", new List<String> { "286" });
            oar.ParameterMapConrepValueToRcuValues.Add("F11BootMenuPrompt", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["F11BootMenuPrompt"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["F11BootMenuPrompt"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("TPMFunctionality", new List<String> { "182" });
            oar.ParameterMapConrepValueToRcuValues.Add("TPMFunctionality", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["TPMFunctionality"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["TPMFunctionality"].Add("Disabled", "Disabled");

            oar.ParameterMapToRcuName.Add("TPMVisibility", new List<String> { "183" });
            oar.ParameterMapConrepValueToRcuValues.Add("TPMVisibility", new Dictionary<string, string>());
            // Same translation as the Gen8 branch of ProcessCommand: Visible to Unhide, Hidden to
            // Hide.
            oar.ParameterMapConrepValueToRcuValues["TPMVisibility"].Add("Visible", "Unhide");
            oar.ParameterMapConrepValueToRcuValues["TPMVisibility"].Add("Hidden", "Hide");


            oar.ParameterMapToRcuName.Add("TPMExpansionROMMeasuring", new List<String> { "184" });
            oar.ParameterMapConrepValueToRcuValues.Add("TPMExpansionROMMeasuring", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["TPMExpansionROMMeasuring"].Add("Enabled", "Enabled");
            oar.ParameterMapConrepValueToRcuValues["TPMExpansionROMMeasuring"].Add("Disabled", "Disabled");


            oar.ParameterMapToRcuName.Add("TPMBinding", new List<String> { "" });
            oar.ParameterMapConrepValueToRcuValues.Add("TPMBinding", new Dictionary<string, string>());

            // One conrep name is listed per parameter. The name actually saved is chosen per
            // platform and processor in ProcessCommand, so for Gen8 it can differ from the one
            // listed here.
            oar.ParameterMapToConrepName.Add("IntelligentProvisioningF10Prompt", new List<String> { "Intelligent_Provisioning_F10_Prompt" });//gen8, 9
            oar.ParameterMapToConrepName.Add("F11BootMenuPrompt", new List<String> { "F11_Boot_Menu_Prompt_UEFI"});//gen8, 9
            oar.ParameterMapToConrepName.Add("TPMFunctionality", new List<String> { "TPM_12_Functionality_Gen9" });//gen9

            oar.ParameterMapToConrepName.Add("TPMVisibility", new List<String> { "TPM_12_Visibility_Gen9" });//gen9
            oar.ParameterMapToConrepName.Add("TPMBinding", new List<String> { "TPM_Binding_Gen9" });//gen9
            oar.ParameterMapToConrepName.Add("TPMExpansionROMMeasuring", new List<String> { "TPM_Expansion_ROM_Measuring_Gen8" });//gen8, 9
        }
    }

 }
