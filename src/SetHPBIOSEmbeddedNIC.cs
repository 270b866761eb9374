/*
 * Sets boot options for up to sixteen embedded NICs. It does this by editing a conrep XML data
 * file and then running a set command on each server connection. ProcessCommand works through each
 * HPBIOSSSHConnectionRecord in turn: it checks the inputs, runs the get command, checks the
 * platform number, and confirms that the file has an Embedded_NIC section. For each NIC parameter
 * that was supplied, it then looks for that NIC's RCU feature name in the RCU data file text
 * before UpdateConrepValue rewrites the matching child node on disk. ExecuteSetCommand runs only
 * when the record's Status is still OK, and problems are reported through Status, ListMessage and
 * RecordException on the record.
 */
using System;
using System.Management.Automation;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
namespace SelviDor
{
    /// <summary>
    /// The verb and noun in this attribute form the name users type, Set-HPBIOSEmbeddedNIC.
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSEmbeddedNIC")]
    public class SetHPBIOSEmbeddedNIC : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Sets the inherited CmdletType to the SET value as soon as the object is created, before
        /// PowerShell binds any parameter.
        /// </summary>
        public SetHPBIOSEmbeddedNIC()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// Backing stores for the sixteen NIC parameters, one per NIC number. Each stays null
        /// unless PowerShell binds a value to it, and being typed object they keep the bound value
        /// as given.
        /// </summary>
        private object m_NIC1BootOptions;
        private object m_NIC2BootOptions;
        private object m_NIC3BootOptions;
        private object m_NIC4BootOptions;
        private object m_NIC5BootOptions;
        private object m_NIC6BootOptions;
        private object m_NIC7BootOptions;
        private object m_NIC8BootOptions;
        private object m_NIC9BootOptions;
        private object m_NIC10BootOptions;
        private object m_NIC11BootOptions;
        private object m_NIC12BootOptions;
        private object m_NIC13BootOptions;
        private object m_NIC14BootOptions;
        private object m_NIC15BootOptions;
        private object m_NIC16BootOptions;
        #region parameter_table
        /*
Parameter            Value                Description [<Default>]            ProLiant Server Supported
NIC 1 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 2 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 3 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 4 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 5 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 6 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 7 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 8 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 9 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 10 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 11 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 12 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 13 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 14 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 15 Boot Options
Disabled
Network Boot
iSCSI Boot
NIC 16 Boot Options
Disabled
Network Boot
iSCSI Boot
        */
        #endregion

        #region parameter_definition
        [Parameter(Position = 1, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC1BootOptions
        {
            // NIC1BootOptions binds at position 1 or by property name from the pipeline.
            // ValidateSet rejects any value other than Disabled, Network_Boot and iSCSI before
            // this setter runs, and it ignores case by default. ProcessCommand looks for its RCU
            // name "NIC 1 Boot Options" and writes its code into child index 0 of the Embedded_NIC
            // section.
            get { return m_NIC1BootOptions; }
            set { m_NIC1BootOptions = value; }
        }

        /// <summary>
        /// Position 2. ProcessCommand looks for "NIC 2 Boot Options" in the RCU file and writes
        /// this value's code into child index 1, so NIC n always targets index n-1.
        /// </summary>
        [Parameter(Position = 2, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC2BootOptions
        {
            get { return m_NIC2BootOptions; }
            set { m_NIC2BootOptions = value; }
        }

        /// <summary>
        /// Position 3. Its RCU name is "NIC 3 Boot Options" and it is written to child index 2.
        /// </summary>
        [Parameter(Position = 3, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC3BootOptions
        {
            get { return m_NIC3BootOptions; }
            set { m_NIC3BootOptions = value; }
        }

        /// <summary>
        /// Position 4. Its RCU name is "NIC 4 Boot Options" and it is written to child index 3.
        /// </summary>
        [Parameter(Position = 4, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC4BootOptions
        {
            get { return m_NIC4BootOptions; }
            set { m_NIC4BootOptions = value; }
        }

        /// <summary>
        /// Position 5. Its RCU name is "NIC 5 Boot Options" and it is written to child index 4.
        /// </summary>
        [Parameter(Position = 5, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC5BootOptions
        {
            get { return m_NIC5BootOptions; }
            set { m_NIC5BootOptions = value; }
        }

        /// <summary>
        /// Position 6. Its RCU name is "NIC 6 Boot Options" and it is written to child index 5.
        /// </summary>
        [Parameter(Position = 6, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC6BootOptions
        {
            get { return m_NIC6BootOptions; }
            set { m_NIC6BootOptions = value; }
        }

        /// <summary>
        /// Position 7. Its RCU name is "NIC 7 Boot Options" and it is written to child index 6.
        /// </summary>
        [Parameter(Position = 7, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC7BootOptions
        {
            get { return m_NIC7BootOptions; }
            set { m_NIC7BootOptions = value; }
        }

        /// <summary>
        /// Position 8. Its RCU name is "NIC 8 Boot Options" and it is written to child index 7.
        /// </summary>
        [Parameter(Position = 8, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC8BootOptions
        {
            get { return m_NIC8BootOptions; }
            set { m_NIC8BootOptions = value; }
        }

        /// <summary>
        /// Position 9. Its RCU name is "NIC 9 Boot Options" and it is written to child index 8. It
        /// is the last name of 15 characters.
        /// </summary>
        [Parameter(Position = 9, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC9BootOptions
        {
            get { return m_NIC9BootOptions; }
            set { m_NIC9BootOptions = value; }
        }

        /// <summary>
        /// Position 10. The name NIC10BootOptions has 16 characters, so
        /// ParameterNameToRcuFeatureName takes its two-digit branch and yields "NIC 10 Boot
        /// Options". Its value goes to child index 9.
        /// </summary>
        [Parameter(Position = 10, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC10BootOptions
        {
            get { return m_NIC10BootOptions; }
            set { m_NIC10BootOptions = value; }
        }

        /// <summary>
        /// Position 11. Its RCU name is "NIC 11 Boot Options", from the two-digit branch, and it is
        /// written to child index 10.
        /// </summary>
        [Parameter(Position = 11, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC11BootOptions
        {
            get { return m_NIC11BootOptions; }
            set { m_NIC11BootOptions = value; }
        }

        /// <summary>
        /// Position 12. Its RCU name is "NIC 12 Boot Options" and it is written to child index 11.
        /// </summary>
        [Parameter(Position = 12, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC12BootOptions
        {
            get { return m_NIC12BootOptions; }
            set { m_NIC12BootOptions = value; }
        }

        /// <summary>
        /// Position 13. Its RCU name is "NIC 13 Boot Options" and it is written to child index 12.
        /// </summary>
        [Parameter(Position = 13, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC13BootOptions
        {
            get { return m_NIC13BootOptions; }
            set { m_NIC13BootOptions = value; }
        }

        /// <summary>
        /// Position 14. Its RCU name is "NIC 14 Boot Options" and it is written to child index 13.
        /// </summary>
        [Parameter(Position = 14, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC14BootOptions
        {
            get { return m_NIC14BootOptions; }
            set { m_NIC14BootOptions = value; }
        }

        /// <summary>
        /// Position 15. Its RCU name is "NIC 15 Boot Options" and it is written to child index 14.
        /// </summary>
        [Parameter(Position = 15, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC15BootOptions
        {
            get { return m_NIC15BootOptions; }
            set { m_NIC15BootOptions = value; }
        }

        /// <summary>
        /// Position 16, the last positional slot. Its RCU name is "NIC 16 Boot Options" and it is
        /// written to child index 15, the highest index UpdateConrepValue is given.
        /// </summary>
        [Parameter(Position = 16, Mandatory = false, ValueFromPipelineByPropertyName=true)]
        [ValidateSet("Disabled", "Network_Boot", "iSCSI")]
        public object NIC16BootOptions
        {
            get { return m_NIC16BootOptions; }
            set { m_NIC16BootOptions = value; }
        }
        #endregion

        /// <summary>
        /// Handles each record on its own. Every step either marks the record and continues to the
        /// next one, or ends in the catch below, so one failing server does not stop the others.
        /// The locals are declared once outside the loop and reassigned on each pass. resultList
        /// and invalidParameter_Name are reset near the top of the pass, so nothing carries over
        /// between servers.
        /// </summary>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            List<string> resultList;
            string invalidParameter_Name;
            int platformVariable;
            XmlDocument xmldoc;
            XmlNodeList xmlList;
            string NIC1;
            string NIC2;
            string NIC3;
            string NIC4;
            string NIC5;
            string NIC6;
            string NIC7;
            string NIC8;
            string NIC9;
            string NIC10;
            string NIC11;
            string NIC12;
            string NIC13;
            string NIC14;
            string NIC15;
            string NIC16;
            XmlNodeList xnl;
            string message;
            // foreach casts each element to HPBIOSSSHConnectionRecord. That conversion happens
            // outside the try below, so the catch there does not cover it.
            foreach (HPBIOSSSHConnectionRecord connToServer in HPBIOSRecords)
            {
                try
                {
                    // Fills this record's parameter-to-RCU name and value maps. This happens
                    // before the record is handed to CheckInputByServSpecific.
                    InitInputMapping(connToServer);
                    // All sixteen parameters are checked for this server with the same argument 9.
                    // The || chain stops at the first check that fails, and the record is then
                    // skipped without this method setting any status, message or result.
                    if (!CheckInputByServSpecific(connToServer, "NIC1BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC2BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC3BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC4BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC5BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC6BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC7BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC8BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC9BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC10BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC11BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC12BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC13BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC14BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC15BootOptions", 9) || !CheckInputByServSpecific(connToServer, "NIC16BootOptions", 9))
                    {
                        continue;
                    }
                    // Collects the Embedded_NIC section XML for the result twice: once as read
                    // before any NIC is written and once after. The caller sees both states in
                    // order.
                    resultList = new List<string>();
                    // Runs the get command on this connection before the conrep data file and the
                    // RCU file are read below.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(connToServer);
                    // Holds a comma-separated list of parameters whose RCU feature names are
                    // missing from the RCU file. It is used only in the fallback message near the
                    // end.
                    invalidParameter_Name = null;
                    // Only platform number 8 takes the update path. Any other value marks the
                    // record as Error with MSG_PLATFORM_NOT_MEET and moves on to the next record.
                    platformVariable = HPBIOSUtil.GetServerPlatformNum(connToServer.Connection.ConnectionInfo.OriginatingPlatform);
                    if (platformVariable == 8)
                    {
                        // The section name is recorded before the file is loaded, so it is on the
                        // record even when the section turns out to be missing.
                        connToServer.ConrepName.Add("Embedded_NIC");
                        xmldoc = new XmlDocument();
                        // Every file path passes through ConvertUNCPath before use, here, in
                        // UpdateConrepValue and in GetRcuTableContent, so reads and writes all
                        // resolve the same way.
                        xmldoc.Load(HPBIOSUtil.ConvertUNCPath(connToServer.Connection.ConnectionInfo.ConrepDataFile));
                        // The XPath selects every Section element directly under the Conrep root
                        // whose name attribute is Embedded_NIC. No matches means the data file
                        // lacks this section.
                        xmlList = xmldoc.SelectNodes("/Conrep/Section[@name='Embedded_NIC']");
                        if (xmlList.Count == 0)
                        {
                            // The continue that follows skips the write steps, the set command and
                            // the fallback message for this record.
                            connToServer.Status = SelviDortatus.Error;
                            connToServer.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                            continue;
                        }
                        // Reads the whole RCU data file as one string. The checks below search it
                        // in lowercase, so a feature name matches regardless of case and wherever
                        // it appears in the file. When the file does not exist, GetRcuTableContent
                        // returns null; the first supplied parameter's ToLower call then throws,
                        // and the catch stores that exception on the record.
                        string rcuFileContent = GetRcuTableContent(connToServer.Connection.ConnectionInfo.RcuDataFile);
                        // Before-snapshot: the OuterXml of each matched section as it currently
                        // sits in the file.
                        foreach (XmlNode xn in xmlList)
                        {
                            resultList.Add(xn.OuterXml);
                        }
                        // A NIC is handled only when the record's Parameters entry for it is
                        // non-null. NICs that were not supplied leave their nodes in the file
                        // untouched.
                        if (connToServer.Parameters["NIC1BootOptions"] != null)
                        {
                            // Yields "NIC 1 Boot Options". If that text is absent from the RCU
                            // file, the NIC is reported instead of written.
                            NIC1 = ParameterNameToRcuFeatureName("NIC1BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC1.ToLower()))
                            {
                                // Converts the value to its code and writes it into child index 0;
                                // for example, Network_Boot becomes "01". UpdateConrepValue saves
                                // the file at once, so later NICs build on this write.
                                UpdateConrepValue(connToServer, 0, ParameterValueToConrepValue(connToServer.Parameters["NIC1BootOptions"].ToString()));
                            }
                            else
                            {
                                // Error is set, but the method keeps going through the remaining
                                // NICs. Those that pass their check are still written to the data
                                // file, although the set command will not run for this record.
                                connToServer.Status = SelviDortatus.Error;
                                // NIC1 is checked first, so when it fails the list is still empty
                                // and the name can simply be assigned.
                                invalidParameter_Name = "NIC1BootOptions";
                            }
                        }
                        // Same pattern as NIC1, using RCU name "NIC 2 Boot Options" and child
                        // index 1.
                        if (connToServer.Parameters["NIC2BootOptions"] != null)
                        {
                            NIC2 = ParameterNameToRcuFeatureName("NIC2BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC2.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 1, ParameterValueToConrepValue(connToServer.Parameters["NIC2BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                // The first missing parameter starts the list and later ones are
                                // appended after ", ". For example, if NIC2 and NIC5 are missing
                                // the list becomes "NIC2BootOptions, NIC5BootOptions".
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC2BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC2BOOTOPTIONS"))
                                {
                                    // Reached only when the upper-cased list does not already
                                    // contain this name, so the same name is never appended twice.
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC2BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC3: it writes child index 2 when "NIC 3 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC3BootOptions"] != null)
                        {
                            NIC3 = ParameterNameToRcuFeatureName("NIC3BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC3.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 2, ParameterValueToConrepValue(connToServer.Parameters["NIC3BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC3BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC3BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC3BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC4: it writes child index 3 when "NIC 4 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC4BootOptions"] != null)
                        {
                            NIC4 = ParameterNameToRcuFeatureName("NIC4BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC4.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 3, ParameterValueToConrepValue(connToServer.Parameters["NIC4BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC4BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC4BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC4BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC5: it writes child index 4 when "NIC 5 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC5BootOptions"] != null)
                        {
                            NIC5 = ParameterNameToRcuFeatureName("NIC5BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC5.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 4, ParameterValueToConrepValue(connToServer.Parameters["NIC5BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC5BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC5BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC5BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC6: it writes child index 5 when "NIC 6 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC6BootOptions"] != null)
                        {
                            NIC6 = ParameterNameToRcuFeatureName("NIC6BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC6.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 5, ParameterValueToConrepValue(connToServer.Parameters["NIC6BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC6BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC6BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC6BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC7: it writes child index 6 when "NIC 7 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC7BootOptions"] != null)
                        {
                            NIC7 = ParameterNameToRcuFeatureName("NIC7BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC7.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 6, ParameterValueToConrepValue(connToServer.Parameters["NIC7BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC7BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC7BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC7BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC8: it writes child index 7 when "NIC 8 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC8BootOptions"] != null)
                        {
                            NIC8 = ParameterNameToRcuFeatureName("NIC8BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC8.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 7, ParameterValueToConrepValue(connToServer.Parameters["NIC8BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC8BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC8BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC8BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC9: it writes child index 8 when "NIC 9 Boot Options"
                        // is found.
                        if (connToServer.Parameters["NIC9BootOptions"] != null)
                        {
                            NIC9 = ParameterNameToRcuFeatureName("NIC9BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC9.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 8, ParameterValueToConrepValue(connToServer.Parameters["NIC9BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC9BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC9BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC9BootOptions");
                                }
                            }
                        }
                        // From NIC10 on, the names have 16 characters and the RCU name comes from
                        // the two-digit branch, here "NIC 10 Boot Options". It writes child index
                        // 9.
                        if (connToServer.Parameters["NIC10BootOptions"] != null)
                        {
                            NIC10 = ParameterNameToRcuFeatureName("NIC10BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC10.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 9, ParameterValueToConrepValue(connToServer.Parameters["NIC10BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC10BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC10BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC10BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC11: it writes child index 10 when "NIC 11 Boot
                        // Options" is found.
                        if (connToServer.Parameters["NIC11BootOptions"] != null)
                        {
                            NIC11 = ParameterNameToRcuFeatureName("NIC11BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC11.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 10, ParameterValueToConrepValue(connToServer.Parameters["NIC11BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC11BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC11BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC11BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC12: it writes child index 11 when "NIC 12 Boot
                        // Options" is found.
                        if (connToServer.Parameters["NIC12BootOptions"] != null)
                        {
                            NIC12 = ParameterNameToRcuFeatureName("NIC12BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC12.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 11, ParameterValueToConrepValue(connToServer.Parameters["NIC12BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC12BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC12BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC12BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC13: it writes child index 12 when "NIC 13 Boot
                        // Options" is found.
                        if (connToServer.Parameters["NIC13BootOptions"] != null)
                        {
                            NIC13 = ParameterNameToRcuFeatureName("NIC13BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC13.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 12, ParameterValueToConrepValue(connToServer.Parameters["NIC13BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC13BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC13BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC13BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC14: it writes child index 13 when "NIC 14 Boot
                        // Options" is found.
                        if (connToServer.Parameters["NIC14BootOptions"] != null)
                        {
                            NIC14 = ParameterNameToRcuFeatureName("NIC14BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC14.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 13, ParameterValueToConrepValue(connToServer.Parameters["NIC14BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC14BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC14BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC14BootOptions");
                                }
                            }
                        }
                        // Same pattern for NIC15: it writes child index 14 when "NIC 15 Boot
                        // Options" is found.
                        if (connToServer.Parameters["NIC15BootOptions"] != null)
                        {
                            NIC15 = ParameterNameToRcuFeatureName("NIC15BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC15.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 14, ParameterValueToConrepValue(connToServer.Parameters["NIC15BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC15BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC15BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC15BootOptions");
                                }
                            }
                        }
                        // Last block: NIC16 writes child index 15 when "NIC 16 Boot Options" is
                        // found.
                        if (connToServer.Parameters["NIC16BootOptions"] != null)
                        {
                            NIC16 = ParameterNameToRcuFeatureName("NIC16BootOptions");
                            if (rcuFileContent.ToLower().Contains(NIC16.ToLower()))
                            {
                                UpdateConrepValue(connToServer, 15, ParameterValueToConrepValue(connToServer.Parameters["NIC16BootOptions"].ToString()));
                            }
                            else
                            {
                                connToServer.Status = SelviDortatus.Error;
                                if (invalidParameter_Name == null)
                                {
                                    invalidParameter_Name = "NIC16BootOptions";
                                }
                                else if (!invalidParameter_Name.ToUpper().Contains("NIC16BOOTOPTIONS"))
                                {
                                    invalidParameter_Name = String.Concat(invalidParameter_Name, ", " + "NIC16BootOptions");
                                }
                            }
                        }
                        // Reloads from disk because UpdateConrepValue edited and saved the file
                        // through its own XmlDocument. The copy loaded earlier in this method
                        // still holds the old values.
                        xmldoc.Load(HPBIOSUtil.ConvertUNCPath(connToServer.Connection.ConnectionInfo.ConrepDataFile));
                        // After-snapshot: the same sections read again, now with every accepted
                        // NIC value written.
                        xnl = xmldoc.SelectNodes("/Conrep/Section[@name='Embedded_NIC']");
                        foreach (XmlNode xn in xnl)
                        {
                            resultList.Add(xn.OuterXml);
                        }
                        // Result holds the before entries followed by the after entries. It is set
                        // even when some parameter was reported missing.
                        connToServer.Result = resultList;
                    }
                    else
                    {
                        // Non-matching platforms also get the section name recorded, so both
                        // failure paths leave the record looking alike.
                        connToServer.ConrepName.Add("Embedded_NIC");
                        connToServer.Status = SelviDortatus.Error;
                        connToServer.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET")));
                        continue;
                    }
                    // The set command runs only when every step above left Status at OK. A single
                    // missing RCU feature name blocks the set for this server, even though other
                    // NICs were already saved into the data file.
                    if (connToServer.Status == SelviDortatus.OK)
                    {
                        // Starts empty. CheckLoadConrepStatus fills it through the ref argument
                        // when it reports a problem.
                        message = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(connToServer);
                        // After the set command, the conrep output file is checked. A false result
                        // turns the record into Error and appends the message that came back.
                        if (!CheckLoadConrepStatus(connToServer.Connection.ConnectionInfo.ConrepOutputFile, ref message))
                        {
                            connToServer.Status = SelviDortatus.Error;
                            connToServer.ListMessage.Add(message);
                        }
                    }
                    else
                    {
                        // The generic MSG_PLATFORM_NOT_MEET_SET message, with the missing
                        // parameter list filled in, is added only when no other message already
                        // explains the error.
                        if (connToServer.ListMessage.Count == 0)
                        {
                            connToServer.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), invalidParameter_Name));
                        }
                    }
                }
                catch (Exception e)
                {
                    // Any exception raised inside the try is stored on the record, including those
                    // from file access, XML loading, saving and the commands. The loop then moves
                    // on to the next server.
                    connToServer.RecordException = e;
                }
            }
        }

        /// <summary>
        /// Registers each of the sixteen parameter names as a separate single-item list. The same
        /// names serve as keys in InitAllOtherParameterProperties, InitInputMapping and the
        /// Parameters lookups in ProcessCommand, so renaming one means changing it in every place.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "NIC1BootOptions" });
            AddParameterList(new List<string>() { "NIC2BootOptions" });
            AddParameterList(new List<string>() { "NIC3BootOptions" });
            AddParameterList(new List<string>() { "NIC4BootOptions" });
            AddParameterList(new List<string>() { "NIC5BootOptions" });
            AddParameterList(new List<string>() { "NIC6BootOptions" });
            AddParameterList(new List<string>() { "NIC7BootOptions" });
            AddParameterList(new List<string>() { "NIC8BootOptions" });
            AddParameterList(new List<string>() { "NIC9BootOptions" });
            AddParameterList(new List<string>() { "NIC10BootOptions" });
            AddParameterList(new List<string>() { "NIC11BootOptions" });
            AddParameterList(new List<string>() { "NIC12BootOptions" });
            AddParameterList(new List<string>() { "NIC13BootOptions" });
            AddParameterList(new List<string>() { "NIC14BootOptions" });
            AddParameterList(new List<string>() { "NIC15BootOptions" });
            AddParameterList(new List<string>() { "NIC16BootOptions" });
        }
        /// <summary>
        /// For each NIC parameter, fetches its ParameterDetail from m_InputData and marks it as not
        /// needing input. It then installs Disabled, Network_Boot and iSCSI as its accepted values,
        /// each mapped to itself, mirroring the ValidateSet lists on the properties.
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pd;
            // The cast relies on m_InputData already holding a ParameterDetail under
            // NIC1BootOptions. Every block below relies on the same for its own name.
            pd = (ParameterDetail)m_InputData["NIC1BootOptions"];
            // Matches Mandatory = false on the property: every NIC parameter may be left out.
            pd.parameterNeedInput = false;
            // A new InsertedStringDictionary is assigned each time, so these three entries are the
            // parameter's complete accepted set.
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            // The identical block repeats for NIC2 through NIC16. Changing the accepted values
            // means editing all sixteen blocks and the ValidateSet attributes together.
            pd = (ParameterDetail)m_InputData["NIC2BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC3BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC4BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC5BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC6BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC7BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC8BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC9BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC10BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC11BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC12BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC13BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC14BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC15BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
            pd = (ParameterDetail)m_InputData["NIC16BootOptions"];
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Disabled", "Disabled");
            pd.parameterValidateValues.Add("Network_Boot", "Network_Boot");
            pd.parameterValidateValues.Add("iSCSI", "iSCSI");
        }

        #region private functions
        /// <summary>
        /// Adds, on the given connection record, each parameter's RCU feature name and a map from
        /// value names to RCU value text. Because it uses Add on the record's maps, it is meant to
        /// be called once per record, which ProcessCommand does at the start of each pass.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // The RCU name puts spaces around the number, the same text
            // ParameterNameToRcuFeatureName produces. For example, NIC1BootOptions maps to "NIC 1
            // Boot Options".
            oar.ParameterMapToRcuName.Add("NIC1BootOptions", new List<string>(){"NIC 1 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC1BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC1BootOptions"].Add("Disabled", "Disabled");
            // Value names keep the underscore used by the parameter value, while the RCU text uses
            // a space: Network_Boot maps to "Network Boot".
            oar.ParameterMapConrepValueToRcuValues["NIC1BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC2BootOptions", new List<string>(){"NIC 2 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC2BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC2BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC2BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC3BootOptions", new List<string>(){"NIC 3 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC3BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC3BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC3BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC4BootOptions", new List<string>(){"NIC 4 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC4BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC4BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC4BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC5BootOptions", new List<string>(){"NIC 5 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC5BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC5BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC5BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC6BootOptions", new List<string>(){"NIC 6 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC6BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC6BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC6BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC7BootOptions", new List<string>(){"NIC 7 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC7BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC7BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC7BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC8BootOptions", new List<string>(){"NIC 8 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC8BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC8BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC8BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC9BootOptions", new List<string>(){"NIC 9 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC9BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC9BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC9BootOptions"].Add("Network_Boot", "Network Boot");
            // From NIC10 on, the RCU name carries a two-digit number, such as "NIC 10 Boot
            // Options".
            oar.ParameterMapToRcuName.Add("NIC10BootOptions", new List<string>(){"NIC 10 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC10BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC10BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC10BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC11BootOptions", new List<string>(){"NIC 11 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC11BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC11BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC11BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC12BootOptions", new List<string>(){"NIC 12 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC12BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC12BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC12BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC13BootOptions", new List<string>(){"NIC 13 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC13BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC13BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC13BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC14BootOptions", new List<string>(){"NIC 14 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC14BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC14BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC14BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC15BootOptions", new List<string>(){"NIC 15 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC15BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC15BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC15BootOptions"].Add("Network_Boot", "Network Boot");
            oar.ParameterMapToRcuName.Add("NIC16BootOptions", new List<string>(){"NIC 16 Boot Options"});
            oar.ParameterMapConrepValueToRcuValues.Add("NIC16BootOptions", new Dictionary<string,string>());
            oar.ParameterMapConrepValueToRcuValues["NIC16BootOptions"].Add("Disabled", "Disabled");
            oar.ParameterMapConrepValueToRcuValues["NIC16BootOptions"].Add("Network_Boot", "Network Boot");
        }

        /// <summary>
        /// Returns the whole file as one string read with Encoding.Default, or null when the
        /// converted path does not exist. The using block disposes the reader even though the
        /// return happens inside it.
        /// </summary>
        protected string GetRcuTableContent(string rcuFilePath)
        {
            // The existence test and the open both convert the path in the same way, so they refer
            // to the same file.
            if (File.Exists(HPBIOSUtil.ConvertUNCPath(rcuFilePath)))
            {
                using (StreamReader sr = new StreamReader(HPBIOSUtil.ConvertUNCPath(rcuFilePath), Encoding.Default))
                {
                    return sr.ReadToEnd();
                }
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Splits a parameter name at fixed character positions rather than parsing it. It only
        /// fits names shaped like NIC, then one or two digits, then BootOptions.
        /// </summary>
        protected string ParameterNameToRcuFeatureName(string parameterName)
        {
            // 15 characters means a one-digit NIC. "NIC1BootOptions" splits into NIC, 1, Boot and
            // Options and becomes "NIC 1 Boot Options".
            if (parameterName.Length == 15)
            {
                string headStr = parameterName.Substring(0, 3);
                string midNumberStr = parameterName.Substring(3, 1);
                string midWordsStr = parameterName.Substring(4, 4);
                string tailStr = parameterName.Substring(8);
                return String.Format("{0} {1} {2} {3}", headStr, midNumberStr, midWordsStr, tailStr);
            }
            else if (parameterName.Length == 16)
            {
                // 16 characters means a two-digit NIC. "NIC12BootOptions" gives NIC, 12, Boot and
                // Options, which becomes "NIC 12 Boot Options".
                string headStr = parameterName.Substring(0, 3);
                string midNumberStr = parameterName.Substring(3, 2);
                string midWordsStr = parameterName.Substring(5, 4);
                string tailStr = parameterName.Substring(9);
                return String.Format("{0} {1} {2} {3}", headStr, midNumberStr, midWordsStr, tailStr);
            }
            // Any other length yields null. ProcessCommand passes only the sixteen NIC names,
            // which are all 15 or 16 characters long.
            return null;
        }

        /// <summary>
        /// Maps a value name to the two-digit text stored in the conrep node, comparing without
        /// regard to case. "Disabled" becomes "00", "network_boot" becomes "01", and any other
        /// value, iSCSI included, becomes "02".
        /// </summary>
        protected string ParameterValueToConrepValue(string parameterValue)
        {
            if (parameterValue.ToLower().Equals("disabled"))
            {
                return "00";
            }
            else if (parameterValue.ToLower().Equals("network_boot"))
            {
                return "01";
            }
            else
            {
                return "02";
            }
        }

        /// <summary>
        /// Loads the data file fresh, sets the text of child node nodeNum in every Embedded_NIC
        /// section, and saves at once. Each call is therefore a separate read-modify-write on disk,
        /// and calls see each other's changes.
        /// </summary>
        protected void UpdateConrepValue(HPBIOSSSHConnectionRecord oar, int nodeNum, string newValue)
        {
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
            XmlNodeList xmlList = xmldoc.SelectNodes("/Conrep/Section[@name='Embedded_NIC']");
            foreach (XmlNode xn in xmlList)
            {
                // Sections without children are left unchanged.
                if (xn.HasChildNodes)
                {
                    // The loop walks up to nodeNum instead of indexing directly. ChildNodes counts
                    // every kind of child node, so nodeNum is a position among all children. A
                    // nodeNum at or beyond the count changes nothing and skips the save.
                    for (int i = 0; i < xn.ChildNodes.Count; i++)
                    {
                        if (i == nodeNum)
                        {
                            // InnerText replaces the node's whole content with the code, for
                            // example "02" for iSCSI.
                            xn.ChildNodes[i].InnerText = newValue;
                            // The save happens inside the section loop, so the file is written
                            // once for each section that has a child at nodeNum.
                            xmldoc.Save(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                            // Leaves only the inner loop; the outer loop still goes on to any
                            // further Embedded_NIC sections.
                            break;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
