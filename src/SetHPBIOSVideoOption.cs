/*
 * Sets the video option and embedded video connection BIOS settings on each remote server record,
 * choosing the allowed values and the target conrep section by server generation number. For each
 * record the code first rejects values that do not fit the generation, then registers the
 * parameter mappings, runs the shared input checks, fetches the current conrep data and writes
 * each supplied value. Only when every step left the record in OK status is the configuration
 * pushed and the load output checked. Failures never stop the loop: they mark the record Error
 * with messages, and exceptions are stored on the record.
 */
namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;
    using System.Text;

    /// <summary>
    /// Implements cmdlet Set-HPBIOSVideoOption which set HPBIOS video option.
    /// <para type='description'>Set-HPBIOSVideoOption is used to specify your video controller is optional or embedded, toggles video device on or off and determines if the settings default to current or custom. The cmdlet works remotely to modify the video options setting in the BIOS.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSVideoOption")]
    public class SetHPBIOSVideoOption : HPBIOSGetSetCmdletBase
    {
        /// <summary>
        /// Backing field for VideoOption; stays null unless the parameter is bound.
        /// </summary>
        private Object m_VideoOptions;
        private Object m_EmbeddedVideoConnection;

        /// <summary>
        /// <para type='description'>Specify changed VideoOptions value. Optional. For pre Gen9 platforms, Optional_Primary_Embedded_Disabled/Optional_Primary_Embedded_Secondary/Embedded_Primary_Optional_Secondary are valid values. For Gen9 and later platforms, Add-in_Video_Enabled_Embedded_Video_Disabled/Both_Add-in_and_Embedded_Video_Enabled are valid values.</para>
        /// </summary>
        [Alias("VideoOptions")]
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
            [ValidateSet("Optional_Primary_Embedded_Disabled",
                    "Optional_Primary_Embedded_Secondary",
                    "Embedded_Primary_Optional_Secondary",
                    "Add-in_Video_Enabled_Embedded_Video_Disabled",
                    "Both_Add-in_and_Embedded_Video_Enabled")]
        public object VideoOption
        {
            get { return m_VideoOptions; }
            set { m_VideoOptions = value; }
        }

        /// <summary>
        /// <para type='description'>Specify changed EmbeddedVideoConnection value. Optional. Valid for Gen9 or later platforms</para>
        /// </summary>
        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Auto", "Always_Disabled", "Always_Enabled")]
        public object EmbeddedVideoConnection
        {
            get { return m_EmbeddedVideoConnection; }
            set { m_EmbeddedVideoConnection = value; }
        }

        /// <summary>
        /// Construct instance for SetHPBIOSVideoOption
        /// </summary>
        public SetHPBIOSVideoOption()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// This function process the get/set command.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOSSSHConnectionRecord objects to be processed</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Collects the names of parameters whose save failed, for the fallback message; reset
            // to null for every record.
            String sError;
            int p;
            foreach (HPBIOSRecord oar in HPBIOSRecords)
            {
                HPBIOSSSHConnectionRecord r = oar as HPBIOSSSHConnectionRecord;

                try
                {
                    sError = null;

                    // Generation number derived from the platform string; below 9 the older value
                    // set applies, 9 and above the newer one.
                    p = HPBIOSUtil.GetServerPlatformNum(r.Connection.ConnectionInfo.OriginatingPlatform);
                    if (r.Parameters["VideoOption"] != null)
                    {
                        // Values are compared case-insensitively; on an older platform the two
                        // newer values are rejected, and on generation 9 or later the three older
                        // ones, each with a wrong-value message naming the platform.
                        if (p < 9 && (r.Parameters["VideoOption"].ToString().ToLower().Equals("add-in_video_enabled_embedded_video_disabled") ||
                            r.Parameters["VideoOption"].ToString().ToLower().Equals("both_add-in_and_embedded_video_enabled")))
                        {
                            r.ConrepName.Add("Video_Options");
                            r.Status = SelviDortatus.Error;
                            r.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                r.Parameters["VideoOption"].ToString(), "VideoOption", r.Connection.ConnectionInfo.OriginatingPlatform));
                        }
                        else if(p >= 9 && (r.Parameters["VideoOption"].ToString().ToLower().Equals("optional_primary_embedded_disabled") || 
                            r.Parameters["VideoOption"].ToString().ToLower().Equals("optional_primary_embedded_secondary") ||
                            r.Parameters["VideoOption"].ToString().ToLower().Equals("embedded_primary_optional_secondary")))
                        {
                            r.ConrepName.Add("Video_Options");
                            r.Status = SelviDortatus.Error;
                            r.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                                r.Parameters["VideoOption"].ToString(), "VideoOption", r.Connection.ConnectionInfo.OriginatingPlatform));
                        }
                    }

                    // EmbeddedVideoConnection exists only on generation 9 or later; it is rejected
                    // here even when VideoOption was valid.
                    if (r.Parameters["EmbeddedVideoConnection"] != null && p < 9)
                    {
                        r.ConrepName.Add("Embedded_Video_Connection");
                        r.Status = SelviDortatus.Error;
                        r.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "EmbeddedVideoConnection"));
                    }

                    // Any generation rejection skips the record before mappings are registered or
                    // the server is contacted.
                    if (r.Status == SelviDortatus.Error)
                    {
                        continue;
                    }

                    InitInputMapping(r);

                    // Both parameters must pass the shared checks; && stops at the first failure,
                    // so the second check is not run when the first fails.
                    if (!(CheckInputByServSpecific(r, "VideoOption") && CheckInputByServSpecific(r, "EmbeddedVideoConnection")))
                    {
                        continue;
                    }

                    List<string> results = new List<string>();

                    // now, get current reg data file.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(r);

                    if (r.Parameters["VideoOption"] != null)
                    {
                        bool b = false;
                        // Generation 8 and lower write to the Video_Options section, later ones to
                        // Video_Options_Gen9; in the latter case the recorded ConrepName entry is
                        // replaced by "VideoOptions" after the save has used the section name.
                        if (p <= 8)
                        {
                            r.ConrepName.Add("Video_Options");
                            b = SaveConrepValue(r, ref results, "VideoOptions", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["VideoOption"].ToString());
                        }
                        else
                        {
                            r.ConrepName.Add("Video_Options_Gen9");
                            b = SaveConrepValue(r, ref results, "VideoOptions", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["VideoOption"].ToString());
                            r.ConrepName[r.ConrepName.Count - 1] = "VideoOptions";
                        }
                        
                        // results is shared by both saves, so Result is set to the same list each
                        // time a save succeeds.
                        if (b)
                        {
                            r.Result = results;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            sError = "VideoOptions";
                        }
                    }

                    if (r.Parameters["EmbeddedVideoConnection"] != null)
                    {
                        bool b = false;
                        r.ConrepName.Add("Embedded_Video_Connection");

                        // b stays false unless the generation is 9 or higher; records below 9
                        // carrying this parameter were already skipped by the earlier rejection.
                        if (p >= 9)
                        {
                            b = SaveConrepValue(r, ref results, "EmbeddedVideoConnection", r.ConrepName[r.ConrepName.Count - 1], r.Parameters["EmbeddedVideoConnection"].ToString());
                        }
                        
                        if (b)
                        {
                            r.Result = results;
                        }
                        else
                        {
                            r.Status = SelviDortatus.Error;
                            // Builds a comma-separated list: if both saves fail, sError becomes
                            // "VideoOptions, EmbeddedVideoConnection".
                            if (sError == null)
                            {
                                sError = "EmbeddedVideoConnection";
                            }
                            else
                            {
                                sError = string.Format("{0}, EmbeddedVideoConnection", sError);
                            }
                        }
                    }

                    // Only a record untouched by any failure is pushed to the server; the load
                    // output file is then parsed, and its error text, if any, becomes the record's
                    // message.
                    if (r.Status == SelviDortatus.OK)
                    {
                        String sError1 = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(r);

                        if (!CheckLoadConrepStatus(r.Connection.ConnectionInfo.ConrepOutputFile, ref sError1))
                        {
                            r.Status = SelviDortatus.Error;
                            r.ListMessage.Add(sError1);
                        }
                    }
                    else if (r.ListMessage.Count == 0)
                    {
                        // Fallback message used only when no earlier step explained the failure,
                        // naming the parameters collected in sError.
                        r.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), sError));
                    }
                }
                catch (Exception ex)
                {
                    // The exception is kept on the record so the remaining records are still
                    // processed.
                    r.RecordException = ex;
                }
            }
        }

        /// <summary>
        /// private function inits Input Mapping for this cmdlet
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // VideoOption is mapped to a single RCU name and to readable RCU values for the three
            // older settings only; the two newer values have no entry in this dictionary.
            oar.ParameterMapToRcuName.Add("VideoOption", new List<string> { "180" });

            oar.ParameterMapConrepValueToRcuValues.Add("VideoOption", new Dictionary<string, string>());
            oar.ParameterMapConrepValueToRcuValues["VideoOption"].Add("Optional_Primary_Embedded_Disabled", "Optional Video Primary, Embedded Video Disabled");
            oar.ParameterMapConrepValueToRcuValues["VideoOption"].Add("Optional_Primary_Embedded_Secondary", "Optional Video Primary, Embedded Video Secondary");
            oar.ParameterMapConrepValueToRcuValues["VideoOption"].Add("Embedded_Primary_Optional_Secondary", "Embedded Video Primary, Optional Video Secondary");

            // EmbeddedVideoConnection gets empty RCU lists, so it has no RCU name or value
            // translation.
            oar.ParameterMapToRcuName.Add("EmbeddedVideoConnection", new List<string> ());
            oar.ParameterMapConrepValueToRcuValues.Add("EmbeddedVideoConnection", new Dictionary<string, string>());

            // The conrep name mapping for VideoOption points at the Gen9 section, while the save
            // in ProcessCommand picks Video_Options itself for older platforms.
            oar.ParameterMapToConrepName.Add("VideoOption", new List<string> { "Video_Options_Gen9" });
            oar.ParameterMapToConrepName.Add("EmbeddedVideoConnection", new List<string> { "Embedded_Video_Connection" });
        }

        /// <summary>
        /// <para type='description'>Init all other parameters here.</para>
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            // Each parameter is registered in its own call; the same names are the keys read from
            // m_InputData below.
            AddParameterList(new List<string>() { "VideoOption" });
            AddParameterList(new List<string>() { "EmbeddedVideoConnection" });
        }

        /// <summary>
        /// <para type='description'>Init all other parameter properties here.</para>
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            ParameterDetail pd = ((ParameterDetail)m_InputData["VideoOption"]);
            pd.parameterNeedInput = false;
            // The accepted values repeat the ValidateSet lists on the properties, with keys equal
            // to values; generation-specific filtering happens in ProcessCommand, not here.
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Optional_Primary_Embedded_Disabled", "Optional_Primary_Embedded_Disabled");
            pd.parameterValidateValues.Add("Optional_Primary_Embedded_Secondary", "Optional_Primary_Embedded_Secondary");
            pd.parameterValidateValues.Add("Embedded_Primary_Optional_Secondary", "Embedded_Primary_Optional_Secondary");
            pd.parameterValidateValues.Add("Add-in_Video_Enabled_Embedded_Video_Disabled", "Add-in_Video_Enabled_Embedded_Video_Disabled");
            pd.parameterValidateValues.Add("Both_Add-in_and_Embedded_Video_Enabled", "Both_Add-in_and_Embedded_Video_Enabled");

            pd = ((ParameterDetail)m_InputData["EmbeddedVideoConnection"]);
            pd.parameterNeedInput = false;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("Auto", "Auto");
            pd.parameterValidateValues.Add("Always_Disabled", "Always_Disabled");
            pd.parameterValidateValues.Add("Always_Enabled", "Always_Enabled");
        }
    }

}
