using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">
    /// The Set-HPBIOSUEFIOptimizedBoot cmdlet manages the UEFI Optimizedngstate when the server is in UEFI boot mode. 
    /// This setting is supported by Gen9 servers.
    /// </para>
    /// <para type="description">
    /// The Set-HPBIOSUEFIOptimizedBoot cmdlet manages the UEFI Optimizedngstate when the server is in UEFI boot mode. 
    /// Valid state are "Enabled"| "Disabled".
    /// This setting is supported by Gen9 servers.
    /// </para>
    /// <para type="link">SelviDor.Get-HPBIOSUEFIOptimizedBoot</para>
    /// </summary>
    /// <example>
    /// <code>
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; $conn=Open-HPBIOSSSHConnection -ipaddress
    ///      10.20.30.186 -username Administrator -password PASSWORD
    /// 
    /// Executing the Open-HPBIOSSSHConnection cmdlet to 10.20.30.186....
    /// 
    /// ServerIP                                 Status
    /// --------                                 ------
    /// 10.20.30.186                             SUCCESS
    /// 
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Set-HPBIOSUEFIOptimizedBoot -Connection $conn -State Enabled
    /// 
    /// Connection
    /// ----------
    /// 10.20.30.186
    /// </code>
    /// <para>The first example shows Open-HPBIOSSSHConnection cmdlet firstly creating a SSH connection and then Set-HPBIOSUEFIOptimizedBoot cmdlet is calledtoset the UEFI Optimizedng state to "Enabled".
    /// </para>
    /// </example>
    /// <example>
    /// <code>
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; $session = New-PSSession remotehost01.example -authentication negotiate
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Import-Module C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Get-HPBIOSASRConfiguration}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Set-HPBIOSUEFIOptimizedBoot -State Disabled}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Remove-HPBIOSSSHConnection -Connection $using:conn }
    /// 203.0.113.10
    /// 
    /// </code>
    /// <para>The second example shows to call Set-HPBIOSUEFIOptimizedBoot cmdlet by remoting onto
    /// another host first and then importing SelviDor, and calling 
    /// Get-HPBIOSMemoryFaultTolerant cmdlet, then Set-HPBIOSUEFIOptimizedBoot
    /// cmdlets is called with  -state  parameter set as "Disabled".
    /// </para>
    /// </example>
    [Cmdlet(VerbsCommon.Set, "HPBIOSUEFIOptimizedBoot")]
    public class SetHPBIOSUEFIOptimizedBoot : HPBIOSGetSetCmdletBase
    {
        private object m_State;

        /// <summary>
        /// <para type="description">The -State parameter specifies the UEFI Optimizedng state when the server is in UEFI boot mode. Valid state are "Enabled"| "Disabled".</para>
        /// </summary>
        [ValidateSet("Enabled", "Disabled")]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object State
        {
            get { return m_State; }
            set { m_State = value; }
        }

        public SetHPBIOSUEFIOptimizedBoot()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Implementation of Set-HPBIOSUEFIOptimizedBoot command.
        /// </summary>
        /// <param name="HPBIOSRecords"></param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord entry in HPBIOSRecords)
            {
                try
                {
                    InitInputMapping(entry);
                    if (!CheckInputByServSpecific(entry, "State"))
                    {
                        continue;
                    }
                    // When -State is not given, nothing is read or written for the record and its
                    // status is left as it was.
                    if (entry.Parameters["State"] != null)
                    {
                        int platformNum = HPBIOSUtil.GetServerPlatformNum(entry.Connection.ConnectionInfo.OriginatingPlatform);
                        // Only Gen9 and later accept this setting. Lower platforms get an error
                        // naming State, and the server is never read for them.
                        if (platformNum > 8)
                        {
                            // Here the current settings are read only after the platform passes,
                            // right before the save.
                            HPBIOSNet.GetInstance().ExecuteGetCommand(entry);
                            List<string> cmdResult = new List<string>();
                            entry.ConrepName.Add("UEFI_Optimized_Boot");
                            // The literal matches the name just added to ConrepName and the one
                            // mapped in InitInputMapping.
                            if (SaveConrepValue(entry, ref cmdResult, "State", "UEFI_Optimized_Boot", entry.Parameters["State"].ToString()))
                            {
                                entry.Result = cmdResult;
                                String errMsg = "";
                                // The write is sent right after a successful save, and its outcome
                                // is then read from the conrep output file.
                                HPBIOSNet.GetInstance().ExecuteSetCommand(entry);
                                if (!CheckLoadConrepStatus(entry.Connection.ConnectionInfo.ConrepOutputFile, ref errMsg))
                                {
                                    entry.Status = SelviDortatus.Error;
                                    entry.ListMessage.Add(errMsg);
                                }
                            }
                            else
                            {
                                // The generic message is added only when the save left no message
                                // of its own.
                                if (entry.ListMessage.Count == 0)
                                {
                                    entry.Status = SelviDortatus.Error;
                                    entry.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "State"));
                                }
                            }
                        }
                        else
                        {
                            // The setting name is still recorded on the record, though nothing is
                            // read or written.
                            entry.ConrepName.Add("UEFI_Optimized_Boot");
                            entry.Status = SelviDortatus.Error;                            
                            entry.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "State"));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception is stored on the record and the loop continues with the next
                    // one.
                    entry.RecordException = ex;
                }                
            }
        }

        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // This setting has no RCU name and no value translations; only its conrep name is
            // mapped.
            oar.ParameterMapToRcuName.Add("State", new List<String> ());
            oar.ParameterMapConrepValueToRcuValues.Add("State", new Dictionary<string, string>());
            oar.ParameterMapToConrepName.Add("State", new List<String> { "UEFI_Optimized_Boot" });//gen9
        }
        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<String> { "State" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail key = (ParameterDetail)this.m_InputData["State"];
            // Unlike the settings in the other cmdlets here, State is marked as needing input.
            key.parameterNeedInput = true;
            key.parameterValidateValues = new InsertedStringDictionary();
            key.parameterValidateValues.Add("Enabled", "Enabled");
            key.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
