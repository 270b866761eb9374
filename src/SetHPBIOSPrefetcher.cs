/*
 * Defines a PowerShell Set cmdlet that writes up to four prefetcher conrep entries on each server
 * record it processes. Records are processed only if the processor manufacturer text contains the
 * substring checked in ProcessCommand; any other record is marked Error with a processor message.
 * For a matching record, all four parameters are mapped and validated, and current settings are
 * read once. Each supplied parameter is then staged separately into one shared list, and every
 * failed name is collected into one comma-separated text. The Set and the conrep output check run
 * only when the record's status is still OK after all four steps. The base-class overrides
 * register the four parameters, each accepting Enabled or Disabled.
 */
namespace SelviDor
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.Management.Automation;

    [Cmdlet(VerbsCommon.Set, "HPBIOSPrefetcher")]
    public class SetHPBIOSPrefetcher : HPBIOSGetSetCmdletBase
    {
        #region Fields and Properties
        /// <summary>
        /// These four fields hold the values bound to the four parameters below, and each one stays
        /// null when its parameter is not given.
        /// </summary>
        private object m_HWPrefetcher;
        private object m_AdjacentSectorPrefetch;
        private object m_DCUPrefetcher;
        private object m_DCUIPPrefetcher;

        /// <summary>
        /// Positions 1 to 4 let the four values be passed in order without names. Each can also be
        /// bound by pipeline property name and must be Enabled or Disabled.
        /// </summary>
        [Parameter(Position = 1, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object HWPrefetcher
        {
            get { return m_HWPrefetcher; }
            set
            {
                m_HWPrefetcher = value;
            }
        }

        [Parameter(Position = 2, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object AdjacentSectorPrefetch
        {
            get { return m_AdjacentSectorPrefetch; }
            set
            {
                m_AdjacentSectorPrefetch = value;
            }
        }

        [Parameter(Position = 3, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object DCUPrefetcher
        {
            get { return m_DCUPrefetcher; }
            set
            {
                m_DCUPrefetcher = value;
            }
        }

        [Parameter(Position = 4, ValueFromPipelineByPropertyName = true, Mandatory = false)]
        [ValidateSet("Enabled", "Disabled")]
        public object DCUIPPrefetcher
        {
            get { return m_DCUIPPrefetcher; }
            set
            {
                m_DCUIPPrefetcher = value;
            }
        }
        #endregion

        #region Constructors
        public SetHPBIOSPrefetcher()
        {
            CmdletType = HPBIOSCmdletType.HPBIOSCmdletType_SET;
        }
        #endregion

        #region Overriden Methods
        // PS commands processing function.
        protected override void ProcessCommand(List<HPBIOSRecord> HPBIOSRecords)
        {
            // The foreach casts each element to HPBIOSSSHConnectionRecord before the try, so a
            // record of another type throws out of the loop.
            foreach (HPBIOSSSHConnectionRecord oar in HPBIOSRecords)
            {
                try
                {
                    // The manufacturer text is lowered before the substring test, so the match
                    // ignores case. A null manufacturer throws, and the catch stores that
                    // exception on the record.
                    if (oar.Connection.ConnectionInfo.OriginatingProcessorManufacturer.ToLower().Contains("intel"))
                    {
                        // The maps for all four parameters are added together, once per record. A
                        // second call on the same record throws on a repeated key.
                        InitInputMapping(oar);
                        // The checks short-circuit, so validation stops at the first parameter
                        // that fails, and the record is skipped with no message added here.
                        if (!CheckInputByServSpecific(oar, "HWPrefetcher") || !CheckInputByServSpecific(oar, "AdjacentSectorPrefetch") || !CheckInputByServSpecific(oar, "DCUPrefetcher") || !CheckInputByServSpecific(oar, "DCUIPPrefetcher"))
                        {
                            continue;
                        }
                        // One list collects the staged entries from every parameter that saves. It
                        // is passed by ref so that SaveConrepValue works on the same list each
                        // time.
                        List<string> listConrep = new List<string>();

                        // A single Get covers all four parameters, and it runs even when none of
                        // them was given.
                        HPBIOSNet.GetInstance().ExecuteGetCommand(oar);

                        // This collects the names of parameters whose save failed. Example: if
                        // AdjacentSectorPrefetch and DCUPrefetcher fail, it holds
                        // AdjacentSectorPrefetch, DCUPrefetcher.
                        StringBuilder strFailedProperties = new StringBuilder();

                        if (oar.Parameters["HWPrefetcher"] != null)
                        {
                            bool isCommandSaced = false;
                            oar.ConrepName.Add("HW_Prefetch");
                            // The conrep name just added is the last ConrepName entry, so each
                            // save gets its own conrep name.
                            isCommandSaced = SaveConrepValue(oar, ref listConrep, "HWPrefetcher", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["HWPrefetcher"].ToString());

                            if (isCommandSaced)
                            {
                                // Result is assigned the same list after each success, so it holds
                                // every entry staged up to this point.
                                oar.Result = listConrep;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                // No separator is needed here, because this is the first block and
                                // the builder is still empty.
                                strFailedProperties.Append("HWPrefetcher");
                            }
                        }

                        if (oar.Parameters["AdjacentSectorPrefetch"] != null)
                        {
                            bool isCommandSaced = false;
                            oar.ConrepName.Add("Adjacent_Sector_Prefetch");
                            isCommandSaced = SaveConrepValue(oar, ref listConrep, "AdjacentSectorPrefetch", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["AdjacentSectorPrefetch"].ToString());

                            if (isCommandSaced)
                            {
                                oar.Result = listConrep;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                // A comma is added only when an earlier block has already recorded
                                // a failure.
                                if (strFailedProperties.Length == 0)
                                {
                                    strFailedProperties.Append("AdjacentSectorPrefetch");
                                }
                                else
                                {
                                    strFailedProperties.Append(", AdjacentSectorPrefetch");
                                }
                            }
                        }

                        // Same pattern as the blocks above: stage the value, assign Result on
                        // success, or mark Error and append the name.
                        if (oar.Parameters["DCUPrefetcher"] != null)
                        {
                            bool isCommandSaced = false;
                            oar.ConrepName.Add("DCU_Prefetcher");
                            isCommandSaced = SaveConrepValue(oar, ref listConrep, "DCUPrefetcher", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["DCUPrefetcher"].ToString());

                            if (isCommandSaced)
                            {
                                oar.Result = listConrep;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                if (strFailedProperties.Length == 0)
                                {
                                    strFailedProperties.Append("DCUPrefetcher");
                                }
                                else
                                {
                                    strFailedProperties.Append(", DCUPrefetcher");
                                }
                            }
                        }

                        // This is the last of the four blocks. A failure here also appends its
                        // name after a comma if the builder already holds text.
                        if (oar.Parameters["DCUIPPrefetcher"] != null)
                        {
                            bool isCommandSaced = false;
                            oar.ConrepName.Add("DCU_IP_Prefetcher");
                            isCommandSaced = SaveConrepValue(oar, ref listConrep, "DCUIPPrefetcher", oar.ConrepName[oar.ConrepName.Count - 1], oar.Parameters["DCUIPPrefetcher"].ToString());

                            if (isCommandSaced)
                            {
                                oar.Result = listConrep;
                            }
                            else
                            {
                                oar.Status = SelviDortatus.Error;
                                if (strFailedProperties.Length == 0)
                                {
                                    strFailedProperties.Append("DCUIPPrefetcher");
                                }
                                else
                                {
                                    strFailedProperties.Append(", DCUIPPrefetcher");
                                }
                            }
                        }

                        // A single failed parameter blocks the whole Set, so nothing is written
                        // for the parameters that did save. With none of the four supplied and the
                        // status still OK, the Set step still runs.
                        if (oar.Status == SelviDortatus.OK)
                        {
                            string strErrorMessage = "";
                            HPBIOSNet.GetInstance().ExecuteSetCommand(oar);
                            // If the output check passes, the loop moves on. If not, the record
                            // becomes Error and gets the text filled through ref.
                            if (CheckLoadConrepStatus(oar.Connection.ConnectionInfo.ConrepOutputFile, ref strErrorMessage))
                            {
                                continue;
                            }
                            oar.Status = SelviDortatus.Error;
                            oar.ListMessage.Add(strErrorMessage);
                        }
                        else
                        {
                            // The failed names go into the generic message only when no message is
                            // on the record yet. string.Format uses the builder's ToString text.
                            if (strFailedProperties != null && oar.ListMessage.Count == 0)
                            {
                                oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PLATFORM_NOT_MEET_SET"), strFailedProperties));
                            }
                        }
                    }
                    else
                    {
                        // A record whose manufacturer does not match gets the HW_Prefetch conrep
                        // name and Error status. Its processor message is formatted with no
                        // arguments.
                        oar.ConrepName.Add("HW_Prefetch");
                        oar.Status = SelviDortatus.Error;
                        oar.ListMessage.Add(string.Format(HPBIOSSingletonResource.GetInstance().GetString("MSG_PROCESSOR_NOT_MEET")));
                    }
                }
                catch (Exception ex)
                {
                    // The exception is stored on its record, and processing continues with the
                    // next one.
                    oar.RecordException = ex;
                }
            }
        }

        /// <summary>
        /// This adds an identifier list, an empty value dictionary and a conrep name for each of
        /// the four parameters. The name pairs used here are HWPrefetcher to HW_Prefetch,
        /// AdjacentSectorPrefetch to Adjacent_Sector_Prefetch, DCUPrefetcher to DCU_Prefetcher and
        /// DCUIPPrefetcher to DCU_IP_Prefetcher.
        /// </summary>
        private void InitInputMapping(HPBIOSSSHConnectionRecord oar)
        {
            oar.ParameterMapToRcuName.Add("HWPrefetcher", new List<string> { "138" });
            oar.ParameterMapConrepValueToRcuValues.Add("HWPrefetcher", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("AdjacentSectorPrefetch", new List<string> { "139" });
            oar.ParameterMapConrepValueToRcuValues.Add("AdjacentSectorPrefetch", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("DCUPrefetcher", new List<string> { "260" });
            oar.ParameterMapConrepValueToRcuValues.Add("DCUPrefetcher", new Dictionary<string, string>());

            oar.ParameterMapToRcuName.Add("DCUIPPrefetcher", new List<string> { "262" });
            oar.ParameterMapConrepValueToRcuValues.Add("DCUIPPrefetcher", new Dictionary<string, string>());

            oar.ParameterMapToConrepName.Add("HWPrefetcher", new List<string> { "HW_Prefetch" });
            oar.ParameterMapToConrepName.Add("AdjacentSectorPrefetch", new List<string> { "Adjacent_Sector_Prefetch" });
            oar.ParameterMapToConrepName.Add("DCUPrefetcher", new List<string> { "DCU_Prefetcher" });
            oar.ParameterMapToConrepName.Add("DCUIPPrefetcher", new List<string> { "DCU_IP_Prefetcher" });

        }

        /// <summary>
        /// Each parameter is registered with its own call, one name per list.
        /// </summary>
        protected override void InitAllOtherParameters()
        {
            AddParameterList(new List<string> { "HWPrefetcher" });
            AddParameterList(new List<string> { "AdjacentSectorPrefetch" });
            AddParameterList(new List<string> { "DCUPrefetcher" });
            AddParameterList(new List<string> { "DCUIPPrefetcher" });
        }

        protected override void InitAllOtherParameterProperties()
        {
            // Each of the four stored ParameterDetail entries gets parameterNeedInput set to false
            // and Enabled and Disabled as its accepted values, mapped to themselves. Each entry
            // must already exist in m_InputData and be a ParameterDetail, or the indexer or the
            // cast throws.
            ParameterDetail oParameterDetail = (ParameterDetail)m_InputData["HWPrefetcher"];
            oParameterDetail.parameterNeedInput = false;
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            oParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");

            oParameterDetail = (ParameterDetail)m_InputData["AdjacentSectorPrefetch"];
            oParameterDetail.parameterNeedInput = false;
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            oParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            oParameterDetail = (ParameterDetail)m_InputData["DCUPrefetcher"];
            oParameterDetail.parameterNeedInput = false;
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            oParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
            oParameterDetail = (ParameterDetail)m_InputData["DCUIPPrefetcher"];
            oParameterDetail.parameterNeedInput = false;
            oParameterDetail.parameterValidateValues = new InsertedStringDictionary();
            oParameterDetail.parameterValidateValues.Add("Enabled", "Enabled");
            oParameterDetail.parameterValidateValues.Add("Disabled", "Disabled");
        }
        #endregion
    }
}
