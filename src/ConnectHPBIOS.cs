/*
 * Declares the Connect-HPBIOS cmdlet's parameters and registers them with the HPBIOSCmdletBase
 * machinery. The constructor tags the instance with its cmdlet type, and InitAllParameters hands
 * the base the seven parameter names. InitParameterProperties then adjusts the entries for IP,
 * Password and Force in m_InputData, so it relies on those entries already existing under those
 * exact names.
 */
using SelviDor.resource;
using System.Collections.Generic;
using System.Management.Automation;
using Renci.SshNet;
using System.Net.NetworkInformation;

namespace SelviDor
{
    [Cmdlet("Connect", "HPBIOS")]
    public class ConnectHPBIOS : HPBIOSCmdletBase
    {
        [ParameterAttribute(Position = 0, ValueFromPipeline = true,
            ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [Alias("iLOIP", "OSIP", "Host", "Hostname")]
        public object IP { get { return m_IP; } set { m_IP = value; } }
        private object m_IP;
        [ParameterAttribute(Position = 1,
            ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object Username { get { return m_Username; } set { m_Username = value; } }
        private object m_Username;
        [ParameterAttribute(Position = 2,
            ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object Password { get { return m_Password; } set { m_Password = value; } }
        private object m_Password;
        [ParameterAttribute(ValueFromPipelineByPropertyName = true, Mandatory = false)]
        public object Credential { get { return m_Credential; } set { m_Credential = value; } }
        private object m_Credential;
        [ParameterAttribute(Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public int Port { get { return m_Port; } set { m_Port = value; } }
        /// <summary>
        /// Default of 22, the standard SSH port, in line with the Renci.SshNet import.
        /// </summary>
        private int m_Port = 22;
        [ParameterAttribute(Mandatory = false, ValueFromPipelineByPropertyName = true)]
        public int Timeout { get { return m_Timeout; } set { m_Timeout = value; } }
        /// <summary>
        /// Default value kept when the caller passes no Timeout.
        /// </summary>
        private int m_Timeout = 45;
        [ParameterAttribute(Mandatory = false)]
        public SwitchParameter Force { get { return m_Force; } set { m_Force = value; } }
        private bool m_Force;

        public ConnectHPBIOS()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_CONNECTHPBIOS;
        }
        protected override void InitAllParameters()
        {
            // Each string is spelled exactly as its property, and InitParameterProperties looks up
            // m_InputData by the same text for IP, Password and Force.
            List<string> parameterList = new List<string> { "IP", "Username", "Password", "Credential", "Port", "Timeout", "Force" };
            AddParameterList(parameterList);
        }

        protected override void InitParameterProperties()
        {
            // The cast assumes m_InputData holds a ParameterDetail under "IP". The alias list
            // repeats the Alias attribute on the IP property, so both carry the same four names.
            ParameterDetail pd = (ParameterDetail)m_InputData["IP"];
            //allow "iLOIP" "OSIP" "Host" "Hostname"
            pd.parameterAlias = new List<string> { "iLOIP", "OSIP", "Host", "Hostname" };

            //Need user to set data
            pd.parameterNeedInput = true;

            pd = (ParameterDetail)m_InputData["Password"];
            // Marks Password for handling as a secret; the object-typed Credential gets no such
            // flag here.
            pd.parameterIsPassword = true;

            pd = (ParameterDetail)m_InputData["Force"];
            // Force is declared as a SwitchParameter on the cmdlet, so its entry is flagged to
            // match.
            pd.parameterIsSwitchParameter = true;
        }
    }
}
