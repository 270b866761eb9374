using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Text;

namespace SelviDor
{
    /// <summary>
    /// <para type="synopsis">
    /// The Set-HPBIOSServiceContact cmdlet manages the service contact information.
    /// </para>
    /// <para type="description">
    /// The Set-HPBIOSServiceContact cmdlet manages the service contact information including service contact name,  service contact phone number, service contact pager number, and service contact other information.
    /// </para>
    /// <para type="link">SelviDor.Get-HPBIOSServiceContact</para>
    /// </summary>
    /// <example>
    /// <code>
    ///  PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; $conn=Open-HPBIOSSSHConnection -ipaddress
    ///      10.20.30.186 -username Administrator -password PASSWORD
    /// 
    /// Executing the Open-HPBIOSSSHConnection cmdlet to 10.20.30.186....
    /// 
    /// ServerIP                                 Status
    /// --------                                 ------
    /// 10.20.30.186                             SUCCESS
    /// 
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Set-HPBIOSServiceContact -Connection $conn -ServiceContactName myservicename -ServicePhoneNumber 111-222-3333 -ServicePagerNumber 4444-555-6666 -ServiceContactOtherInfo 77_22_333333_adf
    /// 
    /// Connection
    /// ----------
    /// 10.20.30.186
    /// </code>
    /// <para>The first example shows Open-HPBIOSSSHConnection cmdlet firstly creating a SSH connection and then Set-HPBIOSServiceContact cmdlet is calledto manage the service name information. 
    /// </para>
    /// </example>
    /// <example>
    /// <code>
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; $session = New-PSSession remotehost01.example -authentication negotiate
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Import-Module C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Get-HPBIOSServiceContact}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlet\SelviDor&gt; Invoke-Command $session -ScriptBlock {Set-HPBIOSServiceContact -ServiceContactName testname}
    /// PS C:\PowerShell\HPBIOS-PowerShell Cmdlets\SelviDor&gt; Invoke-Command $session -ScriptBlock {Remove-HPBIOSSSHConnection -Connection $using:conn}
    /// 
    /// 203.0.113.10
    /// 
    /// </code>
    /// <para>The second example shows that user call Get-HPBIOSServiceContact cmdlet by remoting onto
    /// another host first and then importing SelviDor, and calling Get-HPBIOSServiceContact
    /// cmdlet, after that, Set-HPBIOSServiceContact cmdlet is called.
    /// </para>
    /// </example>
    [Cmdlet(VerbsCommon.Set, "HPBIOSServiceContact")]
    public class SetHPBIOSServiceContact : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// ValidateLength makes PowerShell reject any of these four values shorter than 1 or longer
        /// than 28 characters before the cmdlet runs. An empty value therefore cannot be passed in
        /// to clear a field.
        /// </summary>
        private object m_ServiceContactName;
        private object m_ServicePhoneNumber;
        private object m_ServicePagerNumber;
        private object m_ServiceContactOtherInfo;
        /// <summary>
        /// <para type="description">The -ServiceContactName parameter specifies the service contact name.</para>
        /// </summary>
        [ValidateLength(1, 28)]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object ServiceContactName
        {
            get { return m_ServiceContactName; }
            set { m_ServiceContactName = value; }
        }

        /// <summary>
        /// <para type="description">The -ServicePhoneNumber parameter defines the service phone number.       
        /// </para>
        /// </summary>
        [ValidateLength(1, 28)]
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object ServicePhoneNumber
        {
            get { return m_ServicePhoneNumber; }
            set { m_ServicePhoneNumber = value; }
        }

        /// <summary>
        /// <para type="description">The -ServicePagerNumber parameter specifies the service pager number.
        /// If both ServicePhoneNumber and ServicePagerNumber are entered, the service phone number is saved 
        /// and the service pager number is discarded</para>
        /// </summary>
        [ValidateLength(1,28)]
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object ServicePagerNumber
        {
            get { return m_ServicePagerNumber; }
            set { m_ServicePagerNumber = value; }
        }

        /// <summary>
        /// <para type="description">The -ServiceContactOtherInfo parameter defines other information about service contact.
        /// </para>
        /// </summary>
        [ValidateLength(1, 28)]
        [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object ServiceContactOtherInfo
        {
            get { return m_ServiceContactOtherInfo; }
            set { m_ServiceContactOtherInfo = value; }
        }

        public SetHPBIOSServiceContact()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Implementation of command Set-HPBIOSServiceContact.
        /// </summary>
        /// <param name="HPBIOSRecords"></param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            foreach (HPBIOSSSHConnectionRecord entry in HPBIOSRecords)
            {
                try
                {
                    InitInputMapping(entry);

                    // All four values are checked before the server is read, and the pager check
                    // alone passes the extra argument 9. One failure skips the record with nothing
                    // read, saved or sent.
                    if (!CheckInputByServSpecific(entry, "ServiceContactName") || !CheckInputByServSpecific(entry, "ServicePhoneNumber") || !CheckInputByServSpecific(entry, "ServicePagerNumber", 9) || !CheckInputByServSpecific(entry, "ServiceContactOtherInfo"))
                    {
                        continue;
                    }

                    // This stays null until a save fails, and it becomes the list of failed names
                    // for the closing message.
                    String errParamaterName = null;
                    List<string> restmp = new List<string>();

                    // The current settings are read only after the input checks pass, so a
                    // rejected record never contacts the server.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(entry);

                    if (entry.Parameters["ServiceContactName"] != null)
                    {
                        bool res = false;
                        entry.ConrepName.Add("IMD_ServiceName");
                        // All four values go through SaveConrepValue3 and share restmp by ref.
                        // Result therefore always holds everything collected so far for the
                        // record.
                        res = this.SaveConrepValue3(entry, ref restmp, "ServiceContactName", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["ServiceContactName"].ToString());
                        if (res)
                        {
                            entry.Result = restmp;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            // The first failed name is stored as is, and later ones are appended
                            // after ", ". For example, if phone and pager fail, the message
                            // receives "ServicePhoneNumber, ServicePagerNumber".
                            errParamaterName = "ServiceContactName";                            
                        }
                    }

                    if (entry.Parameters["ServicePhoneNumber"] != null)
                    {
                        bool res = false;

                        entry.ConrepName.Add("IMD_ServicePhone");
                        res = this.SaveConrepValue3(entry, ref restmp, "ServicePhoneNumber", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["ServicePhoneNumber"].ToString());
                        if (res)
                        {
                            entry.Result = restmp;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if(errParamaterName == null)
                            {
                                errParamaterName = "ServicePhoneNumber";
                            }
                            else
                            {
                                errParamaterName = String.Format("{0}, ServicePhoneNumber", errParamaterName);
                            }

                        }
                    }

                    if (entry.Parameters["ServicePagerNumber"] != null)
                    {
                        bool res = false;
                        entry.ConrepName.Add("IMD_ServicePager");
                        res = this.SaveConrepValue3(entry, ref restmp, "ServicePagerNumber", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["ServicePagerNumber"].ToString());
                        if (res)
                        {
                            entry.Result = restmp;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (errParamaterName == null)
                            {
                                errParamaterName = "ServicePagerNumber";
                            }
                            else
                            {
                                errParamaterName = String.Format("{0}, ServicePagerNumber", errParamaterName);
                            }
                            
                        }
                    }
                    if (entry.Parameters["ServiceContactOtherInfo"] != null)
                    {
                        bool res = false;
                        entry.ConrepName.Add("IMD_ServiceMisc");
                        res = this.SaveConrepValue3(entry, ref restmp, "ServiceContactOtherInfo", entry.ConrepName[entry.ConrepName.Count - 1], entry.Parameters["ServiceContactOtherInfo"].ToString());
                        if (res)
                        {
                            entry.Result = restmp;
                        }
                        else
                        {
                            entry.Status = SelviDortatus.Error;
                            if (errParamaterName == null)
                            {
                                errParamaterName = "ServiceContactOtherInfo";
                            }
                            else
                            {
                                errParamaterName = String.Format("{0}, ServiceContactOtherInfo", errParamaterName);
                            }
                               
                        }
                    }
                    // The write happens only if every given value saved. A single failure means
                    // none of the values are sent.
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
                        // The generic message is added only when no earlier message exists. It
                        // lists the failed names.
                        entry.ListMessage.Add(String.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), errParamaterName));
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
            // Each value has an RCU name but an empty value map, because free text has no fixed
            // set of values to translate.
            oar.ParameterMapToRcuName.Add("ServiceContactName", new List<String> { "121" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServiceContactName", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("ServicePhoneNumber", new List<String> { "123" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServicePhoneNumber", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("ServicePagerNumber", new List<String> { "117" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServicePagerNumber", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("ServiceContactOtherInfo", new List<String> { "119" });
            oar.ParameterMapConrepValueToRcuValues.Add("ServiceContactOtherInfo", new Dictionary<string, string>());

            // These conrep names must match the ones ProcessCommand adds to ConrepName before each
            // save.
            oar.ParameterMapToConrepName.Add("ServiceContactName", new List<String> { "IMD_ServiceName" });
            oar.ParameterMapToConrepName.Add("ServicePhoneNumber", new List<String> { "IMD_ServicePhone" });
            oar.ParameterMapToConrepName.Add("ServicePagerNumber", new List<String> { "IMD_ServicePager" });
            oar.ParameterMapToConrepName.Add("ServiceContactOtherInfo", new List<String> { "IMD_ServiceMisc" });
        }

        protected override void InitAllOtherParameters()
        {
            this.AddParameterList(new List<String> { "ServiceContactName" });
            this.AddParameterList(new List<String> { "ServicePhoneNumber" });
            this.AddParameterList(new List<String> { "ServicePagerNumber" });
            this.AddParameterList(new List<String> { "ServiceContactOtherInfo" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            // All four parameters are optional. No allowed-values list is set, since any text
            // within the length limit is accepted.
            ParameterDetail key = (ParameterDetail)this.m_InputData["ServiceContactName"];            
            key.parameterNeedInput = false;

            key = (ParameterDetail)this.m_InputData["ServicePhoneNumber"];
            key.parameterNeedInput = false;

            key = (ParameterDetail)this.m_InputData["ServicePagerNumber"];
            key.parameterNeedInput = false;

            key = (ParameterDetail)this.m_InputData["ServiceContactOtherInfo"];
            key.parameterNeedInput = false;
            
        }
    }
}
