/*
 * Sets CPU virtualization, SR-IOV, Intel VT-d2 and AMD-Vi IOMMU BIOS settings on each remote
 * server record. Each record is first screened by processor manufacturer, then gets its parameter
 * mappings and shared input checks, after which the current conrep data file is fetched and loaded
 * as XML. Every supplied parameter is written only if its section exists in that file; missing
 * sections and failed saves mark the record Error and add the parameter name to a comma-separated
 * list. The configuration is pushed and its load output checked only while the record is still OK,
 * and exceptions are stored on the record so the loop continues.
 */
namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;
    using System.Xml;
    using System.Text;

    /// <summary>
    /// Implements cmdlet Set-HPBIOSVirtualization which sets HPBIOS virtualization.
    /// <para type='description'>Set-HPBIOSVirtualization is used to set the functions and features required for virtualization (including Average Power Reporting Time). The cmdlet works remotely to modify the virtualization setting in the BIOS.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSVirtualization")]
    public class SetHPBIOSVirtualization : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing fields for the four optional parameters; each stays null unless its parameter is
        /// bound.
        /// </summary>
        private Object m_CPU_Virtualization;
        private Object m_SR_IOV;
        private Object m_Intel_VT_d2;
        private Object m_AMD_Vi_IOMMU;

        /// <summary>
        /// <para type='description'>Specify changed CPU_Virtualization value. Optional. Enabled/Disabled are valid values.</para>
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
            [ValidateSet ("Enabled",
                    "Disabled")]
        public object CPU_Virtualization
        {
            get { return m_CPU_Virtualization; }
            set { m_CPU_Virtualization = value; }
        }

        /// <summary>
        /// <para type='description'>Specify changed SR_IOV value. Optional. Enabled/Disabled are valid values.</para>
        /// </summary>
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
            [ValidateSet("Enabled",
                    "Disabled")]
        public object SR_IOV
        {
            get { return m_SR_IOV; }
            set { m_SR_IOV = value; }
        }

        /// <summary>
        /// <para type='description'>Specify changed Intel_VT_d2 value. Optional, Intel specific parameter. Enabled/Disabled are valid values.</para>
        /// </summary>
        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
            [ValidateSet("Enabled",
                    "Disabled")]
        public object Intel_VT_d2
        {
            get { return m_Intel_VT_d2; }
            set { m_Intel_VT_d2 = value; }
        }

        /// <summary>
        /// <para type='description'>Specify changed AMD_Vi_IOMMU value. Optional, AMD specific parameter. Enabled/Disabled are valid values.</para>
        /// </summary>
            [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
                [ValidateSet("Enabled",
                        "Disabled")]
        public object AMD_Vi_IOMMU
        {
            get { return m_AMD_Vi_IOMMU; }
            set { m_AMD_Vi_IOMMU = value; }
        }

        /// <summary>
        /// Construct instance for SetHPBIOSVirtualization
        /// </summary>
        public SetHPBIOSVirtualization()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// This function process the get/set command.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOSSSHConnectionRecord objects to be processed</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // sError names a parameter rejected by the processor check; sb collects parameter
            // names whose section is missing or whose save failed. Both are reset for each record.
            String sError;
            StringBuilder sb;
            foreach (HPBIOSRecord r in HPBIOSRecords)
            {
                HPBIOSSSHConnectionRecord oar = r as HPBIOSSSHConnectionRecord;

                try
                {
                    sError = "";
                    sb = new StringBuilder();
                    // Manufacturer matching is a case-insensitive substring test: an Intel host
                    // rejects AMD_Vi_IOMMU and an AMD host rejects Intel_VT_d2. A manufacturer
                    // string containing neither word passes both on to the later checks.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("intel"))
                    {
                        if (oar.Parameters["AMD_Vi_IOMMU"] != null)
                        {
                            oar.ConrepName.Add("AMD-Vi_IOMMU");
                            oar.Status = SelviDortatus.Error;
                            sError = "AMD_Vi_IOMMU";
                        }
                    }
                    else if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("amd"))
                    {
                        if (oar.Parameters["Intel_VT_d2"] != null)
                        {
                            oar.ConrepName.Add("Intel_VT-d2");
                            oar.Status = SelviDortatus.Error;
                            sError = "Intel_VT_d2";
                        }
                    }

                    // A processor rejection adds a message naming the parameter and skips the
                    // record before any mapping is registered or the server is contacted.
                    if (oar.Status == SelviDortatus.Error)
                    {
                        if (sError != null)
                        {
                            oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET_SET"), sError));
                        }

                        continue;
                    }

                    InitInputMapping(oar);

                    // All four shared checks must pass; && stops at the first failure, so later
                    // parameters are not checked for that record.
                    if (!(CheckInputByServSpecific(oar, "CPU_Virtualization")
                        && CheckInputByServSpecific(oar, "AMD_Vi_IOMMU")
                        && CheckInputByServSpecific(oar, "SR_IOV")
                        && CheckInputByServSpecific(oar, "Intel_VT_d2")))
                    {
                        continue;
                    }

                    List<string> results = new List<string>();

                    // now, get current reg data file.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(oar);
                    // The fetched conrep data is parsed so each section's presence can be tested
                    // before writing; with XmlResolver set to null, external resources referenced
                    // by the document are not resolved.
                    XmlDocument doc = new XmlDocument();
                    doc.XmlResolver = null;
                    doc.Load(HPBIOSUtil.ConvertUNCPath(oar.Connection.ConnectionInfo.ConrepDataFile));
                    // The same pattern repeats for all four parameters: record the conrep section
                    // name, look the section up by its name attribute, and treat a missing section
                    // like a failed save.
                    if (oar.Parameters["CPU_Virtualization"] != null)
                    {
                        oar.ConrepName.Add("CPU_Virtualization");
                        // Zero matching sections means this server's conrep data has no
                        // CPU_Virtualization setting, so no write is attempted.
                        XmlNodeList nodelist = doc.SelectNodes("/Conrep/Section[@name='CPU_Virtualization']");
                        if(nodelist.Count == 0)
                        {
                            oar.Status = SelviDortatus.Error;
                            // The first name is appended bare and later ones with a leading comma;
                            // for example, CPU_Virtualization missing and SR_IOV failing gives
                            // "CPU_Virtualization, SR_IOV".
                            if (sb.Length == 0)
                            {
                                sb.Append("CPU_Virtualization");
                            }
                            else
                            {
                                sb.Append(", CPU_Virtualization");
                            }
                        }
                        else if (SaveConrepValue(oar, ref results, "CPU_Virtualization", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["CPU_Virtualization"].ToString()))
                        {
                            // results is shared by every save in this record, so Result is
                            // reassigned to the same growing list on each success.
                            oar.Result = results;
                        }
                        else
                        {
                            // A failed save is reported the same way as a missing section, so the
                            // final message does not tell the two apart.
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("CPU_Virtualization");
                            }
                            else
                            {
                                sb.Append(", CPU_Virtualization");
                            }
                        }
                    }

                    if (oar.Parameters["SR_IOV"] != null)
                    {
                        // Conrep section names use hyphens where the parameter names use
                        // underscores, so ConrepName gets SR-IOV while sb gets SR_IOV.
                        oar.ConrepName.Add("SR-IOV");
                        XmlNodeList nodelist = doc.SelectNodes("/Conrep/Section[@name='SR-IOV']");
                        if(nodelist.Count == 0)
                        {
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("SR_IOV");
                            }
                            else
                            {
                                sb.Append(", SR_IOV");
                            }
                        }
                        else if (SaveConrepValue(oar, ref results, "SR_IOV", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["SR_IOV"].ToString()))
                        {
                            oar.Result = results;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("SR_IOV");
                            }
                            else
                            {
                                sb.Append(", SR_IOV");
                            }
                        }
                    }

                    if (oar.Parameters["Intel_VT_d2"] != null)
                    {
                        // Reached with Intel_VT_d2 set only on hosts not identified as AMD,
                        // because the processor check skips AMD hosts that carry it.
                        oar.ConrepName.Add("Intel_VT-d2");
                        XmlNodeList nodelist = doc.SelectNodes("/Conrep/Section[@name='Intel_VT-d2']");
                        if(nodelist.Count == 0)
                        {
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("Intel_VT_d2");
                            }
                            else
                            {
                                sb.Append(", Intel_VT_d2");
                            }
                        }
                        else if (SaveConrepValue(oar, ref results, "Intel_VT_d2", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["Intel_VT_d2"].ToString()))
                        {
                            oar.Result = results;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("Intel_VT_d2");
                            }
                            else
                            {
                                sb.Append(", Intel_VT_d2");
                            }
                        }
                    }

                    if (oar.Parameters["AMD_Vi_IOMMU"] != null)
                    {
                        // Likewise reached with AMD_Vi_IOMMU set only on hosts not identified as
                        // Intel.
                        oar.ConrepName.Add("AMD-Vi_IOMMU");
                        XmlNodeList nodelist = doc.SelectNodes("/Conrep/Section[@name='AMD-Vi_IOMMU']");
                        if(nodelist.Count == 0)
                        {
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("AMD_Vi_IOMMU");
                            }
                            else
                            {
                                sb.Append(", AMD_Vi_IOMMU");
                            }
                        }
                        else if (SaveConrepValue(oar, ref results, "AMD_Vi_IOMMU", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AMD_Vi_IOMMU"].ToString()))
                        {
                            oar.Result = results;
                        }
                        else
                        {
                            oar.Status = SelviDortatus.Error;
                            if (sb.Length == 0)
                            {
                                sb.Append("AMD_Vi_IOMMU");
                            }
                            else
                            {
                                sb.Append(", AMD_Vi_IOMMU");
                            }
                        }
                    }

                    // ExecuteSetCommand runs only when every supplied parameter was saved, so a
                    // single failure means no set command for this record; after it runs, the load
                    // output is parsed for errors.
                    if (oar.Status == SelviDortatus.OK)
                    {
                        String sError1 = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(oar);

                        if (!CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref sError1))
                        {
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(sError1);
                        }                        
                    }
                    else if (oar.ListMessage.Count == 0)
                    {
                        // Fallback message listing the names in sb, used only when no earlier step
                        // added a message; Format uses the builder's ToString text.
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), sb));
                    }
                }
                catch (Exception ex)
                {
                    // Storing the exception on the record lets the loop continue with the
                    // remaining records.
                    oar.RecordException = ex;
                }
            }
        }

        /// <summary>
        /// private function inits Input Mapping for this cmdlet
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // Each parameter is mapped to one RCU name with an empty value-translation dictionary.
            oar.ParameterMapToRcuName.Add("CPU_Virtualization", new List<string> { "158" });
            oar.ParameterMapConrepValueToRcuValues.Add("CPU_Virtualization", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("AMD_Vi_IOMMU", new List<string> { "186" });
            oar.ParameterMapConrepValueToRcuValues.Add("AMD_Vi_IOMMU", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("SR_IOV", new List<string> { "269" });
            oar.ParameterMapConrepValueToRcuValues.Add("SR_IOV", new Dictionary<string, string>());

            // AMD_Vi_IOMMU and Intel_VT_d2 share the same RCU name, 186.
            oar.ParameterMapToRcuName.Add("Intel_VT_d2", new List<string> { "186" });
            oar.ParameterMapConrepValueToRcuValues.Add("Intel_VT_d2", new Dictionary<string, string>());

            // These conrep names match the section names used in ProcessCommand, including the
            // hyphenated forms.
            oar.ParameterMapToConrepName.Add("CPU_Virtualization", new List<string> { "CPU_Virtualization" });
            oar.ParameterMapToConrepName.Add("AMD_Vi_IOMMU", new List<string> { "AMD-Vi_IOMMU" });
            oar.ParameterMapToConrepName.Add("SR_IOV", new List<string> { "SR-IOV" });
            oar.ParameterMapToConrepName.Add("Intel_VT_d2", new List<string> { "Intel_VT-d2" });
        }

        /// <summary>
        /// <para type='description'>Init all other parameters here.</para>
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            // Each parameter is registered in its own call; the same names are the keys read from
            // m_InputData below.
            AddParameterList(new List<string>() { "CPU_Virtualization" });
            AddParameterList(new List<string>() { "SR_IOV" });
            AddParameterList(new List<string>() { "Intel_VT_d2" });
            AddParameterList(new List<string>() { "AMD_Vi_IOMMU" });
        }

        /// <summary>
        /// <para type='description'>Init all other parameter properties here.</para>
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            // Every parameter accepts exactly Enabled and Disabled, matching the ValidateSet
            // lists; parameterNeedInput is left unchanged for all four.
            ParameterDetail pd = new ParameterDetail();

            pd = ((ParameterDetail)m_InputData["CPU_Virtualization"]);
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = ((ParameterDetail)m_InputData["SR_IOV"]);
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = ((ParameterDetail)m_InputData["Intel_VT_d2"]);
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");

            pd = ((ParameterDetail)m_InputData["AMD_Vi_IOMMU"]);
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Enabled", "Enabled");
            pd.parameterValidateValues.Add("Disabled", "Disabled");
        }
    }
}
