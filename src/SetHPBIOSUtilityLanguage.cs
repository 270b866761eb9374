namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Management.Automation;

    /// <summary>
    /// Implements cmdlet Set-HPBIOSUtilityLanguage which set two input languages in the BIOS.
    /// <para type='description'>Set-HPBIOSUtilityLanguage is used to set two input languages in the BIOS based on the remote RILOE/iLO configuration. The language can be one of the following: English, Chinese, or Japanese. The cmdlet works remotely to modify the locale setting in the BIOS.</para>
    /// </summary>
    [Cmdlet(VerbsCommon.Set, "HPBIOSUtilityLanguage")]
    public class SetHPBIOSUtilityLanguage : HPBIOSGetSetCmdletBase
    {
        private Object m_Language;

        /// <summary>
        /// <para type='description'>Specify changed UtilityLanguage value. Optional. English/Japanese/Simplified_Chinese are valid values. For Simplified_Chinese, only Gen8 or higher version servers are supported.</para>
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("English", "Japanese", "Simplified_Chinese")]
        public object Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }

        /// <summary>
        /// Construct instance for SetHPBIOSUtilityLanguage
        /// </summary>
        public SetHPBIOSUtilityLanguage()
        {
            this.CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }

        /// <summary>
        /// This function process the get/set command.
        /// </summary>
        /// <param name="HPBIOSRecords">HPBIOSSSHConnectionRecord objects to be processed</param>
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // Platform generation number, parsed from the originating platform string; values
            // below 9 take the older two-setting path below.
            int p = 0;
            foreach (HPBIOSRecord oar in HPBIOSRecords)
            {
                HPBIOSSSHConnectionRecord r = oar as HPBIOSSSHConnectionRecord;

                try
                {
                    p = HPBIOSUtil.GetServerPlatformNum(r.Connection.ConnectionInfo.OriginatingPlatform);
                    // Simplified_Chinese is rejected here for generations below 9, so the pre-Gen9
                    // branch below only ever sees English or Japanese. A null Language value
                    // throws at ToString and the catch stores it in RecordException.
                    if(p < 9 && r.Parameters["Language"].ToString().ToLower().Equals("simplified_chinese"))
                    {
                        r.ConrepName.Add("Language");
                        r.Status = SelviDortatus.Error;
                        r.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_WRONG_VALUE_INPUT_1"),
                            r.Parameters["Language"].ToString(), "Language", r.Connection.ConnectionInfo.OriginatingPlatform));
                        continue;
                    }
                    // The mapping sends the Language parameter to the RBSU_Language section only.
                    InitInputMapping(r);

                    if (!CheckInputByServSpecific(r, "Language", new int[] { 8 }))
                    {
                        continue;
                    }

                    // Collects the values written by SaveConrepValue; it becomes the record's
                    // Result only when every save succeeds.
                    List<string> results = new List<string>();

                    // now, get current reg data file.
                    HPBIOSNet.GetInstance().ExecuteGetCommand(r);

                    if (r.Parameters["Language"] != null)
                    {
                        // Before Gen9 two settings are written: a locale code in Language and a
                        // numeric code in RBSU_Language. Both must succeed for the record to keep
                        // its OK status.
                        if(p < 9)
                        {
                            bool b1 = false, b2 = false;
                            String sLanguage1="", sLanguage2="";
                            if (r.Parameters["Language"].ToString().ToLower().Equals("english"))
                            {
                                sLanguage1 = "ENGUSAus";
                                sLanguage2 = "01";
                            }
                            else if (r.Parameters["Language"].ToString().ToLower().Equals("japanese"))
                            {
                                sLanguage1 = "JPNJPNus";
                                sLanguage2 = "06";
                            }
                            // The section name goes onto ConrepName first, then the last entry is
                            // passed as the section to save into. Later error reporting reads this
                            // list.
                            r.ConrepName.Add("Language");
                            b1 = SaveConrepValue(r, ref results, "Language", r.ConrepName[r.ConrepName.Count - 1], sLanguage1);
                            r.ConrepName.Add("RBSU_Language");
                            b2 = SaveConrepValue(r, ref results, "Language", r.ConrepName[r.ConrepName.Count - 1], sLanguage2);
                            // If either save fails, the record is marked Error and nothing is sent
                            // to the server.
                            if (b1 && b2)
                            {
                                r.Result = results;
                            }
                            else
                            {
                                r.Status = SelviDortatus.Error;
                            }
                        }
                        else
                        {
                            // Gen9 and later write RBSU_Language alone. Any value other than
                            // English or Japanese can only be Simplified_Chinese here, so it falls
                            // through to "07".
                            bool b = false;
                            String sLanguage1 = "";
                            if (r.Parameters["Language"].ToString().ToLower().Equals("english"))
                            {
                                sLanguage1 = "01";
                            }
                            else if (r.Parameters["Language"].ToString().ToLower().Equals("japanese"))
                            {
                                sLanguage1 = "06";
                            }
                            else
                            {
                                sLanguage1 = "07";
                            }
                            r.ConrepName.Add("RBSU_Language");
                            b = SaveConrepValue(r, ref results, "Language", r.ConrepName[r.ConrepName.Count - 1], sLanguage1);
                            if (b)
                            {
                                r.Result = results;
                            }
                            else
                            {
                                r.Status = SelviDortatus.Error;
                            }
                        }                        
                    }

                    // OK status means no check or save failed, and only then is the
                    // configuration pushed to the server. The output of that load is then parsed
                    // for errors.
                    if (r.Status == SelviDortatus.OK)
                    {
                        String sError = "";
                        HPBIOSNet.GetInstance().ExecuteSetCommand(r);

                        if (!CheckLoadConrepStatus(r.Connection.ConnectionInfo.ConrepOutputFile, ref sError))
                        {
                            r.Status = SelviDortatus.Error;
                            r.ListMessage.Add(sError);
                        }                        
                    }
                    else if (r.ListMessage.Count == 0)
                    {
                        r.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), "Language"));
                    }
                }
                catch (Exception ex)
                {
                    r.RecordException = ex;
                }
            }
        }

        /// <summary>
        /// <para type='description'>Init all other parameters here.</para>
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string>() { "Language" });
        }

        /// <summary>
        /// <para type='description'>Init all other parameter properties here.</para>
        /// </summary>
        protected override void InitAllOtherParameterProperties()
        {
            // Language is the only input of this cmdlet, so it is flagged as needing input. The
            // accepted values mirror the ValidateSet above.
            ParameterDetail pd = ((ParameterDetail)m_InputData["Language"]);
            pd.parameterNeedInput = true;
            pd.parameterValidateValues = new InsertedStringDictionary();
            pd.parameterValidateValues.Add("English", "English");
            pd.parameterValidateValues.Add("Japanese", "Japanese");
            pd.parameterValidateValues.Add("Simplified_Chinese", "Simplified_Chinese");
        }

        /// <summary>
        /// private function inits Input Mapping for this cmdlet
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            // Only the RBSU_Language section is mapped; the pre-Gen9 Language section is written
            // directly in ProcessCommand.
            oar.ParameterMapToConrepName.Add("Language", new List<string> { "RBSU_Language" });
        }
    }
}
